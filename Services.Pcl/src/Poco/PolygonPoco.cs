/*
 * Polygon geometry described by a list of point records.
 */
using System.Collections.Generic;

namespace Services.Pcl.Poco
{
    public class PolygonPoco : GeometryPoco
    {
        public List<PointPoco> points { get; set; }
    }
}
