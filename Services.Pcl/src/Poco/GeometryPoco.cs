using Trimble.Ems.Definition;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// GeometryPoco
    /// </summary>
    public class GeometryPoco : NamePoco
    {
        /// <summary>
        /// DataSetId
        /// </summary>
        public int DataSetId { get; set; }

        /// <summary>
        /// Code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Flags
        /// </summary>
        public FeatureFlag Flags { get; set; }

        /// <summary>
        /// Working value a screen attaches to the object (e.g. the nearest point found on it); it
        /// is not stored.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public object tag { get; set; }
    }
}
