/*
 * Plain settings holders for an RTK or RTX receiver setup. RtkRtxPoco names the receiver and
 * gathers one object per correction transport (radio, network, Bluetooth), plus the RTX stream
 * settings and the base station configuration. The classes only hold values: none of them chooses
 * which transport is active or checks the values. Every nested object and list stays null until it
 * is assigned.
 */
using System.Collections.Generic;
using Trimble.Ems.Bsi.Communication;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Definition;

namespace Services.Pcl.Poco
{
    public class RtkRtxPoco : NamePoco
    {

        public string ReceiverName { get; set; }

        public string ReceiverSerialNumber { get; set; }

        public LinkParameterType LinkParameterType { get; set; }

        //CorrectionLink

        public CorrectionDataSourceType CorrectionDataSourceType { get; set; }

        //Radio source communication

        public RTKRadioPoco RtkRadio { get; set; }

        //Network communication

        public RtkNetworkPoco RtkNetwork { get; set; }

        //Bluetooth communication

        public RtkBluetoothPoco RtkBluetooth { get; set; }

        public RtxPoco RtxPoco { get; set; }

        //Base Config
        public BaseConfig baseConfig { get; set; }

    }

    //Radio source communication
    public class RTKRadioPoco : object
    {
        //true :internal radio
        private bool isDefault = true;
        /// <summary>
        /// Starts true, which the field's comment ties to the internal radio; InternalRadio and
        /// ExternalRadio can both be filled whatever this flag says.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                isDefault = value;
            }
        }

        public InternalRadioPoco InternalRadio { get; set; }

        public ExternalRadioPoco ExternalRadio { get; set; }

    }

    public class InternalRadioPoco
    {
        public string BroadcastFormat { get; set; }

        //RadioChannel: 1~15

        public RadioChannel RadioChannel { get; set; }
    }

    public class ExternalRadioPoco
    {
        public string BroadcastFormat { get; set; }


        /// <summary>
        /// Serial line settings for the external radio: port number, baud rate, character size,
        /// parity and stop bits, each typed by the communication library's enums.
        /// </summary>
        public int port { get; set; }

        public BaudRate rate { get; set; }

        public CharSize bits { get; set; }

        public Parity parity { get; set; }

        public StopBits stopbits { get; set; }


    }

    //Network communication
    public class RtkNetworkPoco
    {
        public string Ip { get; set; }

        public int Port { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// MountPoint holds a list of mount point names and SelectedMountPoint a separate string;
        /// nothing here keeps the selection inside the list.
        /// </summary>
        public List<string> MountPoint { get; set; }

        public string SelectedMountPoint { get; set; }

        public string BroadcastFormat { get; set; }


        public string Apn { get; set; }

        public string Pin { get; set; }


        public string GprsUser { get; set; }

        public string GprsPassword { get; set; }


    }

    //Bluetooth communication
    public class RtkBluetoothPoco
    {
        /// <summary>
        /// Same list-plus-selection shape as the network mount points: SelectedDevice is a separate
        /// reference and need not be one of Devices.
        /// </summary>
        public List<DevicePoco> Devices { get; set; }

        public DevicePoco SelectedDevice { get; set; }

        public string BroadcastFormat { get; set; }


    }

    //RTX Poco
   public class RtxPoco
    {
        public string ReferenceFrame { get; set; }

        public string ReferenceFrameEpoch { get; set; }

        public string TectonicPlate { get; set; }

        public string Stream { get; set; }

        public string Apn { get; set; }

        public string Pin { get; set; }

        public string User { get; set; }

        public string Password { get; set; }

    }

    //Base config
    public class BaseConfig
    {
        /// <summary>
        /// Antenna and AntennaRealHeight describe the base antenna, and BaseSiteType is the
        /// CoordinateType recorded with the Longitude, Latitude and Height of the base site.
        /// </summary>
        public Antenna Antenna { get; set; }

        public double AntennaRealHeight { get; set; }

        //base1~15
        public int BaseIndex { get; set; }

        public string BaseSiteName { get; set; }

        public CoordinateType BaseSiteType { get; set; }

        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public double Height { get; set; }
    }

}
