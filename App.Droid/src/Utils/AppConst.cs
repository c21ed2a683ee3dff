/*
 * Two static lookup tables that map fixed English keys, antenna model names and antenna height
 * measurement references, to AppBase.Droid string resource ids for localized display.
 */
using System.Collections.Generic;
using Resource = AppBase.Droid.Resource;

namespace App.Droid.Utils
{
    public class AppConst
    {
        public static readonly Dictionary<string, int> AntennaTypeList = new Dictionary<string, int>
        {
            {"SP60", Resource.String.sp60},
            {"SP80", Resource.String.sp80},
            {"SP80 UHF", Resource.String.sp80_uhf},
            {"S-MAX GEO", Resource.String.smax_geo}
        };
        public static readonly Dictionary<string, int> MeasureToList = new Dictionary<string, int>
        {
            {"Bottom of antenna mount", Resource.String.bottom_of_antenna_mount},
            {"Slant measure mark", Resource.String.slant_measure_mark}
        };
    }
}
