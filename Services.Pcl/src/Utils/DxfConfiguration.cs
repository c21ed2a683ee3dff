/*
 * Holds display settings for one DXF data set, visible by default, with a distance unit, an
 * orientation and an adjustment given by data set id, azimuth, north/east shift and point.
 */
using Services.Pcl.Poco;
using Trimble.Ems.Units;
using Utils.Pcl;

namespace Services.Pcl.Utils
{
    public class DxfConfiguration
    {
        public int dataSetId;
        public string name;
        public bool visibility = true;
        public DistanceType distanceUnit;
        public DxfOrientation orientation;

        public int dataSetIdAdjust;
        public double azimuthAdjust;
        public double northAdjust;
        public double eastAdjust;
        public PointPoco pointAdjust;
    }
}
