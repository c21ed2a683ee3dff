/*
 * Holds a line number and a reason text; the constructor sets both, and both stay writable.
 */
namespace Services.Pcl.ImportExport
{
    public class TextPointErrorInfo
    {
        public TextPointErrorInfo(int line, string reason)
        {
            Line = line;
            Reason = reason;
        }
        public int Line { get; set; }
        public string Reason { get; set; }
    }
}
