// Stand-in of the Android host (support library): the pager adapter whose pages are fragments. Each page's
// fragment is added to the fragment manager with the pager as its container, and detached when the pager
// lets the page go (its view is destroyed, the fragment kept), then attached again, as Android's FragmentPagerAdapter does.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        private readonly FragmentManager manager;
        private readonly List<FragmentManagerCore.Operation> pending = new List<FragmentManagerCore.Operation>();

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            manager = fm;
        }

        protected FragmentPagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract Fragment GetItem(int position);

        public virtual long GetItemId(int position)
        {
            return position;
        }

        private static string Tag(int containerId, long itemId)
        {
            return "android:switcher:" + containerId + ":" + itemId;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            string tag = Tag(container.Id, GetItemId(position));
            Fragment fragment = manager.FindFragmentByTag(tag);
            FragmentManagerCore.OperationKind kind = fragment == null ? FragmentManagerCore.OperationKind.Add : FragmentManagerCore.OperationKind.Attach;
            if (fragment == null)
            {
                fragment = GetItem(position);
            }
            // Unlike Android's adapter, the fragment's menu visibility and user-visible hint are
            // not set to false here.
            pending.Add(new FragmentManagerCore.Operation { Kind = kind, ContainerId = container.Id, Fragment = fragment, Tag = tag });
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            DestroyItem((Android.Views.View)container, position, @object);
        }

        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
        {
            pending.Add(new FragmentManagerCore.Operation { Kind = FragmentManagerCore.OperationKind.Detach, Fragment = (Fragment)@object });
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
        {
            return ((Fragment)@object).View == view;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (pending.Count == 0)
            {
                return;
            }
            List<FragmentManagerCore.Operation> operations = new List<FragmentManagerCore.Operation>(pending);
            pending.Clear();
            manager.Core.Execute(operations, false);
        }
    }
}
