// Stand-in of the Android host: the action bar (title, subtitle, custom view, the options menu's action items) and the activity manager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.App
{
    [Flags]
    public enum ActionBarDisplayOptions
    {
        UseLogo = 1,
        ShowHome = 2,
        HomeAsUp = 4,
        ShowTitle = 8,
        ShowCustom = 16,
    }

    public class ActionBar : Java.Lang.Object
    {
        private readonly Activity activity;
        private string title;

        internal ActionBar(Activity activity)
        {
            this.activity = activity;
            IsShowing = true;
            DisplayOptions = ActionBarDisplayOptions.ShowHome | ActionBarDisplayOptions.ShowTitle;
        }

        public bool IsShowing { get; private set; }

        public string Title
        {
            get { return title ?? activity.Title; }
            set { title = value; }
        }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get { return new Java.Lang.String(Title); }
            set { Title = value?.ToString(); }
        }

        public string Subtitle { get; set; }

        public Java.Lang.ICharSequence SubtitleFormatted
        {
            get { return Subtitle == null ? null : new Java.Lang.String(Subtitle); }
            set { Subtitle = value?.ToString(); }
        }

        public View CustomView { get; private set; }

        public ActionBarDisplayOptions DisplayOptions { get; private set; }

        public void Hide()
        {
            IsShowing = false;
        }

        public void Show()
        {
            IsShowing = true;
        }

        public void SetCustomView(int resId)
        {
            CustomView = LayoutInflater.From(activity).Inflate(resId, null);
        }

        public void SetCustomView(View view)
        {
            CustomView = view;
        }

        public void SetDisplayOptions(ActionBarDisplayOptions options, ActionBarDisplayOptions mask)
        {
            DisplayOptions = (DisplayOptions & ~mask) | (options & mask);
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            SetDisplayOptions(showHomeAsUp ? ActionBarDisplayOptions.HomeAsUp : 0, ActionBarDisplayOptions.HomeAsUp);
        }

        public void SetDisplayShowHomeEnabled(bool showHome)
        {
            SetDisplayOptions(showHome ? ActionBarDisplayOptions.ShowHome : 0, ActionBarDisplayOptions.ShowHome);
        }

        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
            SetDisplayOptions(showTitle ? ActionBarDisplayOptions.ShowTitle : 0, ActionBarDisplayOptions.ShowTitle);
        }

        public void SetDisplayShowCustomEnabled(bool showCustom)
        {
            SetDisplayOptions(showCustom ? ActionBarDisplayOptions.ShowCustom : 0, ActionBarDisplayOptions.ShowCustom);
        }

        /// <summary>
        /// This method and the two setters below do nothing in this stub, so the home button, icon
        /// and background stay as they were. On Android these calls change the bar.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled)
        {
        }

        public void SetIcon(int resId)
        {
        }

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable)
        {
        }

        /// <summary>The custom view when the bar shows it, else null.</summary>
        internal View ShownCustomView
        {
            get { return IsShowing && (DisplayOptions & ActionBarDisplayOptions.ShowCustom) != 0 ? CustomView : null; }
        }

        /// <summary>The action views of the options menu's items shown as actions, when the bar shows.</summary>
        internal List<View> ShownActionViews
        {
            get { return IsShowing && activity.OptionsMenu != null ? activity.OptionsMenu.ActionViews : new List<View>(); }
        }
    }

    public class ActivityManager : Java.Lang.Object
    {
        public IList<AppTask> AppTasks
        {
            get { return new List<AppTask> { new AppTask() }; }
        }

        public IList<RunningTaskInfo> GetRunningTasks(int maxNum)
        {
            return new List<RunningTaskInfo> { new RunningTaskInfo() };
        }

        /// <summary>The app's own process runs no services on the stand-in device.</summary>
        public IList<RunningServiceInfo> GetRunningServices(int maxNum)
        {
            return new List<RunningServiceInfo>();
        }

        /// <summary>
        /// Does nothing here, unlike Android, which kills the named package's background processes.
        /// </summary>
        public void KillBackgroundProcesses(string packageName)
        {
        }

        public class AppTask : Java.Lang.Object
        {
            public RecentTaskInfo TaskInfo { get { return new RecentTaskInfo(); } }
        }

        public class RecentTaskInfo : Java.Lang.Object
        {
            public ComponentName TopActivity
            {
                get
                {
                    Activity top = Device.CurrentActivity;
                    return top == null ? null : top.ComponentName;
                }
            }
        }

        public class RunningTaskInfo : RecentTaskInfo
        {
        }

        public class RunningServiceInfo : Java.Lang.Object
        {
            public ComponentName Service { get; set; }
        }
    }
}
