/*
 * Named traverse record holding the start and end points with their backsight and foresight, the
 * station corrections, the traverse and turn-angle types, the measured points and the result
 * points. The constructor creates both point lists and the corrections, so a new instance has them
 * non-null.
 */
using System.Collections.Generic;
using Services.Pcl.Utils;

namespace Services.Pcl.Poco
{
    public class TraversePoco : NamePoco
    {
        public TraversePoco()
        {
            Points = new List<TraversePoint>();
            PointsResult = new List<TraversePoint>();
            StationCorrections = new StationCorrections();
        }

        public TraverseType TraverseType { get; set; }
        public PointPoco StartPoint { get; set; }
        public PointPoco StartPointBacksight { get; set; }
        public PointPoco EndPoint { get; set; }
        public PointPoco EndPointForesight { get; set; }
        public StationCorrections StationCorrections { get; set; }
        public List<TraversePoint> Points { get; set; }
        public List<TraversePoint> PointsResult { get; set; }

        public TurnAngleType TurnAngleType { get; set; }
    }
}
