/*
 * Reply envelope whose data member is typed as a single timesheet entry.
 */
namespace ClockInOut.DTO
{
    public class SubmitTimeSheetResponse : GenericApiResponse
    {
        public new TimeSheet data { get; set; }
    }
}
