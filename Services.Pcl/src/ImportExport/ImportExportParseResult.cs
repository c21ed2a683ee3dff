/*
 * Result codes that the item parsers' import and export methods return: Ok means success, and each
 * other member names one kind of failure.
 */
using Trimble.Ems.Cross;

namespace Services.Pcl.ImportExport
{
    [Code(Developers.Telvarel)]
    public enum ImportExportParseResult
    {
        Ok,
        ErrorBadFormat,
        ErrorOutOfRange,
        ErrorNullOrSpace,
        ErrorFileBadFormat,
        ErrorCoordinateSystemTransformFail,
    }
}
