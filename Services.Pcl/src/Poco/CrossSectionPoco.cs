using Services.Pcl.Utils;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// CrossSectionPoco
    /// </summary>
    public class CrossSectionPoco : NamePoco
    {
        /// <summary>
        /// StationPoint
        /// </summary>
        public PointPoco StationPoint { get; set; }

        /// <summary>
        /// LeftPoints
        /// </summary>
        public System.Collections.Generic.List<NamePoco> LeftPoints { get; set; }

        /// <summary>
        /// RightPoints
        /// </summary>
        public System.Collections.Generic.List<NamePoco> RightPoints { get; set; }

        /// <summary>
        /// Station
        /// </summary>
        public double Station { get; set; }

        /// <summary>
        /// RoadName
        /// </summary>
        public string RoadName { get; set; }

        /// <summary>
        /// CrossSectionPoco
        /// </summary>
        public CrossSectionPoco()
        {
            // Lists start empty rather than null, so callers can add points straight away.
            LeftPoints = new System.Collections.Generic.List<NamePoco>();
            RightPoints = new System.Collections.Generic.List<NamePoco>();
            RoadName = string.Empty;
        }
    }
}
