// Stand-in of the DXF library IxMilia.Dxf: a point of a DXF entity.
namespace IxMilia.Dxf
{
    /// <summary>
    /// A point with public coordinate fields, so an entity's point can be filled in place.
    /// </summary>
    public class DxfPoint
    {
        public double X;
        public double Y;
        public double Z;

        public DxfPoint()
        {
        }

        public DxfPoint(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// The kinds of entity this stand-in reads and writes.
    /// </summary>
    public enum DxfEntityType
    {
        ModelPoint,
        Insert,
        Line,
        Polyline,
        Vertex,
        LwPolyline,
        Circle,
        Arc,
        ArcAlignedText,
    }
}
