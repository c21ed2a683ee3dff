/*
 * Column names for GNSS quality values (precisions, PDOP and solution) used in templates.
 */
namespace Services.Pcl.ImportExport
{
    public class ImportExportColNameGnss
    {
        public static readonly string H_Precision = "H_Precision";
        public static readonly string V_Precision = "V_Precision";
        public static readonly string PDOP = "PDOP";
        public static readonly string Solution = "Solution";
    }
}
