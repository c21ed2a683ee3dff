// Stand-in of the vendor SDK (instruments): what a GNSS receiver reports - its capabilities, power, radio,
// satellites, reference station, logging sessions and the files in its memory.
using System;
using System.Collections.Generic;

namespace Trimble.Ems.Definition
{
    /// <summary>What the receiver supports; the lists hold the names the app compares with enum names.</summary>
    public class GnssInstrumentCapability
    {
        public IEnumerable<string> SupportSurveyLogSessionType { get; set; }
        public IEnumerable<string> SupportedCorrectionDataSource { get; set; }
        public IEnumerable<string> SupportedLinkTypes { get; set; }
        public IEnumerable<string> SupportedSatelliteTypes { get; set; }
        public List<string> SupportedRadioRoverDataFormats { get; set; }
        public List<string> SupportedRadioBaseDataFormats { get; set; }
        public IEnumerable<string> SupportedBluetoothRoverDataFormats { get; set; }
        public IEnumerable<string> SupportedBluetoothBaseDataFormats { get; set; }
        public IEnumerable<string> SupportedDirectIPRoverDataFormats { get; set; }
        public IEnumerable<string> SupportedDirectIPBaseDataFormats { get; set; }
        public IEnumerable<string> SupportedNtripRoverDataFormats { get; set; }
        public List<RadioChannel> SupportedRadioChannels { get; set; }
    }

    public class PowerStatus
    {
        public PowerStatus()
        {
        }

        public PowerStatus(PowerSourceType powerSource, int powerPercent, bool isCharging, string state)
        {
            PowerSource = powerSource;
            PowerPercent = powerPercent;
            IsCharging = isCharging;
            State = state;
        }

        public PowerSourceType PowerSource { get; set; }
        public int PowerPercent { get; set; }
        public bool IsCharging { get; set; }
        public string State { get; set; }
        public bool IsInternalProGnss { get; set; }
    }

    public class RadioChannel
    {
        public int RadioChannelId { get; set; }
        public double Frequency { get; set; }
    }

    /// <summary>Settings of the receiver's internal radio and which of them it has.</summary>
    public class GNSSRadio
    {
        public string Protocol { get; set; }
        public int Speed { get; set; }
        public string Sensitivity { get; set; }
        public bool Scrambler { get; set; }
        public bool Fec { get; set; }
        public double Power { get; set; }
        public bool HasSpeed { get; set; }
        public bool HasSensitivity { get; set; }
        public bool HasScrambler { get; set; }
        public bool HasFec { get; set; }
        public bool HasPower { get; set; }
        public List<int> SupportedSpeeds { get; set; }
        public List<double> SupportedPowers { get; set; }
        public List<string> SupportedSensitivities { get; set; }
    }

    public class Satellite
    {
        public Satellite(string type, int number)
        {
            Type = type;
            Number = number;
        }

        public string Type { get; set; }
        public int Number { get; set; }
    }

    public class SatelliteDetails
    {
        public string Type { get; set; }
        public int Number { get; set; }
        public double Azimuth { get; set; }
        public double Elevation { get; set; }
        public bool Used { get; set; }
        public bool Enable { get; set; }
        /// <summary>Signal to noise ratios (dB-Hz) on L1, L2, L2C and L5.</summary>
        public double SNR1 { get; set; }
        public double SNR2 { get; set; }
        public double SNR2C { get; set; }
        public double SNR5 { get; set; }
    }

    public class SatelliteTrack
    {
        public string Type { get; set; }
        public bool IsTrack { get; set; }
    }

    /// <summary>The base whose corrections the rover uses.</summary>
    public class ReferenceStation
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public double Latitude { get; set; }
        public double Longtitude { get; set; }
        public double Height { get; set; }
        public double AntennaHeight { get; set; }
        public int AntennaID { get; set; }
    }

    public enum RtxInitializationState
    {
        NotInitialized = 0,
        Initializing = 1,
        Initialized = 2,
        Failed = 3,
    }

    public enum TectonicPlate
    {
        Unknown = 0,
    }

    /// <summary>State of a static or stop-and-go logging session.</summary>
    public class StaticLogInfo
    {
        public string FileName { get; set; }
        public string SurveyType { get; set; }
        public string Logstate { get; set; }
        public long Bytes { get; set; }
        public int LoggingTime { get; set; }
    }

    /// <summary>A file in the receiver's memory.</summary>
    public class ReceiverFileInfo
    {
        public string FileName { get; set; }
        public long Size { get; set; }
        public DateTime Created { get; set; }
    }

    /// <summary>An option the receiver has, with the period it runs.</summary>
    public class Subscription
    {
        public string SubscriptionType { get; set; }
        public string Option { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
