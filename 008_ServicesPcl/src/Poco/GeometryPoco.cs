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
    }
}
