/*
 * Employee record with contact, employment and most recent timesheet fields. Clock state is
 * derived from the most recent start and end strings rather than stored, and ClockInStartDateIso
 * and ClockInId expose the open timesheet only while it runs.
 */
namespace ClockInOut.DTO
{
    public class EmployeeClockIn
    {
        public long? Id { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Joins first and last name with a space; a null part becomes empty in the interpolation,
        /// leaving a leading or trailing space.
        /// </summary>
        public string DisplayName { get { return $"{this.FirstName} {this.LastName}"; } }
        public string Title { get { return DisplayName; } }
        public string Salutation { get; set; }
        public string Credentials { get; set; }
        public string Email { get; set; }

        public long? AccountId { get; set; }
        public string AccountName { get; set; }

        public string SearchTerms { get; set; }

        public bool DoNotMail { get; set; }
        public bool DoNotEmail { get; set; }
        public bool DoNotCall { get; set; }
        public string LastCommunicationIso { get; set; }

        public string PrimaryPhoneNr { get; set; }
        public string ExternalID { get; set; }

        public bool IsActive { get; set; }
        public bool IsClone { get; set; }
        public bool IsEmployee { get; set; }
        public string EmployeeNumber { get; set; }
        public string EmployeeExternalID { get; set; }
        public long? LoginUserID { get; set; }
        public string Username { get; set; }

        public string HireDate { get; set; }
        public string LeaveDate { get; set; }

        public decimal? HourlyRate { get; set; }
        public decimal? UnionDues { get; set; }

        public long? EmployeeStatusID { get; set; }
        public string EmployeeStatus { get; set; }
        public long? DefaultOrganizationID { get; set; }
        public string DefaultOrganizationName { get; set; }

        public long? MostRecentTimeSheetId { get; set; }
        public string MostRecentStartDateTimeIso { get; set; }
        public string MostRecentEndDateTimeIso { get; set; }

        //ne vratice se iz apija, ali ju app odredjuje sama na osnovu toga jel mostRecentEndDateTimeIso prazan && mostRecentStartDateTimeIso nije prazan
        public bool ClockIsRunning { get { return string.IsNullOrEmpty(MostRecentEndDateTimeIso) && !string.IsNullOrEmpty(MostRecentStartDateTimeIso); } }
        /// <summary>
        /// Start of the open timesheet. For example, start set and end empty gives the start; start
        /// and end both set gives an empty string.
        /// </summary>
        public string ClockInStartDateIso 
        { 
            get 
            {
                if (ClockIsRunning)
                    return MostRecentStartDateTimeIso;
                else
                    return "";
            } 
        }
        /// <summary>
        /// Id of the open timesheet, or null when the clock is not running, even if
        /// MostRecentTimeSheetId holds a finished entry.
        /// </summary>
        public long? ClockInId
        {
            get
            {
                if (ClockIsRunning)
                    return MostRecentTimeSheetId;
                else
                    return null;
            }
        }

        public override string ToString()
        {
            // Summary text that includes the derived clock state and the open timesheet id.
            return $"Employee - number: {EmployeeNumber}, user id: {LoginUserID}, name: {Title}, clock is running: {ClockIsRunning}, clock ID: {(ClockInId.HasValue ? ClockInId.ToString() : "")}.";
        }
    }
}
