/*
 * Line geometry data: start and end positions, interval, length, azimuth in degrees, start station
 * and a list of points, held as plain properties with no rule tying them together.
 */
using System.Collections.Generic;

using Trimble.Ems.Geometries;
using Trimble.Ems.Units;

namespace Services.Pcl.Poco
{
    public class LinePoco : GeometryPoco
    {
        public PointPoco StartPosition { get; set; }
        public PointPoco EndPosition { get; set; }

        public double Interval { get; set; }
        public double Length { get; set; }

        public Degree Azimuth { get; set; }

        public double StartStation { get; set; }
        public List<PointPoco> Points { get; set; }
    }
}
