/*
 * Fills list rows from RoadCheck items, showing each road's name, start station, end station and
 * interval. Inflated rows are reused through a ViewHolder kept in the view's Tag, and only the
 * bound values change per position.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace App.Droid.Adapters
{
    public class ListViewRoadListAdapter : BaseAdapter<RoadCheck>
    {
        Context context;
        List<RoadCheck> datas;
        public bool isCheckVisible = false;

        public ListViewRoadListAdapter(Context context, List<RoadCheck> datas) : base()
        {
            this.context = context;
            this.datas = datas;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            ViewHolder vh;
            if (convertView == null)
            {
                // Inflating with attachToRoot false lets the list view attach the row itself.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewRoadItem, parent, false);
                vh = new ViewHolder();
                vh.ptName = convertView.FindViewById<TextView>(Resource.Id.tv_road_name);
                vh.startStation = convertView.FindViewById<StationTextView>(Resource.Id.tv_road_start_station);
                vh.endStation = convertView.FindViewById<StationTextView>(Resource.Id.tv_road_end_station);
                vh.interval = convertView.FindViewById<DistanceTextView>(Resource.Id.tv_road_interval);
                convertView.Tag = vh;
            }
            else
            {
                vh = convertView.Tag as ViewHolder;
            }

            vh.ptName.Text = datas[position].road.Name;
            // Invariant culture keeps the decimal point fixed, so 1250.5 becomes "1250.5" in any
            // locale before the custom text view receives it.
            vh.startStation.DistanceText = datas[position].road.StartStation.ToString(CultureInfo.InvariantCulture);
            vh.endStation.DistanceText = datas[position].road.EndStation.ToString(CultureInfo.InvariantCulture);
            vh.interval.DistanceText = datas[position].road.Interval.ToString(CultureInfo.InvariantCulture);
            
            return convertView;
        }

        public override int Count
        {
            get
            {
                // The caller's list is held by reference, so its changes appear once the adapter
                // is notified.
                return this.datas.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override RoadCheck this[int position]
        {
            get
            {
                return datas[position];
            }
        }

        /// <summary>
        /// It derives from Java.Lang.Object so that it can be stored in View.Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView ptName;
            public StationTextView startStation;
            public StationTextView endStation;
            public DistanceTextView interval;
        }
    }
}
