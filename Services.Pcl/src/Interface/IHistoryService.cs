using Services.Pcl.Poco;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Choices the user made earlier, kept across starts.
    /// </summary>
    public interface IHistoryService
    {
        HistoryCurLanguagePoco GetHistoryCurLanguageData();

        bool SetHistoryCurLanguageData(HistoryCurLanguagePoco poco);
    }
}
