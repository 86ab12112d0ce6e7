/*
 * Payload of a login reply carrying a single ticket string.
 */
namespace ClockInOut.DTO
{
    public class LoginResponseData
    {
        public string Ticket { get; set; }
    }
}
