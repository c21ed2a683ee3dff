using System.Collections.Generic;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// GeometryLinePoco
    /// </summary>
    public class GeometryLinePoco : GeometryPoco
    {
        /// <summary>
        /// Points
        /// </summary>
        public List<GeometryPointPoco> Points { get; set; }
    }
}
