/*
 * Base for screens that show an instrument panel in the action bar. The panel lives in one field,
 * is disposed when the activity is destroyed, and can have its events detached through
 * ClearInstrumentEvent without being disposed.
 */
namespace App.Droid.Activities
{
    using Android.App;
    using App.Droid.Utils;
    using Base.Droid.Activities;

    [Activity(Label = "AtomBaseActivity")]
    public abstract class AtomBaseActivity : AppBaseActivity
    {
        private InstrumentPanelBase instrumentPanel;

        /// <summary>
        /// The instrument panel is built in the action bar's menu; a menu made again replaces the
        /// panel of the one before.
        /// </summary>
        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            if (instrumentPanel != null)
            {
                instrumentPanel.Dispose();
            }
            // The panel is chosen by the current instrument type and receives Finish as a
            // callback. It also gets the locale's decimal separator, so its numbers follow the
            // user's language.
            instrumentPanel = App.Droid.Methods.AtomActionBarMethods.GetInstrumentPanel(PlateauService.utilService.GetInstrumentType(), MenuInflater, menu, this, Finish, ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void OnDestroy()
        {
            if (instrumentPanel != null)
            {
                instrumentPanel.Dispose();
            }
            base.OnDestroy();
        }

        public void ClearInstrumentEvent()
        {
            if (instrumentPanel != null)
            {
                instrumentPanel.ClearEvent();
            }
        }
    }
}
