/*
 * Android helpers that check whether a named activity is on top of the task stack, cut a double to
 * its whole part and hide the soft keyboard. The view overload of HideKeyboard reads the view's
 * window token and passes it to the binder overload.
 */
using System;

using Android.Content;

using Utils.Pcl.Methods;

namespace Base.Droid.Methods
{
	public static class BaseMiscMethods
	{
        public static bool IsTopActivity(Context context, string activityName)
        {
            Android.App.ActivityManager am = (Android.App.ActivityManager)context.GetSystemService(Context.ActivityService);
            Android.Content.ComponentName topCn = null;
            // API 23 and later read the first app task; older releases ask GetRunningTasks for a
            // single task.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {

                topCn = am.AppTasks[0].TaskInfo.TopActivity;
            }
            else
            {
                topCn = am.GetRunningTasks(1)[0].TopActivity;
            }

            // Matching is a case-insensitive substring test on the class name, so 'main' matches
            // 'com.app.MainActivity'.
            return (topCn != null) ? topCn.ClassName.ToLower().Contains(activityName.ToLower()) : false;
        }

        public static double CutIntFromDouble(double value)
        {
            // Values within int range are cut by casting; larger ones are truncated through their
            // invariant-culture text.
            if (value.CompareTo(int.MaxValue) > 0 || value.CompareTo(int.MinValue) < 0)
            {
                string s = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (s.Contains("E"))
                {
                    // Exponent notation cannot be split at a point, so Math.Truncate handles
                    // values such as 1E+20.
                    return Math.Truncate(value);
                }
                if (s.Contains("."))
                {
                    // The text before the point is parsed back, so 3000000000.7 becomes
                    // 3000000000.
                    string val = s.Substring(0, s.IndexOf("."));
                    return string.IsNullOrWhiteSpace(val) ? 0 : ValueParseMethods.DoubleParse(val);
                }
                else
                {
                    return ValueParseMethods.DoubleParse(s);
                }
            }
            else
            {
                // The cast truncates toward zero, so -2.7 gives -2.
                return (int)value;
            }
        }

        public static void HideKeyboard(this Context context, Android.OS.IBinder binder)
        {
            Android.Views.InputMethods.InputMethodManager inputMethodManager = (Android.Views.InputMethods.InputMethodManager)context.GetSystemService(Context.InputMethodService);

            inputMethodManager.HideSoftInputFromWindow(binder, Android.Views.InputMethods.HideSoftInputFlags.None);
        }

        public static void HideKeyboard(this Context context, Android.Views.View view)
        {
            if (view != null)
            {
                HideKeyboard(context, view.WindowToken);
            }
        }
    }
}
