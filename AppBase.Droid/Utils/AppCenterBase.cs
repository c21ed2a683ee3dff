/*
 * Sends logged errors to App Center crash reporting with basic device details attached. Init is
 * called from a subclass. It starts App Center with Analytics and Crashes, adds a tracer to
 * Log.Tracers and records device and network facts in static fields. From then on, the tracer's
 * Trace turns each message it receives into an exception and reports it through Crashes.TrackError
 * with brand, model, IP, user id and network type.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;
using System.Net;
using Trimble.Ems.Cross;
using Java.Util;

namespace AppBase.Droid.Utils
{
    public class AppCenterBase
    {
        private static AppCenterTracer Tracer = new AppCenterTracer();
        private static string Brand;
        private static string Manufacture;
        private static string Model;
        private static string CpuAbi;
        private static string AndroidVersion;
        private static string AndroidSdk;
        private static string IP;
        private static string UserId;
        private static string NetworkType;
        private static string Country;
        private static string Lanugage;

        protected static void Init(Context context, string id, string token)
        {
            try
            {
                AppCenter.Start(token, typeof(Analytics), typeof(Crashes));
                // Registered after AppCenter.Start, so a failure in Start leaves no tracer
                // installed.
                Log.Tracers.Add(Tracer);
                UserId = id;
                Brand = Build.Brand;
                Manufacture = Build.Manufacturer;
                Model = Build.Model;
                CpuAbi = Build.CpuAbi;
                AndroidVersion = Build.VERSION.Release;
                AndroidSdk = Build.VERSION.Sdk;
                // Takes the first address the host name resolves to; if there is none, IP stays
                // null.
                var ips = Dns.GetHostAddresses(Dns.GetHostName());
                if (null != ips && ips.Length > 0)
                {
                    IP = ips[0].ToString();
                }
                var telephonyManager = (TelephonyManager)context.GetSystemService(Context.TelephonyService);
                // When no telephony service is returned, NetworkType and Country stay null.
                if (null != telephonyManager)
                {
                    NetworkType = telephonyManager.NetworkType.ToString();
                    Country = telephonyManager.NetworkCountryIso;
                }
                Lanugage = Java.Util.Locale.Default.DisplayLanguage;
            }
            catch (System.Exception ex)
            {
                Log.Logger(nameof(AppCenterBase)).Error(ex.ToString());
            }
        }

        private static void ExceptionListener(string exception, string tag)
        {
            // The message text becomes the exception message; tag is not included in the report.
            var exp = new System.Exception(exception);
            Dictionary<string, string> properties = new Dictionary<string, string>();
            // These values are captured in Init; before Init runs they are null.
            properties.Add("Brand", Brand);
            properties.Add("Model", Model);
            properties.Add("IP", IP);
            properties.Add("UserId", UserId);
            properties.Add("NetworkType", NetworkType);

            Crashes.TrackError(exp, properties);
        }

        private class AppCenterTracer : ILogTracer
        {
            public LogLevel Level => LogLevel.Error;

            public void Flush()
            {
            }

            public void Trace(LogLevel level, string tag, string message)
            {
                AppCenterBase.ExceptionListener(message, tag);
            }
        }
    }
}
