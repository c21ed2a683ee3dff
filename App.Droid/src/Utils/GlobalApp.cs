/*
 * Groups fixed string and integer values by purpose: app identifiers, a broadcast code, a "None"
 * CRS type, file-name wildcard patterns and two camera dimensions.
 */
namespace App.Droid.Utils
{
    public class AppName
    {
        public static readonly string Atom = "atom";
        public static readonly string SurveyMobile = "survey_mobile";
        /// <summary>
        /// These two hold a package name and an APK file name, unlike the two short app keys above
        /// them.
        /// </summary>
        public static readonly string TPSDK_PACKAGE = "com.trimble.geospatial.licensing";
        public static readonly string TPSDK_APP = "tpsdk_license.apk";
    }

    public class AtomBroadcastCode
    {
        public static readonly string CloseSiteCalibration = "CloseSiteCalibration";
    }

    public class CrsTypeConst
    {
        public static string none = "None";
    }

    public class FileExt
    {
        /// <summary>
        /// Each value is a wildcard pattern with the "*." prefix, not a bare extension, so code
        /// comparing against a bare extension has to strip it.
        /// </summary>
        public static string txt = "*.txt";
        public static string csv = "*.csv";
        public static string dat = "*.dat";
        public static string dxf = "*.dxf";
        public static string scs = "*.scs";
        public static string jxl = "*.jxl";
        public static string rxl = "*.rxl";
    }

    public class TrotterConst
    {
        public static int CameraWidth = 720;
        public static int CameraHeight = 1088;
    }
}
