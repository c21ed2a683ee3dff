/*
 * Starts the app's data-viewing, point-definition and survey activities from an Activity, a
 * platform Fragment or a support-library Fragment. Each public starter builds an Intent in a
 * private Create…Intent helper. That helper targets one activity, usually sets ClearTop and
 * SingleTop, and stores the whole param object as a JSON string extra under ConstValue.NavToKey.
 * The starter then passes the intent to StartActivityFromActivity or StartActivityFromFragment,
 * which chooses StartActivity or StartActivityForResult from requestCode. Every public starter
 * catches any exception and logs it, so the caller sees no exception and no activity opens; the
 * optical starters first ask AtomValidateMethods.CanDoOpticalSurvey and return on false.
 */
using System;

using Android.App;
using Android.Content;
using Base.Droid.Utils;
using static Trimble.Ems.Cross.Log;
using Newtonsoft.Json;
using App.Droid.Activities;
using App.Droid.Utils;

namespace App.Droid.Methods
{
    public static class AtomNavMethods
    {
        /// <summary>
        /// -1 is both the default and the no-result marker, and it calls StartActivity. Any other
        /// value, for example 5, calls StartActivityForResult, so the started activity's result
        /// comes back to fromActivity's OnActivityResult with request code 5.
        /// </summary>
        private static void StartActivityFromActivity(Intent intent, Activity fromActivity, int requestCode = -1)
        {
            if (requestCode == -1)
            {
                fromActivity.StartActivity(intent);
            }
            else
            {
                fromActivity.StartActivityForResult(intent, requestCode);
            }
        }

        /// <summary>
        /// Same requestCode choice as StartActivityFromActivity. Launching through the fragment
        /// means a result for requestCode is delivered to this fragment's OnActivityResult rather
        /// than only to its host activity.
        /// </summary>
        private static void StartActivityFromFragment(Intent intent, Fragment fromFragment, int requestCode = -1)
        {
            if (requestCode == -1)
            {
                fromFragment.StartActivity(intent);
            }
            else
            {
                fromFragment.StartActivityForResult(intent, requestCode);
            }
        }

        /// <summary>
        /// Overload for support-library fragments. That type shares no Fragment base with the
        /// platform Fragment, so the same branch is repeated here.
        /// </summary>
        private static void StartActivityFromFragment(Intent intent, Android.Support.V4.App.Fragment fromFragment, int requestCode = -1)
        {
            if (requestCode == -1)
            {
                fromFragment.StartActivity(intent);
            }
            else
            {
                fromFragment.StartActivityForResult(intent, requestCode);
            }
        }

        #region View PointsActivity

        /// <summary>
        /// Extension method, so callers can write activity.StartDataPointsActivity(param). Building
        /// the intent happens inside the try, so a serialization failure is logged the same way as
        /// a failed launch.
        /// </summary>
        public static void StartDataPointsActivity(this Activity fromActivity, ViewPointsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromActivity(CreateDataPointsIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        /// <summary>
        /// Builds the intent from the fragment's Context. A fragment not attached to an activity
        /// cannot start one, and the resulting exception ends up only in the log.
        /// </summary>
        public static void StartDataPointsActivity(this Android.Support.V4.App.Fragment fromFragment, ViewPointsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDataPointsIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// For platform fragments, the intent is built from fromFragment.Activity, the hosting
        /// activity. The launch still goes through the fragment, so any result returns to it.
        /// </summary>
        public static void StartDataPointsActivity(this Fragment fromFragment, ViewPointsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDataPointsIntent(fromFragment.Activity, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// ClearTop plus SingleTop: if a DataPointsActivity is already in the task, the activities
        /// above it are finished. That instance then receives this intent through OnNewIntent
        /// instead of a second instance being created.
        /// </summary>
        private static Intent CreateDataPointsIntent(Context context, ViewPointsParam param)
        {
            var targetActivity = typeof(DataPointsActivity);
            Intent intent = new Intent(context, targetActivity);
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            // The whole ViewPointsParam travels as one JSON string, so whatever the target needs
            // from it must survive Newtonsoft serialization with default settings. A null param is
            // written as the text "null" rather than throwing.
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }
        

        #endregion

        #region View LinesActivity

        /// <summary>
        /// Same build, launch and log pattern as the points starters, with DataLinesActivity as the
        /// target.
        /// </summary>
        public static void StartDataLinesActivity(this Activity fromActivity, ViewLinesParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromActivity(CreateDataLinesIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        public static void StartDataLinesActivity(this Android.Support.V4.App.Fragment fromFragment, ViewLinesParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDataLinesIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// Identical to CreateDataPointsIntent apart from the target, so an existing
        /// DataLinesActivity is reused and the activities above it are closed.
        /// </summary>
        private static Intent CreateDataLinesIntent(Context context, ViewLinesParam param)
        {
            var targetActivity = typeof(DataLinesActivity);
            Intent intent = new Intent(context, targetActivity);
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }

        #endregion

        #region View ArcsActivity

        /// <summary>
        /// Same pattern as the points starters, opening DataArcsActivity with the serialized
        /// ViewArcsParam.
        /// </summary>
        public static void StartDataArcsActivity(this Activity fromActivity, ViewArcsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromActivity(CreateDataArcsIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        public static void StartDataArcsActivity(this Android.Support.V4.App.Fragment fromFragment, ViewArcsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDataArcsIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// Same flags and extra key as the other data views, so an open DataArcsActivity is brought
        /// back rather than duplicated.
        /// </summary>
        private static Intent CreateDataArcsIntent(Context context, ViewArcsParam param)
        {
            var targetActivity = typeof(DataArcsActivity);
            Intent intent = new Intent(context, targetActivity);
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }

        #endregion

        #region View TransitionsActivity

        /// <summary>
        /// Same pattern again, opening DataTransitionsActivity.
        /// </summary>
        public static void StartDataTransitionsActivity(this Activity fromActivity, ViewTransitionsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromActivity(CreateDataTransitionsIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        public static void StartDataTransitionsActivity(this Android.Support.V4.App.Fragment fromFragment, ViewTransitionsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDataTransitionsIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// Reuses an existing DataTransitionsActivity through ClearTop and SingleTop, like the
        /// other data views.
        /// </summary>
        private static Intent CreateDataTransitionsIntent(Context context, ViewTransitionsParam param)
        {
            var targetActivity = typeof(DataTransitionsActivity);
            Intent intent = new Intent(context, targetActivity);
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }

        #endregion

        #region View RoadsActivity

        /// <summary>
        /// Unlike the regions above, the road, alignment, define-point and survey starters are not
        /// extension methods. They are called as AtomNavMethods.StartDataRoadsActivity(activity,
        /// param).
        /// </summary>
        public static void StartDataRoadsActivity(Activity fromActivity, ViewRoadsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromActivity(CreateDataRoadsIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        /// <summary>
        /// This platform-Fragment overload builds the intent from fromFragment.Context, where the
        /// points and define-point overloads use fromFragment.Activity.
        /// </summary>
        public static void StartDataRoadsActivity(Fragment fromFragment, ViewRoadsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDataRoadsIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Fragment>(fromFragment).Error(e.ToString());
            }
        }

        public static void StartDataRoadsActivity(Android.Support.V4.App.Fragment fromFragment, ViewRoadsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDataRoadsIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// Same flags and JSON extra as the other data views, targeting DataRoadsActivity.
        /// </summary>
        private static Intent CreateDataRoadsIntent(Context context, ViewRoadsParam param)
        {
            var targetActivity = typeof(DataRoadsActivity);
            Intent intent = new Intent(context, targetActivity);
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }

    #endregion

        #region View AlignmentsActivity

        /// <summary>
        /// Opens DataAlignmentsActivity through the same build, launch and log steps.
        /// </summary>
        public static void StartDataAlignmentsActivity(Activity fromActivity, ViewAlignmentsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromActivity(CreateDataAlignmentsIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        public static void StartDataAlignmentsActivity(Android.Support.V4.App.Fragment fromFragment, ViewAlignmentsParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDataAlignmentsIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// ClearTop and SingleTop make an open DataAlignmentsActivity receive the new param instead
        /// of stacking a copy.
        /// </summary>
        private static Intent CreateDataAlignmentsIntent(Context context, ViewAlignmentsParam param)
        {
            var targetActivity = typeof(DataAlignmentsActivity);
            Intent intent = new Intent(context, targetActivity);
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }

        #endregion

        #region Define PointActivity

        /// <summary>
        /// Whether the launch reuses an existing DefinePointActivity depends on param.type, which
        /// is checked in CreateDefinePointIntent.
        /// </summary>
        public static void StartDefinePointActivity(Activity fromActivity, DefineParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromActivity(CreateDefinePointIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        public static void StartDefinePointActivity(Android.Support.V4.App.Fragment fromFragment, DefineParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDefinePointIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        public static void StartDefinePointActivity(Fragment fromFragment, DefineParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateDefinePointIntent(fromFragment.Activity, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Fragment>(fromFragment).Error(e.ToString());
            }
        }

        private static Intent CreateDefinePointIntent(Context context, DefineParam param)
        {
            var targetActivity = typeof(DefinePointActivity);
            Intent intent = new Intent(context, targetActivity);
            // FromSingleRoadForElevationPoints and Edit skip the flags. That opens a new
            // DefinePointActivity on top of any existing one instead of clearing back to it.
            // Reading param.type throws on a null param, and the caller's catch logs it.
            if (param.type != OperationType.FromSingleRoadForElevationPoints && param.type != OperationType.Edit)
            {
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            }
            // The param is serialized after the flag decision, so the target receives the same
            // type value that chose the flags.
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }

        #endregion

        #region Gnss Survey

        /// <summary>
        /// GNSS survey launches open SurveyActivity; the intent flags depend on param.purpose.
        /// </summary>
        public static void StartSurveyGnssActivity(Activity fromActivity, SurveyGnssParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromActivity(CreateSurveyGnssIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        public static void StartSurveyGnssActivity(Fragment fromFragment, SurveyGnssParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateSurveyGnssIntent(fromFragment.Activity, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Fragment>(fromFragment).Error(e.ToString());
            }
        }

        public static void StartSurveyGnssActivity(Android.Support.V4.App.Fragment fromFragment, SurveyGnssParam param, int requestCode = -1)
        {
            try
            {
                StartActivityFromFragment(CreateSurveyGnssIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// SelectOverlapSurvey leaves the flags off, so a new SurveyActivity is pushed even when
        /// one is already open. Every other purpose reuses the existing instance and finishes
        /// whatever lies above it. Reading param.purpose throws on a null param, and the caller
        /// logs that.
        /// </summary>
        private static Intent CreateSurveyGnssIntent(Context context, SurveyGnssParam param)
        {
            var targetActivity = typeof(SurveyActivity);
            Intent intent = new Intent(context, targetActivity);
            if (param.purpose != SurveyPurpose.SelectOverlapSurvey)
            {
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            }
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }

        #endregion

        #region Optical Survey

        /// <summary>
        /// jobPoco is used only for the CanDoOpticalSurvey check and is not put in the intent;
        /// param alone travels to SurveyOpticalActivity.
        /// </summary>
        public static void StartSurveyOpticalActivity(Services.Pcl.Poco.JobPoco jobPoco,Activity fromActivity, SurveyOpticalParam param, int requestCode = -1)
        {
            try
            {
                var can = AtomValidateMethods.CanDoOpticalSurvey(fromActivity, jobPoco);
                // On a false check, the method returns normally without logging, so the caller
                // gets the same outcome whether the launch was refused or started.
                if (!can)
                {
                    return;
                }
                StartActivityFromActivity(CreateSurveyOpticalIntent(fromActivity, param), fromActivity, requestCode);
            }
            catch (Exception e)
            {
                Logger<Activity>(fromActivity).Error(e.ToString());
            }
        }

        public static void StartSurveyOpticalActivity(Services.Pcl.Poco.JobPoco jobPoco,Fragment fromFragment, SurveyOpticalParam param, int requestCode = -1)
        {
            try
            {
                var can = AtomValidateMethods.CanDoOpticalSurvey(fromFragment.Activity, jobPoco);
                if (!can)
                {
                    return;
                }
                StartActivityFromFragment(CreateSurveyOpticalIntent(fromFragment.Activity, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Fragment>(fromFragment).Error(e.ToString());
            }
        }

        public static void StartSurveyOpticalActivity(Services.Pcl.Poco.JobPoco jobPoco,Android.Support.V4.App.Fragment fromFragment, SurveyOpticalParam param, int requestCode = -1)
        {
            try
            {
                // The check receives fromFragment.Activity, while the intent below is built from
                // fromFragment.Context.
                var can = AtomValidateMethods.CanDoOpticalSurvey(fromFragment.Activity, jobPoco);
                if (!can)
                {
                    return;
                }
                StartActivityFromFragment(CreateSurveyOpticalIntent(fromFragment.Context, param), fromFragment, requestCode);
            }
            catch (Exception e)
            {
                Logger<Android.Support.V4.App.Fragment>(fromFragment).Error(e.ToString());
            }
        }

        /// <summary>
        /// Same flag rule as CreateSurveyGnssIntent, keyed on SurveyPurpose.SelectOverlapSurvey,
        /// but the target is SurveyOpticalActivity.
        /// </summary>
        private static Intent CreateSurveyOpticalIntent(Context context, SurveyOpticalParam param)
        {
            var targetActivity = typeof(SurveyOpticalActivity);
            Intent intent = new Intent(context, targetActivity);
            if (param.purpose != SurveyPurpose.SelectOverlapSurvey)
            {
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            }
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            return intent;
        }

        #endregion

        
    }
}
