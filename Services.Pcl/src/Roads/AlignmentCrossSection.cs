namespace Services.Pcl.Roads
{
    /// <summary>
    /// One band of the cross section, counted outward from the centre line. Its slope is a ratio,
    /// so width times slope gives the rise.
    /// </summary>
    public class AlignmentCrossSection
    {
        /// <summary>
        /// 延米横断面 坡度
        /// </summary>
        public double slope;
        /// <summary>
        /// 延米横断面 宽度
        /// </summary>
        public double width;

        /// <summary>
        /// 距离路中心
        /// </summary>
        public double distanceToCenter;
        /// <summary>
        /// 横断面测点的测高
        /// </summary>
        public double endSlopeElevation;
    }
}
