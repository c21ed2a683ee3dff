/*
 * Display texts for radio air protocols, held in mutable static fields. XDLRadioAirProtocalStr
 * lists matching identifier strings in the same order, though the texts differ in spacing, case
 * and punctuation.
 */
namespace App.Droid.Utils
{
    /// <summary>
    /// 对应Android SDK TEXT
    /// </summary>
    public class XDLRadioAirProtocal
    {
        public static string TrimTalk_450s = "TrimTalk 450s";
        public static string TRIMMARK3 = "TRIMMARK3";
        public static string TRIMMARK2 = "TrimMarkII/IIE";
        /// <summary>
        /// TT450S(HW)
        /// </summary>
        public static string TT450S_HW = "TT450S(HW)";
        public static string Satel = "SATEL";
        public static string TransparentEOT = "Transparent EOT";
        public static string Transparent_FST = "Transparent FST";
    }
}
