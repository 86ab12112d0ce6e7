/*
 * Photo attached to a timesheet, held as raw bytes with its file extension.
 */
using System;

namespace ClockInOut.DTO
{
    public class TimeSheetPhoto
    {
        public long? Id { get; set; }
        public long TimeSheetId { get; set; }
        public long EmployeeUserId { get; set; }
        public string PhotoName { get; set; }
        public string PhotoExtension { get; set; }
        public byte[] Photo { get; set; }
        /// <summary>
        /// Builds a data URI from the bytes, with dots stripped from the extension and the result
        /// lowercased, so ".JPG" gives "data:image/jpg;base64,...". Empty when the bytes are null
        /// or the extension is empty.
        /// </summary>
        public string OutPhotoBase64
        {
            get
            {
                if(Photo!=null && !string.IsNullOrEmpty(PhotoExtension))
                    return $"data:image/{PhotoExtension.Replace(".","").ToLower()};base64,{Convert.ToBase64String(Photo)}";
                else
                    return "";
            }
        }
        public string UpdatedDateIso { get; set; }

        public bool IsActive { get; set; }
    }
}
