/*
 * Two radio power settings, 500 mW and 2 W, as strings.
 */
namespace App.Droid.Utils
{
    public class XDLRadioPower
    {
        public static string power_500mW = "500mW";
        public static string power_2W = "2W";
    }
}
