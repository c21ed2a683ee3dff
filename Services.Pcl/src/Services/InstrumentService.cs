/*
 * Puts a GNSS instrument manager and an optical instrument manager behind one service, and keeps
 * the series, known devices and selected device in the configuration manager. Connection, status,
 * subscription and capability calls go to whichever manager the cached series or the
 * InstrumentType property picks. Status and power events from both managers reach two shared
 * handlers, which cache the last power status, clear UsedDevice on Connected, may start a static
 * check on Stopped, and re-raise some events to subscribers. ResetDriver stops the running driver
 * and starts the one for the requested category, recording that category and whether the start
 * failed. GetInstrumentSerie or SetInstrumentSerie fill the cached series, and routing, device
 * filtering and the choice of driver to stop all read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;

using Services.Pcl.Utils;
using Services.Pcl.Poco;
using Services.Pcl.Interface;
using System.Composition;

namespace Services.Pcl.Services
{
    /// <summary>
    /// With System.Composition, Shared makes the container hand out one instance to every importer
    /// of IInstrumentService, so the cached series, UsedDevice and driver state are common to all
    /// callers.
    /// </summary>
    [Shared]
    [Export(typeof(IInstrumentService))]
    public class InstrumentService : ServiceBase, IInstrumentService
    {
        #region Events
        /// <summary>
        /// Raised after LastPowerStatus has been updated, for power events from either manager.
        /// </summary>
        public event Action<PowerStatus> OnPowerStatusChanged;
        /// <summary>
        /// Raised only for the statuses the status handler lets through; the rest are swallowed.
        /// </summary>
        public event Action<InstrumentStatus> OnInstrumentStatusChanged;
        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// The container supplies all three managers; InitEvent dereferences both instrument
        /// managers at once, so neither may be null here.
        /// </summary>
        [ImportingConstructor]
        public InstrumentService(IGnssInstrumentManager gnssInstrumentManager, IOpticalInstrumentManager opticalInstrumentManager, IConfigureManager configManager)
        {
            // Only these two series are listed as supported, although SetInstrumentSeriesDriver
            // and the series filter also handle SP, SPS985, R2 and TotalStationNikon.
            supportedInstrumentSeries = new List<InstrumentSeries>() {
            InstrumentSeries.SPS585, InstrumentSeries.SPS985L};

            this.gnssInstrumentManager = gnssInstrumentManager;
            this.opticalInstrumentManager = opticalInstrumentManager;
            this.configManager = configManager;

            // InitFields must run before any event can arrive, so LastPowerStatus is never null
            // when read.
            InitFields();
            // Both managers share the same two handlers, so events from whichever manager is
            // active flow through one path.
            InitEvent();
        }

        /// <summary>
        /// Detaches the same handler delegates that InitEvent attached, so the managers no longer
        /// call into this object after release.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            try
            {
                if (gnssInstrumentManager != null)

                {
                    gnssInstrumentManager.OnInstrumentStatusChanged -= instrumentManager_OnInstrumentStatusChanged;
                    gnssInstrumentManager.OnPowerStatusChanged -= instrumentManager_OnPowerStatusChanged;
                }
                //opitical release event 
                if (opticalInstrumentManager != null)
                {
                    opticalInstrumentManager.OnInstrumentStatusChanged -= instrumentManager_OnInstrumentStatusChanged;
                    opticalInstrumentManager.OnPowerStatusChanged -= instrumentManager_OnPowerStatusChanged;
                }
            }
            catch (Exception ex)
            {
                // Any failure while unsubscribing is logged and not rethrown, so release always
                // finishes.
                this.Logger<InstrumentService>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Also used by Reset to restore the default power status after a disconnect or cancelled
        /// connect.
        /// </summary>
        private void InitFields()
        {
            // Default before any power event: internal battery, 0 as the second value, false, and
            // the healthy battery state as text.
            LastPowerStatus = new PowerStatus(PowerSourceType.InternalBattery, 0, false, BatteryState.BatteryHealthy.ToString());
        }

        private void InitEvent()
        {
            //GNSS
            gnssInstrumentManager.OnInstrumentStatusChanged += instrumentManager_OnInstrumentStatusChanged;
            gnssInstrumentManager.OnPowerStatusChanged += instrumentManager_OnPowerStatusChanged;
            opticalInstrumentManager.OnInstrumentStatusChanged += instrumentManager_OnInstrumentStatusChanged;
            opticalInstrumentManager.OnPowerStatusChanged += instrumentManager_OnPowerStatusChanged;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Stores the status before raising the event, so a subscriber that reads LastPowerStatus
        /// sees the new value.
        /// </summary>
        public void instrumentManager_OnPowerStatusChanged(PowerStatus obj)
        {
            LastPowerStatus = obj;
            if (this.OnPowerStatusChanged != null)
            {
                this.OnPowerStatusChanged(obj);
            }
        }

        /// <summary>
        /// A Connected status is raised with UsedDevice cleared. Only InstrumentInfoReady, InstrumentReady, InstrumentUnLink,
        /// Disconnected, Aligned, Running and Stopped are forwarded besides it; all other statuses are dropped here.
        /// </summary>
        private void instrumentManager_OnInstrumentStatusChanged(InstrumentStatus obj)
        {
            // A new connection drops the previous UsedDevice; Connect sets it again only after the
            // manager reports success.
            if (obj == InstrumentStatus.Connected)
            {
                UsedDevice = null;
                if (this.OnInstrumentStatusChanged != null)
                {
                    this.OnInstrumentStatusChanged(obj);
                }
                return;
            }
            if (obj == InstrumentStatus.InstrumentInfoReady || obj == InstrumentStatus.InstrumentUnLink
                || obj == InstrumentStatus.InstrumentReady || obj == InstrumentStatus.Disconnected || obj == InstrumentStatus.Aligned || obj == InstrumentStatus.Running || obj == InstrumentStatus.Stopped)
            {
                //only can startstatic when instrument type is gs,not ts
                if (obj == InstrumentStatus.Stopped && currentInstrumentSerie != InstrumentSeries.TotalStationNikon &&  gnssInstrumentManager.GnssInstrumentCapabilities.SupportSurveyLogSessionType.Contains("Check"))
                {
                    // The Stopped check reads only the cached series, not which manager sent the
                    // event, and it asks the GNSS manager's capabilities whether session types
                    // include "Check" before starting the check.
                    gnssInstrumentManager.StartStaticCheck();
                }

                if (this.OnInstrumentStatusChanged != null)
                {
                    this.OnInstrumentStatusChanged(obj);
                }
            }
        }

        /// <summary>
        /// In ACE version, we cannot launch different type of gs device at the same time. 
        /// We have to force the driver to launch right gs drive code after user swithed instrument serie setting.
        /// </summary>
        public async Task<bool> SetInstrumentSeriesDriver(InstrumentSeries series)
        {
            // Stays false for any series outside the switch, so an unknown value starts nothing.
            var result = false;
            switch (series)
            {
                case InstrumentSeries.None:
                    result = await this.ResetDriver(DriverCategory.None);
                    break;
                case InstrumentSeries.SP:
                    result = await this.ResetDriver(DriverCategory.SP);
                    break;
                case InstrumentSeries.SPS585:
                // All GNSS receiver series except SP share the GENERIC driver category, so
                // switching among them does not restart the driver once it has started.
                case InstrumentSeries.SPS985:
                case InstrumentSeries.SPS985L:
                case InstrumentSeries.R2:
                    result = await this.ResetDriver(DriverCategory.GENERIC);
                    break;
                case InstrumentSeries.TotalStationNikon:
                    result = await this.ResetDriver(DriverCategory.Optical);
                    break;
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Overload that checks a licence before changing drivers.
        /// </summary>
        public Task<bool> SetInstrumentSeriesDriver(InstrumentSeries series, string productName, string productId)
        {
            // The driver of a licensed product starts only when the licence service holds that product's licence.
            if (!Trimble.Licensing.LicensingFactory.CreateV1Licensing().HasProductLicense(productName, productId))
            {
                // Fails without touching any driver.
                return Task.FromResult(false);
            }
            return SetInstrumentSeriesDriver(series);
        }

        /// <summary>
        /// The names of the GNSS series that connect over Bluetooth, matched as in
        /// IsInstrumentInCurrentSeries.
        /// </summary>
        public bool IsBluetoothRtkSeries(string name)
        {
            // Upper-casing first makes every Contains check below case-insensitive; a null name
            // throws here.
            var instrumentName = name.ToUpperInvariant();
            return instrumentName.Contains("SP60") || instrumentName.Contains("SP_") || instrumentName.Contains("S-MAX")
                || instrumentName.Contains("SPS585") || instrumentName.Contains("SPS985") || instrumentName.Contains("R2");
        }

        /// <summary>
        /// Besides the series, setting this to OPTICAL sends every manager call to the optical
        /// manager.
        /// </summary>
        public PositionInstrumentType InstrumentType { get; set; }

        /// <summary>
        /// With filter false, every name passes whatever the series is. With filter true, the match
        /// is a substring test against the cached series, not a parameter.
        /// </summary>
        public bool IsInstrumentInCurrentSeries(string name, bool filter)
        {
            if (!filter)
                return true;
            // Upper-cased once, so the plain Contains calls below compare against upper-case
            // tokens.
            var instrumentName = name.ToUpperInvariant();
            switch (this.currentInstrumentSerie)
            {
                case InstrumentSeries.SP:
                    return instrumentName.Contains("SP60") || instrumentName.Contains("SP_") || instrumentName.ContainsCaseInsensitive("S-MAX");
                case InstrumentSeries.SPS585:
                    return instrumentName.Contains("SPS585");
                case InstrumentSeries.SPS985:
                    // A substring test, so "sps985l-01" becomes "SPS985L-01" and matches here as
                    // well as under SPS985L.
                    return instrumentName.Contains("SPS985");
                case InstrumentSeries.SPS985L:
                    return instrumentName.Contains("SPS985L");
                case InstrumentSeries.R2:
                    // Any name holding "R2" anywhere passes, for example "XR2B".
                    return instrumentName.Contains("R2");
                case InstrumentSeries.TotalStationNikon:
                    return instrumentName.Contains("FOCUS") || instrumentName.Contains("NIVO") || instrumentName.ContainsCaseInsensitive("DTM") || instrumentName.ContainsCaseInsensitive("NPL") || instrumentName.ContainsCaseInsensitive("NIKON");
                default:
                    // None and any other series match no name when filtering is on.
                    return false;
            }
        }

        /// <summary>
        /// Returns true at once when the same category is requested again and the last start did
        /// not fail; otherwise it stops one driver and starts the other.
        /// </summary>
        private async Task<bool> ResetDriver(DriverCategory category)
        {
            try
            {
                // Until a first reset runs, driverCategory holds the enum default and
                // driverStartFailed is false, so a first request for that default category returns
                // true without starting anything.
                if (!this.driverStartFailed && this.driverCategory.Equals(category))
                {
                    return true;
                }
                // The category is stored before the stop and start run. If StartDriver then fails
                // or throws, a later call with the same category retries the start.
                this.driverCategory = category;
                this.driverStartFailed = true;

                // Which driver is stopped depends on the cached series, or, when none is set, on
                // the new category; calling SetInstrumentSerie before this changes which manager
                // is stopped.
                if (this.currentInstrumentSerie == InstrumentSeries.None)
                {
                    if (category == DriverCategory.Optical)
                    {
                        this.opticalInstrumentManager.StopDriver();
                    }
                    else
                    {
                        this.gnssInstrumentManager.StopDriver();
                    }
                }
                else
                {
                    if (this.currentInstrumentSerie == InstrumentSeries.TotalStationNikon)
                    {
                        this.opticalInstrumentManager.StopDriver();
                    }
                    else
                    {
                        this.gnssInstrumentManager.StopDriver();
                    }
                }
                // The driver that starts is chosen only by the requested category.
                if (category == DriverCategory.Optical)
                {
                    var dr = await this.opticalInstrumentManager.StartDriver(category);
                    this.driverStartFailed = !dr.IsSuccess();
                    return dr.IsSuccess();
                }
                else
                {
                    var dr = await this.gnssInstrumentManager.StartDriver(category);
                    this.driverStartFailed = !dr.IsSuccess();
                    return dr.IsSuccess();
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves driverStartFailed true, so the next call with the same
                // category tries again.
                this.Logger<InstrumentService>().Error("ResetDriver failed: ", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads the persisted series and caches it in currentInstrumentSerie, which routing,
        /// filtering and driver resets all use.
        /// </summary>
        public InstrumentSeries GetInstrumentSerie()
        {
            try
            {
                string content;
                if (this.configManager.TryGetValue(ConfigTags.GnssInstrumentSerie, out content).IsSuccess())
                {
                    this.currentInstrumentSerie = ServiceMethod.DeserialContent<InstrumentSeries>(content);
                    return this.currentInstrumentSerie;
                }
                // When no value is stored yet, a None entry is written and None is cached.
                this.currentInstrumentSerie = CreateInstrumentSerie();
                return this.currentInstrumentSerie;
            }
            catch (Exception ex)
            {
                this.Logger<InstrumentService>().Error(ex.ToString());
                // On a failed read or deserialisation the cached field keeps its previous value;
                // only the return is None.
                return InstrumentSeries.None;
            }
        }

        public bool SetInstrumentSerie(InstrumentSeries instrumentSerie)
        {
            try
            {
                // The in-memory series changes before the write, so it stays changed even when the
                // configuration update fails.
                this.currentInstrumentSerie = instrumentSerie;

                string content = ServiceMethod.SerialContent(instrumentSerie);
                return this.configManager.Update(ConfigTags.GnssInstrumentSerie, content).IsSuccess();
            }
            catch (Exception ex)
            {
                this.Logger<InstrumentService>().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Every path returns None; the method exists to write a None entry for the series key.
        /// </summary>
        private InstrumentSeries CreateInstrumentSerie()
        {
            string content = ServiceMethod.SerialContent(InstrumentSeries.None);
            var result = this.configManager.Add(ConfigTags.GnssInstrumentSerie, content, false);
            if (result.IsSuccess())
            {
                string storedContent;
                if (!this.configManager.TryGetValue(ConfigTags.GnssInstrumentSerie, out storedContent).IsSuccess())
                {
                    // If the entry cannot be read back right after being added, it is removed so a
                    // later GetInstrumentSerie tries to create it again.
                    this.configManager.Remove(ConfigTags.GnssInstrumentSerie);
                    return InstrumentSeries.None;
                }
                return InstrumentSeries.None;
            }
            return InstrumentSeries.None;
        }

        /// <summary>
        /// The series argument only turns filtering on: None lists every stored device, and any
        /// other value filters against the cached series, not against the argument.
        /// </summary>
        public List<NamePoco> ListDevice(bool filter, InstrumentSeries series = InstrumentSeries.None)
        {
            // Returns null when the configuration manager gives null, and an empty list when no
            // stored device passes the filter.
            var devicesTime = this.configManager.GetValuesNameLike(ConfigTags.ReceiverDevicePattern);
            if (devicesTime != null)
            {
                var devicesList = new List<NamePoco>();
                devicesTime.ForEach(item =>
                {
                    // Item2 holds the serialized device here; its Item3 time, converted to local
                    // time, becomes the listed update time.
                    var txt = ServiceMethod.DeserialContent<DevicePoco>(item.Item2);
                    if (series == InstrumentSeries.None || IsInstrumentInCurrentSeries(txt.Name, filter))
                    {
                        devicesList.Add(new NamePoco() { Name = txt.Name, UpdateTime = item.Item3.ToLocalTime() });
                    }
                });
                return devicesList;
            }
            return null;
        }

        /// <summary>
        /// Looks the device up under the device key prefix plus the given name; returns null when
        /// no entry exists.
        /// </summary>
        public DevicePoco GetDevice(NamePoco poco)
        {
            var key = ConfigTags.ReceiverDeviceHead + poco.Name;
            Tuple<string, DateTime, DateTime> devicetime;
            if (this.configManager.TryGetValueWithTime(key, out devicetime).IsSuccess())
            {
                var device = ServiceMethod.DeserialContent<DevicePoco>(devicetime.Item1);
                if (device != null)
                {
                    // The stored time replaces any UpdateTime held inside the serialized device.
                    device.UpdateTime = devicetime.Item3.ToLocalTime();
                }
                return device;
            }
            return null;
        }

        /// <summary>
        /// The key comes from the name argument, not from poco.Name, so the two can differ; the
        /// passed object's UpdateTime is overwritten.
        /// </summary>
        public bool AddDevice(string name, DevicePoco poco)
        {
            poco.UpdateTime = DateTime.Now;
            var key = ConfigTags.ReceiverDeviceHead + name;
            var value = ServiceMethod.SerialContent(poco);
            return this.configManager.Add(key, value, false).IsSuccess();
        }

        /// <summary>
        /// Keyed by poco.Name, so it only reaches an entry added under that same name.
        /// </summary>
        public bool UpdateDevice(DevicePoco poco)
        {
            poco.UpdateTime = DateTime.Now;
            var key = ConfigTags.ReceiverDeviceHead + poco.Name;
            var value = ServiceMethod.SerialContent(poco);
            return this.configManager.Update(key, value).IsSuccess();
        }

        public bool DeleteDevice(NamePoco poco)
        {
            var key = ConfigTags.ReceiverDeviceHead + poco.Name;
            // Deleting the device that is also the selected one removes the selected entry too, so
            // GetSelectedDevice no longer returns a device with no stored entry.
            var dev = GetSelectedDevice();
            if (dev != null)
            {
                if (dev.Name == poco.Name)
                {
                    this.configManager.Remove(ConfigTags.ReceiverSelectedDevice);
                }
            }
            // The result reflects only removal of the device entry, not of the selected entry.
            return this.configManager.Remove(key).IsSuccess();
        }

        public bool SaveSelectedDevice(string name, DevicePoco poco)
        {
            string device;
            // The read only decides between Add and Update; the value read is not used.
            ReturnCode result = this.configManager.TryGetValue(ConfigTags.ReceiverSelectedDevice, out device);
            if (!result.IsSuccess())
            {
                result = this.configManager.Add(ConfigTags.ReceiverSelectedDevice, ServiceMethod.SerialContent(poco), false);
            }
            else
            {
                result = this.configManager.Update(ConfigTags.ReceiverSelectedDevice, ServiceMethod.SerialContent(poco));
            }
            return result.IsSuccess();
        }

        public DevicePoco GetSelectedDevice()
        {
            string device;
            if (this.configManager.TryGetValue(ConfigTags.ReceiverSelectedDevice, out device).IsSuccess())
            {
                return ServiceMethod.DeserialContent<DevicePoco>(device);
            }
            return null;
        }

        /// <summary>
        /// The instrumentType argument only gates the call; the manager used comes from the cached
        /// series and the InstrumentType property.
        /// </summary>
        public async Task<bool> Connect(PositionInstrumentType instrumentType, DevicePoco devicePoco, InstrumentConnectionType connectionType = InstrumentConnectionType.BluetoothSpp)
        {
            if (PositionInstrumentType.GNSS == instrumentType || PositionInstrumentType.OPTICAL == instrumentType)
            {
                // Connects by the device's MAC address over the given connection type, Bluetooth
                // SPP unless the caller says otherwise.
                var result = await this.instrumentManager.Connect(connectionType, devicePoco.MacAddress);
                if (result.IsSuccess())
                {
                    UsedDevice = devicePoco;
                    // UsedDevice is already set at this point, so a failed save returns false even
                    // though the instrument is connected.
                    return this.SaveSelectedDevice(devicePoco.Name, devicePoco);
                }
            }
            return false;
        }

        public async Task<bool> Disconnect(string mode)
        {
            var result = await this.instrumentManager.Disconnect(mode);
            if (result.IsSuccess())
            {
                // Only a successful disconnect clears UsedDevice and the cached power status; on
                // failure both stay as they were.
                Reset();
                return true;
            }
            return false;
        }

        public async Task<bool> CancelConnect()
        {
            var result = await this.instrumentManager.CancelConnect();
            if (result.IsSuccess())
            {
                // Same reset as after a disconnect, done only when cancelling succeeds.
                Reset();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restores the state a fresh service starts with: no used device and the default power
        /// status.
        /// </summary>
        private void Reset()
        {
            UsedDevice = null;
            InitFields();
        }
        #endregion

        #region Properties
        public InstrumentStatus InstrumentStatus
        {
            get
            {
                // Read from whichever manager is active, so changing the series or the type
                // changes the reported status.
                return this.instrumentManager.InstrumentStatus;
            }
        }

        public PowerStatus PowerStatus
        {
            get
            {
                // The live power status from the active manager, unlike LastPowerStatus, which is
                // the last value received from either manager.
                return this.instrumentManager.PowerStatus;
            }
        }

        public IEnumerable<Subscription> Subscriptions
        {
            get { return this.instrumentManager.GetSubscriptions(); }
        }

        public InstrumentCapability InstrumentCapability
        {
            get
            {
                // Returns null while the active manager is not ready.
                if (this.IsReady)
                {
                    return this.instrumentManager.InstrumentCapabilities;
                }
                return null;
            }
        }

        public InstrumentProperty InstrumentProperties
        {
            get
            {
                return this.instrumentManager.InstrumentProperties;
            }
        }

        public InstrumentSeries CurrentInstrumentSerie
        {
            get
            {
                return this.currentInstrumentSerie;
            }
        }

        public List<InstrumentSeries> SupportedInstrumentSeries
        {
            get
            {
                return this.supportedInstrumentSeries;
            }
        }

        /// <summary>
        /// Set by Connect on success and cleared by a Connected status, Disconnect and
        /// CancelConnect.
        /// </summary>
        public DevicePoco UsedDevice { get; set; }

        /// <summary>
        /// Only the power handler and InitFields write it.
        /// </summary>
        public PowerStatus LastPowerStatus
        {
            get;
            private set;
        }

        public bool IsReady
        {
            get
            {
                return this.instrumentManager.IsReady;
            }
        }

        /// <summary>
        /// Every call that goes through this property follows the selected series. Only
        /// TotalStationNikon, or the optical instrument type the app sets, picks the optical manager;
        /// every other value, None included, picks the GNSS manager. Changing the series or the type
        /// therefore changes which device Connect, Disconnect, the status properties and
        /// Subscriptions talk to.
        /// </summary>
        private IInstrumentManager instrumentManager
        {
            get
            {
                if (currentInstrumentSerie == InstrumentSeries.TotalStationNikon || InstrumentType == PositionInstrumentType.OPTICAL)
                {
                    return opticalInstrumentManager;
                }
                else
                {
                    return gnssInstrumentManager;
                }
            }
        }
        #endregion

        #region Fields
        private IGnssInstrumentManager gnssInstrumentManager;
        private IOpticalInstrumentManager opticalInstrumentManager;
        private IConfigureManager configManager;
        /// <summary>
        /// Category last requested from ResetDriver, stored before its start is attempted.
        /// </summary>
        private DriverCategory driverCategory;
        /// <summary>
        /// True from the moment a reset begins until a start reports success, so a failed or
        /// interrupted start is retried.
        /// </summary>
        private bool driverStartFailed;

        /// <summary>
        /// Filled by GetInstrumentSerie or SetInstrumentSerie; SetInstrumentSeriesDriver does not
        /// change it.
        /// </summary>
        private InstrumentSeries currentInstrumentSerie;
        private List<InstrumentSeries> supportedInstrumentSeries;
        #endregion
    }
}
