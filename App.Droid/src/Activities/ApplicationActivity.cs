/*
 * Home screen for road and cross-section work. It wires five layout panels to handlers that open
 * road definition, the road list or the cross-section list, or, after validation and a
 * confirmation step, road stakeout or cross-section survey. The instrument type is read once in
 * InitConfig and sets the survey image and the validation rules that apply. The click handlers
 * pass 0 for stakeout or 1 for cross-section to ConfirmBeforeSurvey, and the two close handlers
 * switch on that same 0 or 1: the target handler opens the optical screens and the antenna handler
 * the GNSS ones. With a total station it also listens to position updates and checks the optical
 * license on at most three of them, then stops listening.
 */
namespace App.Droid.Activities
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using Base.Droid.Methods;
    using Base.Droid.Utils;
    using Methods;
    using Newtonsoft.Json;
    using Trimble.Ems.Bsi.Sensors;
    using Trimble.Ems.Cross;
    using Trimble.Ems.Schemas.Cross;
    using Fragments;
    using Trimble.Ssi.Core.Portable.Models.LicenseManagementTool;
    using Utils;
    using Android.Support.V4.Widget;
    using Android.Text.Style;
    using Base.Droid.Activities;

    /// <summary>
    /// ConfigurationChanges lists changes the activity handles itself, so a locale, keyboard or
    /// screen-size change does not recreate it and the fields set in InitConfig are kept.
    /// </summary>
    [Activity(Label = "ApplicationActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden |
ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ApplicationActivity : AtomBaseActivity
    {
        // define parameters
        RelativeLayout roadDefine;

        // stakeout parameters
        RelativeLayout roadStakeout;

        // road parameters
        RelativeLayout roadManage;

        // cross section parameters
        RelativeLayout crossSectionSurvey;
        /// <summary>
        /// Its background is set in InitConfig to the optical or the GNSS cross-section picture.
        /// </summary>
        ImageView crossSectionSurveyImage;
        RelativeLayout crossSectionManage;

        // fragment
        AntennaFragment antennaFragment;
        /// <summary>
        /// Both fragments come from InitFragmentBeforeSurvey and are handed back to
        /// ConfirmBeforeSurvey on each survey click.
        /// </summary>
        TargetFragment targetFragment;

        // instrument
        PositionInstrumentType instrumentType;

        //License Management
        DateTime licenseDate;
        /// <summary>
        /// Counts the position updates received. The license is checked only when it is 0, 60 or
        /// 120, and listening stops once it passes 120.
        /// </summary>
        int expiredLoop;

        #region init

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.Application);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // ActionBar is null when the theme has no action bar, and the title is then left
            // unset.
            if (ActionBar != null)
            {
                ActionBar.SetTitle(Resources.GetString(Resource.String.strApplicationTitle), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            // Each removal is guarded, so this can run even if FindViews left a field null.
            // Removing a handler that was never added has no effect.
            if (roadDefine != null)
            {
                roadDefine.Click -= new EventHandler(roadDefine_Click);
            }
            if (roadStakeout != null)
            {
                roadStakeout.Click -= new EventHandler(roadStakeout_Click);
            }
            if (roadManage != null)
            {
                roadManage.Click -= new EventHandler(road_Click);
            }
            if (crossSectionSurvey != null)
            {
                crossSectionSurvey.Click -= new EventHandler(CrossSectionSurvey_Click);
            }
            if (crossSectionManage != null)
            {
                crossSectionManage.Click -= new EventHandler(CrossSectionManage_Click);
            }
            if (antennaFragment != null)
            {
                antennaFragment.OnClose -= AntennaFragment_OnClose;
            }
        }

        protected override void DestroyObjects()
        {
        }

        /// <summary>
        /// Each view is looked up through viewList by its layout id. InitConfig and InitViews
        /// dereference these fields, so a missing id shows up there as a null reference.
        /// </summary>
        protected override void FindViews()
        {
            // road
            roadDefine = viewList.FindViewById<RelativeLayout>(this, Resource.Id.rlRoadDefine);

            // stakeout
            roadStakeout = viewList.FindViewById<RelativeLayout>(this, Resource.Id.rlGps360Stakeout);

            // road
            roadManage = viewList.FindViewById<RelativeLayout>(this, Resource.Id.rlRoadManage);

            // cross section
            crossSectionSurvey = viewList.FindViewById<RelativeLayout>(this, Resource.Id.rlCrossSectionSurvey);
            crossSectionSurveyImage = viewList.FindViewById<ImageView>(this, Resource.Id.imgCrossSectionSurvey);
            crossSectionManage = viewList.FindViewById<RelativeLayout>(this, Resource.Id.rlCrossSectionManage);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            try
            {
                // New design fragment UI composition : Instrument Position Panel
                instrumentType = PlateauService.utilService.GetInstrumentType();
                // The fragments are returned through out parameters, and the two close handlers
                // are registered here.
                AtomMiscMethods.InitFragmentBeforeSurvey(this, instrumentType, out antennaFragment, out targetFragment,
                                                         TargetFragment_OnClose, AntennaFragment_OnClose);

                // For the total station the survey image becomes the optical one, the stored
                // license date is loaded, and license checking starts. Any other instrument only
                // gets the GNSS image.
                if (instrumentType == PositionInstrumentType.TrimbleTotalStation)
                {
                    crossSectionSurveyImage.SetBackgroundResource(Resource.Drawable.CrossSurveyCrossSectionOptical);

                    //     ***License Management***
                    licenseDate = PlateauService.utilService.GetOpticalLicenseDate();

                    // Positions for the optical case come from the handheld. Each update then runs
                    // the license check in PositionService_PositionChanged.
                    PlateauService.positionService.UseHandheldAsPositionSource();
                    PlateauService.positionService.PositionChanged += PositionService_PositionChanged;
                }
                else
                {
                    crossSectionSurveyImage.SetBackgroundResource(Resource.Drawable.CrossSurveyCrossSectionGNSS);
                }
            }

            catch (Exception e)
            {
                // A failure here is only logged, so the screen still opens. instrumentType may
                // then keep its default value and the fragments may stay unset.
                this.Logger().Error(e.ToString());
            }
        }


        /// <summary>
        /// Checks the optical license against the update time of incoming positions, not the device
        /// clock. The stored date is advanced only when the license is still valid.
        /// </summary>
        void PositionService_PositionChanged(object sender, Services.Pcl.Poco.PointPoco e)
        {

            // Trace: the 1st update sees 0, the 61st sees 60 and the 121st sees 120. Every other
            // update skips the check.
            if (expiredLoop == 0 || expiredLoop == 60 || expiredLoop == 120)
            {
                // Days counts whole days only. For example, 23 hours after the stored date gives 0
                // and no check, while 25 hours gives 1.
                if ((e.UpdateTime - licenseDate).Days > 0)
                {

                    // Expiry is decided from the position's update time together with the app's
                    // version name.
                    if (AtomLicenseMethod.IsLicenseExpired(e.UpdateTime, PackageManager.GetPackageInfo(PackageName, 0).VersionName))
                    {
                        // Unsubscribing before the alert stops further updates from raising more
                        // alerts.
                        PlateauService.positionService.PositionChanged -= PositionService_PositionChanged;
                        // The first callback opens LicenseActivity on a cleared stack and closes
                        // this screen. The other callback only closes the screen.
                        BasePopupMethods.AlertConfirm(this, Resource.String.strWarning, Resource.String.strLicenseExpired, () =>
                        {
                            Intent nextActivity = new Intent(this, typeof(LicenseActivity));
                            nextActivity.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                            StartActivity(nextActivity);
                            Close();
                            return true;
                        }, null, 0, (es, obj) => { Close(); return; }, true, Resource.String.strSimulateDemo, 0);

                        // Right after the alert is shown, this activity is started again. With
                        // SingleTop and ClearTop, activities above it in the task are cleared and
                        // the existing instance is reused.
                        Intent i = new Intent(this, typeof(ApplicationActivity));
                        i.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                        StartActivity(i);

                    }
                    else
                    {
                        // The license is still valid, so the stored date moves up to this update.
                        // The next check then needs another full day to pass before it runs.
                        licenseDate = e.UpdateTime;
                        PlateauService.utilService.SetOpticalLicenseDate(licenseDate);
                    }
                }
            }

            // After the 121st update, expiredLoop becomes 121 and the handler detaches, having
            // checked the license at most three times.
            expiredLoop++;
            if (expiredLoop > 120)
            {
                PlateauService.positionService.PositionChanged -= PositionService_PositionChanged;
            }
        }

        /// <summary>
        /// Subscribes the five panels. DestroyEvents creates delegates to the same methods, and
        /// these compare equal, which is why -= there detaches them.
        /// </summary>
        protected override void InitViews()
        {
            // road
            roadDefine.Click += new EventHandler(roadDefine_Click);

            // stakeout
            roadStakeout.Click += new EventHandler(roadStakeout_Click);

            // road
            roadManage.Click += new EventHandler(road_Click);

            // cross section
            crossSectionSurvey.Click += new EventHandler(CrossSectionSurvey_Click);
            crossSectionManage.Click += new EventHandler(CrossSectionManage_Click);
        }
        #endregion


        #region event
        /// <summary>
        /// roadDefine_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void roadDefine_Click(object sender, EventArgs e)
        {
            // An OperationType.CREATE request is serialized as JSON under NavToKey. ClearTop with
            // SingleTop reuses a RoadActivity already in the task.
            Intent nextActivity = new Intent(this, typeof(RoadActivity));
            nextActivity.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            nextActivity.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam { type = OperationType.CREATE }));
            StartActivity(nextActivity);
        }

        /// <summary>
        /// roadStakeout_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void roadStakeout_Click(object sender, EventArgs e)
        {
            // Validate shows its own alert on failure, so this handler just returns.
            if (!Validate())
            {
                return;
            }
            // 0 is the id the close handlers treat as road stakeout.
            AtomMiscMethods.ConfirmBeforeSurvey(this, instrumentType, antennaFragment,
                                                targetFragment, 0);
            return;
        }

        /// <summary>
        /// road_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void road_Click(object sender, EventArgs e)
        {
            ViewRoadsParam param = new ViewRoadsParam();
            // ViewOnly together with this activity's type is sent as JSON to the road list.
            param.viewRoadsType = ViewRoadsType.ViewOnly;
            param.typeActivity = this.GetType();
            Intent nextActivity = new Intent(this, typeof(DataRoadsActivity));
            nextActivity.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            nextActivity.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            StartActivity(nextActivity);
        }

        /// <summary>
        /// CrossSectionSurvey_Click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CrossSectionSurvey_Click(object sender, EventArgs e)
        {
            if (!Validate())
            {
                return;
            }
            // 1 is the id the close handlers treat as cross-section survey.
            AtomMiscMethods.ConfirmBeforeSurvey(this, instrumentType, antennaFragment,
                                                targetFragment, 1);
            return;
        }

        /// <summary>
        /// CrossSectionManageClick
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CrossSectionManage_Click(object sender, EventArgs e)
        {
            ViewCrossSectionsParam param = new ViewCrossSectionsParam();
            // Same pattern as road_Click, but for the cross-section list.
            param.viewCrossSectionsType = ViewCrossSectionsType.ViewOnly;
            param.typeActivity = this.GetType();

            Intent nextActivity = new Intent(this, typeof(DataCrossSectionsActivity));
            nextActivity.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            nextActivity.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            StartActivity(nextActivity);
        }

        /// <summary>
        /// Optical side of the survey choice. Id 0 opens the optical alignment stakeout with isRoad
        /// set, id 1 opens cross-section survey with isGnss false, and any other id does nothing.
        /// </summary>
        private void TargetFragment_OnClose(int id)
        {
            if (id == 0)
            {
                Intent nextActivity = new Intent(this, typeof(StakeoutAlignmentOpticalActivity));
                nextActivity.PutExtra(ConstValue.NavToKey,
                    JsonConvert.SerializeObject(new AlignmentStakeoutParam { isRoad = true }));
                nextActivity.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                StartActivity(nextActivity);
            }
            else if (id == 1)
            {
                Intent nextActivity = new Intent(this, typeof(SurveyCrossSectionActivity));
                nextActivity.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new CrossSectionSurveyParam { isGnss = false }));
                nextActivity.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                StartActivity(nextActivity);
            }
        }


        /// <summary>
        /// GNSS side of the survey choice. Id 0 opens alignment stakeout for a road, id 1 opens
        /// cross-section survey with isGnss true, and any other id does nothing.
        /// </summary>
        void AntennaFragment_OnClose(int id)
        {
            if (id == 0)
            {
                Intent nextActivity = new Intent(this, typeof(StakeoutAlignmentActivity));
                nextActivity.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                nextActivity.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new AlignmentStakeoutParam { isRoad = true }));
                StartActivity(nextActivity);
            }
            else if (id == 1)
            {
                Intent nextActivity = new Intent(this, typeof(SurveyCrossSectionActivity));
                nextActivity.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new CrossSectionSurveyParam { isGnss = true }));
                nextActivity.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                StartActivity(nextActivity);
            }
        }

        /// <summary>
        /// Returns false after showing an alert when the active job cannot be surveyed with the
        /// current instrument type. Returns true otherwise.
        /// </summary>
        private bool Validate()
        {
            // New design fragment UI composition : Instrument Position Panel
            var activeJob = PlateauService.jobService.GetActiveJob();
            // The optical case needs an active job, and CanDoOpticalSurvey must also accept it.
            // That call shows its own message when it refuses.
            if (this.instrumentType == PositionInstrumentType.TrimbleTotalStation)
            {
                if (activeJob == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.strNoActiveJob);
                    return false;
                }

                if (!AtomValidateMethods.CanDoOpticalSurvey(this, activeJob))
                {
                    return false;
                }
            }
            else if (activeJob == null || (activeJob != null && !AtomValidateMethods.IsCoordSysExist(activeJob.CoordSys) && !AtomValidateMethods.IsGridScale(activeJob.CoordSys)))
            {
                // Reached when there is no active job, or when the job's coordinate system neither
                // exists nor is a grid scale. Either one of the two is enough to pass.
                BasePopupMethods.AlertOK(this, Resource.String.strNoCoordinateSystem);
                return false;
            }
            return true;
        }
        #endregion
    }
}
