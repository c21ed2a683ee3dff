/*
 * Converts between stations and north/east coordinates on a horizontal alignment of elements whose
 * curvature changes linearly from start to end radius; a zero radius counts as straight. Calc_NE
 * integrates the direction over the distance into one element, and Calc_Azimuth gives the tangent
 * bearing there. Calc_CoordByStation and Calc_Coord pick elements by station range and call
 * Calc_NE. Calc_StationAndOffsetByPoint inverts this by stepping the station until the target lies
 * on the normal, then measures the side offset.
 */
using System;
using System.Collections.Generic;
using Trimble.Ems.Definition;

namespace Services.Pcl.Roads
{
    /// <summary>
    /// Holds a station with its coordinates and tangent azimuth in degrees; the methods below leave
    /// elevation at 0.
    /// </summary>
    public class NEPoint
    {
        public double station;
        public double n;
        public double e;
        public double elevation;
        public double azimuth;
    }
    public class RoadXYF
    {
        /// <summary>
        /// 根据里程，计算N,E
        /// </summary>
        /// <param name="t">里程</param>
        /// <param name="element">路线元素</param>
        /// <param name="offset">偏远距离</param>
        /// <param name="offsetAngle">偏远角度</param>
        /// <returns></returns>
        public static NEPoint Calc_NE(double t, AlignmentHorizontalElement element, double offset = 0, double offsetAngle = 90)
        {
            double roadLength = t - element.startStation;
            double Az = Calc_Azimuth(t, element);
            double L = element.endStation - element.startStation;
            double E_Factor = element.azimuth;
            // s is the element azimuth in radians. The four samples lie at fractions WW2, WW3,
            // 1−WW3 and 1−WW2 of roadLength, with weights WW0, WW1, WW1, WW0 summing to 1, so each
            // coordinate moves by roadLength times a weighted mean of the direction's cosine or
            // sine.
            double WW0 = 0.1739274226, WW1 = 0.3260725774, WW2 = 0.0694318442, WW3 = 0.3300094782;
            double ls = element.startRadius;
            double le = element.endRadius;
            // A zero radius means an infinite one; Constants.infinity makes its curvature about 0.
            if (ls == 0)
                ls = Constants.infinity;
            if (le == 0)
                le = Constants.infinity;
            double StartN = element.startPoint.North;
            double StartE = element.startPoint.East;
            // The integer value of direction multiplies every curvature term, so its sign sets the
            // turn and 0 keeps the direction fixed.
            int direction = (int)element.direction; 
            // Curvature changes linearly along the element. Loss is half the rate of change, so
            // the angle at distance x is s + dir·x·(1/ls + x·Loss). It is written with 1/ls and
            // 1/le so that an infinite radius (a straight) gives 0, not infinity minus infinity.
            double C1 = 1 / ls,
                ZH_Factor = 1,
                s = E_Factor / 57.29577951308232,
                Loss = (1 / le - 1 / ls) / (2 * L),
                WW4 = 1 - WW3,
                WW5 = 1 - WW2,
                resultN = StartN + roadLength * (WW0 * Math.Cos(s + direction * ZH_Factor* WW2 * roadLength * (C1 + WW2 * roadLength * Loss)) +
                WW1 * Math.Cos(s + direction * ZH_Factor * WW3 * roadLength * (C1 + WW3 * roadLength * Loss)) +
                WW1 * Math.Cos(s + direction * ZH_Factor * WW4 * roadLength * (C1 + WW4 * roadLength * Loss)) +
                WW0 * Math.Cos(s + direction * ZH_Factor * WW5 * roadLength * (C1 + WW5 * roadLength * Loss))),
                resultE = StartE + roadLength * (WW0 * Math.Sin(s + direction * ZH_Factor * WW2 * roadLength * (C1 + WW2 * roadLength * Loss)) +
                WW1 * Math.Sin(s + direction * ZH_Factor * WW3 * roadLength * (C1 + WW3 * roadLength * Loss)) +
                WW1 * Math.Sin(s + direction * ZH_Factor * WW4 * roadLength * (C1 + WW4 * roadLength * Loss)) +
                WW0 * Math.Sin(s + direction * ZH_Factor * WW5 * roadLength * (C1 + WW5 * roadLength * Loss)));

            // Moves sideways by offset at angle offsetAngle measured from the tangent bearing. With
            // offsetAngle = 90 a positive offset goes to the right.
            double nextN = resultN + offset * RoadUtil.mcos(offsetAngle + Az),
                nextE = resultE + offset * RoadUtil.msin(offsetAngle + Az);
            // A straight with azimuth 90 starting at N 1000, E 2000, evaluated 50 m in, gives N
            // 1000, E 2050. An offset of 5 at angle 90 points to azimuth 180 and gives N 995, E
            // 2050. Coordinates and station are rounded to 4 decimals.
            return new NEPoint { station = Math.Round(t, 4), n = Math.Round(nextN, 4), e = Math.Round(nextE, 4), azimuth = Az };
        }

        /// <summary>
        /// nea holds north, east and tangent azimuth in degrees; only the shifted north and east
        /// are returned.
        /// </summary>
        public static double[] Calc_OffsetNE(double[] nea, double offset = 0, double offsetAngle = 90)
        {
            return new double[]{
                nea[0]+offset*RoadUtil.mcos(offsetAngle+nea[2]),
                nea[1]+offset*RoadUtil.msin(offsetAngle+nea[2])
            };
        }



        /// <summary>
        /// Gives the signed distance across the line, positive to the right of travel, which
        /// matches the sign of offset in Calc_NE. North and south bearings use the east difference.
        /// Other bearings divide the north difference by sin(azimuth), which holds when dst lies on
        /// the normal through src.
        /// </summary>
        private static double Calc_OffsetDistance(NEPoint dst, NEPoint src)
        {
            if (Math.Round(src.azimuth, 4) == 0)
                return dst.e - src.e;
            if (Math.Round(src.azimuth, 4) == 180)
                return (dst.e - src.e) * (-1);
            else
                return (dst.n - src.n) / RoadUtil.mcos(90 - src.azimuth) * (-1);
        }

        /// <summary>
        /// Adds to src.station the along-tangent part of the vector from src to dst, divided by the
        /// absolute cosine or sine of the azimuth for that sector, so the step is 0 exactly when
        /// dst is on the normal. A rounded bearing outside 0 up to 360 gives NaN.
        /// </summary>
        private static  double GetNextStation(NEPoint dst, NEPoint src)
        {
            double azi =Math.Round( src.azimuth,4);
            if (azi == 0)
            {//向北
                return src.station + dst.n - src.n;
            }
            else if (azi > 0 && azi < 45)
            {//北偏东
                return src.station + (dst.n - src.n) + (dst.e - src.e) * RoadUtil.mtan(src.azimuth); ;
            }
            else if (azi >= 45 && azi <= 135)
            {//如果方位为：东东
                return src.station + (dst.e - src.e) + (dst.n - src.n) * RoadUtil.mtan(90 - src.azimuth); ;

            }
            else if (azi == 180) 
            {//向南
                return src.station - (dst.n - src.n);
            }
            else if (azi > 135 && azi < 180 )
            {//南偏东
                return src.station - (dst.n - src.n) + (dst.e - src.e) * RoadUtil.mtan(180 - src.azimuth); ;
            }
            else if (azi > 180 && azi < 225)
            {//南偏西
                return src.station - (dst.n - src.n) + (dst.e - src.e) * RoadUtil.mtan(180 - src.azimuth); ;
            }
            else if (azi >= 225 && azi < 270)
            {//如果方位为：西偏南
                return src.station + ((src.e - dst.e) + (src.n - dst.n) * RoadUtil.mtan(270 - src.azimuth));
            }
            else if (azi == 270)
            {//向西
                return src.station - (dst.e - src.e);
            }
            else if (azi > 270 && azi <= 315)
            {//西偏北
                return src.station + ((src.e - dst.e) + (src.n - dst.n) * RoadUtil.mtan(270 - src.azimuth));
            }
            else if (azi > 315 && azi < 360)
            {//北偏西
                return src.station + (dst.n - src.n) + (dst.e - src.e) * RoadUtil.mtan(src.azimuth); ;
            }
            else
            {
                return Double.NaN;
            }
        }

        /// <summary>
        /// ne holds north, then east. The search starts at the first element's start, stops once a
        /// step moves the station by at most 1e-3, and gives up after 20 steps. On failure
        /// result[0] keeps the last station tried and result[1] stays 0.
        /// </summary>
        public static bool Calc_StationAndOffsetByPoint(double[] ne, List<AlignmentHorizontalElement> elements,out double[]result)
        {
            result = new double[2];
            if (elements == null || elements.Count == 0)
                return false;
            double precision = 1e-3;
            double minStation = elements[0].startStation;
            double maxStation = elements[elements.Count - 1].endStation;

            NEPoint srcPoint = new NEPoint();
            srcPoint.n = elements[0].startPoint.North;
            srcPoint.e = elements[0].startPoint.East;
            srcPoint.azimuth = elements[0].azimuth;
            srcPoint.station = elements[0].startStation;

            NEPoint dstPoint = new NEPoint();
            dstPoint.n = ne[0];
            dstPoint.e = ne[1];

            double srcStation = srcPoint.station;
            // For a target at N 995, E 2050 beside a straight heading 90 from N 1000, E 2000 at
            // station 0, the first step gives 50, the next step stays at 50, and the offset comes
            // out as 5.
            double nextStation = GetNextStation(dstPoint, srcPoint);
            int it = 0;
            while (!Double.IsNaN(nextStation)&& it<20 && Math.Abs(nextStation - srcStation) > precision)
            {
                srcStation = nextStation;
                // Clamping applies only to the coordinate lookup; the unclamped station is kept,
                // and if it is outside the range the call fails below.
                srcPoint = Calc_CoordByStation(elements, CorrectionStation(srcStation, minStation, maxStation));
                nextStation = GetNextStation(dstPoint, srcPoint);
                it++;
            }
            if (Double.IsNaN(nextStation) || it>=20 || srcStation < minStation || srcStation > maxStation)
            {
                result[0] = srcStation;
                return false;
            }
            result[0] = srcStation;

            //计算偏移
            result[1] = Calc_OffsetDistance(dstPoint, srcPoint);
            return true;
        }

        private static double CorrectionStation(double station, double min, double max)
        {
            if (station < min)
                return min;
            if (station > max)
                return max;
            return station;
        }

        /// <summary>
        /// Curvature runs linearly from 1/startRadius to 1/endRadius, and the bearing turns by the
        /// mean of the start curvature and the curvature at the station, times the distance, in
        /// degrees. A radius 500 arc with direction 1 gives 90/π · 2/500 · 100 ≈ 11.46° after 100
        /// m.
        /// </summary>
        public static double Calc_Azimuth(double station, AlignmentHorizontalElement roadItem)
        {
            double startStation = roadItem.startStation,
                endStation = roadItem.endStation,
                startRadius = roadItem.startRadius,
                endRadius = roadItem.endRadius,
                azimuth = roadItem.azimuth;
            int direction = (int)roadItem.direction;
            if (startRadius == 0|| Double.IsNaN(startRadius))
                startRadius = Constants.infinity;
            if (endRadius == 0 || Double.IsNaN(endRadius))
                endRadius = Constants.infinity;
            // A direction of 0 leaves the radii unsigned, so the bearing turns as for a positive
            // direction.
            if (direction != 0)
            {
                startRadius *= direction;
                endRadius *= direction;
            }
            double RO = 1 / startRadius +
             ((1 / endRadius - 1 / startRadius) * Math.Abs(station - startStation)) / Math.Abs(endStation - startStation),
                DFA = azimuth + 90 / Math.PI * (1 / startRadius + RO) * Math.Abs(station - startStation);
            if (DFA < 0)
                DFA = DFA + 360;
            else if (DFA > 360)
                DFA = DFA - 360;
            return DFA;
        }
        /// <summary>
        /// Needs at least one element. Points fall at the first start, then every interval while
        /// below the last end, then at that end: stations 0 to 25 with interval 10 give 0, 10, 20,
        /// 25. The run stops early if a station falls in no element.
        /// </summary>
        public static List<NEPoint> Calc_Coord(List<AlignmentHorizontalElement> elements, double interval,double offset=0d,double offset_angle=90)
        {
            var resultList = new List<NEPoint>();
            double minStation = elements[0].startStation,
                maxStation = elements[elements.Count - 1].endStation;
            double station = minStation;

            NEPoint firstPoint = new NEPoint();
            firstPoint.station = station;
            firstPoint.n = elements[0].startPoint.North + offset * RoadUtil.mcos(offset_angle + elements[0].azimuth);
            firstPoint.e = elements[0].startPoint.East + offset * RoadUtil.msin(offset_angle + elements[0].azimuth);
            firstPoint.azimuth = elements[0].azimuth;
            resultList.Add(firstPoint);

            station += interval;
            while (station < maxStation)
            {
                AlignmentHorizontalElement roadItem = FindRoadItemByStation(elements, station);
                if (roadItem == null)
                    break;
                NEPoint point0 = Calc_NE(station, roadItem, offset, offset_angle);
                resultList.Add(point0);
                station += interval;
            }
            //计算最后一个点
            resultList.Add(Calc_NE(maxStation, elements[elements.Count - 1], offset, offset_angle));
            return resultList;
        }
        /// <summary>
        /// 根据桩号，计算位置，
        /// </summary>
        /// <param name="elements"></param>
        /// <param name="station"></param>
        /// <returns></returns>
        public static NEPoint Calc_CoordByStation(List<AlignmentHorizontalElement> elements, double station, double offset = 0, double offset_angle = 90)
        {
            NEPoint nep = new NEPoint();
            if (elements == null)
                return nep;
            foreach (var item in elements)
            {
                if (station == item.startStation)
                {
                    nep.station = station;
                    nep.n = item.startPoint.North + offset * RoadUtil.mcos(offset_angle + item.azimuth);
                    nep.e = item.startPoint.East + offset * RoadUtil.msin(offset_angle + item.azimuth);
                    nep.azimuth =item.azimuth;

                    break;
                }
                else if (station > item.startStation && station <= item.endStation)
                {
                    nep= Calc_NE(station, item, offset, offset_angle);
                    break;
                }
            }
            return nep;
        }

        /// <summary>
        /// The range excludes the start and includes the end, so a station equal to the first
        /// element's start finds nothing and returns null.
        /// </summary>
        public static AlignmentHorizontalElement FindRoadItemByStation(List<AlignmentHorizontalElement> roadlist, double targetStation)
        {
            foreach (var item in roadlist)
            {
                if (targetStation > item.startStation && targetStation <= item.endStation)
                {

                    return item;
                }
            }
            return null;
        }
    }
}
