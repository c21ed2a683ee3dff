using System;

namespace Services.Pcl.Utils
{
    /// <summary>
    /// A total station the app has connected to, kept for the job exports; its key is the serial
    /// number.
    /// </summary>
    public class TotalStationRecord
    {
        public string Name { get; set; }
        public string SerialNumber { get; set; }
        public string Type { get; set; }
        public string Model { get; set; }
        public double RefractiveIndex { get; set; }
        public double CarrierWavelength { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
