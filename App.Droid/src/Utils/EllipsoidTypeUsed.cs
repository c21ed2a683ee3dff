/*
 * Holds display names for six reference ellipsoids and a list of them in declaration order.
 */
using System.Collections.Generic;

namespace App.Droid.Utils
{
    public class EllipsoidTypeUsed
    {
        public static readonly string CGCS2000 = "CGCS2000 (China)";
        public static readonly string Krassowsky1940 = "Krassovsky 1940";
        public static readonly string WGS84 = "World Geodetic System 1984";
        public static readonly string WGS72 = "World Geodetic System 1972";
        public static readonly string IAG1975 = "IAG 1975";
        public static readonly string GRS1980 = "Geodetic Ref System 1980 (China)";

        /// <summary>
        /// C# runs static initializers in textual order, so the names above are already set when
        /// this list reads them; declaring the list first would fill it with nulls.
        /// </summary>
        public static readonly List<string> ellipsoidTypeList = new List<string>
        {
            CGCS2000,
            Krassowsky1940,
            WGS84,
            WGS72,
            IAG1975,
            GRS1980
        };
    }
}
