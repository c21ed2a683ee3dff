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
    /// About > Licence when licensed: the licence key and its activation and expiration dates,
    /// read-only. New licence opens the licence screen to enter another key.
    /// </summary>
    [Activity(Label = "LicenseInfoActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class LicenseInfoActivity : AtomBaseActivity
    {
        private TextView license;
        private TextView activationDate;
        private TextView expirationDate;
        private Button newLicense;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.license_information);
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
            license = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.license_information_license);
            activationDate = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.license_activation_date);
            expirationDate = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.license_expiration_date);
            newLicense = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.license_information_new_license);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            try
            {
                LicenseManager licenseManager = LicenseManager.Instance();
                license.Text = licenseManager.POPN;
                activationDate.Text = licenseManager.ActivationDate.ToLocalTime().ToString("d", CultureInfo.CurrentCulture);
                expirationDate.Text = licenseManager.ExpirationDate.ToLocalTime().ToString("d", CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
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
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
        }
    }
}
