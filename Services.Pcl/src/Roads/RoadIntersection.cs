/*
 * Turns a list of road intersection points into a chain of horizontal alignment elements.
 * InitIntersectionElements works out, for each interior point, the deflection angle, the two
 * tangent lengths, the curve length and the external distance from its radius and its two
 * transition lengths. CalcIntersectionStation calls it first, then carries chainage along the
 * route from point to point and derives each point's key chainages. TransferIntersectionToXYF
 * reads those key chainages in order and cuts the route into lines, transitions and arcs. It
 * places each element's start by evaluating the previous element's end through RoadXYF.Calc_NE,
 * and point 0's station is the starting chainage.
 */
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Definition;

namespace Services.Pcl.Roads
{
    public class RoadIntersection
    {
        /// <summary>
        /// 根据交点矩阵，计算曲线元素的开始点和方位角（交点）
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static List<AlignmentHorizontalElement> TransferIntersectionToXYF(List<AlignmentIntersectionPoint> points)
        {
            // An exception anywhere in the walk is caught and the method returns an empty list,
            // the same result as having fewer than two points.
            try
            {

                var roadList = new List<AlignmentHorizontalElement>();
                // A key chainage less than 0.5 mm ahead of the current one counts as already
                // reached, so a zero-length transition (LS1 = 0, so HY equals ZH) produces no
                // element.
                double tolerance = 0.0005;
                double startStation = 0;
                // i moves on only when all of a point's key chainages are passed, so one point can
                // yield up to four elements over several passes of the loop.
                int i = 0;
                if (points.Count < 2)
                    return roadList;
                while (i < points.Count)
                {
                    AlignmentHorizontalElement item = new AlignmentHorizontalElement();
                    if (i == 0)
                    {
                        item.startStation = points[0].station;
                        item.startPoint.North = points[0].point.North;
                        item.startPoint.East = points[0].point.East;
                        // The first bearing is the bearing from point 0 to point 1.
                        item.azimuth = RoadUtil.CalcLineAzimuth(points[0].point.North, points[0].point.East, points[1].point.North, points[1].point.East);

                        // startStation holds the end chainage of the latest element, and each key
                        // chainage is compared against it to find the next break.
                        startStation = points[0].station;
                        i = i + 1;
                    }
                    else
                    {
                        AlignmentHorizontalElement lastItem = roadList[roadList.Count - 1];
                        // Each segment starts at the computed end of the previous one, so errors
                        // in position and bearing carry forward.
                        NEPoint nep = RoadXYF.Calc_NE(lastItem.endStation, lastItem, 0, 90);
                        // Taking the previous end chainage as this start keeps the elements
                        // contiguous, with no gap or overlap in chainage.
                        item.startStation = lastItem.endStation;
                        item.startPoint.North = nep.n;
                        item.startPoint.East = nep.e;
                        item.azimuth = nep.azimuth;
                    }
                    // For example, with startStation 0 and a point whose ZH, HY, YH and HZ are
                    // 100, 140, 200 and 240, successive passes make a line over 0–100, a
                    // transition from radius 0 to R over 100–140, an arc over 140–200 and a
                    // transition from R to 0 over 200–240.
                    if (points[i].ZH_Station - startStation > tolerance)
                    {
                        startStation = points[i].ZH_Station;
                        item.startRadius = 0;
                        item.endRadius = 0;
                    }
                    else if (points[i].HY_Station - startStation > tolerance)
                    {
                        startStation = points[i].HY_Station;
                        item.startRadius = 0;
                        item.endRadius = points[i].curveRadius;
                    }
                    else if (points[i].YH_Station - startStation > tolerance)
                    {
                        startStation = points[i].YH_Station;
                        item.startRadius = points[i].curveRadius;
                        item.endRadius = points[i].curveRadius;
                    }
                    else if (points[i].HZ_Station - startStation > tolerance)
                    {
                        startStation = points[i].HZ_Station;
                        item.startRadius = points[i].curveRadius;
                        item.endRadius = 0;
                    }
                    else
                    {
                        // The continue skips the add, so this pass makes no element and the next
                        // pass tests the next point against the same startStation.
                        i++;
                        continue;
                    }
                    item.endStation = startStation;
                    item.length = item.endStation - item.startStation;
                    // Direction comes from the sign of the point's deflection angle, so a negative
                    // angle (a left turn) makes each curved element of that point anticlockwise.
                    if (item.startRadius == 0 && item.endRadius == 0)
                        item.direction = LineDirection.Straight;
                    else if (points[i].Angle < 0)
                        item.direction = LineDirection.Anticlockwise;
                    else
                        item.direction = LineDirection.Clockwise;

                    // A line has both radii 0, and an arc has the same nonzero radius at both
                    // ends; anything else, including two different nonzero radii, is a transition.
                    if (item.startRadius == 0 && item.endRadius == 0)
                        item.type = AlignmentHorizontalElementType.Line;
                    else if (item.startRadius != 0 && item.endRadius != 0 && item.startRadius == item.endRadius)
                        item.type = AlignmentHorizontalElementType.Arc;
                    else
                        item.type = AlignmentHorizontalElementType.Transition;
                    roadList.Add(item);


                }
                return roadList;
            }
            catch (Exception ex)
            {
                var getError = ex.ToString();
            }
            return new List<AlignmentHorizontalElement>();
        }

        /// <param name="points">里程是表示交点的点桩（JD）</param>
        public static void CalcIntersectionStation(List<AlignmentIntersectionPoint> points)
        {
            // T1, T2 and L must be known before chainage can be carried past a curve, so they are
            // computed first.
            InitIntersectionElements(points);

            for (int i = 1; i < points.Count; i++)
            {
                double aEast = points[i - 1].point.East,
                    aNorth = points[i - 1].point.North,
                    bEast = points[i].point.East,
                    bNorth = points[i].point.North;

                if (i == 1)
                {
                    // Point 1 follows a straight from point 0, so its chainage is point 0's
                    // station plus the plain distance between them.
                    points[i].station = points[i - 1].station + RoadUtil.CalcDistanceByTwoPoint(aNorth, aEast, bNorth, bEast);
                }
                else
                {
                    // Chainage runs along the route, not the tangents: previous JD − T1 + L gives
                    // the previous HZ, and the straight from there is the leg length minus T2. For
                    // example, 500 − 80 + 150 + 400 − 80 = 890.
                    points[i].station = points[i - 1].station - points[i - 1].T1 + points[i - 1].L +
                        RoadUtil.CalcDistanceByTwoPoint(aNorth, aEast, bNorth, bEast) - points[i - 1].T2;
                }
                // For example, station 890 with T1 = 60, LS1 = LS2 = 40 and L = 200 gives ZH 830,
                // HY 870, QZ 930, YH 990 and HZ 1030.
                points[i].ZH_Station = points[i].station - points[i].T1;
                points[i].HY_Station = points[i].ZH_Station + points[i].LS1;
                // QZ is the midpoint of the circular part, halfway between HY and YH.
                points[i].QZ_Station = points[i].HY_Station + (points[i].L - points[i].LS1 - points[i].LS2) / 2;
                points[i].YH_Station = points[i].ZH_Station + points[i].L - points[i].LS2;
                points[i].HZ_Station = points[i].ZH_Station + points[i].L;
            }

        }

        /// <summary>
        /// 计算交点参数
        /// </summary>
        /// <param name="points"></param>
        public static void InitIntersectionElements(List<AlignmentIntersectionPoint> points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                // The first and last points have no curve, so their angle, tangents and lengths
                // are left as they are.
                if (i != 0 && i != points.Count - 1)
                {
                    double ls1 = points[i].LS1,
                    ls2 = points[i].LS2,
                    R = points[i].curveRadius,
                    preN = points[i - 1].point.North,
                    preE = points[i - 1].point.East,
                    curN = points[i].point.North,
                    curE = points[i].point.East,
                    nextN = points[i + 1].point.North,
                    nextE = points[i + 1].point.East;

                    // m and k are the series for the shift and the tangent offset of each
                    // transition curve.
                    double m = Math.Pow(ls1, 2) / 24 / R -
                    Math.Pow(ls1, 4) / 2688 / Math.Pow(R, 3) +
                    Math.Pow(ls1, 6) / 506880 / Math.Pow(R, 5) -
                    Math.Pow(ls1, 8) / 154828800 / Math.Pow(R, 7);

                    // m1 and k1 repeat the series for the exit transition ls2, so unequal entry
                    // and exit transitions give different T1 and T2.
                    double m1 = Math.Pow(ls2, 2) / 24 / R -
                    Math.Pow(ls2, 4) / 2688 / Math.Pow(R, 3) +
                    Math.Pow(ls2, 6) / 506880 / Math.Pow(R, 5) -
                    Math.Pow(ls2, 8) / 154828800 / Math.Pow(R, 7);

                    double k = ls1 / 2 -
                    Math.Pow(ls1, 3) / 240 / Math.Pow(R, 2) +
                    Math.Pow(ls1, 5) / 34560 / Math.Pow(R, 4) -
                    Math.Pow(ls1, 7) / 8386560 / Math.Pow(R, 6) +
                    Math.Pow(ls1, 9) / 3158507520 / Math.Pow(R, 8);

                    double k1 = ls2 / 2 -
                    Math.Pow(ls2, 3) / 240 / Math.Pow(R, 2) +
                    Math.Pow(ls2, 5) / 34560 / Math.Pow(R, 4) -
                    Math.Pow(ls2, 7) / 8386560 / Math.Pow(R, 6) +
                    Math.Pow(ls2, 9) / 3158507520 / Math.Pow(R, 8);

                    // Deflection angle, folded into [−180, 180]. A negative value means a turn
                    // anticlockwise (left).
                    double angle = RoadUtil.CalcLineAzimuth(curN, curE, nextN, nextE) - RoadUtil.CalcLineAzimuth(preN, preE, curN, curE);
                    // For example, an incoming bearing of 350 and an outgoing one of 10 give 10 −
                    // 350 = −340, which folds to 20, a right turn.
                    if (angle > 180)
                    {
                        angle = angle - 360;
                    }
                    else if (angle < -180)
                    {
                        angle = angle + 360;
                    }
                    //切线长度
                    double T1 = (R + m) * RoadUtil.mtan(Math.Abs(angle) / 2) +
                    (m1 - m) / RoadUtil.msin(Math.Abs(angle)) + k,
                    T2 = (R + m1) * RoadUtil.mtan(Math.Abs(angle) / 2) +
                    (m - m1) / RoadUtil.msin(Math.Abs(angle)) + k1,
                    //曲线长度
                    L = R * Math.Abs(angle) * Math.PI / 180 + (ls1 + ls2) / 2,
                    //外矢距
                    E = (R + (m + m1) / 2) / RoadUtil.mcos(angle / 2) - R;

                    // For a simple curve (ls1 = ls2 = 0, so m = k = 0) with R = 500 and angle 30,
                    // T1 = T2 = 500·tan 15 ≈ 133.97, L = 500·π/6 ≈ 261.80 and E = 500 / cos 15 −
                    // 500 ≈ 17.64.
                    points[i].Angle = angle;
                    points[i].T1 = T1;
                    points[i].T2 = T2;
                    points[i].L = L;
                    points[i].E = E;
                    points[i].distanceOfIntersection = RoadUtil.CalcDistanceByTwoPoint(preN, preE, curN, curE); //交点距离，交点与上一个交点相距的直线距离
                    // For point 1 the T2 subtracted is whatever point 0 already holds, because
                    // this loop skips point 0.
                    points[i].LengthOfLine = points[i].distanceOfIntersection - points[i - 1].T2 - points[i].T1;//直线长度
                    // This is the bearing of the incoming leg, from the previous point to this
                    // one.
                    points[i].distanceAzimuth = RoadUtil.CalcLineAzimuth(preN, preE, curN, curE);//交点方位
                }
            }
        }
    }
}
