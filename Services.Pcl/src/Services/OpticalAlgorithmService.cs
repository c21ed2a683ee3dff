using Services.Pcl.Interface;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using Trimble.Ems.Algorithms.Optical;
using Trimble.Ems.Cross.Mathematic;
using Utils.Pcl.Methods;
using Trimble.Ems.Definition;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Stateless facade over OpticalManager, shared as a single instance; each method maps
    /// PointPoco values to plain numbers and back.
    /// </summary>
    [Shared]
    [Export(typeof(IOpticalAlgorithmService))]
    public class OpticalAlgorithmService : ServiceBase,IOpticalAlgorithmService
    {
        /// <summary>
        /// return 1 for face 1 
        ///        2 for face 2 
        ///        0 for out of mount
        /// </summary>
        /// <param name="verticalAngle">vertical angle in face 1 coordinate system</param>
        /// <returns></returns>
        public FaceType GetFace(double verticalAngle)
        {
            return OpticalManager.GetFace(verticalAngle);
        }

        /// <summary>
        /// 5-10-018-0807
        /// calc ppm according to environment factor
        /// </summary>
        /// <param name="pressure">atmospheric pressure in millibar</param>
        /// <param name="temperature">temperature in Celcius</param>
        /// <param name="carrierWaveLength">carrirer wave lenth in nanometres</param>
        /// <param name="refractiveIndex">refractive index</param>
        /// <returns></returns>
        public double CalcPpm(double pressure, double temperature, double carrierWaveLength, double refractiveIndex)
        {
            return OpticalManager.CalcPpm(pressure, temperature, carrierWaveLength, refractiveIndex);
        }

        /// <summary>
        /// 5-09-004-1118
        /// Calc zenith direction by prism constant, curvature and refraction.
        /// </summary>
        /// <param name="va0">za angle in station face 1 coordinate system.</param>
        /// <returns>za angle in zenith coodinate system.</returns>
        public double CalcVAByPrismCurvatureAndRefraction(double va0, double sd0, double prismconst, StationCorrections stationCorrections)
        {
            // Prism constant correction comes first because the curvature and refraction term
            // takes the corrected distance.
            double sd1 = OpticalManager.CalcSlopDistanceCorrectionByPrismConstant(sd0, prismconst);
            return OpticalManager.CalcVaCorrectionByCurvatureAndRefraction(va0, sd1, stationCorrections.UseCurvature, stationCorrections.UseRefraction, stationCorrections.Refraction);
        }

        /// <summary>
        /// 5-09-012-1119
        /// Calc za correction by instrument and target height.
        /// </summary>
        /// <param name="va1">za angle in zenith coodinate system.</param>
        /// <returns>za angle after correction</returns>
        public double CalcVaByInstrumentAndTargetHeight(double va1, double sd2, double instrumentHeight, double targetHeight)
        {
            return OpticalManager.CalcVaCorrectionByInstrumentAndTargetHeight(va1, sd2, instrumentHeight, targetHeight);
        }

        /// <summary>
        /// 5-09-015-1201
        /// Overall process to calc distance of slop from slop distance meansure by observation and correction.
        /// </summary>
        /// <returns>slop distance in meters</returns>
        public double CalcSDByPrismCurvatureAndRefraction(double va0, double sd0, double prismconst, StationCorrections stationCorrections)
        {
            double sd1 = OpticalManager.CalcSlopDistanceCorrectionByPrismConstant(sd0, prismconst);
            // va1 is computed but not passed on; the ppm step uses only the prism-corrected
            // distance.
            double va1 = OpticalManager.CalcVaCorrectionByCurvatureAndRefraction(va0, sd1, stationCorrections.UseCurvature, stationCorrections.UseRefraction, stationCorrections.Refraction);
            // Pressure is held in pascals and converted to millibar here, the unit the ppm
            // correction takes.
            return OpticalManager.CalcSlopDistanceCorrectionByPpm(sd1, UtilsUnitMethods.PascalToMillibar(stationCorrections.Pressure), stationCorrections.Temperature, stationCorrections.CarrierWaveLength, stationCorrections.ReflectiveIndex);
        }

        /// <summary>
        /// 5-09-013-1119
        /// Overall process to calc distance of target from calculated slop distance and za angle after corrections.
        /// </summary>
        /// <returns>slop distance in meters</returns>
        public double CalcSDByInstrumentAndTargetHeight(double va1, double sd2, double instrumentHeight, double targetHeight)
        {
            double vaT = OpticalManager.CalcVaCorrectionByInstrumentAndTargetHeight(va1, sd2, instrumentHeight, targetHeight);
            // Takes both the uncorrected and corrected angle, so the angle correction must run
            // first.
            return OpticalManager.CalcSlopDistanceCorrectionByInstrumentAndTargetHeight(sd2, va1, vaT);
        }

        /// <summary>
        /// 5-09-020－1118
        /// Calc za angle by mutiple round vas
        /// </summary>
        /// <param name="vas">za angle in each round</param>
        /// <returns>mean za angle</returns>
        public double CalcVAMultipleRounds(List<double> vas)
        {
            return OpticalManager.CalcVAMultipleRounds(vas);
        }

        /// <summary>
        /// 5-10-016-0730
        /// Transform ha in face 2 to ha in face 1.
        /// </summary>
        /// <param name="ha"></param>
        /// <returns></returns>
        public double TransformHAF2ToHAF1(double ha)
        {
            return OpticalManager.TransformHAF2ToHAF1(ha);
        }

        /// <summary>
        /// 5-09-006-1009
        /// 5-11-009-1211
        /// Calc ha with ha in face1 and ha in face 2. Process include ha transform.
        /// </summary>
        /// <returns></returns>
        public double CalcHAByF1F2(double haF1, double haF2)
        {
            // Face 2 readings are moved into the face 1 system before averaging, otherwise the two
            // faces would be combined across different references.
            return OpticalManager.CalcHAByF1F2(haF1, OpticalManager.TransformHAF2ToHAF1(haF2));
        }

        /// <summary>
        /// 5-09-010-1118
        /// 5-11-010-1211
        /// Calc ha with mutiple round ha in face1 and ha in face 2.
        /// </summary>
        /// <returns></returns>
        public double CalcHAF1F2MultipleRounds(List<double> hasF1, List<double> hasF2)
        {
            // Every face 2 round is transformed first; both lists are passed in order, so they are
            // expected to pair round for round.
            return OpticalManager.CalcHAF1F2MultipleRounds(hasF1,hasF2.Select(x=>OpticalManager.TransformHAF2ToHAF1(x)).ToList());
        }

        /// <summary>
        /// 5-11-012-1211
        /// Calc azimuth of foresight by azimuth of backsight and ha of both.
        /// </summary>
        /// <param name="ha"></param>
        /// <param name="azimuthBs"></param>
        /// <param name="haBs"></param>
        /// <returns></returns>
        public double CalcForesightAzimuthByBacksight(double ha, double azimuthBs, double haBs)
        {
            return OpticalManager.CalcForesightAzimuthByBacksight(ha, azimuthBs, haBs);
        }

        /// <summary>
        /// 5-11-014-1217
        /// Calc ha of foresight by combine scale factor azimuth of foresight/backsight.
        /// </summary>
        /// <param name="azimuthFs"></param>
        /// <param name="azimuthBs"></param>
        /// <returns></returns>
        public double CalcForesightHAByBacksight(double azimuthFs, double azimuthBs, double haBs)
        {
            return OpticalManager.CalcForesightHAByBacksight(azimuthFs, azimuthBs, haBs);
        }

        /// <summary>
        /// 5-10-019-0731
        /// Get sd the avergage vale of sdF1 and sdf2 and isn't change after correction.
        /// </summary>
        /// <param name="sdF1"></param>
        /// <param name="sdF2"></param>
        /// <returns></returns>
        public double CalcSDByF1F2(double sdF1,double sdF2)
        {
            return OpticalManager.CalcSDByF1F2(sdF1, sdF2);
        }

        /// <summary>
        /// 5-10-018-0810
        /// Transform va in face 2 to va in face 1.
		/// Formula:va = 400 - va.
        /// </summary>
        /// <param name="va"></param>
        /// <returns></returns>
        public double TransformVAF2ToVAF1(double va)
        {
            return OpticalManager.TransformVAF2ToVAF1(va);
        }

        /// <summary>
        /// 5-10-020-0810
        /// Tranform va2 in face2 into coordinate system in face 1.
        /// Get mean of va1 and va2.
        /// </summary>
        /// <param name="vaF1"></param>
        /// <param name="vaF2"></param>
        /// <returns></returns>
        public double CalcVAByF1F2(double vaF1, double vaF2)
        {
            return OpticalManager.CalcVAByF1F2(vaF1, OpticalManager.TransformVAF2ToVAF1(vaF2));
        }

        /// <summary>
        /// 5-09-011-1119
        /// Calc horizonal disatnce with sd and za angle.
        /// </summary>
        /// <param name="sd"></param>
        /// <param name="va"></param>
        /// <returns></returns>
        public double CalcHorizontalDistance(double sd, double va)
        {
            return OpticalManager.CalcHorizontalDistance(sd, va);
        }

        /// <summary>
        /// 5-09-014-1119
        /// Calc vertical disatnce with sd and za angle.
        /// </summary>
        /// <param name="sd"></param>
        /// <param name="va"></param>
        /// <returns></returns>
        public double CalcVerticalDistance(double sd, double va)
        {
            return OpticalManager.CalcVerticalDistance(sd, va);
        }

        /// <summary>
        /// 5-09-018-1201
        /// Calc n e d using hd, vd and azimuth and station n e.
        /// </summary>
        /// <param name="station"></param>
        /// <param name="hd"></param>
        /// <param name="vd"></param>
        /// <param name="azimuth"></param>
        /// <returns></returns>
        public PointPoco CalcNee(PointPoco station, double hd, double vd, double azimuth)
        {
            double n, e, elev;
            // Only north, east and elevation are filled in the returned point; any other station
            // fields are not carried over.
            OpticalManager.CalcNee(station.North, station.East, station.Elevation, hd, vd, azimuth, out n, out e, out elev);
            return new PointPoco() { North = n, East = e, Elevation = elev };
        }

        /// <summary>
        /// 5-11-022-1211
		/// Calc 2C to check the accuracy of station in a round,
		/// which is the result of HAF2 minus HAF1.
        /// </summary>
        /// <param name="haF2"></param>
        /// <param name="haF1"></param>
        /// <returns></returns>
        public double Calc2C(double haF2, double haF1)
        {
            return OpticalManager.Calc2C(haF2, haF1);
        }

        /// <summary>
        /// 5-11-025-1218
        /// Calc discrepancy of 2C between rounds.
        /// </summary>
        /// <param name="twoCs"></param>
        /// <returns></returns>
        public double Calc2CDiscrepancy(List<double> twoCs)
        {
            return OpticalManager.Calc2CDiscrepancy(twoCs);
        }

        /// <summary>
        /// Calc ha offset between rounds.
        /// </summary>
        /// <param name="ha"></param>
        /// <param name="haAngles"></param>
        /// <returns></returns>
        public List<double> CalcAngleOffsetBetweenRounds(double ha, List<double> haAngles)
        {
            return OpticalManager.CalcAngleOffsetBetweenRounds(ha, haAngles);
        }

        /// <summary>
        /// 5-04-039-0905
        /// Calc vertical angle index error by F1 and F2 va.
        /// </summary>
        /// <returns></returns>
        public double CalcVerticalAngleIndexError(double vaF1, double vaF2)
        {
            return OpticalManager.CalcVerticalAngleIndexError(vaF1, vaF2);
        }

        /// <summary>
        /// 5-09-029-1119
        /// Calc sd offset between F2 and F1 in same round
        /// </summary>
        /// <param name="sdF1"></param>
        /// <param name="sdF2"></param>
        /// <returns></returns>
        public double CalcSlopDistanceOffsetInRound(double sdF1, double sdF2)
        {
            return OpticalManager.CalcSlopDistanceOffsetInRound(sdF1, sdF2);
        }

        /// <summary>
        /// 5-09-032-1123
        /// Calc sd offset and mean between rounds.
        /// </summary>
        /// <param name="slopDistance"></param>
        /// <param name="slopDistances"></param>
        /// <returns></returns>
        public List<double> CalcSlopDistanceOffsetBetweenRounds(double slopDistance, List<double> slopDistances)
        {
            return OpticalManager.CalcSlopDistanceOffsetBetweenRounds(slopDistance,slopDistances);
        }

        /// <summary>
        /// 5-09-031-1123
        /// Calc standard deviation of all result list.
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public double CalcStd(List<double> values)
        {
            return OpticalManager.CalcStd(values);
        }

        /// <summary>
        /// 5-09-021-1118
        /// Calc distance and azimuth by two points.
        /// </summary>
        /// <param name="point0"></param>
        /// <param name="point1"></param>
        /// <returns></returns>
        public void CalcDistanceAndAzimuth(PointPoco point0, PointPoco point1, out double distance, out double azimuth)
        {
            OpticalManager.Traverse.CalcDistanceAndAzimuth(point0.North, point0.East, point1.North, point1.East, out distance, out azimuth);
        }

        /// <summary>
        /// 5-09-022-1118
        /// Calc distance by two points.
        /// </summary>
        /// <param name="point0"></param>
        /// <param name="point1"></param>
        /// <returns></returns>
        public double CalcDistanceByTwoPoints(PointPoco point0, PointPoco point1)
        {
            double distance, azimuth;
            // Shares one call with the azimuth overload; the azimuth result is discarded here.
            OpticalManager.Traverse.CalcDistanceAndAzimuth(point0.North, point0.East, point1.North, point1.East, out distance, out azimuth);
            return distance;
        }

        /// <summary>
        /// 5-09-023-1118
        /// Calc azimuth by two points.
        /// </summary>
        /// <param name="point0"></param>
        /// <param name="point1"></param>
        /// <returns></returns>
        public double CalcAzimuthByTwoPoints(PointPoco point0, PointPoco point1)
        {
            double distance, azimuth;
            OpticalManager.Traverse.CalcDistanceAndAzimuth(point0.North, point0.East, point1.North, point1.East, out distance, out azimuth);
            return azimuth;
        }

        /// <summary>
        /// 5-09-024-1118
        /// Calc interior by two azimuth, left.
        /// </summary>
        /// <param name="azimuth0"></param>
        /// <param name="azimuth1"></param>
        /// <returns></returns>
        public double CalcLeftInteriorByTwoAzimuth(double azimuth0,double azimuth1)
        {
            return OpticalManager.Traverse.CalcLeftInteriorByTwoAzimuth(azimuth0, azimuth1);
        }

        /// <summary>
        /// 5-09-025-1118
        /// Calc interior by two azimuth, right.
        /// </summary>
        /// <param name="azimuth0"></param>
        /// <param name="azimuth1"></param>
        /// <returns></returns>
        public double CalcRightInteriorByTwoAzimuth(double azimuth0, double azimuth1)
        {
            return OpticalManager.Traverse.CalcRightInteriorByTwoAzimuth(azimuth0, azimuth1);
        }

        /// <summary>
        /// 5-09-040-1128
        /// Calc angle closure error tolerance for traverse
        /// </summary>
        /// <param name="coefficient"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public double CalcTraverseAngleClosureErrorTolerance(double coefficient,double number)
        {
            return OpticalManager.Traverse.CalcAngleClosureErrorTolerance(coefficient, number);
        }

        /// <summary>
        /// 5-09-042-1129
        /// Correct angle closure error of traverse.
        /// </summary>
        /// <param name="interiors">in decimal degrees</param>
        /// <param name="angleClosureError">in decimal degrees</param>
        public void CorrectTraverseInteriors(List<double> interiors, double angleClosureError, List<Tuple<PointPoco, PointPoco>> points)
        {
            //angleClosureError to seconds
            angleClosureError = (angleClosureError * 3600);
            // Works in whole seconds: the error is scaled to seconds and the per-angle correction
            // cast to int, truncating toward zero. With an error of 0.01 degrees (36 seconds) over
            // 5 angles, a correction of -7 seconds would leave a remainder for the second pass.
            int res = (int)OpticalManager.Traverse.CalcAngleClosureErrorCorrection(angleClosureError, interiors.Count);
            //to decimal degree
            var newres = (res / 3600.0);
            // The truncated share is added to every interior angle, converted back to decimal
            // degrees.
            for (int i = 0; i < interiors.Count; i++)
            {
                interiors[i] += newres;
            }
            try
            {
                // handle anglular remainder
                int res1 = (int)(MathTool.ModPositive(Math.Abs(angleClosureError), interiors.Count) + 0.5);
                List<TraverseAngleClosureErrSort> tasViewModels = new List<TraverseAngleClosureErrSort>();
                // points is expected to hold one leg per interior, in the same order, because the
                // sorted index is used to address interiors.
                for (int i = 0; i < points.Count; i++)
                {
                    var side = CalcDistanceByTwoPoints(points[i].Item1, points[i].Item2);
                    tasViewModels.Add(new TraverseAngleClosureErrSort() { index = i, side = side });
                }
                // Sorted by ascending leg length so the extra seconds go to the angles at the
                // shortest legs first.
                tasViewModels.Sort((x, y) => x.side.CompareTo(y.side));
                for (int i = 0; i < res1; i++)
                {
                    // The remainder seconds go against the sign of the closure error, as the
                    // whole-second share does, also when that share is 0.
                    if (angleClosureError < 0)
                    {
                        interiors[tasViewModels[i].index] += (1.0 / 3600);

                    }
                    else
                    {
                        interiors[tasViewModels[i].index] -= (1.0 / 3600);
                    }
                }
            }
            catch (Exception ex)
            {
                // An out of range index (fewer legs than remainder seconds) or another failure
                // stops the remainder pass silently; the even share added above stays applied.
                ex.ToString();
            }
        }

        /// <summary>
        /// 5-09-026-1123
        /// Calc azimuths according to interiors of traverse
        /// </summary>
        /// <param name="interiors"></param>
        /// <returns></returns>
        public List<double> CalcTraverseAzimuths(bool left, double azimuthFirst, List<double> interiors)
        {
            List<double> res = new List<double>();
            double azimuth = azimuthFirst;
            // Each azimuth is chained from the previous one, so the order of interiors matters and
            // the result has one entry per interior, excluding azimuthFirst.
            for (int i = 0; i < interiors.Count; i++)
            {
                azimuth = OpticalManager.Traverse.CalcAzimuth(left, azimuth, interiors[i]);
                res.Add(azimuth);
            }
            return res;
        }

        /// <summary>
        /// 5-09-027-1123
        /// Calc delta north and east by distances and azimuths
        /// </summary>
        /// <param name="hds"></param>
        /// <param name="azimuths"></param>
        /// <returns></returns>
        public Tuple<List<double>,List<double>> CalcTraverseDeltaCoordinate(List<double> hds,List<double> azimuths)
        {
            List<double> res1 = new List<double>();
            List<double> res2 = new List<double>();
            double dn, de;
            // hds and azimuths are paired by index; azimuths must have at least as many entries as
            // hds.
            for (int i = 0; i < hds.Count; i++)
            {
                OpticalManager.Traverse.CalcLineDeltaByDistanceAndAzimuthDelta(hds[i], azimuths[i], out dn, out de);
                res1.Add(dn);
                res2.Add(de);
            }
            return new Tuple<List<double>, List<double>>(res1,res2);
        }

        /// <summary>
        /// 5-09-044-1129
        /// Calc distance relative closure error of traverse.
        /// </summary>
        /// <param name="distances"></param>
        /// <param name="fd"></param>
        /// <returns></returns>
        public double CalcTraverseDistanceRelativeClosureError(List<double> distances, double fd)
        {
            return OpticalManager.Traverse.CalcTraverseDistanceRelativeClosureError(distances, fd);
        }

        /// <summary>
        /// 5-09-028-1124
        /// Calc coordinates of traverse point.
        /// </summary>
        /// <param name="station"></param>
        /// <param name="hd"></param>
        /// <param name="azimuth"></param>
        /// <param name="left"></param>
        /// <param name="interior"></param>
        /// <returns></returns>
        public PointPoco CalcTraversePoint(PointPoco station,double hd, double azimuth, bool left,double interior)
        {
            // The open traverse azimuth is converted to radians before Math.Cos and Math.Sin.
            // Elevation is not set on the new point.
            double az = ((Radian)OpticalManager.OpenTraverse.CalcAzimuth(azimuth, left, interior)).Value;
            return new PointPoco() { North = hd * Math.Cos(az) + station.North, East = hd * Math.Sin(az) + station.East };
        }

        /// <summary>
        /// 5-09-035-1124
        /// Calc angle closure error of closure traverse.
        /// </summary>
        /// <param name="interiors"></param>
        /// <returns></returns>
        public double CalcClosureTraverseAngleClosureError(List<double> interiors)
        {
            return OpticalManager.ClosureTraverse.CalcAngleClosureError(interiors);
        }

        /// <summary>
        /// 5-09-036-0317
        /// Calc distance closure error of closure traverse.
        /// </summary>
        /// <param name="deltaNorth"></param>
        /// <param name="deltaEast"></param>
        /// <returns></returns>
        public double CalcClosureTravreseDistanceClosureError(List<double> deltaNorth, List<double> deltaEast)
        {
            return OpticalManager.ClosureTraverse.CalcTravreseDistanceClosureError(deltaNorth, deltaEast);
        }

        /// <summary>
        /// 5-09-038-0317
        /// Calc coordinates of closure traverse points.
        /// </summary>
        /// <param name="deltaNorth"></param>
        /// <param name="deltaEast"></param>
        /// <param name="distances"></param>
        /// <returns></returns>
        public List<PointPoco> CalcClosureTraverseCoordinates(PointPoco startPoint, List<double> deltaNorth, List<double> deltaEast,List<double> distances)
        {
            // One correction factor per axis, applied in proportion to each leg's length, so
            // longer legs absorb more of the closure error.
            double north_correction = OpticalManager.ClosureTraverse.CalcTraverseDistanceCorrectionNorth(deltaNorth, distances);
            double east_correction = OpticalManager.ClosureTraverse.CalcTraverseDistanceCorrectionEast(deltaEast, distances);
            List<PointPoco> points = new List<PointPoco>();

            // The start point is the first element, so the list holds one more point than there
            // are legs.
            points.Add(startPoint);

            PointPoco startPoint1 = startPoint;
            for (int i = 0; i < distances.Count; i++)
            {
                // Points are accumulated leg by leg from the previous adjusted point, so every
                // correction carries forward. Elevation is not computed.
                PointPoco normalPoint = new PointPoco() { North = startPoint1.North + deltaNorth[i] + distances[i] * north_correction, East = startPoint1.East + deltaEast[i] + distances[i] * east_correction };
                points.Add(normalPoint);
                startPoint1 = normalPoint;
            }
            return points;

        }

        /// <summary>
        /// 5-09-035-1124
        /// Calc angle closure error of connecting traverse.
        /// </summary>
        /// <param name="interiors"></param>
        /// <param name="left"></param>
        /// <param name="azimuthStart"></param>
        /// <param name="azimuthEnd"></param>
        /// <returns></returns>
        public double CalcConnectingTraverseAngleClosureError(List<double> interiors, bool left, double azimuthStart, double azimuthEnd)
        {
            return OpticalManager.ConnectingTraverse.CalcAngleClosureError(interiors, left, azimuthStart, azimuthEnd);
        }

        /// <summary>
        /// 5-09-036-0317
        /// Calc distance closure error of connecting traverse.
        /// </summary>
        /// <param name="deltaNorth"></param>
        /// <param name="deltaEast"></param>
        /// <returns></returns>
        public double CalcConnectingTravreseDistanceClosureError(List<double> deltaNorth, List<double> deltaEast, double northStart, double northEnd, double eastStart, double eastEnd)
        {
            return OpticalManager.ConnectingTraverse.CalcTravreseDistanceClosureError(deltaNorth, deltaEast,northStart,northEnd,eastStart,eastEnd);
        }

        /// <summary>
        /// 5-09-038-0317
        /// Calc coordinates of connecting traverse points.
        /// </summary>
        /// <param name="deltaNorth"></param>
        /// <param name="deltaEast"></param>
        /// <param name="distances"></param>
        /// <returns></returns>
        public List<PointPoco> CalcConnectingTraverseCoordinates(PointPoco startPoint, List<double> deltaNorth, List<double> deltaEast, List<double> distances,  double northStart, double northEnd, double eastStart, double eastEnd)
        {
            // Same as the closure traverse, except the correction also uses the known start and
            // end coordinates.
            double north_correction = OpticalManager.ConnectingTraverse.CalcTraverseDistanceCorrectionNorth(deltaNorth, distances, northStart, northEnd);
            double east_correction = OpticalManager.ConnectingTraverse.CalcTraverseDistanceCorrectionEast(deltaEast, distances, eastStart, eastEnd);
            List<PointPoco> points = new List<PointPoco>();

            points.Add(startPoint);

            PointPoco startPoint1 = startPoint;
            for (int i = 0; i < distances.Count; i++)
            {
                PointPoco normalPoint = new PointPoco() { North = startPoint1.North + deltaNorth[i] + distances[i] * north_correction, East = startPoint1.East + deltaEast[i] + distances[i] * east_correction };
                points.Add(normalPoint);
                startPoint1 = normalPoint;
            }
            return points;

        }
        
        /// <summary>
        /// 5-14-007-1212
        /// Calc occupied point by resection.
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public OpticalManager.OpticalPoint CalcOccupiedPointByResection(List<PointPoco> points)
        {
            // Each point is copied field by field into the OpticalPoint layout that OpticalManager
            // expects.
            return OpticalManager.CalcOccupiedPointByResection(points.Select(x => new OpticalManager.OpticalPoint() { north = x.North, east = x.East, elevation = x.Elevation, ha = x.HA, va = x.VA, sd = x.SD, hd = x.HD, vd = x.VD, instrumentHeight = x.InstrumentHeight, targetHeight = x.TargetHeight }).ToList());
        }

        /// <summary>
        /// 5-15-023-0316
        /// Calc point by distance offsets.
        /// </summary>
        /// <param name="station"></param>
        /// <param name="refPoint"></param>
        /// <param name="leftRight"></param>
        /// <param name="backwordForward"></param>
        /// <param name="downUp"></param>
        /// <param name="north"></param>
        /// <param name="east"></param>
        /// <param name="elevation"></param>
        public void CalcPointByDistanceOffset(PointPoco station, PointPoco refPoint, double leftRight, double backwordForward, double downUp, out double north, out double east, out double elevation)
        {
            OpticalManager.CalcPointByDistanceOffset(station.North, station.East, station.Elevation, refPoint.North, refPoint.East, refPoint.Elevation, leftRight, backwordForward, downUp, out north, out east, out elevation);
        }
        
        /// <summary>
        /// 5-15-13-0317
        /// Calc point by vertical angle offset.
        /// </summary>
        /// <param name="refPoint"></param>
        /// <param name="sdFirst"></param>
        /// <param name="vaFirst"></param>
        /// <param name="vaSecond"></param>
        /// <param name="north"></param>
        /// <param name="east"></param>
        /// <param name="elevation"></param>
        public void CalcPointByVerticalAngleOffset(PointPoco refPoint, double sdFirst, double vaFirst, double vaSecond, out double north, out double east, out double elevation)
        {
            OpticalManager.CalcPointByVerticalAngleOffset(refPoint.North,refPoint.East,refPoint.Elevation,sdFirst,vaFirst,vaSecond,out north,out east,out elevation);
        }

        /// <summary>
        /// 5-15-014-0901
        /// Using horizontal angles (ha) of the instrument vertical axis line.
        /// </summary>
        /// <param name="station"></param>
        /// <param name="elevationFirst"></param>
        /// <param name="vaFirst"></param>
        /// <param name="sdFirst"></param>
        /// <param name="haSecond"></param>
        /// <param name="azimuthBs"></param>
        /// <param name="haBs"></param>
        /// <param name="combineScaleFactor"></param>
        /// <param name="north"></param>
        /// <param name="east"></param>
        /// <param name="elevation"></param>
        public void CalcPointByHorizontalAngleOffset(PointPoco station, double elevationFirst, double vaFirst,double sdFirst, double haSecond, double azimuthBs, double haBs, double combineScaleFactor,
            out double north, out double east, out double elevation)
        {
            OpticalManager.CalcPointByHorizontalAngleOffset(station.North, station.East, elevationFirst, vaFirst, sdFirst, haSecond, azimuthBs, haBs, combineScaleFactor,
                                                                out north, out east, out elevation);
        }

        /// <summary>
        /// 5-15-015-0901
        /// Using slop distance(sd0) of theodolite center point.
        /// </summary>
        /// <param name="station"></param>
        /// <param name="sdFirst"></param>
        /// <param name="vaFirst"></param>
        /// <param name="haSecond"></param>
        /// <param name="vaSecond"></param>
        /// <param name="azimuthBs"></param>
        /// <param name="haBs"></param>
        /// <param name="combineScaleFactor"></param>
        /// <param name="north"></param>
        /// <param name="east"></param>
        /// <param name="elevation"></param>
        public void CalcPointByAngleOffset(PointPoco station, double sdFirst, double vaFirst,double haSecond, double vaSecond,
                            double azimuthBs, double haBs, double combineScaleFactor, out double north, out double east, out double elevation)
        {
            OpticalManager.CalcPointByAngleOffset(station.North,station.East,station.Elevation,sdFirst,vaFirst,haSecond,vaSecond,
                                                    azimuthBs,haBs,combineScaleFactor,out north, out east, out elevation);
        }
    }
}
