using Services.Pcl.Poco;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Guidance to the stakeout target from the current position: the position, the heading of
    /// the last move (degrees from north, clockwise), the slope distance, the north, east and
    /// elevation differences to the target, and the distances ahead and to the left along the
    /// heading.
    /// </summary>
    public class StakeoutGuideInfo
    {
        public PointPoco Point { get; set; }
        public double Course { get; set; }
        public double Slope { get; set; }
        public double North { get; set; }
        public double East { get; set; }
        public double Elevation { get; set; }
        public double ForwardBackward { get; set; }
        public double LeftRight { get; set; }
    }

    /// <summary>
    /// Position on an alignment: station, offset from the alignment and offset from the target
    /// offset.
    /// </summary>
    public class StakeoutOffsetInfo
    {
        public double Station { get; set; }
        public double AlignmentOffset { get; set; }
        public double TargetOffset { get; set; }
    }
}
