/*
 * Builds the GNSS receiver settings screen as a portrait activity holding a swipeable pager of
 * tabs for connection, rover, base, status and properties. Initialize sets the action bar title
 * from the active job, then builds the pager, then calls the base initialization. The base tab is
 * left out when the current instrument series is Mobile or the instrument type is InternalNtrip.
 * SetNewDevice passes a device list on to the connection tab.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using App.Droid.Fragments;
using App.Droid.Methods;
using Base.Droid.Methods;
using Java.Util;
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content.PM;
using Base.Droid.CustomViews;
using Services.Pcl.Poco;
using App.Droid.Utils;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Android.OS;
using Android.Locations;
using Trimble.Ssi.Interfaces.Gnss.Portable.GeodeticTypes;
using Trimble.Ssi.Interfaces.Gnss.Portable;
using Android.App.Admin;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Bsi.SpectraPrecisionReceiver;
using Base.Droid.Adapters;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Activities
{
    /// <summary>
    /// The listed configuration changes are declared handled, so a keyboard, orientation or screen
    /// size change does not recreate the activity.
    /// </summary>
    [Activity(Label = "ReceiverActivity", Icon = "@drawable/ic_action_atom", ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class ReceiverActivity : AtomBaseActivity
    {

        SlideViewPager viewPager;
        InstrumentConnectFragment connectFragment;
        /// <summary>
        /// The rover and base fields are typed as the common fragment base class, so baseFragment
        /// can later be set to null.
        /// </summary>
        AtomV4BaseFragment roverFragment;
        AtomV4BaseFragment baseFragment;
        ReceiverStatusFragment statusFragment;
        InstrumentPropertyFragment propertyFragment;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.instrument);
        }

        protected override void Initialize()
        {
            if (this.ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(this.ActionBar, Resources.GetString(Resource.String.main_menu_gnss_receiver_setting), PlateauService.jobService.ActiveJob ?? null);
            }
            // The pager and fragment fields are already set by the time base.Initialize runs.
            this.InitSlideViewPager();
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
            // This uses the base class's viewList field, not the local viewList declared further
            // down in this method.
            this.viewPager = BaseViewMethods.FindViewById<SlideViewPager>(this.viewList, this, Resource.Id.instrument_viewpager);

            connectFragment = new InstrumentConnectFragment();
            roverFragment = new ReceiverRoverFragment();
            baseFragment = new ReceiverBaseFragment();
            statusFragment = new ReceiverStatusFragment();
            propertyFragment = new InstrumentPropertyFragment();

            //base 模式下该设备是子phone，不显示base页
            if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Mobile || PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.InternalNtrip)
            {
                // A null fragment is skipped below, so neither its title nor its fragment is added
                // to the pager.
                baseFragment = null;
            }

            // Titles and fragments are kept in step, so title i labels fragment i. With the base
            // tab dropped there are four tabs: connect, rover, status and property.
            var viewList = new List<string>();
            var fragList = new List<Android.Support.V4.App.Fragment>();
            // Of the five fragments, only baseFragment can be null at this point.
            if (connectFragment != null)
            {
                viewList.Add(Resources.GetString(Resource.String.instrument_connect));
                fragList.Add(connectFragment);
            }
            if (roverFragment != null)
            {
                viewList.Add(Resources.GetString(Resource.String.instrument_rover));
                fragList.Add(roverFragment);
            }
            if (baseFragment != null)
            {
                viewList.Add(Resources.GetString(Resource.String.instrument_base));
                fragList.Add(baseFragment);
            }
            if (statusFragment != null)
            {
                viewList.Add(Resources.GetString(Resource.String.instrument_status));
                fragList.Add(statusFragment);
            }

            if (propertyFragment != null)
            {
                viewList.Add(Resources.GetString(Resource.String.instrument_property));
                fragList.Add(propertyFragment);
            }

            // The pager gets the screen width in pixels and the title color along with the
            // parallel title and fragment lists.
            this.viewPager.Initialize(viewList, this.SupportFragmentManager, fragList, Resources.DisplayMetrics.WidthPixels, BaseMethods.GetViewPagerTitleColor());

        }

        /// <summary>
        /// Needs InitSlideViewPager to have run first; before that connectFragment is null and this
        /// call throws a NullReferenceException.
        /// </summary>
        public void SetNewDevice(List<DevicePoco> pocos)
        {
            connectFragment.SetNewDevice(pocos);
        }


        /// <summary>
        /// Does nothing beyond the base handling; no request codes are checked here.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }


        #region 以下为iiBaseActivity所需方法
        /// <summary>
        /// Left empty; this activity does its setup in Initialize and InitSlideViewPager.
        /// </summary>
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
