using Android.Content;
using System;
using System.Collections.Generic;
using Trimble.Ems.Cross;
using Xamarin;
namespace App.Droid.Utils
{
    public class InsightsHelperBase
    {
        static InsightsTracer Tracer = new InsightsTracer();
        class InsightsTracer : ILogTracer
        {
            /// <summary>
            /// Reports only Error-level entries, so lower levels never reach Insights.
            /// </summary>
            public LogLevel Level { get { return LogLevel.Error; } }
            public void Flush()
            {
            }

            public void Trace(LogLevel level, string tag, string message)
            {
                // The log message becomes the exception text and the tag its description.
                ExceptionListener(message, tag);
            }
        }

        static string UserIMEI;
        protected static void Init(Context context, string imei, string InsightToken)
        {
            //Set member to listen to callback
            Insights.HasPendingCrashReport += Insights_HasPendingCrashReport;

            //A Context initialized for Insights is required for persisted settings to work
            //On Android the package name can also affect where settings are stored
            Insights.Initialize(InsightToken, context);

            // Tracer is static, so calling Init twice adds it and the crash handler a second time,
            // duplicating reports.
            Log.Tracers.Add(Tracer);
            UserIMEI = imei;
        }
        #region Insights

        /// <summary>
        /// Member that processes a crash if found.
        /// </summary>
        /// <param name="sender">Sender of event.</param>
        /// <param name="isStartupCrash">True if the crash report is from application startup.</param>
        static void Insights_HasPendingCrashReport(object sender, bool isStartupCrash)
        {
            // Purging waits synchronously; the IsInitialized check matters because the handler is
            // attached before Initialize runs.
            if (isStartupCrash && Insights.IsInitialized)
            {
                // It is recommended to purge only if the crash occured during startup.
                Insights.PurgePendingCrashReports().Wait();
            }
        }

        static void ExceptionListener(string exception, string tag)
        {
            if (Insights.IsInitialized)
            {
                Exception e = new Exception(exception);
                Dictionary<string, string> dict = new Dictionary<string, string>();
                // "name" carries the device IMEI, which is null until Init sets it.
                dict.Add("name", UserIMEI);
                // "dateOfBirth" holds the report time in UTC, not a birth date; ToString() uses
                // the current culture's format.
                dict.Add("dateOfBirth", DateTime.UtcNow.ToString());
                dict.Add("description", tag);
                Insights.Report(e, dict);
            }
        }
        #endregion

    }
}
