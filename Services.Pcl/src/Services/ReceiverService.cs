/*
 * Wraps a GNSS instrument manager and a configuration store behind one shared receiver service.
 * The constructor subscribes to the instrument manager's events. The handlers cache the latest
 * satellite list, reference station and logging state, then re-raise each event to this service's
 * own subscribers. Rover and base setups are kept as serialized RtkRtxPoco records in the
 * configuration store under name-prefixed keys. StartRtkRtx flattens one setup into the long
 * argument list of StartRtx or StartRtk, and after a successful start it saves the setup as the
 * rover or base default. Most receiver commands first check IsReady, and when the instrument
 * manager is not ready they return RECEIVER_BUSY, an empty result or null.
 */
using Services.Pcl.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Composition;
using Services.Pcl.Utils;
using Trimble.Ems.Lsi;
using Trimble.Ems.Definition;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;
using Trimble.Ems.Bsi.Communication;
using static Trimble.Ems.Cross.Log;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Exported through System.Composition as IReceiverService. Shared makes the container hand out
    /// a single instance, so every importer sees the same cached satellite list, reference station
    /// and logging state.
    /// </summary>
    [Export(typeof(IReceiverService))]
    [Shared]
    public class ReceiverService : ServiceBase, IReceiverService
    {
        #region Event
        /// <summary>
        /// Raised with the cached LastSatelliteStatus list itself, so handlers get the same list
        /// object the property returns until the next satellite update replaces it.
        /// </summary>
        public event Action<List<SatelliteDetails>> OnSatelliteStatusChanged; 
        public event Action<ReferenceStation> OnReferenceStationStatusChanged;
        public event Action<StaticLogInfo> OnLogInfoUpdate;
        public event Action<RtxInitializationState> OnRtxQuickStartInitializationChanged;
        public event Action<GnssSurveyState> OnSurveyStateChanged;
        public event Action<int> OnDownloadFileProgress;
        /// <summary>
        /// Written only by the log-info handler, and its IsLogging flag gates IsContinueFastStatic.
        /// SurveyType is assigned only on an Active update, so after logging stops it still holds
        /// the last active survey type.
        /// </summary>
        private LoggingState loggingState = new LoggingState();
        #endregion

        #region Functions
        /// <summary>
        /// The composition container supplies the three managers. InitFields runs before InitEvent,
        /// so LastSatelliteStatus is already an empty list, not null, before any satellite event
        /// can arrive.
        /// </summary>
        [ImportingConstructor]
        public ReceiverService(IGnssInstrumentManager instrumentManager,
                IConfigureManager configManager,IPositionManager positionManager)
        {
            this.instrumentManager = instrumentManager;
            this.configManager = configManager;
            this.positionManager = positionManager;
            InitFields();
            InitEvent();
        }
        /// <summary>
        /// Detaches the instrument-manager handlers listed below, so the instrument manager no
        /// longer calls into this service after release. Any exception while detaching is logged
        /// and swallowed, so release does not throw.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            try
            {
                if (instrumentManager != null)
                {
                    instrumentManager.OnSatellitesUpdate -= instrumentManager_OnSatellitesUpdate;
                    instrumentManager.OnReferenceStationUpdate -= instrumentManager_OnReferenceStationUpdate;
                    instrumentManager.OnDatumRtcmUpdate -= instrumentManager_OnDatumRtcmUpdate;
                    instrumentManager.OnLogInfoUpdate -= instrumentManager_OnLogInfoUpdate;
                    instrumentManager.OnRtxInitializationStateChanged -= InstrumentManager_OnRtxInitializationStateChanged;
                    instrumentManager.SurveyStateChanged -= InstrumentManager_SurveyStateChanged;
                }
            }
            catch (Exception e)
            {
                Logger<ReceiverService>(this).Error(e.ToString());
            }
        }
        private void InitFields()
        {
            LastSatelliteStatus = new List<SatelliteDetails>();
        }
        /// <summary>
        /// Each handler forwards one instrument-manager event to this service's event of matching
        /// purpose. The satellite, reference-station and log-info handlers first update cached
        /// state that the properties below expose.
        /// </summary>
        private void InitEvent()
        {
            instrumentManager.OnSatellitesUpdate += instrumentManager_OnSatellitesUpdate;
            instrumentManager.OnReferenceStationUpdate += instrumentManager_OnReferenceStationUpdate;
            instrumentManager.OnDatumRtcmUpdate += instrumentManager_OnDatumRtcmUpdate;
            instrumentManager.OnLogInfoUpdate += instrumentManager_OnLogInfoUpdate;
            instrumentManager.OnRtxInitializationStateChanged += InstrumentManager_OnRtxInitializationStateChanged;
            instrumentManager.SurveyStateChanged += InstrumentManager_SurveyStateChanged;
            instrumentManager.OnDownloadFileProgress += InstrumentManager_OnDownloadFileProgress;
        }

        /// <summary>
        /// The progress value is passed on unchanged to OnDownloadFileProgress subscribers.
        /// </summary>
        private void InstrumentManager_OnDownloadFileProgress(int obj)
        {
            OnDownloadFileProgress?.Invoke(obj);
        }

        private void InstrumentManager_SurveyStateChanged(Trimble.Ems.Definition.GnssSurveyState obj)
        {
            OnSurveyStateChanged?.Invoke(obj);
        }

        private void InstrumentManager_OnRtxInitializationStateChanged(Trimble.Ems.Definition.RtxInitializationState obj)
        {
            OnRtxQuickStartInitializationChanged?.Invoke(obj);
        }

        /// <summary>
        /// Any Logstate other than the exact, case-sensitive string Active counts as not logging,
        /// and so does null. The cached state is updated before subscribers are raised, so a
        /// handler that reads LoggingState already sees the new value.
        /// </summary>
        private void instrumentManager_OnLogInfoUpdate(StaticLogInfo obj)
        {
            if (obj.Logstate == "Active")
            {
                loggingState.IsLogging = true;
                loggingState.SurveyType = obj.SurveyType;
            }
            else
            {
                loggingState.IsLogging = false;
            }
            OnLogInfoUpdate?.Invoke(obj);
        }

        /// <summary>
        /// The station is cached before raising, so the ReferenceStation property already returns
        /// it inside handlers.
        /// </summary>
        private void instrumentManager_OnReferenceStationUpdate(ReferenceStation obj)
        {
            referenceStation = obj;
            OnReferenceStationStatusChanged?.Invoke(obj);
        }

        /// <summary>
        /// Raises OnDatumRtcmRecieved first and then OnDatumRtcmUpdate with all four arguments
        /// unchanged. The bool returned by the first event is not used. actionUpdateRtdFile is
        /// handed through for a subscriber to call.
        /// </summary>
        private void instrumentManager_OnDatumRtcmUpdate(int recreate, string rtdFileName, bool firstRcv, Action<bool> actionUpdateRtdFile)
        {
            OnDatumRtcmRecieved?.Invoke();
            OnDatumRtcmUpdate?.Invoke(recreate, rtdFileName, firstRcv, actionUpdateRtdFile);
        }

        /// <summary>
        /// ToList copies the read-only list into a new List that this service owns. The cached list
        /// is replaced on each update rather than changed in place, so a list a subscriber already
        /// holds stays as it was.
        /// </summary>
        private void instrumentManager_OnSatellitesUpdate(IReadOnlyList<SatelliteDetails> obj)
        {
            LastSatelliteStatus = obj.ToList();
            OnSatelliteStatusChanged?.Invoke(LastSatelliteStatus);
        }

        #region Receiver Config
        /// <summary>
        /// 接受机配置...
        /// </summary>
        #region Rover Config
        public List<NamePoco> ListRoverConfig()
        {
            // Each tuple's Item2 is a serialized record and Item3 a stored time, which is
            // converted to local time. Each record is deserialized only to read its Name. A null
            // result from the store gives null here, while an empty result gives an empty list.
            var tmpList = configManager.GetValuesNameLike(ConfigTags.ReceiverRoverPattern);
            if (tmpList != null)
            {
                List<NamePoco> roverList = new List<NamePoco>();
                tmpList.ForEach(item =>
                {
                    var poco = item.Item2.DeserialContent<RtkRtxPoco>();
                    roverList.Add(new NamePoco { Name = poco.Name, UpdateTime = item.Item3.ToLocalTime() });
                });
                return roverList;
            }
            return null;
        }
        public RtkRtxPoco GetRoverConfig(NamePoco poco)
        {
            // The key is the rover head prefix followed by the setup name: a setup named Site1 is
            // stored under ReceiverRoverConfigHead plus "Site1". Add, update and delete build the
            // key the same way.
            string configName = ConfigTags.ReceiverRoverConfigHead + poco.Name;
            Tuple<string, DateTime, DateTime> tmpTuple;
            // The tuple's Item1 holds the serialized record, and Item3 replaces whatever
            // UpdateTime the record carried, after conversion to local time.
            if (configManager.TryGetValueWithTime(configName, out tmpTuple).IsSuccess())
            {
                var roverPoco = tmpTuple.Item1.DeserialContent<RtkRtxPoco>();
                if (roverPoco != null)
                    roverPoco.UpdateTime = tmpTuple.Item3.ToLocalTime();
                return roverPoco;
            }
            return null;
        }
        /// <summary>
        /// 添加Rover设置
        /// </summary>
        /// <param name="poco"></param>
        /// <returns></returns>
        public bool AddRoverConfig(RtkRtxPoco poco)
        {
            //计算...存储的时间以当前时间为准
            poco.UpdateTime = DateTime.Now;
            // The caller's poco is changed: its UpdateTime is stamped with the current local time
            // before serializing, so the stored record carries the add time. The result is true
            // only when the store reports success.
            string configName = ConfigTags.ReceiverRoverConfigHead + poco.Name;
            string configVal = poco.SerialContent();
            return configManager.Add(configName, configVal, false).IsSuccess();
        }
        public bool UpdateRoverConfig(RtkRtxPoco poco)
        {
            //计算...存储的时间以当前时间为准
            poco.UpdateTime = DateTime.Now;
            // Only the key of the current Name is written. After a rename through here, any record
            // under the old name's key stays as it was.
            string configName = ConfigTags.ReceiverRoverConfigHead + poco.Name;
            var val = poco.SerialContent();
            return configManager.Update(configName, val).IsSuccess();
        }
        public bool DeleteRoverConfig(NamePoco poco)
        {
            // Only poco.Name is used, to build the key to remove.
            string configName = ConfigTags.ReceiverRoverConfigHead + poco.Name;
            return configManager.Remove(configName).IsSuccess();
        }
        public RtkRtxPoco GetRoverConfigDefault()
        {
            Tuple<string, DateTime, DateTime> tmpTuple;
            // Reads the single rover default record, which StartRtkRtx writes after a successful
            // start that is not flagged as a default.
            if (configManager.TryGetValueWithTime(ConfigTags.ReceiverRoverConfigDefault, out tmpTuple).IsSuccess())
            {
                var poco = tmpTuple.Item1.DeserialContent<RtkRtxPoco>();
                poco.UpdateTime = tmpTuple.Item3.ToLocalTime();
                return poco;
            }
            return null;
        }
        private bool SetRoverConfigDefault(RtkRtxPoco roverConfigPoco)
        {
            // Returns false on null input. The Name is blanked next, which changes the caller's
            // object; StartRtkRtx passes its own setup in here.
            if (roverConfigPoco == null) return false; ;
            roverConfigPoco.Name = ""; //代表默认值...
            string val;
            // If no default key exists yet, an empty record is added first so the Update below has
            // a key to write to. If that add fails, false is returned and nothing is updated.
            if (!configManager.TryGetValue(ConfigTags.ReceiverRoverConfigDefault, out val).IsSuccess())
            {
                if (CreateRoverConfigDefault() == null)
                {
                    return false;
                }
            }
            return configManager.Update(ConfigTags.ReceiverRoverConfigDefault, roverConfigPoco.SerialContent()).IsSuccess();
        }
        private RtkRtxPoco CreateRoverConfigDefault()
        {
            // A freshly constructed RtkRtxPoco becomes the stored default. The method returns that
            // object, or null when the store add fails.
            var roverPoco = new RtkRtxPoco();

            var val = roverPoco.SerialContent();
            if (configManager.Add(ConfigTags.ReceiverRoverConfigDefault, val, false).IsSuccess())
            {
                return roverPoco;
            }
            return null;
        }
        #endregion
        #region Base Config
        /// <summary>
        /// 列出接受机base设置...
        /// </summary>
        /// <returns></returns>
        public List<NamePoco> ListBaseConfig()
        {
            // Works like ListRoverConfig but matches the base key pattern: null from the store
            // gives null, and each record is read only for its Name and stored time.
            var tmpList = configManager.GetValuesNameLike(ConfigTags.ReceiverBasePattern);
            if (tmpList != null)
            {
                List<NamePoco> baseList = new List<NamePoco>();
                tmpList.ForEach(item =>
                {
                    var poco = item.Item2.DeserialContent<RtkRtxPoco>();
                    baseList.Add(new NamePoco { Name = poco.Name, UpdateTime = item.Item3.ToLocalTime() });
                }
                );
                return baseList;
            }
            return null;

        }
        /// <summary>
        /// 根据名字获取 文件...
        /// </summary>
        /// <param name="poco"></param>
        /// <returns></returns>
        public RtkRtxPoco GetBaseConfig(NamePoco poco)
        {
            // The key is the base head prefix followed by the setup name. A null deserialize
            // result is returned as null without setting a time.
            string configName = ConfigTags.ReceiverBaseConfigHead + poco.Name;
            Tuple<string, DateTime, DateTime> tmpTuple;
            if (configManager.TryGetValueWithTime(configName, out tmpTuple).IsSuccess())
            {
                var basePoco = tmpTuple.Item1.DeserialContent<RtkRtxPoco>();
                if (basePoco != null)
                {
                    basePoco.UpdateTime = tmpTuple.Item3.ToLocalTime();
                }
                return basePoco;
            }
            return null;
        }
        public bool AddBaseConfig(RtkRtxPoco poco)
        {
            //计算...存储的时间以当前时间为准
            poco.UpdateTime = DateTime.Now;
            // Stamps the caller's poco with the current local time, then adds it under the base
            // head prefix plus its Name.
            string configName = ConfigTags.ReceiverBaseConfigHead + poco.Name;
            var s = poco.SerialContent();
            return configManager.Add(configName, s, false).IsSuccess();
        }
        public bool UpdateBaseConfig(RtkRtxPoco poco)
        {
            //计算...存储的时间以当前时间为准
            poco.UpdateTime = DateTime.Now;
            // Writes only under the current Name's key, with a fresh UpdateTime on the caller's
            // object.
            string configName = ConfigTags.ReceiverBaseConfigHead + poco.Name;
            var s = poco.SerialContent();
            return configManager.Update(configName, s).IsSuccess();
        }
        /// <summary>
        /// 删除 base config
        /// </summary>
        /// <param name="poco"></param>
        /// <returns></returns>
        public bool DeleteBaseConfig(NamePoco poco)
        {
            // Only poco.Name is used, to build the base key to remove.
            string configName = ConfigTags.ReceiverBaseConfigHead + poco.Name;
            return configManager.Remove(configName).IsSuccess();
        }
        public RtkRtxPoco GetBaseConfigDefault()
        {
            Tuple<string, DateTime, DateTime> tmpTuple;
            // Reads the single base default record, which StartRtkRtx writes for the setups that
            // carry base site values.
            if (configManager.TryGetValueWithTime(ConfigTags.ReceiverBaseConfigDefault, out tmpTuple).IsSuccess())
            {
                var roverPoco = tmpTuple.Item1.DeserialContent<RtkRtxPoco>();
                roverPoco.UpdateTime = tmpTuple.Item3.ToLocalTime();
                return roverPoco;
            }
            return null;
        }
        private bool SetBaseConfigDefault(RtkRtxPoco poco)
        {
            // Blanks the Name of the caller's object. If the default key is missing, an empty
            // record is added first; if that fails, false is returned and nothing is updated.
            if (poco == null) return false;
            poco.Name = ""; //代表默认值...
            string val;
            if (!configManager.TryGetValue(ConfigTags.ReceiverBaseConfigDefault, out val).IsSuccess())
            {
                if (CreateBaseConfigDefault() == null)
                {//创建失败
                    return false;
                }
            }
            var s = poco.SerialContent();
            return configManager.Update(ConfigTags.ReceiverBaseConfigDefault, s).IsSuccess();
        }
        private RtkRtxPoco CreateBaseConfigDefault()
        {
            // Adds a freshly constructed record as the base default. The method returns that
            // record, or null when the add fails.
            RtkRtxPoco basePoco = new RtkRtxPoco();
            var val = basePoco.SerialContent();
            if (configManager.Add(ConfigTags.ReceiverBaseConfigDefault, val, false).IsSuccess())
            {
                return basePoco;
            }
            return null;
        }
        #endregion
        #endregion

        #region Start RTK/RTX
        /// <summary>
        /// 开始Rtk 或者是Rtx 
        /// </summary>
        /// <param name="poco">输入参数类</param>
        /// <param name="instrumentSerie">看是SP还是GS...</param>
        /// <param name="isDefault">是否为默认，若为默认，则无法做 存储</param>
        /// <returns></returns>
        public async Task<ReturnCode> StartRtkRtx(RtkRtxPoco poco, InstrumentSeries instrumentSerie, bool isDefault = false)
        {
            // When the instrument is not ready, nothing is sent and nothing is saved, and
            // RECEIVER_BUSY is returned.
            if (IsReady)
            {
                ReturnCode code;
                #region 是否RTX 模式...
                // Tsc3Rtx, RtxMsg and the RTX screen's RtxData/RTXDataFromKnownStream take the RTX
                // path. Every other source type goes to StartRtk.
                if (poco.CorrectionDataSourceType == CorrectionDataSourceType.Tsc3Rtx
                    || poco.CorrectionDataSourceType == CorrectionDataSourceType.RtxMsg
                    || poco.CorrectionDataSourceType == CorrectionDataSourceType.RtxData
                    || poco.CorrectionDataSourceType == CorrectionDataSourceType.RTXDataFromKnownStream)
                {
                    // The link and source enum values are sent by name through ToString, so
                    // renaming an enum member changes the text the instrument manager receives.
                    // All RTX settings and credentials are read from poco.RtxPoco.
                    code = (await instrumentManager.StartRtx(
                                        poco.LinkParameterType.ToString(), poco.CorrectionDataSourceType.ToString(),
                        poco.RtxPoco.ReferenceFrame, poco.RtxPoco.ReferenceFrameEpoch,
                        poco.RtxPoco.TectonicPlate, poco.RtxPoco.Stream, poco.RtxPoco.Apn, poco.RtxPoco.Pin,
                        poco.RtxPoco.User, poco.RtxPoco.Password));
                }
                #endregion
                #region 是否RTK模式
                else
                {
                    #region 网络模式
                    // Empty strings are sent when the link is not GSM, or when the source type
                    // matches neither branch below.
                    string apn = string.Empty, pin = string.Empty, userNameGprs = string.Empty, passwordGprs = string.Empty;
                    if (poco.LinkParameterType == LinkParameterType.GSM)
                    {
                        if (poco.CorrectionDataSourceType == CorrectionDataSourceType.IpBase ||
                            poco.CorrectionDataSourceType == CorrectionDataSourceType.OwnNetwork ||
                            poco.CorrectionDataSourceType == CorrectionDataSourceType.Hybrid)
                        {
                            apn = poco.RtkNetwork.Apn;
                            pin = poco.RtkNetwork.Pin;
                            userNameGprs = poco.RtkNetwork.GprsUser;
                            passwordGprs = poco.RtkNetwork.GprsPassword;
                        }
                        else if (poco.CorrectionDataSourceType == CorrectionDataSourceType.Tsc3Rtx)
                        {
                            apn = poco.RtxPoco.Apn;
                            pin = poco.RtxPoco.Pin;
                            userNameGprs = poco.RtxPoco.User;
                            passwordGprs = poco.RtxPoco.Password;
                        }
                    }
                    #endregion
                    #region Radio 模式
                    int radioChannelId = -1;
                    // broadcastFormatForInternarRadio is shared by the radio, external, TCP and
                    // Bluetooth blocks, and a later matching block overwrites an earlier value.
                    // For example, a Radio link with an IpBase source ends up sending the
                    // network's BroadcastFormat, not the internal radio's.
                    string broadcastFormatForInternarRadio = "";
                    // Channel -1 and an empty format are sent unless the link is Radio or
                    // UseInternalRadio, in which case both come from poco.RtkRadio.InternalRadio.
                    if (poco.LinkParameterType == LinkParameterType.Radio || poco.LinkParameterType == LinkParameterType.UseInternalRadio)
                    {
                        radioChannelId = poco.RtkRadio.InternalRadio.RadioChannel.RadioChannelId;
                        broadcastFormatForInternarRadio = poco.RtkRadio.InternalRadio.BroadcastFormat;
                    }
                    #endregion
                    #region External 模式
                    // These serial values are sent unless the link is External: port -1, an
                    // unknown rate, eight bits, no parity and one stop bit.
                    int port = -1;
                    BaudRate rate = BaudRate.COM_UNKNOWN_RATE;
                    CharSize bits = CharSize.EIGHTBIT;
                    Parity parity = Parity.NONE;
                    StopBits stopbits = StopBits.ONE;
                    if (poco.LinkParameterType == LinkParameterType.External)
                    {
                        port = poco.RtkRadio.ExternalRadio.port;
                        rate = poco.RtkRadio.ExternalRadio.rate;
                        bits = poco.RtkRadio.ExternalRadio.bits;
                        parity = poco.RtkRadio.ExternalRadio.parity;
                        stopbits = poco.RtkRadio.ExternalRadio.stopbits;
                        broadcastFormatForInternarRadio = poco.RtkRadio.ExternalRadio.BroadcastFormat;
                    }
                    #endregion
                    #region TCP模式
                    // -1 and empty strings are sent unless the source is IpBase, OwnNetwork or
                    // Hybrid. All three read the same RtkNetwork fields.
                    string ip = ""; int tcpPort = -1; string tcpUser = ""; string tcpPass = ""; string mountPoint = ""; string deviceAddress = "";
                    if (poco.CorrectionDataSourceType == CorrectionDataSourceType.IpBase)
                    {
                        ip = poco.RtkNetwork.Ip;
                        tcpPort = poco.RtkNetwork.Port;
                        tcpUser = poco.RtkNetwork.UserName;
                        tcpPass = poco.RtkNetwork.Password;
                        broadcastFormatForInternarRadio = poco.RtkNetwork.BroadcastFormat;
                        mountPoint = poco.RtkNetwork.SelectedMountPoint;
                        ip = poco.RtkNetwork.Ip;
                    }
                    else if (poco.CorrectionDataSourceType == CorrectionDataSourceType.OwnNetwork ||
                             poco.CorrectionDataSourceType == CorrectionDataSourceType.Hybrid)
                    {
                        ip = poco.RtkNetwork.Ip;
                        tcpPort = poco.RtkNetwork.Port;
                        tcpUser = poco.RtkNetwork.UserName;
                        tcpPass = poco.RtkNetwork.Password;
                        broadcastFormatForInternarRadio = poco.RtkNetwork.BroadcastFormat;
                        mountPoint = poco.RtkNetwork.SelectedMountPoint;
                    }
                    #endregion
                    #region Bluetooth 模式
                    // Only the internal-Bluetooth source sends a device MAC address. The
                    // external-Bluetooth source only sets the broadcast format, and deviceAddress
                    // stays empty.
                    if (poco.CorrectionDataSourceType == CorrectionDataSourceType.InternalReceiverBluetooth)
                    {
                        deviceAddress = poco.RtkBluetooth.SelectedDevice.MacAddress;
                        broadcastFormatForInternarRadio = poco.RtkBluetooth.BroadcastFormat;
                    }
                    else if (poco.CorrectionDataSourceType == CorrectionDataSourceType.ExternalReceiverBluetooth)
                    {
                        broadcastFormatForInternarRadio = poco.RtkBluetooth.BroadcastFormat;
                    }
                    #endregion
                    #region Base Config

                    // These -1 and empty values are what StartRtk receives when no base site
                    // values apply.
                    int basIndex = -1; double latitude = -1; double longitude = -1; double height = -1;
                    string name = "", antennaType = "";
                    double antennaHeigth = -1;
                    // Base site values are filled in for TCP, Cmr_GPS and RtkInternalMsg, and for any
                    // setup that carries a base site (the Base tab's). Otherwise they stay at -1 or "".
                    if (poco.CorrectionDataSourceType == CorrectionDataSourceType.TCP ||
                     poco.CorrectionDataSourceType == CorrectionDataSourceType.Cmr_GPS ||
                     poco.CorrectionDataSourceType == CorrectionDataSourceType.RtkInternalMsg ||
                     poco.baseConfig != null)
                    {
                        // For the SP series the height sent is the base height plus
                        // AntennaRealHeight, and the antenna height is Antenna.AntennaHeight. For
                        // any other series the base height is sent unchanged and AntennaRealHeight
                        // is sent as the antenna height. Example: Height 100 and AntennaRealHeight
                        // 1.5 send 101.5 for SP, and 100 with 1.5 for another series.
                        if (instrumentSerie == InstrumentSeries.SP)
                        {
                            height = poco.baseConfig.Height + poco.baseConfig.AntennaRealHeight;
                            antennaHeigth = poco.baseConfig.Antenna.AntennaHeight;
                        }
                        else
                        {
                            height = poco.baseConfig.Height;
                            antennaHeigth = poco.baseConfig.AntennaRealHeight;
                        }
                        basIndex = poco.baseConfig.BaseIndex;
                        latitude = poco.baseConfig.Latitude;
                        longitude = poco.baseConfig.Longitude;
                        name = poco.baseConfig.BaseSiteName;
                        // The MeasureTo text is turned into a one-letter code by
                        // GetMeasureToPashStr.
                        antennaType = GetMeasureToPashStr(poco.baseConfig.Antenna.MeasureTo);
                    }
                    #endregion
                    code = (await instrumentManager.StartRtk(poco.LinkParameterType.ToString(), poco.CorrectionDataSourceType.ToString(),
                        apn, pin, userNameGprs, passwordGprs,
                        radioChannelId, port, rate, bits, parity, stopbits,
                        ip, tcpPort, tcpUser, tcpPass, broadcastFormatForInternarRadio, mountPoint, deviceAddress,
                        basIndex, latitude, longitude, height, name, antennaType, antennaHeigth));
                }
                #endregion
                // Saving happens only after the start succeeded. The Set...Default results are
                // ignored, so a failed save leaves the returned code unchanged. The save also
                // blanks the caller's poco.Name.
                if (code.IsSuccess())
                {
                    // When isDefault is true, the setup is not saved as a default again.
                    if (!isDefault)
                    {//保持到最后一次使用...
                        // The same setups that carry base site values are saved as the
                        // base default. Every other successful start is saved as the rover
                        // default. Keep this list in step with the one above.
                        if (poco.CorrectionDataSourceType == CorrectionDataSourceType.TCP ||
                            poco.CorrectionDataSourceType == CorrectionDataSourceType.Cmr_GPS ||
                            poco.CorrectionDataSourceType == CorrectionDataSourceType.RtkInternalMsg ||
                            poco.baseConfig != null)
                        {
                            SetBaseConfigDefault(poco);
                        }
                        else
                        {
                            SetRoverConfigDefault(poco);
                        }
                    }
                }
                return code;
            }
            return ReturnCode.RECEIVER_BUSY;
        }
        private string GetMeasureToPashStr(string measureTo)
        {
            // The exact mount text maps to V and the exact slant text to S. Any other text, and
            // null, also falls through to V.
            if (measureTo == "Bottom of antenna mount")
            {
                return "V";
            }
            else if (measureTo == "Slant measure mark")
            {
                return "S";
            }
            return "V";
        }
        /// <summary>
        /// 停止 RTK or RTX
        /// </summary>
        /// <returns></returns>
        public async Task<bool> StopRTK()
        {
            // Unlike the start, this has no IsReady check. Any non-success code becomes false.
            var code = await instrumentManager.StopRTK();
            if (code.IsSuccess())
                return true;
            return false;
        }
        #endregion
        #region bluetooth operation

        public Task<IEnumerable<Trimble.Ems.Bsi.Device.IBluetoothDeviceDesc>> ScanReceiverByBluetooth()
        {
            // When not ready, the method returns an already completed task holding an empty
            // sequence, so callers can await it either way.
            if (IsReady)
            {
                return instrumentManager.ScanReceiverByBluetooth();
            }
            return Task.FromResult(new List<Trimble.Ems.Bsi.Device.IBluetoothDeviceDesc>() as IEnumerable<Trimble.Ems.Bsi.Device.IBluetoothDeviceDesc>);

        }
        #endregion

        #region Rtx Quick Start

        /// <summary>
        /// The RTX quick-start calls go straight to the instrument manager with no IsReady check.
        /// Progress arrives through OnRtxQuickStartInitializationChanged.
        /// </summary>
        public Task<ReturnCode> RtxQuickStartInitialize(double latitude, double longitude, double height)
        {
            return instrumentManager.RtxQuickStartInitialize(latitude, longitude, height);
        }

        public Task<ReturnCode> RtxQuickStartCancel()
        {
            return instrumentManager.RtxQuickStartCancel();
        }

        public Task<ReturnCode> RtxQuickStartComplete()
        {
            return instrumentManager.RtxQuickStartComplete();
        }

        public bool IsSupportRtxQuickStart()
        {
            return instrumentManager.IsSupportRtxQuickStart();
        }

        /// <summary>
        /// Both lists depend on the correction data source type name passed in.
        /// </summary>
        public IEnumerable<string> ListSupportedReferenceFrameEpochs(string corrDataSrcTypeStr)
        {
            return instrumentManager.ListSupportedReferenceFrameEpochs(corrDataSrcTypeStr);
        }

        public IEnumerable<string> ListSupportedReferenceFrames(string corrDataSrcTypeStr)
        {
            return instrumentManager.ListSupportedReferenceFrames(corrDataSrcTypeStr);
        }

        /// <summary>
        /// GetTectonicPlates and GetTectonicPlatesAsync take the same position and both forward it
        /// directly.
        /// </summary>
        public IEnumerable<TectonicPlateInfo> GetTectonicPlates(double latitude, double longitude, double height)
        {
            return instrumentManager.GetTectonicPlates(latitude, longitude, height);
        }

        public Task<IEnumerable<TectonicPlateInfo>> GetTectonicPlatesAsync(double latitude, double longitude, double height)
        {
            return instrumentManager.GetTectonicPlatesAsync(latitude, longitude, height);
        }
        #endregion
        #region inner radio

        public IEnumerable<string> ListSupportedRTXDataStreams()
        {
            return instrumentManager.ListSupportedRTXDataStreams();
        }

        /// <summary>
        /// The link type is passed as text, so a caller passes the same name that StartRtkRtx
        /// sends.
        /// </summary>
        public List<string> GetSupportedCorrectionDataSourceType(string linkTypeStr)
        {
            return instrumentManager.GetSupportedCorrectionDataSourceType(linkTypeStr);
        }

        public GnssInstrumentCapability GetGnssInstrumentCapability()
        {
            // Returns null, not an empty capability object, when the instrument is not ready.
            if (IsReady)
            {
                return instrumentManager.GnssInstrumentCapabilities;
            }
            return null;
        }



        public RadioChannel GetCurrentRadioChannel()
        {
            // Returns null when not ready. GetRadioChannelAsyn relies on this.
            if (IsReady)
            {
                return instrumentManager.GetCurrentRadioChannel();
            }
            return null;
        }

        public Task<GNSSRadio> GetInternalRadioParamters()
        {
            return instrumentManager.GetRadioParamters();
        }

        /// <summary>
        /// Queries what the receiver supports for one protocol. GetInternalRadioRelatedParameters
        /// builds its lists from this result.
        /// </summary>
        public GNSSRadio GetInternalRadioSupportedItems(string protocol)
        {
            return instrumentManager.GetInternalRadioSupportedItems(protocol);
        }
        /// <summary>
        /// 根据输入的参数 获取RTK Network的mount points...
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
        public Task<IReadOnlyList<string>> GetRTKNetMountPoints(LinkParameterType linkParameterType, string broadcastFormat, string ip, int port,
            string apn = "", string pin = "", string userNameGprs = "", string passwordGprs = "")
        {
            // When not ready, the method returns an empty list in a completed task. The link type
            // is sent by name.
            if (IsReady)
            {
                return instrumentManager.GetMountPoints(linkParameterType.ToString(), ip, port, apn, pin, userNameGprs, passwordGprs);
            }
            return Task.FromResult(new List<string>() as IReadOnlyList<string>);
        }

        public Task<ReturnCode> SetInternalRadioParameters(string protocol,
                    int speed,
                    string sensitivity,
                    bool scrambler,
                    bool errorCorrection,
                    double power)
        {
            // The values go straight to the instrument manager without an IsReady check. The
            // GNSSRadio overload below unpacks into this one.
            return instrumentManager.SetInternalRadioParameters(protocol, speed, sensitivity, scrambler, errorCorrection, power);
        }

        public async Task<bool> SetSatelliteTrack(List<SatelliteTrack> useSatelliteTrack)
        {
            if (IsReady)
            {
                // Returns true only when ready and the instrument reports success. A busy receiver
                // and a failed call both give false.
                ReturnCode code = await instrumentManager.SetSatelliteTrack(useSatelliteTrack);
                if (code.IsSuccess())
                    return true;
            }
            return false;
        }
        public async Task<bool> SetSatelliteMinElevation(double minimumElevation)
        {
            if (IsReady)
            {
                ReturnCode code = await instrumentManager.SetSatelliteMinElevation(minimumElevation);
                if (code.IsSuccess())
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Enables first, then disables. The disable list is sent only after the enable succeeds,
        /// and the result is true only when both succeed. If the disable fails, the enables already
        /// applied stay in effect.
        /// </summary>
        public async Task<bool> SetSatellite(List<Satellite> SatelliteEnableList, List<Satellite> SatelliteDisableList)
        {
            if (IsReady)
            {
                ReturnCode code = await instrumentManager.SetSatellite(SatelliteEnableList, true);
                if (code.IsSuccess())
                {
                    ReturnCode codeDiable = await instrumentManager.SetSatellite(SatelliteDisableList, false);
                    if (codeDiable.IsSuccess())
                    {
                        return true;
                    } 
                }
            }
            return false;
        }



        #endregion

        #region Static Survey
        #region Start & Stop static survey
        /// <summary>
        /// 开始静态任务...
        /// </summary>
        /// <param name="name"></param>
        /// <param name="code"></param>
        /// <param name="interval"></param>
        /// <param name="duration"></param>
        /// <param name="antennaHeight"></param>
        /// <param name="measureMethod"></param>
        /// <returns></returns>
        public async Task<ReturnCode> StartStaticSurvey(string name, string code, double interval, int duration, double antennaHeight, string measureMethod, SurveyType surveyType = SurveyType.ConventionalStaticSvr)
        {
            // The ordinary static survey call. surveyType defaults to ConventionalStaticSvr.
            if (IsReady)
                return (await instrumentManager.StartStaticSurvey(surveyType, name, code, interval, duration, antennaHeight, measureMethod));
            else
                return ReturnCode.RECEIVER_BUSY;
            
        }
        /// <summary>
        /// 停止静态任务..
        /// </summary>
        /// <returns></returns>
        public async Task<ReturnCode> StopStaticSurvey()
        {
            if (IsReady)
                return (await instrumentManager.StopStaticSurvey());
            else
                return ReturnCode.RECEIVER_BUSY;
        }
        #endregion
        #region Start & Stop Stop&Go static survey
        /// <summary>
        /// 开始Stop&Go静态任务...
        /// </summary>
        /// <param name="interval"></param>
        /// <param name="duration"></param>
        /// <param name="antennaHeight"></param>
        /// <param name="measureMethod"></param>
        /// <returns></returns>
        public async Task<ReturnCode> StartStopAndGoSurvey(double interval, int duration, double antennaHeight, string measureMethod, SurveyType surveyType = SurveyType.ConventionalStopAndGo)
        {
            // Stop-and-go reuses the static-survey instrument call with empty name and code.
            // surveyType defaults to ConventionalStopAndGo.
            if (IsReady)
                return (await instrumentManager.StartStaticSurvey(surveyType, string.Empty, string.Empty, interval, duration, antennaHeight, measureMethod));
            else
                return ReturnCode.RECEIVER_BUSY;

        }
        /// <summary>
        /// 停止Stop&Go静态任务..
        /// </summary>
        /// <returns></returns>
        public async Task<ReturnCode> StopStopAndGoSurvey()
        {
            // The saved session settings are cleared first, even when the receiver is busy. After
            // this, IsContinueFastStatic is false and ContinueStaticLogSession returns
            // InternalError until a new session is started through the saving overload.
            fastStatic = null;
            if (IsReady)
                return (await instrumentManager.StopStaticSurvey());
            else
                return ReturnCode.RECEIVER_BUSY;
        }
        #endregion
        #region start & stop  logging mode

        /// <summary>
        /// Point occupations inside a stop-and-go session. Begin and end are separate instrument
        /// calls taking the same name, code, antenna height and method.
        /// </summary>
        public async Task<ReturnCode> StartStopAndGoSurveyLog(string name, string code, double antennaHeight, string measureMethod)
        {
            if (IsReady)
                return (await instrumentManager.BeginPointOccupation(name, code, antennaHeight, measureMethod));
            else
                return ReturnCode.RECEIVER_BUSY;
        }

        public async Task<ReturnCode> StopStopAndGoSurveyLog(string name, string code, double antennaHeight, string measureMethod)
        {
            if (IsReady)
                return (await instrumentManager.EndPointOccupation(name, code, antennaHeight, measureMethod));
            else 
                return ReturnCode.RECEIVER_BUSY;
        }
        #endregion
        /// <summary>
        /// Forwards to the seven-argument overload. directory and fileName do not reach the
        /// instrument manager.
        /// </summary>
        public Task<ReturnCode> StartStaticSurvey(string name, string code, double interval, int duration, double antennaHeight, string measureMethod, string directory, string fileName, SurveyType surveyType)
        {
            return StartStaticSurvey(name, code, interval, duration, antennaHeight, measureMethod, surveyType);
        }

        /// <summary>
        /// The settings of a started session are kept for ContinueStaticLogSession.
        /// </summary>
        public async Task<ReturnCode> StartStopAndGoSurvey(double interval, int duration, double antennaHeight, string measureMethod, string directory, string fileName, SurveyType surveyType)
        {
            // The settings are kept only after a successful start, which is what
            // ContinueStaticLogSession replays.
            var code = await StartStopAndGoSurvey(interval, duration, antennaHeight, measureMethod, surveyType);
            if (code.IsSuccess())
            {
                fastStatic = Tuple.Create(interval, duration, antennaHeight, measureMethod, surveyType);
            }
            return code;
        }

        /// <summary>
        /// Forwards without directory and fileName; the same applies to the stop overload below.
        /// </summary>
        public Task<ReturnCode> StartStopAndGoSurveyLog(string name, string code, double antennaHeight, string measureMethod, string directory, string fileName)
        {
            return StartStopAndGoSurveyLog(name, code, antennaHeight, measureMethod);
        }

        public Task<ReturnCode> StopStopAndGoSurveyLog(string name, string code, double antennaHeight, string measureMethod, string directory, string fileName)
        {
            return StopStopAndGoSurveyLog(name, code, antennaHeight, measureMethod);
        }

        /// <summary>
        /// True only when a session's settings are kept, the receiver is ready, and the last
        /// log-info event did not report Active.
        /// </summary>
        public bool IsContinueFastStatic
        {
            get { return fastStatic != null && IsReady && !loggingState.IsLogging; }
        }

        /// <summary>
        /// Restarts through the overload that does not save, so the kept settings remain as they
        /// were. With no kept settings, the method returns InternalError in a completed task
        /// without calling the instrument.
        /// </summary>
        public Task<ReturnCode> ContinueStaticLogSession()
        {
            if (fastStatic == null)
            {
                return Task.FromResult(ReturnCode.InternalError);
            }
            return StartStopAndGoSurvey(fastStatic.Item1, fastStatic.Item2, fastStatic.Item3, fastStatic.Item4, fastStatic.Item5);
        }

        /// <summary>
        /// Corrections come from one source at a time, so disconnecting it stops RTK.
        /// </summary>
        public async Task<ReturnCode> DisconnectCorrectionSourceAsync(LinkParameterType linkParameterType)
        {
            // The link type does not change the call: StopRTK is sent for every link type.
            if (!IsReady)
            {
                return ReturnCode.RECEIVER_BUSY;
            }
            return await instrumentManager.StopRTK();
        }

        /// <summary>
        /// The capability argument is not read. The method returns the current channel, or null
        /// when not ready, as a completed task.
        /// </summary>
        public Task<RadioChannel> GetRadioChannelAsyn(GnssInstrumentCapability instrumentCapability)
        {
            return Task.FromResult(GetCurrentRadioChannel());
        }

        public IEnumerable<string> ListSupportedRadioModes()
        {
            return instrumentManager.ListSupportedRadioModes();
        }

        /// <summary>
        /// The items the receiver supports for the protocol; each list holds the values it offers
        /// when it has that item, and is empty otherwise.
        /// </summary>
        public void GetInternalRadioRelatedParameters(string protocol, out GNSSRadio gnssRadio, out List<int> speeds, out List<double> powers, out List<string> sensitivities)
        {
            // Each Has flag chooses between copying the supported values and returning an empty
            // list. An item the protocol lacks therefore yields an empty list, while gnssRadio is
            // returned as the instrument manager gave it.
            gnssRadio = instrumentManager.GetInternalRadioSupportedItems(protocol);
            speeds = gnssRadio.HasSpeed ? gnssRadio.SupportedSpeeds.ToList() : new List<int>();
            powers = gnssRadio.HasPower ? gnssRadio.SupportedPowers.ToList() : new List<double>();
            sensitivities = gnssRadio.HasSensitivity ? gnssRadio.SupportedSensitivities.ToList() : new List<string>();
        }

        public Task<ReturnCode> SetInternalRadioParameters(GNSSRadio gnssRadio)
        {
            // Fec is passed as the errorCorrection argument. The other fields map by name.
            return SetInternalRadioParameters(gnssRadio.Protocol, gnssRadio.Speed, gnssRadio.Sensitivity, gnssRadio.Scrambler, gnssRadio.Fec, gnssRadio.Power);
        }

        /// <summary>
        /// The receiver's antenna type id and serial number; the instrument manager takes no antenna
        /// setting, so they are kept here.
        /// </summary>
        public bool SetAntenna(int antennaId, string antennaSerialNumber)
        {
            // Always returns true. The values are only stored in the two fields below.
            this.antennaId = antennaId;
            this.antennaSerialNumber = antennaSerialNumber;
            return true;
        }

        /// <summary>
        /// A Func&lt;bool&gt; event; the datum handler and TestBroadcastRtcm both raise it and
        /// ignore its result.
        /// </summary>
        public event Func<bool> OnDatumRtcmRecieved;
        public event Action<int, string, bool, Action<bool>> OnDatumRtcmUpdate;

        /// <summary>
        /// Plays the broadcast RTCM datum messages of a receiver: 1 a datum message arrived, 2 the
        /// first datum file, 3 a changed datum file.
        /// </summary>
        public void TestBroadcastRtcm(int step)
        {
            // Step 1 raises only the arrival event. Steps 2 and 3 raise the update event with
            // recreate 0 and the fixed test file name, and differ only in firstRcv: true for 2,
            // false for 3. The callback they pass does nothing. Any other step raises nothing.
            switch (step)
            {
                case 1:
                    OnDatumRtcmRecieved?.Invoke();
                    break;
                case 2:
                case 3:
                    OnDatumRtcmUpdate?.Invoke(0, TestRtdFileName, step == 2, keep => { });
                    break;
            }
        }

        private const string TestRtdFileName = "BroadcastRtcm.rtd";
        /// <summary>
        /// Interval, duration, antenna height, measure method and survey type of the last
        /// successfully started stop-and-go session, kept for ContinueStaticLogSession; null when
        /// none is kept.
        /// </summary>
        private Tuple<double, int, double, string, SurveyType> fastStatic;
        /// <summary>
        /// Set only by SetAntenna.
        /// </summary>
        private int antennaId;
        private string antennaSerialNumber;

        public async Task<ReturnCode> StartStaticCheck()
        {
            // Returns RECEIVER_BUSY without a call when the instrument is not ready.
            if (IsReady)
                return (await instrumentManager.StartStaticCheck());
            else
                return ReturnCode.RECEIVER_BUSY;
        }
        public StaticParamPoco GetStaticSurveyReport(bool isStatic = true)
        {
            try
            {
                Tuple<string, DateTime, DateTime> session;
                // isStatic selects the static report key or the stop-and-go report key. Set and
                // Create use the same choice.
                var sessionKey = (isStatic ? ConfigTags.StaticSurveyReport : ConfigTags.StopAndGoSurveyReport);
                // A missing report is created with defaults and stored, so the first read of a key
                // also writes it.
                if (!configManager.TryGetValueWithTime(sessionKey, out session).IsSuccess())
                {
                    return CreateStaticSurveyReport(isStatic);
                }
                var staticParamPoco = session.Item1.DeserialContent<StaticParamPoco>();
                staticParamPoco.UpdateTime = session.Item3.ToLocalTime();
                return staticParamPoco;
            }
            catch (Exception e)
            {
                // Any exception, such as a failed deserialize, is logged, and null is returned.
                Logger<ReceiverService>(this).Error(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Stores the caller's object under the chosen key without stamping UpdateTime, unlike the
        /// rover and base updates. Exceptions are logged and give false.
        /// </summary>
        public bool SetStaticSurveyReport(StaticParamPoco staticParamPoco, bool isStatic = true)
        {
            try
            {
                string key = (isStatic ? ConfigTags.StaticSurveyReport : ConfigTags.StopAndGoSurveyReport);
                string val = staticParamPoco.SerialContent();
                return configManager.Update(key, val).IsSuccess();
            }
            catch (Exception e)
            {
                Logger<ReceiverService>(this).Error(e.ToString());
            }
            return false;
        }

        public StaticParamPoco CreateStaticSurveyReport(bool isStatic = true)
        {
            string key = (isStatic ? ConfigTags.StaticSurveyReport : ConfigTags.StopAndGoSurveyReport);
            // new DateTime() is DateTime.MinValue, and the interval starts at 1.
            StaticParamPoco staticParamPoco = new StaticParamPoco
            {
                UpdateTime = new DateTime(),
                interval = 1,
            };
            var val = staticParamPoco.SerialContent();
            if (configManager.Add(key, val, false).IsSuccess())
            {
                Tuple<string, DateTime, DateTime> tmpTuSession;
                // The new key is read back. If that read fails, the key is removed and null
                // returned, so a report is returned only when it can be read again.
                if (!configManager.TryGetValueWithTime(key, out tmpTuSession).IsSuccess())
                {
                    configManager.Remove(key);
                    return null;
                }
                else
                {
                    return staticParamPoco;
                }
            }
            return null;
        }
        #endregion

        #region Internal Memory
        public async Task<ReturnCode> DeleteAllFiles()
        {
            // Each file operation here returns RECEIVER_BUSY when not ready, and the listing
            // returns an empty list instead.
            if (IsReady)
            {
                return (await instrumentManager.DeleteAllFiles());
            }
            return ReturnCode.RECEIVER_BUSY;
        }

        public async Task<IReadOnlyList<ReceiverFileInfo>> GetReceiverFileInfos()
        {
            if (IsReady)
            {
                return (await instrumentManager.GetReceiverFileInfos());
            }
            return new List<ReceiverFileInfo>();
        }

        /// <summary>
        /// Read straight from the instrument manager without an IsReady check. Download progress
        /// arrives through OnDownloadFileProgress.
        /// </summary>
        public string DownloadDirectory => instrumentManager.DownloadDirectory;
        public async Task<ReturnCode> DownloadReceiverFile(string filename, string dest_path)
        {
            if (IsReady)
            {
                return (await instrumentManager.DownloadReceiverFile(filename, dest_path));
            }
            return ReturnCode.RECEIVER_BUSY;
        }

        /// <summary>
        /// Cancelling also requires a ready receiver; otherwise RECEIVER_BUSY is returned without a
        /// call.
        /// </summary>
        public async Task<ReturnCode> CancelDownloadReceiverFile()
        {
            if (IsReady)
            {
                return (await instrumentManager.CancelDownloadReceiverFile());
            }
            return ReturnCode.RECEIVER_BUSY;
        }

        public async Task<ReturnCode> DeleteFile(string filename)
        {
            if (IsReady)
            {
                return (await instrumentManager.DeleteFile(filename));
            }
            return ReturnCode.RECEIVER_BUSY;
        }
        #endregion
        #endregion

        #region Properties
        /// <summary>
        /// The setter replaces the cached object, and the next log-info event then changes the
        /// fields of whatever object is held at that time.
        /// </summary>
        public LoggingState LoggingState { get => loggingState; set => loggingState = value; }
        /// <summary>
        /// Overwritten by the next reference-station event.
        /// </summary>
        public ReferenceStation ReferenceStation { get => referenceStation; set => referenceStation = value; }
        public GnssSurveyState SurveyState => instrumentManager.Surveystate;

        /// <summary>
        /// Replaced with a new list on every satellite event. The private setter keeps outside code
        /// from swapping it.
        /// </summary>
        public List<SatelliteDetails> LastSatelliteStatus { get; private set; }
        #endregion

        #region Fields
        private IGnssInstrumentManager instrumentManager;
        private IConfigureManager configManager;
        private IPositionManager positionManager;
        private ReferenceStation referenceStation;
        #endregion


        /// <summary>
        /// Read live from the instrument manager on each access, so every busy check reflects the
        /// state at the moment of the request.
        /// </summary>
        public bool IsReady => instrumentManager.IsReady;

        public double MinElevation => instrumentManager.MinElevation;

        public List<SatelliteTrack> SatelliteTrackList => instrumentManager.SatelliteTrackList;

        public List<string> MeasurementMethod => instrumentManager.MeasurementMethod;
    }
}
