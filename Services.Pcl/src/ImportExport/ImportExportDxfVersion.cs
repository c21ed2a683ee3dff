/*
 * Names DXF format versions from Version_1_0 through R2013. No member has an explicit value, so
 * each one's integer follows its position, starting at 0.
 */
namespace Services.Pcl.ImportExport
{
    public enum ImportExportDxfVersion
    {
        Version_1_0,
        Version_1_2,
        Version_1_40,
        Version_2_05,
        Version_2_10,
        Version_2_21,
        Version_2_22,
        Version_2_5,
        Version_2_6,
        R9,
        R10,
        R11,
        R12,
        R13,
        R14,
        R2000,
        R2004,
        R2007,
        R2010,
        R2013
    }
}
