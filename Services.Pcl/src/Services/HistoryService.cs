using System;
using System.Composition;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Keeps the history records as serialized content in the configuration store.
    /// </summary>
    [Export(typeof(IHistoryService)), Shared]
    public class HistoryService : ServiceBase, IHistoryService
    {
        /// <summary>
        /// Key of the one stored language pick. Changing it loses the pick already saved.
        /// </summary>
        private const string HistoryCurLanguage = "HistoryCurLanguage";

        private IConfigureManager configManager;

        [ImportingConstructor]
        public HistoryService(IConfigureManager configManager)
        {
            this.configManager = configManager;
        }

        /// <summary>
        /// Null when no language has been picked yet.
        /// </summary>
        public HistoryCurLanguagePoco GetHistoryCurLanguageData()
        {
            try
            {
                string str;
                // A missing value and a value that fails to deserialize both end in null.
                if (configManager.TryGetValue(HistoryCurLanguage, out str).IsSuccess())
                {
                    return str.DeserialContent<HistoryCurLanguagePoco>();
                }
            }
            catch (Exception ex)
            {
                Log.Logger<HistoryService>(this).Error(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Adds the record the first time and replaces it afterwards.
        /// </summary>
        public bool SetHistoryCurLanguageData(HistoryCurLanguagePoco poco)
        {
            try
            {
                string content = poco.SerialContent();
                string str;
                // A stored value decides between Update and Add. Only one language record is ever
                // written.
                if (configManager.TryGetValue(HistoryCurLanguage, out str).IsSuccess())
                {
                    return configManager.Update(HistoryCurLanguage, content).IsSuccess();
                }
                return configManager.Add(HistoryCurLanguage, content, false).IsSuccess();
            }
            catch (Exception ex)
            {
                // Any store or serialization exception gives false instead of being thrown.
                Log.Logger<HistoryService>(this).Error(ex.ToString());
            }
            return false;
        }
    }
}
