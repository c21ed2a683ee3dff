/*
 * Abstract disposable base for instrument panels. It keeps a battery ImageView and swaps its
 * drawable to match a reported power status. CreateBatteryImage must run first to find the icon
 * inside the given layout. SetPowerStatus then posts the image change to the activity's UI thread.
 * DisposeBattery passes the view to BaseDisposeMethods.DisposeView. isDisposed is protected so
 * subclasses can stop further updates. Dispose and ClearEvent are empty virtual hooks for
 * subclasses.
 */
using Android.App;
using Android.Content.Res;
using Android.Widget;
using App.Droid.Utils;
using AppSPSeries.Droid;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Utils
{
    public abstract class InstrumentPanelBase : System.IDisposable
    {
        protected bool isDisposed = false;
        private ImageView battery;
		
        protected void DisposeBattery()
        {
            BaseDisposeMethods.DisposeView(battery);
        }

        protected void CreateBatteryImage(LinearLayout layoutBattery, ScreenLayout screenLayout, Activity activity)
        {
            // FindViewById returns null if layoutBattery has no battery_icon view, and later image
            // updates then fail inside the logged catch.
            battery = layoutBattery.FindViewById<ImageView>(Resource.Id.battery_icon);
        }

        protected void SetPowerStatus(Activity activity, PowerStatus powerStatus)
        {
            // Skips posting work for a disposed panel. A null activity also posts nothing because
            // of the null-conditional call.
            if (isDisposed)
                return;
            activity?.RunOnUiThread(() =>
           {
               try
               {
                   if (powerStatus.PowerSource == PowerSourceType.PS_BATTERY)
                   {
                       if (powerStatus.State == BatteryState.NA.ToString())
                       {
                           battery.SetImageResource(Resource.Drawable.ic_action_status_battery_0);
                       }
                       // Percent bands: below 5 is empty, 5 to 24 is 25, 25 to 49 is 50, 50 to 89
                       // is 75, and 90 or above is 100. For example, 60 shows the 75 icon.
                       if (powerStatus.PowerPercent < 5)
                       {
                           battery.SetImageResource(Resource.Drawable.ic_action_status_battery_0);
                       }
                       else if (powerStatus.PowerPercent >= 5 && powerStatus.PowerPercent < 25)
                       {
                           battery.SetImageResource(Resource.Drawable.ic_action_status_battery_25);
                       }
                       else if (powerStatus.PowerPercent >= 25 && powerStatus.PowerPercent < 50)
                       {
                           battery.SetImageResource(Resource.Drawable.ic_action_status_battery_50);
                       }
                       else if (powerStatus.PowerPercent >= 50 && powerStatus.PowerPercent < 90)
                       {
                           battery.SetImageResource(Resource.Drawable.ic_action_status_battery_75);
                       }
                       else if (powerStatus.PowerPercent >= 90)
                       {
                           battery.SetImageResource(Resource.Drawable.ic_action_status_battery_100);
                       }
                   }
                   else if (powerStatus.PowerSource == PowerSourceType.PS_EXTERNAL)
                   {
                       battery.SetImageResource(Resource.Drawable.ic_action_power);
                   }
                   else
                   {
                       battery.SetImageResource(Resource.Drawable.ic_action_status_battery_unknown);
                   }
               }
               catch (System.Exception ex)
               {
                   Trimble.Ems.Cross.Log.Logger<Activity>(activity).Error(ex.ToString());
               }
           });
        }

        public virtual void Dispose()
        {
        }

        public virtual void ClearEvent()
        {
        }
    }
}
