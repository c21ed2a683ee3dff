using System;
using Trimble.Ems.Lsi;
namespace Services.Pcl.Poco
{
    public class Antenna
    {
        public AntennaModel AntennaModel { get; set; }
        public string MeasureTo { get; set; }
        public string MeasureMethodOriginal { get; set; }
        public double AntennaHeight { get; set; }

        /// <summary>
        /// Internal antenna of the receiver or an external one; an antenna with no model carries
        /// its own horizontal and vertical offsets.
        /// </summary>
        public bool IsInternal { get; set; }
        public bool HasModel { get; set; }
        public double HOffset { get; set; }
        public double VOffset { get; set; }
    }
    /// <summary>
    /// Antenna description; equality looks only at Name and TypeCode and ignores MeasureMethod.
    /// </summary>
    public class AntennaModel
    {
        public AntennaModel() { }
        /// <summary>
        /// Copies the fields of a platform antenna, so later changes to the source object do not
        /// reach this one.
        /// </summary>
        public AntennaModel(IAntenna antenna)
        {
            MeasureMethod = antenna.MeasureMethod;
            Name = antenna.Name;
            TypeCode = antenna.Type;
        }
        public string[] MeasureMethod { get; set; }
        public string Name { get; set; }
        public int TypeCode { get; set; }
        public override string ToString()
        {
            return Name;
        }
        public override bool Equals(object obj)
        {
            // The type test is false for null too, so the null check after it is never reached.
            if (!(obj is AntennaModel))
                return false;
            if (obj == null)
                return false;
            AntennaModel t = obj as AntennaModel;
            return t.Name == Name && t.TypeCode == TypeCode;
        }
        /// <summary>
        /// The hash is built from Name and TypeCode, the same fields that Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return unchecked(((Name == null ? 0 : Name.GetHashCode()) * 397) ^ TypeCode);
        }

    }
    public class AntennaPoco : NamePoco
    {
        public Antenna antenna { get; set; }
    }
}
