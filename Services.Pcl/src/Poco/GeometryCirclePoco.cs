namespace Services.Pcl.Poco
{
    /// <summary>
    /// GeometryCirclePoco
    /// </summary>
    public class GeometryCirclePoco : GeometryPoco
    {
        /// <summary>
        /// Center
        /// </summary>
        public GeometryPointPoco Center { get; set; }

        /// <summary>
        /// Radius
        /// </summary>
        public double Radius { get; set; }
    }
}
