/*
 * Kinds of horizontal road element: straight line or arc.
 */
namespace App.Droid.Utils
{
    public enum RoadHorizontalElementType
    {
        Line,
        Arc,
    }
}
