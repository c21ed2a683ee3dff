/*
 * Abstract activity base that sets the contact_us layout as its content view. Its view lookup and
 * field setup hooks are left empty for subclasses to override.
 */
using Android.App;
using Android.Content.PM;
using AppSPSeries.Droid;

namespace App.Droid.Activities
{
    [Activity(Label = "ImportManageActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public abstract class ContactUsBaseActivity : AppBaseActivity
    {
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.contact_us);
        }

        protected override void FindViews()
        {
        }
		
        protected override void InitFields()
        {
        }
    }
}
