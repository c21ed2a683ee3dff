// Stand-in of the DXF library IxMilia.Dxf: the entities the importer and exporter use.
using System.Collections.Generic;

namespace IxMilia.Dxf.Entities
{
    /// <summary>
    /// An entity of the ENTITIES or BLOCKS section. Each kind reads its own group codes and writes
    /// them back in the same form.
    /// </summary>
    public abstract class DxfEntity
    {
        public abstract DxfEntityType EntityType { get; }

        /// <summary>
        /// Layer is the only shared property this stub keeps. Colour, line type, thickness and the
        /// other common group codes reach ReadCode, where no kind here reads them, so they are lost
        /// on load and never written. IxMilia.Dxf's entities keep them.
        /// </summary>
        public string Layer { get; set; } = "0";

        internal abstract string EntityName { get; }

        internal virtual void ReadCode(int code, string value)
        {
        }

        internal abstract void WriteCodes(DxfCodePairWriter writer);

        internal static void ReadPoint(DxfPoint point, int code, int baseCode, string value)
        {
            if (code == baseCode)
                point.X = DxfCodePairReader.ParseDouble(value);
            else if (code == baseCode + 10)
                point.Y = DxfCodePairReader.ParseDouble(value);
            else if (code == baseCode + 20)
                point.Z = DxfCodePairReader.ParseDouble(value);
        }
    }

    public class DxfModelPoint : DxfEntity
    {
        public DxfPoint Location { get; set; } = new DxfPoint();

        public DxfModelPoint()
        {
        }

        public DxfModelPoint(DxfPoint location)
        {
            Location = location;
        }

        public override DxfEntityType EntityType { get { return DxfEntityType.ModelPoint; } }

        internal override string EntityName { get { return "POINT"; } }

        internal override void ReadCode(int code, string value)
        {
            ReadPoint(Location, code, 10, value);
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            writer.WritePoint(10, Location);
        }
    }

    public class DxfInsert : DxfEntity
    {
        public string Name { get; set; }
        public DxfPoint Location { get; set; } = new DxfPoint();
        public double XScaleFactor { get; set; } = 1;
        public double YScaleFactor { get; set; } = 1;
        public double ZScaleFactor { get; set; } = 1;
        public double Rotation { get; set; }

        public override DxfEntityType EntityType { get { return DxfEntityType.Insert; } }

        internal override string EntityName { get { return "INSERT"; } }

        internal override void ReadCode(int code, string value)
        {
            switch (code)
            {
                case 2: Name = value; break;
                case 41: XScaleFactor = DxfCodePairReader.ParseDouble(value); break;
                case 42: YScaleFactor = DxfCodePairReader.ParseDouble(value); break;
                case 43: ZScaleFactor = DxfCodePairReader.ParseDouble(value); break;
                case 50: Rotation = DxfCodePairReader.ParseDouble(value); break;
                default: ReadPoint(Location, code, 10, value); break;
            }
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            writer.Write(2, Name);
            writer.WritePoint(10, Location);
            writer.Write(41, XScaleFactor);
            writer.Write(42, YScaleFactor);
            writer.Write(43, ZScaleFactor);
            writer.Write(50, Rotation);
        }
    }

    public class DxfLine : DxfEntity
    {
        public DxfPoint P1 { get; set; } = new DxfPoint();
        public DxfPoint P2 { get; set; } = new DxfPoint();

        public override DxfEntityType EntityType { get { return DxfEntityType.Line; } }

        internal override string EntityName { get { return "LINE"; } }

        internal override void ReadCode(int code, string value)
        {
            ReadPoint(P1, code, 10, value);
            ReadPoint(P2, code, 11, value);
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            writer.WritePoint(10, P1);
            writer.WritePoint(11, P2);
        }
    }

    /// <summary>
    /// A vertex of a POLYLINE; bulge is the tangent of a quarter of the arc angle to the next
    /// vertex (0 for a straight segment).
    /// </summary>
    public class DxfVertex : DxfEntity
    {
        public DxfPoint Location { get; set; } = new DxfPoint();
        public double Bulge { get; set; }

        public DxfVertex()
        {
        }

        public DxfVertex(DxfPoint location)
        {
            Location = location;
        }

        public override DxfEntityType EntityType { get { return DxfEntityType.Vertex; } }

        internal override string EntityName { get { return "VERTEX"; } }

        internal override void ReadCode(int code, string value)
        {
            if (code == 42)
                Bulge = DxfCodePairReader.ParseDouble(value);
            else
                ReadPoint(Location, code, 10, value);
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            writer.WritePoint(10, Location);
            if (Bulge != 0)
                writer.Write(42, Bulge);
        }
    }

    /// <summary>
    /// What both kinds of polyline share: their vertices and flags; flag 1 closes the polyline.
    /// </summary>
    public abstract class DxfPolylineBase<TVertex> : DxfEntity
    {
        public List<TVertex> Vertices { get; }
        public int Flags { get; set; }

        protected DxfPolylineBase(IEnumerable<TVertex> vertices)
        {
            Vertices = new List<TVertex>(vertices);
        }

        public bool IsClosed
        {
            get { return (Flags & 1) != 0; }
            set { Flags = value ? Flags | 1 : Flags & ~1; }
        }
    }

    /// <summary>
    /// A POLYLINE with its VERTEX entities; flag 1 closes it. Location carries the elevation.
    /// </summary>
    public class DxfPolyline : DxfPolylineBase<DxfVertex>
    {
        public DxfPoint Location { get; set; } = new DxfPoint();

        public DxfPolyline()
            : this(new List<DxfVertex>())
        {
        }

        public DxfPolyline(IEnumerable<DxfVertex> vertices)
            : base(vertices)
        {
        }

        public override DxfEntityType EntityType { get { return DxfEntityType.Polyline; } }

        internal override string EntityName { get { return "POLYLINE"; } }

        internal override void ReadCode(int code, string value)
        {
            if (code == 70)
                Flags = DxfCodePairReader.ParseInt(value);
            else
                ReadPoint(Location, code, 10, value);
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            writer.Write(66, 1);
            writer.WritePoint(10, Location);
            writer.Write(70, Flags);
            foreach (var vertex in Vertices)
            {
                writer.WriteEntity(vertex);
            }
            writer.Write(0, "SEQEND");
            writer.Write(8, Layer);
        }
    }

    public class DxfLwPolylineVertex
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Bulge { get; set; }
    }

    /// <summary>
    /// A light-weight polyline: 2D vertices in one entity, each starting at group code 10.
    /// </summary>
    public class DxfLwPolyline : DxfPolylineBase<DxfLwPolylineVertex>
    {
        public double Elevation { get; set; }

        public DxfLwPolyline()
            : this(new List<DxfLwPolylineVertex>())
        {
        }

        public DxfLwPolyline(IEnumerable<DxfLwPolylineVertex> vertices)
            : base(vertices)
        {
        }

        public override DxfEntityType EntityType { get { return DxfEntityType.LwPolyline; } }

        internal override string EntityName { get { return "LWPOLYLINE"; } }

        internal override void ReadCode(int code, string value)
        {
            switch (code)
            {
                case 70: Flags = DxfCodePairReader.ParseInt(value); break;
                case 38: Elevation = DxfCodePairReader.ParseDouble(value); break;
                case 10: Vertices.Add(new DxfLwPolylineVertex { X = DxfCodePairReader.ParseDouble(value) }); break;
                case 20:
                    if (Vertices.Count > 0)
                        Vertices[Vertices.Count - 1].Y = DxfCodePairReader.ParseDouble(value);
                    break;
                case 42:
                    if (Vertices.Count > 0)
                        Vertices[Vertices.Count - 1].Bulge = DxfCodePairReader.ParseDouble(value);
                    break;
            }
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            writer.Write(90, Vertices.Count);
            writer.Write(70, Flags);
            writer.Write(38, Elevation);
            foreach (var vertex in Vertices)
            {
                writer.Write(10, vertex.X);
                writer.Write(20, vertex.Y);
                if (vertex.Bulge != 0)
                    writer.Write(42, vertex.Bulge);
            }
        }
    }

    public class DxfCircle : DxfEntity
    {
        public DxfPoint Center { get; set; } = new DxfPoint();
        public double Radius { get; set; }

        public override DxfEntityType EntityType { get { return DxfEntityType.Circle; } }

        internal override string EntityName { get { return "CIRCLE"; } }

        internal override void ReadCode(int code, string value)
        {
            if (code == 40)
                Radius = DxfCodePairReader.ParseDouble(value);
            else
                ReadPoint(Center, code, 10, value);
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            writer.WritePoint(10, Center);
            writer.Write(40, Radius);
        }
    }

    /// <summary>
    /// An arc; angles are in degrees, counterclockwise from the x axis.
    /// </summary>
    public class DxfArc : DxfEntity
    {
        public DxfPoint Center { get; set; } = new DxfPoint();
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        public DxfArc()
        {
        }

        public DxfArc(DxfPoint center, double radius, double startAngle, double endAngle)
        {
            Center = center;
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public override DxfEntityType EntityType { get { return DxfEntityType.Arc; } }

        internal override string EntityName { get { return "ARC"; } }

        internal override void ReadCode(int code, string value)
        {
            switch (code)
            {
                case 40: Radius = DxfCodePairReader.ParseDouble(value); break;
                case 50: StartAngle = DxfCodePairReader.ParseDouble(value); break;
                case 51: EndAngle = DxfCodePairReader.ParseDouble(value); break;
                default: ReadPoint(Center, code, 10, value); break;
            }
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            writer.WritePoint(10, Center);
            writer.Write(40, Radius);
            writer.Write(50, StartAngle);
            writer.Write(51, EndAngle);
        }
    }

    /// <summary>
    /// Text written along an arc; only the arc (centre, radius and angles in degrees) is kept.
    /// </summary>
    public class DxfArcAlignedText : DxfEntity
    {
        private readonly DxfArc arc = new DxfArc();

        public DxfPoint CenterPoint { get { return arc.Center; } set { arc.Center = value; } }
        public double ArcRadius { get { return arc.Radius; } set { arc.Radius = value; } }
        public double StartAngle { get { return arc.StartAngle; } set { arc.StartAngle = value; } }
        public double EndAngle { get { return arc.EndAngle; } set { arc.EndAngle = value; } }

        public override DxfEntityType EntityType { get { return DxfEntityType.ArcAlignedText; } }

        internal override string EntityName { get { return "ARCALIGNEDTEXT"; } }

        /// <summary>
        /// Only the arc's group codes are read and written, so the text string and its font and
        /// sizes are lost through a load and save. IxMilia.Dxf's ARCALIGNEDTEXT entity keeps them.
        /// </summary>
        internal override void ReadCode(int code, string value)
        {
            arc.ReadCode(code, value);
        }

        internal override void WriteCodes(DxfCodePairWriter writer)
        {
            arc.WriteCodes(writer);
        }
    }
}
