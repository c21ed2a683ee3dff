namespace Services.Pcl.Poco
{
    /// <summary>
    /// GeometryArcPoco
    /// </summary>
    public class GeometryArcPoco : GeometryPoco
    {
        /// <summary>
        /// Center
        /// </summary>
        public GeometryPointPoco Center { get; set; }

        /// <summary>
        /// Radius
        /// </summary>
        public double Radius { get; set; }

        /// <summary>
        /// StartAngle
        /// </summary>
        public double StartAngle { get; set; }

        /// <summary>
        /// EndAngle
        /// </summary>
        public double EndAngle { get; set; }
    }
}
