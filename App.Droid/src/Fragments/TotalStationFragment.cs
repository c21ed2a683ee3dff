/*
 * Builds the total station setup screen as two sliding tabs: connection and device properties. It
 * uses the same layout and view pager id as the receiver screen. The tabs are built from
 * Initialize. SetNewDevice passes found devices on to the connection page, so it must be called
 * only after Initialize.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using System;
using System.Collections.Generic;
using Services.Pcl.Poco;

namespace App.Droid.Fragments
{
    public class TotalStationFragment : AtomBaseFragment
    {
        private SlideViewPager viewPager;
        private InstrumentConnectFragment connectFragment;
        private InstrumentPropertyFragment propertyFragment;
        private FragmentActivity fragmentActivity;
        public Int32 viewPagerWidth;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        protected override void DestroyEvents()
        {
        }

        protected override void DestroyObjects()
        {
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.fragment_setting_instrument_type, container, false);
        }

        [Obsolete]
        public override void OnAttach(Android.App.Activity activity)
        {
            // The activity must be a support FragmentActivity, because its SupportFragmentManager
            // hosts the two pages.
            fragmentActivity = (FragmentActivity)activity;
            base.OnAttach(activity);
        }

        protected override void Initialize()
        {
            InitSlideViewPager();            
        }

        private void InitSlideViewPager()
        {
            viewPager = BaseViewMethods.FindViewById<SlideViewPager>(viewList, view, Resource.Id.instrument_type_slideviewpager);
            connectFragment = new InstrumentConnectFragment();
            propertyFragment = new InstrumentPropertyFragment();

            // Titles and pages are added in pairs, giving index 0 for connection and index 1 for
            // properties.
            var titles = new List<String>();
            var fragments = new List<Android.Support.V4.App.Fragment>();

            // Both pages were created just above, so both tabs are always present.
            if (connectFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.fragment_setting_instrument_connect_mothodtitle));
                fragments.Add(connectFragment);
            }

            if (propertyFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.title_device_setting));
                fragments.Add(propertyFragment);
            }

            viewPager.Initialize(titles, fragmentActivity.SupportFragmentManager, fragments, viewPagerWidth, BaseMethods.GetViewPagerTitleColor());
        }

        /// <summary>
        /// Fails if called before Initialize has created connectFragment.
        /// </summary>
        public void SetNewDevice(List<DevicePoco> pocos)
        {
            connectFragment.SetNewDevice(pocos);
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
