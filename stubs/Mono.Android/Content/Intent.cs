// Stand-in of the Android host: intents (the activity to start, action, flags and extras).
using System;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        MultipleTask = 0x08000000,
        ClearTop = 0x04000000,
        ForwardResult = 0x02000000,
        ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
        GrantReadUriPermission = 0x00000001,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionLocaleChanged = "android.intent.action.LOCALE_CHANGED";
        public const string ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        /// <summary>
        /// The context argument is ignored, unlike Android, which takes the component's package
        /// from it; here the package comes from Android.App.Device.PackageName when Component is
        /// read.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        public Intent(Intent other)
        {
            Action = other.Action;
            Data = other.Data;
            Type = other.Type;
            Flags = other.Flags;
            ComponentType = other.ComponentType;
            if (other.extras != null)
            {
                extras = new Bundle(other.extras);
            }
        }

        /// <summary>The activity class this intent names, or null for an intent by action.</summary>
        public Type ComponentType { get; set; }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        public string Type { get; set; }

        public ActivityFlags Flags { get; set; }

        public ComponentName Component
        {
            get { return ComponentType == null ? null : new ComponentName(Android.App.Device.PackageName, ComponentType.FullName); }
        }

        public Bundle Extras { get { return extras == null ? null : new Bundle(extras); } }

        private Bundle WritableExtras { get { return extras ?? (extras = new Bundle()); } }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetClass(Context packageContext, Type type)
        {
            ComponentType = type;
            return this;
        }

        /// <summary>
        /// The body is empty, so the category is dropped, unlike Android, which adds it to the
        /// intent's category set used in matching.
        /// </summary>
        public Intent AddCategory(string category)
        {
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            // Android puts the target into the ExtraIntent extra and adds the title only when it
            // is not null; this stub always stores the title and keeps the target in the internal
            // Target property, so HasExtra(ExtraIntent) gives false here.
            Intent chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraTitle, title);
            chooser.Target = target;
            return chooser;
        }

        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title)
        {
            return CreateChooser(target, title?.ToString());
        }

        internal Intent Target { get; private set; }

        public bool HasExtra(string name)
        {
            return extras != null && extras.ContainsKey(name);
        }

        public Intent PutExtra(string name, string value)
        {
            WritableExtras.PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            WritableExtras.PutBoolean(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            WritableExtras.PutInt(name, value);
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            WritableExtras.PutLong(name, value);
            return this;
        }

        public Intent PutExtra(string name, double value)
        {
            WritableExtras.PutDouble(name, value);
            return this;
        }

        public Intent PutExtra(string name, Android.OS.IParcelable value)
        {
            WritableExtras.PutParcelable(name, value);
            return this;
        }

        public Intent PutExtras(Bundle bundle)
        {
            WritableExtras.PutAll(bundle);
            return this;
        }

        public string GetStringExtra(string name)
        {
            return extras?.GetString(name);
        }

        public bool GetBooleanExtra(string name, bool defaultValue)
        {
            return extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return extras == null ? defaultValue : extras.GetInt(name, defaultValue);
        }

        public long GetLongExtra(string name, long defaultValue)
        {
            return extras == null ? defaultValue : extras.GetLong(name, defaultValue);
        }

        public double GetDoubleExtra(string name, double defaultValue)
        {
            return extras == null ? defaultValue : extras.GetDouble(name, defaultValue);
        }

        public Java.Lang.Object GetParcelableExtra(string name)
        {
            return extras?.GetParcelable(name) as Java.Lang.Object;
        }
    }
}
