using System.Collections.Generic;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// ImportExportCustomizePoco
    /// </summary>
    public class ImportExportCustomizePoco : NamePoco
    {
        /// <summary>
        /// Delimiter
        /// </summary>
        public string Delimiter { get; set; }

        /// <summary>
        /// ImportExportColNameList
        /// </summary>
        public List<string> ImportExportColNameList { get; set; }
    }
}
