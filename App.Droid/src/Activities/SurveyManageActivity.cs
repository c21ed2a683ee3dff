/*
 * Survey management menu: shows either the GNSS or the optical (total station) group of survey and
 * stakeout rows, depending on the instrument type, and hides the other group. Each click first
 * checks its own preconditions, such as an active job, a coordinate system, receiver capability or
 * position source. It then passes an integer id to AtomMiscMethods.ConfirmBeforeSurvey along with
 * the antenna and target fragments. The two fragment close callbacks branch on those same ids and
 * start the matching activity, passing a JSON-serialized nav parameter. With a total station,
 * position updates are also watched so the optical license expiry can be checked a few times.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Trimble.Ems.Bsi.Core;
using Trimble.Ems.Cross;
using static Trimble.Ems.Cross.Log;
using System;
using System.Linq;
using System.Collections.Generic;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Services.Pcl.Services;
using Services.Pcl.Poco;
using Newtonsoft.Json;
using Trimble.Ems.Bsi.Sensors;

namespace App.Droid.Activities {
    /// <summary>
    /// Portrait only, and the listed configuration changes (rotation, keyboard, screen size,
    /// locale, layout direction) are declared as handled here, so Android does not recreate the
    /// activity for them and the fields below survive.
    /// </summary>
    [Activity (Label = "SurveyManageActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection)]
    public class SurveyManageActivity : AtomBaseActivity {
        /// <summary>
        /// Container for the GNSS rows; InitConfig hides it when the instrument is a total station.
        /// </summary>
        LinearLayout layoutGnss;
        RelativeLayout surveyPoint;
        RelativeLayout surveyCtrlPoint;
        RelativeLayout surveyOffset;
        RelativeLayout surveyContinuous;
        RelativeLayout surveyStopAndGo;
        RelativeLayout surveyStatic;
        RelativeLayout stakeoutPoint;
        RelativeLayout stakeoutLine;
        RelativeLayout stakeoutAlignment;

        /// <summary>
        /// Container for the optical rows; InitConfig hides it for any instrument type other than
        /// TotalStation.
        /// </summary>
        LinearLayout layoutOptical;
        RelativeLayout stationSetup;
        RelativeLayout topoPointSurvey;
        RelativeLayout surveyOffsetOptical;
        RelativeLayout measureRounds;
        RelativeLayout traverseSurvey;
        RelativeLayout stakeoutPointOptical;
        RelativeLayout stakeoutLineOptical;
        RelativeLayout stakeoutAlignmentOptical;

        /// <summary>
        /// Both fragments come from InitFragmentBeforeSurvey in InitConfig and are handed to every
        /// ConfirmBeforeSurvey call; their OnClose events feed the two dispatch methods at the
        /// bottom.
        /// </summary>
        AntennaFragment antennaFragment;
        TargetFragment targetFragment;
        /// <summary>
        /// Read once in InitConfig; it decides which panel is visible and is passed to every
        /// ConfirmBeforeSurvey call.
        /// </summary>
        PositionInstrumentType instrumentType;
        /// <summary>
        /// Active job, or null when there is none; the click handlers check it before any survey or
        /// stakeout starts.
        /// </summary>
        JobPoco jobPoco;
        /// <summary>
        /// Last date the optical license passed its check; it is loaded from and written back to
        /// utilService, and only for total stations.
        /// </summary>
        DateTime licenseDate;
        /// <summary>
        /// Counts position updates received since subscribing, so the license check runs only on a
        /// few of them and the handler can detach later.
        /// </summary>
        int expiredLoop = 0;

        protected override void SetContentView () {
            SetContentView (Resource.Layout.activity_survey_manage);
        }

        /// <summary>
        /// Runs on every return to the screen, so the title and jobPoco follow the job that is
        /// active now rather than the one active when the screen was created.
        /// </summary>
        protected override void OnResume () {
            base.OnResume ();

            if (ActionBar != null)
                AtomActionBarMethods.SetTitle (ActionBar, Resources.GetString (Resource.String.main_menu_survey_management), PlateauService.jobService.ActiveJob);

            jobPoco = PlateauService.jobService.GetActiveJob ();
        }

        /// <summary>
        /// Every detach is guarded because a view or fragment field may still be null. Removing
        /// PositionChanged is harmless even when the handler was never added or has already
        /// detached itself.
        /// </summary>
        protected override void DestroyEvents () {
            PlateauService.positionService.PositionChanged -= PositionService_PositionChanged;

            if (antennaFragment != null) antennaFragment.OnClose -= AntennaFragment_OnClose;
            if (targetFragment != null) targetFragment.OnClose -= TargetFragment_OnClose;

            if (surveyPoint != null) surveyPoint.Click -= surveyPoint_Click;
            if (surveyCtrlPoint != null) surveyCtrlPoint.Click -= surveyCtrlPoint_Click;
            if (surveyOffset != null) surveyOffset.Click -= surveyOffset_Click;
            if (surveyContinuous != null) surveyContinuous.Click -= SurveyContinuous_Click;
            if (surveyStopAndGo != null) surveyStopAndGo.Click -= surveyStopAndGo_Click;
            if (surveyStatic != null) surveyStatic.Click -= surveyStatic_Click;
            if (stakeoutPoint != null) stakeoutPoint.Click -= stakeoutPoint_Click;
            if (stakeoutLine != null) stakeoutLine.Click -= stakeoutLine_Click;

            if (stationSetup != null) stationSetup.Click -= StationSetup_Click;
            if (topoPointSurvey != null) topoPointSurvey.Click -= TopoPointSurvey_Click;
            if (surveyOffsetOptical != null) surveyOffsetOptical.Click -= surveyOffsetOptical_Click;
            if (traverseSurvey != null) traverseSurvey.Click -= TraverseSurvey_Click;
            if (stakeoutPointOptical != null) stakeoutPointOptical.Click -= StakeoutPointOptical_Click;
        }

        protected override void DestroyObjects () {

        }

        /// <summary>
        /// Looks up both panels and all their rows whatever the instrument type, so InitViews can
        /// attach handlers to every row without checking; a hidden panel's rows simply never get
        /// clicked.
        /// </summary>
        protected override void FindViews () {
            layoutGnss = BaseViewMethods.FindViewById<LinearLayout> (viewList, this, Resource.Id.layout_gnss);
            surveyPoint = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_point);
            surveyCtrlPoint = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_ctrl_point);
            surveyOffset = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_offset);
            surveyContinuous = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_continuous);
            surveyStopAndGo = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_stop_and_go);
            surveyStatic = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_static);
            stakeoutPoint = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_stakeout_point);
            stakeoutLine = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_stakeout_line);
            stakeoutAlignment = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_stakeout_alignment);

            layoutOptical = BaseViewMethods.FindViewById<LinearLayout> (viewList, this, Resource.Id.layout_optical);
            stationSetup = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.station_setup);
            topoPointSurvey = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.topo_point_survey);
            surveyOffsetOptical = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_offset_optical);
            measureRounds = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.measure_rounds);
            traverseSurvey = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.traverse_survey);
            stakeoutPointOptical = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_stakeout_point_optical);
            stakeoutLineOptical = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_stakeout_line_optical);
            stakeoutAlignmentOptical = BaseViewMethods.FindViewById<RelativeLayout> (viewList, this, Resource.Id.survey_stakeout_alignment_optical);
        }

        protected override void InitFields () {

        }

        /// <summary>
        /// Errors are caught and logged, so a failure here leaves the screen open with both panels
        /// visible and possibly null fragments, not a crash.
        /// </summary>
        protected override void InitConfig () {
            try {
                jobPoco = PlateauService.jobService.GetActiveJob ();
                instrumentType = PlateauService.utilService.GetInstrumentType ();

                // Creates both fragments and subscribes the two close handlers; this must happen
                // before any click, because every start path passes these fragments on.
                AtomMiscMethods.InitFragmentBeforeSurvey (this, instrumentType, out antennaFragment, out targetFragment, TargetFragment_OnClose, AntennaFragment_OnClose);

                // Total station: hide the GNSS rows, load the stored license date, take positions
                // from the handheld and start watching updates for the license check. The else
                // branch does none of this, so licenseDate stays default and the handler is never
                // attached.
                if (instrumentType == PositionInstrumentType.TotalStation) //If instrument is totalstation
                {
                    layoutGnss.Visibility = ViewStates.Gone;

                    licenseDate = PlateauService.utilService.GetOpticalLicenseDate ();

                    PlateauService.positionService.UseHandheldAsPositionSource ();
                    PlateauService.positionService.PositionChanged += PositionService_PositionChanged;
                } else {
                    layoutOptical.Visibility = ViewStates.Gone;
                }

            } catch (Exception err) {
                Logger<SurveyManageActivity> (this).Error (err.ToString ());
            }
        }

        /// <summary>
        /// License check driven by position updates: it uses each update's UpdateTime as the
        /// current time and runs at most three times before it stops listening.
        /// </summary>
        private void PositionService_PositionChanged (object sender, PointPoco e) {
            // Checks run when the counter is 0, 60 or 120 before its increment, that is, on the
            // 1st, 61st and 121st update received.
            if (expiredLoop == 0 || expiredLoop == 60 || expiredLoop == 120) {
                // TimeSpan.Days truncates, so a check only goes ahead when the update is at least
                // a full 24 hours after the stored licenseDate; within the same day nothing is
                // checked.
                if ((e.UpdateTime - licenseDate).Days > 0) {
                    // Expiry is judged from the update time together with this app's version name
                    // from the package manager.
                    if (AtomLicenseMethod.IsLicenseExpired (e.UpdateTime, PackageManager.GetPackageInfo (PackageName, 0).VersionName)) {
                        // Detaches first so later updates cannot raise the same warning again
                        // while the dialog is showing.
                        PlateauService.positionService.PositionChanged -= PositionService_PositionChanged;
                        // The confirm action, labelled with txt_update_license, opens
                        // LicenseActivity and closes this screen. The other callback only closes
                        // this screen.
                        BasePopupMethods.AlertConfirm (this, Resource.String.dlg_title_warning, Resource.String.dlg_msg_antenna_license_expired, () => {
                            var intent = new Intent (this, typeof (LicenseActivity));
                            intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                            StartActivity (intent);
                            Close ();
                            return true;
                        }, null, 0, (obj, es) => {
                            Close ();
                        }, true, Resource.String.txt_update_license, 0);

                        var i1 = new Intent (this, typeof (SurveyManageActivity));
                        i1.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                        StartActivity (i1);
                    } else {
                        // Still valid: the new date is stored and saved, so the next check needs
                        // another full day past this update.
                        licenseDate = e.UpdateTime;
                        PlateauService.utilService.SetOpticalLicenseDate (licenseDate);
                    }
                }
            }

            // The counter grows on every update, checked or not; once it passes 120 (after the
            // 121st update) the handler detaches and no more license checks run until it is
            // subscribed again.
            expiredLoop++;
            if (expiredLoop > 120) {
                PlateauService.positionService.PositionChanged -= PositionService_PositionChanged;
            }
        }

        /// <summary>
        /// Assumes FindViews has filled every row field; a missing view id would throw here.
        /// </summary>
        protected override void InitViews () {
            //Survey GPS
            surveyPoint.Click += surveyPoint_Click;
            surveyCtrlPoint.Click += surveyCtrlPoint_Click;
            surveyOffset.Click += surveyOffset_Click;
            surveyContinuous.Click += SurveyContinuous_Click;
            surveyStopAndGo.Click += surveyStopAndGo_Click;
            surveyStatic.Click += surveyStatic_Click;
            stakeoutPoint.Click += stakeoutPoint_Click;
            stakeoutLine.Click += stakeoutLine_Click;
            stakeoutAlignment.Click += StakeoutAlignment_Click;

            //Survey Optical
            stationSetup.Click += StationSetup_Click;
            topoPointSurvey.Click += TopoPointSurvey_Click;
            surveyOffsetOptical.Click += surveyOffsetOptical_Click;
            measureRounds.Click += MeasureRounds_Click;
            traverseSurvey.Click += TraverseSurvey_Click;
            stakeoutPointOptical.Click += StakeoutPointOptical_Click;
            stakeoutLineOptical.Click += StakeoutLineOptical_Click;
            stakeoutAlignmentOptical.Click += StakeoutAlignmentOptical_Click;
        }

        #region Survey GNSS
        private void surveyPoint_Click (object sender, EventArgs e) {
            StartSurvey (SurveyGnssType.Point);
        }

        private void surveyOffset_Click (object sender, EventArgs e) {
            StartSurvey (SurveyGnssType.Offset);
        }

        /// <summary>
        /// Control point survey is allowed only when positions come from the Base provider;
        /// otherwise the user is told to match the survey mode.
        /// </summary>
        private void surveyCtrlPoint_Click (object sender, EventArgs e) {
            if (PlateauService.positionService.Source != PositionProviderType.Base) {
                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_to_match_the_survey_mode_gps_connected);
                return;
            }

            StartSurvey (SurveyGnssType.CtrlPoint);
        }

        private void SurveyContinuous_Click (object sender, EventArgs e) {
            StartSurvey (SurveyGnssType.Continuous);
        }

        /// <summary>
        /// Shared start for the point, offset, control point and continuous GNSS surveys; the enum
        /// value cast to int is the id that AntennaFragment_OnClose later receives.
        /// </summary>
        private void StartSurvey (SurveyGnssType surveyType) {
            if (jobPoco == null) {
                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_no_job);
                return;
            }

            // Only the offset survey requires the job's coordinate system; the other three types
            // start without it.
            if (surveyType == SurveyGnssType.Offset && !AtomValidateMethods.IsCoordSysExist (jobPoco.CoordSys)) {
                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_current_job_need_coord_sys);
                return;
            }

            AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, (int) surveyType);
        }

        /// <summary>
        /// Stop and go needs a ready instrument, and a receiver that lists a log session type
        /// containing "FastStatic"; on a match it confirms with id 6.
        /// </summary>
        private void surveyStopAndGo_Click (object sender, EventArgs e) {
            if (!PlateauService.instrumentService.IsReady) {
                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_to_match_the_survey_mode_gps_connected);
                return;
            }

            var capability = PlateauService.receiverService.GetGnssInstrumentCapability ();
            // When the receiver returns no capability, the click ends silently with no message.
            if (capability != null) {
                foreach (var str in capability.SupportSurveyLogSessionType) {
                    if (str.Contains ("FastStatic")) {
                        AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 6);
                        return;
                    }
                }
                // Reached only when the capability exists but none of its session type strings
                // contained "FastStatic".
                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_fast_static_stop_n_go);
            }
        }

        /// <summary>
        /// Same pattern as stop and go, but it looks for "StaticSingle" and confirms with id 5.
        /// </summary>
        private void surveyStatic_Click (object sender, EventArgs e) {
            if (!PlateauService.instrumentService.IsReady) {
                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_to_match_the_survey_mode_gps_connected);
                return;
            }

            var capability = PlateauService.receiverService.GetGnssInstrumentCapability ();
            if (capability != null) {
                foreach (var str in capability.SupportSurveyLogSessionType) {
                    if (str.Contains ("StaticSingle")) {
                        AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 5);
                        return;
                    }
                }
                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_static_mode_required);
            }
        }

        /// <summary>
        /// Stakeout ids run from 101 upward: 101 point, 102 to 104 line types, 105 alignment; the
        /// close handlers branch on these numbers.
        /// </summary>
        private void stakeoutPoint_Click (object sender, EventArgs e) {
            StartStakeout (101);
        }

        private void stakeoutLine_Click (object sender, EventArgs e) {
            List<string> titleItems = new List<string> ();
            titleItems.Add (Resources.GetString (Resource.String.txt_straight_line));
            titleItems.Add (Resources.GetString (Resource.String.txt_arc));
            titleItems.Add (Resources.GetString (Resource.String.txt_transition));

            List<System.Action> actionItems = new List<System.Action> ();
            actionItems.Add (() => StartStakeout (102));
            actionItems.Add (() => StartStakeout (103));
            actionItems.Add (() => StartStakeout (104));

            BasePopupMethods.AlertSelect (this, titleItems, actionItems);
        }

        private void StakeoutAlignment_Click (object sender, EventArgs e) {
            StartStakeout (105);
        }

        /// <summary>
        /// Every GNSS stakeout needs an active job with a coordinate system; a missing job shows
        /// the same coordinate system message.
        /// </summary>
        private void StartStakeout (int closeId) {
            if ((jobPoco == null) || (jobPoco != null && !AtomValidateMethods.IsCoordSysExist (jobPoco.CoordSys))) {
                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_current_job_need_coord_sys);
                return;
            }

            AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, closeId);
        }
        #endregion

        /// <summary>
        /// Sends GNSS survey and stakeout ids to their activities. Enum members are tested first,
        /// then the stakeout ids, and any other id falls through to line stakeout.
        /// </summary>
        private void AntennaFragment_OnClose (int id) {
            #region Survey GNSS
            // The id counts as a GNSS survey when it equals the integer value of any
            // SurveyGnssType member. Inside that branch, 5 opens the static screen and 6 the stop
            // and go screen, each ahead of the generic path.
            if (Enum.GetValues (typeof (SurveyGnssType)).Cast<int> ().Contains (id)) {
                if (id == 5) {
                    var intent = new Intent (this, typeof (StaticActivity));
                    intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity (intent);
                } else if (id == 6) {
                    var intent = new Intent (this, typeof (StopAndGoActivity));
                    intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new ActivityNavParam ()));
                    intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    StartActivity (intent);
                } else {
                    // Remaining enum ids go to the generic GNSS survey screen, with the survey
                    // type cast back from the id and this activity's type.
                    AtomNavMethods.StartSurveyGnssActivity (this, new SurveyGnssParam () { surveyType = (SurveyGnssType) id, typeActivity = GetType () }, -1);
                }
                return;
            } else if ((id == 101) || (id == 105)) {
                var intent = new Intent (this, typeof (StakeoutPointActivity));

                if (id == 105) {
                    intent = new Intent (this, typeof (StakeoutAlignmentActivity));
                    intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new AlignmentStakeoutParam () { isRoad = false }));
                }

                intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity (intent);
            } else {
                // Catch-all for line stakeout, meant for 102 to 104.
                var intent = new Intent (this, typeof (StakeoutLineActivity));

                // Defaults to StraightLine, so any id not matched above also opens a straight-line
                // stakeout; e.g. 103 becomes Arc and 104 Transition.
                var type = LineType.StraightLine;
                if (id == 102) {
                    type = LineType.StraightLine;
                } else if (id == 103) {
                    type = LineType.Arc;
                } else if (id == 104) {
                    type = LineType.Transition;
                }

                intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new LineStakeoutParam () { typeActivity = GetType (), lineType = type }));
                intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity (intent);
            }
            #endregion
        }

        #region Survey Optical
        /// <summary>
        /// Station setup asks for a new target (id 1) or the previous one (id 2);
        /// TargetFragment_OnClose turns this into StationSetupParam.isNew.
        /// </summary>
        private void StationSetup_Click (object sender, EventArgs e) {
            if (!AtomValidateMethods.IsInstrumentAndJobAvailable (this, jobPoco)) {
                return;
            }

            BasePopupMethods.AlertSelect (this, new List<string> () { Resources.GetString (Resource.String.txt_new_target), Resources.GetString (Resource.String.txt_previous) },
                    new List<System.Action> () { () => AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 1),
                        () => AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 2) });
        }

        /// <summary>
        /// Optical survey ids 3, 4 and 5 (topo point, offset, measure rounds) are cast to
        /// SurveyOpticalType when the target fragment closes.
        /// </summary>
        private void TopoPointSurvey_Click (object sender, EventArgs e) {
            if (!AtomValidateMethods.CanDoOpticalSurvey (this, jobPoco)) {
                return;
            }

            AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 3);
        }

        private void surveyOffsetOptical_Click (object sender, EventArgs e) {
            if (!AtomValidateMethods.CanDoOpticalSurvey (this, jobPoco)) {
                return;
            }

            AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 4);
        }

        /// <summary>
        /// Uses id 5 like GNSS static; here it is handled by TargetFragment_OnClose as an optical
        /// survey type, not by the antenna path.
        /// </summary>
        private void MeasureRounds_Click (object sender, EventArgs e) {
            if (!AtomValidateMethods.CanDoOpticalSurvey (this, jobPoco)) {
                return;
            }

            AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 5);
        }

        /// <summary>
        /// Starts the optical survey screen with the active job, the given type and this activity's
        /// type.
        /// </summary>
        private void StartSurveyOptical (SurveyOpticalType surveyType) {
            AtomNavMethods.StartSurveyOpticalActivity (jobPoco, this, new SurveyOpticalParam () { surveyType = surveyType, typeActivity = GetType () }, -1);
        }

        /// <summary>
        /// Optical stakeouts reuse the GNSS ids 101 to 105; TargetFragment_OnClose maps them to the
        /// optical stakeout activities.
        /// </summary>
        private void StakeoutPointOptical_Click (object sender, EventArgs e) {
            if (!AtomValidateMethods.CanDoOpticalSurvey (this, jobPoco)) {
                return;
            }
            AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 101);
        }

        /// <summary>
        /// The optical check runs before the choice dialog appears; titles and actions line up by
        /// index as in the GNSS line stakeout: 102, 103, 104.
        /// </summary>
        private void StakeoutLineOptical_Click (object sender, EventArgs e) {
            if (!AtomValidateMethods.CanDoOpticalSurvey (this, jobPoco)) {
                return;
            }

            List<string> titleItems = new List<string> ();
            titleItems.Add (Resources.GetString (Resource.String.txt_straight_line));
            titleItems.Add (Resources.GetString (Resource.String.txt_arc));
            titleItems.Add (Resources.GetString (Resource.String.txt_transition));

            List<System.Action> actionItems = new List<System.Action> ();
            actionItems.Add (() => AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 102));
            actionItems.Add (() => AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 103));
            actionItems.Add (() => AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 104));

            BasePopupMethods.AlertSelect (this, titleItems, actionItems);
        }

        private void StakeoutAlignmentOptical_Click (object sender, EventArgs e) {
            if (!AtomValidateMethods.CanDoOpticalSurvey (this, jobPoco)) {
                return;
            }

            AtomMiscMethods.ConfirmBeforeSurvey (this, instrumentType, antennaFragment, targetFragment, 105);
        }

        /// <summary>
        /// Traverse offers three choices in this order: a new traverse, choose from the job's
        /// traverses, or continue from the points of the job's last traverse.
        /// </summary>
        private void TraverseSurvey_Click (object sender, EventArgs e) {
            if (!AtomValidateMethods.IsInstrumentAndJobAvailable (this, jobPoco)) {
                return;
            }

            BasePopupMethods.AlertSelect (this, new List<string> () { Resources.GetString (Resource.String.txt_new_traverse), Resources.GetString (Resource.String.txt_select_existing_traverse), Resources.GetString (Resource.String.txt_select_existing_points) },
                    new List<System.Action> () { () => {
                            var intent = new Intent (this, typeof (TraverseNewActivity));
                            intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new TraverseNewParam () { fromDefine = false }));
                            intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                            StartActivity (intent);
                        },
                        () => {
                        var intent = new Intent (this, typeof (DataTraversesActivity));
                            intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new ViewTraversesParam () { 
                                jobPoco = jobPoco, 
                                viewTraversesType = ViewTraversesType.ViewAndSelect 
                            }));
                            intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                            StartActivity (intent);
                        },
                        () => {
                            // The third choice needs a previous traverse on the job; when
                            // LastTraverse is null a message is shown and nothing starts.
                            if (jobPoco.LastTraverse == null) {
                                BasePopupMethods.AlertOK (this, Resource.String.dlg_msg_no_previous_traverse);
                                return;
                            }

                            var intent = new Intent (this, typeof (TraversePointsActivity));
                            intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new ActivityNavParam () { poco = jobPoco.LastTraverse, typeActivity = GetType () }));
                            intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                            StartActivity (intent);
                        } });
        }
        #endregion

        /// <summary>
        /// Sends optical ids to their activities; an id outside 1 to 5 and 101 to 105 is ignored.
        /// </summary>
        private void TargetFragment_OnClose (int id) {
            #region Survey Optical
            if (id == 1 || id == 2) {
                var intent = new Intent (this, typeof (StationSetupActivity));
                intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new StationSetupParam () { isNew = (id == 1), typeActivity = GetType () }));
                intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity (intent);
            } else if (id == 3 || id == 4 || id == 5) {
                // 3, 4 and 5 are cast straight to SurveyOpticalType, so those enum members must
                // keep these integer values.
                StartSurveyOptical ((SurveyOpticalType) id);
            } else if (id == 101) {
                var intent = new Intent (this, typeof (StakeoutPointOpticalActivity));

                intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new ActivityNavParam () { typeActivity = GetType () }));
                intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity (intent);
            } else if (id == 102 || id == 103 || id == 104) {
                var intent = new Intent (this, typeof (StakeoutLineOpticalActivity));

                var type = LineType.StraightLine;
                if (id == 102) {
                    type = LineType.StraightLine;
                } else if (id == 103) {
                    type = LineType.Arc;
                } else if (id == 104) {
                    type = LineType.Transition;
                }

                intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new LineStakeoutParam () { typeActivity = GetType (), lineType = type }));
                intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity (intent);
            } else if (id == 105) {
                // Alignment stakeout opens with isRoad false, the same parameter the GNSS
                // alignment path sends.
                var intent = new Intent (this, typeof (StakeoutAlignmentOpticalActivity));

                intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (new AlignmentStakeoutParam () { isRoad = false }));
                intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity (intent);
            }
            #endregion
        }
    }
}
