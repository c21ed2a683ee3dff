// Stand-in of the vendor SDK: total-station computations (Trimble.Ems.Algorithms.Optical.OpticalManager).
// Angles in degrees: horizontal angles clockwise, vertical angles from the zenith; distances in metres.
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Definition;
using Trimble.Ems.Units;

namespace Trimble.Ems.Algorithms.Optical
{
    public static class OpticalManager
    {
        private const double EarthRadius = 6378137.0;

        /// <summary>A known point observed from a station, and the result of a resection.</summary>
        public class OpticalPoint
        {
            public double north;
            public double east;
            public double elevation;
            public double ha;
            public double va;
            public double sd;
            public double hd;
            public double vd;
            public double instrumentHeight;
            public double targetHeight;
            public double northStdErr;
            public double eastStdErr;
            public double elevationStdErr;
            /// <summary>Standard error of the face 1 orientation (degrees).</summary>
            public double F1OrientationStdErr;
        }

        private static double Rad(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        private static double Deg(double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        private static double Normalize(double degrees)
        {
            double value = degrees % 360.0;
            return value < 0 ? value + 360.0 : value;
        }

        /// <summary>Angle in (-180, 180].</summary>
        private static double Normalize180(double degrees)
        {
            double value = Normalize(degrees);
            return value > 180 ? value - 360 : value;
        }

        private static double CircularMean(IEnumerable<double> angles)
        {
            var list = angles.ToList();
            double reference = list[0];
            return Normalize(reference + list.Average(x => Normalize180(x - reference)));
        }

        public static FaceType GetFace(double verticalAngle)
        {
            double va = Normalize(verticalAngle);
            if (va > 0 && va < 180) return FaceType.Face1;
            if (va > 180 && va < 360) return FaceType.Face2;
            return FaceType.Unknown;
        }

        /// <summary>Atmospheric correction (ppm) for pressure (mbar) and temperature (°C); zero at 1013.25 mbar and 12 °C.</summary>
        public static double CalcPpm(double pressure, double temperature, double carrierWaveLength, double refractiveIndex)
        {
            double groupRefractivity;
            if (refractiveIndex > 1)
            {
                groupRefractivity = (refractiveIndex - 1) * 1e6;
            }
            else
            {
                double micrometres = carrierWaveLength > 10 ? carrierWaveLength / 1000.0 : (carrierWaveLength > 0 ? carrierWaveLength : 0.658);
                groupRefractivity = 287.6155 + 4.88660 / (micrometres * micrometres) + 0.06800 / Math.Pow(micrometres, 4);
            }
            const double reduction = 273.15 / 1013.25;
            double reference = reduction * groupRefractivity * 1013.25 / (273.15 + 12.0);
            return reference - reduction * groupRefractivity * pressure / (273.15 + temperature);
        }

        public static double CalcSlopDistanceCorrectionByPrismConstant(double slopeDistance, double prismConstant)
        {
            return double.IsNaN(prismConstant) ? slopeDistance : slopeDistance + prismConstant;
        }

        public static double CalcSlopDistanceCorrectionByPpm(double slopeDistance, double pressure, double temperature, double carrierWaveLength, double refractiveIndex)
        {
            return slopeDistance * (1 + CalcPpm(pressure, temperature, carrierWaveLength, refractiveIndex) * 1e-6);
        }

        /// <summary>Zenith angle corrected for earth curvature and refraction (coefficient k).</summary>
        public static double CalcVaCorrectionByCurvatureAndRefraction(double va, double slopeDistance, bool useCurvature, bool useRefraction, double refraction)
        {
            double factor = (useCurvature ? 1.0 : 0.0) - (useRefraction ? refraction : 0.0);
            double hd = slopeDistance * Math.Sin(Rad(va));
            return va - Deg(factor * hd / (2 * EarthRadius));
        }

        /// <summary>Zenith angle from the station mark to the target mark.</summary>
        public static double CalcVaCorrectionByInstrumentAndTargetHeight(double va, double slopeDistance, double instrumentHeight, double targetHeight)
        {
            double hd = slopeDistance * Math.Sin(Rad(va));
            double vd = slopeDistance * Math.Cos(Rad(va)) + instrumentHeight - targetHeight;
            return Normalize(Deg(Math.Atan2(hd, vd)));
        }

        /// <summary>Slope distance from the station mark to the target mark.</summary>
        public static double CalcSlopDistanceCorrectionByInstrumentAndTargetHeight(double slopeDistance, double va, double vaMarkToMark)
        {
            double sinMark = Math.Sin(Rad(vaMarkToMark));
            return Math.Abs(sinMark) < 1e-12 ? slopeDistance : slopeDistance * Math.Sin(Rad(va)) / sinMark;
        }

        public static double CalcVAMultipleRounds(List<double> vas)
        {
            return vas.Average();
        }

        public static double TransformHAF2ToHAF1(double ha)
        {
            return Normalize(ha + 180.0);
        }

        public static double TransformVAF2ToVAF1(double va)
        {
            return 360.0 - va;
        }

        public static double CalcHAByF1F2(double haF1, double haF2InFace1)
        {
            return CircularMean(new[] { haF1, haF2InFace1 });
        }

        public static double CalcHAF1F2MultipleRounds(List<double> hasF1, List<double> hasF2InFace1)
        {
            return CircularMean(hasF1.Concat(hasF2InFace1));
        }

        public static double CalcForesightAzimuthByBacksight(double ha, double azimuthBacksight, double haBacksight)
        {
            return Normalize(azimuthBacksight + ha - haBacksight);
        }

        public static double CalcForesightHAByBacksight(double azimuthForesight, double azimuthBacksight, double haBacksight)
        {
            return Normalize(haBacksight + azimuthForesight - azimuthBacksight);
        }

        public static double CalcSDByF1F2(double sdF1, double sdF2)
        {
            return (sdF1 + sdF2) / 2.0;
        }

        public static double CalcVAByF1F2(double vaF1, double vaF2InFace1)
        {
            return (vaF1 + vaF2InFace1) / 2.0;
        }

        public static double CalcHorizontalDistance(double slopeDistance, double va)
        {
            return slopeDistance * Math.Sin(Rad(va));
        }

        public static double CalcVerticalDistance(double slopeDistance, double va)
        {
            return slopeDistance * Math.Cos(Rad(va));
        }

        public static void CalcNee(double north, double east, double elevation, double hd, double vd, double azimuth, out double n, out double e, out double elev)
        {
            n = north + hd * Math.Cos(Rad(azimuth));
            e = east + hd * Math.Sin(Rad(azimuth));
            elev = elevation + vd;
        }

        /// <summary>2C: face 2 reading, already brought to face 1 by the caller, minus face 1 reading.</summary>
        public static double Calc2C(double haF2, double haF1)
        {
            return Normalize180(haF2 - haF1);
        }

        public static double Calc2CDiscrepancy(List<double> twoCs)
        {
            return twoCs.Count == 0 ? 0 : twoCs.Max() - twoCs.Min();
        }

        public static List<double> CalcAngleOffsetBetweenRounds(double ha, List<double> haAngles)
        {
            return haAngles.Select(x => Normalize180(x - ha)).ToList();
        }

        public static double CalcVerticalAngleIndexError(double vaF1, double vaF2)
        {
            return (vaF1 + vaF2 - 360.0) / 2.0;
        }

        public static double CalcSlopDistanceOffsetInRound(double sdF1, double sdF2)
        {
            return sdF2 - sdF1;
        }

        public static List<double> CalcSlopDistanceOffsetBetweenRounds(double slopeDistance, List<double> slopeDistances)
        {
            return slopeDistances.Select(x => x - slopeDistance).ToList();
        }

        /// <summary>Sample standard deviation.</summary>
        public static double CalcStd(List<double> values)
        {
            if (values == null || values.Count < 2)
            {
                return 0;
            }
            double mean = values.Average();
            return Math.Sqrt(values.Sum(x => (x - mean) * (x - mean)) / (values.Count - 1));
        }

        /// <summary>
        /// Station from known points observed with horizontal angles and distances: least-squares similarity fit of the
        /// polar observations onto the known coordinates (north, east, orientation); elevation from the vertical differences.
        /// </summary>
        public static OpticalPoint CalcOccupiedPointByResection(List<OpticalPoint> points)
        {
            var usable = points.Where(p => !double.IsNaN(p.north) && !double.IsNaN(p.east) && !double.IsNaN(p.ha)).ToList();
            if (usable.Count < 2)
            {
                return null;
            }
            Func<OpticalPoint, double> horizontal = p => p.hd > 0 ? p.hd : CalcHorizontalDistance(p.sd, p.va);
            Func<OpticalPoint, double> vertical = p => !double.IsNaN(p.vd) && p.vd != 0 ? p.vd : CalcVerticalDistance(p.sd, p.va);
            // Local polar coordinates of each target (north along the zero of the circle).
            var local = usable.Select(p => new { x = horizontal(p) * Math.Cos(Rad(p.ha)), y = horizontal(p) * Math.Sin(Rad(p.ha)), p }).ToList();
            double lx = local.Average(t => t.x), ly = local.Average(t => t.y);
            double gn = usable.Average(p => p.north), ge = usable.Average(p => p.east);
            double sumSquares = 0, sumA = 0, sumB = 0;
            foreach (var t in local)
            {
                double x = t.x - lx, y = t.y - ly, n = t.p.north - gn, e = t.p.east - ge;
                sumSquares += x * x + y * y;
                sumA += x * n + y * e;
                sumB += x * e - y * n;
            }
            if (sumSquares < 1e-12)
            {
                return null;
            }
            double a = sumA / sumSquares, b = sumB / sumSquares;
            double scale = Math.Sqrt(a * a + b * b);
            a /= scale;
            b /= scale;
            double orientation = Normalize(Deg(Math.Atan2(b, a)));
            double stationNorth = gn - (a * lx - b * ly);
            double stationEast = ge - (b * lx + a * ly);
            var residualsNorth = local.Select(t => stationNorth + a * t.x - b * t.y - t.p.north).ToList();
            var residualsEast = local.Select(t => stationEast + b * t.x + a * t.y - t.p.east).ToList();
            int redundancy = Math.Max(1, 2 * usable.Count - 3);
            double sigma = Math.Sqrt((residualsNorth.Sum(r => r * r) + residualsEast.Sum(r => r * r)) / redundancy);
            var elevations = usable.Where(p => !double.IsNaN(p.elevation) && !double.IsNaN(vertical(p)))
                .Select(p => p.elevation + p.targetHeight - vertical(p) - p.instrumentHeight).ToList();
            double meanDistance = local.Average(t => Math.Sqrt(t.x * t.x + t.y * t.y));
            return new OpticalPoint
            {
                north = stationNorth,
                east = stationEast,
                elevation = elevations.Count == 0 ? double.NaN : elevations.Average(),
                ha = orientation,
                northStdErr = sigma / Math.Sqrt(usable.Count),
                eastStdErr = sigma / Math.Sqrt(usable.Count),
                elevationStdErr = elevations.Count < 2 ? 0 : CalcStd(elevations) / Math.Sqrt(elevations.Count),
                F1OrientationStdErr = meanDistance > 0 ? Deg(sigma / meanDistance) / Math.Sqrt(usable.Count) : 0
            };
        }

        /// <summary>Point offset from a measured reference point: left/right across and back/forward along the line from the station, down/up in height.</summary>
        public static void CalcPointByDistanceOffset(double stationNorth, double stationEast, double stationElevation, double refNorth, double refEast, double refElevation,
            double leftRight, double backwardForward, double downUp, out double north, out double east, out double elevation)
        {
            double azimuth = Math.Atan2(refEast - stationEast, refNorth - stationNorth);
            north = refNorth + backwardForward * Math.Cos(azimuth) + leftRight * Math.Cos(azimuth + Math.PI / 2);
            east = refEast + backwardForward * Math.Sin(azimuth) + leftRight * Math.Sin(azimuth + Math.PI / 2);
            elevation = refElevation + downUp;
        }

        /// <summary>Point straight above or below a measured reference point, its height from a second zenith angle.</summary>
        public static void CalcPointByVerticalAngleOffset(double refNorth, double refEast, double refElevation, double sdFirst, double vaFirst, double vaSecond,
            out double north, out double east, out double elevation)
        {
            double hd = CalcHorizontalDistance(sdFirst, vaFirst);
            north = refNorth;
            east = refEast;
            elevation = refElevation + hd * (1.0 / Math.Tan(Rad(vaSecond)) - 1.0 / Math.Tan(Rad(vaFirst)));
        }

        /// <summary>Point at the distance of a first measurement, in the direction of a second horizontal angle.</summary>
        public static void CalcPointByHorizontalAngleOffset(double stationNorth, double stationEast, double elevationFirst, double vaFirst, double sdFirst, double haSecond,
            double azimuthBacksight, double haBacksight, double combineScaleFactor, out double north, out double east, out double elevation)
        {
            double hd = CalcHorizontalDistance(sdFirst, vaFirst) * (combineScaleFactor > 0 ? combineScaleFactor : 1.0);
            double azimuth = Rad(CalcForesightAzimuthByBacksight(haSecond, azimuthBacksight, haBacksight));
            north = stationNorth + hd * Math.Cos(azimuth);
            east = stationEast + hd * Math.Sin(azimuth);
            elevation = elevationFirst;
        }

        /// <summary>Point at the distance of a first measurement, in the direction and zenith angle of a second one.</summary>
        public static void CalcPointByAngleOffset(double stationNorth, double stationEast, double stationElevation, double sdFirst, double vaFirst, double haSecond, double vaSecond,
            double azimuthBacksight, double haBacksight, double combineScaleFactor, out double north, out double east, out double elevation)
        {
            double hd = CalcHorizontalDistance(sdFirst, vaFirst);
            double azimuth = Rad(CalcForesightAzimuthByBacksight(haSecond, azimuthBacksight, haBacksight));
            double gridDistance = hd * (combineScaleFactor > 0 ? combineScaleFactor : 1.0);
            north = stationNorth + gridDistance * Math.Cos(azimuth);
            east = stationEast + gridDistance * Math.Sin(azimuth);
            elevation = stationElevation + hd / Math.Tan(Rad(vaSecond));
        }

        /// <summary>Traverse computations shared by every traverse kind.</summary>
        public static class Traverse
        {
            public static void CalcDistanceAndAzimuth(double north0, double east0, double north1, double east1, out double distance, out double azimuth)
            {
                distance = Math.Sqrt((north1 - north0) * (north1 - north0) + (east1 - east0) * (east1 - east0));
                azimuth = Normalize(Deg(Math.Atan2(east1 - east0, north1 - north0)));
            }

            /// <summary>Left angle at a station, turned clockwise from the azimuth towards the backsight to the azimuth towards the foresight.</summary>
            public static double CalcLeftInteriorByTwoAzimuth(double azimuthBacksight, double azimuthForesight)
            {
                return Normalize(azimuthForesight - azimuthBacksight);
            }

            public static double CalcRightInteriorByTwoAzimuth(double azimuthBacksight, double azimuthForesight)
            {
                return Normalize(azimuthBacksight - azimuthForesight);
            }

            /// <summary>Allowed angular misclosure: coefficient times the square root of the number of angles.</summary>
            public static double CalcAngleClosureErrorTolerance(double coefficient, double number)
            {
                return coefficient * Math.Sqrt(number);
            }

            /// <summary>Share of the angular misclosure to add to each angle.</summary>
            public static double CalcAngleClosureErrorCorrection(double angleClosureError, int count)
            {
                return count == 0 ? 0 : -angleClosureError / count;
            }

            /// <summary>Azimuth of the next leg from the previous azimuth and the angle turned (left or right).</summary>
            public static double CalcAzimuth(bool left, double azimuth, double interior)
            {
                return left ? Normalize(azimuth + interior - 180.0) : Normalize(azimuth - interior + 180.0);
            }

            public static void CalcLineDeltaByDistanceAndAzimuthDelta(double distance, double azimuth, out double deltaNorth, out double deltaEast)
            {
                deltaNorth = distance * Math.Cos(Rad(azimuth));
                deltaEast = distance * Math.Sin(Rad(azimuth));
            }

            /// <summary>Linear misclosure over the traverse length.</summary>
            public static double CalcTraverseDistanceRelativeClosureError(List<double> distances, double closureError)
            {
                double total = distances.Sum();
                return total == 0 ? 0 : closureError / total;
            }
        }

        public static class OpenTraverse
        {
            public static Degree CalcAzimuth(double azimuth, bool left, double interior)
            {
                return new Degree(Traverse.CalcAzimuth(left, azimuth, interior));
            }
        }

        public static class ClosureTraverse
        {
            /// <summary>Sum of the interior angles minus (n - 2) * 180 degrees.</summary>
            public static double CalcAngleClosureError(List<double> interiors)
            {
                return interiors.Sum() - (interiors.Count - 2) * 180.0;
            }

            public static double CalcTravreseDistanceClosureError(List<double> deltaNorth, List<double> deltaEast)
            {
                return Math.Sqrt(deltaNorth.Sum() * deltaNorth.Sum() + deltaEast.Sum() * deltaEast.Sum());
            }

            /// <summary>North correction per metre of leg (compass rule).</summary>
            public static double CalcTraverseDistanceCorrectionNorth(List<double> deltaNorth, List<double> distances)
            {
                double total = distances.Sum();
                return total == 0 ? 0 : -deltaNorth.Sum() / total;
            }

            public static double CalcTraverseDistanceCorrectionEast(List<double> deltaEast, List<double> distances)
            {
                double total = distances.Sum();
                return total == 0 ? 0 : -deltaEast.Sum() / total;
            }
        }

        public static class ConnectingTraverse
        {
            /// <summary>Carried end azimuth minus the known end azimuth.</summary>
            public static double CalcAngleClosureError(List<double> interiors, bool left, double azimuthStart, double azimuthEnd)
            {
                double azimuth = azimuthStart;
                foreach (var interior in interiors)
                {
                    azimuth = Traverse.CalcAzimuth(left, azimuth, interior);
                }
                return Normalize180(azimuth - azimuthEnd);
            }

            public static double CalcTravreseDistanceClosureError(List<double> deltaNorth, List<double> deltaEast, double northStart, double northEnd, double eastStart, double eastEnd)
            {
                double fn = northStart + deltaNorth.Sum() - northEnd, fe = eastStart + deltaEast.Sum() - eastEnd;
                return Math.Sqrt(fn * fn + fe * fe);
            }

            public static double CalcTraverseDistanceCorrectionNorth(List<double> deltaNorth, List<double> distances, double northStart, double northEnd)
            {
                double total = distances.Sum();
                return total == 0 ? 0 : -(northStart + deltaNorth.Sum() - northEnd) / total;
            }

            public static double CalcTraverseDistanceCorrectionEast(List<double> deltaEast, List<double> distances, double eastStart, double eastEnd)
            {
                double total = distances.Sum();
                return total == 0 ? 0 : -(eastStart + deltaEast.Sum() - eastEnd) / total;
            }
        }
    }
}
