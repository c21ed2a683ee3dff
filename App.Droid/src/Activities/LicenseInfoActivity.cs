/*
 * Shows the current licence from LicenseManager: the key, read-only, and the period from
 * activation to expiry in local time. The one button opens the licence entry screen.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Widget;
using App.Droid.License;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    /// <summary>
    /// About > Licence when licensed: the licence key, read-only, and the licence period, on the
    /// licence screen's layout. The activation button opens the licence screen to enter another
    /// key.
    /// </summary>
    [Activity(Label = "LicenseInfoActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class LicenseInfoActivity : AtomBaseActivity
    {
        private EditText licenseKey;
        private Button newLicense;
        private TextView licensePeriod;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.License);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.txt_update_license), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (newLicense != null)
            {
                newLicense.Click -= newLicense_Click;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            licenseKey = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.license_simpleLogin_licenseKey);
            newLicense = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.license_simpleLogin_button);
            licensePeriod = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.license_help_button);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            try
            {
                LicenseManager licenseManager = LicenseManager.Instance();
                // The key field is filled from POPN and then disabled, so it cannot be edited.
                licenseKey.Text = licenseManager.POPN;
                licenseKey.Enabled = false;
                // Both dates are converted to local time and formatted with the current culture's
                // short date pattern "d", then joined with " - ".
                licensePeriod.Text = licenseManager.ActivationDate.ToLocalTime().ToString("d", CultureInfo.CurrentCulture)
                    + " - " + licenseManager.ExpirationDate.ToLocalTime().ToString("d", CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                // On a failure the error is only logged, and the fields keep whatever the layout
                // gives them.
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            newLicense.Click += newLicense_Click;
        }

        private void newLicense_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(LicenseActivity));
            // ClearTop with SingleTop means that if the licence screen is already in the task, the
            // activities above it are closed and that instance receives the intent instead of a
            // new one being created.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
        }
    }
}
