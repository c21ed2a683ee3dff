namespace Utils.Pcl
{
    /// <summary>
    /// Country codes stored in LanguagePoco.Country (ISO 3166-1); Empty means the language alone.
    /// </summary>
    public static class CountryList
    {
        public const string Empty = "";
        public const string Brazil = "BR";
    }
}
