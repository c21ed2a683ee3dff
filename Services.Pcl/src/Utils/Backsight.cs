/*
 * Holds a backsight: the known and measured points, target height, record name and measurement
 * type, plus an error flag and the distance, north, east and coordinate error figures set
 * elsewhere.
 */
using Services.Pcl.Poco;
using Trimble.Ems.Definition;

namespace Services.Pcl.Utils
{
    public class Backsight
    {
        public PointPoco BacksightPoint { get; set; }
        public PointPoco BacksightPointMeasured { get; set; }

        public double BacksightHeight { get; set; }
        public string TargetRecordName { get; set; }
        public MeasurementType MeasurementType { get; set; }

        public bool HasError { get; set; }
        public double HDError { get; set; }
        public double VDError { get; set; }
        public double DeltaNorth { get; set; }
        public double DeltaEast { get; set; }
        public double CoordinateDistanceError { get; set; }
    }
}
