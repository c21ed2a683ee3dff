namespace Services.Pcl.Poco
{
    /// <summary>
    /// One station setup in a traverse, with the station and the points sighted behind and ahead of
    /// it.
    /// </summary>
    public class TraversePoint
    {
        public PointPoco Station { get; set; }
        public PointPoco Backsight { get; set; }
        public PointPoco Foresight { get; set; }

        /// <summary>
        /// Names of the total station, station and target records the traverse point was measured
        /// with.
        /// </summary>
        public string TotalStationRecordName { get; set; }
        public string StationRecordName { get; set; }
        public string TargetRecordName { get; set; }
        /// <summary>
        /// The angle at the station between the backsight and foresight directions.
        /// </summary>
        public double Interior { get; set; }
        public double BacksightAzimuth { get; set; }
        public double ForesightAzimuth { get; set; }
    }
}
