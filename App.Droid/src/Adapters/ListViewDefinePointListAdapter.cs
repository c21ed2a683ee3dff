/*
 * Binds a list of PointCheck items to list-view rows. Each row shows a point's name, code, type
 * and control-point text, an optional check box and one coordinate group. GetView inflates a row
 * only when no recycled view is offered and caches its child views in a ViewHolder kept in the
 * row's Tag. On every call it rewrites all text, check state and visibility from the item at that
 * position. The adapter keeps the caller's list by reference and reads the public isCheckVisible
 * flag at bind time, so changes to either show only once the list view rebinds its rows.
 */
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.CustomViews;

namespace App.Droid.Adapters
{
    /// <summary>
    /// Adapter for defined points; per row it shows only the coordinate group that matches the
    /// point's CoordinateType.
    /// </summary>
    public class ListViewDefinePointListAdapter : BaseAdapter<PointCheck>
    {
        private Context context;
        /// <summary>
        /// This is the same List instance the caller passed, not a copy, so adding or removing
        /// items elsewhere changes Count and the positions GetView reads.
        /// </summary>
        private List<PointCheck> datas;
        /// <summary>
        /// Set this before the list is shown or call NotifyDataSetChanged after changing it;
        /// GetView reads it on every bind.
        /// </summary>
        public bool isCheckVisible = false;

        /// <summary>
        /// The context is used later to get the layout inflater and the Resources handed to the
        /// type and control-point helpers.
        /// </summary>
        public ListViewDefinePointListAdapter(Context context, List<PointCheck> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// Subclasses Java.Lang.Object because View.Tag stores only Java objects. There is one
        /// holder per inflated row, so the FindViewById lookups run once per row rather than on
        /// every bind.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ptName;
            public CheckBox ptCheck;
            public TextView ptCode;
            public TextView ptType;
            public TextView ctrlPt;
            public DistanceTextView north;
            public DistanceTextView east;
            public DistanceTextView elev;
            public AngleTextView lat;
            public AngleTextView lon;
            public DistanceTextView height;
            public DistanceTextView x;
            public DistanceTextView y;
            public DistanceTextView z;

        }

        /// <summary>
        /// Recycled views keep the visibility of their previous row, so the check box and all
        /// coordinate groups are reset on every bind, not only at inflation.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            if (convertView == null)
            {
                // attachToRoot is false, so the parent's layout parameters apply to the row but
                // the list view itself decides when to add it.
                convertView = ((LayoutInflater)context.GetSystemService(
                    Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_point_item, parent, false);
                holder = new ViewHolder();
                holder.ptName = convertView.FindViewById<TextView>(Resource.Id.dp_List_item_point_name);
                holder.ptCheck = convertView.FindViewById<CheckBox>(Resource.Id.dp_list_item_check);
                // The box is not clickable, so a tap cannot flip it by itself; what it shows comes
                // only from IsChecked on each bind.
                holder.ptCheck.Clickable = false;
                // Also applied below on every bind; this copy only covers the first bind of a
                // freshly inflated row.
                if (isCheckVisible)
                {
                    holder.ptCheck.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.ptCheck.Visibility = ViewStates.Gone;
                }
                holder.ptCode = convertView.FindViewById<TextView>(Resource.Id.dp_List_item_code);
                holder.ptType = convertView.FindViewById<TextView>(Resource.Id.dp_List_item_type);
                holder.ctrlPt = convertView.FindViewById<TextView>(Resource.Id.dp_list_item_ctrl_pt);
                holder.north = convertView.FindViewById<DistanceTextView>(Resource.Id.dp_List_item_north);
                holder.east = convertView.FindViewById<DistanceTextView>(Resource.Id.dp_List_item_east);
                holder.elev = convertView.FindViewById<DistanceTextView>(Resource.Id.dp_List_item_elev);
                holder.lat = convertView.FindViewById<AngleTextView>(Resource.Id.dp_List_item_lat);
                holder.lon = convertView.FindViewById<AngleTextView>(Resource.Id.dp_List_item_lon);
                holder.height = convertView.FindViewById<DistanceTextView>(Resource.Id.dp_List_item_height);
                holder.x = convertView.FindViewById<DistanceTextView>(Resource.Id.dp_List_item_x);
                holder.y = convertView.FindViewById<DistanceTextView>(Resource.Id.dp_List_item_y);
                holder.z = convertView.FindViewById<DistanceTextView>(Resource.Id.dp_List_item_z);
                convertView.Tag = holder;
            }
            else
            {
                // A recycled row carries the holder stored at inflation, since this adapter
                // inflates only the one layout.
                holder = convertView.Tag as ViewHolder;
            }

            // Every field below is written on each bind, so no text from a previously bound point
            // stays in a recycled row.
            holder.ptName.Text = datas[position].point.Name;
            // Repeated here because a recycled row may have been bound while the flag had another
            // value.
            if (isCheckVisible)
            {
                holder.ptCheck.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.ptCheck.Visibility = ViewStates.Gone;
            }
            // Checked is set even while the box is Gone, so if isCheckVisible later becomes true,
            // the next bind shows the current state.
            holder.ptCheck.Checked = datas[position].IsChecked;
            holder.ptCode.Text = datas[position].point.Code;
            holder.ptType.Text = Methods.AtomTypeParseMethods.GetPointType(datas[position].point, context.Resources);
            holder.ctrlPt.Text = Methods.AtomValidateMethods.IsCtrlPoint(datas[position].point, context.Resources);
            // The invariant culture keeps the decimal point fixed, e.g. 1234.5 becomes "1234.5"
            // under any device locale. All nine values are written even though only one group of
            // three stays visible.
            holder.north.DistanceText = datas[position].point.North.ToString(CultureInfo.InvariantCulture);
            holder.east.DistanceText = datas[position].point.East.ToString(CultureInfo.InvariantCulture);
            holder.elev.DistanceText = datas[position].point.Elevation.ToString(CultureInfo.InvariantCulture);
            // Latitude and longitude go to AngleTextView as invariant strings, so a comma-decimal
            // locale cannot produce unparseable text.
            holder.lat.AngleText = datas[position].point.Latitude.ToString(CultureInfo.InvariantCulture);
            holder.lon.AngleText = datas[position].point.Longitude.ToString(CultureInfo.InvariantCulture);
            holder.height.DistanceText = datas[position].point.Height.ToString(CultureInfo.InvariantCulture);
            holder.x.DistanceText = datas[position].point.X.ToString(CultureInfo.InvariantCulture);
            holder.y.DistanceText = datas[position].point.Y.ToString(CultureInfo.InvariantCulture);
            holder.z.DistanceText = datas[position].point.Z.ToString(CultureInfo.InvariantCulture);


            // A Grid point shows north, east and elevation; Local shows the latitude, longitude
            // and height group; Global shows X, Y and Z.
            if (datas[position].point.CoordinateType == Trimble.Ems.Definition.CoordinateType.Local)
            {
                ((View)holder.lat.Parent).Visibility = ViewStates.Visible;
                ((View)holder.lon.Parent).Visibility = ViewStates.Visible;
                ((View)holder.height.Parent).Visibility = ViewStates.Visible;
                ((View)holder.north.Parent).Visibility = ViewStates.Gone;
                ((View)holder.east.Parent).Visibility = ViewStates.Gone;
                ((View)holder.elev.Parent).Visibility = ViewStates.Gone;
                ((View)holder.x.Parent).Visibility = ViewStates.Gone;
                ((View)holder.y.Parent).Visibility = ViewStates.Gone;
                ((View)holder.z.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].point.CoordinateType == Trimble.Ems.Definition.CoordinateType.Grid)
            {
                ((View)holder.lat.Parent).Visibility = ViewStates.Gone;
                ((View)holder.lon.Parent).Visibility = ViewStates.Gone;
                ((View)holder.height.Parent).Visibility = ViewStates.Gone;
                ((View)holder.north.Parent).Visibility = ViewStates.Visible;
                ((View)holder.east.Parent).Visibility = ViewStates.Visible;
                ((View)holder.elev.Parent).Visibility = ViewStates.Visible;
                ((View)holder.x.Parent).Visibility = ViewStates.Gone;
                ((View)holder.y.Parent).Visibility = ViewStates.Gone;
                ((View)holder.z.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].point.CoordinateType == Trimble.Ems.Definition.CoordinateType.Global)
            {
                ((View)holder.lat.Parent).Visibility = ViewStates.Gone;
                ((View)holder.lon.Parent).Visibility = ViewStates.Gone;
                ((View)holder.height.Parent).Visibility = ViewStates.Gone;
                ((View)holder.north.Parent).Visibility = ViewStates.Gone;
                ((View)holder.east.Parent).Visibility = ViewStates.Gone;
                ((View)holder.elev.Parent).Visibility = ViewStates.Gone;
                ((View)holder.x.Parent).Visibility = ViewStates.Visible;
                ((View)holder.y.Parent).Visibility = ViewStates.Visible;
                ((View)holder.z.Parent).Visibility = ViewStates.Visible;
            }

            // Visibility is toggled on each coordinate view's parent, cast to View, which hides or
            // shows that whole container with anything else inside it. A CoordinateType other than
            // Local, Grid or Global changes no visibility here, so the row keeps the groups from
            // whatever it showed on its previous bind.
            return convertView;
        }

        public override int Count
        {
            get
            {
                // GetView and the indexer index the same list, so valid positions run from 0 to
                // Count - 1. With an empty list no rows are requested.
                return datas.Count;
            }
        }

        /// <summary>
        /// Row id is always 0; use positions to identify items.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        //Mandatory Methods
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        //Mandatory Methods
        public override PointCheck this[int position]
        {
            // Typed access returns the live list element, so a change to its IsChecked made
            // through this reference shows on the next bind.
            get
            {
                return datas[position];
            }
        }
    }
}
