using System.Collections.Generic;
using Services.Pcl.Poco;
using Trimble.Ems.Definition;

namespace Services.Pcl.Roads
{
    /// <summary>
    /// Horizontal alignment. The element list is built from the intersection point list by
    /// RoadIntersection.TransferIntersectionToXYF.
    /// </summary>
    public class AlignmentHorizontal:NamePoco
    {    
        public AlignmentHorizontalDefineMethod horizontalDefineMethod;
        public double StartStation { get; set; }
        public double EndStation { get; set; }

        public double Interval { get; set; }

        /// <summary>
        /// Line, arc and transition segments in chainage order. Each segment starts where the
        /// previous one ends.
        /// </summary>
        public List<AlignmentHorizontalElement> alignmentHorizontalElements;

        /// <summary>
        /// Curve intersection points in order. The first and last points are the start and end of
        /// the route and carry no curve.
        /// </summary>
        public List<AlignmentIntersectionPoint> alignmentIntersectionPoints;
    }

    /// <summary>
    /// One curve intersection point. The tangent lengths, curve length and key chainages are filled
    /// in by InitIntersectionElements and CalcIntersectionStation.
    /// </summary>
    public class AlignmentIntersectionPoint
    {
        public AlignmentHorizontalIntersectionPointType type;

        /// <summary>
        /// 交点点位
        /// </summary>
        public PointPoco point;

        /// <summary>
        /// 交点桩号（JD）
        /// </summary>
        public double station;

        /// <summary>
        /// 曲线半径
        /// </summary>
        public double curveRadius;

        /// <summary>
        /// 第一段缓和曲线长度
        /// </summary>
        public double LS1;

        /// <summary>
        /// 第二段缓和曲线长度
        /// </summary>
        public double LS2;

        /// <summary>
        /// 偏向角
        /// </summary>
        public double Angle;

        /// <summary>
        /// 切线长1
        /// </summary>
        public double T1;

        /// <summary>
        /// 切线长2
        /// </summary>
        public double T2;

        /// <summary>
        /// 曲线长
        /// </summary>
        public double L;

        /// <summary>
        /// 外矢距
        /// </summary>
        public double E;

        /// <summary>
        /// 直曲长度
        /// </summary>
        public double LengthOfLine;

        /// <summary>
        /// 交点距离
        /// </summary>
        public double distanceOfIntersection;

        /// <summary>
        /// 交点方位
        /// </summary>
        public double distanceAzimuth;

        /// <summary>
        /// 直缓点桩号
        /// </summary>
        public double ZH_Station;

        /// <summary>
        /// 缓圆点桩号
        /// </summary>
        public double HY_Station;

        /// <summary>
        /// 曲线中点桩号
        /// </summary>
        public double QZ_Station;

        /// <summary>
        /// 圆缓点桩号
        /// </summary>
        public double YH_Station;

       /// <summary>
       /// 缓直点桩号
       /// </summary>
        public double HZ_Station;
    }

    /// <summary>
    /// One segment of the horizontal alignment. A radius of 0 means a straight end.
    /// </summary>
    public class AlignmentHorizontalElement
    {
        public AlignmentHorizontalElementType type;

        public double startStation;
        public double endStation;

        public double length;
        /// <summary>
        /// Bearing in degrees at startStation.
        /// </summary>
        public double azimuth;

        /// <summary>
        /// A radius of 0 is treated as infinite, so startRadius 0 with endRadius R is a transition
        /// from the straight into the arc.
        /// </summary>
        public double startRadius;
        public double endRadius;

        public PointPoco startPoint=new PointPoco();

        /// <summary>
        /// Cast to int and used as the sign of the curvature. Straight must be 0 so that it adds no
        /// turn.
        /// </summary>
        public LineDirection direction;
    }
}
