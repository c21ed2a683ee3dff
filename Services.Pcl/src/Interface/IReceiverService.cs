using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Device;
using Trimble.Ems.Definition;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Contract for GNSS receiver control; IsReady tells whether a new task can be started.
    /// </summary>
    public interface IReceiverService : IService
    {
        LoggingState LoggingState { get; set; }

        ReferenceStation ReferenceStation { get; set; }

        GnssSurveyState SurveyState { get; }

        string DownloadDirectory { get; }

        /// <summary>
        /// Satellites below this elevation angle are left out.
        /// </summary>
        double MinElevation { get; }

        List<SatelliteTrack> SatelliteTrackList { get; }

        List<string> MeasurementMethod { get; }

        List<SatelliteDetails> LastSatelliteStatus { get; }

        // Event associated with Status
        event Action<List<SatelliteDetails>> OnSatelliteStatusChanged;

        /// <summary>
        /// Raised when the status of the reference station changes.
        /// </summary>
        event Action<ReferenceStation> OnReferenceStationStatusChanged;

        /// <summary>
        /// Carries progress updates while static logging runs.
        /// </summary>
        event Action<StaticLogInfo> OnLogInfoUpdate;

        /// <summary>
        /// Reports state changes during RTX quick start.
        /// </summary>
        event Action<RtxInitializationState> OnRtxQuickStartInitializationChanged;

        /// <summary>
        /// Raised on every change of survey state.
        /// </summary>
        event Action<GnssSurveyState> OnSurveyStateChanged;

        /// <summary>
        /// Reports download progress as an integer.
        /// </summary>
        event Action<int> OnDownloadFileProgress;

        // GNSS rover and base configs
        List<NamePoco> ListRoverConfig();

        /// <summary>
        /// Rover and base configurations are looked up by name.
        /// </summary>
        RtkRtxPoco GetRoverConfig(NamePoco poco);

        /// <summary>
        /// Returns false when the configuration could not be added.
        /// </summary>
        bool AddRoverConfig(RtkRtxPoco poco);

        bool UpdateRoverConfig(RtkRtxPoco poco);

        bool DeleteRoverConfig(NamePoco poco);

        /// <summary>
        /// Returns the default rover configuration, which is used when no saved one is picked.
        /// </summary>
        RtkRtxPoco GetRoverConfigDefault();

        List<NamePoco> ListBaseConfig();

        RtkRtxPoco GetBaseConfig(NamePoco poco);

        bool AddBaseConfig(RtkRtxPoco poco);

        bool UpdateBaseConfig(RtkRtxPoco poco);

        bool DeleteBaseConfig(NamePoco poco);

        RtkRtxPoco GetBaseConfigDefault();

        // Start RTK as rover or base according to the settings
        Task<ReturnCode> StartRtkRtx(RtkRtxPoco poco, InstrumentSeries instrumentSerie, bool isDefault = false);

        // Stop RTK task
        Task<bool> StopRTK();

        /// <summary>
        /// Scans for receivers that can be reached over Bluetooth.
        /// </summary>
        Task<IEnumerable<IBluetoothDeviceDesc>> ScanReceiverByBluetooth();
        
        // Rtx Quick Start
        Task<ReturnCode> RtxQuickStartInitialize(double latitude, double longitude, double height);

        /// <summary>
        /// Quick start runs in order: initialise, then either cancel or complete.
        /// </summary>
        Task<ReturnCode> RtxQuickStartCancel();
        Task<ReturnCode> RtxQuickStartComplete();

        /// <summary>
        /// Checked before quick start is offered at all.
        /// </summary>
        bool IsSupportRtxQuickStart();

        /// <summary>
        /// Lists the supported rtx reference frame epochs.
        /// </summary>
        /// <param name="corrDataSrcTypeStr">The corr data source type string.</param>
        /// <returns></returns>
        IEnumerable<string> ListSupportedReferenceFrameEpochs(string corrDataSrcTypeStr);

        /// <summary>
        /// Lists the supported rtx datum.
        /// </summary>
        /// <param name="corrDataSrcTypeStr">The corr data source type string.</param>
        /// <returns></returns>
        IEnumerable<string> ListSupportedReferenceFrames(string corrDataSrcTypeStr);

        /// <summary>
        /// Gets the tectonic plates.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        IEnumerable<TectonicPlateInfo> GetTectonicPlates(double latitude, double longitude, double height);

       /// <summary>
        /// Gets the tectonic plates asynchronous.
        /// </summary>
        /// <param name="latitude">The latitude.</param>
        /// <param name="longitude">The longitude.</param>
        /// <param name="height">The height.</param>
        /// <returns></returns>
        Task<IEnumerable<TectonicPlateInfo>> GetTectonicPlatesAsync(double latitude, double longitude, double height);

        /// <summary>
        /// Lists the supported RTX data streams.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> ListSupportedRTXDataStreams();

        /// <summary>
        /// Gets the supported correction data source type.
        /// </summary>
        /// <param name="linkTypeStr">The link type string.</param>
        /// <returns></returns>
        List<string> GetSupportedCorrectionDataSourceType(string linkTypeStr);

        // Get GNSS instrument capability
        GnssInstrumentCapability GetGnssInstrumentCapability();

        // Internal Radio Settings
        RadioChannel GetCurrentRadioChannel();

        /// <summary>
        /// Reads the current settings of the internal radio from the receiver.
        /// </summary>
        Task<GNSSRadio> GetInternalRadioParamters();

        /// <summary>
        /// The protocol name controls which speeds, sensitivities and powers are on offer.
        /// </summary>
        GNSSRadio GetInternalRadioSupportedItems(string protocol);

        /// <summary>
        /// Get the mount point list from the NTRIP caster (Internet Radio)
        /// </summary>
        /// <param name="linkParameterType"></param>
        /// <param name="broadcastFormat"></param>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="apn"></param>
        /// <param name="pin"></param>
        /// <param name="userNameGprs"></param>
        /// <param name="passwordGprs"></param>
        /// <returns></returns>
        Task<IReadOnlyList<string>> GetRTKNetMountPoints(LinkParameterType linkParameterType, string broadcastFormat, string ip, int port, string apn = "", string pin = "", string userNameGprs = "", string passwordGprs = "");

        /// <summary>
        /// The values must come from the supported items for the same protocol.
        /// </summary>
        Task<ReturnCode> SetInternalRadioParameters(string protocol, int speed, string sensitivity, bool scrambler, bool errorCorrection, double power);

        /// <summary>
        /// Satellite tracking, elevation and enable/disable each report success as a bool.
        /// </summary>
        Task<bool> SetSatelliteTrack(List<SatelliteTrack> useSatelliteTrack);

        Task<bool> SetSatelliteMinElevation(double minimumElevation);

        /// <summary>
        /// Each list holds the satellites to switch on or off.
        /// </summary>
        Task<bool> SetSatellite(List<Satellite> SatelliteEnableList, List<Satellite> SatelliteDisableList);

        // Static Survey
        Task<ReturnCode> StartStaticSurvey(string name, string code, double interval, int duration, double antennaHeight, string measureMethod, SurveyType surveyType = SurveyType.StaticSurvey);

        /// <summary>
        /// Ends a static session begun by StartStaticSurvey.
        /// </summary>
        Task<ReturnCode> StopStaticSurvey();

        //  Stop and go Survey
        Task<ReturnCode> StartStopAndGoSurvey(double interval, int duration, double antennaHeight, string measureMethod, SurveyType surveyType = SurveyType.StopAndGo);

        /// <summary>
        /// Ends a session begun by StartStopAndGoSurvey.
        /// </summary>
        Task<ReturnCode> StopStopAndGoSurvey();

        // Stop and go Survey With Normally Rtk Pattern
        Task<ReturnCode> StartStopAndGoSurveyLog(string name, string code, double antennaHeight, string measureMethod);

        /// <summary>
        /// Needs the same name, code, height and method that the log was started with.
        /// </summary>
        Task<ReturnCode> StopStopAndGoSurveyLog(string name, string code, double antennaHeight, string measureMethod);

        // Base Check Task
        Task<ReturnCode> StartStaticCheck();

        // Static and stop-and-go sessions with the folder and file name the app keeps the logs
        // under; the receiver logs to its own memory either way.
        Task<ReturnCode> StartStaticSurvey(string name, string code, double interval, int duration, double antennaHeight, string measureMethod, string directory, string fileName, SurveyType surveyType);
        Task<ReturnCode> StartStopAndGoSurvey(double interval, int duration, double antennaHeight, string measureMethod, string directory, string fileName, SurveyType surveyType);
        Task<ReturnCode> StartStopAndGoSurveyLog(string name, string code, double antennaHeight, string measureMethod, string directory, string fileName);
        Task<ReturnCode> StopStopAndGoSurveyLog(string name, string code, double antennaHeight, string measureMethod, string directory, string fileName);

        // A stop-and-go session started here whose logging is no longer active (e.g. after the
        // receiver was reconnected) can be started again with the same settings.
        bool IsContinueFastStatic { get; }
        Task<ReturnCode> ContinueStaticLogSession();

        // Corrections and internal radio
        Task<ReturnCode> DisconnectCorrectionSourceAsync(LinkParameterType linkParameterType);
        Task<RadioChannel> GetRadioChannelAsyn(GnssInstrumentCapability instrumentCapability);
        IEnumerable<string> ListSupportedRadioModes();
        void GetInternalRadioRelatedParameters(string protocol, out GNSSRadio gnssRadio, out List<int> speeds, out List<double> powers, out List<string> sensitivities);
        Task<ReturnCode> SetInternalRadioParameters(GNSSRadio gnssRadio);

        // Antenna of the receiver: its type id and serial number
        bool SetAntenna(int antennaId, string antennaSerialNumber);

        // Datum of broadcast RTCM: a datum message arrived (the handler returns whether it took
        // it), and a datum file to apply (recreate, file name, first one received, and the answer
        // whether to keep the file).
        event Func<bool> OnDatumRtcmRecieved;
        event Action<int, string, bool, Action<bool>> OnDatumRtcmUpdate;
        void TestBroadcastRtcm(int step);

        /// <summary>
        /// isStatic chooses between the static report and the stop-and-go report.
        /// </summary>
        StaticParamPoco GetStaticSurveyReport(bool isStatic = true);

        /// <summary>
        /// Returns false when the report could not be stored.
        /// </summary>
        bool SetStaticSurveyReport(StaticParamPoco staticParamPoco, bool isStatic = true);

        // Clear up static survey report with default values
        StaticParamPoco CreateStaticSurveyReport(bool isStatic = true);

        // file
        Task<ReturnCode> DeleteAllFiles();

        /// <summary>
        /// Lists the files on the receiver that can be downloaded or deleted.
        /// </summary>
        Task<IReadOnlyList<ReceiverFileInfo>> GetReceiverFileInfos();

        /// <summary>
        /// Progress is reported through OnDownloadFileProgress.
        /// </summary>
        Task<ReturnCode> DownloadReceiverFile(string filename, string dest_path);

        /// <summary>
        /// Stops a download that is still running.
        /// </summary>
        Task<ReturnCode> CancelDownloadReceiverFile();

        /// <summary>
        /// Deletes one named file from the receiver.
        /// </summary>
        Task<ReturnCode> DeleteFile(string filename);

        /// <summary>
        /// Determines whether GNSSService is ready for new tasks
        /// </summary>
        /// <returns></returns>
        bool IsReady { get; }
    }
}
