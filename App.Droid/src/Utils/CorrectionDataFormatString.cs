/*
 * Correction data format names held as fixed strings. Each string equals its own field name, so
 * code can compare or pass them by field instead of retyping the text.
 */
namespace App.Droid.Utils
{
    public class CorrectionDataFormatString
    {
        public static readonly string RTCM21 = "RTCM21";
        public static readonly string RTCM22 = "RTCM22";
        public static readonly string RTCM23 = "RTCM23";
        public static readonly string RTCM30 = "RTCM30";
        public static readonly string RTCMVRS = "RTCMVRS";
        public static readonly string RTCMFKP = "RTCMFKP";
        public static readonly string CMR = "CMR";
        public static readonly string CMRPLUS = "CMRPLUS";
        public static readonly string CMRX = "CMRX";
        public static readonly string CMRVRS = "CMRVRS";
    }
}
