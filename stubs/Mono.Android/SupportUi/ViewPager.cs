// Stand-in of the Android host (support library): the view pager and its page adapter. The pager asks
// the adapter for the current page and its neighbours (OffscreenPageLimit on each side), as Android
// does; a fragment adapter creates the fragments and the fragment manager attaches their views here.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        /// <summary>Raised by NotifyDataSetChanged; the pager listens to it.</summary>
        internal event EventHandler DataSetChanged;

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            throw new NotSupportedException("Required method instantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            throw new NotSupportedException("Required method destroyItem was not overridden");
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public void NotifyDataSetChanged()
        {
            DataSetChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class ViewPager : ViewGroup
    {
        private PagerAdapter adapter;
        private int currentItem;
        private int offscreenPageLimit = 1;
        private readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
        /// <summary>True until the first layout pass: pages are then made at the next turn of the message queue, as
        /// Android lays the pager out after the activity's OnCreate, so the pages see what OnCreate set.</summary>
        private bool firstLayout = true;
        private bool layoutPosted;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null)
                {
                    adapter.DataSetChanged -= Adapter_DataSetChanged;
                    foreach (KeyValuePair<int, Java.Lang.Object> item in items)
                    {
                        adapter.DestroyItem(this, item.Key, item.Value);
                    }
                    adapter.FinishUpdate(this);
                    items.Clear();
                }
                adapter = value;
                currentItem = 0;
                if (adapter != null)
                {
                    adapter.DataSetChanged += Adapter_DataSetChanged;
                    Populate();
                }
            }
        }

        public int OffscreenPageLimit
        {
            get { return offscreenPageLimit; }
            set
            {
                offscreenPageLimit = Math.Max(1, value);
                Populate();
            }
        }

        public int CurrentItem
        {
            get { return currentItem; }
        }

        /// <summary>
        /// smoothScroll is ignored and the pager jumps at once. PageScrolled fires a single time
        /// with offset 0, unlike Android, which animates and reports offsets as it goes.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0)
            {
                return;
            }
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            bool changed = item != currentItem;
            currentItem = item;
            Populate();
            if (changed)
            {
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
            PageScrolled?.Invoke(this, new PageScrolledEventArgs(item, 0));
        }

        /// <summary>The page view of the current item, the only page on screen.</summary>
        internal Android.Views.View CurrentPageView
        {
            get
            {
                Java.Lang.Object current;
                if (adapter == null || !items.TryGetValue(currentItem, out current))
                {
                    return null;
                }
                for (int i = 0; i < ChildCount; i++)
                {
                    if (adapter.IsViewFromObject(GetChildAt(i), current))
                    {
                        return GetChildAt(i);
                    }
                }
                return null;
            }
        }

        private void Adapter_DataSetChanged(object sender, EventArgs e)
        {
            // Unlike Android, GetItemPosition is not consulted and the current item is not
            // clamped. Pages already made are kept, and only the window around CurrentItem is
            // recomputed. For example, with pages 0 to 2 made and current 1, shrinking the count
            // to 1 gives first 0 and last 0, so pages 1 and 2 are destroyed and page 0 stays.
            Populate();
        }

        /// <summary>Creates the pages within OffscreenPageLimit of the current item and destroys the others.</summary>
        private void Populate()
        {
            if (adapter == null)
            {
                return;
            }
            if (firstLayout)
            {
                if (!layoutPosted)
                {
                    layoutPosted = true;
                    Android.App.Device.Post(() =>
                    {
                        firstLayout = false;
                        Populate();
                    }, 0);
                }
                return;
            }
            int count = adapter.Count;
            int first = Math.Max(0, currentItem - offscreenPageLimit);
            int last = Math.Min(count - 1, currentItem + offscreenPageLimit);
            foreach (int position in new List<int>(items.Keys))
            {
                if (position < first || position > last)
                {
                    adapter.DestroyItem(this, position, items[position]);
                    items.Remove(position);
                }
            }
            for (int position = first; position <= last; position++)
            {
                if (!items.ContainsKey(position))
                {
                    items[position] = adapter.InstantiateItem(this, position);
                }
            }
            adapter.FinishUpdate(this);
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset)
            {
                Position = position;
                PositionOffset = positionOffset;
            }

            public int Position { get; private set; }
            public float PositionOffset { get; private set; }
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; private set; }
        }
    }
}
