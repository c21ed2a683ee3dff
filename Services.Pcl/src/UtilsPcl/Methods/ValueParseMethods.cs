using System;
using System.Globalization;

namespace Utils.Pcl.Methods
{
    /// <summary>
    /// Culture-independent parsing of entered and stored text. A text that does not parse gives
    /// NaN for doubles, 0 for integers and DateTime.MinValue for dates.
    /// </summary>
    public static class ValueParseMethods
    {
        public static double DoubleParse(this string value)
        {
            double result;
            // NaN never equals itself, so callers must test the result with double.IsNaN, not with
            // ==.
            return DoubleTryParse(value, out result) ? result : double.NaN;
        }

        public static bool DoubleTryParse(this string value, out double result)
        {
            result = double.NaN;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            // With the invariant culture only '.' is a decimal separator, and Float allows no
            // group separators, so "1,5" and "1,000" both fail.
            return double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        public static int IntParse(this string value)
        {
            int result;
            return IntTryParse(value, out result) ? result : 0;
        }

        public static bool IntTryParse(this string value, out int result)
        {
            result = 0;
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            return int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
        }

        public static DateTime DateTimeParse(this string value)
        {
            DateTime result;
            // RoundtripKind keeps a trailing Z as a Utc kind instead of converting the value to
            // local time.
            if (string.IsNullOrWhiteSpace(value)
                || !DateTime.TryParse(value.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out result))
            {
                return DateTime.MinValue;
            }
            return result;
        }
    }
}
