/*
 * Names the two places a coordinate system list can be opened from.
 */
namespace App.Droid.Utils
{
    public enum CrsListOpenFrom
    {
        Manage,
        Export,
    }
}
