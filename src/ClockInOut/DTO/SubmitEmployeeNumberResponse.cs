/*
 * Reply envelope whose data member is typed as an employee clock-in record.
 */
namespace ClockInOut.DTO
{
    public class SubmitEmployeeNumberResponse : GenericApiResponse
    {
        public new EmployeeClockIn data { get; set; }
    }
}
