// Stand-in of the Android host: Android.App.Activity. The device (Android.App.Device) creates activities by
// reflection and drives their lifecycle; the content view is inflated from the app's layout XML.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1,
    }

    internal enum ActivityState
    {
        Initial,
        Created,
        Started,
        Resumed,
        Paused,
        Stopped,
        Destroyed,
    }

    public class Activity : ContextWrapper
    {
        private FrameLayout decor;
        private Window window;
        private ActionBar actionBar;
        private FragmentManager fragmentManager;
        private string title;

        internal ActivityState State = ActivityState.Initial;
        internal Activity ResultTo;
        internal FragmentCore ResultFragment;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal bool NoHistory;

        public Activity() : base((Context)null)
        {
        }

        protected Activity(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Intent Intent { get; set; }

        public Application Application { get { return Device.Application; } }

        public override Context ApplicationContext { get { return (Context)Device.Application ?? this; } }

        public virtual bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get { return State == ActivityState.Destroyed; } }

        public Window Window { get { return window ?? (window = new Window(this)); } }

        /// <summary>
        /// Never null here, because it is made on first use. On Android it is null when the
        /// activity's theme gives the window no action bar.
        /// </summary>
        public ActionBar ActionBar { get { return actionBar ?? (actionBar = new ActionBar(this)); } }

        public string Title
        {
            get { return title ?? Device.LabelOf(GetType()); }
            set { title = value; }
        }

        public Java.Lang.ICharSequence TitleFormatted
        {
            get { return new Java.Lang.String(Title); }
            set { Title = value?.ToString(); }
        }

        public void SetTitle(int titleId)
        {
            Title = GetString(titleId);
        }

        public LayoutInflater LayoutInflater { get { return LayoutInflater.From(this); } }

        public virtual MenuInflater MenuInflater { get { return new MenuInflater(this); } }

        public FragmentManager FragmentManager { get { return fragmentManager ?? (fragmentManager = new FragmentManager(new FragmentManagerCore(this))); } }

        internal FragmentManagerCore AppFragments { get { return FragmentManager.Core; } }

        public Looper MainLooper { get { return Looper.MainLooper; } }

        public string LocalClassName { get { return GetType().FullName; } }

        public ComponentName ComponentName { get { return new ComponentName(PackageName, GetType().FullName); } }

        public ComponentName CallingActivity { get { return ResultTo == null ? null : ResultTo.ComponentName; } }

        /// <summary>The view that has the focus in this activity's content, or null.</summary>
        public View CurrentFocus { get { return decor == null ? null : FindFocus(decor); } }

        private static View FindFocus(View view)
        {
            if (view.IsFocused)
            {
                return view;
            }
            ViewGroup group = view as ViewGroup;
            if (group != null)
            {
                for (int i = 0; i < group.ChildCount; i++)
                {
                    View found = FindFocus(group.GetChildAt(i));
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        /// <summary>The activity's window content: the root the content view is placed in.</summary>
        internal FrameLayout Decor
        {
            get
            {
                if (decor == null)
                {
                    decor = new FrameLayout(this);
                }
                return decor;
            }
        }

        /// <summary>The content view set by the activity, or null.</summary>
        public View ContentView { get { return decor != null && decor.ChildCount > 0 ? decor.GetChildAt(0) : null; } }

        public virtual void SetContentView(int layoutResID)
        {
            Decor.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, Decor, true);
        }

        public virtual void SetContentView(View view)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view);
        }

        public virtual void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            Decor.RemoveAllViews();
            Decor.AddView(view, @params);
        }

        /// <summary>A view of the window: the content, else the action bar's shown custom view.</summary>
        public View FindViewById(int id)
        {
            return Decor.FindViewById(id) ?? ActionBar.ShownCustomView?.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        /// <summary>
        /// Here it returns true for any feature and changes nothing. Android turns the feature on,
        /// returns whether it is supported, and throws once content has been added.
        /// </summary>
        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            return true;
        }

        public void RunOnUiThread(Action action)
        {
            Device.RunOnUiThread(action);
        }

        public void RunOnUiThread(Java.Lang.IRunnable action)
        {
            Device.RunOnUiThread(action.Run);
        }

        public override void StartActivity(Intent intent)
        {
            Device.StartActivity(intent, this, null, -1);
        }

        public override void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.StartActivity(intent, this, null, requestCode);
        }

        public virtual void StartActivityForResult(Type activityType, int requestCode)
        {
            StartActivityForResult(new Intent(this, activityType), requestCode);
        }

        public void SetResult(Result resultCode)
        {
            ResultCode = resultCode;
            ResultData = null;
        }

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public virtual void Finish()
        {
            Device.FinishActivity(this);
        }

        public void FinishAffinity()
        {
            Device.FinishAll();
        }

        /// <summary>
        /// Here it moves nothing and returns true whatever nonRoot is. Android returns false when
        /// nonRoot is false and the activity is not the root of its task.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot)
        {
            return true;
        }

        /// <summary>The options menu is made again, as after the activity was shown.</summary>
        public void InvalidateOptionsMenu()
        {
            Device.Post(CreateOptionsMenu, 0);
        }

        /// <summary>
        /// Does nothing here. Android plays the given enter and exit animations on the next
        /// activity transition.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            Device.RequestPermissions(this, permissions, requestCode);
        }

        /// <summary>
        /// Always false here. Android returns true when the app asked before and the user denied
        /// the permission without choosing not to be asked again.
        /// </summary>
        public virtual bool ShouldShowRequestPermissionRationale(string permission)
        {
            return false;
        }

        /// <summary>Back pops the fragments' back stack first, then finishes the activity.</summary>
        public virtual void OnBackPressed()
        {
            foreach (FragmentManagerCore manager in FragmentManagers)
            {
                if (manager.PopBackStack())
                {
                    return;
                }
            }
            Finish();
        }

        /// <summary>
        /// Empty here, and a subclass that never calls the base OnCreate goes on as normal. Android
        /// throws SuperNotCalledException in that case, and likewise for OnStart, OnResume,
        /// OnPause, OnStop and OnDestroy.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnPostCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
        }

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public virtual void OnWindowFocusChanged(bool hasFocus)
        {
        }

        public virtual void OnUserInteraction()
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnPrepareOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back)
            {
                e.StartTracking();
                return true;
            }
            return false;
        }

        public virtual bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Back && BackTracked)
            {
                BackTracked = false;
                OnBackPressed();
                return true;
            }
            return false;
        }

        public virtual bool OnKeyLongPress([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            return false;
        }

        public virtual bool DispatchTouchEvent(MotionEvent ev)
        {
            OnUserInteraction();
            return Decor.DispatchTouchEvent(ev);
        }

        // ---- called by the device

        internal void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            State = ActivityState.Created;
            OnPostCreate(savedInstanceState);
        }

        internal void PerformStart()
        {
            OnStart();
            State = ActivityState.Started;
            FragmentsTo(ActivityState.Started);
        }

        internal void PerformRestart()
        {
            OnRestart();
        }

        internal void PerformResume()
        {
            OnResume();
            State = ActivityState.Resumed;
            OnPostResume();
            FragmentsTo(ActivityState.Resumed);
            // Once the activity is shown, Android creates its options menu (the action bar's items).
            if (OptionsMenu == null)
            {
                Device.Post(() =>
                {
                    if (OptionsMenu == null)
                    {
                        CreateOptionsMenu();
                    }
                }, 0);
            }
        }

        /// <summary>The options menu the activity made (OnCreateOptionsMenu and OnPrepareOptionsMenu returned true), or null.</summary>
        internal Menu OptionsMenu;

        internal void CreateOptionsMenu()
        {
            if (IsFinishing || IsDestroyed)
            {
                return;
            }
            Menu menu = new Menu();
            OptionsMenu = OnCreateOptionsMenu(menu) && OnPrepareOptionsMenu(menu) ? menu : new Menu();
        }

        internal void PerformPause()
        {
            FragmentsTo(ActivityState.Paused);
            OnPause();
            State = ActivityState.Paused;
        }

        internal void PerformStop()
        {
            FragmentsTo(ActivityState.Stopped);
            OnStop();
            State = ActivityState.Stopped;
        }

        internal void PerformDestroy()
        {
            FragmentsTo(ActivityState.Destroyed);
            OnDestroy();
            State = ActivityState.Destroyed;
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data)
        {
            OnActivityResult(requestCode, resultCode, data);
        }

        internal bool PerformKeyDown(Keycode keyCode, KeyEvent e)
        {
            return OnKeyDown(keyCode, e);
        }

        /// <summary>Whether the back key's press was taken (its OnKeyDown returned true), so its release goes back.</summary>
        internal bool BackTracked;

        internal bool PerformKeyUp(Keycode keyCode, KeyEvent e)
        {
            return OnKeyUp(keyCode, e);
        }

        /// <summary>Every fragment manager of this activity (the platform's and, for a FragmentActivity, the support one).</summary>
        internal virtual IEnumerable<FragmentManagerCore> FragmentManagers
        {
            get
            {
                if (fragmentManager != null)
                {
                    yield return fragmentManager.Core;
                }
            }
        }

        private void FragmentsTo(ActivityState state)
        {
            foreach (FragmentManagerCore manager in FragmentManagers)
            {
                manager.MoveTo(state);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public string ParentActivity { get; set; }
        public string TaskAffinity { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public Android.Views.SoftInput WindowSoftInputMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool Debuggable { get; set; }
        public bool AllowBackup { get; set; }
        public bool LargeHeap { get; set; }
    }

    public class Application : ContextWrapper
    {
        public Application() : base((Context)null)
        {
        }

        protected Application(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public override Context ApplicationContext { get { return this; } }

        public static Context Context { get { return Device.Application; } }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }

        public virtual void OnLowMemory()
        {
        }
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3,
    }
}
