using Trimble.Ems.Definition;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// GeometryTransitionPoco
    /// </summary>
    public class GeometryTransitionPoco : GeometryPoco
    {
        /// <summary>
        /// TransitionType
        /// </summary>
        public TransitionType TransitionType { get; set; }

        /// <summary>
        /// Direction
        /// </summary>
        public LineDirection Direction { get; set; }

        /// <summary>
        /// StartPointGeometry
        /// </summary>
        public GeometryPointPoco StartPointGeometry { get; set; }

        /// <summary>
        /// EndPointGeometry
        /// </summary>
        public GeometryPointPoco EndPointGeometry { get; set; }

        /// <summary>
        /// Azimuth
        /// </summary>
        public double Azimuth { get; set; }

        /// <summary>
        /// Length
        /// </summary>
        public double Length { get; set; }

        /// <summary>
        /// StartRadius
        /// </summary>
        public double StartRadius { get; set; }

        /// <summary>
        /// EndRadius
        /// </summary>
        public double EndRadius { get; set; }
    }
}
