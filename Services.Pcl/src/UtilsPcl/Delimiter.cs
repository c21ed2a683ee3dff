namespace Utils.Pcl
{
    /// <summary>
    /// The field separators of the custom text import/export formats; each value is the separator
    /// itself, as the importer splits on it and the exporter joins with it.
    /// </summary>
    public static class Delimiter
    {
        public const string comma = ",";
        public const string blank = " ";
        public const string tab = "\t";
        public const string semicolon = ";";
    }
}
