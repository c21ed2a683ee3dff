// Stand-in of the Android host: the activity manager's part of the stand-in device. It creates the app's
// [Application] class, starts activities by reflection and drives their lifecycle (back stack, NoHistory,
// ClearTop/SingleTop/ReorderToFront, results), keeps the shown dialogs and the registered broadcast receivers,
// and ends the app when an exception escapes to the UI thread, as Android does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public static partial class Device
    {
        private static readonly List<Activity> activities = new List<Activity>();
        private static readonly List<Dialog> dialogs = new List<Dialog>();
        private static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
        private static readonly List<string> crashes = new List<string>();
        private static readonly List<string> events = new List<string>();

        /// <summary>The app's Application object, once the app has started.</summary>
        public static Application Application { get; private set; }

        /// <summary>The activity stack, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities
        {
            get
            {
                lock (activities)
                {
                    return activities.ToList();
                }
            }
        }

        /// <summary>The activity on top of the stack (the one on screen), or null when the app shows none.</summary>
        public static Activity CurrentActivity
        {
            get
            {
                lock (activities)
                {
                    return activities.LastOrDefault(a => !a.IsFinishing) ?? activities.LastOrDefault();
                }
            }
        }

        /// <summary>The dialogs on screen (those of the activity on top, or of no activity), the top one last.</summary>
        public static IReadOnlyList<Dialog> Dialogs
        {
            get
            {
                Activity current = CurrentActivity;
                lock (dialogs)
                {
                    return dialogs.Where(d =>
                    {
                        Activity owner = OwnerOf(d.Context);
                        return owner == null || owner == current;
                    }).ToList();
                }
            }
        }

        public static Dialog TopDialog { get { return Dialogs.LastOrDefault(); } }

        /// <summary>The activity a context belongs to, or null for the application's context.</summary>
        private static Activity OwnerOf(Context context)
        {
            for (int depth = 0; context != null && depth < 16; depth++)
            {
                Activity activity = context as Activity;
                if (activity != null)
                {
                    return activity;
                }
                ContextWrapper wrapper = context as ContextWrapper;
                context = wrapper?.BaseContext;
            }
            return null;
        }

        /// <summary>Uncaught exceptions that ended the app, as text, since the device started.</summary>
        public static IReadOnlyList<string> Crashes { get { return crashes.ToList(); } }

        /// <summary>Things the host did that the screen does not show (an intent no activity handles, a chooser ...), since last taken.</summary>
        public static List<string> TakeEvents()
        {
            lock (events)
            {
                List<string> taken = events.ToList();
                events.Clear();
                return taken;
            }
        }

        internal static void Note(string text)
        {
            lock (events)
            {
                events.Add(text);
            }
        }

        /// <summary>The activity label of an activity class ([Activity(Label = ...)]), resolving @string references.</summary>
        public static string LabelOf(Type activityType)
        {
            ActivityAttribute attribute = activityType.GetCustomAttribute<ActivityAttribute>(false);
            string label = attribute?.Label;
            if (label != null && label.StartsWith("@string/", StringComparison.Ordinal))
            {
                return ValueOf("string", FindId("string", label.Substring("@string/".Length))) ?? label;
            }
            return label ?? ApplicationLabel;
        }

        /// <summary>The host starts the activity an intent names (queued on the UI thread).</summary>
        public static void StartActivity(Intent intent)
        {
            StartActivity(intent, null, null, -1);
        }

        /// <summary>Forgets everything of a previous run (activities, dialogs, queue, clock, folders read) so a test can start afresh.</summary>
        public static void Reset()
        {
            lock (queue)
            {
                queue.Clear();
            }
            lock (activities)
            {
                activities.Clear();
            }
            lock (dialogs)
            {
                dialogs.Clear();
            }
            receivers.Clear();
            crashes.Clear();
            lock (events)
            {
                events.Clear();
            }
            lock (grantedPermissions)
            {
                grantedPermissions.Clear();
                permissionsRead = false;
            }
            lock (gate)
            {
                facts = null;
                manifest = null;
            }
            SharedPreferences.Forget();
            Android.Widget.PopupWindow.Open.Clear();
            Application = null;
            Interlocked.Exchange(ref now, 0);
        }

        // ---------------------------------------------------------------- starting the app

        /// <summary>The app's [Application] class, or null.</summary>
        public static Type ApplicationType
        {
            get
            {
                return AppTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && t.GetCustomAttribute<ApplicationAttribute>() != null)
                    ?? AppTypes().FirstOrDefault(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
            }
        }

        /// <summary>The activity marked [Activity(MainLauncher = true)], or null.</summary>
        public static Type LauncherActivityType
        {
            get { return AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true); }
        }

        /// <summary>The app's activity class of that name (simple or full), or null.</summary>
        public static Type ActivityType(string name)
        {
            return AppTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract)
                .FirstOrDefault(t => t.FullName == name || t.Name == name || string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<Type> AppTypes()
        {
            Assembly app = AppAssembly;
            if (app == null)
            {
                return Enumerable.Empty<Type>();
            }
            try
            {
                return app.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }

        /// <summary>
        /// Starts the app as Android does: makes this thread the UI thread, maps the library resource ids, creates the
        /// [Application] class and calls OnCreate, then starts the launcher activity. False when the app has no launcher.
        /// </summary>
        public static bool StartApp()
        {
            BecomeUiThread();
            Directory.CreateDirectory(DeviceDir);
            UpdateLibraryResourceIds();
            Type applicationType = ApplicationType;
            Run(() =>
            {
                if (applicationType != null)
                {
                    Application = (Application)Create(applicationType);
                }
                else
                {
                    Application = new Application();
                }
                Application.OnCreate();
            });
            Type launcher = LauncherActivityType;
            if (launcher == null)
            {
                return false;
            }
            Intent intent = new Intent(Application, launcher);
            intent.SetAction(Intent.ActionMain);
            intent.AddFlags(ActivityFlags.NewTask);
            StartActivity(intent, null, null, -1);
            Settle();
            return true;
        }

        /// <summary>Creates an object of the app by its parameterless constructor or its (IntPtr, JniHandleOwnership) one.</summary>
        private static object Create(Type type)
        {
            ConstructorInfo plain = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (plain != null)
            {
                return plain.Invoke(null);
            }
            ConstructorInfo handle = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            if (handle != null)
            {
                return handle.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer });
            }
            throw new MissingMethodException(type.FullName + " has no constructor the host can call");
        }

        // ---------------------------------------------------------------- activities

        /// <summary>Starts the activity an intent names (queued on the UI thread, as Android does).</summary>
        internal static void StartActivity(Intent intent, Activity caller, FragmentCore fragment, int requestCode)
        {
            Intent copy = new Intent(intent);
            // As on the host, SingleTop looks at the top activity when the start is asked, before a Finish() called after it.
            Activity top = CurrentActivity;
            Post(() => Launch(copy, caller, fragment, requestCode, top), 0);
        }

        private static void Launch(Intent intent, Activity caller, FragmentCore fragment, int requestCode, Activity top)
        {
            Type type = intent.ComponentType;
            if (type == null)
            {
                string what = intent.Action == Intent.ActionChooser ? "chooser for " + (intent.Target?.Action ?? "?") + " " + (intent.Target?.Data?.ToString() ?? intent.Target?.Type ?? string.Empty)
                    : (intent.Action ?? "?") + " " + (intent.Data?.ToString() ?? string.Empty);
                Note("intent handed to another app: " + what.Trim());
                if (caller != null && requestCode >= 0)
                {
                    DeliverResult(caller, fragment, requestCode, Result.Canceled, null);
                }
                return;
            }
            Activity previous = CurrentActivity;
            ActivityFlags flags = intent.Flags;
            Activity existing = activities.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
            if (existing != null && (flags & ActivityFlags.ClearTop) != 0)
            {
                foreach (Activity above in activities.Skip(activities.IndexOf(existing) + 1).Where(a => !a.IsFinishing).Reverse().ToList())
                {
                    above.IsFinishing = true;
                    CompleteFinish(above, false);
                }
                if ((flags & ActivityFlags.SingleTop) != 0)
                {
                    existing.Intent = intent;
                    existing.PerformNewIntent(intent);
                    BringToFront(existing);
                    return;
                }
                existing.IsFinishing = true;
                CompleteFinish(existing, false);
            }
            else if (existing != null && existing == previous && existing == top && (flags & ActivityFlags.SingleTop) != 0)
            {
                existing.Intent = intent;
                existing.PerformNewIntent(intent);
                return;
            }
            else if (existing != null && (flags & ActivityFlags.ReorderToFront) != 0)
            {
                lock (activities)
                {
                    activities.Remove(existing);
                    activities.Add(existing);
                }
                if (previous != null && previous != existing)
                {
                    Pause(previous);
                }
                existing.Intent = intent;
                existing.PerformNewIntent(intent);
                BringToFront(existing);
                if (previous != null && previous != existing)
                {
                    Stop(previous);
                }
                return;
            }

            previous = CurrentActivity;
            Activity activity = (Activity)Create(type);
            activity.AttachBase(Application);
            activity.Intent = intent;
            ActivityAttribute attribute = type.GetCustomAttribute<ActivityAttribute>(false);
            activity.NoHistory = attribute?.NoHistory == true || (flags & ActivityFlags.NoHistory) != 0;
            if (caller != null && requestCode >= 0)
            {
                activity.ResultTo = caller;
                activity.ResultFragment = fragment;
                activity.RequestCode = requestCode;
            }
            if (previous != null)
            {
                Pause(previous);
            }
            lock (activities)
            {
                activities.Add(activity);
            }
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
            }
            if (!activity.IsFinishing)
            {
                activity.PerformResume();
            }
            if (previous != null && !previous.IsFinishing)
            {
                Stop(previous);
                if (previous.NoHistory)
                {
                    previous.IsFinishing = true;
                    CompleteFinish(previous, false);
                }
            }
        }

        private static void Pause(Activity activity)
        {
            if (activity.State == ActivityState.Resumed)
            {
                activity.PerformPause();
            }
        }

        private static void Stop(Activity activity)
        {
            Pause(activity);
            if (activity.State == ActivityState.Paused || activity.State == ActivityState.Started || activity.State == ActivityState.Created)
            {
                activity.PerformStop();
            }
        }

        /// <summary>Makes the activity the resumed one again (after the ones above it went).</summary>
        private static void BringToFront(Activity activity)
        {
            if (activity.State == ActivityState.Stopped)
            {
                activity.PerformRestart();
                activity.PerformStart();
            }
            if (activity.State == ActivityState.Started || activity.State == ActivityState.Paused || activity.State == ActivityState.Created)
            {
                activity.PerformResume();
            }
        }

        /// <summary>Finishes an activity (queued on the UI thread, as Android does).</summary>
        internal static void FinishActivity(Activity activity)
        {
            if (activity.IsFinishing)
            {
                return;
            }
            activity.IsFinishing = true;
            Post(() => CompleteFinish(activity, true), 0);
        }

        internal static void FinishAll()
        {
            foreach (Activity activity in activities.ToList())
            {
                FinishActivity(activity);
            }
        }

        private static void CompleteFinish(Activity activity, bool resumeNext)
        {
            int index = activities.IndexOf(activity);
            if (index < 0)
            {
                return;
            }
            bool wasTop = activities.Skip(index + 1).All(a => a.IsFinishing);
            Pause(activity);
            lock (activities)
            {
                activities.RemoveAt(index);
            }
            lock (dialogs)
            {
                dialogs.RemoveAll(d => OwnerOf(d.Context) == activity);
            }
            if (activity.ResultTo != null && activities.Contains(activity.ResultTo))
            {
                DeliverResult(activity.ResultTo, activity.ResultFragment, activity.RequestCode, activity.ResultCode, activity.ResultData);
            }
            Activity next = CurrentActivity;
            if (resumeNext && wasTop && next != null && !next.IsFinishing)
            {
                BringToFront(next);
            }
            Stop(activity);
            if (activity.State != ActivityState.Destroyed)
            {
                activity.PerformDestroy();
            }
        }

        private static void DeliverResult(Activity caller, FragmentCore fragment, int requestCode, Result resultCode, Intent data)
        {
            if (fragment != null && fragment.IsAdded)
            {
                fragment.DeliverActivityResult(requestCode, resultCode, data);
            }
            else
            {
                caller.PerformActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>The user presses back: an open dialog is cancelled, else the top activity gets the back key.</summary>
        public static void Back()
        {
            Dialog dialog = TopDialog;
            if (dialog != null)
            {
                Run(dialog.OnBackPressed);
                return;
            }
            Activity activity = CurrentActivity;
            if (activity == null)
            {
                return;
            }
            Run(() =>
            {
                activity.BackTracked = activity.PerformKeyDown(Keycode.Back, new KeyEvent(KeyEventActions.Down, Keycode.Back));
                activity.PerformKeyUp(Keycode.Back, new KeyEvent(KeyEventActions.Up, Keycode.Back));
            });
        }

        /// <summary>The user presses home and comes back to the app: the top activity is paused, stopped, restarted and resumed.</summary>
        public static void Home()
        {
            Activity activity = CurrentActivity;
            if (activity == null)
            {
                return;
            }
            Run(() =>
            {
                Stop(activity);
                BringToFront(activity);
            });
        }

        /// <summary>The host starts one of the app's activities by intent (as the activity manager does for another app or the launcher).</summary>
        public static void StartActivity(Type activityType, IDictionary<string, string> extras)
        {
            Intent intent = new Intent(Application, activityType);
            if (extras != null)
            {
                foreach (KeyValuePair<string, string> extra in extras)
                {
                    intent.PutExtra(extra.Key, extra.Value);
                }
            }
            StartActivity(intent, null, null, -1);
        }

        // ---------------------------------------------------------------- permissions

        internal static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Post(() =>
            {
                Permission[] results = GrantPermissions(permissions);
                activity.OnRequestPermissionsResult(requestCode, permissions, results);
            }, 0);
        }

        // ---------------------------------------------------------------- dialogs

        internal static void AddDialog(Dialog dialog)
        {
            lock (dialogs)
            {
                dialogs.Remove(dialog);
                dialogs.Add(dialog);
            }
        }

        internal static void RemoveDialog(Dialog dialog)
        {
            lock (dialogs)
            {
                dialogs.Remove(dialog);
            }
        }

        // ---------------------------------------------------------------- broadcasts

        internal static Intent RegisterReceiver(Context context, BroadcastReceiver receiver, IntentFilter filter)
        {
            receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
            if (filter.HasAction(Intent.ActionBatteryChanged))
            {
                Intent battery = BatteryIntent();
                Post(() => receiver.OnReceive(context, battery), 0);
                return battery;
            }
            return null;
        }

        internal static void UnregisterReceiver(BroadcastReceiver receiver)
        {
            int index = receivers.FindIndex(r => r.Key == receiver);
            if (index < 0)
            {
                throw new Java.Lang.Throwable("java.lang.IllegalArgumentException: Receiver not registered: " + receiver);
            }
            receivers.RemoveAt(index);
        }

        internal static void SendBroadcast(Context context, Intent intent)
        {
            foreach (KeyValuePair<BroadcastReceiver, IntentFilter> pair in receivers.ToList())
            {
                if (intent.Action != null && pair.Value.HasAction(intent.Action))
                {
                    BroadcastReceiver receiver = pair.Key;
                    Post(() => receiver.OnReceive(context, intent), 0);
                }
            }
        }

        /// <summary>The battery state the tablet broadcasts: full and charging.</summary>
        private static Intent BatteryIntent()
        {
            Intent intent = new Intent(Intent.ActionBatteryChanged);
            intent.PutExtra(BatteryManager.ExtraLevel, 100);
            intent.PutExtra(BatteryManager.ExtraScale, 100);
            intent.PutExtra(BatteryManager.ExtraStatus, (int)BatteryStatus.Full);
            return intent;
        }

        // ---------------------------------------------------------------- crashes

        /// <summary>Runs an action on the UI thread as an event from the user; an exception that escapes ends the app.</summary>
        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Crash(ex);
            }
        }

        private static void Crash(Exception ex)
        {
            Exception shown = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
            if (AndroidEnvironment.Raise(shown))
            {
                return;
            }
            crashes.Add(shown.ToString());
            WriteLog("FATAL EXCEPTION: main\n" + shown);
            foreach (Activity activity in activities.ToList())
            {
                activity.IsFinishing = true;
            }
            lock (activities)
            {
                activities.Clear();
            }
            lock (dialogs)
            {
                dialogs.Clear();
            }
            lock (queue)
            {
                queue.Clear();
            }
        }

        /// <summary>Appends a line to the device's log (logcat.txt in the device folder).</summary>
        public static void WriteLog(string text)
        {
            try
            {
                Directory.CreateDirectory(DeviceDir);
                File.AppendAllText(Path.Combine(DeviceDir, "logcat.txt"), DateTime.Now.ToString("MM-dd HH:mm:ss.fff") + " " + text + "\n");
            }
            catch (IOException)
            {
            }
        }
    }
}
