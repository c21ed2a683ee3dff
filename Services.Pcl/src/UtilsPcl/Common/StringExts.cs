using System;
using System.Globalization;

namespace Utils.Pcl.Common
{
    /// <summary>
    /// String helpers that do not depend on the current culture.
    /// </summary>
    public static class StringExts
    {
        public static string ToInvariantString(this IFormattable value)
        {
            return value == null ? string.Empty : value.ToString(null, CultureInfo.InvariantCulture);
        }
    }
}
