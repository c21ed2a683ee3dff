/*
 * Shows a portrait menu of management entries, each a tappable layout row that opens another
 * activity. The base activity's hooks split the work: FindViews looks up the rows and reads the
 * instrument type, InitViews attaches the click handlers, DestroyEvents detaches them, and
 * DestroyObjects disposes the instrument panel that the options menu creates. Parameters for the
 * next screen travel as a JSON string under ConstValue.NavToKey, so each target must deserialize
 * the same type. The data entry either opens the data manager directly or, when a job is active,
 * first offers a picker of data kinds for that job.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Support.V4.View;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System.Collections.Generic;
using App.Droid.Methods;
using App.Droid.Utils;
using Trimble.Ems.Bsi.Sensors;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;
using Newtonsoft.Json;

namespace App.Droid.Activities
{
    /// <summary>
    /// Listing orientation, keyboard, screen size, locale and layout direction in
    /// ConfigurationChanges makes Android keep this instance alive when they change instead of
    /// destroying and recreating it, so the fields and handlers set up below survive those changes.
    /// </summary>
    [Activity(Label = "ManageActivity"
        , Icon = "@drawable/ic_action_atom"
        , ScreenOrientation = ScreenOrientation.Portrait
        , ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection)]
    public class ManageActivity : ManageBaseActivity
    {
        #region=================本类内部变量部分=================

        /// <summary>
        /// Rows of the Manage layout that act as menu entries; they stay null until FindViews
        /// assigns them.
        /// </summary>
        private RelativeLayout settings;
        private RelativeLayout coordSys;
        private RelativeLayout data;
        private RelativeLayout device;
        private RelativeLayout roverBaseonfig;
        private RelativeLayout backgroundMap;
        /// <summary>
        /// Created only when Android builds the options menu, so it can still be null when
        /// DestroyObjects runs.
        /// </summary>
        private InstrumentPanelBase instrumentPanel;

        /// <summary>
        /// Cached in FindViews and used there to decide whether the rover/base row is shown.
        /// </summary>
        private PositionInstrumentType instrumentType;

        #endregion

        #region==================重载的基类方法=================

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.Manage);
        }

        /// <summary>
        /// The title is set again on every resume, so a job activated on another screen appears
        /// when the user returns here.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            // ActionBar is null when the activity's theme has no action bar; the title update is
            // then skipped.
            if (this.ActionBar != null)
            {
                // The title combines the localized screen name with the job service's active job.
                AtomActionBarMethods.SetTitle(ActionBar, this.Resources.GetString(Resource.String.manage_3), PlateauService.jobService.ActiveJob);
            }
        }

        /// <summary>
        /// Each handler is removed only if its row was found, so teardown does not throw when a
        /// lookup failed or FindViews never ran.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (coordSys != null)
                coordSys.Click -= coordSys_Click;
            if (data != null)
                data.Click -= data_Click;
            if (device != null)
                device.Click -= device_Click;
            if (roverBaseonfig != null)
                roverBaseonfig.Click -= roverBaseConfig_Click;
            if (backgroundMap != null)
                backgroundMap.Click -= backgroundMap_Click;
        }

        // The instrument panel is built in the action bar's menu, as Android makes the menu.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The locale's decimal separator is obtained by casting NumberFormat to DecimalFormat
            // and reading its symbols, then handed to the panel. Finish is passed as a callback
            // the panel can use to close this activity.
            instrumentPanel = AtomActionBarMethods.GetInstrumentPanel(PlateauService.utilService.GetInstrumentType(), MenuInflater, menu, this, Finish, ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void DestroyObjects()
        {
            // Guarded because the menu, and therefore the panel, may never have been created.
            if (instrumentPanel != null)
                instrumentPanel.Dispose();
        }

        protected override void FindViews()
        {
            this.settings = viewList.FindViewById<RelativeLayout>(this, Resource.Id.ll_settings);
            this.coordSys = viewList.FindViewById<RelativeLayout>(this, Resource.Id.ll_coordinatesystem);
            this.data = viewList.FindViewById<RelativeLayout>(this, Resource.Id.ll_data);
            this.device = viewList.FindViewById<RelativeLayout>(this, Resource.Id.ll_device);
            this.roverBaseonfig = viewList.FindViewById<RelativeLayout>(this, Resource.Id.ll_roverbaseconfig);
            this.backgroundMap = viewList.FindViewById<RelativeLayout>(this, Resource.Id.ll_backgroundmap);

            // The instrument type is read once here; ShowDataTypeSelectedDialog asks the service
            // again on every tap rather than using this cached value.
            this.instrumentType = PlateauService.utilService.GetInstrumentType();

            if (instrumentType == PositionInstrumentType.GeodeticInstrument)
            {
                // Gone removes the row from layout entirely, not just from view. Its click handler
                // is still attached in InitViews, but a row that is not displayed cannot be
                // tapped.
                roverBaseonfig.Visibility = ViewStates.Gone;
            }

        }

        protected override void InitFields()
        {
            base.InitFields();
        }

        protected override void InitConfig()
        {

        }

        /// <summary>
        /// Depends on FindViews having assigned every row; a row missing from the layout would make
        /// these subscriptions throw NullReferenceException.
        /// </summary>
        protected override void InitViews()
        {
            settings.Click += settings_Click;
            coordSys.Click += coordSys_Click;
            data.Click += data_Click;
            device.Click += device_Click;
            roverBaseonfig.Click += roverBaseConfig_Click;
            backgroundMap.Click += backgroundMap_Click;
        }

        #endregion

        #region===================本类内部方法==================

        private void settings_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SettingActivity));
            // ClearTop with SingleTop means that if the target activity is already in the task,
            // the activities above it are closed and that instance receives the intent instead of
            // a new one being created. The same flags are used for every navigation here.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            this.StartActivity(intent);
        }

        private void coordSys_Click(object sender, EventArgs e)
        {
            // from is set to Manage so the coordinate system list knows which screen opened it.
            ManageCrsListParam param = new ManageCrsListParam();
            param.from = CrsListOpenFrom.Manage;

            Intent intent = new Intent(this, typeof(ManageCoordSysActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            this.StartActivity(intent);
        }

        /// <summary>
        /// Without an active job there is nothing to narrow down, so the data manager opens
        /// directly. With a job, the user chooses a data kind and the chosen screen shows only that
        /// job's data.
        /// </summary>
        private void data_Click(object sender, EventArgs e)
        {
            JobPoco job = PlateauService.jobService.GetActiveJob();
            if (null == job)
            {
                Intent intent = new Intent(this, typeof(ManageDataActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                this.StartActivity(intent);
            }
            else
            {
                ShowDataTypeSelectedDialog(job);
            }
        }

        /// <summary>
        /// Builds two parallel lists, display names and actions, which must stay the same length
        /// and in the same order because the picker runs the action at the index of the chosen
        /// name. Geodetic instruments get six entries, ending with traverses; other instruments get
        /// the first five. Example: on a non-geodetic instrument, picking the fifth name
        /// (alignments) runs the fifth action, which opens DataAlignmentsActivity. Every action
        /// captures activeJob, so the job passed in is the one viewed even if the active job
        /// changes later.
        /// </summary>
        private void ShowDataTypeSelectedDialog(JobPoco activeJob)
        {
            List<string> tempListName = new List<string>();
            List<Action> tempListDelegate = new List<Action>();
            if (PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.GeodeticInstrument)
            {
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_points));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_lines));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_arcs));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_transitions));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_alignments));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_traverses));

                tempListDelegate.Add(() =>
                {
                    // Points open through the shared navigation helper with the selected-job mode
                    // rather than through an intent built here.
                    AtomNavMethods.StartDataPointsActivity(this, new ViewPointsParam()
                    {
                        viewPointsType = ViewPointsType.ViewOnlySelectedJob,
                        jobPoco = activeJob
                    }, -1);
                });
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataLinesActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    // Each data screen is opened in view-only mode with the job embedded in the
                    // serialized parameter object.
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewLinesParam()
                        {
                            viewLinesType = ViewLinesType.ViewOnly,
                            jobPoco = activeJob
                        }));
                    this.StartActivity(intent);
                });
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataArcsActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewArcsParam()
                        {
                            viewArcsType = ViewArcsType.ViewOnly,
                            jobPoco = activeJob
                        }));
                    this.StartActivity(intent);
                });
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataTransitionsActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewTransitionsParam()
                        {
                            viewTransitionsType = ViewTransitionsType.ViewOnly,
                            jobPoco = activeJob
                        }));
                    this.StartActivity(intent);
                });
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataAlignmentsActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewAlignmentsParam()
                        {
                            jobPoco = activeJob,
                            viewAlignmentsType = ViewAlignmentsType.ViewOnly
                        }));
                    this.StartActivity(intent);
                });
                // Traverses appear only in the geodetic branch; the non-geodetic lists stop at
                // alignments.
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataTraversesActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewTraversesParam()
                        {
                            jobPoco = activeJob,
                            viewTraversesType = ViewTraversesType.ViewOnly
                        }));
                    this.StartActivity(intent);
                });
            }
            else
            {
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_points));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_lines));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_arcs));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_transitions));
                tempListName.Add(this.Resources.GetString(Resource.String.module_manage_data_alignments));

                // Same five actions in the same order as the first five of the geodetic branch, so
                // each name keeps its index pairing.
                tempListDelegate.Add(() =>
                {
                    AtomNavMethods.StartDataPointsActivity(this, new ViewPointsParam()
                    {
                        viewPointsType = ViewPointsType.ViewOnlySelectedJob,
                        jobPoco = activeJob
                    }, -1);
                });
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataLinesActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewLinesParam()
                        {
                            viewLinesType = ViewLinesType.ViewOnly,
                            jobPoco = activeJob
                        }));
                    this.StartActivity(intent);
                });
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataArcsActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewArcsParam()
                        {
                            viewArcsType = ViewArcsType.ViewOnly,
                            jobPoco = activeJob
                        }));
                    this.StartActivity(intent);
                });
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataTransitionsActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewTransitionsParam()
                        {
                            viewTransitionsType = ViewTransitionsType.ViewOnly,
                            jobPoco = activeJob
                        }));
                    this.StartActivity(intent);
                });
                tempListDelegate.Add(() =>
                {
                    Intent intent = new Intent(this, typeof(DataAlignmentsActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                        new ViewAlignmentsParam()
                        {
                            jobPoco = activeJob,
                            viewAlignmentsType = ViewAlignmentsType.ViewOnly
                        }));
                    this.StartActivity(intent);
                });
            }
            // The picker receives both lists; adding a name without its matching action, or in a
            // different position, would open the wrong screen.
            BasePopupMethods.AlertSelect(this, tempListName, tempListDelegate, "", null);
        }

        private void device_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ManageDeviceActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            this.StartActivity(intent);
        }

        /// <summary>
        /// The rover/base configuration screen opens view-only for the rover side, and receives
        /// this activity's type so it knows which screen launched it.
        /// </summary>
        private void roverBaseConfig_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ManageRoverBaseConfigActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                new RoverBaseConfigParam()
                {
                    typeActivity = this.GetType(),
                    viewRoverConfigurationsType = ViewRoverConfigurationsType.ViewOnly,
                    roverBaseType = BaseRover.Rover
                }));
            this.StartActivity(intent);
        }

        private void backgroundMap_Click(object sender, EventArgs e)
        {
            try
            {
                // The background map needs an active job whose coordinate system either exists or
                // is a grid scale. If there is no job, or both checks fail, the user gets an alert
                // and stays here. Example: a job whose CoordSys fails IsCoordSysExist but passes
                // IsGridScale still opens the map screen.
                JobPoco job = PlateauService.jobService.GetActiveJob();
                if(null == job || (null != job && !AtomValidateMethods.IsCoordSysExist(job.CoordSys) && !AtomValidateMethods.IsGridScale(job.CoordSys)))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.background_1);
                    return;
                }

                ActivityNavParam param = new ActivityNavParam();
                // The launching activity's type is the only navigation data sent.
                param.typeActivity = this.GetType();
            
                Intent intent = new Intent(this, typeof(BackgroundMapManageActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey,Newtonsoft.Json.JsonConvert.SerializeObject(param));
                StartActivity(intent);
            }
            catch(Exception ex)
            {
                // Any exception from the checks or the navigation is logged and not rethrown, so a
                // failed tap leaves the user on this screen without an error message.
                Trimble.Ems.Cross.Log.Logger<ManageActivity>(this).Error(ex.ToString());
            }
        }

        #endregion

    }
}
