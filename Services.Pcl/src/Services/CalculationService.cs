/*
 * Fits coordinate transforms between matched source and target survey points by handing point
 * arrays to CalculationManager. Each pair's first item is the source point and its second item is
 * the target point. The single-purpose methods cover a 2D plane transform, a constant or inclined
 * elevation fit, and 3- or 7-parameter datum fits, and they report success as a bool.
 * CalibratorCalculate builds on them: it keeps the in-use pairs, splits them into horizontal and
 * vertical sets, runs the matching fits and copies the parameters into one SiteCalibrationResult.
 * If any fit it needs fails, it returns null instead of a partial result.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Calculation;
using Trimble.Ems.Lsi;
using Trimble.Ems.Lsl;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Exported as a shared ICalculationService, so every importer in the composition container
    /// gets the same instance.
    /// </summary>
    [Shared, Export(typeof(ICalculationService))]
    public class CalculationService : ServiceBase, ICalculationService
    {
        #region Implementation of ICalculationService

        public bool CalculatePlaneTrans(List<Tuple<PointPoco, PointPoco>> pairList, out HorizontalAdjustment horizAdjust, out Param4 param4)
        {
            horizAdjust = null;
            // Fewer than two pairs fails before CalculationManager is called, with horizAdjust
            // null and param4 left at its default.
            if (pairList == null || pairList.Count < 2)
            {
                param4 = default(Param4);
                return false;
            }
            if (pairList.Count >= 2)
            {
                // Both arrays are built from the same list in the same order, so index i of the
                // source array still matches index i of the target array.
                bool result = CalculationManager.CalcPlaneTransform(
                    pairList.Select(item => new Point2D(item.Item1.East, item.Item1.North)).ToArray(),
                    pairList.Select(item => new Point2D(item.Item2.East, item.Item2.North)).ToArray(), out param4);
                if (result)
                {
                    // HorizontalAdjustment takes north before east, so the start point's Y is
                    // north and its X is east.
                    horizAdjust = new HorizontalAdjustment(param4.CalibrationStartPoint.Y, param4.CalibrationStartPoint.X,
                        param4.DY, param4.DX, param4.Ag, param4.M);
                }
                return result;
            }
            param4 = default(Param4);
            return false;
        }

        public bool CalculateConstant(List<Tuple<PointPoco, PointPoco>> pairList, out VerticalAdjustment verticalAdjust,
            out VerticalConstantCorrection verticalConstCorr)
        {
            verticalAdjust = null;
            if (pairList == null || pairList.Count < 2)
            {
                verticalConstCorr = default(VerticalConstantCorrection);
                return false;
            }
            if (pairList.Count >= 2)
            {
                // Only the elevations are passed, so the fitted constant C is independent of
                // horizontal position.
                bool result = CalculationManager.CalcElevationFittingConstant(pairList.Select(item => item.Item1.Elevation).ToArray(), pairList.Select(item => item.Item2.Elevation).ToArray(), out verticalConstCorr);
                if (result)
                {
                    verticalAdjust = new VerticalAdjustment(verticalConstCorr.C);
                }
                return result;
            }
            verticalConstCorr = default(VerticalConstantCorrection);
            return false;
        }

        public bool CalculateInclinedPlane(List<Tuple<PointPoco, PointPoco>> pairList, out VerticalAdjustment verticalAdjust,
            out VerticalInclinedCorrection verticalInclinedCorr)
        {
            verticalAdjust = null;
            if (pairList == null || pairList.Count < 2)
            {
                verticalInclinedCorr = default(VerticalInclinedCorrection);
                return false;
            }
            if (pairList.Count >= 2)
            {
                // Full 3D points are passed because the inclined fit needs positions to compute
                // its north and east slopes about an origin.
                bool result = CalculationManager.CalcElevationFittingInclinedAdjustment(
                    pairList.Select(item => new Point3D(item.Item1.East, item.Item1.North, item.Item1.Elevation)).ToArray(),
                    pairList.Select(item => new Point3D(item.Item2.East, item.Item2.North, item.Item2.Elevation)).ToArray(), out verticalInclinedCorr);
                if (result)
                {
                    verticalAdjust = new VerticalAdjustment(verticalInclinedCorr.OriginN,
                        verticalInclinedCorr.OriginE, verticalInclinedCorr.SN, verticalInclinedCorr.SE, verticalInclinedCorr.C);
                }
                return result;
            }
            verticalInclinedCorr = default(VerticalInclinedCorrection);
            return false;
        }

        public bool CalculateDatum(List<Tuple<PointPoco, PointPoco>> pairList, out Datum datum)
        {
            datum = null;
            if (pairList == null || pairList.Count < 1)
            {
                return false;
            }
            // One or two pairs select the 3-parameter fit, and three or more select the
            // 7-parameter fit. For example, five pairs use Calc7Paras.
            if (pairList.Count >= 1 && pairList.Count <= 2)
            {
                Param3 result3;
                result3 = default(Param3);
                // The points are built as (Y, X, Z) here, unlike the east/north naming used by the
                // other fits.
                bool flag3 = CalculationManager.Calc3Paras(
                    pairList.Select(item => new Point3D(item.Item1.Y, item.Item1.X, item.Item1.Z)).ToArray(),
                    pairList.Select(item => new Point3D(item.Item2.Y, item.Item2.X, item.Item2.Z)).ToArray(), out result3);
                if (flag3)
                {
                    return flag3;
                }
            }
            else if (pairList.Count >= 3)
            {
                Param7 result7;
                result7 = default(Param7);
                bool flag7 = CalculationManager.Calc7Paras(
                    pairList.Select(item => new Point3D(item.Item1.Y, item.Item1.X, item.Item1.Z)).ToArray(),
                    pairList.Select(item => new Point3D(item.Item2.Y, item.Item2.X, item.Item2.Z)).ToArray(), out result7);
                if (flag7)
                {
                    return flag7;
                }
            }
            return false;
        }

        public bool Reverse3Paras(Param3 p3, out Param3 reversedP3)
        {
            // Passes the parameters straight to CalculationManager, which fills reversedP3.
            return Trimble.Ems.Lsl.CalculationManager.Reverse3Paras(p3, out reversedP3);
        }

        public bool Reverse7Paras(Param7 p7, out Param7 reversedP7)
        {
            return Trimble.Ems.Lsl.CalculationManager.Reverse7Paras(p7, out reversedP7);
        }
        public SiteCalibrationResult CalibratorCalculate(List<CalibrationPointPair> pointPairs)
        {
            // Pairs with IsInUse false are dropped before either split, so they affect no fit.
            var pairs = pointPairs.Where(x => x.IsInUse).ToList();
            // A pair is left out of a list only when its range names the other axis, so a pair
            // whose range is neither Vertical nor Horizontal goes into both lists.
            var horizontal = pairs.Where(x => x.ControlRange != ControlRange.Vertical).Select(ToPocoPair).ToList();
            var vertical = pairs.Where(x => x.ControlRange != ControlRange.Horizontal).Select(ToPocoPair).ToList();
            var result = new SiteCalibrationResult();
            if (horizontal.Count > 0)
            {
                HorizontalAdjustment horizAdjust;
                Param4 param4;
                // One horizontal pair makes the whole calibration return null, because
                // CalculatePlaneTrans needs at least two.
                if (!CalculatePlaneTrans(horizontal, out horizAdjust, out param4))
                {
                    return null;
                }
                result.HorOriginNorth = param4.CalibrationStartPoint.Y;
                result.HorOriginEast = param4.CalibrationStartPoint.X;
                result.TransNorth = param4.DY;
                result.TransEast = param4.DX;
                result.Rotation = param4.Ag.Value;
                result.Scale = param4.M;
                // Each residual from the plane fit is wrapped in its own SiteCalibrationResidual,
                // in the order the fit returned them.
                result.Residuals = param4.Residuals.Select(x => new SiteCalibrationResidual { Residual = x }).ToList();
                result.RMS = param4.Rms;
            }
            if (vertical.Count > 0)
            {
                VerticalAdjustment verticalAdjust;
                // Fewer than three vertical pairs get a constant shift, and three or more get the
                // inclined plane with slopes.
                if (vertical.Count < 3)
                {
                    VerticalConstantCorrection constant;
                    // With one pair, CalculateConstant always fails because it needs two, so the
                    // single-pair difference is used. With two pairs, a failed fit returns null
                    // without that fallback. The constant from the one-pair fallback replaces the
                    // default value that CalculateConstant wrote.
                    if (!CalculateConstant(vertical, out verticalAdjust, out constant) && !(vertical.Count == 1 && CalculateConstantOfOnePair(vertical[0], out constant)))
                    {
                        return null;
                    }
                    result.ConstantAdjustment = constant.C;
                }
                else
                {
                    VerticalInclinedCorrection inclined;
                    if (!CalculateInclinedPlane(vertical, out verticalAdjust, out inclined))
                    {
                        return null;
                    }
                    result.VertOriginNorth = inclined.OriginN;
                    result.VertOriginEast = inclined.OriginE;
                    result.SlopeNorth = inclined.SN;
                    result.SlopeEast = inclined.SE;
                    result.ConstantAdjustment = inclined.C;
                }
            }
            return result;
        }

        /// <summary>
        /// One pair fixes the constant height shift on its own.
        /// </summary>
        private static bool CalculateConstantOfOnePair(Tuple<PointPoco, PointPoco> pair, out VerticalConstantCorrection constant)
        {
            // The shift is target minus source. For example, a source at 100.0 and a target at
            // 102.5 give C = 2.5.
            double c = pair.Item2.Elevation - pair.Item1.Elevation;
            // A single pair fits the constant exactly, so its only residual and the RMS are zero.
            constant = new VerticalConstantCorrection { C = c, Residuals = new[] { 0d }, Rms = 0 };
            // C is NaN when either elevation is NaN, and the method then reports failure.
            return !double.IsNaN(c);
        }

        private static Tuple<PointPoco, PointPoco> ToPocoPair(CalibrationPointPair pair)
        {
            // The source point becomes Item1 and the target point becomes Item2, which keeps the
            // source-then-target order the fit methods expect. Elev maps to Elevation.
            return Tuple.Create(
                new PointPoco { North = pair.PointSource.North, East = pair.PointSource.East, Elevation = pair.PointSource.Elev },
                new PointPoco { North = pair.PointTarget.North, East = pair.PointTarget.East, Elevation = pair.PointTarget.Elev });
        }
        #endregion
    }
}
