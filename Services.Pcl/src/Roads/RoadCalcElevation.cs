/*
 * Computes the vertical profile of a road and the elevations across its cross-sections.
 * Calc_RoadVerticalParameter fills each vertical point's parameters from its neighbours. It must
 * run before Calc_ElevationByStation, which reads parameters.mileageYZ and passes the matching
 * point and its predecessor to Calc_Elevation. The cross-section methods walk segments outward
 * from the centre line and write distanceToCenter and endSlopeElevation back into the list they
 * are given.
 */
using System;
using System.Collections.Generic;

namespace Services.Pcl.Roads
{
    public class RoadCalcElevation
    {
        public static List<AlignmentVertical> Calc_RoadVerticalParameter(List<AlignmentVertical> roadList)
        {
            // The first point gets no parameters and keeps null. For the last point, next is not
            // refreshed and slopeL2 stays at its default 0, so that point's curve length comes
            // from slopeL1 alone.
            AlignmentVertical cur = null, pre = null, next = null;
            for (int i = 1; i < roadList.Count; i++)
            {
                cur = roadList[i];
                pre = roadList[i - 1];
                if (i != roadList.Count - 1)
                {
                    next = roadList[i + 1];
                }

                double R = cur.curveRadius;
                // A zero radius becomes a tiny value so the divisions by R never divide by zero;
                // curve and tangent length then shrink to about 0.
                if (R == 0)
                    R = 0.000000001;
                RoadVerticalParameter parameter = new RoadVerticalParameter();
                // Grades are in percent: a previous point at station 0, elevation 100 and this
                // point at station 200, elevation 104 give 4 / 200 · 100 = 2.
                parameter.slopeL1 = ((cur.elevation - pre.elevation) / (cur.station - pre.station)) * 100;
                if (i != roadList.Count - 1)
                {
                    parameter.slopeL2 = ((next.elevation - cur.elevation) / (next.station - cur.station)) * 100;
                }
                // Curve length is R times the grade difference as fractions: R = 10000 with grades
                // 2 and −1 gives 300, tangent length 150, external distance 150² / 2 / 10000 =
                // 1.125.
                parameter.curveLength = R * Math.Abs(parameter.slopeL1 / 100 - parameter.slopeL2 / 100);
                parameter.tangentLength = parameter.curveLength / 2;
                parameter.externalDistance = Math.Pow(parameter.tangentLength, 2) / 2 / R;
                parameter.mileageZY = cur.station - parameter.tangentLength;
                parameter.mileageYZ = parameter.mileageZY + parameter.curveLength;

                cur.parameters = parameter;
            }
            return roadList;
        }

        public static double Calc_Elevation(double station, AlignmentVertical item, AlignmentVertical preItem)
        {
            // The sign is +1 when the grade rises through the point (slopeL1 < slopeL2), putting
            // the curve above the tangents, and −1 otherwise.
            int neg_pos = -1;
            if ((item.parameters.slopeL1 - item.parameters.slopeL2) < 0)
            {
                neg_pos = 1;
            }

            double R = item.curveRadius;
            if (R == 0)
                R = 0.000000001;

            double curveLength = R * Math.Abs(item.parameters.slopeL1 / 100 - item.parameters.slopeL2 / 100),
            tangentLength = curveLength / 2,
            externalDistance = Math.Pow(tangentLength, 2) / 2 / R,
            startMileage = item.station - tangentLength,
            endMileage = startMileage + curveLength;

            if (station <= startMileage)
            {
                return item.elevation - (item.station - station) * item.parameters.slopeL1 / 100;
            }
            else if (station > startMileage && station < item.station)
            {
                double _elevation = item.elevation + (station - item.station) * item.parameters.slopeL1 / 100;
                // The offset from the incoming tangent grows with the square of the distance past
                // ZY: 100 m in with R = 10000 gives 100² / 2 / 10000 = 0.5.
                double offsety = Math.Pow(station - startMileage, 2) / 2 / R;
                return _elevation + offsety * neg_pos;
            }
            else if (station == item.station)
            {
                return item.elevation + externalDistance * neg_pos;
            }
            else if (station > item.station && station < endMileage)
            {
                double _elevation = item.elevation + (station - item.station) * item.parameters.slopeL2 / 100;
                // After the intersection point the outgoing grade is used, and the offset is
                // measured back from YZ, so it falls to 0 there.
                double offsety = Math.Pow(endMileage - station, 2) / 2 / R;
                return _elevation + offsety * neg_pos;
            }
            else if (station >= endMileage)
            {
                // Past YZ the elevation is projected from the previous point along that point's
                // outgoing grade; if the previous point is the first one, it has no parameters and
                // the result is 0.
                if (preItem.parameters == null)
                    return 0;
                return preItem.elevation + (station - preItem.station) * preItem.parameters.slopeL2 / 100;
            }
            return 0;
        }

        /// <summary>
        /// 根据桩号计算高程
        /// </summary>
        /// <param name="station"></param>
        /// <param name="roadList"></param>
        /// <returns></returns>
        public static double Calc_ElevationByStation(double station, List<AlignmentVertical> roadList)
        {
            double elevation = Double.NaN;
            for (int i = 1; i < roadList.Count; i++)
            {
                // Takes the first point whose YZ lies beyond the station, as long as the station
                // is not before the first point. NaN comes back for lists shorter than two or for
                // stations outside that range.
                if (station >= roadList[0].station && station < roadList[i].parameters.mileageYZ)
                {
                    elevation = Calc_Elevation(station, roadList[i], roadList[i - 1]);
                    break;
                }
            }

            return elevation;
        }



        public static void Calc_TranverseParameters(List<AlignmentCrossSection> list, double startElevation)
        {
            double lastDistance = 0d;
            double lastElevation = startElevation;
            for (int i = 0; i < list.Count; i++)
            {
                lastDistance += list[i].width;
                // Slope is rise per unit width, not percent: from 100, a segment of width 3.5 and
                // slope −0.02 gives distanceToCenter 3.5 and endSlopeElevation 99.93.
                lastElevation +=  (list[i].slope * list[i].width );

                list[i].distanceToCenter = lastDistance;
                list[i].endSlopeElevation = lastElevation;
            }
        }

        //通过横断面，计算桩的偏移
        public static double GetSidePileOffsetByTranverse(List<AlignmentCrossSection> list)
        {
            // Only distanceToCenter is updated; an empty list gives 0.
            double lastDistance = 0d;

            // 计算边桩距离轴线的距离
            for (int i = 0; i < list.Count; i++)
            {
                lastDistance += list[i].width;

                list[i].distanceToCenter = lastDistance;
            }
            
            return lastDistance;
        }

        public static double GetSidePileElevation(double elevation, List<AlignmentCrossSection> list)
        {
            Calc_TranverseParameters(list, elevation);
            if (list.Count > 0)
            {
                return list[list.Count - 1].endSlopeElevation;
            }

            return double.NaN;
        }

        /// <summary>
        /// 已知中桩高程底高程， 计算偏距对应的地面高程
        /// </summary>
        /// <param name="elevation"></param>
        /// <param name="list"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static double Calc_ElevationByCenterPile(double elevation, List<AlignmentCrossSection> list, double offset)
        {
            // The sign of offset is dropped, so both sides of the centre line read the same
            // segment list.
            double offsetAbs = Math.Abs(offset);
            Calc_TranverseParameters(list, elevation);

            for (int i = 0; i < list.Count; i++)
            {
                // 比较左右侧偏移
                if (offsetAbs < list[i].distanceToCenter )
                {
                    // Interpolates inside the first segment whose outer edge lies beyond the
                    // offset. Segments 3.5 at −0.02 and 1.5 at −0.04, starting from 100 with
                    // offset 4, give 99.93 + 0.5 · −0.04 = 99.91.
                    double sectionElevation = elevation;
                    double lastDistance = 0d;
                    if (i != 0)
                    {
                        sectionElevation = list[i - 1].endSlopeElevation;
                        lastDistance = list[i - 1].distanceToCenter;
                    }
                    return sectionElevation + (offsetAbs - lastDistance) * list[i].slope;
                }
            }

            // NaN when the offset reaches or passes the outer edge of the last segment.
            return double.NaN;
        }
    }
}
