namespace Services.Pcl.Poco
{
    /// <summary>
    /// The language last picked on the language screen.
    /// </summary>
    public class HistoryCurLanguagePoco
    {
        public string selectLanguage;
    }
}
