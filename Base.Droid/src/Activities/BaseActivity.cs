/*
 * Base for the app's screens: OnCreate hides the soft keyboard at start, shows the action bar's up
 * arrow and stores the locale's decimal separator for subclasses. The up arrow and a released Back
 * key both go through the virtual Close, which by default hides the keyboard and then finishes the
 * activity, so a subclass that overrides Close changes both exits at once.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Base.Droid.Methods;
using Java.Text;
using Trimble.Ems.Cross;

namespace Base.Droid.Activities
{
    [Activity(Label = "BaseActivity")]
    public abstract class BaseActivity : FragmentActivity
    {
        protected char decimalSeparator;

        protected override void OnCreate(Bundle bundle)
        {
            Window.SetSoftInputMode(SoftInput.StateHidden);

            if(ActionBar != null) 
            {
                ActionBar.SetDisplayHomeAsUpEnabled(true);
            }
            
            // Read from the current locale's number format, so it is '.' under English and ','
            // under German; subclasses use it when showing or parsing numbers.
            decimalSeparator = ((DecimalFormat)NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator;
            
            base.OnCreate(bundle);
        }
        
        public override bool OnOptionsItemSelected (IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home) 
            {
                // Close runs, but the item is still passed on to the base handler, whose result is
                // what gets returned.
                Close();
            }
            
            return base.OnOptionsItemSelected (item);
        }
        
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try 
            {
                if (keyCode == Keycode.Back) 
                {
                    // Runs on key release, and the key is consumed here so only Close handles it.
                    Close();
                    return true;
                }
                return base.OnKeyUp(keyCode, e);
            } 
            catch (System.Exception exc) 
            {
                this.Logger().Error(exc.ToString());
                // Any failure is logged and the key is reported as not handled.
                return false;
            }
        }
            
        public virtual void Close()
        {
            HideAndClose();
        }
        
        protected void HideKeyboard()
        {
            // Hiding needs a focused view's window token; with nothing focused no call is made.
            if(CurrentFocus != null)
                BaseMiscMethods.HideKeyboard(this, CurrentFocus.WindowToken);
        }
        
        protected void HideAndClose()
        {
            HideKeyboard();
            Finish();
        }

        /// <summary>
        /// Looks the view up in this screen and records it in the list, as BaseViewMethods does.
        /// </summary>
        protected T FindViewById<T>(List<View> list, Activity activity, int id) where T : View
        {
            return BaseViewMethods.FindViewById<T>(list, activity, id);
        }
    }
}
