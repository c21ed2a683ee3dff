// Stand-in of the Android host: Android's constants (Manifest permissions, the platform's own resource ids)
// and the small services the app asks for: network, telephony, sensors, Bluetooth, location, media, documents.
// The tablet is online by Wi-Fi, has its Bluetooth on with the simulated instruments paired, and its sensors,
// location, sound and camera do nothing.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string Bluetooth = "android.permission.BLUETOOTH";
            public const string BluetoothAdmin = "android.permission.BLUETOOTH_ADMIN";
            public const string Camera = "android.permission.CAMERA";
            public const string GetTasks = "android.permission.GET_TASKS";
            public const string Internet = "android.permission.INTERNET";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The platform's own resource ids (android.R).</summary>
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
        }

        public sealed class Layout
        {
            public const int SimpleListItem1 = 17367043;
            public const int SimpleSpinnerItem = 17367048;
            public const int SimpleSpinnerDropDownItem = 17367049;
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public static Uri FromFile(Java.IO.File file)
        {
            // The path is added without percent-encoding, unlike Android's Uri.fromFile, which
            // encodes characters such as spaces.
            return new Uri("file://" + file.AbsolutePath);
        }

        public string Scheme
        {
            get
            {
                int colon = text.IndexOf(':');
                // The text before any first colon counts as the scheme here, so "a/b:c" gives
                // "a/b". Android's Uri gives null when a '/', '?' or '#' comes before the colon.
                return colon < 0 ? null : text.Substring(0, colon);
            }
        }

        public string Path
        {
            get
            {
                if (text.StartsWith("file://", StringComparison.Ordinal))
                {
                    // The path comes back still percent-encoded, both here and from
                    // System.Uri.AbsolutePath below, unlike Android's getPath, which decodes it.
                    return text.Substring("file://".Length);
                }
                System.Uri parsed;
                return System.Uri.TryCreate(text, UriKind.Absolute, out parsed) ? parsed.AbsolutePath : text;
            }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected { get; internal set; }

        public bool IsAvailable { get { return IsConnected; } }
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public NetworkInfo ActiveNetworkInfo
        {
            get { return Device.Fact("network.connected") == "true" ? new NetworkInfo { IsConnected = true } : null; }
        }
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public bool IsWifiEnabled { get { return Device.Fact("wifi.enabled") == "true"; } }
    }
}

namespace Android.Telephony
{
    /// <summary>The tablet's telephony ids (IMEI per slot, MEID) from the device's facts.</summary>
    public class TelephonyManager : Java.Lang.Object
    {
        public string GetImei(int slotIndex)
        {
            return Device.Fact("telephony.imei." + slotIndex);
        }

        public string GetMeid(int slotIndex)
        {
            return Device.Fact("telephony.meid." + slotIndex);
        }

        public string DeviceId { get { return GetImei(0); } }

        public string NetworkCountryIso { get { return Device.Fact("telephony.network.country"); } }

        /// <summary>
        /// Always LTE in this stub, unlike Android, which reports the current network's type.
        /// </summary>
        public NetworkType NetworkType { get { return NetworkType.Lte; } }
    }

    public enum NetworkType
    {
        Unknown = 0,
        Lte = 13,
    }
}

namespace Android.Hardware
{
    public enum SensorType
    {
        Accelerometer = 1,
        MagneticField = 2,
        Orientation = 3,
    }

    public enum SensorDelay
    {
        Fastest = 0,
        Game = 1,
        Ui = 2,
        Normal = 3,
    }

    public enum SensorStatus
    {
        Unreliable = 0,
        AccuracyLow = 1,
        AccuracyMedium = 2,
        AccuracyHigh = 3,
    }

    public class Sensor : Java.Lang.Object
    {
        internal Sensor(SensorType type)
        {
            Type = type;
        }

        public SensorType Type { get; private set; }
    }

    public class SensorEvent : Java.Lang.Object
    {
        public Sensor Sensor { get; internal set; }

        public IList<float> Values { get; internal set; }
    }

    public interface ISensorEventListener : IDisposable
    {
        void OnAccuracyChanged(Sensor sensor, SensorStatus accuracy);
        void OnSensorChanged(SensorEvent e);
    }

    /// <summary>The tablet has no sensors: as Android does for a missing sensor, GetDefaultSensor gives null.</summary>
    public class SensorManager : Java.Lang.Object
    {
        public Sensor GetDefaultSensor(SensorType type)
        {
            return null;
        }

        public bool RegisterListener(ISensorEventListener listener, Sensor sensor, SensorDelay rate)
        {
            // Returns true even for a null sensor, which is what GetDefaultSensor gives here.
            // Android's registerListener returns false for a null sensor.
            return true;
        }

        public void UnregisterListener(ISensorEventListener listener, Sensor sensor)
        {
        }

        public void UnregisterListener(ISensorEventListener listener)
        {
        }
    }
}

namespace Android.Bluetooth
{
    public class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; private set; }

        public string Address { get; private set; }
    }

    /// <summary>The tablet's Bluetooth: on, with the vendor SDK stand-in's simulated instruments paired.</summary>
    public class BluetoothAdapter : Java.Lang.Object
    {
        private static readonly BluetoothAdapter defaultAdapter = new BluetoothAdapter();

        public static BluetoothAdapter DefaultAdapter { get { return defaultAdapter; } }

        public bool IsEnabled { get { return Device.Fact("bluetooth.enabled") == "true"; } }

        public string Name { get { return Device.Fact("ro.product.model"); } }

        public ICollection<BluetoothDevice> BondedDevices
        {
            get
            {
                return new List<BluetoothDevice>
                {
                    new BluetoothDevice("SIMGNSS-0001", "00:00:00:00:00:01"),
                    new BluetoothDevice("SIMTS-0002", "00:00:00:00:00:02"),
                };
            }
        }

        public bool Enable()
        {
            // Returns true but IsEnabled still reads the device facts, unlike Android, where the
            // adapter then turns on.
            return true;
        }

        public bool IsDiscovering { get { return false; } }

        public bool StartDiscovery()
        {
            // Nothing is searched and no device-found broadcasts follow, and IsDiscovering stays
            // false.
            return true;
        }

        public bool CancelDiscovery()
        {
            return true;
        }
    }

    public class BluetoothManager : Java.Lang.Object
    {
        public BluetoothAdapter Adapter { get { return BluetoothAdapter.DefaultAdapter; } }
    }
}

namespace Android.Locations
{
    /// <summary>The tablet's own location providers give nothing (positions come from the survey instruments).</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        public bool IsProviderEnabled(string provider)
        {
            return false;
        }
    }
}

namespace Android.Media
{
    /// <summary>Sound plays nothing on the stand-in device.</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        public static MediaPlayer Create(Context context, int resid)
        {
            return new MediaPlayer();
        }

        public bool IsPlaying { get; private set; }

        public void SetVolume(float leftVolume, float rightVolume)
        {
        }

        public void Start()
        {
            IsPlaying = true;
        }

        public void Stop()
        {
            IsPlaying = false;
        }

        public void Release()
        {
            IsPlaying = false;
        }
    }

    public static class MediaScannerConnection
    {
        /// <summary>
        /// The callback is never called, unlike Android, which reports each scanned path to it.
        /// </summary>
        public static void ScanFile(Context context, string[] paths, string[] mimeTypes, IOnScanCompletedListener callback)
        {
        }

        public interface IOnScanCompletedListener : IDisposable
        {
        }
    }
}

namespace Android.Provider
{
    public class DocumentsContract : Java.Lang.Object
    {
        public static string GetDocumentId(Android.Net.Uri documentUri)
        {
            // Gives the whole path, unlike Android, which gives only the id segment after
            // "document/" and throws IllegalArgumentException for a URI that is not a document
            // URI.
            return documentUri.Path;
        }
    }
}
