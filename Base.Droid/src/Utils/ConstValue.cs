/*
 * Shared constants: two display density thresholds, two navigation key names, six placeholder
 * tokens for string replacement and a set of characters disallowed in file names.
 */
namespace Base.Droid.Utils
{
    public class ConstValue
    {
        public ConstValue()
        {

        }

        public static readonly double lowDisplayDensity = 1.5;
        public static readonly double highDisplayDensity = 3.0;

        public static readonly string NavToKey = "NavToKey";
        public static readonly string NavBackKey = "NavBackKey";

        public static readonly string StringReplaceX = "XXX";
        public static readonly string StringReplaceY = "YYY";
        public static readonly string StringReplaceZ = "ZZZ";
        public static readonly string StringReplaceA = "AAA";
        public static readonly string StringReplaceB = "BBB";
        public static readonly string StringReplaceC = "CCC";

        /// <summary>
        /// Each character is one disallowed file-name character; the backslash and quote are
        /// escaped, so the string holds thirteen characters.
        /// </summary>
        public static readonly string InvalidCharInFileName = "|\\?*<\":>+[]/'";
    }
}
