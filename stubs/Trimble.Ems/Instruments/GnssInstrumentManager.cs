// Stand-in of a GNSS receiver (the simulated receiver SIMGNSS-0001) behind the vendor SDK's GNSS manager.
// Once connected it gives one position a second of the device clock (Simulator.Clock), from the antenna
// location of the device settings.
// Radio RTK gives a fixed solution from a simulated base, Bluetooth RTK from the base receiver picked from the
// scan, network RTK once the NTRIP caster or server the user names (over this machine's network) sends data.
// A network base and RTX need servers that can't be had here, so they answer NoServer. Static and stop-and-go
// logging write text files into the receiver's memory, a folder under the device folder.
using System;
using System.Collections.Generic;
using System.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Device;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Bsi.Simulation;
using Trimble.Ems.Definition;

namespace Trimble.Ems.Lsi
{
    [Export(typeof(IGnssInstrumentManager))]
    [Shared]
    public class GnssInstrumentManager : SimulatedInstrumentManager, IGnssInstrumentManager, IDisposable
    {
        private static readonly string[] SatelliteSystems = { "GPS", "GLONASS", "BEIDOU", "GALILEO", "QZSS", "SBAS" };
        private static readonly int[] SatelliteCounts = { 9, 7, 8, 6, 2, 2 };
        private static readonly string[] DataFormats = { "CMR", "CMR+", "RTCM3" };
        private static readonly string[] RadioModes = { "Transparent", "TrimTalk450S", "TrimMark3", "Satel" };

        private readonly object sync = new object();
        private Timer timer;
        private readonly object tickLock = new object();
        private DateTime? lastEpoch;
        private int lastBatteryPercent = -1;
        private RtkMode rtkMode = RtkMode.None;
        private ReferenceStation referenceStation;
        private bool baseStreaming;
        private bool datumMessagesDue;
        private GNSSRadio radio;
        private RadioChannel radioChannel;
        private double minElevation = 10;
        private readonly Dictionary<string, bool> trackedSystems = SatelliteSystems.ToDictionary(x => x, x => true);
        private readonly HashSet<string> disabledSatellites = new HashSet<string>();
        private GnssSurveyState surveyState = GnssSurveyState.None;
        private LogSession logSession;
        private bool cancelDownload;

        private enum RtkMode { None, Rover, Base }

        private class LogSession
        {
            public string FilePath;
            public string SurveyType;
            public double Interval;
            public int Duration;
            public DateTime Started;
            public DateTime LastEpoch;
            public DateTime? OccupationStarted;
        }

        public GnssInstrumentManager()
        {
            radioChannel = SupportedRadioChannels()[0];
            radio = GetInternalRadioSupportedItems(RadioModes[0]);
        }

        /// <summary>Raised at each epoch with the position of the antenna; the position manager reports it.</summary>
        public event Action<IGnssPositionReading> OnReading;

        #region IInstrumentManager

        public InstrumentCapability InstrumentCapabilities
        {
            get
            {
                return new InstrumentCapability { SupportedDisconnectModes = new List<string> { DisconnectMode.Normal.ToString(), DisconnectMode.ShutDown.ToString(), DisconnectMode.Restart.ToString() } };
            }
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
                    Name = Simulator.ReceiverName,
                    Model = "SIMGNSS",
                    SerialNumber = Simulator.ReceiverSerialNumber,
                    FirmwareVersion = "1.00",
                    InstalledMemory = 512L * 1024 * 1024,
                    NumberOfChannels = 336,
                    ReceiverId = 1,
                    InternalAntennaId = 379,
                    AntennaSerialNumber = string.Empty,
                };
            }
        }

        public Task<ReturnCode> Connect(InstrumentConnectionType connectionType, string address)
        {
            if (!Simulator.BluetoothOn || !string.Equals(address, Simulator.ReceiverAddress, StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(ReturnCode.NotFound);
            }
            SetStatus(InstrumentStatus.Connected);
            SetStatus(InstrumentStatus.Ready, InstrumentStatus.InstrumentInfoReady);
            lock (sync)
            {
                timer?.Dispose();
                lastEpoch = null;
                timer = new Timer(x => OnTimer(), null, 100, 100);
            }
            OnTimer();
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> Disconnect(string mode)
        {
            lock (sync)
            {
                timer?.Dispose();
                timer = null;
                rtkMode = RtkMode.None;
                referenceStation = null;
                logSession = null;
                surveyState = GnssSurveyState.None;
                lastBatteryPercent = -1;
            }
            SetStatus(InstrumentStatus.Disconnected, InstrumentStatus.InstrumentUnLink);
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> CancelConnect()
        {
            return Task.FromResult(ReturnCode.Success);
        }
        #endregion

        #region IGnssInstrumentManager
        public event Action<IReadOnlyList<SatelliteDetails>> OnSatellitesUpdate;
        public event Action<ReferenceStation> OnReferenceStationUpdate;
        public event Action<int, string, bool, Action<bool>> OnDatumRtcmUpdate;
        public event Action<StaticLogInfo> OnLogInfoUpdate;
        public event Action<RtxInitializationState> OnRtxInitializationStateChanged;
        public event Action<GnssSurveyState> SurveyStateChanged;
        public event Action<int> OnDownloadFileProgress;

        public GnssInstrumentCapability GnssInstrumentCapabilities
        {
            get
            {
                return new GnssInstrumentCapability
                {
                    SupportSurveyLogSessionType = new List<string> { "StaticSingle", "FastStatic" },
                    SupportedCorrectionDataSource = new List<string>
                    {
                        CorrectionDataSourceType.RtkRadio.ToString(), CorrectionDataSourceType.RtkNetwork.ToString(),
                        CorrectionDataSourceType.RtkDirectIP.ToString(), CorrectionDataSourceType.RtkBluetooth.ToString(),
                        CorrectionDataSourceType.RtxTrimSvee.ToString(), CorrectionDataSourceType.RtxCMR.ToString(),
                    },
                    SupportedLinkTypes = new List<string>
                    {
                        LinkParameterType.Radio.ToString(), LinkParameterType.External.ToString(), LinkParameterType.GSM.ToString(),
                        LinkParameterType.Network.ToString(), LinkParameterType.BLUETOOTH.ToString(), LinkParameterType.INTERNAL_GNSS.ToString(),
                    },
                    SupportedSatelliteTypes = SatelliteSystems.ToList(),
                    SupportedRadioRoverDataFormats = DataFormats.ToList(),
                    SupportedRadioBaseDataFormats = DataFormats.ToList(),
                    SupportedBluetoothRoverDataFormats = DataFormats.ToList(),
                    SupportedBluetoothBaseDataFormats = DataFormats.ToList(),
                    SupportedDirectIPRoverDataFormats = DataFormats.ToList(),
                    SupportedDirectIPBaseDataFormats = DataFormats.ToList(),
                    SupportedNtripRoverDataFormats = DataFormats.ToList(),
                    SupportedRadioChannels = SupportedRadioChannels(),
                };
            }
        }

        public GnssSurveyState Surveystate
        {
            get { return surveyState; }
        }

        public double MinElevation
        {
            get { return minElevation; }
        }

        public List<SatelliteTrack> SatelliteTrackList
        {
            // Each system by its mask parameter name (Gps, Glonass, BeiDou, ...), as the tracking settings name it.
            get { return trackedSystems.Select(x => new SatelliteTrack { Type = MaskParameterName(x.Key), IsTrack = x.Value }).ToList(); }
        }

        /// <summary>The receiver's height measure methods: the uncorrected phase centre first, then one for each measure point of its antenna.</summary>
        public List<string> MeasurementMethod
        {
            get { return new List<string> { "Antenna phase center", "Bottom of antenna mount", "Center of bumper", "Bottom of antenna" }; }
        }

        public string DownloadDirectory
        {
            get { return Simulator.DownloadFolder; }
        }

        /// <summary>The receiver's own Bluetooth scan finds the simulated base receiver.</summary>
        public Task<IEnumerable<IBluetoothDeviceDesc>> ScanReceiverByBluetooth()
        {
            IEnumerable<IBluetoothDeviceDesc> found = new List<IBluetoothDeviceDesc> { new BluetoothDeviceDesc(Simulator.BaseReceiverName, Simulator.BaseReceiverAddress) };
            return Task.FromResult(found);
        }

        public Task<ReturnCode> StartRtk(string linkType, string correctionDataSourceType, string apn, string pin, string userNameGprs, string passwordGprs,
            int radioChannelId, int port, BaudRate rate, CharSize bits, Parity parity, StopBits stopBits,
            string ip, int tcpPort, string tcpUser, string tcpPassword, string broadcastFormat, string mountPoint, string deviceAddress,
            int baseIndex, double latitude, double longitude, double height, string name, string antennaType, double antennaHeight)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.RECEIVER_BUSY);
            }
            LinkParameterType link;
            Enum.TryParse(linkType, out link);
            var isBase = link == LinkParameterType.UseInternalRadio || link == LinkParameterType.UseExternalRadio
                || baseIndex >= 0 || !string.IsNullOrEmpty(name);
            // Over a phone or internet link a rover asks the caster or server named for corrections; a base's would go to
            // a server that can't be had here.
            if (link == LinkParameterType.GSM || link == LinkParameterType.Network || link == LinkParameterType.ConnectedOverCell
                || link == LinkParameterType.ConnectedOverInternet || !string.IsNullOrEmpty(ip))
            {
                if (isBase)
                {
                    return Task.FromResult(ReturnCode.NoServer);
                }
                return Task.Run(() =>
                {
                    var answer = ReceiveCorrections(correctionDataSourceType, ip, tcpPort, tcpUser, tcpPassword, mountPoint);
                    return answer.IsSuccess() ? Start(link, radioChannelId, false) : answer;
                });
            }
            // A Bluetooth rover takes corrections only from the base receiver picked from the scan.
            if (link == LinkParameterType.BSI && !isBase && !string.Equals(deviceAddress, Simulator.BaseReceiverAddress, StringComparison.OrdinalIgnoreCase))
            {
                return Task.FromResult(ReturnCode.NotFound);
            }
            return Task.FromResult(Start(link, radioChannelId, isBase));
        }

        private ReturnCode Start(LinkParameterType link, int radioChannelId, bool isBase)
        {
            lock (sync)
            {
                if (link == LinkParameterType.Radio && radioChannelId > 0)
                {
                    radioChannel = SupportedRadioChannels().FirstOrDefault(x => x.RadioChannelId == radioChannelId) ?? radioChannel;
                }
                rtkMode = isBase ? RtkMode.Base : RtkMode.Rover;
                surveyState = GnssSurveyState.InSurvey;
                // A base tells of its streaming at its first epoch, after the start has returned.
                baseStreaming = false;
                if (!isBase)
                {
                    // A rover's epochs begin again one timer period after the start, as at the connection; its base's
                    // datum messages come in the correction stream with the first of them.
                    datumMessagesDue = true;
                    lastEpoch = null;
                    timer?.Change(100, 100);
                    var settings = Simulator.Settings;
                    referenceStation = new ReferenceStation
                    {
                        ID = "0003",
                        Name = Simulator.BaseReceiverName,
                        Latitude = settings.AntennaLatitude + 0.0045,
                        Longtitude = settings.AntennaLongitude,
                        Height = settings.AntennaHeight,
                        AntennaHeight = 1.8,
                        AntennaID = 0,
                    };
                }
            }
            SurveyStateChanged?.Invoke(GnssSurveyState.InSurvey);
            return ReturnCode.Success;
        }

        /// <summary>
        /// Connects to the caster or server at ip:port (over this machine's network, within five seconds) and waits for its
        /// first correction data. An NTRIP source (IpBase) is first asked for the mount point, with the user's login; a caster
        /// that does not answer 200 refuses it. No answer gives NoServer, a refusal NotFound.
        /// </summary>
        private ReturnCode ReceiveCorrections(string correctionDataSourceType, string ip, int port, string user, string password, string mountPoint)
        {
            try
            {
                using (var client = new System.Net.Sockets.TcpClient())
                {
                    bool ntrip = correctionDataSourceType == Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.IpBase.ToString();
                    string login = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(user + ":" + password));
                    if (!OpenCaster(client, ip, port, ntrip ? mountPoint : null, "Authorization: Basic " + login + "\r\n"))
                    {
                        return ReturnCode.NoServer;
                    }
                    var stream = client.GetStream();
                    if (ntrip)
                    {
                        var status = new System.Text.StringBuilder();
                        int c;
                        while ((c = stream.ReadByte()) >= 0 && c != '\n')
                        {
                            status.Append((char)c);
                        }
                        if (!status.ToString().Contains(" 200 "))
                        {
                            return ReturnCode.NotFound;
                        }
                    }
                    int data;
                    while ((data = stream.ReadByte()) == '\r' || data == '\n')
                    {
                    }
                    return data >= 0 ? ReturnCode.Success : ReturnCode.NoServer;
                }
            }
            catch (Exception ex) when (ex is AggregateException || ex is IOException || ex is System.Net.Sockets.SocketException)
            {
                Trimble.Ems.Cross.Log.Logger<GnssInstrumentManager>(this).Info("No corrections from " + ip + ":" + port + ": " + ex.Message);
                return ReturnCode.NoServer;
            }
        }

        /// <summary>
        /// The simulated base broadcasts the datum of the device settings (baseDatum) in RTCM transformation messages; the
        /// receiver keeps it in an rtd file (the datum's parameters, JSON) in the geodata folder once the app accepts it.
        /// </summary>
        private void ReceiveDatumMessages(string baseName)
        {
            var datum = CrsLibrary.Instance.Datums.FirstOrDefault(x => x.Name == Simulator.Settings.BaseDatum);
            if (datum == null)
            {
                return;
            }
            string fileName = baseName + ".rtd";
            string path = CrsManager.GeofilePath(fileName);
            string content = Newtonsoft.Json.JsonConvert.SerializeObject(datum);
            bool first = !File.Exists(path);
            if (!first && File.ReadAllText(path) == content)
            {
                return;
            }
            OnDatumRtcmUpdate?.Invoke(2, fileName, first, keep =>
            {
                if (keep)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.WriteAllText(path, content);
                }
            });
        }

        /// <summary>RTX corrections come from a satellite or internet service that can't be had here.</summary>
        public Task<ReturnCode> StartRtx(string linkType, string correctionDataSourceType, string referenceFrame, string referenceFrameEpoch,
            string tectonicPlate, string stream, string apn, string pin, string user, string password)
        {
            return Task.FromResult(IsReady ? ReturnCode.NoServer : ReturnCode.RECEIVER_BUSY);
        }

        public Task<ReturnCode> StopRTK()
        {
            lock (sync)
            {
                rtkMode = RtkMode.None;
                referenceStation = null;
                surveyState = GnssSurveyState.None;
            }
            SurveyStateChanged?.Invoke(GnssSurveyState.None);
            return Task.FromResult(ReturnCode.Success);
        }

        /// <summary>
        /// Connects the client to the caster or server at ip:port (over this machine's network, within five seconds) and, for a
        /// path, sends it an NTRIP 1.0 request for that path with the header lines; false when it can't be reached.
        /// </summary>
        private static bool OpenCaster(System.Net.Sockets.TcpClient client, string ip, int port, string path, string headers)
        {
            if (!client.ConnectAsync(ip, port).Wait(5000))
            {
                return false;
            }
            client.ReceiveTimeout = 5000;
            if (path != null)
            {
                byte[] request = System.Text.Encoding.ASCII.GetBytes("GET /" + path + " HTTP/1.0\r\nUser-Agent: NTRIP " + Simulator.ReceiverName + "\r\n" + headers + "\r\n");
                client.GetStream().Write(request, 0, request.Length);
            }
            return true;
        }

        /// <summary>
        /// Asks the NTRIP caster at ip:port for its source table (an NTRIP 1.0 request, over this machine's network) and
        /// gives the mount points of its STR lines; a caster that can't be reached within five seconds gives none.
        /// </summary>
        public Task<IReadOnlyList<string>> GetMountPoints(string linkType, string ip, int port, string apn, string pin, string userNameGprs, string passwordGprs)
        {
            return Task.Run<IReadOnlyList<string>>(() =>
            {
                List<string> mountPoints = new List<string>();
                try
                {
                    using (var client = new System.Net.Sockets.TcpClient())
                    {
                        if (!OpenCaster(client, ip, port, string.Empty, "Accept: */*\r\n"))
                        {
                            return mountPoints;
                        }
                        var reader = new StreamReader(client.GetStream(), System.Text.Encoding.ASCII);
                        string line;
                        while ((line = reader.ReadLine()) != null && line.Trim() != "ENDSOURCETABLE")
                        {
                            string[] fields = line.Split(';');
                            if (fields[0] == "STR" && fields.Length > 1 && fields[1].Length > 0)
                            {
                                mountPoints.Add(fields[1]);
                            }
                        }
                    }
                }
                catch (Exception ex) when (ex is AggregateException || ex is IOException || ex is System.Net.Sockets.SocketException)
                {
                    Trimble.Ems.Cross.Log.Logger<GnssInstrumentManager>(this).Info("No source table from " + ip + ":" + port + ": " + ex.Message);
                }
                return mountPoints;
            });
        }

        /// <summary>The cell modem and the network carry RTK corrections (a rover's from an NTRIP caster or a server, a
        /// base's to a server); RTX comes over the network, the UHF radio or the GNSS antenna itself (satellite-delivered).</summary>
        public List<string> GetSupportedCorrectionDataSourceType(string linkType)
        {
            LinkParameterType link;
            List<string> sources = new List<string>();
            if (!Enum.TryParse(linkType, out link))
            {
                return sources;
            }
            if (link == LinkParameterType.GSM || link == LinkParameterType.Network)
            {
                sources.Add(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.IpBase.ToString());
                sources.Add(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.OwnNetwork.ToString());
                sources.Add(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.Hybrid.ToString());
            }
            if (link == LinkParameterType.Network || link == LinkParameterType.Radio || link == LinkParameterType.INTERNAL_GNSS)
            {
                sources.Add(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.RtxData.ToString());
            }
            return sources;
        }

        public IEnumerable<string> ListSupportedRTXDataStreams()
        {
            return new List<string> { Trimble.Ssi.Interfaces.Gnss.Rtk.RTXDataStream.RtxCe.ToString() };
        }

        public IEnumerable<string> ListSupportedRadioModes()
        {
            return RadioModes.ToList();
        }

        public IEnumerable<string> ListSupportedReferenceFrames(string correctionDataSourceType)
        {
            return new List<string> { ReferenceFrameRtx.ITRF2020.ToString() };
        }

        public IEnumerable<string> ListSupportedReferenceFrameEpochs(string correctionDataSourceType)
        {
            return new List<string> { Trimble.Ssi.Interfaces.Gnss.Rtk.ReferenceFrameEpoch.Unknown.ToString() };
        }

        public IEnumerable<TectonicPlateInfo> GetTectonicPlates(double latitude, double longitude, double height)
        {
            return new List<TectonicPlateInfo>();
        }

        public Task<IEnumerable<TectonicPlateInfo>> GetTectonicPlatesAsync(double latitude, double longitude, double height)
        {
            return Task.FromResult(GetTectonicPlates(latitude, longitude, height));
        }

        public bool IsSupportRtxQuickStart()
        {
            return false;
        }

        public Task<ReturnCode> RtxQuickStartInitialize(double latitude, double longitude, double height)
        {
            return Task.FromResult(ReturnCode.NoServer);
        }

        public Task<ReturnCode> RtxQuickStartCancel()
        {
            return Task.FromResult(ReturnCode.NoServer);
        }

        public Task<ReturnCode> RtxQuickStartComplete()
        {
            return Task.FromResult(ReturnCode.NoServer);
        }

        public RadioChannel GetCurrentRadioChannel()
        {
            return radioChannel;
        }

        public Task<GNSSRadio> GetRadioParamters()
        {
            return Task.FromResult(IsReady ? radio : null);
        }

        public GNSSRadio GetInternalRadioSupportedItems(string protocol)
        {
            var transparent = protocol == "Transparent";
            // The air speeds differ by protocol; power and sensitivity are the radio's own.
            return new GNSSRadio
            {
                Protocol = protocol,
                Speed = 9600,
                Sensitivity = "High",
                Power = 2.0,
                SupportedSpeeds = protocol == "TrimTalk450S" ? new List<int> { 4800, 9600 } : protocol == "TrimMark3" ? new List<int> { 9600, 19200 } : new List<int> { 4800, 9600, 19200 },
                SupportedPowers = new List<double> { 0.5, 2.0 },
                SupportedSensitivities = new List<string> { "Low", "Medium", "High", "Off" },
                HasSpeed = true,
                HasSensitivity = true,
                HasScrambler = !transparent,
                HasFec = !transparent,
                HasPower = true,
            };
        }

        public Task<ReturnCode> SetInternalRadioParameters(string protocol, int speed, string sensitivity, bool scrambler, bool errorCorrection, double power)
        {
            if (!IsReady)
            {
                return Task.FromResult(ReturnCode.RECEIVER_BUSY);
            }
            var settings = GetInternalRadioSupportedItems(protocol);
            settings.Speed = speed;
            settings.Sensitivity = sensitivity;
            settings.Scrambler = scrambler;
            settings.Fec = errorCorrection;
            settings.Power = power;
            radio = settings;
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> SetSatellite(List<Satellite> satellites, bool enable)
        {
            lock (sync)
            {
                foreach (var satellite in satellites ?? new List<Satellite>())
                {
                    var key = SatelliteKey(satellite.Type, satellite.Number);
                    if (enable)
                    {
                        disabledSatellites.Remove(key);
                    }
                    else
                    {
                        disabledSatellites.Add(key);
                    }
                }
            }
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> SetSatelliteMinElevation(double minimumElevation)
        {
            minElevation = minimumElevation;
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> SetSatelliteTrack(List<SatelliteTrack> satelliteTracks)
        {
            lock (sync)
            {
                foreach (var track in satelliteTracks ?? new List<SatelliteTrack>())
                {
                    var system = SatelliteSystems.FirstOrDefault(x => string.Equals(x, track.Type, StringComparison.OrdinalIgnoreCase));
                    if (system != null)
                    {
                        trackedSystems[system] = track.IsTrack;
                    }
                }
            }
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> StartStaticSurvey(SurveyType surveyType, string name, string code, double interval, int duration, double antennaHeight, string measureMethod)
        {
            if (!IsReady || logSession != null)
            {
                return Task.FromResult(ReturnCode.RECEIVER_BUSY);
            }
            var now = Simulator.Clock();
            var isStatic = surveyType != SurveyType.ConventionalStopAndGo;
            var fileName = (string.IsNullOrWhiteSpace(name) ? "SIM" : name.Trim()) + now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + ".dat";
            var session = new LogSession
            {
                FilePath = Path.Combine(Simulator.ReceiverMemoryFolder, fileName),
                SurveyType = isStatic ? "Static" : "FastStatic",
                Interval = interval > 0 ? interval : 1,
                Duration = duration,
                Started = now,
                LastEpoch = DateTime.MinValue,
            };
            File.WriteAllText(session.FilePath, string.Format(CultureInfo.InvariantCulture,
                "# {0} log of {1} {2}, started {3:o}\n# point {4} code {5}, antenna height {6} m ({7}), interval {8} s\n",
                session.SurveyType, Simulator.ReceiverName, Simulator.ReceiverSerialNumber, now, name, code, antennaHeight, measureMethod, session.Interval));
            lock (sync)
            {
                logSession = session;
            }
            SetStatus(InstrumentStatus.Running);
            SetStatus(InstrumentStatus.Ready);
            OnLogInfoUpdate?.Invoke(LogInfo(session));
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> StopStaticSurvey()
        {
            LogSession session;
            lock (sync)
            {
                session = logSession;
                logSession = null;
            }
            if (session == null)
            {
                return Task.FromResult(ReturnCode.Success);
            }
            File.AppendAllText(session.FilePath, string.Format(CultureInfo.InvariantCulture, "# stopped {0:o}\n", Simulator.Clock()));
            OnLogInfoUpdate?.Invoke(new StaticLogInfo { FileName = Path.GetFileName(session.FilePath), SurveyType = session.SurveyType, Logstate = "Inactive", Bytes = MemoryAvailable() });
            SetStatus(InstrumentStatus.Stopped);
            SetStatus(InstrumentStatus.Ready);
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> BeginPointOccupation(string name, string code, double antennaHeight, string measureMethod)
        {
            var session = logSession;
            if (session == null)
            {
                return Task.FromResult(ReturnCode.RECEIVER_BUSY);
            }
            session.OccupationStarted = Simulator.Clock();
            File.AppendAllText(session.FilePath, string.Format(CultureInfo.InvariantCulture, "# begin point {0} code {1}, antenna height {2} m ({3}) at {4:o}\n", name, code, antennaHeight, measureMethod, session.OccupationStarted));
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> EndPointOccupation(string name, string code, double antennaHeight, string measureMethod)
        {
            var session = logSession;
            if (session == null)
            {
                return Task.FromResult(ReturnCode.RECEIVER_BUSY);
            }
            session.OccupationStarted = null;
            File.AppendAllText(session.FilePath, string.Format(CultureInfo.InvariantCulture, "# end point {0} code {1} at {2:o}\n", name, code, Simulator.Clock()));
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> StartStaticCheck()
        {
            return Task.FromResult(IsReady ? ReturnCode.Success : ReturnCode.RECEIVER_BUSY);
        }

        public Task<IReadOnlyList<ReceiverFileInfo>> GetReceiverFileInfos()
        {
            IReadOnlyList<ReceiverFileInfo> files = new DirectoryInfo(Simulator.ReceiverMemoryFolder).GetFiles()
                .OrderBy(x => x.CreationTimeUtc)
                .Select(x => new ReceiverFileInfo { FileName = x.Name, Size = x.Length, Created = x.CreationTimeUtc })
                .ToList();
            return Task.FromResult(files);
        }

        /// <summary>Copies a file of the receiver's memory to the handheld, reporting progress in percent.</summary>
        public async Task<ReturnCode> DownloadReceiverFile(string fileName, string destinationPath)
        {
            var source = Path.Combine(Simulator.ReceiverMemoryFolder, Path.GetFileName(fileName ?? string.Empty));
            if (!File.Exists(source))
            {
                return ReturnCode.NotFound;
            }
            cancelDownload = false;
            Directory.CreateDirectory(destinationPath);
            var bytes = File.ReadAllBytes(source);
            var target = Path.Combine(destinationPath, Path.GetFileName(source));
            using (var stream = File.Create(target))
            {
                const int parts = 4;
                for (int part = 0; part < parts; part++)
                {
                    if (cancelDownload)
                    {
                        break;
                    }
                    int start = bytes.Length * part / parts;
                    int end = bytes.Length * (part + 1) / parts;
                    await stream.WriteAsync(bytes, start, end - start);
                    OnDownloadFileProgress?.Invoke((part + 1) * 100 / parts);
                }
            }
            if (cancelDownload)
            {
                File.Delete(target);
                return ReturnCode.ExceptionOccured;
            }
            return ReturnCode.Success;
        }

        public Task<ReturnCode> CancelDownloadReceiverFile()
        {
            cancelDownload = true;
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> DeleteFile(string fileName)
        {
            var file = Path.Combine(Simulator.ReceiverMemoryFolder, Path.GetFileName(fileName ?? string.Empty));
            if (!File.Exists(file))
            {
                return Task.FromResult(ReturnCode.NotFound);
            }
            var session = logSession;
            if (session != null && session.FilePath == file)
            {
                return Task.FromResult(ReturnCode.RECEIVER_BUSY);
            }
            File.Delete(file);
            return Task.FromResult(ReturnCode.Success);
        }

        public Task<ReturnCode> DeleteAllFiles()
        {
            var session = logSession;
            foreach (var file in Directory.GetFiles(Simulator.ReceiverMemoryFolder))
            {
                if (session == null || session.FilePath != file)
                {
                    File.Delete(file);
                }
            }
            return Task.FromResult(ReturnCode.Success);
        }
        #endregion

        /// <summary>One epoch of the receiver now: satellites, power, logging and the position.</summary>
        public void Tick()
        {
            Tick(Simulator.Clock());
        }

        private void Tick(DateTime now)
        {
            if (!IsReady)
            {
                return;
            }
            var settings = Simulator.Settings;
            var satellites = Satellites();
            var used = satellites.Where(x => x.Used).ToList();
            var fixedSolution = rtkMode == RtkMode.Rover;
            // The precision estimates change a little from one epoch to the next, as a receiver's do (below the shown decimals).
            double jitter = (now.Ticks / TimeSpan.TicksPerSecond % 1000) * 1e-8;
            var reading = new GnssPositionReading
            {
                TimeStamp = new DateTimeOffset(now),
                Latitude = settings.AntennaLatitude,
                Longitude = settings.AntennaLongitude,
                Height = settings.AntennaHeight,
                North = double.NaN,
                East = double.NaN,
                Elevation = double.NaN,
                HPrecision = (fixedSolution ? 0.008 : 1.5) + jitter,
                VPrecision = (fixedSolution ? 0.015 : 3.0) + jitter,
                PDOP = used.Count >= 4 ? Math.Round(1.0 + 12.0 / used.Count, 1) : double.NaN,
                SolutionType = fixedSolution ? "RTK Fixed" : "Autonomous",
                AgeOfCorrection = fixedSolution ? 1000 : double.NaN,
                RtxPositionType = string.Empty,
                ReferenceSystemReferenceFrame = string.Empty,
                ReferenceSystemEpoch = double.NaN,
                SatellitesTracked = satellites.GroupBy(x => x.Type).ToDictionary(x => x.Key, x => x.Count()),
                SatellitesUsed = used.GroupBy(x => x.Type).ToDictionary(x => x.Key, x => x.Count()),
            };

            OnSatellitesUpdate?.Invoke(satellites);
            // A running rover tells of its base with each epoch; a started base tells once that it streams.
            var station = referenceStation;
            if (rtkMode == RtkMode.Rover && station != null)
            {
                OnReferenceStationUpdate?.Invoke(station);
                if (datumMessagesDue)
                {
                    datumMessagesDue = false;
                    ReceiveDatumMessages(station.Name);
                }
            }
            if (rtkMode == RtkMode.Base && !baseStreaming)
            {
                baseStreaming = true;
                SetStatus(InstrumentStatus.Streaming);
                SetStatus(InstrumentStatus.Ready);
            }
            if (settings.BatteryPercent != lastBatteryPercent)
            {
                lastBatteryPercent = settings.BatteryPercent;
                RaisePowerStatusChanged();
            }
            LogEpoch(reading, now);
            OnReading?.Invoke(reading);
        }

        /// <summary>
        /// Gives one epoch for each whole second the device clock has moved on since the last one (at most ten at
        /// a time). A fault in a listener is logged; it does not stop the receiver.
        /// </summary>
        private void OnTimer()
        {
            if (!Monitor.TryEnter(tickLock))
            {
                return;
            }
            try
            {
                var now = Simulator.Clock();
                if (lastEpoch == null || now < lastEpoch.Value)
                {
                    lastEpoch = now;
                    Tick(now);
                    return;
                }
                int epochs = 0;
                while ((now - lastEpoch.Value).TotalSeconds >= 1 && epochs < 10)
                {
                    lastEpoch = lastEpoch.Value.AddSeconds(1);
                    Tick(lastEpoch.Value);
                    epochs++;
                }
                if (epochs == 10)
                {
                    lastEpoch = now;
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<GnssInstrumentManager>(this).Error(ex.ToString());
            }
            finally
            {
                Monitor.Exit(tickLock);
            }
        }

        private void LogEpoch(IGnssPositionReading reading, DateTime now)
        {
            var session = logSession;
            if (session == null)
            {
                return;
            }
            if (session.Duration > 0 && (now - session.Started).TotalSeconds >= session.Duration)
            {
                StopStaticSurvey();
                return;
            }
            if ((now - session.LastEpoch).TotalSeconds + 0.001 >= session.Interval)
            {
                session.LastEpoch = now;
                File.AppendAllText(session.FilePath, string.Format(CultureInfo.InvariantCulture, "{0:o} {1:F9} {2:F9} {3:F4}\n", now, reading.Latitude, reading.Longitude, reading.Height));
            }
            OnLogInfoUpdate?.Invoke(LogInfo(session));
        }

        private StaticLogInfo LogInfo(LogSession session)
        {
            return new StaticLogInfo
            {
                FileName = Path.GetFileName(session.FilePath),
                SurveyType = session.SurveyType,
                Logstate = "Active",
                Bytes = MemoryAvailable(),
                LoggingTime = session.OccupationStarted.HasValue ? (int)(Simulator.Clock() - session.OccupationStarted.Value).TotalSeconds : 0,
            };
        }

        private static long MemoryAvailable()
        {
            long used = new DirectoryInfo(Simulator.ReceiverMemoryFolder).GetFiles().Sum(x => x.Length);
            return 512L * 1024 * 1024 - used;
        }

        /// <summary>A fixed sky: each satellite's azimuth and elevation follow from its number.</summary>
        private List<SatelliteDetails> Satellites()
        {
            var list = new List<SatelliteDetails>();
            lock (sync)
            {
                for (int system = 0; system < SatelliteSystems.Length; system++)
                {
                    var type = SatelliteSystems[system];
                    if (!trackedSystems[type])
                    {
                        continue;
                    }
                    for (int number = 1; number <= SatelliteCounts[system]; number++)
                    {
                        double elevation = 5 + ((number * 37 + system * 11) % 80);
                        double snr = 30 + elevation / 4;
                        bool enabled = !disabledSatellites.Contains(SatelliteKey(type, number));
                        list.Add(new SatelliteDetails
                        {
                            Type = type,
                            Number = number,
                            Azimuth = (number * 47 + system * 29) % 360,
                            Elevation = elevation,
                            Enable = enabled,
                            Used = enabled && elevation >= minElevation && type != "SBAS",
                            SNR1 = snr,
                            SNR2 = snr - 3,
                            SNR2C = snr - 2,
                            SNR5 = snr - 1,
                        });
                    }
                }
            }
            return list;
        }

        private static string MaskParameterName(string system)
        {
            return Enum.GetNames(typeof(Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteMaskParameterType)).FirstOrDefault(x => string.Equals(x, system, StringComparison.OrdinalIgnoreCase)) ?? system;
        }

        private static string SatelliteKey(string type, int number)
        {
            return (type ?? string.Empty).ToUpperInvariant() + number.ToString(CultureInfo.InvariantCulture);
        }

        private static List<RadioChannel> SupportedRadioChannels()
        {
            return Enumerable.Range(1, 15).Select(x => new RadioChannel { RadioChannelId = x, Frequency = 410.0 + 0.5 * x }).ToList();
        }

        public void Dispose()
        {
            lock (sync)
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }

    /// <summary>One position of the simulated receiver.</summary>
    public class GnssPositionReading : IGnssPositionReading
    {
        public DateTimeOffset TimeStamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Height { get; set; }
        public double North { get; set; }
        public double East { get; set; }
        public double Elevation { get; set; }
        public double HPrecision { get; set; }
        public double VPrecision { get; set; }
        public double PDOP { get; set; }
        public string SolutionType { get; set; }
        public double AgeOfCorrection { get; set; }
        public string RtxPositionType { get; set; }
        public string ReferenceSystemReferenceFrame { get; set; }
        public double ReferenceSystemEpoch { get; set; }
        public IReadOnlyDictionary<string, int> SatellitesTracked { get; set; }
        public IReadOnlyDictionary<string, int> SatellitesUsed { get; set; }
    }
}
