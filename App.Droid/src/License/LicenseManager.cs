/*
 * Stores the app's own license as a JSON file under external storage and answers license questions
 * from it. One shared instance caches the parsed LicenseInfo in licInfo. The getters return
 * defaults when the file is missing; otherwise they load it on first use and reuse the cache
 * afterwards. Clear drops the cache, and VerifyLicenseWithIds always rereads the file. Licenses
 * come from a purchase key resolved through WebServices, or are built locally as trial or super
 * licenses. Before a new license is saved, it is checked against the connected devices' serial ids
 * and against a hash signature over its fields. HasTpSdkLicense separately inspects the XML
 * license kept by the device licensing library.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using Android.OS;
using Android.Telephony;
using Android.Content;
using App.Droid.Utils;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using Android.Util;
using System.Linq;
using App.Droid.Methods;
using Utils.Pcl.Methods;
using Pandora;
using Trimble.Ems.Cross;
using Trimble.Licensing;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.License
{
    public class LicenseManager
    {
        /// <summary>
        /// The field names become the JSON keys of the saved file, so renaming one makes existing
        /// files deserialize with that field left empty.
        /// </summary>
        internal class LicenseInfo
        {
            public bool isTrial;
            public string popn;
            public string partNumber;
            public string hardwareSN;
            public string activation;
            public string expiration;

            public string signature;

            /// <summary>
            /// Used by Json.NET when it reads the saved file.
            /// </summary>
            public LicenseInfo() { }

            /// <summary>
            /// Builds a trial license bound to the first serial in trialSNs. Activation is the
            /// current UTC time and expiration is parsed from trialExpirationDate; both are stored
            /// in the form yyyy-MM-ddTHH:mm:ssZ.
            /// </summary>
            public LicenseInfo(List<string> trialSNs, string trialExpirationDate)
            {
                isTrial = true;
                popn = "000000-00000-00000-00000000";
                partNumber = LicenseConst.PartNumber;
                hardwareSN = trialSNs.FirstOrDefault();
                var exDate = ValueParseMethods.DateTimeParse(trialExpirationDate);
                activation = DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture) + "Z";
                // The "s" format carries no offset, so the time is converted to UTC and the Z is
                // appended by hand.
                expiration = exDate.ToUniversalTime().ToString("s", CultureInfo.InvariantCulture) + "Z";

                signature = SignatureWithMixPWD(LicenseConst.MixPWD);
            }

            /// <summary>
            /// Built from a WebServices reply. Activation keeps the server's passcode generation
            /// time exactly as sent, and expiration is that time plus one year, in UTC.
            /// </summary>
            public LicenseInfo(WebServices.Response pi)
            {
                isTrial = false;
                popn = pi.popn;
                partNumber = pi.partNumber;
                hardwareSN = pi.hardwareSN;
                DateTime date = ValueParseMethods.DateTimeParse(pi.passcodeGenerationUTC);
                activation = pi.passcodeGenerationUTC;
                // AddYears keeps month and day where possible; a generation date of February 29
                // expires on February 28 of the following year.
                expiration = date.AddYears(1).ToUniversalTime().ToString("s", CultureInfo.InvariantCulture) + "Z";

                signature = SignatureWithMixPWD(LicenseConst.MixPWD);
            }

            /// <summary>
            /// Produces the lowercase hex MD5 of the fields joined in a fixed order, with isTrial
            /// written as "True" or "False" and the given secret appended. Changing any of those
            /// fields, or their order here, makes existing files fail CheckLicenseInfo.
            /// </summary>
            public string SignatureWithMixPWD(string mix_pwd)
            {
                return GetMD5HashString(popn + partNumber + hardwareSN + activation + expiration + isTrial.ToString() + mix_pwd);
            }
        }

        /// <summary>
        /// These paths are relative to RootPath. TpsdkPath is the folder from which the licensing
        /// library's license.xml is read.
        /// </summary>
        string TpsdkPath = "Android/data/com.trimble.geospatial.licensing";
        string LicenseDirectory = "Trimble.Ems.License/" + App.Droid.Utils.LicenseConst.ProductName;
        string TpsdkLicenseFileName = "license.xml";
        string LicenseFileName = "license.json";
        readonly string RootPath;

        LicenseInfo licInfo;

        /// <summary>
        /// The constructor is private; instances come only from Instance. RootPath is captured
        /// once, and the file checks return false when it is empty.
        /// </summary>
        LicenseManager()
        {
            RootPath = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
        }

        static LicenseManager ins;
        /// <summary>
        /// Synchronized locks on the type, so concurrent first calls, including those from the
        /// background tasks below, still create a single instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public static LicenseManager Instance()
        {
            if (ins == null)
            {
                ins = new LicenseManager();
            }
            return ins;
        }

        /// <summary>
        /// 是否能显示试用界面
        /// </summary>
        public bool AllowedShowTrial
        {
            get
            {
                // The trial offer is available only while no license file of any kind, trial or
                // paid, exists.
                return !HasLicenseFile;
            }
        }

        public bool HasLicenseFile
        {
            get
            {
                if (String.IsNullOrWhiteSpace(RootPath))
                {
                    return false;
                }
                return File.Exists(Path.Combine(RootPath, LicenseDirectory, LicenseFileName));
            }
        }

        public bool HasTpSdkLicense
        {
            get
            {
                // The license counts only if the XML text contains both the product name and the
                // new sensor drivers entry. This is a plain substring test, not parsed XML.
                if (String.IsNullOrWhiteSpace(RootPath) || !File.Exists(Path.Combine(RootPath, TpsdkPath, TpsdkLicenseFileName)))
                {
                    return false;
                }
                var content = ReadFile(Path.Combine(RootPath, TpsdkPath, TpsdkLicenseFileName));
                return content.Contains(LicenseConst.TpsdkProductName) && content.Contains(LicenseConst.TpsdkNewSensorDrivers);
            }
        }

        /// <summary>
        /// 是否是试用模式
        /// </summary>
        public bool IsTrialMode
        {
            get
            {
                try
                {
                    if (HasLicenseFile)
                    {
                        if (licInfo == null)
                        {
                            // The cache is filled on the first read. A file replaced on disk is
                            // not seen until Clear or VerifyLicenseWithIds reloads it.
                            licInfo = JsonConvert.DeserializeObject<LicenseInfo>(ReadFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName)));
                        }
                        // A license whose popn was set to SuperKey, for instance by
                        // CreateDevicesSuperLicense, is not treated as a trial even though isTrial
                        // stays true.
                        return licInfo.isTrial && licInfo.popn != LicenseConst.SuperKey;
                    }
                }
                catch (Exception ex)
                {
                    Logger(this).Error(ex.ToString());
                }
                // A missing file and unreadable JSON both report false, so IsTrialMode alone
                // cannot tell a missing license from a paid one.
                return false;
            }
        }

        public void Clear()
        {
            licInfo = null;
        }

        public DateTime ActivationDate
        {
            get
            {
                try
                {
                    if (HasLicenseFile)
                    {
                        if (licInfo == null)
                        {
                            licInfo = JsonConvert.DeserializeObject<LicenseInfo>(ReadFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName)));
                        }
                        return global::Utils.Pcl.Methods.ValueParseMethods.DateTimeParse(licInfo.activation);
                    }
                }
                catch (Exception ex)
                {
                    Logger(this).Error(ex.ToString());
                }
                // Fallback used when there is no file or parsing fails: DateTime.MinValue plus one
                // year. ExpirationDate returns the same value.
                return DateTime.MinValue.AddYears(1);
            }
        }

        public DateTime ExpirationDate
        {
            get
            {
                try
                {
                    if (HasLicenseFile)
                    {
                        if (licInfo == null)
                        {
                            licInfo = JsonConvert.DeserializeObject<LicenseInfo>(ReadFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName)));
                        }
                        return global::Utils.Pcl.Methods.ValueParseMethods.DateTimeParse(licInfo.expiration);
                    }
                }
                catch (Exception ex)
                {
                    Logger(this).Error(ex.ToString());
                }
                return DateTime.MinValue.AddYears(1);
            }
        }

        public string SN
        {
            get
            {
                try
                {
                    if (HasLicenseFile)
                    {
                        if (licInfo == null)
                        {
                            licInfo = JsonConvert.DeserializeObject<LicenseInfo>(ReadFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName)));
                        }
                        // Returns the full serial that the license is bound to, not the parsed id.
                        return licInfo.hardwareSN;
                    }
                }
                catch (Exception ex)
                {
                    Logger(this).Error(ex.ToString());
                }
                return string.Empty;
            }
        }

        public string POPN
        {
            get
            {
                try
                {
                    if (HasLicenseFile)
                    {
                        if (licInfo == null)
                        {
                            licInfo = JsonConvert.DeserializeObject<LicenseInfo>(ReadFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName)));
                        }
                        return licInfo.popn;
                    }
                }
                catch (Exception ex)
                {
                    Logger(this).Error(ex.ToString());
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Trials never count as expired, while a missing or unreadable file does.
        /// </summary>
        public bool IsExpired(DateTime current)
        {
            try
            {
                if (HasLicenseFile)
                {
                    if (licInfo == null)
                    {
                        licInfo = JsonConvert.DeserializeObject<LicenseInfo>(ReadFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName)));
                    }
                    // IsTrialMode reuses the licInfo just loaded, so a license carrying SuperKey
                    // is checked against its expiration like a paid one.
                    if (IsTrialMode)
                    {
                        return false;
                    }
                    // Both sides are compared in UTC; a license whose expiration is one second
                    // earlier than current counts as expired.
                    return ValueParseMethods.DateTimeParse(licInfo.expiration) < current.ToUniversalTime();
                }
            }
            catch (Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
            return true;
        }

        public Task<bool> RequestDlAndSetupTpsdkLicense()
        {
            // Runs the blocking library download on a background task. The result is whether the
            // downloaded license names the SDK product.
            return Task.Factory.StartNew(() =>
            {
                return EmsServices.RequestDownloadTpsdkLicense();
            });
        }

        public Task<RetLicenseStatus> RequestSetupPOPNLicense(string popn, List<string> combineSns)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    // The steps, in order: check the key format, look up the key, request a
                    // passcode bound to the first device serial if the key is not yet bound, then
                    // require the bound serial to match one of the connected devices.
                    if (!AppMethods.IsValidPPPKey(popn))
                    {
                        return RetLicenseStatus.Error_PopnInvaild;
                    }
                    var resp = Pandora.WebServices.GetDetails(popn);
                    if (resp == null)
                    {
                        return RetLicenseStatus.Error_PopnNotFound;
                    }
                    if (string.IsNullOrWhiteSpace(resp.hardwareSN))
                    {
                        // Binding uses only combineSns[0]. An empty list throws here, and the
                        // exception ends as Error_UnknowError.
                        resp = Pandora.WebServices.GetPasscode(popn, combineSns[0]);
                    }
                    // If GetPasscode returned null, the details are fetched again so that a key
                    // bound in the meantime can still succeed; a key that is still unbound fails.
                    if (resp == null)
                    {
                        resp = Pandora.WebServices.GetDetails(popn);
                        if (resp == null) { return RetLicenseStatus.Error_PopnNotFound; }
                        if (string.IsNullOrWhiteSpace(resp.hardwareSN)) { return RetLicenseStatus.Error_CheckLicFailed; }
                    }
                    bool isFind = false;
                    // Serials are compared by the id that ParseIdFromSN extracts, not by the full
                    // string.
                    var sn = AtomLicenseMethod.ParseIdFromSN(resp.hardwareSN);
                    foreach (var item in combineSns)
                    {
                        if (sn == AtomLicenseMethod.ParseIdFromSN(item))
                        {
                            isFind = true;
                            break;
                        }
                    }
                    // A key bound to a serial outside combineSns is reported as already used.
                    if (!isFind)
                    {
                        return RetLicenseStatus.Error_PopnAlreadyUsed;
                    }

                    // The cache is replaced before validation, so the getters read this object
                    // afterwards whatever the later checks return.
                    licInfo = new LicenseInfo(resp);
                    if (!CheckLicenseInfo(combineSns.Select(x => AtomLicenseMethod.ParseIdFromSN(x)).ToList(), licInfo))
                    {
                        return RetLicenseStatus.Error_CheckLicFailed;
                    }
                    // Saved as JSON to the same path the getters read; WriteFile creates the
                    // directory when needed.
                    if (!WriteFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName), JsonConvert.SerializeObject(licInfo)))
                    {
                        return RetLicenseStatus.Error_SaveLicenseFailed;
                    }
                    return RetLicenseStatus.Ok;
                }
                catch (Exception ex)
                {
                    Logger(this).Error(ex.ToString());
                    return RetLicenseStatus.Error_UnknowError;
                }
            });
        }

        /// <summary>
        /// 检验输入的PO是否有效
        /// </summary>
        /// <returns>-1 是输入无效或无法获取信息，0 是输入的序列号有效，1 是输入的序列号已被使用</returns>
        public int CheckPopnLicense(string popn, List<string> combineSns)
        {
            if (!AppMethods.IsValidPPPKey(popn))
            {
                return -1;
            }
            if (combineSns == null || combineSns.Count == 0)
            {
                return -1;
            }
            // Unlike RequestSetupPOPNLicense, this only looks up details and never binds the key,
            // so a key not yet bound to hardware returns -1.
            var result = WebServices.GetDetails(popn);
            if (result == null)
            {
                return -1;
            }
            if (string.IsNullOrWhiteSpace(result.hardwareSN))
            {
                return -1;
            }
            bool isFind = false;
            var sn = AtomLicenseMethod.ParseIdFromSN(result.hardwareSN);
            foreach (var item in combineSns)
            {
                if (sn == AtomLicenseMethod.ParseIdFromSN(item))
                {
                    isFind = true;
                    break;
                }
            }
            if (!isFind)
            {
                return 1;
            }
            return 0;
        }

        public bool VerifyLicenseWithIds(List<string> ids)
        {
            try
            {
                if (HasLicenseFile)
                {
                    // Always rereads the file and refreshes the cache. The ids must already be
                    // parsed ids, not full serials, because CheckLicenseInfo compares ids.
                    licInfo = JsonConvert.DeserializeObject<LicenseInfo>(ReadFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName)));
                    return CheckLicenseInfo(ids, licInfo);
                }
            }
            catch (Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
            return false;
        }

        public bool CreateDevicesTrialedLicense(List<string> combineSns)
        {
            // The trial end date is formatted in the same "s"-plus-Z form that the LicenseInfo
            // constructor parses back.
            licInfo = new LicenseInfo(combineSns, AppMethods.GetLicenseTrialDuration().ToString("s", CultureInfo.InvariantCulture) + "Z");
            // Serials are reduced to ids here because CheckLicenseInfo compares parsed ids.
            if (!CheckLicenseInfo(combineSns.Select(x => AtomLicenseMethod.ParseIdFromSN(x)).ToList(), licInfo))
            {
                return false;
            }
            if (!WriteFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName), JsonConvert.SerializeObject(licInfo)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets popn on the existing license or, when there is no file, on a freshly built trial,
        /// then re-signs and saves it. Errors are only logged, and nothing is returned.
        /// </summary>
        public void CreateDevicesSuperLicense(string popn, List<string> sns)
        {
            try
            {
                if (HasLicenseFile)
                {
                    if (licInfo == null)
                    {
                        licInfo = JsonConvert.DeserializeObject<LicenseInfo>(ReadFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName)));
                    }
                }
                else
                {
                    // CreateDevicesTrialedLicense assigns licInfo before its own check and save,
                    // so this method has an object to update even if either of those fails.
                    CreateDevicesTrialedLicense(sns);
                }

                licInfo.popn = popn;
                // Re-signing is needed because popn is part of the hashed string; without it
                // CheckLicenseInfo would reject the saved file.
                licInfo.signature = licInfo.SignatureWithMixPWD(LicenseConst.MixPWD);
                WriteFile(Path.Combine(RootPath, LicenseDirectory, LicenseFileName), JsonConvert.SerializeObject(licInfo));
            }
            catch (Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Valid only when three tests pass: the license's parsed serial id appears in ids, the
        /// part number matches, and the stored signature equals a fresh hash of the fields.
        /// </summary>
        bool CheckLicenseInfo(List<string> ids, LicenseInfo licInfo)
        {
            if (licInfo == null)
            {
                return false;
            }
            bool isIncluded = false;
            var sn = AtomLicenseMethod.ParseIdFromSN(licInfo.hardwareSN);
            foreach (var item in ids)
            {
                if (sn == item)
                {
                    isIncluded = true; break;
                }
            }
            // For example, with ids [A, B] and an untouched license bound to B with the right part
            // number, all three tests pass. Editing expiration in the file changes the hash and
            // fails the last test.
            return isIncluded && licInfo.partNumber.Equals(LicenseConst.PartNumber) && licInfo.SignatureWithMixPWD(LicenseConst.MixPWD).Equals(licInfo.signature);
        }

        private string ReadFile(string file)
        {
            // Throws if the file is missing; callers check that the file exists first, and most of
            // them also catch exceptions.
            using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read), Encoding.UTF8))
            {
                var message = reader.ReadToEnd();
                return message;
            }
        }

        bool WriteFile(string path, string content, Encoding encoding = null)
        {
            // An empty path or empty content writes nothing and returns false. Other I/O errors
            // propagate to the caller.
            if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(content))
            {
                return false;
            }
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }
            // FileMode.Create truncates any existing file. Encoding.UTF8 writes a byte order mark,
            // which the UTF-8 reader in ReadFile skips.
            using (StreamWriter writer = new StreamWriter(new FileStream(path, FileMode.Create, FileAccess.Write), encoding == null ? Encoding.UTF8 : encoding))
            {
                writer.Write(content);
                return true;
            }
        }

        static string GetMD5HashString(string str)
        {
            StringBuilder sb = new StringBuilder();
            MD5 md5 = MD5.Create();
            byte[] sourceStrBytes = Encoding.UTF8.GetBytes(str);
            byte[] hash = md5.ComputeHash(sourceStrBytes);
            for (int i = 0; i < hash.Length; i++)
            {
                // Two lowercase hex digits per byte turn the 16-byte MD5 into a 32-character
                // string.
                sb.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture).ToLowerInvariant());
            }
            return sb.ToString();
        }
    }
}
