/*
 * Identifier strings for the same air protocols as XDLRadioAirProtocal, in the same order, written
 * in a compact form without spaces.
 */
namespace App.Droid.Utils
{
    public class XDLRadioAirProtocalStr
    {
        public static string TrimTalk450S = "TrimTalk450S";
        public static string TrimMark3 = "TrimMark3";
        public static string TrimMark2 = "TrimMark2";
        /// <summary>
        /// TT450S_HW
        /// </summary>
        public static string TT450S_HW = "TT450S_HW";
        public static string Satel = "Satel";
        public static string Transparent = "Transparent";
        public static string TransparentFST = "TransparentFST";
    }
}
