/*
 * Decides at app start whether this device holds a usable license and sends the user to the main
 * screen or to the license screen. Hardware identifiers are read from telephony and the build,
 * joined with a version name to form license serial strings, and those strings are later split
 * back into id and version. Expiry is judged by asking the shared LicenseManager singleton first,
 * then comparing major versions and the build date carried in the package version name. The
 * LicenseManager instance holds the license file, serial and activation date used by every check
 * here.
 */
using Android.App;
using Android.Content;
using Base.Droid.Methods;
using App.Droid.Activities;
using App.Droid.License;
using Android.OS;
using System.Collections.Generic;
using System.Linq;
using System;
using Android.Text.Format;
using Android.Telephony;
using App.Droid.Utils;
using System.Globalization;
using Java.Lang.Reflect;
using Java.Lang;
using Trimble.Ems.Cross;

namespace App.Droid.Methods
{
    public static class AtomLicenseMethod
    {
        /// <summary>
        /// A trial license is created only when no license file exists, and it is keyed by the
        /// version-suffixed ids. Verification afterwards is done with the bare device ids, not the
        /// suffixed ones. Every path ends by finishing the calling activity, either at once or when
        /// the alert is dismissed.
        /// </summary>
        public static void CheckAppLicense(Activity context)
        {
            List<string> combinedIds = GetIdCombinedVersionNumber(context, AtomConst.VersionName);
            if (!LicenseManager.Instance().HasLicenseFile)
            {
                if (!LicenseManager.Instance().CreateDevicesTrialedLicense(combinedIds))
                {
                    // The activity is not finished here but inside the OK callback, so the user
                    // sees the message before the screen closes; the early return stops the
                    // verification step from running meanwhile.
                    BasePopupMethods.AlertOK(context, Resource.String.cannot_get_device_serial_number, () =>
                    {
                        context.Finish();
                        return true;
                    });
                    return;
                }
            }

            List<string> deviceIds = GetDeviceIds(context);
            if (!LicenseManager.Instance().VerifyLicenseWithIds(deviceIds))
            {
                Log.Logger(context).Error($"Permission file verify failed. Start license activity:{string.Join(",", deviceIds)}");
                BasePopupMethods.ToastShow(context, Resource.String.device_serial_number_invalid);
                Intent intent = new Intent(context, typeof(LicenseActivity));
                // With ClearTop and SingleTop, an existing LicenseActivity in the task is brought
                // forward and the activities above it are cleared, rather than a second copy being
                // stacked.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                context.StartActivity(intent);
                context.Finish();
                return;
            }
            context.StartActivity(typeof(MainActivity));
            context.Finish();
        }

        /// <summary>
        /// Ids are gathered in a fixed order: IMEI of slot 0 and slot 1, MEID of slot 0 and slot 1
        /// on API 26 and up, or reflected IMEI and DeviceId below it, then Build.Serial last. Blank
        /// values are skipped, so the list can come back empty. A failure inside either inner try
        /// keeps whatever was already added, while a failure elsewhere replaces the whole result
        /// with just Build.Serial.
        /// </summary>
        public static List<string> GetDeviceIds(Context context)
        {
            List<string> deviceIds;
            try
            {
                deviceIds = new List<string>();
                TelephonyManager telephonyMgr = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                if (telephonyMgr == null)
                {
                    // Without a telephony service the serial alone is returned, and here it is not
                    // checked for blankness.
                    return new List<string>() { Build.Serial };
                }
                if ((int)Build.VERSION.SdkInt >= 26)
                {
                    try
                    {
                        string imei = telephonyMgr.GetImei(0);
                        if (!string.IsNullOrWhiteSpace(imei))
                        {
                            deviceIds.Add(imei);
                        }
                        string imei2 = telephonyMgr.GetImei(1);
                        // The second slot is only compared against the first, so a single-SIM
                        // device reporting the same IMEI twice yields one entry.
                        if (!string.IsNullOrWhiteSpace(imei2) && imei2 != imei)
                        {
                            deviceIds.Add(imei2);
                        }
                        string meid = telephonyMgr.GetMeid(0);
                        if (!string.IsNullOrWhiteSpace(meid))
                        {
                            deviceIds.Add(meid);
                        }
                        string meid2 = telephonyMgr.GetMeid(1);
                        if (!string.IsNullOrWhiteSpace(meid2) && meid2 != meid)
                        {
                            deviceIds.Add(meid2);
                        }
                    }
                    catch (System.Exception e)
                    {
                        e.ToString();
                    }
                }
                else
                {
                    try
                    {
                        // Below API 26 the parameterless getImei is looked up by reflection; a
                        // missing method or a null result ends up in the catch, and DeviceId is
                        // still tried afterwards.
                        Method method = telephonyMgr.Class.GetMethod("getImei");
                        if (method == null)
                        {
                            return new List<string>() { Build.Serial };
                        }
                        string imei = method.Invoke(telephonyMgr).ToString();
                        if (!string.IsNullOrWhiteSpace(imei))
                        {
                            deviceIds.Add(imei);
                        }
                    }
                    catch (System.Exception e)
                    {
                        e.ToString();
                    }
                    var deviceId = telephonyMgr.DeviceId;
                    if (!string.IsNullOrWhiteSpace(deviceId))
                    {
                        deviceIds.Add(deviceId);
                    }
                }
                if (!string.IsNullOrWhiteSpace(Build.Serial))
                {
                    deviceIds.Add(Build.Serial);
                }
            }
            catch (System.Exception e)
            {
                e.ToString();
                return new List<string>() { Build.Serial };
            }
            return deviceIds;
        }

        public static List<string> GetIdCombinedVersionNumber(Context context, string versionName)
        {
            return CombineIdAndVersionName(GetDeviceIds(context), versionName);
        }

        public static List<string> CombineIdAndVersionName(List<string> ids, string versionName)
        {
            // Each id becomes id_version, for example "ABC" with "V2.1.3" gives "ABC_V2.1.3".
            // Parsing splits at the last underscore, so this round-trips only while the version
            // name has no underscore.
            return ids.Select(x => x + "_" + versionName).ToList();
        }

        /// <summary>
        /// Splitting at the last underscore keeps underscores inside the id: "A_B_V2.1" gives
        /// serial "A_B" and version "V2.1". A string without an underscore is treated as carrying
        /// YearlyLicenseStartVersion.
        /// </summary>
        public static void ParseIdAndVersionNameFromSN(string combinedStr, out string serialNumber, out string versionName)
        {
            if (string.IsNullOrWhiteSpace(combinedStr))
            {
                serialNumber = string.Empty;
                versionName = string.Empty;
                return;
            }
            if (combinedStr.Contains("_"))
            {
                var pos = combinedStr.LastIndexOf("_");
                serialNumber = combinedStr.Substring(0, pos);
                versionName = combinedStr.Substring(pos + 1);
            }
            else
            {
                serialNumber = combinedStr;
                versionName = AtomConst.YearlyLicenseStartVersion;
            }
        }

        public static string ParseIdFromSN(string combinedStr)
        {
            if (string.IsNullOrWhiteSpace(combinedStr))
            {
                return string.Empty;
            }
            if (combinedStr.Contains("_"))
            {
                return combinedStr.Substring(0, combinedStr.LastIndexOf("_"));
            }
            else
            {
                return combinedStr;
            }
        }

        public static string ParseVersionNameFromSN(string combinedStr)
        {
            if (string.IsNullOrWhiteSpace(combinedStr))
            {
                return string.Empty;
            }
            if (combinedStr.Contains("_"))
            {
                return combinedStr.Substring(combinedStr.LastIndexOf("_") + 1);
            }
            else
            {
                return AtomConst.YearlyLicenseStartVersion;
            }
        }

        /// <summary>
        /// The first character is dropped and the rest split on dots; only the first two parts are
        /// compared, so "V2.1.3" and "V2.1.9" match while "V2.2.0" does not.
        /// </summary>
        public static bool IsTheSameMajorVersion(string versionName, string newVersionName)
        {
            if (string.IsNullOrWhiteSpace(versionName) || string.IsNullOrWhiteSpace(newVersionName))
            {
                return false;
            }
            var versionNameItems = versionName.Substring(1).Split('.');
            var newVersionNameItems = newVersionName.Substring(1).Split('.');
            return versionNameItems[0] == newVersionNameItems[0] && versionNameItems[1] == newVersionNameItems[1];
        }

        /// <summary>
        /// Package names look like version_yyyyMMdd; the part before the last underscore is the
        /// version, and a name without an underscore is returned whole.
        /// </summary>
        public static string GetVersionNameFromPackage(string packageVersionName)
        {
            if (string.IsNullOrWhiteSpace(packageVersionName))
            {
                return string.Empty;
            }
            if (packageVersionName.Contains("_"))
            {
                return packageVersionName.Substring(0, packageVersionName.LastIndexOf("_"));
            }
            return packageVersionName;
        }

        /// <summary>
        /// Returns the build date suffix reformatted as "yyyy.MM", or an empty string when there is
        /// no suffix or it does not parse (the latter is logged).
        /// </summary>
        public static string GetVersionCreatedDateExactlyFromPackage(string packageVersionName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(packageVersionName))
                {
                    return string.Empty;
                }
                if (packageVersionName.Contains("_"))
                {
                    return DateTime.ParseExact(packageVersionName.Substring(packageVersionName.LastIndexOf("_") + 1),
                        "yyyyMMdd", CultureInfo.InvariantCulture).ToString("yyyy.MM", CultureInfo.InvariantCulture);
                }
                return string.Empty;
            }
            catch (System.Exception ex)
            {
                Log.Logger("GetVersionCreatedDateExactlyFromPackage").Error(ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// Empty input gives one year after DateTime.MinValue, while a missing suffix or a parse
        /// failure gives DateTime.MaxValue. A parsed date is unspecified in kind, so
        /// ToUniversalTime treats it as local time before it is moved back two months.
        /// </summary>
        public static DateTime GetVersionCreatedDateFromPackage(string packageVersionName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(packageVersionName))
                {
                    return DateTime.MinValue.AddYears(1);
                }
                if (packageVersionName.Contains("_"))
                {
                    DateTime dateTime = DateTime.ParseExact(packageVersionName.Substring(packageVersionName.LastIndexOf("_") + 1), "yyyyMMdd", CultureInfo.InvariantCulture);
                    dateTime = dateTime.ToUniversalTime();
                    return dateTime.AddMonths(-2);
                }
                return DateTime.MaxValue.ToUniversalTime();
            }
            catch (System.Exception ex)
            {
                Log.Logger("GetVersionCreatedDateFromPackage").Error(ex.ToString());
                return DateTime.MaxValue.ToUniversalTime();
            }
        }

        /// <summary>
        /// Only a license the manager already reports as expired at positionDateTime can be judged
        /// expired here. With no serial it stays expired. A package name without an underscore is
        /// compared as if it were YearlyLicenseStartVersion.
        /// </summary>
        public static bool IsLicenseExpired(DateTime positionDateTime, string packageVersionName)
        {
            if (LicenseManager.Instance().IsExpired(positionDateTime))
            {
                if (string.IsNullOrWhiteSpace(LicenseManager.Instance().SN))
                {
                    return true;
                }
                var licenseVersionName = ParseVersionNameFromSN(LicenseManager.Instance().SN);
                var currentVersionName = AtomConst.VersionName;
                if (!packageVersionName.Contains("_"))
                {
                    currentVersionName = AtomConst.YearlyLicenseStartVersion;
                }
                if (IsTheSameMajorVersion(licenseVersionName, currentVersionName))
                {
                    return false;
                }
                else
                {
                    // new version not expired
                    if (GetVersionCreatedDateFromPackage(packageVersionName) < LicenseManager.Instance().ActivationDate.AddYears(1))
                    {
                        // Example: a package built 13 months after activation is shifted back to
                        // 11 months, which is earlier than activation plus one year, so the
                        // license still counts as valid; one built 15 months after activation
                        // gives 13 and is expired. A package without a date suffix maps to
                        // MaxValue and is always expired on this path.
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes a fresh trial license from the version-suffixed ids; whether creation succeeded
        /// is not checked.
        /// </summary>
        public static void SwitchToTrialVersion(Context context)
        {
            List<string> combinedIds = GetIdCombinedVersionNumber(context, AtomConst.VersionName);
            LicenseManager.Instance().CreateDevicesTrialedLicense(combinedIds);
        }
    }
}
