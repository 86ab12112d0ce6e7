/*
 * Login reply whose data member hides the untyped payload with the ticket holder.
 */
namespace ClockInOut.DTO
{
    public class LoginResponse : GenericApiResponse
    {
        public new LoginResponseData data { get; set; }
        
    }
}
