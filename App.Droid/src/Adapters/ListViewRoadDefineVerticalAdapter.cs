/*
 * Fills each row of an Android list with one vertical alignment element: a 1-based row number, an
 * optional check box, its type, station and elevation, plus a curve radius shown only for curves.
 * GetView inflates the row layout only when no recycled row is given, caches its views in a
 * ViewHolder kept in Tag, and on every call rewrites the texts and the radius row's visibility
 * from the element at that position. The public isCheckVisible flag is read on each call, so
 * changing it affects the rows drawn next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using Base.Droid.CustomViews;
using Java.Lang;
using Services.Pcl.Roads;
using Object = Java.Lang.Object;

namespace App.Droid.Adapters
{
    /// <summary>
    /// List view road define vertical adapter.
    /// </summary>
    internal class ListViewRoadDefineVerticalAdapter : BaseAdapter<AlignmentVertical>
    {
        // Private declaration.
        private Context context;

        /// <summary>
        /// The is check visible.
        /// </summary>
        public bool isCheckVisible;
        /// <summary>
        /// Held by reference, so the caller's later changes show once the list redraws.
        /// </summary>
        private List<AlignmentVertical> datas;

        /// <summary>
        /// Initializes a new instance of the <see cref="Adapters.ListViewRoadDefineVerticalAdapter"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="datas">Datas.</param>
        public ListViewRoadDefineVerticalAdapter(Context context, List<AlignmentVertical> datas)
        {
            // Stores the context that is later used for the inflater, string resources and type
            // names.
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
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.list_view_road_define_vertical_row, parent, false);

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
                viewHolder.type = convertView.FindViewById<TextView>(Resource.Id.type);
                viewHolder.station = convertView.FindViewById<StationTextView>(Resource.Id.station);
                viewHolder.elevation = convertView.FindViewById<DistanceTextView>(Resource.Id.elevation);
                viewHolder.curveRadius = convertView.FindViewById<DistanceTextView>(Resource.Id.curveRadius);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            // The row number is the position plus one, so the first element shows "1".
            viewHolder.ptIndex.Text = (position + 1).ToString(CultureInfo.InvariantCulture);
            if (isCheckVisible)
            {
                viewHolder.ptCheck.Visibility = ViewStates.Visible;
            }
            else
            {
                viewHolder.ptCheck.Visibility = ViewStates.Gone;
            }
            // The type's display name comes from the shared helper and is read from the current
            // resources.
            viewHolder.type.Text = AtomTypeParseMethods.GetAlignmentVerticalElementTypeString(context.Resources, datas[position].type);
            viewHolder.station.DistanceText = (datas[position].station).ToString(CultureInfo.InvariantCulture);
            viewHolder.elevation.DistanceText = (datas[position].elevation).ToString(CultureInfo.InvariantCulture);
            // Only a curve has a radius. For any other type the radius row is hidden and its text
            // is not updated, so it may still hold the value of a curve that this recycled row
            // showed earlier.
            if (datas[position].type == AlignmentVerticalElementType.Curve)
            {
                // The radius is set before its row is made visible, so a reused row never shows a
                // stale value.
                viewHolder.curveRadius.DistanceText = (datas[position].curveRadius).ToString(CultureInfo.InvariantCulture);
                ((View)viewHolder.curveRadius.Parent).Visibility = ViewStates.Visible;
            }
            else
            {
                ((View)viewHolder.curveRadius.Parent).Visibility = ViewStates.Gone;
            }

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
        /// Gets the <see cref="T:App.Droid.Adapters.ListViewRoadDefineVerticalAdapter"/> with the specified position.
        /// </summary>
        /// <param name="position">Position.</param>
        public override AlignmentVertical this[int position]
        {
            get
            {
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
            public TextView type;
            public StationTextView station;
            public DistanceTextView elevation;
            public DistanceTextView curveRadius;
        }
    }
}
