/*
 * Fills each row of an Android list with a pair of points shown side by side in two tables, each
 * with its name and its coordinates. GetView inflates the row layout once and caches its
 * twenty-two child views in a ViewHolder stored in the row's Tag, then rewrites them for the pair
 * at that position whenever a row is reused. The first table (the pt0 views) shows the tuple's
 * second point, Item2, and the second table (the pt1 views) shows Item1. For each point the
 * coordinate type picks one of three sets of value rows: north, east and elevation for Datum,
 * latitude, longitude and height for Geographic, and X, Y and Z for Cartesian. The other two sets
 * are hidden. Rows alternate between two background drawables by position.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Android.Content;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Services.Pcl.Poco;
using Trimble.Ems.Definition;
using Object = Java.Lang.Object;

namespace App.Droid.Adapters
{
    /// <summary>
    /// List view point pair list adapter.
    /// </summary>
    public class ListViewPointPairListAdapter : BaseAdapter<Tuple<PointPoco, PointPoco>>
    {
        // Private declaration.
        private Context context;
        /// <summary>
        /// Each entry pairs two points that are shown in one row. The list is held by reference, so
        /// the caller's later changes show once the list redraws.
        /// </summary>
        private List<Tuple<PointPoco, PointPoco>> datas;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:App.Droid.Adapters.ListViewPointPairListAdapter"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="datas">Datas.</param>
        public ListViewPointPairListAdapter(Context context, List<Tuple<PointPoco, PointPoco>> datas)
        {
            // Stores the context that is later used to get the layout inflater.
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
                // Reads the live list size, so an empty list gives zero rows.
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
            // A null convertView means no recycled row is available, so the layout is inflated and
            // every child view is looked up once here.
            if (convertView == null)
            {
                // Passing the parent with attachToRoot false applies the parent's layout
                // parameters without attaching the row, which the list view does itself.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.list_view_compare_benchmark_row, parent, false);
                viewHolder = new ViewHolder();
                // The pt0 views belong to the first table and are filled from Item2 further down.
                viewHolder.pt0Table = convertView.FindViewById<TableLayout>(Resource.Id.pt0Table);
                viewHolder.pt0Name = convertView.FindViewById<TextView>(Resource.Id.pt0Name);
                viewHolder.pt0north = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt0N);
                viewHolder.pt0east = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt0E);
                viewHolder.pt0elev = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt0Elev);
                viewHolder.pt0lat = convertView.FindViewById<Base.Droid.CustomViews.AngleTextView>(Resource.Id.pt0Lat);
                viewHolder.pt0lon = convertView.FindViewById<Base.Droid.CustomViews.AngleTextView>(Resource.Id.pt0Lon);
                viewHolder.pt0height = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt0Height);
                viewHolder.pt0X = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt0X);
                viewHolder.pt0Y = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt0Y);
                viewHolder.pt0Z = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt0Z);
                // The pt1 views belong to the second table and are filled from Item1 further down.
                viewHolder.pt1Table = convertView.FindViewById<TableLayout>(Resource.Id.pt1Table);
                viewHolder.pt1Name = convertView.FindViewById<TextView>(Resource.Id.pt1Name);
                viewHolder.pt1north = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt1N);
                viewHolder.pt1east = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt1E);
                viewHolder.pt1elev = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt1Elev);
                viewHolder.pt1lat = convertView.FindViewById<Base.Droid.CustomViews.AngleTextView>(Resource.Id.pt1Lat);
                viewHolder.pt1lon = convertView.FindViewById<Base.Droid.CustomViews.AngleTextView>(Resource.Id.pt1Lon);
                viewHolder.pt1height = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt1Height);
                viewHolder.pt1X = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt1X);
                viewHolder.pt1Y = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt1Y);
                viewHolder.pt1Z = convertView.FindViewById<Base.Droid.CustomViews.DistanceTextView>(Resource.Id.pt1Z);
                // Storing the holder in Tag lets a recycled row skip all of these lookups.
                convertView.Tag = viewHolder;
            }
            else
            {
                // A recycled row already carries the holder that was set when it was inflated.
                viewHolder = convertView.Tag as ViewHolder;
            }
            // The first table's name comes from Item2, the tuple's second point.
            viewHolder.pt0Name.Text = datas[position].Item2.Name;
            // The second table's name comes from Item1, so the two names appear in the reverse of
            // tuple order.
            viewHolder.pt1Name.Text = datas[position].Item1.Name;

            // Each branch fills only its three value views and sets the visibility of all nine
            // rows, so a recycled row that last showed a different coordinate type has its old
            // rows hidden. Visibility is set on each value's parent so that the label goes with
            // its value.
            if (datas[position].Item2.CoordinateType == CoordinateType.Datum)
            {
                viewHolder.pt0north.DistanceText = (datas[position].Item2.North).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt0east.DistanceText = (datas[position].Item2.East).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt0elev.DistanceText = (datas[position].Item2.Elevation).ToString(CultureInfo.InvariantCulture);
                ((View)viewHolder.pt0north.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt0east.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt0elev.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt0lat.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0lon.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0height.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0X.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0Y.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0Z.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].Item2.CoordinateType == CoordinateType.Geographic)
            {
                // Latitude and longitude are sent to the angle views as invariant-culture text of
                // the raw numbers, and height is sent to a distance view.
                viewHolder.pt0lat.AngleText = (datas[position].Item2.Latitude).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt0lon.AngleText = (datas[position].Item2.Longitude).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt0height.DistanceText = (datas[position].Item2.Height).ToString(CultureInfo.InvariantCulture);
                ((View)viewHolder.pt0north.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0east.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0elev.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0lat.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt0lon.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt0height.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt0X.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0Y.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0Z.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].Item2.CoordinateType == CoordinateType.Cartesian)
            {
                // Cartesian X, Y and Z are sent to distance views as invariant-culture text, and
                // only these three rows stay visible.
                viewHolder.pt0X.DistanceText = (datas[position].Item2.X).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt0Y.DistanceText = (datas[position].Item2.Y).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt0Z.DistanceText = (datas[position].Item2.Z).ToString(CultureInfo.InvariantCulture);
                ((View)viewHolder.pt0north.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0east.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0elev.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0lat.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0lon.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0height.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt0X.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt0Y.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt0Z.Parent).Visibility = ViewStates.Visible;
            }

            // The second table follows the same three-way choice for Item1, each branch filling
            // three values and setting all nine row visibilities.
            if (datas[position].Item1.CoordinateType == CoordinateType.Datum)
            {
                viewHolder.pt1north.DistanceText = (datas[position].Item1.North).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt1east.DistanceText = (datas[position].Item1.East).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt1elev.DistanceText = (datas[position].Item1.Elevation).ToString(CultureInfo.InvariantCulture);
                ((View)viewHolder.pt1north.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt1east.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt1elev.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt1lat.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1lon.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1height.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1X.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1Y.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1Z.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].Item1.CoordinateType == CoordinateType.Geographic)
            {
                // Geographic values for Item1 fill the second table's angle and height views, and
                // its other six rows are hidden.
                viewHolder.pt1lat.AngleText = (datas[position].Item1.Latitude).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt1lon.AngleText = (datas[position].Item1.Longitude).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt1height.DistanceText = (datas[position].Item1.Height).ToString(CultureInfo.InvariantCulture);
                ((View)viewHolder.pt1north.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1east.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1elev.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1lat.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt1lon.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt1height.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt1X.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1Y.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1Z.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].Item1.CoordinateType == CoordinateType.Cartesian)
            {
                // Cartesian values for Item1 fill the second table's X, Y and Z views, and its
                // other six rows are hidden.
                viewHolder.pt1X.DistanceText = (datas[position].Item1.X).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt1Y.DistanceText = (datas[position].Item1.Y).ToString(CultureInfo.InvariantCulture);
                viewHolder.pt1Z.DistanceText = (datas[position].Item1.Z).ToString(CultureInfo.InvariantCulture);
                ((View)viewHolder.pt1north.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1east.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1elev.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1lat.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1lon.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1height.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.pt1X.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt1Y.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.pt1Z.Parent).Visibility = ViewStates.Visible;
            }

            // Even positions (0, 2, 4, …) get the first background and odd positions (1, 3, …) get
            // the second, and both tables of a row always share the same background.
            if (position % 2 == 0)
            {
                viewHolder.pt0Table.SetBackgroundResource(Resource.Drawable.product_list_item_bg);
                viewHolder.pt1Table.SetBackgroundResource(Resource.Drawable.product_list_item_bg);
            }
            else
            {
                viewHolder.pt0Table.SetBackgroundResource(Resource.Drawable.product_list_item_bg1);
                viewHolder.pt1Table.SetBackgroundResource(Resource.Drawable.product_list_item_bg1);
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
        /// Gets the <see cref="T:App.Droid.Adapters.ListViewPointPairListAdapter"/> with the specified position.
        /// </summary>
        /// <param name="position">Position.</param>
        public override Tuple<PointPoco, PointPoco> this[int position]
        {
            get
            {
                // Gives typed access to the pair at a position and throws for an index outside the
                // list.
                return datas[position];
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds only Java objects.
        /// </summary>
        class ViewHolder : Object
        {
            /// <summary>
            /// Views of the first table, which shows Item2.
            /// </summary>
            public TableLayout pt0Table;
            public TextView pt0Name;
            public Base.Droid.CustomViews.DistanceTextView pt0north;
            public Base.Droid.CustomViews.DistanceTextView pt0east;
            public Base.Droid.CustomViews.DistanceTextView pt0elev;
            public Base.Droid.CustomViews.AngleTextView pt0lat;
            public Base.Droid.CustomViews.AngleTextView pt0lon;
            public Base.Droid.CustomViews.DistanceTextView pt0height;
            public Base.Droid.CustomViews.DistanceTextView pt0X;
            public Base.Droid.CustomViews.DistanceTextView pt0Y;
            public Base.Droid.CustomViews.DistanceTextView pt0Z;
            /// <summary>
            /// Views of the second table, which shows Item1.
            /// </summary>
            public TableLayout pt1Table;
            public TextView pt1Name;
            public Base.Droid.CustomViews.DistanceTextView pt1north;
            public Base.Droid.CustomViews.DistanceTextView pt1east;
            public Base.Droid.CustomViews.DistanceTextView pt1elev;
            public Base.Droid.CustomViews.AngleTextView pt1lat;
            public Base.Droid.CustomViews.AngleTextView pt1lon;
            public Base.Droid.CustomViews.DistanceTextView pt1height;
            public Base.Droid.CustomViews.DistanceTextView pt1X;
            public Base.Droid.CustomViews.DistanceTextView pt1Y;
            public Base.Droid.CustomViews.DistanceTextView pt1Z;
        }
    }
}
