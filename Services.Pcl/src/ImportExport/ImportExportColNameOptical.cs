/*
 * Column names for optical values, matching the same-named PointPoco members, plus instrument
 * height, target height and scale factor.
 */
namespace Services.Pcl.ImportExport
{
    public class ImportExportColNameOptical
    {
        public static readonly string HA = "HA";
        public static readonly string VA = "VA";
        public static readonly string SD = "SD";
        public static readonly string InstrumentHeight = "InstrumentHeight";
        public static readonly string TargetHeight = "TargetHeight";
        public static readonly string ScaleFactor = "ScaleFactor";
    }
}
