/*
 * Four radio sensitivity settings as strings, Off among them.
 */
namespace App.Droid.Utils
{
    public class XDLRadioSensitivity
    {
        public static string Low = "Low";
        public static string Medium = "Medium";
        public static string High = "High";
        public static string Off = "Off";
    }
}
