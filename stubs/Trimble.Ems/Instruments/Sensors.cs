// Stand-in of the vendor SDK (instruments): sensor kinds, connection kinds, the instrument's properties and
// capabilities, and the position filters. The properties and capabilities are those of the simulated models.
using System;
using System.Collections.Generic;

namespace Trimble.Ems.Bsi.Sensors
{
    public enum InstrumentConnectionType
    {
        BluetoothSpp = 0,
        Bluetooth = BluetoothSpp,
        // The app asks for a Bluetooth scan by either name.
        BleSpp = BluetoothSpp,
        WiFi = 2,
        Wifi = WiFi,
        Usb = 3,
        SerialUsbCom = 4,
        Wire = 5,
        Communications = 6,
    }

    /// <summary>The kind of instrument positions come from; a rover is a GNSS receiver, a conventional instrument a total station.</summary>
    public enum PositionInstrumentType
    {
        None = 0,
        GNSS = 1,
        GnssSensor = GNSS,
        Bsi = GNSS,
        BspSensor = GNSS,
        SPSeries = GNSS,
        Rover = GNSS,
        ROVER = GNSS,
        Rtk = GNSS,
        RTK = GNSS,
        OPTICAL = 2,
        Optical = OPTICAL,
        Optical_Instrument = OPTICAL,
        // A geodetic instrument is a total station: it has no rover/base set-up and measures traverses.
        GeodeticInstrument = OPTICAL,
        TotalStation = OPTICAL,
        ConventionalTotalStation = OPTICAL,
        TotalStationGns = 3,
        Robot = 4,
        HandHeld = 5,
        Tsc3 = HandHeld,
        DE310 = 6,
        Camera = 7,
        InternalNtrip = 8,
        LS = 9,
        Mockup = 10,
        NmeaDev = 11,
        Sapphire = 12,
        SputnikAndroidSensor = 13,
        SurveyorDirect = 14,
        Type_BaseAtBC615 = 15,
        Rtk2500 = 16,
        TrimbleSPSReceiver = 17,
        TrimbleTotalStation = 18,
    }

    public enum PositionProviderType
    {
        None = 0,
        Handheld = 1,
        Instrument = 2,
        // The connected receiver is the GNSS source the app means by GPS and Base.
        GPS = Instrument,
        Base = Instrument,
    }

    public enum DriverCategory
    {
        None = 0,
        SP = 1,
        GENERIC = 2,
        Optical = 3,
    }

    public enum DisconnectMode
    {
        Normal = 0,
        Hard = 1,
        Restart = 2,
        ShutDown = 3,
    }

    /// <summary>Facts the connected instrument reports about itself.</summary>
    public class InstrumentProperty
    {
        public string Name { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string FirmwareVersion { get; set; }
        public DateTime FirmwareExpireDate { get; set; }
        public DateTime FirmwareWarrantyDate { get; set; }
        public long InstalledMemory { get; set; }
        public int NumberOfChannels { get; set; }
        public int ReceiverId { get; set; }
        public int InternalAntennaId { get; set; }
        public string AntennaSerialNumber { get; set; }
    }

    /// <summary>What the connected instrument can do.</summary>
    public class InstrumentCapability
    {
        public IEnumerable<string> SupportedDisconnectModes { get; set; }
    }

    /// <summary>Any reading of a sensor carries the time it was taken.</summary>
    public interface ISensorReading
    {
        DateTimeOffset TimeStamp { get; }
    }

    /// <summary>How often the position manager reports a position.</summary>
    public enum ReportFrequency
    {
        OneHertz = 0,
    }

    /// <summary>A filter the position manager applies to each reading before it reports it.</summary>
    public abstract class PositionFilter
    {
    }

    /// <summary>Adds DeltaH to the height of each reading.</summary>
    public class PositionHeightFilter : PositionFilter
    {
        public double DeltaH { get; set; }
    }

    /// <summary>Gives each reading grid coordinates (North, East, Elevation) in the coordinate system Srid; 0 leaves them unset.</summary>
    public class PositionTranformationFilter : PositionFilter
    {
        public PositionTranformationFilter(int srid)
        {
            Srid = srid;
        }

        public int Srid { get; set; }
    }
}
