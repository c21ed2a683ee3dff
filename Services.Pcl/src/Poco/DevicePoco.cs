/*
 * Holds a device's connection type and MAC address, listed and chosen in the Bluetooth RTK
 * settings.
 */
using Trimble.Ems.Bsi.Sensors;

namespace Services.Pcl.Poco
{
    public class DevicePoco:NamePoco
    {
        public InstrumentConnectionType connectionType { get; set; }

        /// <summary>
        /// MacAddress
        /// </summary>
        public string MacAddress { get; set; }

    }
}
