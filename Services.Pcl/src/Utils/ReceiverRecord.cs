using System;

namespace Services.Pcl.Utils
{
    /// <summary>
    /// A GNSS receiver the app has connected to, kept for the job exports; its key is the serial
    /// number.
    /// </summary>
    public class ReceiverRecord
    {
        public string Name { get; set; }
        public string ReceiverType { get; set; }
        public string ReceiverSerialNumber { get; set; }
        public string ReceiverFirmwareVersion { get; set; }
        public string AntennaSerialNumber { get; set; }
        public string AntennaNumber { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
