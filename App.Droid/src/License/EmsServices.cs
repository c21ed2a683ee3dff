/*
 * Talks to a remote licensing host over HTTP and to the device licensing library. The two trial
 * calls build the same URL: the host, then the trial segment, then the URL-safe Base64 of the
 * serial number. They differ only in verb: a bare GET, or a POST whose JSON body holds the user's
 * details. Both parse the JSON reply into Auth. RequestDownloadTpsdkLicense registers a product
 * license with the library, downloads it, and reports whether the downloaded license names the
 * expected product.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using Android.Util;
using Newtonsoft.Json;
using Trimble.Ems.Cross;
using Trimble.Licensing;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.License
{
    public class EmsServices
    {
        /// <summary>
        /// Path segment placed between the host and the encoded serial in both trial URLs.
        /// </summary>
        protected static string Trial = "trial";

        /// <summary>
        /// Serialized as the POST body. Json.NET uses the public field names exactly as written, so
        /// the server sees the mixed casing, such as Province.
        /// </summary>
        public class UserInfo
        {
            public string username;
            public string organization;
            public string Province;
            public string phone;
        }

        public class Auth
        {
            /// <summary>
            /// The only field read from the trial replies; Json.NET ignores other JSON properties
            /// by default.
            /// </summary>
            public string utc;
        }

        public static Auth UploadTrial(string sn)
        {
            // For example, the serial "AB" encodes to QUI=, giving host/trial/QUI=. The URL-safe
            // alphabet keeps '+' and '/' out of the path.
            var url = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", App.Droid.Utils.LicenseConst.EmsHost, Trial, ToBase64(sn));

            var myHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            myHttpWebRequest.Method = "GET";
            // GetResponse throws WebException on a failed status or a network error. Neither trial
            // method catches it, so the exception reaches the caller.
            var webResponse = myHttpWebRequest.GetResponse();
            var stream = new StreamReader(webResponse.GetResponseStream());
            return JsonConvert.DeserializeObject<Auth>(stream.ReadToEnd());
        }

        public static Auth RequestTrial(string sn, UserInfo userInfo)
        {
            var url = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}", App.Droid.Utils.LicenseConst.EmsHost, Trial, ToBase64(sn));

            var myHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);

            myHttpWebRequest.ContentType = "application/json;charset=UTF-8";
            myHttpWebRequest.Method = "POST";
            // The body is written to the request stream and the writer is closed before
            // GetResponse, so the complete JSON is sent with the request.
            using (var streamWriter = new StreamWriter(myHttpWebRequest.GetRequestStream()))
            {
                streamWriter.Write(JsonConvert.SerializeObject(userInfo));
                streamWriter.Flush();
                streamWriter.Close();
            }
            var webResponse = myHttpWebRequest.GetResponse();
            var stream = new StreamReader(webResponse.GetResponseStream());

            return JsonConvert.DeserializeObject<Auth>(stream.ReadToEnd());
        }

        public static bool RequestDownloadTpsdkLicense()
        {
            try
            {
                var licensing = Trimble.Licensing.LicensingFactory.CreateV1Licensing();
                // Proceeds only when the library reports a valid serial; otherwise it falls
                // through and returns false.
                if (licensing != null && licensing.SerialNumber.Status == Trimble.Licensing.V1.Status.SOk)
                {
                    // A failure here is logged and swallowed inside RequestCreateProductLicense,
                    // so the download is still attempted.
                    RequestCreateProductLicense(licensing);
                    if (licensing.DownloadLicense())
                    {
                        // A successful download still returns false unless the license text
                        // contains the product name.
                        return licensing.DefaultLicense.License.Contains(App.Droid.Utils.LicenseConst.TpsdkProductName);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger<EmsServices>().Error(ex.ToString());
            }
            return false;
        }

        private static void RequestCreateProductLicense(Trimble.Licensing.V1.ILicensing licensing)
        {
            try
            {
                licensing.AddProductLicense(App.Droid.Utils.LicenseConst.TpsdkUserName, App.Droid.Utils.LicenseConst.TpsdkPassWord, App.Droid.Utils.LicenseConst.TpsdkPartNumber, licensing.SerialNumber.Serial);
            }
            catch (Exception ex)
            {
                Logger<EmsServices>().ErrorException("Add tpsdk product license failed: ", ex);
            }
        }

        public static string ToBase64(string str)
        {
            // NoWrap keeps the output on one line, and UrlSafe uses '-' and '_' so that the result
            // can sit in a URL path segment.
            return Base64.EncodeToString(System.Text.Encoding.UTF8.GetBytes(str), Base64Flags.NoWrap | Base64Flags.UrlSafe);
        }
    }
}
