// Stand-in of the Android host: the stand-in device's shared state. It plays the parts of Android's package
// manager (the app's manifest and resources, found by reflection and in Resources/), the UI thread's message
// queue with a virtual clock, the activity manager (activity stack, results, broadcasts), the window manager's
// dialogs, storage under the device folder (env DEVICE_DIR, default device/ under the working directory) and
// the facts a real ARM tablet reports.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;

namespace Android.App
{
    public static partial class Device
    {
        private const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        private static readonly object gate = new object();
        private static Assembly appAssembly;
        private static bool appAssemblySearched;
        private static ResourceTable resources;
        private static Manifest manifest;
        private static Dictionary<string, string> facts;
        private static readonly HashSet<string> grantedPermissions = new HashSet<string>();

        // ---------------------------------------------------------------- the app

        /// <summary>The app's assembly (App.Droid): the one the start program passes, else the loaded one of that name.</summary>
        public static Assembly AppAssembly
        {
            get
            {
                lock (gate)
                {
                    if (appAssembly == null && !appAssemblySearched)
                    {
                        appAssemblySearched = true;
                        appAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "App.Droid");
                        if (appAssembly == null)
                        {
                            try
                            {
                                appAssembly = Assembly.Load(new AssemblyName("App.Droid"));
                            }
                            catch (Exception)
                            {
                                appAssembly = null;
                            }
                        }
                    }
                    return appAssembly;
                }
            }
        }

        /// <summary>Installs the app: the device takes its Resource class, manifest and activities from this assembly.</summary>
        public static void UseApp(Assembly assembly)
        {
            lock (gate)
            {
                appAssembly = assembly;
                appAssemblySearched = true;
                resources = null;
            }
        }

        // ---------------------------------------------------------------- folders

        /// <summary>The folder that holds the tablet's storage: env DEVICE_DIR, else device/ under the working directory.</summary>
        public static string DeviceDir
        {
            get
            {
                string dir = System.Environment.GetEnvironmentVariable("DEVICE_DIR");
                if (string.IsNullOrWhiteSpace(dir))
                {
                    dir = Path.Combine(Directory.GetCurrentDirectory(), "device");
                }
                return Path.GetFullPath(dir);
            }
        }

        /// <summary>The tablet's shared storage (what the app sees as the external storage directory).</summary>
        public static string ExternalStorageDir { get { return Path.Combine(DeviceDir, "sdcard"); } }

        /// <summary>The app's private data folder.</summary>
        public static string DataDir { get { return Path.Combine(DeviceDir, "data", PackageName); } }

        public static string FilesDir { get { return CreatedDirectory(Path.Combine(DataDir, "files")); } }

        public static string CacheDir { get { return CreatedDirectory(Path.Combine(DataDir, "cache")); } }

        private static string CreatedDirectory(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        // ---------------------------------------------------------------- resources

        /// <summary>The app's Resources folder: Resources/ next to the program, else App.Droid/Resources found upward from the working directory.</summary>
        public static string ResourcesDir
        {
            get
            {
                string local = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(Path.Combine(local, "values")) || File.Exists(Path.Combine(local, "AndroidManifest.xml")))
                {
                    return local;
                }
                for (DirectoryInfo dir = new DirectoryInfo(Directory.GetCurrentDirectory()); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "App.Droid", "Resources");
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
                for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "App.Droid", "Resources");
                    if (Directory.Exists(candidate))
                    {
                        return candidate;
                    }
                }
                return local;
            }
        }

        private static ResourceTable Resources
        {
            get
            {
                lock (gate)
                {
                    if (resources == null)
                    {
                        bool updating = updatingIds;
                        updatingIds = true;
                        try
                        {
                            resources = new ResourceTable(AppAssembly, ResourcesDir);
                        }
                        finally
                        {
                            updatingIds = updating;
                        }
                    }
                    return resources;
                }
            }
        }

        /// <summary>The id of a resource of that kind ("id", "layout", "string" ... or the Resource class name "Id", "Layout" ...) and name; a name the app's Resource class lacks gets a new id.</summary>
        public static int IdOf(string kind, string name)
        {
            return Resources.IdOf(kind, name, true);
        }

        /// <summary>The id of a resource of that kind and name, or 0 when there is none (as Resources.GetIdentifier).</summary>
        public static int FindId(string kind, string name)
        {
            return Resources.IdOf(kind, name, false);
        }

        public static string NameOf(int id)
        {
            return Resources.NameOf(id);
        }

        public static string KindOf(int id)
        {
            return Resources.KindOf(id);
        }

        /// <summary>The path of the layout file of a layout id.</summary>
        public static string LayoutFile(int layoutId)
        {
            return Path.Combine(ResourcesDir, "layout", NameOf(layoutId) + ".xml");
        }

        /// <summary>The path of the file of a raw resource id.</summary>
        public static string RawFile(int rawId)
        {
            string dir = Path.Combine(ResourcesDir, "raw");
            string name = NameOf(rawId);
            return Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) ?? Path.Combine(dir, name)
                : Path.Combine(dir, name);
        }

        /// <summary>The value of a string, color, dimen, integer or bool resource, or null.</summary>
        internal static string ValueOf(string kind, int id)
        {
            return Resources.ValueOf(kind, id);
        }

        /// <summary>The items of an array resource, or null.</summary>
        internal static string[] ArrayOf(int id)
        {
            return Resources.ArrayOf(id);
        }

        private static bool updatingIds;

        /// <summary>Sets every library Resource class's static int fields to the app's ids of the same kind and name.</summary>
        internal static void UpdateLibraryResourceIds()
        {
            lock (gate)
            {
                if (updatingIds)
                {
                    return;
                }
                updatingIds = true;
            }
            try
            {
                Resources.UpdateLibraries();
            }
            finally
            {
                lock (gate)
                {
                    updatingIds = false;
                }
            }
        }

        // ---------------------------------------------------------------- the package (AndroidManifest.xml)

        private static Manifest Package
        {
            get
            {
                lock (gate)
                {
                    return manifest ?? (manifest = new Manifest(Path.Combine(ResourcesDir, "AndroidManifest.xml")));
                }
            }
        }

        public static string PackageName { get { return Package.PackageName; } }

        public static string VersionName { get { return Package.VersionName; } }

        public static int VersionCode { get { return Package.VersionCode; } }

        internal static long InstallTime
        {
            get
            {
                string marker = Path.Combine(DeviceDir, "data", PackageName);
                DateTime created = Directory.Exists(marker) ? Directory.GetCreationTimeUtc(marker) : DateTime.UtcNow;
                return new DateTimeOffset(created).ToUnixTimeMilliseconds();
            }
        }

        /// <summary>The app's label: the manifest's android:label (resolved when it is a string resource).</summary>
        public static string ApplicationLabel
        {
            get
            {
                string label = Package.Label;
                if (label != null && label.StartsWith("@string/", StringComparison.Ordinal))
                {
                    string value = Resources.ValueOf("string", FindId("string", label.Substring("@string/".Length)));
                    return value ?? label;
                }
                return label ?? PackageName;
            }
        }

        private sealed class Manifest
        {
            public Manifest(string path)
            {
                PackageName = "com.app";
                VersionName = "V1.0_20240101";
                VersionCode = 1;
                if (!File.Exists(path))
                {
                    return;
                }
                XElement root = XDocument.Load(path).Root;
                PackageName = root.Attribute("package")?.Value ?? PackageName;
                VersionName = root.Attribute(XName.Get("versionName", AndroidNamespace))?.Value ?? VersionName;
                int code;
                if (int.TryParse(root.Attribute(XName.Get("versionCode", AndroidNamespace))?.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out code))
                {
                    VersionCode = code;
                }
                Label = root.Element("application")?.Attribute(XName.Get("label", AndroidNamespace))?.Value;
            }

            public string PackageName { get; private set; }
            public string VersionName { get; private set; }
            public int VersionCode { get; private set; }
            public string Label { get; private set; }
        }

        // ---------------------------------------------------------------- device facts

        /// <summary>
        /// A fact of the stand-in tablet (build properties, telephony ids). Defaults are those of a real Android 9 ARM
        /// tablet; the file device.properties in the device folder (key=value lines) may set others.
        /// </summary>
        public static string Fact(string key)
        {
            lock (gate)
            {
                if (facts == null)
                {
                    facts = new Dictionary<string, string>
                    {
                        ["ro.product.brand"] = "samsung",
                        ["ro.product.manufacturer"] = "samsung",
                        ["ro.product.model"] = "SM-T595",
                        ["ro.product.name"] = "gtaxlltexx",
                        ["ro.product.cpu.abi"] = "arm64-v8a",
                        ["ro.build.display.id"] = "PPR1.180610.011.T595XXU4CSK1",
                        ["ro.build.version.sdk"] = "28",
                        ["ro.build.version.release"] = "9",
                        ["ro.serialno"] = "R52M30ABCDE",
                        ["os.arch"] = "aarch64",
                        ["telephony.imei.0"] = "356938035643809",
                        ["telephony.imei.1"] = "356938035643817",
                        ["telephony.meid.0"] = string.Empty,
                        ["telephony.meid.1"] = string.Empty,
                        ["telephony.network.country"] = "de",
                        ["bluetooth.enabled"] = "true",
                        ["network.connected"] = "true",
                        ["wifi.enabled"] = "true",
                    };
                    string path = Path.Combine(DeviceDir, "device.properties");
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int equals = line.IndexOf('=');
                            if (equals > 0 && !line.TrimStart().StartsWith("#", StringComparison.Ordinal))
                            {
                                facts[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                            }
                        }
                    }
                }
                string value;
                return facts.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>A Java system property of the tablet (os.arch, os.name, java.vm.version ...).</summary>
        internal static string SystemProperty(string key)
        {
            switch (key)
            {
                case "os.name":
                    return "Linux";
                case "line.separator":
                    return "\n";
                case "file.separator":
                    return "/";
                default:
                    return Fact(key);
            }
        }

        private static bool permissionsRead;

        /// <summary>The file where the tablet keeps the permissions granted to the app, one a line.</summary>
        private static string PermissionsFile { get { return Path.Combine(DataDir, "permissions.txt"); } }

        /// <summary>A permission is granted once the app has asked for it, and stays granted.</summary>
        internal static Permission CheckPermission(string permission)
        {
            lock (grantedPermissions)
            {
                if (!permissionsRead)
                {
                    permissionsRead = true;
                    if (File.Exists(PermissionsFile))
                    {
                        grantedPermissions.UnionWith(File.ReadAllLines(PermissionsFile).Where(l => l.Length > 0));
                    }
                }
                return grantedPermissions.Contains(permission) ? Permission.Granted : Permission.Denied;
            }
        }

        internal static Permission[] GrantPermissions(string[] permissions)
        {
            lock (grantedPermissions)
            {
                CheckPermission(string.Empty);
                grantedPermissions.UnionWith(permissions);
                Directory.CreateDirectory(DataDir);
                File.WriteAllLines(PermissionsFile, grantedPermissions.OrderBy(p => p, StringComparer.Ordinal));
            }
            return permissions.Select(p => Permission.Granted).ToArray();
        }

        // ---------------------------------------------------------------- system services

        internal static Java.Lang.Object SystemService(Context context, string name)
        {
            switch (name)
            {
                case Context.LayoutInflaterService:
                    return Android.Views.LayoutInflater.From(context);
                case Context.ActivityService:
                    return new ActivityManager();
                case Context.ConnectivityService:
                    return new Android.Net.ConnectivityManager();
                case Context.WifiService:
                    return new Android.Net.Wifi.WifiManager();
                case Context.TelephonyService:
                    return new Android.Telephony.TelephonyManager();
                case Context.SensorService:
                    return new Android.Hardware.SensorManager();
                case Context.ClipboardService:
                    return clipboard;
                case Context.BluetoothService:
                    return new Android.Bluetooth.BluetoothManager();
                case Context.LocationService:
                    return new Android.Locations.LocationManager();
                case Context.InputMethodService:
                    return new Android.Views.InputMethods.InputMethodManager();
                default:
                    return null;
            }
        }

        private static readonly ClipboardManager clipboard = new ClipboardManager();
    }
}
