/*
 * Starts insights with the first id from the list, or an empty id when the list is null or empty,
 * plus a fixed token.
 */
using System.Collections.Generic;
using Android.Content;
using App.Droid.Utils;

namespace AppAtom.Droid.Utils
{
    public class InsightsHelper : InsightsHelperBase
    {
        private static readonly string InsightToken = "YOUR_INSIGHTS_API_KEY";

        public static void Init(Context context, List<string> ids)
        {
            if (ids != null && ids.Count > 0)
            {
                // Any ids after the first are ignored.
                Init(context, ids[0], InsightToken);
            }
            else
            {
                Init(context, string.Empty, InsightToken);
            }
        }
    }
}
