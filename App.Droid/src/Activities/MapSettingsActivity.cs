/*
 * Edits the stored map auto-scroll setting. The checkbox starts from stored settings, and OK saves
 * any change and returns Ok to the activity type named in the NavToKey parameter. The map screen
 * then rereads the stored value itself, because the result carries no data.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using App.Droid.Methods;
using App.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    [Activity(Label = "MapSettingsActivity"
          , Icon = "@drawable/ic_action_atom"
          , ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
          , ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
          | Android.Content.PM.ConfigChanges.ScreenSize
          | Android.Content.PM.ConfigChanges.KeyboardHidden
          | Android.Content.PM.ConfigChanges.Locale
          | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class MapSettingsActivity : AtomBaseActivity
    {
        private CheckBox autoScroll;
        private Button ok;

        /// <summary>
        /// Navigation parameter from the caller; only typeActivity is used, as the target of the
        /// result intent.
        /// </summary>
        ActivityNavParam param;
        /// <summary>
        /// Stored settings read in InitConfig; null when nothing has been saved yet.
        /// </summary>
        MapSettingsPoco mapSettingsPoco;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.Atom_Map_Settings);
        }

        protected override void Initialize()
        {
            param = JsonConvert.DeserializeObject<ActivityNavParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            base.Initialize();
        }

        protected override void OnResume()
        {
            // The title is set after base.OnResume, so it is applied last.
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.map_settings), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (ok != null)
            {
                ok.Click -= ok_Click;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            try
            {
                // Both views are looked up before InitConfig and InitViews use them.
                autoScroll = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.map_settings_autoscroll);
                ok = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.map_settings_ok);
            }
            catch (Exception ex)
            {
                Log.Logger<MapSettingsActivity>(this).Error(ex.ToString());
            }
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            // With no stored settings the box keeps its layout default, and OK then saves new settings.
            mapSettingsPoco = PlateauService.utilService.GetMapSettings();
            if (mapSettingsPoco != null)
            {
                autoScroll.Checked = mapSettingsPoco.AutoScroll;
            }
        }

        protected override void InitViews()
        {
            // The OK handler is detached again in DestroyEvents.
            ok.Click += ok_Click;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            try
            {
                // Settings are written when none are stored yet or the box differs from them.
                // Ok is returned in every case, so the map always reapplies the stored value.
                if (mapSettingsPoco == null
                    || autoScroll.Checked != mapSettingsPoco.AutoScroll)
                {
                    if (mapSettingsPoco == null)
                    {
                        mapSettingsPoco = new MapSettingsPoco();
                    }
                    mapSettingsPoco.AutoScroll = autoScroll.Checked;
                    PlateauService.utilService.SetMapSettings(mapSettingsPoco);
                }
                // The result intent targets the caller's activity type and carries no extras.
                Intent intent = new Intent(this, param.typeActivity);
                SetResult(Result.Ok, intent);
                Close();
            }
            catch (Exception ex)
            {
                Log.Logger<MapSettingsActivity>(this).Error(ex.ToString());
            }
        }
    }
}
