/*
 * Gives the contact page its action bar title for the active job on each resume, and builds an
 * instrument panel for the current instrument type when Android creates the options menu. That
 * panel is kept in a field until DestroyObjects disposes it. The other lifecycle overrides either
 * call the base class or do nothing.
 */
using Android.App;
using Android.Content.PM;
using App.Droid.Methods;
using App.Droid.Utils;
using System;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using Services.Pcl.Utils;

namespace App.Droid.Activities
{
    /// <summary>
    /// Contact page; content and views come from ContactUsBaseActivity, and this class only sets
    /// the title and builds and disposes the instrument panel.
    /// </summary>
    [Activity(Label = "ImportManageActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ContactUsActivity : ContactUsBaseActivity
    {
        #region Vars

        /// <summary>
        /// Stays null until OnCreateOptionsMenu runs, so DestroyObjects disposes it only when it is
        /// set.
        /// </summary>
        private InstrumentPanelBase instrumentPanel;

        #endregion

        #region Overrides

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.contact_us), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {

        }

        // The instrument panel is built in the action bar's menu, as Android makes the menu.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The decimal separator comes from the current locale's number format, read through a
            // cast to DecimalFormat. Finish is handed to the panel as a callback.
            instrumentPanel = AtomActionBarMethods.GetInstrumentPanel(PlateauService.utilService.GetInstrumentType(), MenuInflater, menu, this, Finish, ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void DestroyObjects()
        {
            if (null != instrumentPanel)
            {
                instrumentPanel.Dispose();
            }
        }

        protected override void FindViews()
        {
            base.FindViews();
        }

        protected override void InitFields()
        {
            base.InitFields();
        }

        /// <summary>
        /// Empty, so the base class's InitConfig is not called here.
        /// </summary>
        protected override void InitConfig()
        {

        }

        protected override void InitViews()
        {
 
        }

        #endregion
    }
}
