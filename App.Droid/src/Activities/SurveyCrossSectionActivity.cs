/*
 * Hosts the cross-section survey screen by placing an operation fragment and, in GNSS mode only, a
 * position report fragment into their frame layouts, both handed the same intent extras. The
 * activity relays the operation fragment's events to the report fragment: a saved point is shown
 * and can freeze the report in blue, and unfreezing recolours it by instrument readiness. Back and
 * Home save the job through the operation fragment before leaving, and the volume-up key triggers
 * a measurement. Fragment handlers are attached when the fragments are created and detached in
 * DestroyEvents.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Base.Droid.Activities;
using Base.Droid.Utils;
using Base.Droid.Methods;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Adapters;
using Services.Pcl.Poco;
using App.Droid.Utils;
using System.Collections.Generic;
using Trimble.Ems.Cross;
using Logger = Trimble.Ems.Cross.Log;

namespace App.Droid.Activities
{
    /// <summary>
    /// Portrait is fixed, and orientation, keyboard and screen-size changes are declared as handled
    /// by the activity, so Android does not recreate it and rebuild its fragments on those changes.
    /// </summary>
    [Activity(Label = "SurveyCrossSectionActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize))]
    public class SurveyCrossSectionActivity : AtomBaseActivity
    {
        #region views
        private FrameLayout cameraBubbleLevelingLayout;
        private FrameLayout positionLayout;
        private PositionReportFragment positionReportFragment;
        private FrameLayout operationLaout;
        private SurveyCrossSectionOperationFragment surveyCrossSectionFragment;
        #endregion

        #region fields
        /// <summary>
        /// Parsed from the NavToKey JSON extra in Initialize; its isGnss flag decides whether a
        /// position report is shown.
        /// </summary>
        private CrossSectionSurveyParam param;
        #endregion

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.activity_survey_crosssection_operation);
        }

        protected override void Initialize()
        {
            // The parameter is read before anything else because the GNSS check below needs it; a
            // missing or malformed extra makes this line throw before any fragment is created.
            param = JsonConvert.DeserializeObject<CrossSectionSurveyParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            if (ActionBar != null)
            {
                //根据需要加action
                actions = new List<CustomViewAction>()
                {
                    new CustomViewAction(Resource.Id.action_preview,Preview),
                    new CustomViewAction(Resource.Id.action_map,ShowMap),
                };
                // Preview and ShowMap are wired as the bar's custom action handlers, keyed by
                // their view ids.
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.layoutbar_map_with_quality_indicator_view, actions);
            }

            // Without GNSS there is no position report fragment, so positionReportFragment stays
            // null in that mode.
            if (param.isGnss)
            {
                InitPositionReport();
            }

            InitSurveyOperation();

            // The fragments and action bar are set up before the base initialization runs.
            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // 修改actionbar标题以当前job为准
            if (ActionBar != null)
            {
                // The title is reapplied on every resume so it reflects whichever job is active at
                // that moment.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.atom_survey_crosssection_title),
                                              PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            // Each fragment exists only if its frame layout was found (and, for the report, only
            // in GNSS mode), so each unsubscribe is guarded by a null check.
            if (positionReportFragment != null)
            {
                positionReportFragment.OnClose -= PositionReportFragment_OnClose;
            }

            if (surveyCrossSectionFragment != null)
            {
                surveyCrossSectionFragment.OnUnFreezePosition -= SurveyOperationFragment_OnUnFreezePosition;
                surveyCrossSectionFragment.OnDoAfterSavePointForPosition -= SurveyOperationFragment_OnDoAfterSavePointForPosition;
                surveyCrossSectionFragment.OnIsPosReporting -= SurveyOperationFragment_OnIsPosReporting;
            }
        }

        protected override void DestroyObjects()
        {
        }

        /// <summary>
        /// Replaces the content of flt_position_report with a new report fragment; if that layout
        /// is absent, nothing is added and the field stays null.
        /// </summary>
        private void InitPositionReport()
        {
            positionLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.flt_position_report);
            if (positionLayout != null)
            {
                positionReportFragment = new PositionReportFragment();
                // Closing the report fragment closes the whole activity.
                positionReportFragment.OnClose += PositionReportFragment_OnClose;
                // The fragment receives the activity's full extras, so it can read the same
                // NavToKey JSON.
                positionReportFragment.Arguments = Intent.Extras;
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.flt_position_report, positionReportFragment);
                transaction.Commit();
            }
        }

        private void PositionReportFragment_OnClose()
        {
            Close();
        }

        /// <summary>
        /// Creates the operation fragment, subscribes its three events and places it in
        /// flt_survey_crosssection_operation with the activity's extras as arguments.
        /// </summary>
        private void InitSurveyOperation()
        {
            operationLaout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.flt_survey_crosssection_operation);
            if (operationLaout != null)
            {
                surveyCrossSectionFragment = new SurveyCrossSectionOperationFragment();
                surveyCrossSectionFragment.OnUnFreezePosition += SurveyOperationFragment_OnUnFreezePosition;
                surveyCrossSectionFragment.OnDoAfterSavePointForPosition += SurveyOperationFragment_OnDoAfterSavePointForPosition;
                surveyCrossSectionFragment.OnIsPosReporting += SurveyOperationFragment_OnIsPosReporting;
                surveyCrossSectionFragment.Arguments = Intent.Extras;
                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.flt_survey_crosssection_operation, surveyCrossSectionFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Clears the freeze and colours the position by instrument state: black when the
        /// instrument service reports ready, red otherwise.
        /// </summary>
        private void SurveyOperationFragment_OnUnFreezePosition()
        {
            positionReportFragment.IsFreezeReport = false;
            if (PlateauService.instrumentService.IsReady)
            {
                positionReportFragment.SetPostionColor(Color.Black);
            }
            else
            {
                positionReportFragment.SetPostionColor(Color.Red);
            }
        }

        /// <summary>
        /// After a point is saved the report shows that position; when freeze is true the report is
        /// also frozen and drawn in blue, the state later undone by the unfreeze handler.
        /// </summary>
        private void SurveyOperationFragment_OnDoAfterSavePointForPosition(PointPoco position, bool freeze)
        {
            positionReportFragment.ShowPositionInfoAfterSave(position);
            if (freeze)
            {
                positionReportFragment.IsFreezeReport = true;
                positionReportFragment.SetPostionColor(Color.Blue);
            }
        }

        /// <summary>
        /// Lets the operation fragment ask whether the report fragment is currently reporting
        /// positions.
        /// </summary>
        private bool SurveyOperationFragment_OnIsPosReporting()
        {
            return positionReportFragment.IsPosReporting;
        }

        protected override void FindViews()
        {
            // The bubble-leveling frame is present in the layout but hidden on this screen.
            cameraBubbleLevelingLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.flt_bubble_leveling);
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
        }
      
        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
        }

        protected override void InitViews()
        {
        }

        #region events
        private void Preview(object sender, EventArgs e)
        {
            // The points list is limited to the active job and told which activity opened it; the
            // request code lets a result come back here.
            ViewPointsParam param = new ViewPointsParam { typeActivity = GetType(), viewPointsType = ViewPointsType.ViewOnlyActiveJob };
            AtomNavMethods.StartDataPointsActivity(this, param, AtomRequestCode.survey_preview_point_list);
        }
        
        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                MapParam param = new MapParam();
                // LastPoint is read from the position report fragment only when it exists (GNSS
                // mode); any failure is logged and the map is not opened.
                if (positionReportFragment != null)
                {
                    param.centerPoint = positionReportFragment.LastPoint;
                }
                param.operationType = MapOperationType.ViewAll;
                Intent intent = new Intent(this, typeof(MapActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                // ClearTop removes activities above an existing map instance instead of stacking
                // another one.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Logger.Logger<SurveyCrossSectionActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Saves the job through the operation fragment; it returns true on every path, so callers
        /// always continue to the base handling.
        /// </summary>
        private bool Exit()
        {
            surveyCrossSectionFragment.SaveJob();
            return true;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Home saves first and then lets the base class handle navigation, but reports the
                // item as handled either way; any exception is logged and false is returned.
                if (item.ItemId == global::Android.Resource.Id.Home)
                {
                    if (Exit())
                    {
                        base.OnOptionsItemSelected(item);
                    }
                    return true;
                }

                return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                Logger.Logger<SurveyCrossSectionActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    if (Exit())
                    {
                        base.OnKeyUp(keyCode, e);
                    }
                    return true;
                }

                // Volume-up starts a measurement on key release; the matching key-down is
                // swallowed in OnKeyDown so the system volume does not change.
                if (keyCode == Keycode.VolumeUp)
                {
                    surveyCrossSectionFragment.Measure();
                    return true;
                }

                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Logger.Logger<SurveyCrossSectionActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Consuming the press here keeps the volume key from changing the volume, leaving only
            // the key-up measurement behaviour.
            if (keyCode == Keycode.VolumeUp)
            {
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }
        #endregion
    }
}
