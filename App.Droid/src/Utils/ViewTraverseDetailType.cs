/*
 * Whether traverse detail is only viewed or also measured.
 */
namespace App.Droid.Utils
{
    public enum ViewTraverseDetailType
    {
        ViewOnly,
        ViewAndMeasure,
    }
}
