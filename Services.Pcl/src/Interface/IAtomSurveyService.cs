using System;
using System.Threading;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Provide muti-functions of survey
    /// </summary>
    public interface IAtomSurveyService : IService
    {
        /// <summary>
        /// Get a point
        /// </summary>
        /// <param name="antennaHeight">The antenna height of rover device</param>
        /// <param name="referenceStation">Reference station</param>
        /// <param name="isGrid">The flag of grid point or not</param>
        /// <param name="crs">Coordinate system</param>
        /// <param name="singlePointOffset">Single point offset</param>
        /// <param name="trans">Custom transforming delegate</param>
        /// <returns>A message presenting survey result, when it success the messase will carry point values,
        /// when it failed, it will carry failed reason</returns>
        PointPoco GetPoint(double antennaHeight, ReferenceStation referenceStation, bool isGrid = false, ICrs crs = null,
            SinglePointOffset singlePointOffset = null,
            Action<PointPoco, ICrs, SinglePointOffset> trans = null);

        /// <summary>
        /// Get a point
        /// </summary>
        /// <param name="antennaHeight">The antenna height of rover device</param>
        /// <param name="referenceStation">Reference station</param>
        /// <param name="epochs">Measurement epoch</param>
        /// <param name="callback">Planned callback method</param>
        /// <param name="ct">Cancel task object</param>
        /// <param name="isGrid">The flag of grid point or not</param>
        /// <param name="crs">Coordinate system</param>
        /// <param name="singlePointOffset">Single point offset</param>
        /// <param name="trans">Custom transforming delegate</param>
        /// <param name="isControl">The flag of control point or not</param>
        void GetPoint(double antennaHeight, ReferenceStation referenceStation, int epochs,
            Action<PointPoco> callback, CancellationToken ct, bool isGrid = false, ICrs crs = null,
            SinglePointOffset singlePointOffset = null,
            Action<PointPoco, ICrs, SinglePointOffset> trans = null, bool isControl = true);

        /// <summary>
        /// The two GetPoint calls with the antenna's real height (mark to phase centre) as well.
        /// Readings already carry the height correction of the positioning service's height
        /// filter, so the real height is not applied a second time.
        /// </summary>
        PointPoco GetPoint(double antennaHeight, double antennaRealHeight, ReferenceStation referenceStation, bool isGrid = false, ICrs crs = null,
            SinglePointOffset singlePointOffset = null,
            Action<PointPoco, ICrs, SinglePointOffset> trans = null);

        void GetPoint(double antennaHeight, double antennaRealHeight, ReferenceStation referenceStation, int epochs,
            Action<PointPoco> callback, CancellationToken ct, bool isGrid = false, ICrs crs = null,
            SinglePointOffset singlePointOffset = null,
            Action<PointPoco, ICrs, SinglePointOffset> trans = null, bool isControl = true);

        /// <summary>
        /// To get the traverse setting value
        /// </summary>
        /// <returns>A model object contain setting values into it</returns>
        TraverseSettings GetTraverseSettings();

        /// <summary>
        /// To set the traverse setting value
        /// </summary>
        /// <param name="settings">A model object contain setting values to be set into function</param>
        /// <returns>The value of result success or not</returns>
        bool SetTraverseSettings(TraverseSettings settings);

        /// <summary>
        /// To get the measure rounds setting value
        /// </summary>
        /// <returns>A model object contain setting values into it</returns>
        MeasureRoundsSettings GetMeasureRoundsSettings();

        /// <summary>
        /// To set the measure rounds setting value
        /// </summary>
        /// <param name="settings">A model object contain setting values to be set into function</param>
        /// <returns>The value of result success or not</returns>
        bool SetMeasureRoundsSettings(MeasureRoundsSettings settings);

        /// <summary>
        /// To get the optical survey setting value
        /// </summary>
        /// <returns>A model object contain setting values into it</returns>
        OpticalSurveySettings GetOpticalSurveySettings();

        /// <summary>
        /// To set the optical survey setting value
        /// </summary>
        /// <param name="settings">A model object contain setting values to be set into function</param>
        /// <returns>The value of result success or not</returns>
        bool SetOpticalSurveySettings(OpticalSurveySettings settings);
    }
}
