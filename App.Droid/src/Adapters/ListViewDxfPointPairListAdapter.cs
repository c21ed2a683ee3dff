/*
 * Renders pairs of points. Each row holds two tables that show the name, north, east and elevation
 * of the first and second point of a Tuple. GetView builds the row and its ViewHolder once per
 * inflated view. On every call it copies both points' values into the cached fields and picks a
 * background by row position, which gives the list alternating white and gray bands. The adapter
 * reads straight from the list handed to its constructor, so Count and the indexer reflect
 * whatever that list holds when the view asks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.CustomViews;
using Services.Pcl.Poco;

namespace App.Droid.Adapters
{
    public class ListViewDxfPointPairListAdapter : BaseAdapter<Tuple<PointPoco, PointPoco>>
    {
        private Context context;
        private List<Tuple<PointPoco, PointPoco>> datas;

        public ListViewDxfPointPairListAdapter(Context context, List<Tuple<PointPoco,PointPoco>> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// Keeps both tables as well as their text fields, because GetView restyles the tables'
        /// backgrounds on each call.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TableLayout pt0Table;
            public TextView pt0Name;
            public DistanceTextView pt0north;
            public DistanceTextView pt0east;
            public DistanceTextView pt0elev;
            public TableLayout pt1Table;
            public TextView pt1Name;
            public DistanceTextView pt1north;
            public DistanceTextView pt1east;
            public DistanceTextView pt1elev;

        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(
                    Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_dxfpoint_pair_item, parent, false);
                holder = new ViewHolder();
                // The fields for Item1 use the ids containing 0 and those for Item2 use the ids
                // containing 1; the second table's id is spelled with a lower-case t.
                holder.pt0Table = convertView.FindViewById<TableLayout>(Resource.Id.dxfPair_0_Table);
                holder.pt0Name = convertView.FindViewById<TextView>(Resource.Id.dxfPair_0_pointName);
                holder.pt0north = convertView.FindViewById<DistanceTextView>(Resource.Id.dxfPair_0_North);
                holder.pt0east = convertView.FindViewById<DistanceTextView>(Resource.Id.dxfPair_0_East);
                holder.pt0elev = convertView.FindViewById<DistanceTextView>(Resource.Id.dxfPair_0_Elev);
                holder.pt1Table = convertView.FindViewById<TableLayout>(Resource.Id.dxfPair_1_table);
                holder.pt1Name = convertView.FindViewById<TextView>(Resource.Id.dxfPair_1_pointName);
                holder.pt1north = convertView.FindViewById<DistanceTextView>(Resource.Id.dxfPair_1_North);
                holder.pt1east = convertView.FindViewById<DistanceTextView>(Resource.Id.dxfPair_1_East);
                holder.pt1elev = convertView.FindViewById<DistanceTextView>(Resource.Id.dxfPair_1_Elev);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            // Both tuple items are dereferenced, so each pair needs two non-null points.
            holder.pt0Name.Text = datas[position].Item1.Name;
            holder.pt1Name.Text = datas[position].Item2.Name;
            // The invariant culture keeps a period as the decimal separator on every locale, so
            // 1234.5 becomes "1234.5".
            holder.pt0north.DistanceText = datas[position].Item1.North.ToString(CultureInfo.InvariantCulture);
            holder.pt0east.DistanceText = datas[position].Item1.East.ToString(CultureInfo.InvariantCulture);
            holder.pt0elev.DistanceText = datas[position].Item1.Elevation.ToString(CultureInfo.InvariantCulture);
            holder.pt1north.DistanceText = datas[position].Item2.North.ToString(CultureInfo.InvariantCulture);
            holder.pt1east.DistanceText = datas[position].Item2.East.ToString(CultureInfo.InvariantCulture);
            holder.pt1elev.DistanceText = datas[position].Item2.Elevation.ToString(CultureInfo.InvariantCulture);

            // Even positions get white and odd positions get gray, so rows 0, 1 and 2 are white,
            // gray and white. Both branches set both tables, because a recycled view keeps the
            // background of the row it last showed.
            if (position%2 == 0)
            {
                holder.pt0Table.SetBackgroundResource(Resource.Drawable.list_item_white);
                holder.pt1Table.SetBackgroundResource(Resource.Drawable.list_item_white);
            }
            else
            {
                holder.pt0Table.SetBackgroundResource(Resource.Drawable.list_item_gray);
                holder.pt1Table.SetBackgroundResource(Resource.Drawable.list_item_gray);
            }

            return convertView;
        }

        public override int Count
        {
            get
            {
                return datas.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // Each pair reports id 0, so a row is identified by its position.
            return 0;
        }

        //Mandatory Methods
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        //Mandatory Methods
        public override Tuple<PointPoco, PointPoco> this[int position]
        {
            get
            {
                return datas[position];
            }
        }
    }
}
