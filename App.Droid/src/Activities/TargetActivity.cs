/*
 * Hosts a TargetFragment inside the FragmentHolder layout and closes itself when the fragment
 * raises OnClose. The base fragment activity loads the fragment into fragmentHolder during
 * OnCreate, passing the launching intent; each lifecycle hook other than SetContentView and
 * OnResume is left empty.
 */
using Android.App;
using Android.Content.PM;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;

namespace App.Droid.Activities
{
    [Activity(Label = ActivityLabel.TargetActivity,
        Icon = AtomConst.AtomIcon,
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class TargetActivity : AtomFragmentBaseActivity
    {
        #region field
        private Fragments.TargetFragment targetFragment;
        #endregion

        #region Event

        #region LifeCircle
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // The saved bundle and the launching intent are passed to the base loader together
            // with the holder id.
            LoadFragment(bundle, Resource.Id.fragmentHolder, Intent, false);
        }
    
        protected override Android.App.Fragment GetFragment()
        {
            // A new fragment is built and subscribed to on each call; the field keeps the latest
            // one.
            targetFragment = new Fragments.TargetFragment();
            targetFragment.OnClose += TargetFragment_OnClose;
            return targetFragment;
        }

        private void TargetFragment_OnClose(int id)
        {
            // The id raised by the fragment is ignored; any OnClose closes the activity.
            Close();
        }
    
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.FragmentHolder);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                // The title is set on every resume and shows the active job alongside the target
                // mode label.
                ActionBar.SetTitle(Resources.GetString(Resource.String.TargetMode),PlateauService.jobService.ActiveJob);
            }
        }
        
        protected override void DestroyEvents()
        {
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
        }

        protected override void InitFields()
        {
        }
        protected override void InitConfig()
        {
        }

        protected override void InitViews()
        {
        }

        #endregion

        #endregion
    }
}
