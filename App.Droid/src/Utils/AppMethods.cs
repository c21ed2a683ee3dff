/*
 * Stateless static helpers for licensing, help and about screens. Each helper uses only its
 * arguments, the clock or app resources, and none of them shares state with the others.
 */
using System;
using System.IO;
using Android.Content;
using Android.Net;
using App.Droid.Utils;
using AppSPSeries.Droid;
using Base.Droid.Methods;

namespace App.Droid.Utils
{
    public class AppMethods
    {
        /// <summary>
        /// Computed from the clock on each call, so every call returns the current UTC time plus 30
        /// days.
        /// </summary>
        public static DateTime GetLicenseTrialDuration()
        {
            return DateTime.UtcNow.AddDays(30);
        }
        
        public static Android.Net.Uri GetUserManualUri(string domain, int versionCode)
        {
            // Chinese UI gets the zh manual and every other language gets the en manual. The path
            // embeds the product name string text.
            string productName = Android.App.Application.Context.GetString(Resource.String.product_name_no_space);
            if (BaseValidateMethods.IsChineseLang())
                return Android.Net.Uri.Parse(domain + "/app/manual/" + productName + "/" + versionCode + "/zh/" + productName + ".pdf");
            else
                return Android.Net.Uri.Parse(domain + "/app/manual/" + productName + "/" + versionCode + "/en/" + productName + ".pdf");
        }

        public static System.IO.Stream GetAgreementStream(Context context)
        {
            // The caller owns the returned stream and should dispose it.
            return context.Resources.OpenRawResource(Resource.Raw.Agreement);
        }

        /// <summary>
        /// Ignores productName and returns versionNumber exactly as passed.
        /// </summary>
        public static string SetVersionNumber(string productName, string versionNumber)
        {
            return versionNumber;
        }

        /// <summary>
        /// Compares the three characters at indexes 7 to 9 with LicenseConst.PPPKey. Substring
        /// throws when popn has fewer than 10 characters, and a null popn throws as well.
        /// </summary>
        public static bool IsValidPPPKey(string popn)
        {
            return popn.Substring(7, 3).Equals(LicenseConst.PPPKey);
        }

    }
}
