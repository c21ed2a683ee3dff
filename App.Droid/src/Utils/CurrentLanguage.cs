/*
 * Process-wide language setting that AppBaseActivity reads when attaching each activity's context.
 */
using Services.Pcl.Poco;
using Utils.Pcl;

namespace App.Droid.Utils
{
    public class CurrentLanguage
    {
        /// <summary>
        /// 当前语言
        /// </summary>
        public static LanguagePoco language = new LanguagePoco();
    }
}
