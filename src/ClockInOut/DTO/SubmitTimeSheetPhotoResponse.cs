/*
 * Reply envelope whose data member is typed as a timesheet photo record.
 */
namespace ClockInOut.DTO
{
    public class SubmitTimeSheetPhotoResponse : GenericApiResponse
    {
        public new TimeSheetPhoto data { get; set; }
    }
}
