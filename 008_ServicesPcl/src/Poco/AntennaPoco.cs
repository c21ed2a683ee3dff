using System;
using Trimble.Ems.Lsi;
namespace Services.Pcl.Poco
{
    public class Antenna
    {
        public AntennaType AntennaType { get; set; }
        public string MeasureTo { get; set; }
        public string MeasureMethodOriginal { get; set; }
        public double AntennaHeight { get; set; }
    }
    /// <summary>
    /// Antenna description; equality looks only at Name and Type and ignores MeasureMethod.
    /// </summary>
    public class AntennaType
    {
        public AntennaType() { }
        /// <summary>
        /// Copies the fields of a platform antenna, so later changes to the source object do not
        /// reach this one.
        /// </summary>
        public AntennaType(IAntenna antenna)
        {
            MeasureMethod = antenna.MeasureMethod;
            Name = antenna.Name;
            Type = antenna.Type;
        }
        public string[] MeasureMethod { get; set; }
        public string Name { get; set; }
        public int Type { get; set; }
        public override string ToString()
        {
            return Name;
        }
        public override bool Equals(object obj)
        {
            // The type test is false for null too, so the null check after it is never reached.
            if (!(obj is AntennaType))
                return false;
            if (obj == null)
                return false;
            AntennaType t = obj as AntennaType;
            return t.Name == Name && t.Type == Type;
        }
        /// <summary>
        /// The base hash depends on the instance, so two equal antennas can hash differently; use
        /// the list lookups that go through Equals, not a hash-keyed collection.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }
    public class AntennaPoco : NamePoco
    {
        public Antenna antenna { get; set; }
    }
}
