// Stand-in of the vendor SDK: road definition (RXL) file types (Trimble.Ems.Io.RoadXML), read and written with XmlSerializer.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Trimble.Ems.Io.RoadXML
{
    public enum DefinitionType { TemplateOffsetMethod }
    public enum DirectionType { Left, Right }
    public enum HorizontalElementType { Straight, Arc, Spiral, ThreeCenterSpiral }
    public enum VerticalElementType { Point, ParabolicArc, Spiral, ThreeCenterSpiral }
    public enum SpiralDefnType { PeriodicSpiralSpeed }
    public enum RoadStartMethodType { Coordinate }
    public enum HorizKeyinStraightMethodType { Coordinate }
    public enum HorizKeyinArcMethodType { CoordinateDelta }
    public enum HorizKeyinSpiralMethodType { StationAndDirection }
    public enum PIKeyinMethodType { Coordinate }
    public enum PICurveType { Line, Arc, Spiral, SpiralArcSpiral }
    public enum VerticalKeyinMethodType { StationAndElevation }
    public enum CrosssectionInterpolationMethodType { Sloping }
    public enum TemplateType { Analytical }

    [XmlRoot("RXL")]
    public class RoadXmlFile
    {
        internal static readonly XmlSerializer Serializer = new XmlSerializer(typeof(RoadXmlFile));

        [XmlElement("Road")]
        public TrimbleRoad Road { get; set; }
    }

    public class TrimbleRoad
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public DefinitionType Type { get; set; }
        public double StationInterval { get; set; }
        public double RoadScaleFactor { get; set; } = 1;
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public HorizontalAlignmentPIs HorizontalAlignmentPIs { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public TemplatePosition TemplatePosition { get; set; }
        [XmlElement("TemplateRecord")] public List<TemplateRecord> TemplateRecords { get; set; }
    }

    public class Coord2DType
    {
        [XmlAttribute] public double North { get; set; }
        [XmlAttribute] public double East { get; set; }
    }

    public class StartPoint
    {
        [XmlAttribute] public RoadStartMethodType KeyinMethod { get; set; }
        public double StartStation { get; set; }
        public Coord2DType StartCoordinate { get; set; }
    }

    public class HorizontalAlignment
    {
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        [XmlAttribute] public SpiralDefnType spiralType { get; set; }
        public StartPoint StartPoint { get; set; }
        [XmlElement("Straight", typeof(Straight))]
        [XmlElement("Arc", typeof(ArcElement))]
        [XmlElement("Spiral", typeof(SpiralType))]
        public List<HorizontalElement> Elements { get; set; }
    }

    public abstract class HorizontalElement
    {
        [XmlAttribute] public HorizontalElementType ElementType { get; set; }
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        public Coord2DType StartCoordinate { get; set; }
        public Coord2DType EndCoordinate { get; set; }
        public double StartAzimuth { get; set; }
        public double EndAzimuth { get; set; }
        public double Length { get; set; }
    }

    public class Straight : HorizontalElement
    {
        public Straight()
        {
            ElementType = HorizontalElementType.Straight;
        }

        [XmlAttribute] public HorizKeyinStraightMethodType KeyinMethod { get; set; }
    }

    public class ArcElement : HorizontalElement
    {
        public ArcElement()
        {
            ElementType = HorizontalElementType.Arc;
        }

        [XmlAttribute] public HorizKeyinArcMethodType KeyinMethod { get; set; }
        public double Angle { get; set; }
        public double Radius { get; set; }
        [XmlAttribute] public DirectionType Direction { get; set; }
    }

    public class SpiralType : HorizontalElement
    {
        public SpiralType()
            : this(HorizontalElementType.Spiral)
        {
        }

        public SpiralType(HorizontalElementType elementType)
        {
            ElementType = elementType;
        }

        [XmlAttribute] public HorizKeyinSpiralMethodType KeyinMethod { get; set; }
        [XmlAttribute] public DirectionType Direction { get; set; }
        /// <summary>NaN for an infinite radius.</summary>
        public double StartRadius { get; set; } = double.NaN;
        public double EndRadius { get; set; } = double.NaN;
    }

    public class StartPI
    {
        [XmlAttribute] public PIKeyinMethodType KeyinMethod { get; set; }
        public double StartStation { get; set; }
        public Coord2DType PICoordinate { get; set; }
    }

    public class PI
    {
        [XmlAttribute] public PICurveType CurveType { get; set; }
        [XmlAttribute] public PIKeyinMethodType KeyinMethod { get; set; }
        public Coord2DType PICoordinate { get; set; }
        public double ArcRadius { get; set; }
        public double ArcLength { get; set; }
        public double SpiralInLength { get; set; }
        public double SpiralOutLength { get; set; }
    }

    public class HorizontalAlignmentPIs
    {
        [XmlAttribute] public SpiralDefnType spiralType { get; set; }
        public StartPI StartPI { get; set; }
        [XmlElement("PI")] public List<PI> PIs { get; set; }
    }

    public class RoadPointType
    {
        [XmlAttribute] public double Station { get; set; }
        [XmlAttribute] public double Elevation { get; set; }
    }

    public class VerticalAlignment
    {
        public double StartStation { get; set; }
        public double EndStation { get; set; }
        [XmlElement("VerticalPoint", typeof(VerticalPoint))]
        [XmlElement("VerticalArc", typeof(VerticalArc))]
        public List<VerticalElement> Elements { get; set; }
    }

    public abstract class VerticalElement
    {
        [XmlAttribute] public VerticalElementType ElementType { get; set; }
        [XmlAttribute] public VerticalKeyinMethodType KeyinMethod { get; set; }
        public RoadPointType IntersectionPoint { get; set; }
        public double GradeIn { get; set; }
        public double GradeOut { get; set; }
    }

    public class VerticalPoint : VerticalElement
    {
        public VerticalPoint()
        {
            ElementType = VerticalElementType.Point;
        }
    }

    public class VerticalArc : VerticalElement
    {
        public VerticalArc()
        {
            ElementType = VerticalElementType.ParabolicArc;
        }

        public double Radius { get; set; }
        public RoadPointType StartPoint { get; set; }
        public RoadPointType EndPoint { get; set; }
        public RoadPointType CentrePoint { get; set; }
        public RoadPointType SagSummitPoint { get; set; }
    }

    public class TemplateSideType
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlAttribute] public TemplateType Type { get; set; }
    }

    public class ApplyTemplates
    {
        [XmlAttribute] public double Station { get; set; }
        public TemplateSideType LeftSide { get; set; }
        public TemplateSideType RightSide { get; set; }
    }

    public class TemplatePosition
    {
        [XmlAttribute] public CrosssectionInterpolationMethodType crosssectionInterpolationMethod { get; set; }
        [XmlElement("ApplyTemplates")] public List<ApplyTemplates> ApplyTemplatesList { get; set; }
    }

    public class DistanceAndGrade
    {
        [XmlAttribute] public string Code { get; set; }
        public double HorizontalDistance { get; set; }
        /// <summary>Grade in percent.</summary>
        public double Grade { get; set; }
        public bool ApplySuperelevation { get; set; }
        public bool ApplyWidening { get; set; }
        public bool ApplyRollover { get; set; }
    }

    public class TemplateRecord
    {
        [XmlAttribute] public string Name { get; set; }
        [XmlElement("DistanceAndGrade")] public List<DistanceAndGrade> Items { get; set; }
    }
}
