// Stand-in of the Android host: views whose rows come from an adapter (list, grid, spinner). Item
// clicks raise ItemClick/ItemLongClick; a shown spinner's selection raises ItemSelected from the
// message queue, as Android does at its next layout (also for the first item once an adapter is set).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Rows here are made anew for every position each time they are listed, with no recycled view,
    /// whereas Android's lists make and reuse only the rows on screen; the selector and a list's
    /// SetSelection do nothing.
    /// </summary>
    public abstract class AdapterView : ViewGroup
    {
        internal const int InvalidPosition = -1;

        private IAdapter adapter;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        /// <summary>The adapter; set through the typed Adapter property of each view.</summary>
        internal IAdapter RawAdapter
        {
            get { return adapter; }
            set
            {
                if (adapter is BaseAdapter oldAdapter)
                {
                    oldAdapter.DataSetChanged -= Adapter_DataSetChanged;
                }
                adapter = value;
                if (adapter is BaseAdapter newAdapter)
                {
                    newAdapter.DataSetChanged += Adapter_DataSetChanged;
                }
                OnAdapterChanged();
            }
        }

        private void Adapter_DataSetChanged(object sender, EventArgs e)
        {
            OnDataSetChanged();
        }

        internal virtual void OnAdapterChanged()
        {
        }

        internal virtual void OnDataSetChanged()
        {
        }

        /// <summary>For each row view made by Rows, the adapter view and position it shows.</summary>
        private static readonly ConditionalWeakTable<View, Tuple<AdapterView, int>> rowPlaces = new ConditionalWeakTable<View, Tuple<AdapterView, int>>();

        /// <summary>The rows the adapter gives now, one view a row.</summary>
        internal List<View> Rows()
        {
            List<View> rows = new List<View>();
            if (adapter != null)
            {
                for (int i = 0; i < adapter.Count; i++)
                {
                    View row = adapter.GetView(i, null, this);
                    rowPlaces.AddOrUpdate(row, Tuple.Create(this, i));
                    rows.Add(row);
                }
            }
            return rows;
        }

        /// <summary>The adapter view and position of a row view made by Rows, or null.</summary>
        internal static Tuple<AdapterView, int> RowPlace(View row)
        {
            Tuple<AdapterView, int> place;
            return rowPlaces.TryGetValue(row, out place) ? place : null;
        }

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
            {
                return false;
            }
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        internal bool PerformItemLongClick(View view, int position, long id)
        {
            if (ItemLongClick == null)
            {
                return false;
            }
            ItemLongClickEventArgs args = new ItemLongClickEventArgs(true, this, view, position, id);
            ItemLongClick(this, args);
            return args.Handled;
        }

        /// <summary>Sets an adapter of the layout's android:entries list, if it gives one, with the given row layout.</summary>
        internal void SetEntries(Context context, IAttributeSet attrs, int rowLayout)
        {
            string[] entries = (attrs as XmlAttributeSet)?.Entries();
            if (entries != null)
            {
                RawAdapter = new ArrayAdapter<string>(context, rowLayout, entries);
            }
        }

        internal void RaiseItemSelected(int position)
        {
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, adapter.GetView(position, null, this), position, adapter.GetItemId(position)));
        }

        /// <summary>What the item event arguments share: the adapter view, the row view, its position and id.</summary>
        public abstract class ItemEventArgs : EventArgs
        {
            protected ItemEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; private set; }
            public View View { get; private set; }
            public int Position { get; private set; }
            public long Id { get; private set; }
        }

        public class ItemClickEventArgs : ItemEventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }

        public class ItemLongClickEventArgs : ItemEventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class ItemSelectedEventArgs : ItemEventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id)
            {
            }
        }
    }

    public enum ChoiceMode
    {
        None = 0,
        Single = 1,
        Multiple = 2
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected AbsListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ChoiceMode ChoiceMode { get; set; }

        /// <summary>
        /// Empty in this stub, so no selector is set; Android uses this drawable to highlight the
        /// pressed or selected item.
        /// </summary>
        public void SetSelector(int resID)
        {
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetEntries(context, attrs, Android.Resource.Layout.SimpleListItem1);
        }

        protected ListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IListAdapter Adapter
        {
            get { return (IListAdapter)RawAdapter; }
            set { RawAdapter = value; }
        }

        /// <summary>
        /// Empty in this stub, so nothing is selected or scrolled to; Android moves the list's
        /// selection to the position.
        /// </summary>
        public void SetSelection(int position)
        {
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected GridView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public IListAdapter Adapter
        {
            get { return (IListAdapter)RawAdapter; }
            set { RawAdapter = value; }
        }
    }

    public class Spinner : AdapterView
    {
        private int selectedPosition = InvalidPosition;
        private int reportedPosition = InvalidPosition;
        private bool checkPosted;

        public Spinner(Context context) : base(context)
        {
        }

        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetEntries(context, attrs, Android.Resource.Layout.SimpleSpinnerItem);
        }

        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ISpinnerAdapter Adapter
        {
            get { return (ISpinnerAdapter)RawAdapter; }
            set { RawAdapter = value; }
        }

        /// <summary>
        /// Kept only; no drop-down is shown in this stub, whereas Android sizes the spinner's popup
        /// list by it.
        /// </summary>
        public int DropDownWidth { get; set; }

        public int SelectedItemPosition { get { return selectedPosition; } }

        public void SetSelection(int position)
        {
            if (RawAdapter == null || position < 0 || position >= RawAdapter.Count)
            {
                return;
            }
            selectedPosition = position;
            PostSelectionCheck();
        }

        internal override object SaveState()
        {
            return selectedPosition;
        }

        internal override void RestoreState(object state)
        {
            if (state is int saved && saved != selectedPosition)
            {
                SetSelection(saved);
            }
        }

        internal override void OnAdapterChanged()
        {
            selectedPosition = RawAdapter != null && RawAdapter.Count > 0 ? 0 : InvalidPosition;
            reportedPosition = InvalidPosition;
            PostSelectionCheck();
        }

        internal override void OnDataSetChanged()
        {
            int count = RawAdapter?.Count ?? 0;
            if (count == 0)
            {
                selectedPosition = InvalidPosition;
            }
            else if (selectedPosition < 0 || selectedPosition >= count)
            {
                selectedPosition = 0;
            }
            PostSelectionCheck();
        }

        /// <summary>At the next turn of the message queue (Android's next layout pass), raises ItemSelected if the
        /// selection moved since the last report. A spinner that is not shown is not laid out: it reports when it
        /// is shown again.</summary>
        internal void PostSelectionCheck()
        {
            if (checkPosted)
            {
                return;
            }
            checkPosted = true;
            Device.Post(() =>
            {
                checkPosted = false;
                if (selectedPosition != reportedPosition && IsShown)
                {
                    reportedPosition = selectedPosition;
                    if (selectedPosition >= 0)
                    {
                        RaiseItemSelected(selectedPosition);
                    }
                }
            }, 0);
        }
    }
}
