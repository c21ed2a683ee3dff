/*
 * Fills each row of an Android list with one cross section: a 1-based row number, an optional
 * check box, the width and the slope as a percentage. GetView inflates the row layout only when no
 * recycled row is given, caches its views in a ViewHolder stored in Tag, and rewrites them for the
 * item at that position on every call. The public isCheckVisible flag is read on each call, so a
 * change shows on the rows drawn after it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.CustomViews;
using Java.Lang;
using Services.Pcl.Roads;
using Object = Java.Lang.Object;

namespace App.Droid.Adapters
{
    /// <summary>
    /// List view road define transverse adapter.
    /// </summary>
    internal class ListViewRoadDefineTransverseAdapter : BaseAdapter<AlignmentCrossSection>
    {
        // Private declaration.
        private Context context;

        /// <summary>
        /// The is check visible.
        /// </summary>
        public bool isCheckVisible;
        /// <summary>
        /// Held by reference, so the caller's later edits are counted and drawn once the list
        /// redraws.
        /// </summary>
        private List<AlignmentCrossSection> datas;

        /// <summary>
        /// Initializes a new instance of the <see cref="Adapters.ListViewRoadDefineTransverseAdapter"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="datas">Datas.</param>
        public ListViewRoadDefineTransverseAdapter(Context context, List<AlignmentCrossSection> datas)
        {
            // Stores the context that is later used for the layout inflater.
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public override int Count
        {
            get
            {
                return datas.Count;
            }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <returns>The view.</returns>
        /// <param name="position">Position.</param>
        /// <param name="convertView">Convert view.</param>
        /// <param name="parent">Parent.</param>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;
            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.list_view_road_define_transverse_row, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.ptIndex = convertView.FindViewById<TextView>(Resource.Id.ptIndex);
                viewHolder.ptCheck = convertView.FindViewById<CheckBox>(Resource.Id.ptCheck);
                // A non-clickable check box does not handle taps itself, so a tap on it goes to
                // the row.
                viewHolder.ptCheck.Clickable = false;
                if (isCheckVisible)
                {
                    viewHolder.ptCheck.Visibility = ViewStates.Visible;
                }
                else
                {
                    viewHolder.ptCheck.Visibility = ViewStates.Gone;
                }
                viewHolder.transverseWidth = convertView.FindViewById<DistanceTextView>(Resource.Id.transverseWidth);
                viewHolder.transverseSlope = convertView.FindViewById<TextView>(Resource.Id.transverseSlope);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            viewHolder.ptIndex.Text = (position + 1).ToString(CultureInfo.InvariantCulture);
            // Visibility is applied again here because a recycled row may have been built while
            // the flag had the other value.
            if (isCheckVisible)
            {
                viewHolder.ptCheck.Visibility = ViewStates.Visible;
            }
            else
            {
                viewHolder.ptCheck.Visibility = ViewStates.Gone;
            }
            // The width goes to a distance view as invariant-culture text of the raw number.
            viewHolder.transverseWidth.DistanceText = (datas[position].width).ToString(CultureInfo.InvariantCulture);
            // The slope is scaled by 100 and followed by "%", so 0.025 shows "2.5%". This ToString
            // uses the current culture, so a comma-decimal locale shows "2,5%".
            viewHolder.transverseSlope.Text = (datas[position].slope * 100).ToString() + "%";

            return convertView;
        }

        /// <summary>
        /// Gets the item identifier.
        /// </summary>
        /// <returns>The item identifier.</returns>
        /// <param name="position">Position.</param>
        public override long GetItemId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Gets the item
        /// </summary>
        /// <returns>The item</returns>
        /// <param name="position">Position.</param>
        public override Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Gets the <see cref="T:App.Droid.Adapters.ListViewRoadDefineTransverseAdapter"/> with the specified position.
        /// </summary>
        /// <param name="position">Position.</param>
        public override AlignmentCrossSection this[int position]
        {
            get
            {
                // Gives typed access to the cross section at a position and throws for an index
                // outside the list.
                return datas[position];
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds only Java objects.
        /// </summary>
        class ViewHolder : Object
        {
            public TextView ptIndex;
            public CheckBox ptCheck;
            public DistanceTextView transverseWidth;
            public TextView transverseSlope;
        }
    }
}
