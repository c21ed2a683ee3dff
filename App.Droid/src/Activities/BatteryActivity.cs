/*
 * Shows battery status for an instrument's internal and external power sources. InitConfig shows
 * the service's last known PowerStatus at once, then subscribes to OnPowerStatusChanged for
 * updates. DestroyEvents removes that subscription. Each status updates only the text fields for
 * its own source.
 */
using System;
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content.PM;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    [Activity(Label = "BatteryActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class BatteryActivity : AtomBaseActivity
    {
        #region Controls

        /// <summary>
        /// Text fields for the internal charge, the internal charging state and the external
        /// charge.
        /// </summary>
        private TextView internalBatteryPower, internalBatteryCharging, externalBatteryPower;

        #endregion

        #region Overrides

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.act_battery);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.info_header_menu_battery), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            PlateauService.instrumentService.OnPowerStatusChanged -= instrumentService_OnPowerStatusChanged;
        }

        protected override void DestroyObjects()
        {
            //nothing
        }

        protected override void FindViews()
        {
            internalBatteryPower = viewList.FindViewById<TextView>(this, Resource.Id.textView4);
            // The charging row's parent container is hidden right after lookup, so the charging
            // text is set but never shown.
            internalBatteryCharging = viewList.FindViewById<TextView>(this, Resource.Id.textView6);
            ((View)internalBatteryCharging.Parent).Visibility = ViewStates.Gone;
            externalBatteryPower = viewList.FindViewById<TextView>(this, Resource.Id.textView8);
        }

        protected override void InitFields()
        {
            //nothing
        }

        protected override void InitConfig()
        {
            try
            {
                // Shows the cached status first so the screen is filled before any change event
                // arrives.
                SetPowerStatus(PlateauService.instrumentService.LastPowerStatus);
                PlateauService.instrumentService.OnPowerStatusChanged += instrumentService_OnPowerStatusChanged;
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            //nothing
        }

        private void instrumentService_OnPowerStatusChanged(PowerStatus powerStatus)
        {
            // Ignores events that arrive after the activity has been disposed, since its views can
            // no longer be used.
            if (this.isDisposed == true)
                return;

            SetPowerStatus(powerStatus);
        }

        /// <summary>
        /// PowerStatus.State is a string compared with BatteryState names through ToString, and
        /// PowerSource picks which fields are written. A state matching no branch leaves the
        /// earlier text unchanged.
        /// </summary>
        private void SetPowerStatus(PowerStatus powerStatus)
        {
            try
            {
                // Posts the work to the UI thread, so the TextViews are only touched there
                // whichever thread raised the event.
                RunOnUiThread(delegate
                {
                    try
                    {
                        if (powerStatus.PowerSource == PowerSourceType.Internal)
                        {
                            if (powerStatus.State == BatteryState.NotDetected.ToString())
                            {
                                internalBatteryPower.Text = Resources.GetString(Resource.String.not_detected);
                            }
                            else if (powerStatus.State == BatteryState.Abnormal.ToString() || powerStatus.State == BatteryState.Empty.ToString() || powerStatus.State == BatteryState.Normal.ToString())
                            {
                                // For the internal source, Abnormal, Empty and Normal all show the
                                // reported percentage, for example 80 gives "80%".
                                internalBatteryPower.Text = powerStatus.PowerPercent + "%";
                            }
                            internalBatteryCharging.Text = powerStatus.IsCharging ? Resources.GetString(Resource.String.charging) : Resources.GetString(Resource.String.not_charging);
                        }
                        else if (powerStatus.PowerSource == PowerSourceType.External)
                        {
                            if (powerStatus.State == BatteryState.NotDetected.ToString())
                            {
                                externalBatteryPower.Text = Resources.GetString(Resource.String.not_detected);
                            }
                            else if (powerStatus.State == BatteryState.Abnormal.ToString())
                            {
                                // The external source shows a fixed figure per state instead of a
                                // reported percentage: Abnormal 5%, Empty 30%, Normal 100%.
                                externalBatteryPower.Text = 5 + "%";
                            }
                            else if (powerStatus.State == BatteryState.Empty.ToString())
                            {
                                externalBatteryPower.Text = 30 + "%";
                            }
                            else if (powerStatus.State == BatteryState.Normal.ToString())
                            {
                                externalBatteryPower.Text = 100 + "%";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Logger().Error(ex.ToString());
                    }
                });
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        #endregion
    }
}
