/*
 * Declares control of a total station. It covers settings for ppm, calibration, lights, focus and
 * horizontal angle, motion through turn-to, joystick, face change, search and tracking, and
 * measurement returning PointPoco. Most operations come as a pair: a Task-returning async form and
 * a synchronous one. Parameters and states are typed object, so a caller builds a valid argument
 * with the matching Create method, choosing a type from a ListSupported enumeration. Progress is
 * read from the state properties and the Action<object> events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Services.Pcl.Poco;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    public interface ITotalStationService : IService
    {
        /// <summary>
        /// Each event hands subscribers a bare object, which they cast to the instrument's own
        /// type.
        /// </summary>
        event Action<object> OnTargetChanged;

        event Action<object> OnIdleAnglesChanged;

        event Action<object> OnStreamingStateChanged;

        event Action<object> OnTileChanged;

        event Action<object> OnTileStateChanged;

        event Action<object> OnNewTrackingObservations;

        #region ppm

        /// <summary>
        /// Provides the carrier wavelength and refractive index that
        /// IOpticalAlgorithmService.CalcPpm needs, together with the pressure and temperature read
        /// below.
        /// </summary>
        void GetPpmCorrectionParameter(out double carrierWaveLength, out double refractiveIndex);

        Task<double> GetPressureAsync();

        double GetPressure();

        Task<double> GetTemperatureAsync();

        double GetTemperature();

        #endregion ppm

        #region calibration

        /// <summary>
        /// calibrationType comes from ListSupportedCalibrationType. parameterTypeList may be left
        /// null, or else drawn from ListCalibrationSupportedParameterTypes for that type.
        /// </summary>
        Task<ReturnCode> RunCalibration(object calibrationType, IEnumerable<object> parameterTypeList = null);

        IEnumerable<object> ListSupportedCalibrationType();

        IEnumerable<object> ListCalibrationSteps(object calibrationType);

        IEnumerable<object> ListCalibrationSupportedParameterTypes(object calibrationType);

        #endregion calibration

        #region idle angle

        /// <summary>
        /// Streaming is started and stopped by the pairs below, while GetIdleAngleAsync and
        /// StartGetIdleAngle fetch a single value.
        /// </summary>
        object IdleAnglesStreamingState { get; }

        Task<ReturnCode> StartStreamingIdleAngleAsync();

        Task<ReturnCode> StopStreamingIdleAngleAsync();

        ReturnCode StartStreamingIdleAngle();

        ReturnCode StopStreamingIdleAngle();

        Task<object> GetIdleAngleAsync();

        object StartGetIdleAngle();

        #endregion idle angle

        #region tilt

        /// <summary>
        /// Tilt follows the same streaming pattern as idle angles. The compensator switches sit
        /// alongside, and IsCompensatorEnabled reports their setting.
        /// </summary>
        object TiltStreamingState { get; }

        Task<ReturnCode> StartStreamingTiltAsync();

        Task<ReturnCode> StopStreamingTiltAsync();

        ReturnCode StartStreamingTilt();

        ReturnCode StopStreamingTilt();

        Task<object> GetTiltAsync();

        object StartGetTilt();

        Task<ReturnCode> EnableCompensatorAsync();

        void EnableCompensator();

        Task<ReturnCode> DisableCompensatorAsync();

        void DisableCompensator();

        bool IsCompensatorEnabled { get; }

        #endregion tilt

        #region light

        Task<object> GetTrackLightStateAsync();

        object GetTrackLightState();

        Task<ReturnCode> SetTrackLightStateAsync(object state);

        void setTrackLightState(object state);

        /// <summary>
        /// The async reader is named GetGetReticleBrightnessAsync and the sync one
        /// GetReticleBrightness; the level is an int.
        /// </summary>
        Task<int> GetGetReticleBrightnessAsync();

        int GetReticleBrightness();

        Task<ReturnCode> SetReticleBrightnessAsync(int level);

        void SetReticleBrightness(int level);

        #endregion light

        #region focus

        /// <summary>
        /// Focus is set from a slope distance; the async form is named SetSetFocusDistanceAsync.
        /// </summary>
        Task<ReturnCode> SetSetFocusDistanceAsync(double slopeDistance);

        void SetFocusDistance(double slopeDistance);

        #endregion focus

        #region turn to

        /// <summary>
        /// Turn-to takes either a settings object or a parameter from CreateTurnToParameter, whose
        /// type comes from ListSupportedTurnToParameterTypes. The features on offer depend on that
        /// parameter type.
        /// </summary>
        Task<ReturnCode> TurnToBySettingsAsync(object turnToSettings);

        Task<ReturnCode> TurnToByParameterAsync(object parameter);

        Task<ReturnCode> CancelTurnToAsync();

        void TurnToBySettings(object turnToSettings);

        void TurnToByParameter(object parameter);

        void CancelTurnTo();

        object CreateTurnToParameter(object turnToParameterType);

        object CreateTurnToFeature(object turnToFeatureType);

        IEnumerable<object> ListSupportedTurnToParameterTypes();

        IEnumerable<object> ListSupportedTurnToFeatureTypes(object turnToParameterType);

        object TurnToState { get; }

        #endregion turn to

        #region face

        Task<object> GetFaceAsync();

        /// <summary>
        /// ChangeFaceAsync takes no argument, while ChangeFace takes a parameter.
        /// </summary>
        Task<ReturnCode> ChangeFaceAsync();

        object GetFace();

        void ChangeFace(object parameter);

        IEnumerable<object> ListSupportedInstrumentFaces();

        #endregion face

        #region turn

        // Joystick
        Task<ReturnCode> StartJoystickAsync(object turn);

        Task<ReturnCode> StopJoystickAsync();

        void StartJoystick(object turn);

        void StopJoystick();

        /// <summary>
        /// Builds the turn object the joystick start members take, from a type listed by
        /// ListSupportedTurnTypes; TurningState reports the motion.
        /// </summary>
        object CreateTurn(object turnType);

        IEnumerable<object> ListSupportedTurnTypes();

        object TurningState { get; }

        #endregion turn

        #region target

        // type
        Task<object> GetTargetAsync();

        Task<ReturnCode> SetTargetAsync(object target);

        object GetTarget();

        void SetTarget(object target);

        /// <summary>
        /// Builds a target object from a type in ListSupportedTargetTypes for the set members.
        /// Aiming parameters and multi-target searches below follow the same Create and
        /// ListSupported pattern.
        /// </summary>
        object CreateTarget(object targetType);

        IEnumerable<object> ListSupportedTargetTypes();

        // parameter
        Task<object> GetTargetAimingParameterAsync(object parameter);

        Task<ReturnCode> SetTargetAimingParameterAsync(object parameter);

        object GetTargetAimingParameter(object parameter);

        void SetTargetAimingParameter(object parameter);

        object CreateTargetAimingParameter(object parameterType);

        IEnumerable<object> ListTargeAimingSupportedParameterTypes();

        // search multi targets
        Task<ReturnCode> SearchMultiTargetAsync(object parameter);

        Task<ReturnCode> CancelSearchMultiTargetAsync();

        void SearchMultiTarget(object parameter);

        void CancelSearchMultiTarget();

        object CreateMultiTargetParameter(object parameterType);

        IEnumerable<object> ListMultiTargetSupportedParameterTypes();

        object SearchStateMultiTarget { get; }

        #endregion target

        #region search

        // search
        Task<ReturnCode> SearchAsync(object parameter);

        Task<ReturnCode> CancelSearchAsync();

        void Search(object parameter);

        void CancelSearch();

        /// <summary>
        /// Search uses the same pattern, with SearchState reporting progress and the cancel members
        /// stopping it.
        /// </summary>
        object CreateSearchParameter(object parameterType);

        IEnumerable<object> ListSearchSupportedParameterTypes();

        object SearchState { get; }

        #endregion search

        #region Measurement

        /// <summary>
        /// Measurement is the only operation with a typed argument and result: an
        /// OpticalMeasureParam goes in and a PointPoco comes out.
        /// </summary>
        Task<PointPoco> MeasureAsync(OpticalMeasureParam measureParam);

        Task<ReturnCode> CancelMeasureAsync();

        PointPoco Measure(OpticalMeasureParam measureParam);

        void CancelMeasure();

        object CreateMeasurementParameter(object measurementParameterType);

        IEnumerable<object> ListSupportedMeasurementTypes();

        IEnumerable<object> ListSupportedMeasurementParameterTypes(object measurementType);

        object MeasurementState { get; }

        #endregion Measurement

        #region tracking

        /// <summary>
        /// mode defaults to null, so tracking may start without choosing one of
        /// ListSupportedTrackingModes.
        /// </summary>
        Task<ReturnCode> StartTrackingAsync(object mode = null);

        Task<ReturnCode> StopTrackingAsync();

        void StartTracking(object mode = null);

        void StopTracking();

        IEnumerable<object> ListSupportedTrackingModes();

        object TrackingState { get; }

        #endregion tracking

        #region

        /// <summary>
        /// The horizontal angle can be set, and its offset both read and written, in async and sync
        /// forms.
        /// </summary>
        Task<ReturnCode> SetHorizontalAngleAsync(double angle);

        void SetHorizontalAngle(double angle);

        Task<double> GetHorizontalAngleOffsetAsync();

        Task<ReturnCode> SetHorizontalAngleOffsetAsync(double angleOffset);

        double GetHorizontalAngleOffset();

        void SetHorizontalAngleOffset(double angleOffset);

        Task<object> GetInstrumentErrorAsync();

        #endregion

        object GetInstrumentError();

        /// <summary>
        /// Lets callers check readiness before issuing the commands above.
        /// </summary>
        bool IsReady { get; }
    }
}
