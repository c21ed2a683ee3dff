/*
 * Hosts a swipeable pager with two fragments for the total station, a connect page and a property
 * page, each titled from the string resources. Initialize sets the action-bar title and builds the
 * pager before the base initialization runs, and SetNewDevice forwards a device list to the
 * connect page. The remaining lifecycle overrides do no work.
 */
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using System;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Views;
using Base.Droid.Utils;
using Services.Pcl.Poco;
using Trimble.Ems.Definition;
using Trimble.Ems.Cross;
using Trimble.Ssi.Core.Definition;
using Base.Droid.CustomViews;
using App.Droid.Fragments;
using Base.Droid.Methods;
using App.Droid.Utils;
using App.Droid.Adapters;
using App.Droid.Methods;
using Android.Content;

namespace App.Droid.Activities
{
    [Activity(Label = "ReceiverActivity",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.LayoutDirection | ConfigChanges.ScreenSize,
        Icon = "@drawable/ic_action_atom")]
    public class TotalStationActivity : AtomBaseActivity
    {
        private SlideViewPager viewPager;
        private InstrumentConnectFragment connectFragment;
        private InstrumentPropertyFragment propertyFragment;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.TotalStation);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
            {
                ActionBar.SetTitle(Resources.GetString(Resource.String.service_total_station), PlateauService.jobService.ActiveJob);
            }

            InitSlideViewPager();

            base.Initialize();
        }

        protected override void DestroyEvents()
        {

        }

        protected override void DestroyObjects()
        {

        }

        private void InitSlideViewPager()
        {            
            // The pager is looked up here rather than in FindViews, which stays empty, so it is
            // ready as soon as Initialize builds the pages.
            viewPager = viewList.FindViewById<SlideViewPager>(this, Resource.Id.pager);

            connectFragment = new InstrumentConnectFragment();
            propertyFragment = new InstrumentPropertyFragment();

            // titles and view are parallel lists: the title at each index labels the fragment at
            // the same index, so entries must be added to both together.
            List<string> titles = new List<string>();
            List<Android.Support.V4.App.Fragment> view = new List<Android.Support.V4.App.Fragment>();

            if (connectFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.connect));
                view.Add(connectFragment);
            }
            if (propertyFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.line_5));
                view.Add(propertyFragment);
            }

            // The screen width in pixels and a title color are passed along with the support
            // fragment manager that hosts the pages.
            viewPager.Initialize(titles, SupportFragmentManager, view, Resources.DisplayMetrics.WidthPixels, BaseMethods.GetViewPagerTitleColor());
        }

        /// <summary>
        /// Requires InitSlideViewPager to have run; before that connectFragment is null and this
        /// call throws a NullReferenceException.
        /// </summary>
        public void SetNewDevice(List<DevicePoco> pocos)
        {
            connectFragment.SetNewDevice(pocos);
        }

        /// <summary>
        /// Only hands the result to the base class; this screen handles no request codes itself.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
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
    }
}
