/*
 * Holds the chosen language and country as plain strings; a new instance starts from
 * LanguageList.Auto and CountryList.Empty until either one is set.
 */
using Utils.Pcl;
using Utils.Pcl.Methods;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// LanguagePoco
    /// </summary>
    public class LanguagePoco : NamePoco
    {
        private string language = LanguageList.Auto;
        /// <summary>
        /// Language
        /// </summary>
        public string Language
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        /// <summary>
        /// Country has no link to Language here; setting one leaves the other unchanged.
        /// </summary>
        private string country = CountryList.Empty;
        /// <summary>
        /// Country
        /// </summary>
        public string Country
        {
            get
            {
                return country;
            }
            set
            {
                country = value;
            }
        }
    }
}
