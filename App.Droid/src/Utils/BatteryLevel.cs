/*
 * Named battery levels whose integer values rise from 0 to 100.
 */
namespace App.Droid.Utils
{
    public enum BatteryLevel
    {
        None = 0,
        Critical = 5,
        Low = 30,
        Medium = 50,
        High = 80,
        Full = 100
    }
}
