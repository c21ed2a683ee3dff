using Trimble.Ems.Definition;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// GeometryPointPoco
    /// </summary>
    public class GeometryPointPoco : GeometryPoco
    {
        /// <summary>
        /// CoordinateType
        /// </summary>
        public CoordinateType CoordinateType { get; set; }

        /// <summary>
        /// Longitude
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Latitude
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// X
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Z
        /// </summary>
        public double Z { get; set; }

        /// <summary>
        /// North
        /// </summary>
        public double North { get; set; }

        /// <summary>
        /// East
        /// </summary>
        public double East { get; set; }

        /// <summary>
        /// Elevation
        /// </summary>
        public double Elevation { get; set; }
    }
}
