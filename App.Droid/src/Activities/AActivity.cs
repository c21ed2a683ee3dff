/*
 * Shows the computed-values screen. Initialize puts a title built from a resource string and the
 * active job on the action bar, adds a filter menu item, and reads a ViewPointsParam from JSON
 * passed in the launching intent. The remaining lifecycle overrides are empty.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using Trimble.Ems.Cross;
using Services.Pcl.Poco;

namespace App.Droid.Activities
{
    [Activity(Label = "AActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class AActivity : AtomBaseActivity
    {
        private ViewPointsParam param;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ActivityAtomString);
        }

        protected override void Initialize()
        {
            // The title and filter item are set only when the activity has an action bar; the
            // parameter is read either way.
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.CommonStrings_ComputedValues_ComputedValues), PlateauService.jobService.ActiveJob);
                // The filter menu item is tied to FilterPoints. setActionBarCustomView inflates
                // ActionbarFilterItem with these actions, and the views it returns are kept in
                // actionViewList.
                actions = new List<CustomViewAction>() { new CustomViewAction(Resource.Id.FilterMenu, FilterPoints) };
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.ActionbarFilterItem, actions);
            }
            // The parameter arrives as a JSON string stored under ConstValue.NavToKey in the
            // intent extras.
            param = JsonConvert.DeserializeObject<ViewPointsParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            // The base call comes last, so the action bar and param are already set when it runs.
            base.Initialize();
        }

        private void FilterPoints(object sender, EventArgs e)
        {
            
        }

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
    }
}
