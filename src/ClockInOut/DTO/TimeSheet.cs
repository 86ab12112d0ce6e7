/*
 * Timesheet entry with employee, time type, organization, ISO start and end strings, hours and
 * flags. TimeTypeId is the only non-nullable id, so it is 0 when unset.
 */
namespace ClockInOut.DTO
{
    public class TimeSheet
    {
        public long? Id { get; set; }
        public long? TimeReportHeaderId { get; set; }
        public long? EmployeeId { get; set; }
        public string EmployeeName { get; set; }

        public long TimeTypeId { get; set; }
        public string TimeType { get; set; }

        public long? OrganizationId { get; set; }
        public string OrganizationName { get; set; }

        public string StartDateTimeIso { get; set; }
        public string EndDateTimeIso { get; set; }
        public decimal TimeHours { get; set; }

        public string[] SearchTerms { get; set; }
        public string SearchTermNames { get; set; }

        public bool IsLocked { get; set; }
        public bool IsActive { get; set; }

        public long? TimeSheetSearchTermID { get; set; }

        public bool IsClockOut { get; set; }
    }
}
