/*
 * Helpers for splitting a DateTime into whole seconds and a fractional part, adding fractional
 * seconds, and formatting ISO 8601 style strings. Every result keeps the input's DateTimeKind.
 */
using System;

namespace ValreNex.Utilities
{
    public class DateTimeUtilities
    {
        #region [ Members ]

        // Fields
        private const string c_Iso8601Format = "yyyy-MM-ddTHH:mm:ss"; // i.e. SQL format

        #endregion

        #region [ Methods ]

        public static System.DateTime BuildDateTime(System.DateTime dateTime, float seconds)
        {
            // Seconds become 100-nanosecond ticks and are added to the tick count, so fractions
            // below a millisecond are kept and the Kind is unchanged.
            long tt = dateTime.Ticks + ConvertSecondsToTicks(seconds);
            return new DateTime(tt, dateTime.Kind);
        }

        public static System.DateTime BuildDateTime(System.DateTime dateTime, double seconds)
        {
            long tt = dateTime.Ticks + ConvertSecondsToTicks(seconds);
            return new DateTime(tt, dateTime.Kind);
        }

        public static void SplitDateTime(System.DateTime fullDateTime, out System.DateTime truncatedDateTime, out double fractionalSeconds)
        {
            truncatedDateTime = GetDateTimeWithoutFractionalSeconds(fullDateTime);
            fractionalSeconds = GetFractionalSecondsAsDouble(fullDateTime);
        }

        public static void SplitDateTime(System.DateTime fullDateTime, out System.DateTime truncatedDateTime, out float fractionalSeconds)
        {
            truncatedDateTime = GetDateTimeWithoutFractionalSeconds(fullDateTime);
            fractionalSeconds = GetFractionalSecondsAsSingle(fullDateTime);
        }

        public static System.DateTime GetDateTimeWithoutFractionalSeconds(System.DateTime dateTime)
        {
            // Rebuilding from its parts drops everything below one second but keeps the Kind.
            return new DateTime(
                dateTime.Year,
                dateTime.Month,
                dateTime.Day,
                dateTime.Hour,
                dateTime.Minute,
                dateTime.Second,
                dateTime.Kind
            );
        }

        public static double GetFractionalSecondsAsDouble(System.DateTime dateTime)
        {
            // The remainder of ticks within the current second, divided by ticks per second. A
            // remainder of 2,500,000 ticks gives 0.25.
            return (Convert.ToDouble(dateTime.Ticks % TimeSpan.TicksPerSecond) / TimeSpan.TicksPerSecond);
        }

        public static float GetFractionalSecondsAsSingle(System.DateTime dateTime)
        {
            return Convert.ToSingle(GetFractionalSecondsAsDouble(dateTime));
        }

        public static long ConvertSecondsToTicks(double seconds)
        {
            // Convert.ToInt64 rounds to the nearest tick instead of truncating; 1.5 seconds gives
            // 15,000,000 ticks.
            return Convert.ToInt64(seconds * TimeSpan.TicksPerSecond);
        }

        public static string ToIso8601Format(System.DateTime dateTime, int decimalPlaces)
        {
            // Base format on .NET ISO format.
            string format = c_Iso8601Format;
            // With 3 places the format becomes "yyyy-MM-ddTHH:mm:ss.fff"; zero or a negative count
            // leaves the fraction out. No time zone marker is added.
            if (decimalPlaces > 0)
                format += "." + new string('f', decimalPlaces);
            return dateTime.ToString(format);
        }

        public static string ToIso8601Format(DateTime dateTime)
        {
            // Base format on .NET ISO format.
            return ToIso8601Format(dateTime, 0);
        }
        #endregion
    }

}
