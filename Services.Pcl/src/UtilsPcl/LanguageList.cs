namespace Utils.Pcl
{
    /// <summary>
    /// Language codes stored in LanguagePoco.Language; Auto keeps the device language, the others
    /// are the ISO 639-1 codes a Locale is made from.
    /// </summary>
    public static class LanguageList
    {
        public const string Auto = "auto";
        public const string English = "en";
        public const string Chinese = "zh";
        public const string French = "fr";
        public const string German = "de";
        public const string Italian = "it";
        public const string Spanish = "es";
        public const string Portuguese = "pt";
        public const string Russian = "ru";
        public const string Polish = "pl";
        public const string Japanese = "ja";
        public const string Turkish = "tr";
        public const string Greek = "el";
        public const string Serbian = "sr";
    }
}
