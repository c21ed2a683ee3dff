/*
 * Wraps an optical instrument manager as a composable total-station service that other parts of
 * the program can call and subscribe to. Almost every public member first checks IsReady, which
 * asks the manager on each call. If the manager is not ready, the member returns a fixed fallback
 * value and does not touch the instrument; otherwise it passes the call straight to the manager.
 * Six manager events are subscribed in the constructor, raised again from this service's own
 * events, and unsubscribed when managed resources are released. Measurements are the only results
 * this class reshapes: instrument readings are copied into a PointPoco.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using static Trimble.Ems.Cross.Log;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Exported to System.Composition as the ITotalStationService implementation. Because of
    /// [Shared], one container hands the same instance to every importer, so all of them share one
    /// set of event subscriptions on the manager.
    /// </summary>
    [Export(typeof(ITotalStationService))]
    [Shared]
    public class TotalStationService : ServiceBase, ITotalStationService
    {
        /// <summary>
        /// Holds the single instrument that every guarded member and every forwarded event goes
        /// through. It is set once in the constructor and never replaced, so subscribing and
        /// unsubscribing act on the same object.
        /// </summary>
        private IOpticalInstrumentManager instrumentManager;
        private IConfigureManager configManager;

        /// <summary>
        /// The container supplies both managers. The fields must be assigned before InitEvent runs,
        /// because InitEvent dereferences instrumentManager. Passing a null manager makes
        /// construction throw at the first subscription.
        /// </summary>
        [ImportingConstructor]
        public TotalStationService(IOpticalInstrumentManager instrumentManager, IConfigureManager configManager)
        {
            this.instrumentManager = instrumentManager;
            this.configManager = configManager;
            InitFields();
            InitEvent();
        }

        /// <summary>
        /// Removes the six handlers so the manager's event delegates no longer keep this service
        /// alive or call into it after release. Any exception is logged and swallowed, so release
        /// itself never throws from here.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            try
            {
                // Skips unsubscribing when no manager was stored, because removing a handler from
                // null would throw.
                if (instrumentManager != null)
                {
                    instrumentManager.OnIdleAnglesChanged -= InstrumentManager_OnIdleAnglesChanged;
                    instrumentManager.OnNewTrackingObservations -= InstrumentManager_OnNewTrackingObservations;
                    instrumentManager.OnStreamingStateChanged -= InstrumentManager_OnStreamingStateChanged;
                    instrumentManager.OnTargetChanged -= InstrumentManager_OnTargetChanged;
                    instrumentManager.OnTileChanged -= InstrumentManager_OnTileChanged;
                    instrumentManager.OnTileStateChanged -= InstrumentManager_OnTileStateChanged;
                }
            }
            catch (Exception err)
            {
                // Writes the full exception text, stack trace included, through the logger from
                // the statically imported Log helper, then carries on.
                this.Logger().Error(err.ToString());
            }
        }

        private void InitFields()
        {
        }

        /// <summary>
        /// Subscribes the same six method groups that ReleaseManagedResources removes. A newly
        /// forwarded event has to be added in both places, or its handler will outlive the service.
        /// </summary>
        private void InitEvent()
        {
            instrumentManager.OnIdleAnglesChanged += InstrumentManager_OnIdleAnglesChanged;
            instrumentManager.OnNewTrackingObservations += InstrumentManager_OnNewTrackingObservations;
            instrumentManager.OnStreamingStateChanged += InstrumentManager_OnStreamingStateChanged;
            instrumentManager.OnTargetChanged += InstrumentManager_OnTargetChanged;
            instrumentManager.OnTileChanged += InstrumentManager_OnTileChanged;
            instrumentManager.OnTileStateChanged += InstrumentManager_OnTileStateChanged;
        }

        /// <summary>
        /// Each handler passes the manager's payload on unchanged and synchronously, on the thread
        /// that raised the manager event. The null-conditional invoke drops the notification when
        /// this service has no subscribers.
        /// </summary>
        private void InstrumentManager_OnTileStateChanged(object obj)
        {
            OnTileStateChanged?.Invoke(obj);
        }

        private void InstrumentManager_OnTileChanged(object obj)
        {
            OnTileChanged?.Invoke(obj);
        }

        private void InstrumentManager_OnTargetChanged(object obj)
        {
            OnTargetChanged?.Invoke(obj);
        }

        private void InstrumentManager_OnStreamingStateChanged(object obj)
        {
            OnStreamingStateChanged?.Invoke(obj);
        }

        private void InstrumentManager_OnNewTrackingObservations(object obj)
        {
            OnNewTrackingObservations?.Invoke(obj);
        }

        private void InstrumentManager_OnIdleAnglesChanged(object obj)
        {
            OnIdleAnglesChanged?.Invoke(obj);
        }

        /// <summary>
        /// C# requires out parameters to be assigned on every path, so the not-ready branch sets
        /// both to NaN before returning early. Callers should test the values with double.IsNaN,
        /// because NaN never compares equal to itself.
        /// </summary>
        public void GetPpmCorrectionParameter(out double carrierWaveLength, out double refractiveIndex)
        {
            if (!IsReady)
            {
                carrierWaveLength = double.NaN;
                refractiveIndex = double.NaN;
                return;
            }

            instrumentManager.GetPpmCorrectionParameter(out carrierWaveLength, out refractiveIndex);
        }

        /// <summary>
        /// When not ready, returns an already completed task holding NaN. Awaiting it finishes at
        /// once and never reaches the instrument.
        /// </summary>
        public Task<double> GetPressureAsync()
        {
            if (!IsReady)
            {
                return(Task.FromResult(double.NaN));
            }
            return instrumentManager.GetPressureAsync();
        }

        /// <summary>
        /// Synchronous twin of GetPressureAsync, with the same NaN fallback. The temperature pair
        /// below follows the same pattern.
        /// </summary>
        public double GetPressure()
        {
            if (!IsReady)
            {
                return (double.NaN);
            }
            return instrumentManager.GetPressure();
        }

        public Task<double> GetTemperatureAsync()
        {
            if (!IsReady)
            {
                return (Task.FromResult(double.NaN));
            }
            return instrumentManager.GetTemperatureAsync();
        }

        public double GetTemperature()
        {
            if (!IsReady)
            {
                return (double.NaN);
            }
            return instrumentManager.GetTemperature();
        }

        /// <summary>
        /// The optional parameterTypeList reaches the manager exactly as given, null included. When
        /// not ready, callers get MANAGER_NOT_READY as a completed task.
        /// </summary>
        public Task<ReturnCode> RunCalibration(object calibrationType, IEnumerable<object> parameterTypeList = null)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.RunCalibration(calibrationType, parameterTypeList);
        }

        /// <summary>
        /// The List* members return null, not an empty sequence, when not ready. A caller that
        /// enumerates the result directly will throw in that case.
        /// </summary>
        public IEnumerable<object> ListSupportedCalibrationType()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSupportedCalibrationType();
        }

        public IEnumerable<object> ListCalibrationSteps(object calibrationType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListCalibrationSteps(calibrationType);
        }

        public IEnumerable<object> ListCalibrationSupportedParameterTypes(object calibrationType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListCalibrationSupportedParameterTypes(calibrationType);
        }

        #region idle angle
        public object IdleAnglesStreamingState
        {
            get;
        }

        /// <summary>
        /// Each streaming start and stop checks readiness on its own. A stop issued while not ready
        /// returns MANAGER_NOT_READY without reaching the manager, so a stream started earlier is
        /// left as it was.
        /// </summary>
        public Task<ReturnCode> StartStreamingIdleAngleAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StartStreamingIdleAngleAsync();
        }

        public Task<ReturnCode> StopStreamingIdleAngleAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return  instrumentManager.StopStreamingIdleAngleAsync();
        }

        public ReturnCode StartStreamingIdleAngle()
        {
            if (!IsReady)
            {
                return (ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StartStreamingIdleAngle();
        }

        public ReturnCode StopStreamingIdleAngle()
        {
            if (!IsReady)
            {
                return (ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StopStreamingIdleAngle();
        }

        /// <summary>
        /// The (object)null cast is needed so that Task.FromResult infers Task&lt;object&gt;, the
        /// declared return type. A bare null literal gives the compiler no type to infer.
        /// </summary>
        public Task<object> GetIdleAngleAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetIdleAngleAsync();
        }

        public object StartGetIdleAngle()
        {
            if (!IsReady)
            {
                return(Task.FromResult(double.NaN));
            }
            return instrumentManager.GetIdleAngleAsync();
        }
        #endregion

        #region tilt
        public object TiltStreamingState
        {
            get;
        }

        /// <summary>
        /// The tilt streaming controls follow the same guarded start/stop pattern as the idle-angle
        /// ones. The async forms report MANAGER_NOT_READY, and the sync forms return it directly.
        /// </summary>
        public Task<ReturnCode> StartStreamingTiltAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StartStreamingTiltAsync();
        }

        public Task<ReturnCode> StopStreamingTiltAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StopStreamingTiltAsync();
        }

        public ReturnCode StartStreamingTilt()
        {
            if (!IsReady)
            {
                return (ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StartStreamingTilt();
        }

        public ReturnCode StopStreamingTilt()
        {
            if (!IsReady)
            {
                return (ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StopStreamingTilt();
        }

        public Task<object> GetTiltAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult(( object)null);
            }
            return instrumentManager.GetTiltAsync();
        }

        /// <summary>
        /// Returns null when not ready. Otherwise it returns whatever object the manager's
        /// StartGetTilt produces, without looking at it.
        /// </summary>
        public object StartGetTilt()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.StartGetTilt();
        }
        #endregion

        #region Compensator
        /// <summary>
        /// Only the async compensator calls report an outcome. The void forms below return silently
        /// when not ready, so their callers cannot tell a skipped request from a completed one.
        /// </summary>
        public Task<ReturnCode> EnableCompensatorAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.EnableCompensatorAsync();
        }

        public void EnableCompensator()
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.EnableCompensator();
        }

        public Task<ReturnCode> DisableCompensatorAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.DisableCompensatorAsync();
        }

        public void DisableCompensator()
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.DisableCompensator();
        }

        /// <summary>
        /// Reads the manager directly with no IsReady check, so the value comes from the manager
        /// even while other members are returning fallbacks.
        /// </summary>
        public bool IsCompensatorEnabled
        {
            get
            {
                return instrumentManager.IsCompensatorEnabled;
            }
        }
        #endregion

        #region Tracking
        /// <summary>
        /// Gives a completed task with null when not ready; otherwise returns the manager's own
        /// task.
        /// </summary>
        public Task<object> GetTrackLightStateAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetTrackLightStateAsync();
        }

        public object GetTrackLightState()
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetTrackLightState();
        }

        public Task<ReturnCode> SetTrackLightStateAsync(object state)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SetTrackLightStateAsync(state);
        }

        public void setTrackLightState(object state)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.setTrackLightState(state);
        }

        /// <summary>
        /// An int has no NaN, so int.MinValue is the not-ready marker for brightness. A real level
        /// can be told apart only by comparing against that value.
        /// </summary>
        public Task<int> GetGetReticleBrightnessAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult(int.MinValue);
            }
            return instrumentManager.GetGetReticleBrightnessAsync();
        }

        public int GetReticleBrightness()
        {
            if (!IsReady)
            {
                return (int.MinValue);
            }
            return instrumentManager.GetReticleBrightness();
        }

        /// <summary>
        /// The level goes to the manager without any range check here. Any validation is left to
        /// the manager.
        /// </summary>
        public Task<ReturnCode> SetReticleBrightnessAsync(int level)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SetReticleBrightnessAsync(level);
        }

        public void SetReticleBrightness(int level)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.SetReticleBrightness(level);
        }

        /// <summary>
        /// The slope distance is forwarded unchecked, just like the synchronous SetFocusDistance
        /// below.
        /// </summary>
        public Task<ReturnCode> SetSetFocusDistanceAsync(double slopeDistance)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SetSetFocusDistanceAsync(slopeDistance);
        }

        public void SetFocusDistance(double slopeDistance)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.SetFocusDistance(slopeDistance);
        }
        #endregion

        #region TurnTo
        /// <summary>
        /// Settings and parameter objects are opaque to this class and reach the manager untouched.
        /// When not ready, no turn is started and MANAGER_NOT_READY comes back.
        /// </summary>
        public Task<ReturnCode> TurnToBySettingsAsync(object turnToSettings)
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.TurnToBySettingsAsync(turnToSettings);
        }

        public Task<ReturnCode> TurnToByParameterAsync(object parameter)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.TurnToByParameterAsync(parameter);
        }

        /// <summary>
        /// Cancelling is guarded too. If readiness is lost while a turn is under way, this returns
        /// MANAGER_NOT_READY and sends no cancel to the manager.
        /// </summary>
        public Task<ReturnCode> CancelTurnToAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.CancelTurnToAsync();
        }

        /// <summary>
        /// The void TurnTo forms give no result and do nothing when not ready. Use the async forms
        /// when the outcome matters.
        /// </summary>
        public void TurnToBySettings(object turnToSettings)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.TurnToBySettings(turnToSettings);
        }

        public void TurnToByParameter(object parameter)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.TurnToByParameter(parameter);
        }

        public void CancelTurnTo()
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.CancelTurnTo();
        }

        /// <summary>
        /// The factory and listing members return null when not ready, so any object built from
        /// their result has to handle null.
        /// </summary>
        public object CreateTurnToParameter(object turnToParameterType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.CreateTurnToParameter(turnToParameterType);
        }

        public object CreateTurnToFeature(object turnToFeatureType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.CreateTurnToFeature(turnToFeatureType);
        }

        public IEnumerable<object> ListSupportedTurnToParameterTypes()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSupportedTurnToParameterTypes();
        }

        public IEnumerable<object> ListSupportedTurnToFeatureTypes(object turnToParameterType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSupportedTurnToFeatureTypes(turnToParameterType);
        }

        /// <summary>
        /// Unguarded pass-through: the manager's TurnToState is read even when IsReady is false.
        /// </summary>
        public object TurnToState
        {
            get
            {
                return instrumentManager.TurnToState;
            }
        }
        #endregion

        #region Face
        /// <summary>
        /// The face query gives a completed task with null when not ready.
        /// </summary>
        public Task<object> GetFaceAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetFaceAsync();
        }

        public Task<ReturnCode> ChangeFaceAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.ChangeFaceAsync();
        }

        public object GetFace()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.GetFace();
        }

        /// <summary>
        /// Unlike ChangeFaceAsync, which takes no argument, this synchronous form passes a
        /// parameter object to the manager.
        /// </summary>
        public void ChangeFace(object parameter)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.ChangeFace(parameter);
        }

        public IEnumerable<object> ListSupportedInstrumentFaces()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSupportedInstrumentFaces();
        }
        #endregion

        #region Joystick
        /// <summary>
        /// The turn object is forwarded as given. CreateTurn and ListSupportedTurnTypes below
        /// return null when not ready, so a null turn can reach this call if a caller does not
        /// check.
        /// </summary>
        public Task<ReturnCode> StartJoystickAsync(object turn)
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StartJoystickAsync(turn);
        }

        public Task<ReturnCode> StopJoystickAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StopJoystickAsync();
        }

        public void StartJoystick(object turn)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.StartJoystick(turn);
        }

        /// <summary>
        /// A stop request is skipped entirely when not ready, so joystick motion started earlier is
        /// not stopped through this path.
        /// </summary>
        public void StopJoystick()
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.StopJoystick();
        }

        public object CreateTurn(object turnType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.CreateTurn(turnType);
        }

        public IEnumerable<object> ListSupportedTurnTypes()
        {
            if (!IsReady)
            {
                return null;
            }
            return instrumentManager.ListSupportedTurnTypes();
        }

        /// <summary>
        /// Read directly from the manager with no readiness check, like the other state properties.
        /// </summary>
        public object TurningState
        {
            get
            {
                return instrumentManager.TurningState;
            }
        }
        #endregion

        #region Target
        /// <summary>
        /// When not ready, the target query gives a completed task with null. Otherwise it passes
        /// the manager's task on.
        /// </summary>
        public Task<object> GetTargetAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetTargetAsync();
        }

        public Task<ReturnCode> SetTargetAsync(object target)
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SetTargetAsync(target);
        }

        public object GetTarget()
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetTarget();
        }

        /// <summary>
        /// Silently does nothing when not ready; use SetTargetAsync to learn whether the change was
        /// attempted.
        /// </summary>
        public void SetTarget(object target)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.SetTarget(target);
        }

        public object CreateTarget(object targetType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.CreateTarget(targetType);
        }

        public IEnumerable<object> ListSupportedTargetTypes()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSupportedTargetTypes();
        }

        /// <summary>
        /// The aiming parameter object is passed through in both directions. This class never reads
        /// or changes it.
        /// </summary>
        public Task<object> GetTargetAimingParameterAsync(object parameter)
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetTargetAimingParameterAsync(parameter);
        }

        public Task<ReturnCode> SetTargetAimingParameterAsync(object parameter)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SetTargetAimingParameterAsync(parameter);
        }

        public object GetTargetAimingParameter(object parameter)
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetTargetAimingParameter(parameter);
        }

        public void SetTargetAimingParameter(object parameter)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.SetTargetAimingParameter(parameter);
        }

        /// <summary>
        /// Returns null when not ready; otherwise it returns the manager-built aiming parameter for
        /// the requested type.
        /// </summary>
        public object CreateTargetAimingParameter(object parameterType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.CreateTargetAimingParameter(parameterType);
        }

        public IEnumerable<object> ListTargeAimingSupportedParameterTypes()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListTargeAimingSupportedParameterTypes();
        }
        #endregion

        #region MultiTarget
        /// <summary>
        /// Multi-target search is started and cancelled through separate guarded calls. A cancel
        /// while not ready does not reach the manager.
        /// </summary>
        public Task<ReturnCode> SearchMultiTargetAsync(object parameter)
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SearchMultiTargetAsync(parameter);
        }

        public Task<ReturnCode> CancelSearchMultiTargetAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.CancelSearchMultiTargetAsync();
        }

        public void SearchMultiTarget(object parameter)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.SearchMultiTarget(parameter);
        }

        public void CancelSearchMultiTarget()
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.CancelSearchMultiTarget();
        }

        public object CreateMultiTargetParameter(object parameterType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.CreateMultiTargetParameter(parameterType);
        }

        public IEnumerable<object> ListMultiTargetSupportedParameterTypes()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListMultiTargetSupportedParameterTypes();
        }

        /// <summary>
        /// Unguarded read of the manager's multi-target search state.
        /// </summary>
        public object SearchStateMultiTarget
        {
            get
            {
                return instrumentManager.SearchStateMultiTarget;
            }
        }
        #endregion

        #region Search
        /// <summary>
        /// The single-target search mirrors the multi-target group. Async calls report
        /// MANAGER_NOT_READY, and void calls return silently.
        /// </summary>
        public Task<ReturnCode> SearchAsync(object parameter)
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SearchAsync(parameter);
        }

        public Task<ReturnCode> CancelSearchAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.CancelSearchAsync();
        }

        public void Search(object parameter)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.Search(parameter);
        }

        public void CancelSearch()
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.CancelSearch();
        }

        public object CreateSearchParameter(object parameterType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.CreateSearchParameter(parameterType);
        }

        public IEnumerable<object> ListSearchSupportedParameterTypes()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSearchSupportedParameterTypes();
        }

        /// <summary>
        /// Unguarded: the manager's SearchState is returned regardless of IsReady.
        /// </summary>
        public object SearchState
        {
            get
            {
                return instrumentManager.SearchState;
            }
        }
        #endregion

        #region Measurement
        /// <summary>
        /// Because the method is async, the early null return still reaches callers as a completed
        /// Task whose result is null. A manager failure surfaces as a faulted task when awaited.
        /// </summary>
        public async Task<PointPoco> MeasureAsync(OpticalMeasureParam measureParam)
        {
            if (!IsReady)
            {
                return null;
            }
            // The await is needed because the raw reading must be converted before returning,
            // unlike the pass-through members, which hand back the manager's task as is.
            var position = await instrumentManager.MeasureAsync(measureParam);
            return GetPositionPocoByOpticalPositionReading(position, measureParam);
        }

        /// <summary>
        /// Turns a raw optical reading into a PointPoco, or returns null when the manager produced
        /// no reading. measureParam is dereferenced only after a non-null reading, so a null
        /// reading with a null parameter still returns null without throwing.
        /// </summary>
        private PointPoco GetPositionPocoByOpticalPositionReading(IOpticalPositionReading position, OpticalMeasureParam measureParam)
        {
            if (position == null)
            {
                return null;
            }
            var ret = new PointPoco();
            // Angles, slope distance and their precisions are copied one-for-one with no unit
            // conversion. For example, a reading of HA 1.2, VA 1.5 and SD 30.0 gives a PointPoco
            // with the same three values.
            ret.HA = position.HorizontalAngle;
            ret.VA = position.VerticalAngle;
            ret.SD = position.SlopeDistance;
            ret.HAPrecision = position.HorizontalAnglePrecision;
            ret.VAPrecision = position.VerticalAnglePrecision;
            ret.SDPrecision = position.SlopeDistancePrecision;
            // The timestamp is the local clock at conversion time, not a time reported by the
            // instrument. ToLocalTime leaves a DateTime.Now value unchanged, because it is already
            // local.
            ret.UpdateTime = DateTime.Now.ToLocalTime();
            // An angle-only measurement has no distance-based position, so all six coordinate
            // fields are set to NaN. For any other measurement type, those fields are left as
            // PointPoco initializes them, because this method never sets them.
            if (measureParam.MeasurementType == MeasurementType.AngleOnly)
            {
                ret.North = double.NaN;
                ret.East = double.NaN;
                ret.Elevation = double.NaN;
                ret.Latitude = double.NaN;
                ret.Longitude = double.NaN;
                ret.Height = double.NaN;
            }
            return ret;
        }

        /// <summary>
        /// Cancelling a measurement is guarded like every other command. When not ready, it returns
        /// MANAGER_NOT_READY and never reaches the manager.
        /// </summary>
        public Task<ReturnCode> CancelMeasureAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.CancelMeasureAsync();
        }

        /// <summary>
        /// Synchronous twin of MeasureAsync. The same conversion is applied, including null for a
        /// missing reading and NaN coordinates for AngleOnly.
        /// </summary>
        public PointPoco Measure(OpticalMeasureParam measureParam)
        {
            if (!IsReady)
            {
                return (null);
            }
            return GetPositionPocoByOpticalPositionReading(instrumentManager.Measure(measureParam), measureParam);
        }

        public void CancelMeasure()
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.CancelMeasure();
        }

        /// <summary>
        /// Returns a manager-created object for the requested parameter type, or null when not
        /// ready.
        /// </summary>
        public object CreateMeasurementParameter(object measurementParameterType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.CreateMeasurementParameter(measurementParameterType);
        }

        public IEnumerable<object> ListSupportedMeasurementTypes()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSupportedMeasurementTypes();
        }

        public IEnumerable<object> ListSupportedMeasurementParameterTypes(object measurementType)
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSupportedMeasurementParameterTypes(measurementType);
        }

        /// <summary>
        /// Unguarded read of the manager's measurement state.
        /// </summary>
        public object MeasurementState
        {
            get
            {
                return instrumentManager.MeasurementState;
            }
        }

        #endregion

        #region Tracking
        /// <summary>
        /// The optional mode defaults to null and is forwarded as is, so the manager decides what a
        /// null mode means.
        /// </summary>
        public Task<ReturnCode> StartTrackingAsync(object mode = null)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StartTrackingAsync(mode);
        }

        public Task<ReturnCode> StopTrackingAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.StopTrackingAsync();
        }

        /// <summary>
        /// Silently skipped when not ready, as is StopTracking below. A tracking session started
        /// earlier can therefore stay active if readiness drops before the stop call.
        /// </summary>
        public void StartTracking(object mode = null)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.StartTracking(mode);
        }

        public void StopTracking()
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.StopTracking();
        }

        public IEnumerable<object> ListSupportedTrackingModes()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.ListSupportedTrackingModes();
        }

        /// <summary>
        /// Read directly from the manager with no IsReady check.
        /// </summary>
        public object TrackingState
        {
            get
            {
                return instrumentManager.TrackingState;
            }
        }
        #endregion

        #region Orientation 
        /// <summary>
        /// The angle value is forwarded unchanged. Unit and range handling are left to the manager.
        /// </summary>
        public Task<ReturnCode> SetHorizontalAngleAsync(double angle)
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SetHorizontalAngleAsync(angle);
        }

        public void SetHorizontalAngle(double angle)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.SetHorizontalAngle(angle);
        }

        /// <summary>
        /// NaN marks the not-ready case for the offset, just as it does for pressure and
        /// temperature.
        /// </summary>
        public Task<double> GetHorizontalAngleOffsetAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult(double.NaN);
            }
            return instrumentManager.GetHorizontalAngleOffsetAsync();
        }

        /// <summary>
        /// Sets the offset through the manager; when not ready, it returns MANAGER_NOT_READY and
        /// changes nothing.
        /// </summary>
        public Task<ReturnCode> SetHorizontalAngleOffsetAsync(double angleOffset)
        {
            if (!IsReady)
            {
                return Task.FromResult( ReturnCode.MANAGER_NOT_READY);
            }
            return instrumentManager.SetHorizontalAngleOffsetAsync(angleOffset);
        }

        public double GetHorizontalAngleOffset()
        {
            if (!IsReady)
            {
                return (double.NaN);
            }
            return instrumentManager.GetHorizontalAngleOffset();
        }

        public void SetHorizontalAngleOffset(double angleOffset)
        {
            if (!IsReady)
            {
                return;
            }
            instrumentManager.SetHorizontalAngleOffset(angleOffset);
        }
        #endregion

        #region Error
        /// <summary>
        /// The error query gives a completed task with null when not ready. A null result therefore
        /// does not by itself mean the instrument has no error.
        /// </summary>
        public Task<object > GetInstrumentErrorAsync()
        {
            if (!IsReady)
            {
                return Task.FromResult((object)null);
            }
            return instrumentManager.GetInstrumentErrorAsync();
        }

        public object  GetInstrumentError()
        {
            if (!IsReady)
            {
                return (null);
            }
            return instrumentManager.GetInstrumentError();
        }
        #endregion

        #region ITotalStationService
        /// <summary>
        /// These events are raised only by the private handlers above, each re-raising the matching
        /// manager event with the manager's payload. Subscribers added after release will hear
        /// nothing, because the manager-side handlers are gone by then.
        /// </summary>
        public event Action<object> OnTargetChanged;

        public event Action<object> OnIdleAnglesChanged;

        public event Action<object> OnStreamingStateChanged;

        public event Action<object> OnTileChanged;

        public event Action<object> OnTileStateChanged;

        public event Action<object> OnNewTrackingObservations;
        #endregion
        /// <summary>
        /// Evaluated on every call rather than cached, so readiness can change between a guard and
        /// the next call. The explicit cast throws InvalidCastException if the manager does not
        /// implement IInstrumentManager.
        /// </summary>
        public bool IsReady { get => ((IInstrumentManager)instrumentManager).IsReady; }
    }
}
