/*
 * Builds the receiver setup screen as sliding tabs whose set depends on the current instrument
 * series. Pages are added in a fixed order: connection, rover, base, status and device properties.
 * Any page whose field is null is skipped. The tabs are built from Initialize rather than
 * FindViews. SetNewDevice passes found devices on to the connection page, so it needs Initialize
 * to have run first.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using System;
using System.Collections.Generic;
using Services.Pcl.Poco;
using App.Droid.Utils;
using Services.Pcl.Utils;

namespace App.Droid.Fragments
{
    public class ReceiverFragment : AtomBaseFragment
    {
        private SlideViewPager viewPager;
        private InstrumentConnectFragment connectFragment;
        /// <summary>
        /// Both are held as the base type, so the series switch can choose or leave out each one.
        /// baseFragment stays null for Sputnik.
        /// </summary>
        private AtomV4BaseFragment roverFragment;
        private AtomV4BaseFragment baseFragment;
        private ReceiverStatusFragment statusFragment;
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
            // hosts the pages.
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
            statusFragment = new ReceiverStatusFragment();
            propertyFragment = new InstrumentPropertyFragment();

            // A series not listed here leaves rover and base unset, which gives only the
            // connection, status and property tabs. Sputnik gives four tabs: connection, rover,
            // status and property.
            switch (PlateauService.instrumentService.CurrentInstrumentSerie)
            {
                case InstrumentSeries.UnifiedPositioning:
                    roverFragment = new ReceiverRoverFragment();
                    baseFragment = new ReceiverBaseFragment();
                    break;
                case InstrumentSeries.Sputnik:
                    roverFragment = new ReceiverRoverFragment();
                    baseFragment = null;
                    break;
                case InstrumentSeries.Sps:
                case InstrumentSeries.SP:
                    roverFragment = new ReceiverRoverFragment();
                    baseFragment = new ReceiverBaseFragment();
                    break;
                case InstrumentSeries.InternalUnifiedPositioning:
                    // baseFragment is not assigned here, so on a new instance it is still null and
                    // the base tab is skipped.
                    roverFragment = new ReceiverRoverFragment();
                    break;
            }

            // Titles and fragments are appended in pairs, so title i always labels page i.
            var titles = new List<String>();
            var fragments = new List<Android.Support.V4.App.Fragment>();

            // The connection, status and property pages were just created, so these three checks
            // always pass.
            if (connectFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.fragment_setting_instrument_connect_mothodtitle));
                fragments.Add(connectFragment);
            }

            if (roverFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.gnss_collect_rover));
                fragments.Add(roverFragment);
            }

            if (baseFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.gnss_collect_base));
                fragments.Add(baseFragment);
            }

            if (statusFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.gnss_status));
                fragments.Add(statusFragment);
            }

            if (propertyFragment != null)
            {
                titles.Add(Resources.GetString(Resource.String.title_device_setting));
                fragments.Add(propertyFragment);
            }


            viewPager.Initialize(titles, fragmentActivity.SupportFragmentManager, fragments, viewPagerWidth, BaseMethods.GetViewPagerTitleColor());
        }

        /// <summary>
        /// Needs InitSlideViewPager to have created connectFragment first.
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
