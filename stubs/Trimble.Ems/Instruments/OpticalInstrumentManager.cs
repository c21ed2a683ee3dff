// Stand-in of a total station (the simulated total station SIMTS-0002) behind the vendor SDK's optical
// manager. It stands at the set-up position of the device settings and measures towards the simulated
// target there: horizontal angle (degrees, clockwise; the circle reads StationOrientation when pointing north,
// shifted by SetHorizontalAngle/Offset), vertical angle (degrees from the zenith) and slope distance (metres),
// on its current face: the one the settings turn the telescope to by hand (stationFace), or the other after
// ChangeFace. The motorised and tracking functions of other models are not in this one.
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Bsi.Simulation;
using Trimble.Ems.Definition;
using Trimble.Ssi.Interfaces.TotalStation.Targets;

namespace Trimble.Ems.Lsi
{
    [Export(typeof(IOpticalInstrumentManager))]
    [Shared]
    public class OpticalInstrumentManager : SimulatedInstrumentManager, IOpticalInstrumentManager
    {
        // A prism (corner cube), a direct-reflex target and the green laser: the kinds the app's target screen tells apart.
        private static readonly TargetType[] SupportedTargets = { TargetType.CornerCubeRound62_5mm, TargetType.Mini360HorizontalMountedTripodMode, TargetType.GreenHighPowerLaser };

        private bool faceChanged;
        private double horizontalAngleOffset;
        private ITarget target = new Target(TargetType.CornerCubeRound62_5mm);
        private bool compensatorEnabled = true;
        private int reticleBrightness = 3;

        #region IInstrumentManager

        public InstrumentCapability InstrumentCapabilities
        {
            get { return new InstrumentCapability { SupportedDisconnectModes = new List<string> { DisconnectMode.Normal.ToString() } }; }
        }

        public InstrumentProperty InstrumentProperties
        {
            get
            {
                if (!IsReady)
                {
                    return null;
                }
                return new InstrumentProperty
                {
                    Name = Simulator.TotalStationName,
                    Model = "SIMTS",
                    SerialNumber = Simulator.TotalStationSerialNumber,
                    FirmwareVersion = "1.00",
                };
            }
        }

        public Task<ReturnCode> Connect(InstrumentConnectionType connectionType, string address)
        {
            if (!Simulator.BluetoothOn || !string.Equals(address, Simulator.TotalStationAddress, StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(ReturnCode.NotFound);
            }
            SetStatus(InstrumentStatus.Connected);
            SetStatus(InstrumentStatus.Ready, InstrumentStatus.InstrumentInfoReady);
            RaisePowerStatusChanged();
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> Disconnect(string mode)
        {
            SetStatus(InstrumentStatus.Disconnected, InstrumentStatus.InstrumentUnLink);
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> CancelConnect()
        {
            return Task.FromResult(ReturnCode.Success);
        }
        #endregion

        #region Measurement
        public event Action<object> OnIdleAnglesChanged;
        public event Action<object> OnNewTrackingObservations;
        public event Action<object> OnStreamingStateChanged;
        public event Action<object> OnTargetChanged;
        public event Action<object> OnTileChanged;
        public event Action<object> OnTileStateChanged;

        public Task<IOpticalPositionReading> MeasureAsync(OpticalMeasureParam measureParam)
        {
            return Task.FromResult(Measure(measureParam));
        }

        /// <summary>Observes the target from the station on the current face; AngleOnly leaves the distance out.</summary>
        public IOpticalPositionReading Measure(OpticalMeasureParam measureParam)
        {
            if (!IsReady)
            {
                return null;
            }
            var settings = Simulator.Settings;
            double deltaEast = settings.TargetEast - settings.StationEast;
            double deltaNorth = settings.TargetNorth - settings.StationNorth;
            double deltaHeight = settings.TargetElevation - (settings.StationElevation + settings.StationInstrumentHeight);
            double horizontalDistance = Math.Sqrt(deltaEast * deltaEast + deltaNorth * deltaNorth);
            double azimuth = Math.Atan2(deltaEast, deltaNorth) * 180 / Math.PI;
            double horizontalAngle = azimuth + settings.StationOrientation + horizontalAngleOffset;
            double verticalAngle = Math.Atan2(horizontalDistance, deltaHeight) * 180 / Math.PI;
            var face = CurrentFace(settings);
            if (face == FaceType.Face2)
            {
                horizontalAngle += 180;
                verticalAngle = 360 - verticalAngle;
            }
            bool angleOnly = measureParam != null && measureParam.MeasurementType == MeasurementType.AngleOnly;
            return new OpticalPositionReading
            {
                TimeStamp = new DateTimeOffset(Simulator.Clock()),
                HorizontalAngle = Normalize(horizontalAngle),
                VerticalAngle = verticalAngle,
                SlopeDistance = angleOnly ? double.NaN : Math.Sqrt(horizontalDistance * horizontalDistance + deltaHeight * deltaHeight),
                HorizontalAnglePrecision = 0.0005,
                VerticalAnglePrecision = 0.0005,
                SlopeDistancePrecision = angleOnly ? double.NaN : 0.002,
                Face = face,
            };
        }

        public Task<ReturnCode> CancelMeasureAsync()
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void CancelMeasure()
        {
        }

        public object CreateMeasurementParameter(object measurementParameterType)
        {
            return null;
        }

        public IEnumerable<object> ListSupportedMeasurementTypes()
        {
            return new List<object> { MeasurementType.Normal, MeasurementType.Auto };
        }

        public IEnumerable<object> ListSupportedMeasurementParameterTypes(object measurementType)
        {
            return new List<object>();
        }

        public object MeasurementState
        {
            get { return null; }
        }

        /// <summary>Standard atmosphere: the instrument's distances need no further correction.</summary>
        public void GetPpmCorrectionParameter(out double carrierWaveLength, out double refractiveIndex)
        {
            carrierWaveLength = 0.658;
            refractiveIndex = 1.000286;
        }

        public Task<double> GetPressureAsync()
        {
            return Task.FromResult(GetPressure());
        }

        public double GetPressure()
        {
            return 1013.25;
        }

        public Task<double> GetTemperatureAsync()
        {
            return Task.FromResult(GetTemperature());
        }

        public double GetTemperature()
        {
            return 20.0;
        }
        #endregion

        #region Calibration, streaming, compensator, lights
        public Task<ReturnCode> RunCalibration(object calibrationType, IEnumerable<object> parameterTypeList)
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public IEnumerable<object> ListSupportedCalibrationType()
        {
            return new List<object>();
        }

        public IEnumerable<object> ListCalibrationSteps(object calibrationType)
        {
            return new List<object>();
        }

        public IEnumerable<object> ListCalibrationSupportedParameterTypes(object calibrationType)
        {
            return new List<object>();
        }

        public Task<ReturnCode> StartStreamingIdleAngleAsync()
        {
            return Task.FromResult(StartStreamingIdleAngle());
        }

        public Task<ReturnCode> StopStreamingIdleAngleAsync()
        {
            return Task.FromResult(StopStreamingIdleAngle());
        }

        public ReturnCode StartStreamingIdleAngle()
        {
            return ReturnCode.Success;
        }

        public ReturnCode StopStreamingIdleAngle()
        {
            return ReturnCode.Success;
        }

        public Task<object> GetIdleAngleAsync()
        {
            return Task.FromResult<object>(Measure(new OpticalMeasureParam { MeasurementType = MeasurementType.AngleOnly }));
        }

        public Task<ReturnCode> StartStreamingTiltAsync()
        {
            return Task.FromResult(StartStreamingTilt());
        }

        public Task<ReturnCode> StopStreamingTiltAsync()
        {
            return Task.FromResult(StopStreamingTilt());
        }

        public ReturnCode StartStreamingTilt()
        {
            return ReturnCode.Success;
        }

        public ReturnCode StopStreamingTilt()
        {
            return ReturnCode.Success;
        }

        public Task<object> GetTiltAsync()
        {
            return Task.FromResult(StartGetTilt());
        }

        /// <summary>The simulated instrument stands level.</summary>
        public object StartGetTilt()
        {
            return new double[] { 0.0, 0.0 };
        }

        public Task<ReturnCode> EnableCompensatorAsync()
        {
            EnableCompensator();
            return Task.FromResult(ReturnCode.Success);
        }

        public void EnableCompensator()
        {
            compensatorEnabled = true;
        }

        public Task<ReturnCode> DisableCompensatorAsync()
        {
            DisableCompensator();
            return Task.FromResult(ReturnCode.Success);
        }

        public void DisableCompensator()
        {
            compensatorEnabled = false;
        }

        public bool IsCompensatorEnabled
        {
            get { return compensatorEnabled; }
        }

        public Task<object> GetTrackLightStateAsync()
        {
            return Task.FromResult(GetTrackLightState());
        }

        public object GetTrackLightState()
        {
            return null;
        }

        public Task<ReturnCode> SetTrackLightStateAsync(object state)
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void setTrackLightState(object state)
        {
        }

        public Task<int> GetGetReticleBrightnessAsync()
        {
            return Task.FromResult(reticleBrightness);
        }

        public int GetReticleBrightness()
        {
            return reticleBrightness;
        }

        public Task<ReturnCode> SetReticleBrightnessAsync(int level)
        {
            SetReticleBrightness(level);
            return Task.FromResult(ReturnCode.Success);
        }

        public void SetReticleBrightness(int level)
        {
            reticleBrightness = level;
        }

        public Task<ReturnCode> SetSetFocusDistanceAsync(double slopeDistance)
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void SetFocusDistance(double slopeDistance)
        {
        }
        #endregion

        #region Turning, face, joystick: the simulated instrument always points at the target
        public Task<ReturnCode> TurnToBySettingsAsync(object turnToSettings)
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> TurnToByParameterAsync(object parameter)
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> CancelTurnToAsync()
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void TurnToBySettings(object turnToSettings)
        {
        }

        public void TurnToByParameter(object parameter)
        {
        }

        public void CancelTurnTo()
        {
        }

        public object CreateTurnToParameter(object turnToParameterType)
        {
            return null;
        }

        public object CreateTurnToFeature(object turnToFeatureType)
        {
            return null;
        }

        public IEnumerable<object> ListSupportedTurnToParameterTypes()
        {
            return new List<object>();
        }

        public IEnumerable<object> ListSupportedTurnToFeatureTypes(object turnToParameterType)
        {
            return new List<object>();
        }

        public object TurnToState
        {
            get { return null; }
        }

        public Task<object> GetFaceAsync()
        {
            return Task.FromResult(GetFace());
        }

        public Task<ReturnCode> ChangeFaceAsync()
        {
            ChangeFace(null);
            return Task.FromResult(ReturnCode.Success);
        }

        /// <summary>The face the telescope is on now.</summary>
        public object GetFace()
        {
            return CurrentFace(Simulator.Settings);
        }

        /// <summary>Turns the telescope to the other face.</summary>
        public void ChangeFace(object parameter)
        {
            faceChanged = !faceChanged;
        }

        /// <summary>The face the settings turn the telescope to, or the other one after ChangeFace.</summary>
        private FaceType CurrentFace(SimulatorSettings settings)
        {
            var face = settings.StationFace == 2 ? FaceType.Face2 : FaceType.Face1;
            if (faceChanged)
            {
                face = face == FaceType.Face1 ? FaceType.Face2 : FaceType.Face1;
            }
            return face;
        }

        public IEnumerable<object> ListSupportedInstrumentFaces()
        {
            return new List<object> { FaceType.Face1, FaceType.Face2 };
        }

        public Task<ReturnCode> StartJoystickAsync(object turn)
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> StopJoystickAsync()
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void StartJoystick(object turn)
        {
        }

        public void StopJoystick()
        {
        }

        public object CreateTurn(object turnType)
        {
            return null;
        }

        public IEnumerable<object> ListSupportedTurnTypes()
        {
            return new List<object>();
        }

        public object TurningState
        {
            get { return null; }
        }
        #endregion

        #region Target
        public Task<object> GetTargetAsync()
        {
            return Task.FromResult(GetTarget());
        }

        public Task<ReturnCode> SetTargetAsync(object target)
        {
            if (Simulator.Settings.TargetRefused)
            {
                return Task.FromResult(ReturnCode.ParamError);
            }
            SetTarget(target);
            return Task.FromResult(target is ITarget ? ReturnCode.Success : ReturnCode.ParamError);
        }

        public object GetTarget()
        {
            return target;
        }

        public void SetTarget(object target)
        {
            var newTarget = target as ITarget;
            if (newTarget == null)
            {
                return;
            }
            this.target = newTarget;
            OnTargetChanged?.Invoke(new TargetChangedEventArgs(newTarget));
        }

        public object CreateTarget(object targetType)
        {
            return new Target(targetType is TargetType ? (TargetType)targetType : TargetType.Prism);
        }

        public IEnumerable<object> ListSupportedTargetTypes()
        {
            return SupportedTargets.Cast<object>().ToList();
        }

        public Task<object> GetTargetAimingParameterAsync(object parameter)
        {
            return Task.FromResult(GetTargetAimingParameter(parameter));
        }

        public Task<ReturnCode> SetTargetAimingParameterAsync(object parameter)
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public object GetTargetAimingParameter(object parameter)
        {
            return null;
        }

        public void SetTargetAimingParameter(object parameter)
        {
        }

        public object CreateTargetAimingParameter(object parameterType)
        {
            return null;
        }

        public IEnumerable<object> ListTargeAimingSupportedParameterTypes()
        {
            return new List<object>();
        }
        #endregion

        #region Search and tracking: not in the simulated model
        public Task<ReturnCode> SearchMultiTargetAsync(object parameter)
        {
            return Task.FromResult(ReturnCode.NotFound);
        }

        public Task<ReturnCode> CancelSearchMultiTargetAsync()
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void SearchMultiTarget(object parameter)
        {
        }

        public void CancelSearchMultiTarget()
        {
        }

        public object CreateMultiTargetParameter(object parameterType)
        {
            return null;
        }

        public IEnumerable<object> ListMultiTargetSupportedParameterTypes()
        {
            return new List<object>();
        }

        public object SearchStateMultiTarget
        {
            get { return null; }
        }

        public Task<ReturnCode> SearchAsync(object parameter)
        {
            return Task.FromResult(ReturnCode.NotFound);
        }

        public Task<ReturnCode> CancelSearchAsync()
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void Search(object parameter)
        {
        }

        public void CancelSearch()
        {
        }

        public object CreateSearchParameter(object parameterType)
        {
            return null;
        }

        public IEnumerable<object> ListSearchSupportedParameterTypes()
        {
            return new List<object>();
        }

        public object SearchState
        {
            get { return null; }
        }

        public Task<ReturnCode> StartTrackingAsync(object mode)
        {
            return Task.FromResult(ReturnCode.NotFound);
        }

        public Task<ReturnCode> StopTrackingAsync()
        {
            return Task.FromResult(ReturnCode.Success);
        }

        public void StartTracking(object mode)
        {
        }

        public void StopTracking()
        {
        }

        public IEnumerable<object> ListSupportedTrackingModes()
        {
            return new List<object>();
        }

        public object TrackingState
        {
            get { return null; }
        }
        #endregion

        #region Orientation and errors
        public Task<ReturnCode> SetHorizontalAngleAsync(double angle)
        {
            SetHorizontalAngle(angle);
            return Task.FromResult(ReturnCode.Success);
        }

        /// <summary>Makes the horizontal circle read angle towards the target as it is now.</summary>
        public void SetHorizontalAngle(double angle)
        {
            var reading = Measure(new OpticalMeasureParam { MeasurementType = MeasurementType.AngleOnly });
            if (reading != null)
            {
                horizontalAngleOffset = Normalize(horizontalAngleOffset + angle - reading.HorizontalAngle);
            }
        }

        public Task<double> GetHorizontalAngleOffsetAsync()
        {
            return Task.FromResult(GetHorizontalAngleOffset());
        }

        public Task<ReturnCode> SetHorizontalAngleOffsetAsync(double angleOffset)
        {
            SetHorizontalAngleOffset(angleOffset);
            return Task.FromResult(ReturnCode.Success);
        }

        public double GetHorizontalAngleOffset()
        {
            return horizontalAngleOffset;
        }

        public void SetHorizontalAngleOffset(double angleOffset)
        {
            horizontalAngleOffset = angleOffset;
        }

        public Task<object> GetInstrumentErrorAsync()
        {
            return Task.FromResult(GetInstrumentError());
        }

        public object GetInstrumentError()
        {
            return null;
        }
        #endregion

        private static double Normalize(double angle)
        {
            angle %= 360;
            return angle < 0 ? angle + 360 : angle;
        }
    }

    /// <summary>One observation of the simulated total station.</summary>
    public class OpticalPositionReading : IOpticalPositionReading
    {
        public DateTimeOffset TimeStamp { get; set; }
        public double HorizontalAngle { get; set; }
        public double VerticalAngle { get; set; }
        public double SlopeDistance { get; set; }
        public double HorizontalAnglePrecision { get; set; }
        public double VerticalAnglePrecision { get; set; }
        public double SlopeDistancePrecision { get; set; }
        public FaceType Face { get; set; }
    }
}
