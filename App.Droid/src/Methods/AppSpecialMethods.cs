using Android.Content;
using App.Droid.Utils;

namespace App.Droid.Methods
{
    public static class AppSpecialMethods
    {
        /// <summary>
        /// With the language choice on (the debug switch), the language saved by the language
        /// screen is applied; otherwise the language follows the device (automatic).
        /// </summary>
        public static void SetLanguage(Context context, bool isLanguageChoiceOn)
        {
            var history = isLanguageChoiceOn ? PlateauService.historyService.GetHistoryCurLanguageData() : null;
            if (history != null && !string.IsNullOrEmpty(history.selectLanguage))
            {
                AtomTypeParseMethods.GetLanguageTypeStr(context.Resources, history.selectLanguage, CurrentLanguage.language);
            }
            else
            {
                CurrentLanguage.language.Language = global::Utils.Pcl.LanguageList.Auto;
                CurrentLanguage.language.Country = string.Empty;
            }
        }
    }
}
