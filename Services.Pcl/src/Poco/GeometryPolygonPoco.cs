using System.Collections.Generic;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// GeometryPolygonPoco
    /// </summary>
    public class GeometryPolygonPoco : GeometryPoco
    {
        /// <summary>
        /// Points
        /// </summary>
        public List<GeometryPointPoco> Points { get; set; }
    }
}
