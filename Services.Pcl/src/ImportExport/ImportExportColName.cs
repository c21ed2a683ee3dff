/*
 * Column names used as template ItemParser names and attribute keys; the exporter matches the
 * coordinate names case-insensitively, and Offset selects the cross-section offset calculation.
 */
using System;

namespace Services.Pcl.ImportExport
{
    public class ImportExportColName
    {
        public static readonly string Name = "Name";
        public static readonly string Code = "Code";
        public static readonly string North = "North";
        public static readonly string East = "East";
        public static readonly string Elevation = "Elevation";
        public static readonly string Latitude = "Latitude";
        public static readonly string Longitude = "Longitude";
        public static readonly string Height = "Height";
        public static readonly string DateTime = "DateTime";
        public static readonly string SuiteName = "SuiteName";

        public static readonly string Offset = "Offset";
    }
}
