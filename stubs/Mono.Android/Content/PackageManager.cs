// Stand-in of the Android host: Android.Content.PM (the package manager with the app's package facts from
// AndroidManifest.xml, permissions, the attribute enums).
using System;
using Android.App;

namespace Android.Content.PM
{
    public enum Permission
    {
        Denied = -1,
        Granted = 0,
    }

    [Flags]
    public enum ConfigChanges
    {
        Mcc = 0x1,
        Mnc = 0x2,
        Locale = 0x4,
        Touchscreen = 0x8,
        Keyboard = 0x10,
        KeyboardHidden = 0x20,
        Navigation = 0x40,
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
        LayoutDirection = 0x2000,
        FontScale = 0x40000000,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        User = 2,
        Behind = 3,
        Sensor = 4,
        Nosensor = 5,
        SensorLandscape = 6,
        SensorPortrait = 7,
        ReverseLandscape = 8,
        ReversePortrait = 9,
        FullSensor = 10,
        UserLandscape = 11,
        UserPortrait = 12,
        FullUser = 13,
        Locked = 14,
        PortraitPrimary = 1,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public int VersionCode { get; set; }

        public long FirstInstallTime { get; set; }

        public long LastUpdateTime { get; set; }

        public ApplicationInfo ApplicationInfo { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get { return Device.PackageName; } }

        public string DataDir { get { return Device.DataDir; } }

        public string Name { get; set; }
    }

    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();

        /// <summary>
        /// Any package but the app's own throws NameNotFoundException, and the flags are ignored,
        /// so no activities or metadata are filled in; LastUpdateTime always equals the install
        /// time.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = Device.VersionName,
                VersionCode = Device.VersionCode,
                FirstInstallTime = Device.InstallTime,
                LastUpdateTime = Device.InstallTime,
                ApplicationInfo = new ApplicationInfo(),
            };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            return GetPackageInfo(packageName, (PackageInfoFlags)flags);
        }

        public ApplicationInfo GetApplicationInfo(string packageName, PackageInfoFlags flags)
        {
            if (packageName != Device.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            return new ApplicationInfo();
        }

        public ApplicationInfo GetApplicationInfo(string packageName, int flags)
        {
            return GetApplicationInfo(packageName, (PackageInfoFlags)flags);
        }

        public string GetApplicationLabel(ApplicationInfo info)
        {
            return Device.ApplicationLabel;
        }

        /// <summary>
        /// Every feature is reported present, unlike Android, which answers from the device's
        /// feature list.
        /// </summary>
        public bool HasSystemFeature(string name)
        {
            return true;
        }

        /// <summary>
        /// The package name is ignored; the answer is always for the app's own package.
        /// </summary>
        public Permission CheckPermission(string permName, string pkgName)
        {
            return Device.CheckPermission(permName);
        }

        public class NameNotFoundException : Java.Lang.Throwable
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }
}
