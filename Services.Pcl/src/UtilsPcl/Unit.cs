using Trimble.Ems.Units;

namespace Utils.Pcl
{
    /// <summary>
    /// The display unit chosen for each kind of value.
    /// </summary>
    public class Unit
    {
        public DistanceType Length { get; set; }
        public AngleType Angle { get; set; }
        public AreaType Area { get; set; }
        public TemperatureType Temperature { get; set; }
        public PressureType Pressure { get; set; }
    }
}
