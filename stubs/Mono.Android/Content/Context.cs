// Stand-in of the Android host: Android.Content.Context and ContextWrapper. Every context of the stand-in
// device shares the one app: its resources, package, services and the device's activity stack.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        Append = 32768,
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ActivityService = "activity";
        public const string AlarmService = "alarm";
        public const string BluetoothService = "bluetooth";
        public const string ClipboardService = "clipboard";
        public const string ConnectivityService = "connectivity";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string LocationService = "location";
        public const string PowerService = "power";
        public const string SensorService = "sensor";
        public const string TelephonyService = "phone";
        public const string VibratorService = "vibrator";
        public const string WifiService = "wifi";
        public const string WindowService = "window";

        protected Context()
        {
        }

        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public virtual Resources Resources { get { return Resources.App; } }

        public virtual Resources.Theme Theme { get { return Resources.AppTheme; } }

        public virtual Context ApplicationContext { get { return Device.Application ?? (Context)this; } }

        public virtual ApplicationInfo ApplicationInfo { get { return new ApplicationInfo(); } }

        public virtual string PackageName { get { return Device.PackageName; } }

        public virtual PackageManager PackageManager { get { return PackageManager.Instance; } }

        public virtual Java.IO.File FilesDir { get { return new Java.IO.File(Device.FilesDir); } }

        public virtual Java.IO.File CacheDir { get { return new Java.IO.File(Device.CacheDir); } }

        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            string path = System.IO.Path.Combine(Device.ExternalStorageDir, "Android", "data", PackageName, "files");
            if (type != null)
            {
                path = System.IO.Path.Combine(path, type);
            }
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public virtual Java.IO.File GetDir(string name, FileCreationMode mode)
        {
            string path = System.IO.Path.Combine(Device.DataDir, "app_" + name);
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public string GetString(int resId)
        {
            return Resources.GetString(resId);
        }

        public string GetString(int resId, params Java.Lang.Object[] formatArgs)
        {
            return Resources.GetString(resId, formatArgs);
        }

        public string GetString(int resId, params object[] formatArgs)
        {
            return Resources.GetString(resId, formatArgs);
        }

        public Java.Lang.ICharSequence GetText(int resId)
        {
            return new Java.Lang.String(Resources.GetString(resId));
        }

        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return Device.SystemService(this, name);
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            return SharedPreferences.Open(name);
        }

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
        {
            return new TypedArray(this, set, attrs);
        }

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes)
        {
            // defStyleAttr and defStyleRes are ignored here, while Android also resolves
            // attributes from those default styles.
            return new TypedArray(this, set, attrs);
        }

        public virtual Context CreateConfigurationContext(Configuration overrideConfiguration)
        {
            // Android returns a new context and leaves this one unchanged; this stub changes the
            // shared app configuration in place and returns the same context.
            Resources.Configuration.UpdateFrom(overrideConfiguration);
            return this;
        }

        public virtual void StartActivity(Intent intent)
        {
            Device.StartActivity(intent, null, null, -1);
        }

        public virtual void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public virtual void SendBroadcast(Intent intent)
        {
            Device.SendBroadcast(this, intent);
        }

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            return Device.RegisterReceiver(this, receiver, filter);
        }

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            Device.UnregisterReceiver(receiver);
        }

        public virtual ComponentName StartService(Intent service)
        {
            // Nothing is started here, unlike Android, which launches the service; only a name is
            // built.
            return new ComponentName(PackageName, service.ComponentType?.FullName ?? string.Empty);
        }

        public virtual bool StopService(Intent service)
        {
            // This stub always returns true; Android returns true only if a running service was
            // stopped.
            return true;
        }

        public virtual ContentResolver ContentResolver { get { return new ContentResolver(); } }

        public virtual Android.Content.Res.AssetManager Assets { get { return new Android.Content.Res.AssetManager(); } }

        public virtual Permission CheckSelfPermission(string permission)
        {
            return Device.CheckPermission(permission);
        }

        public virtual Java.IO.File GetDatabasePath(string name)
        {
            return new Java.IO.File(System.IO.Path.Combine(Device.DataDir, "databases", name));
        }
    }

    /// <summary>
    /// Unlike Android's ContextWrapper, this one forwards no calls to its base context, so every
    /// member uses the shared device state.
    /// </summary>
    public class ContextWrapper : Context
    {
        private Context baseContext;

        public ContextWrapper(Context baseContext)
        {
            this.baseContext = baseContext;
        }

        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public Context BaseContext { get { return baseContext; } }

        protected virtual void AttachBaseContext(Context @base)
        {
            // Android throws when a base context is already set; this stub replaces it.
            baseContext = @base;
        }

        internal void AttachBase(Context @base)
        {
            AttachBaseContext(@base);
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
        public System.IO.Stream OpenInputStream(Android.Net.Uri uri)
        {
            // Android resolves the uri through content providers; this stub reads uri.Path as a
            // local file.
            return System.IO.File.OpenRead(uri.Path);
        }

        public System.IO.Stream OpenOutputStream(Android.Net.Uri uri)
        {
            return System.IO.File.Create(uri.Path);
        }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string package, string className)
        {
            PackageName = package;
            ClassName = className;
        }

        public ComponentName(Context package, Type type) : this(package.PackageName, type.FullName)
        {
        }

        public string PackageName { get; private set; }

        public string ClassName { get; private set; }

        /// <summary>
        /// Android strips the package prefix when the class name starts with it; this stub returns
        /// the full name.
        /// </summary>
        public string ShortClassName { get { return ClassName; } }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver()
        {
        }

        protected BroadcastReceiver(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
        {
        }

        public abstract void OnReceive(Context context, Intent intent);
    }

    public class IntentFilter : Java.Lang.Object
    {
        private readonly List<string> actions = new List<string>();

        public IntentFilter()
        {
        }

        public IntentFilter(string action)
        {
            actions.Add(action);
        }

        public void AddAction(string action)
        {
            actions.Add(action);
        }

        public bool HasAction(string action)
        {
            return actions.Contains(action);
        }

        public int Priority { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; private set; }
        public string[] Categories { get; set; }
        public string DataMimeType { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Name { get; set; }
    }

    public sealed class ClipData : Java.Lang.Object
    {
        private ClipData(string label, string text)
        {
            Label = label;
            Text = text;
        }

        public string Label { get; private set; }

        public string Text { get; private set; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(label, text);
        }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
    }

    public interface ISharedPreferences : IDisposable
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor : IDisposable
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
        void Apply();
    }
}
