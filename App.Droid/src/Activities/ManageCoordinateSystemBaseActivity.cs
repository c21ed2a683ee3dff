/*
 * Abstract base for coordinate-system management screens. It offers one helper that hides the
 * encryption view it is given and one encryption handler with an empty body.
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
    [Activity(Label = "ManageCoordinateSystemBaseActivity" ,ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection,
    Icon = "@drawable/ic_action_atom")]
    public abstract class ManageCoordinateSystemBaseActivity : AppBaseActivity
    {
        /// <summary>
        /// 禁用加密
        /// </summary>
        protected void SetEncryptionVisibility(View view)
        {
            // Gone, unlike Invisible, also removes the view from layout, so the surrounding fields
            // close the gap it leaves.
            view.Visibility = ViewStates.Gone;
        }

        protected void EncryptionHandler(CheckBox encryptionCheck)
        {
        }
    }
}
