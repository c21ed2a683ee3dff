/*
 * Shows IDataListRow rows whose own Control views are the list items and whose Status holds the
 * selection. Initialize must run before SetRows: it builds the adapter over the rows list and
 * hooks ItemClick. SetRows replaces the rows in place, refreshes each so its view matches its
 * Status, and notifies the adapter. A click changes Status, refreshes the rows it touched and
 * raises ItemSelectValueChanged. SelectedDataCount and SelectedDataList are computed from the rows
 * on each read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Base.Droid.FormEntity
{
    /// <summary>
    /// A list whose rows carry their own views and a selection state. Tapping a row selects it;
    /// radio button rows allow one selection, other rows toggle.
    /// </summary>
    public class DataListView : ListView, IEnumerable<IDataListRow>
    {
        private Resources resources;
        /// <summary>
        /// Shared with the adapter by reference, which is why SetRows clears and refills this list
        /// instead of replacing it.
        /// </summary>
        private List<IDataListRow> rows = new List<IDataListRow>();
        private DataListAdapter adapter;

        public event EventHandler ItemSelectValueChanged;

        /// <summary>
        /// Constructor the runtime uses when it wraps an existing Java object.
        /// </summary>
        protected DataListView(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public DataListView(Context context) : this(context, null)
        {
        }

        public DataListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void Initialize(Resources resources)
        {
            this.resources = resources;
            adapter = new DataListAdapter(rows);
            Adapter = adapter;
            // Hooked once here, so Initialize should be called only once per view.
            ItemClick += DataListView_ItemClick;
        }

        public void SetRows(List<IDataListRow> dataRows)
        {
            rows.Clear();
            rows.AddRange(dataRows);
            foreach (IDataListRow row in rows)
            {
                // Brings each check box or radio button in line with the Status it arrived with.
                row.Refresh();
            }
            adapter.NotifyDataSetChanged();
        }

        public int SelectedDataCount
        {
            get { return rows.Count(x => x.Status == DataListItemStatus.Selected); }
        }

        public List<IDataListRow> SelectedDataList
        {
            get { return rows.Where(x => x.Status == DataListItemStatus.Selected).ToList(); }
        }

        public IEnumerator<IDataListRow> GetEnumerator()
        {
            return rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void DataListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Positions match rows directly, since the adapter's Count and items come from the
            // same list.
            IDataListRow clickedRow = rows[e.Position];
            // Radio button rows give one selection: the clicked row becomes Selected and all
            // others Normal, so clicking an already selected row keeps it selected.
            if (clickedRow.Control is RadioButton)
            {
                foreach (IDataListRow row in rows)
                {
                    row.Status = row == clickedRow ? DataListItemStatus.Selected : DataListItemStatus.Normal;
                    row.Refresh();
                }
            }
            else
            {
                // Other rows toggle, e.g. a Selected row becomes Normal, and a second click makes
                // it Selected again.
                clickedRow.Status = clickedRow.Status == DataListItemStatus.Selected ? DataListItemStatus.Normal : DataListItemStatus.Selected;
                clickedRow.Refresh();
            }
            // Raised after every click, including one that leaves the selection unchanged.
            ItemSelectValueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Each row shows its own Control, so no layout is inflated.
        /// </summary>
        private class DataListAdapter : BaseAdapter<IDataListRow>
        {
            private List<IDataListRow> rows;

            public DataListAdapter(List<IDataListRow> rows)
            {
                this.rows = rows;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // convertView is ignored; each row's own view is returned every time, so rows are
                // never recycled.
                return rows[position].Control;
            }

            public override int Count
            {
                get { return rows.Count; }
            }

            public override long GetItemId(int position)
            {
                // The id is the position, so ids change when rows are replaced.
                return position;
            }

            public override IDataListRow this[int position]
            {
                get { return rows[position]; }
            }
        }
    }
}
