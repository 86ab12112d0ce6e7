/*
 * Reads the Android release string and converts date-times to and from text with the invariant
 * culture, so the output does not depend on the device's locale.
 */
using System;
using System.Globalization;

using Android.OS;

namespace ClockInOut.Classes
{
    public static class Utilities
    {
        public static string GetAndroidVersion()
        {
            return Build.VERSION.Release;
        }

        /// <summary>
        /// Local time without an offset, e.g. "2024-03-01T08:05:00".
        /// </summary>
        public static string ConvertDateTimeToIsoDateTime(DateTime dateTime)
        {
            // Without an offset, the value parsed back by ConvertIsoDateTimeToDateTime has
            // DateTimeKind.Unspecified, whatever the kind of the original.
            return dateTime.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
        }

        public static DateTime ConvertIsoDateTimeToDateTime(string isoDateTime)
        {
            // Text that is not a date throws FormatException, and null throws
            // ArgumentNullException.
            return DateTime.Parse(isoDateTime, CultureInfo.InvariantCulture);
        }

        public static string ConvertDateTimeToString_YYYYMMDDHHMM(DateTime dateTime)
        {
            // HH is the 24-hour clock, so 2:30 pm gives "2024-03-01 14:30".
            return dateTime.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
        }
    }
}
