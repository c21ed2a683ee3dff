/*
 * Shows a point filter fragment for choosing a feature source type, feature flag and solution
 * type, and returns the choice to the calling activity. The caller's PointParam arrives as JSON in
 * the launch Intent, seeds the fragment through GetFragment and is sent back as JSON under
 * NavBackKey. OK replaces it with the fragment's values; cancel or close return it unchanged with
 * a Canceled result.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using App.Droid.Fragments;
using App.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Utils;
using System;
using Trimble.Ems.Definition;
using App.Droid.Methods;
using static App.Droid.Methods.AtomActionBarMethods;
using static Base.Droid.Methods.BaseDisposeMethods;
using static Base.Droid.Methods.BasePopupMethods;
using static Base.Droid.Methods.BaseViewMethods;

namespace App.Droid.Activities
{
    [Activity(Label = "PointFiliterActivity", ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection, Icon = "@drawable/ic_action_atom")]
    public class PointFiliterActivity : AtomFragmentBaseActivity
    {
        #region fields
        private PointParam pointParam;
        private PointFilterFragment pointFilterFragment;
        #endregion

        #region class methods
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            LoadFragment(savedInstanceState, Resource.Id.view_layout, Intent);
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.act_close);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.dataType_arc),
                    PlateauService.jobService.ActiveJob);

            // Must be set before GetFragment runs, since GetFragment copies its fields into the
            // fragment.
            pointParam = JsonConvert.DeserializeObject<PointParam>(Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));
            base.Initialize();
        }


        protected override void DestroyEvents()
        {
        }

        protected override void DestroyObjects()
        {
            DisposeFragment(pointFilterFragment);
        }

        /// <summary>
        /// Seeds the new fragment with the incoming filter values and subscribes its OK and cancel
        /// events.
        /// </summary>
        protected override Android.App.Fragment GetFragment()
        {
            pointFilterFragment = new PointFilterFragment();
            pointFilterFragment.OnCancel += pointFilterFragment_OnCancel;
            pointFilterFragment.OnOk += pointFilterFragment_OnOk;
            pointFilterFragment.flag = pointParam.flag;
            pointFilterFragment.sourceType = pointParam.sourceType;
            pointFilterFragment.solutionType = pointParam.solutionType;
            return pointFilterFragment;
        }

        /// <summary>
        /// Cancelling returns the parameters as they arrived, with a Canceled result.
        /// </summary>
        private void pointFilterFragment_OnCancel()
        {
            Exit(Result.Canceled);
        }
        private void pointFilterFragment_OnOk(FeatureSourceType sourceType, FeatureFlag flag, SolutionType solutionType)
        {
            // A fresh PointParam holds only the three chosen values; other fields of the incoming
            // parameters are not carried over.
            pointParam = new PointParam();
            pointParam.flag = flag;
            pointParam.sourceType = sourceType;
            pointParam.solutionType = solutionType;
            Exit(Result.Ok);
        }

        /// <summary>
        /// Routes closing through Exit so the caller still receives a Canceled result with the
        /// parameters before the base close runs.
        /// </summary>
        public override void Close()
        {
            Exit(Result.Canceled);
            base.Close();
        }

        /// <summary>
        /// Attaches the current pointParam as JSON under NavBackKey, sets the given result code and
        /// finishes the activity.
        /// </summary>
        private void Exit(Result ret)
        {
            Intent intent = new Intent();
            intent.PutExtra(Base.Droid.Utils.ConstValue.NavBackKey, JsonConvert.SerializeObject(pointParam));
            SetResult(ret, intent);
            Finish();
        }

        protected override void FindViews()
        {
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
        #endregion
    }
}
