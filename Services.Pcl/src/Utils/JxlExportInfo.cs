using System;
using Trimble.Ems.Definition;

namespace Services.Pcl.Utils
{
    public class JxlExportInfo
    {
        public string JobName { get; set; }
        /// <summary>
        /// File of the broadcast RTCM datum the job uses; empty when it uses none.
        /// </summary>
        public string RtdFileName { get; set; }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        public string TimeZoneName { get; set; }

        /// <summary>
        /// Whole-hour offset from UTC.
        /// </summary>
        public Int32 TimeZoneHoursToUTC { get; set; }

        public Int32 crsId { get; set; }

        public Int32 crsDefaultId { get; set; }

        public Int32[] DatasetIds { get; set; }

        public Boolean IsSouthAzimuthGridOnly { get; set; }

        public CoordinateSystemType CoordinateSystemType { get; set; }
    }
}
