using Services.Pcl.Utils;
using Trimble.Ems.Definition;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// ArcPoco
    /// </summary>
    public class ArcPoco : GeometryArcPoco
    {
        /// <summary>
        /// StartPoint
        /// </summary>
        public PointPoco StartPoint { get; set; }

        /// <summary>
        /// EndPoint
        /// </summary>
        public PointPoco EndPoint { get; set; }

        /// <summary>
        /// CenterPoint
        /// </summary>
        public PointPoco CenterPoint { get; set; }

        /// <summary>
        /// ArcPoint
        /// </summary>
        public PointPoco ArcPoint { get; set; }

        /// <summary>
        /// ArcType
        /// </summary>
        public ArcType ArcType { get; set; }

        /// <summary>
        /// Direction
        /// </summary>
        public LineDirection Direction { get; set; }

        /// <summary>
        /// ArcCenterLiesAtChord
        /// </summary>
        public ArcCenterLiesAtChord ArcCenterLiesAtChord { get; set; }

        /// <summary>
        /// Interval
        /// </summary>
        public double Interval { get; set; }

        /// <summary>
        /// StartStation
        /// </summary>
        public double StartStation { get; set; }

        /// <summary>
        /// Length
        /// </summary>
        public double Length { get; set; }
    }
}
