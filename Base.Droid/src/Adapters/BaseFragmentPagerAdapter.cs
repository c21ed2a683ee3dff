/*
 * Serves a fixed list of support-library fragments to a ViewPager by position, and the page count
 * equals the list length. The list is held by reference, so Count follows later changes to it.
 */
using Android.Support.V4.App;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class BaseFragmentPagerAdapter : FragmentPagerAdapter
    {
        private List<Android.Support.V4.App.Fragment> fragments;

        public BaseFragmentPagerAdapter(FragmentManager fm, List<Android.Support.V4.App.Fragment> fragments) : base(fm)
        {
            this.fragments = fragments;
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return fragments[position];
        }

        public override int Count
        {
            get { return fragments.Count; }
        }

        /// <summary>
        /// Only forwards to the base implementation, which decides what happens to the page's
        /// fragment.
        /// </summary>
        public override void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
        {
            base.DestroyItem(container, position, @object);
        }
    }
}
