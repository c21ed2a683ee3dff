/*
 * Two DXF orientations; Vertical is another name for Adjusted.
 */
namespace Services.Pcl.Utils
{
    public enum DxfOrientation
    {
        Original,
        Adjusted,
        Vertical = Adjusted,
    }
}
