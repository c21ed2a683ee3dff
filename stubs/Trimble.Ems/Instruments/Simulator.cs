// Stand-in of the instruments themselves: one simulated GNSS receiver and one simulated total station, found
// by a Bluetooth scan. Where they stand comes from the device settings: the file simulator.json in the device
// folder (DEVICE_DIR), or the environment variable SIMULATOR_SETTINGS holding the same JSON; both are re-read
// at each reading, so a test can move the antenna and the target while the app runs. Keys (any left out keep
// their default): antennaLatitude, antennaLongitude, antennaHeight, stationEast, stationNorth, stationElevation,
// stationInstrumentHeight, stationOrientation, stationFace, targetEast, targetNorth, targetElevation, batteryPercent,
// bluetoothOn, baseDatum, targetRefused. Example: {"antennaLatitude": 39.9, "antennaLongitude": 116.4, "targetEast": 1010.0}
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Trimble.Ems.Bsi.Device;

namespace Trimble.Ems.Bsi.Simulation
{
    /// <summary>The settings of simulator.json; every value has a default.</summary>
    public class SimulatorSettings
    {
        /// <summary>GNSS antenna: latitude and longitude in degrees, ellipsoidal height in metres.</summary>
        public double AntennaLatitude { get; set; } = 39.904200;
        public double AntennaLongitude { get; set; } = 116.407400;
        public double AntennaHeight { get; set; } = 60.0;

        /// <summary>Total station set-up in the site grid (metres), its instrument height and the reading of its horizontal circle when it points north (degrees).</summary>
        public double StationEast { get; set; } = 1000.0;
        public double StationNorth { get; set; } = 1000.0;
        public double StationElevation { get; set; } = 100.0;
        public double StationInstrumentHeight { get; set; } = 1.5;
        public double StationOrientation { get; set; } = 0.0;

        /// <summary>The face the telescope is turned to by hand: 1 or 2.</summary>
        public int StationFace { get; set; } = 1;

        /// <summary>The prism or reflecting point the total station measures to, in the site grid (metres).</summary>
        public double TargetEast { get; set; } = 1030.0;
        public double TargetNorth { get; set; } = 1040.0;
        public double TargetElevation { get; set; } = 102.3;

        /// <summary>Battery level of both instruments (percent).</summary>
        public int BatteryPercent { get; set; } = 85;

        public bool BluetoothOn { get; set; } = true;

        /// <summary>The name of a library datum the simulated base broadcasts in RTCM datum messages; empty: it sends none.</summary>
        public string BaseDatum { get; set; } = string.Empty;

        /// <summary>The total station refuses every target it is sent (as a real one refuses a target it can't use).</summary>
        public bool TargetRefused { get; set; }
    }

    public static class Simulator
    {
        public const string ReceiverName = "SIMGNSS-0001";
        public const string ReceiverAddress = "00:00:00:00:00:01";
        public const string TotalStationName = "SIMTS-0002";
        public const string TotalStationAddress = "00:00:00:00:00:02";
        /// <summary>The simulated base receiver: only the receiver's own Bluetooth scan finds it, and its radio gives the corrections.</summary>
        public const string BaseReceiverName = "SIMGNSS-0003";
        public const string BaseReceiverAddress = "00:00:00:00:00:03";
        public const string ReceiverSerialNumber = "5000000001";
        public const string TotalStationSerialNumber = "7000000002";

        private static bool? bluetoothOn;
        private static SimulatorSettings lastSettings;

        /// <summary>The device clock; the device stand-in may set it to its own clock.</summary>
        public static Func<DateTime> Clock { get; set; } = () => DateTime.Now;

        /// <summary>The instruments a Bluetooth scan finds.</summary>
        public static IReadOnlyList<IBluetoothDeviceDesc> Devices
        {
            get
            {
                return new List<IBluetoothDeviceDesc>
                {
                    new BluetoothDeviceDesc(ReceiverName, ReceiverAddress),
                    new BluetoothDeviceDesc(TotalStationName, TotalStationAddress),
                };
            }
        }

        public static bool BluetoothOn
        {
            get { return bluetoothOn ?? Settings.BluetoothOn; }
            set { bluetoothOn = value; }
        }

        /// <summary>
        /// The settings as they are now: the environment variable wins over the file. While the file is being
        /// written and can't be read, the last settings read stay.
        /// </summary>
        public static SimulatorSettings Settings
        {
            get
            {
                try
                {
                    var text = Environment.GetEnvironmentVariable("SIMULATOR_SETTINGS");
                    var file = Path.Combine(Trimble.Ems.Cross.DeviceFolder.Path, "simulator.json");
                    if (string.IsNullOrWhiteSpace(text) && File.Exists(file))
                    {
                        text = File.ReadAllText(file);
                        if (string.IsNullOrWhiteSpace(text))
                        {
                            return lastSettings ?? new SimulatorSettings();
                        }
                    }
                    lastSettings = string.IsNullOrWhiteSpace(text)
                        ? new SimulatorSettings()
                        : JsonSerializer.Deserialize<SimulatorSettings>(text, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                }
                catch (Exception ex)
                {
                    Trimble.Ems.Cross.Log.Logger<SimulatorSettings>().Error("simulator settings: " + ex.Message);
                }
                return lastSettings ?? new SimulatorSettings();
            }
        }

        /// <summary>The folder that plays the GNSS receiver's internal memory.</summary>
        public static string ReceiverMemoryFolder
        {
            get
            {
                var folder = Path.Combine(Trimble.Ems.Cross.DeviceFolder.Path, "instruments", ReceiverName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>Where files downloaded from the receiver go on the handheld.</summary>
        public static string DownloadFolder
        {
            get
            {
                var folder = Path.Combine(Trimble.Ems.Cross.DeviceFolder.Path, "ReceiverFiles");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
