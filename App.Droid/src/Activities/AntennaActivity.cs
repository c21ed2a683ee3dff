/*
 * Hosts a single antenna-selection fragment in a landscape screen and closes itself when that
 * fragment raises its close event. OnCreate hands the fragment container and the launching Intent
 * to LoadFragment, and the fragment instance comes from GetFragment, which also wires the close
 * handler. The action bar title is refreshed with the active job on every resume.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Utils;
using System;
using Trimble.Ems.Cross;
using Newtonsoft.Json;
using App.Droid.Methods;
using static App.Droid.Methods.AtomActionBarMethods;
using static App.Droid.Methods.AtomNavMethods;
using static Base.Droid.Methods.BaseViewMethods;
using static Base.Droid.Methods.BasePopupMethods;

namespace App.Droid.Activities
{
    [Activity(Label = "AntennaActivity", ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection, Icon = "@drawable/ic_action_atom")]
    public class AntennaActivity : AtomFragmentBaseActivity
    {
        private Fragments.AntennaFragment antennaFragment;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            LoadFragment(bundle, Resource.Id.view_layout, Intent);
        }

        #region methods
        /// <summary>
        /// Builds a new fragment on each call and subscribes its OnClose event, so the activity is
        /// closed whenever the fragment signals it is finished.
        /// </summary>
        protected override Android.App.Fragment GetFragment()
        {
            antennaFragment = new Fragments.AntennaFragment();
            antennaFragment.OnClose += AntennaFragment_OnClose;
            return antennaFragment;
        }
        #endregion

        #region implements
        /// <summary>
        /// The id passed by the fragment is ignored; any close event ends the activity.
        /// </summary>
        private void AntennaFragment_OnClose(int id)
        {
            Close();
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.act_close);
        }

        /// <summary>
        /// The title is set here rather than once at creation so it reflects the active job each
        /// time the screen returns to the foreground.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.button_selectAntenna_Text),
                    PlateauService.jobService.ActiveJob);
        }

        /// <summary>
        /// No events or objects of its own need releasing; the fragment's handler is subscribed in
        /// GetFragment.
        /// </summary>
        protected override void DestroyEvents()
        {
        }

        protected override void DestroyObjects()
        {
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
