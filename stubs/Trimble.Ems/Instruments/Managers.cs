// Stand-in of the vendor SDK (instruments): the managers through which the services reach the GNSS receiver,
// the total station and the positions they give, and the readings they report.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Device;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross.Types;
using Trimble.Ems.Definition;

namespace Trimble.Ems.Definition
{
    /// <summary>What a total station measurement is asked to do.</summary>
    public class OpticalMeasureParam
    {
        public MeasurementType MeasurementType { get; set; }
    }
}

namespace Trimble.Ems.Lsi
{
    /// <summary>A GNSS position: latitude and longitude in degrees, heights and precisions in metres.</summary>
    public interface IGnssPositionReading : ISensorReading
    {
        double Latitude { get; }
        double Longitude { get; }
        double Height { get; }
        double North { get; }
        double East { get; }
        double Elevation { get; }
        double HPrecision { get; }
        double VPrecision { get; }
        double PDOP { get; }
        string SolutionType { get; }
        /// <summary>Milliseconds since the last correction; NaN without corrections.</summary>
        double AgeOfCorrection { get; }
        string RtxPositionType { get; }
        string ReferenceSystemReferenceFrame { get; }
        double ReferenceSystemEpoch { get; }
        IReadOnlyDictionary<string, int> SatellitesTracked { get; }
        IReadOnlyDictionary<string, int> SatellitesUsed { get; }
    }

    /// <summary>A total station observation: angles in degrees (vertical from the zenith), distance in metres.</summary>
    public interface IOpticalPositionReading : ISensorReading
    {
        double HorizontalAngle { get; }
        double VerticalAngle { get; }
        double SlopeDistance { get; }
        double HorizontalAnglePrecision { get; }
        double VerticalAnglePrecision { get; }
        double SlopeDistancePrecision { get; }
        FaceType Face { get; }
    }

    public enum MeasureCalcMethods
    {
        Average = 0,
    }

    /// <summary>
    /// When GetPositionAsync is done: Epochs readings that Filter accepts, taken from at most MaxEpochs readings.
    /// </summary>
    public class MeasureCriteria
    {
        public MeasureCriteria(int epochs, Func<IGnssPositionReading, bool> filter, double tolerance, int maxEpochs, MeasureCalcMethods calcMethod)
        {
            Epochs = epochs;
            Filter = filter;
            Tolerance = tolerance;
            MaxEpochs = maxEpochs;
            CalcMethod = calcMethod;
        }

        public int Epochs { get; private set; }
        public Func<IGnssPositionReading, bool> Filter { get; private set; }
        public double Tolerance { get; private set; }
        public int MaxEpochs { get; private set; }
        public MeasureCalcMethods CalcMethod { get; private set; }
    }

    public interface IInstrumentManager
    {
        event Action<InstrumentStatus> OnInstrumentStatusChanged;
        event Action<PowerStatus> OnPowerStatusChanged;
        InstrumentStatus InstrumentStatus { get; }
        PowerStatus PowerStatus { get; }
        bool IsReady { get; }
        InstrumentCapability InstrumentCapabilities { get; }
        InstrumentProperty InstrumentProperties { get; }
        IEnumerable<Subscription> GetSubscriptions();
        Task<ReturnCode> StartDriver(DriverCategory category);
        void StopDriver();
        Task<ReturnCode> Connect(InstrumentConnectionType connectionType, string address);
        Task<ReturnCode> Disconnect(string mode);
        Task<ReturnCode> CancelConnect();
    }

    public interface IGnssInstrumentManager : IInstrumentManager
    {
        event Action<IReadOnlyList<SatelliteDetails>> OnSatellitesUpdate;
        event Action<ReferenceStation> OnReferenceStationUpdate;
        /// <summary>
        /// The base's RTCM datum messages reached the rover with a datum other than the stored one: (2: the job's system is to be
        /// made again; the rtd file name in the geodata folder; true the first time; a callback that stores the datum in that file
        /// (true) or drops it).
        /// </summary>
        event Action<int, string, bool, Action<bool>> OnDatumRtcmUpdate;
        event Action<StaticLogInfo> OnLogInfoUpdate;
        event Action<RtxInitializationState> OnRtxInitializationStateChanged;
        event Action<GnssSurveyState> SurveyStateChanged;
        event Action<int> OnDownloadFileProgress;

        GnssInstrumentCapability GnssInstrumentCapabilities { get; }
        GnssSurveyState Surveystate { get; }
        double MinElevation { get; }
        List<SatelliteTrack> SatelliteTrackList { get; }
        List<string> MeasurementMethod { get; }
        string DownloadDirectory { get; }

        Task<IEnumerable<IBluetoothDeviceDesc>> ScanReceiverByBluetooth();

        Task<ReturnCode> StartRtk(string linkType, string correctionDataSourceType, string apn, string pin, string userNameGprs, string passwordGprs,
            int radioChannelId, int port, BaudRate rate, CharSize bits, Parity parity, StopBits stopBits,
            string ip, int tcpPort, string tcpUser, string tcpPassword, string broadcastFormat, string mountPoint, string deviceAddress,
            int baseIndex, double latitude, double longitude, double height, string name, string antennaType, double antennaHeight);
        Task<ReturnCode> StartRtx(string linkType, string correctionDataSourceType, string referenceFrame, string referenceFrameEpoch,
            string tectonicPlate, string stream, string apn, string pin, string user, string password);
        Task<ReturnCode> StopRTK();
        Task<IReadOnlyList<string>> GetMountPoints(string linkType, string ip, int port, string apn, string pin, string userNameGprs, string passwordGprs);
        List<string> GetSupportedCorrectionDataSourceType(string linkType);
        IEnumerable<string> ListSupportedRTXDataStreams();
        IEnumerable<string> ListSupportedRadioModes();
        IEnumerable<string> ListSupportedReferenceFrames(string correctionDataSourceType);
        IEnumerable<string> ListSupportedReferenceFrameEpochs(string correctionDataSourceType);
        IEnumerable<TectonicPlateInfo> GetTectonicPlates(double latitude, double longitude, double height);
        Task<IEnumerable<TectonicPlateInfo>> GetTectonicPlatesAsync(double latitude, double longitude, double height);
        bool IsSupportRtxQuickStart();
        Task<ReturnCode> RtxQuickStartInitialize(double latitude, double longitude, double height);
        Task<ReturnCode> RtxQuickStartCancel();
        Task<ReturnCode> RtxQuickStartComplete();

        RadioChannel GetCurrentRadioChannel();
        Task<GNSSRadio> GetRadioParamters();
        GNSSRadio GetInternalRadioSupportedItems(string protocol);
        Task<ReturnCode> SetInternalRadioParameters(string protocol, int speed, string sensitivity, bool scrambler, bool errorCorrection, double power);

        Task<ReturnCode> SetSatellite(List<Satellite> satellites, bool enable);
        Task<ReturnCode> SetSatelliteMinElevation(double minimumElevation);
        Task<ReturnCode> SetSatelliteTrack(List<SatelliteTrack> satelliteTracks);

        Task<ReturnCode> StartStaticSurvey(SurveyType surveyType, string name, string code, double interval, int duration, double antennaHeight, string measureMethod);
        Task<ReturnCode> StopStaticSurvey();
        Task<ReturnCode> BeginPointOccupation(string name, string code, double antennaHeight, string measureMethod);
        Task<ReturnCode> EndPointOccupation(string name, string code, double antennaHeight, string measureMethod);
        Task<ReturnCode> StartStaticCheck();

        Task<IReadOnlyList<ReceiverFileInfo>> GetReceiverFileInfos();
        Task<ReturnCode> DownloadReceiverFile(string fileName, string destinationPath);
        Task<ReturnCode> CancelDownloadReceiverFile();
        Task<ReturnCode> DeleteFile(string fileName);
        Task<ReturnCode> DeleteAllFiles();
    }

    public interface IOpticalInstrumentManager : IInstrumentManager
    {
        event Action<object> OnIdleAnglesChanged;
        event Action<object> OnNewTrackingObservations;
        event Action<object> OnStreamingStateChanged;
        event Action<object> OnTargetChanged;
        event Action<object> OnTileChanged;
        event Action<object> OnTileStateChanged;

        Task<IOpticalPositionReading> MeasureAsync(OpticalMeasureParam measureParam);
        IOpticalPositionReading Measure(OpticalMeasureParam measureParam);
        Task<ReturnCode> CancelMeasureAsync();
        void CancelMeasure();
        object CreateMeasurementParameter(object measurementParameterType);
        IEnumerable<object> ListSupportedMeasurementTypes();
        IEnumerable<object> ListSupportedMeasurementParameterTypes(object measurementType);
        object MeasurementState { get; }

        void GetPpmCorrectionParameter(out double carrierWaveLength, out double refractiveIndex);
        Task<double> GetPressureAsync();
        double GetPressure();
        Task<double> GetTemperatureAsync();
        double GetTemperature();

        Task<ReturnCode> RunCalibration(object calibrationType, IEnumerable<object> parameterTypeList);
        IEnumerable<object> ListSupportedCalibrationType();
        IEnumerable<object> ListCalibrationSteps(object calibrationType);
        IEnumerable<object> ListCalibrationSupportedParameterTypes(object calibrationType);

        Task<ReturnCode> StartStreamingIdleAngleAsync();
        Task<ReturnCode> StopStreamingIdleAngleAsync();
        ReturnCode StartStreamingIdleAngle();
        ReturnCode StopStreamingIdleAngle();
        Task<object> GetIdleAngleAsync();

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

        Task<object> GetTrackLightStateAsync();
        object GetTrackLightState();
        Task<ReturnCode> SetTrackLightStateAsync(object state);
        void setTrackLightState(object state);
        Task<int> GetGetReticleBrightnessAsync();
        int GetReticleBrightness();
        Task<ReturnCode> SetReticleBrightnessAsync(int level);
        void SetReticleBrightness(int level);
        Task<ReturnCode> SetSetFocusDistanceAsync(double slopeDistance);
        void SetFocusDistance(double slopeDistance);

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

        Task<object> GetFaceAsync();
        Task<ReturnCode> ChangeFaceAsync();
        object GetFace();
        void ChangeFace(object parameter);
        IEnumerable<object> ListSupportedInstrumentFaces();

        Task<ReturnCode> StartJoystickAsync(object turn);
        Task<ReturnCode> StopJoystickAsync();
        void StartJoystick(object turn);
        void StopJoystick();
        object CreateTurn(object turnType);
        IEnumerable<object> ListSupportedTurnTypes();
        object TurningState { get; }

        Task<object> GetTargetAsync();
        Task<ReturnCode> SetTargetAsync(object target);
        object GetTarget();
        void SetTarget(object target);
        object CreateTarget(object targetType);
        IEnumerable<object> ListSupportedTargetTypes();
        Task<object> GetTargetAimingParameterAsync(object parameter);
        Task<ReturnCode> SetTargetAimingParameterAsync(object parameter);
        object GetTargetAimingParameter(object parameter);
        void SetTargetAimingParameter(object parameter);
        object CreateTargetAimingParameter(object parameterType);
        IEnumerable<object> ListTargeAimingSupportedParameterTypes();

        Task<ReturnCode> SearchMultiTargetAsync(object parameter);
        Task<ReturnCode> CancelSearchMultiTargetAsync();
        void SearchMultiTarget(object parameter);
        void CancelSearchMultiTarget();
        object CreateMultiTargetParameter(object parameterType);
        IEnumerable<object> ListMultiTargetSupportedParameterTypes();
        object SearchStateMultiTarget { get; }

        Task<ReturnCode> SearchAsync(object parameter);
        Task<ReturnCode> CancelSearchAsync();
        void Search(object parameter);
        void CancelSearch();
        object CreateSearchParameter(object parameterType);
        IEnumerable<object> ListSearchSupportedParameterTypes();
        object SearchState { get; }

        Task<ReturnCode> StartTrackingAsync(object mode);
        Task<ReturnCode> StopTrackingAsync();
        void StartTracking(object mode);
        void StopTracking();
        IEnumerable<object> ListSupportedTrackingModes();
        object TrackingState { get; }

        Task<ReturnCode> SetHorizontalAngleAsync(double angle);
        void SetHorizontalAngle(double angle);
        Task<double> GetHorizontalAngleOffsetAsync();
        Task<ReturnCode> SetHorizontalAngleOffsetAsync(double angleOffset);
        double GetHorizontalAngleOffset();
        void SetHorizontalAngleOffset(double angleOffset);

        Task<object> GetInstrumentErrorAsync();
        object GetInstrumentError();
    }

    public interface IPositionManager
    {
        event EventHandler<EventArgs<IGnssPositionReading>> PositionChanged;
        PositionProviderType Source { get; }
        void SwitchTo(PositionProviderType source);
        ReportFrequency ReportFrequency { get; set; }
        string SolutionType { get; }
        void AddFilter(PositionFilter filter);
        IGnssPositionReading GetLatestPosition();
        Task<IGnssPositionReading> GetPositionAsync(MeasureCriteria criteria, CancellationToken cancellationToken);
    }
}
