/*
 * Sets an ActionBar's title and subtitle and shows them in white, and returns white as the view
 * pager title color. SetTitle and SetSubtitle first write plain text, then read it back from the
 * ActionBar to build a white foreground-color span that replaces it as the formatted text.
 */
using Android.App;
using Android.Text;
using Java.Lang;
using Android.Graphics;
using Android.Widget;

namespace Base.Droid.Methods
{
    public static class BaseMethods
    {
        public static void SetTitle(ActionBar actionBar, string activityName, string activedJobName = null)
        {
            // A null, empty or whitespace job name drops the parentheses: "Map" with "Job1" gives
            // "Map(Job1)", but "Map" with " " gives "Map".
            if (!string.IsNullOrWhiteSpace(activedJobName))
            {
                actionBar.Title = activityName + "(" + activedJobName + ")";
            }
            else
            {
                actionBar.Title = activityName;
            }

            var spannableString = new SpannableString(actionBar.Title);
            spannableString.SetSpan(new Android.Text.Style.ForegroundColorSpan(Color.White), 0, spannableString.Length(), SpanTypes.ExclusiveExclusive);
            actionBar.TitleFormatted = spannableString;
        }

        public static void SetSubtitle(ActionBar actionBar, string subtitle)
        {
            actionBar.Subtitle = subtitle;
            // A blank subtitle is set as plain text only, so this call leaves SubtitleFormatted
            // unchanged.
            if (!string.IsNullOrWhiteSpace(subtitle))
            {
                SpannableString spannableString = new SpannableString(actionBar.Subtitle);
                spannableString.SetSpan(new Android.Text.Style.ForegroundColorSpan(Color.White), 0, spannableString.Length(), SpanTypes.ExclusiveExclusive);
                actionBar.SubtitleFormatted = spannableString;
            }
        }

        public static Color GetViewPagerTitleColor()
        {
            return Color.White;
        }
    }
}
