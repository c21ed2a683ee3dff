/*
 * Base for screens that host one fragment in a container view. LoadFragment places the fragment
 * supplied by GetFragment, which subclasses override, and Close removes that fragment before
 * closing. Only one fragment is tracked, the last one loaded or found.
 */
namespace App.Droid.Activities
{
    using Android.App;
    using Android.Content;
    using Android.OS;

    [Activity(Label = "AtomFragmentBaseActivity")]
    public abstract class AtomFragmentBaseActivity : AtomBaseActivity
    {
        private Fragment fragment;

        protected void LoadFragment(Bundle bundle, int resId, Intent intent, bool addBackStack = false)
        {

            if (FindViewById(resId) != null)
            {
                // A saved bundle means the activity is being restored and the FragmentManager has
                // already re-added the fragment. It is only looked up here, so no second copy is
                // added.
                if (bundle != null)
                {
                    fragment = FragmentManager.FindFragmentById(resId);
                    return;
                }

                fragment = GetFragment();
                // The fragment receives the activity's intent extras as its arguments.
                fragment.Arguments = intent.Extras;
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(resId, fragment);
                if (addBackStack)
                {
                    transaction.AddToBackStack(null);
                }
                transaction.Commit();
            }
        }

        protected virtual Fragment GetFragment()
        {
            return null;
        }

        protected void RemoveFragment()
        {
            FragmentTransaction transaction = FragmentManager.BeginTransaction();
            transaction.Remove(fragment);
            transaction.Commit();
        }

        public override void Close()
        {
            RemoveFragment();
            base.Close();
        }
    }
}
