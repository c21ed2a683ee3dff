/*
 * Releases the managed wrappers of Android views, adapters and fragments through small
 * null-checked helpers, so callers can dispose fields without checking them first. The list helper
 * sends each entry through the single-view helper, and the two fragment overloads cover the
 * platform and support fragment types.
 */
using System.Collections.Generic;

using Android.App;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

namespace Base.Droid.Methods
{
    public static class BaseDisposeMethods
    {
        /// <summary>
        /// Each helper ignores null and disposes the managed peer of the native object.
        /// </summary>
        public static void DisposeView(this View view)
        {
            if (view != null)
            {
                view.Dispose();
            }
        }

        /// <summary>
        /// A null list does nothing, and null entries inside the list are skipped by DisposeView,
        /// so a list with gaps is fine.
        /// </summary>
        public static void DisposeViews(List<View> views)
        {
            if (views != null)
            {
                foreach (View view in views)
                {
                    DisposeView(view);
                }
            }
        }

        public static void DisposeAdapter(this BaseAdapter adapter)
        {
            if (adapter != null)
            {
                adapter.Dispose();
            }
        }

        /// <summary>
        /// With two overloads, a bare null literal is ambiguous and does not compile, so a typed
        /// variable or cast is needed.
        /// </summary>
        public static void DisposeFragment(Android.App.Fragment fragment)
        {
            if (fragment != null)
            {
                fragment.Dispose();
            }
        }

        public static void DisposeFragment(Android.Support.V4.App.Fragment fragment)
        {
            if (fragment != null)
            {
                fragment.Dispose();
            }
        }
    }
}
