namespace Services.Pcl.Roads
{
    /// <summary>
    /// One vertical intersection point (PVI). Its parameters stay null for the first entry, because
    /// Calc_RoadVerticalParameter starts at index 1.
    /// </summary>
    public class AlignmentVertical
    {
        public AlignmentVerticalElementType type;

        /// <summary>
        /// 竖曲线交点桩号（JD/PVI）
        /// </summary>

        public double station;

        /// <summary>
        /// 交点高程
        /// </summary>
        public double elevation;

        /// <summary>
        /// 曲线半径
        /// </summary>
        public double curveRadius;

        /// <summary>
        /// Filled in by RoadCalcElevation.Calc_RoadVerticalParameter. The slopes are stored in
        /// percent.
        /// </summary>
        public RoadVerticalParameter parameters;
    }

    /// <summary>
    /// Grades are in percent. For example, a 2.5 m rise over 100 m is stored as 2.5.
    /// </summary>
    public class RoadVerticalParameter
    {
        /// <summary>
        /// 前坡  
        /// </summary>
        public double slopeL1;

        /// <summary>
        /// 后坡
        /// </summary>
        public double slopeL2;
        /// <summary>
        /// 竖曲线的曲线长
        /// </summary>
        public double curveLength;

        /// <summary>
        /// 竖曲线的切线长度
        /// </summary>
        public double tangentLength;

        /// <summary>
        /// 竖曲线外距
        /// </summary>
        public double externalDistance;
        /// <summary>
        /// 起点桩号 ZY
        /// </summary>
        public double mileageZY;
        /// <summary>
        /// 终点桩号YZ
        /// </summary>
        public double mileageYZ;
    }
}
