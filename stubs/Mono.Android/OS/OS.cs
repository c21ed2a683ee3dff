// Stand-in of the Android host: Android.OS (bundles, the UI thread's handler and looper, build facts of the
// stand-in tablet, external storage, battery).
using System;
using System.Collections.Generic;
using Android.App;

namespace Android.OS
{
    public interface IParcelable : IDisposable
    {
    }

    public interface IBinder : IDisposable
    {
    }

    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
            {
                PutAll(other);
            }
        }

        public int Size() { return values.Count; }

        public bool IsEmpty { get { return values.Count == 0; } }

        public ICollection<string> KeySet() { return values.Keys; }

        public bool ContainsKey(string key) { return values.ContainsKey(key); }

        public void Remove(string key) { values.Remove(key); }

        public void Clear() { values.Clear(); }

        public void PutAll(Bundle other)
        {
            foreach (KeyValuePair<string, object> pair in other.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        private T Get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T typed ? typed : defaultValue;
        }

        public void PutString(string key, string value) { values[key] = value; }
        public string GetString(string key) { return Get<string>(key, null); }
        public string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
        public void PutInt(string key, int value) { values[key] = value; }
        public int GetInt(string key) { return Get(key, 0); }
        public int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public void PutLong(string key, long value) { values[key] = value; }
        public long GetLong(string key) { return Get(key, 0L); }
        public long GetLong(string key, long defaultValue) { return Get(key, defaultValue); }
        public void PutDouble(string key, double value) { values[key] = value; }
        public double GetDouble(string key) { return Get(key, 0d); }
        public double GetDouble(string key, double defaultValue) { return Get(key, defaultValue); }
        public void PutFloat(string key, float value) { values[key] = value; }
        public float GetFloat(string key) { return Get(key, 0f); }
        public void PutBoolean(string key, bool value) { values[key] = value; }
        public bool GetBoolean(string key) { return Get(key, false); }
        public bool GetBoolean(string key, bool defaultValue) { return Get(key, defaultValue); }
        public void PutStringArrayList(string key, IList<string> value) { values[key] = value; }
        public IList<string> GetStringArrayList(string key) { return Get<IList<string>>(key, null); }
        public void PutParcelable(string key, IParcelable value) { values[key] = value; }
        public IParcelable GetParcelable(string key) { return Get<IParcelable>(key, null); }
        public void PutBundle(string key, Bundle value) { values[key] = value; }
        public Bundle GetBundle(string key) { return Get<Bundle>(key, null); }
    }

    /// <summary>The stand-in device has one looper: the UI thread's message queue with its virtual clock.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        private static readonly Looper main = new Looper();

        private Looper()
        {
        }

        public static Looper MainLooper { get { return main; } }

        public static Looper MyLooper()
        {
            return Device.IsUiThread ? main : null;
        }

        /// <summary>
        /// Does nothing here, unlike Android, which gives the calling thread its own looper.
        /// MyLooper still returns null on every thread but the UI thread.
        /// </summary>
        public static void Prepare()
        {
        }
    }

    public class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public int Arg1 { get; set; }
        public int Arg2 { get; set; }
        public Java.Lang.Object Obj { get; set; }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly List<Action> posted = new List<Action>();

        /// <summary>
        /// No looper check is made here, unlike Android, where creating a handler on a thread with
        /// no looper throws. This handler's work goes to Device.Post like every other.
        /// </summary>
        public Handler()
        {
        }

        /// <summary>
        /// The looper argument is ignored and work still goes to Device.Post, unlike Android, which
        /// runs it on that looper's thread.
        /// </summary>
        public Handler(Looper looper)
        {
        }

        public Handler(Action<Message> handler)
        {
            messageHandler = handler;
        }

        private readonly Action<Message> messageHandler;

        public bool Post(Action action)
        {
            return PostDelayed(action, 0);
        }

        public bool Post(Java.Lang.IRunnable runnable)
        {
            return PostDelayed(runnable.Run, 0);
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Action entry = null;
            entry = () =>
            {
                lock (posted)
                {
                    if (!posted.Remove(entry))
                    {
                        return;
                    }
                }
                action();
            };
            lock (posted)
            {
                posted.Add(entry);
            }
            Device.Post(entry, delayMillis);
            return true;
        }

        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis)
        {
            return PostDelayed(runnable.Run, delayMillis);
        }

        /// <summary>
        /// The token is ignored and every pending callback and message of this handler is dropped.
        /// Android does that only for a null token, and for any other token it drops just the
        /// entries that carry it.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            lock (posted)
            {
                posted.Clear();
            }
        }

        public bool SendMessage(Message message)
        {
            return SendMessageDelayed(message, 0);
        }

        public bool SendEmptyMessage(int what)
        {
            return SendMessage(new Message { What = what });
        }

        public bool SendMessageDelayed(Message message, long delayMillis)
        {
            return PostDelayed(() => HandleMessage(message), delayMillis);
        }

        public virtual void HandleMessage(Message message)
        {
            messageHandler?.Invoke(message);
        }

        public Looper Looper { get { return Looper.MainLooper; } }
    }

    public enum BuildVersionCodes
    {
        Base = 1,
        JellyBean = 16,
        JellyBeanMr1 = 17,
        JellyBeanMr2 = 18,
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
    }

    /// <summary>Build facts of the stand-in tablet (Device's settings): values a real Android 9 ARM tablet reports.</summary>
    public static class Build
    {
        public static string Brand { get { return Device.Fact("ro.product.brand"); } }
        public static string CpuAbi { get { return Device.Fact("ro.product.cpu.abi"); } }
        public static string Display { get { return Device.Fact("ro.build.display.id"); } }
        public static string Manufacturer { get { return Device.Fact("ro.product.manufacturer"); } }
        public static string Model { get { return Device.Fact("ro.product.model"); } }
        public static string Product { get { return Device.Fact("ro.product.name"); } }
        public static string Serial { get { return Device.Fact("ro.serialno"); } }

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt { get { return (BuildVersionCodes)int.Parse(Device.Fact("ro.build.version.sdk")); } }
            public static string Sdk { get { return Device.Fact("ro.build.version.sdk"); } }
            public static string Release { get { return Device.Fact("ro.build.version.release"); } }
        }
    }

    /// <summary>The tablet's shared storage: the folder sdcard/ under the device folder.</summary>
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryDocuments = "Documents";
        public const string MediaMounted = "mounted";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                // The folder is created on every read of this property, which Android does not do.
                System.IO.Directory.CreateDirectory(Device.ExternalStorageDir);
                return new Java.IO.File(Device.ExternalStorageDir);
            }
        }

        /// <summary>
        /// This is a fixed value, unlike Android, which reports the actual state of the storage.
        /// </summary>
        public static string ExternalStorageState { get { return MediaMounted; } }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(System.IO.Path.Combine(Device.ExternalStorageDir, type));
        }
    }

    public enum BatteryStatus
    {
        Unknown = 1,
        Charging = 2,
        Discharging = 3,
        NotCharging = 4,
        Full = 5,
    }

    public static class BatteryManager
    {
        public const string ExtraLevel = "level";
        public const string ExtraScale = "scale";
        public const string ExtraStatus = "status";
        public const string ExtraPlugged = "plugged";
    }

    public class LocaleList : Java.Lang.Object
    {
        private static LocaleList defaultList;

        private readonly Java.Util.Locale[] locales;

        public LocaleList(params Java.Util.Locale[] locales)
        {
            this.locales = locales;
        }

        public static LocaleList Default
        {
            get { return defaultList ?? new LocaleList(Java.Util.Locale.Default); }
            set { defaultList = value; }
        }

        public static void SetDefault(LocaleList list)
        {
            Default = list;
        }

        public Java.Util.Locale Get(int index)
        {
            return index < locales.Length ? locales[index] : null;
        }

        public int Size()
        {
            return locales.Length;
        }
    }
}
