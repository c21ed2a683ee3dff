using System;
using System.Collections.Generic;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Calculation;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Computes calibration and datum parameters from matched point pairs, with the two points of
    /// each Tuple forming one pair.
    /// </summary>
    public interface ICalculationService : IService
    {
        /// <summary>
        ///     Calculate plane transformation and return processed result. Including Residuals and anomalous values.
        /// </summary>
        bool CalculatePlaneTrans(List<Tuple<PointPoco, PointPoco>> pairList, out HorizontalAdjustment horizAdjust,
            out Param4 param4);

        /// <summary>
        ///     Calculate constant correction and return processed result. Including Residuals and anomalous values.
        /// </summary>
        bool CalculateConstant(List<Tuple<PointPoco, PointPoco>> pairList, out VerticalAdjustment verticalAdjust,
            out VerticalConstantCorrection verticalConstCorr);

        /// <summary>
        ///     Calculate inclined plane and return processed result. Including Residuals and anomalous values.
        /// </summary>
        bool CalculateInclinedPlane(List<Tuple<PointPoco, PointPoco>> pairList, out VerticalAdjustment verticalAdjust,
            out VerticalInclinedCorrection verticalInclinedCorr);

        /// <summary>
        ///     Calculate datum and return processed result.
        /// </summary>
        bool CalculateDatum(List<Tuple<PointPoco, PointPoco>> pairList, out Datum datum);

        /// <summary>
        ///     Get the reversed 3Paras with the input per3.
        /// </summary>
        bool Reverse3Paras(Param3 p3, out Param3 reversedP3);

        /// <summary>
        ///     Get the reversed 7Paras with the input per7.
        /// </summary>
        bool Reverse7Paras(Param7 p7, out Param7 reversedP7);

        /// <summary>
        /// Site calibration from the pairs in use: the horizontal transform from the pairs that
        /// control horizontally, the vertical adjustment (a constant for one or two pairs, an
        /// inclined plane for three or more) from those that control vertically. Null when a part
        /// that has pairs cannot be solved.
        /// </summary>
        SiteCalibrationResult CalibratorCalculate(List<CalibrationPointPair> pointPairs);
    }
}
