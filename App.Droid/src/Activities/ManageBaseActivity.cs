/*
 * Abstract base for management screens. It fixes portrait orientation, handles the listed
 * configuration changes itself, and overrides InitFields with an empty body.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Utils;
using AppSPSeries.Droid;
using AppBase.Droid;
using Android.Text;
using Android.Views.InputMethods;
using Android.Views;
using App.Droid.Methods;
using Android.Content;

namespace App.Droid.Activities
{
    [Activity(Label = "ManageActivity", ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection,
    Icon = "@drawable/ic_action_atom")]
    public abstract class ManageBaseActivity : AppBaseActivity
    {
        protected override void InitFields()
        {
        }
    }
}
