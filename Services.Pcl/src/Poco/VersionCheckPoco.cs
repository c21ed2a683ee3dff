using System;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// VersionCheckPoco
    /// </summary>
    public class VersionCheckPoco : NamePoco
    {
        /// <summary>
        /// VersionCheckTime
        /// </summary>
        public DateTime CheckDateTime { get; set; }
    }
}
