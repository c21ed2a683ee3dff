/*
 * Binds a list of LineCheck entries to ListView rows, one row per entry. Each row shows a line's
 * name, its start and end point names, interval, start station, length and azimuth. GetView
 * inflates the row layout only when the list supplies no recycled view, and caches the child views
 * in a ViewHolder stored on the row's Tag. On every call it rewrites all seven fields from
 * datas[position], so a recycled row never keeps values from the entry it showed before.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using App.Droid.Utils;

using AngleTextView = Base.Droid.CustomViews.AngleTextView;
using DistanceTextView = Base.Droid.CustomViews.DistanceTextView;
using StationTextView = Base.Droid.CustomViews.StationTextView;

namespace App.Droid.Adapters
{
    public class ListViewLineListAdapter : BaseAdapter<LineCheck>
    {
        private Context context;
        /// <summary>
        /// Held by reference, and Count and the indexer read it directly, so it must be non-null
        /// once the list starts asking for rows.
        /// </summary>
        private List<LineCheck> datas;
        public bool isCheckVisible;

        public ListViewLineListAdapter(Context context, List<LineCheck> datas)
        {
            this.context = context;
            this.datas = datas;
        }
        #region IAdapter
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                // attachToRoot is false, so the parent only supplies layout parameters; the
                // ListView adds the returned view itself.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewLineListLayout, parent, false);
                holder = new ViewHolder();

                holder.ptName = convertView.FindViewById<TextView>(Resource.Id.ptNameText);
                holder.startPoint = convertView.FindViewById<TextView>(Resource.Id.ptStartPointText);
                holder.endPoint = convertView.FindViewById<TextView>(Resource.Id.ptEndPointText);
                holder.interval = convertView.FindViewById<DistanceTextView>(Resource.Id.ptLineIntervalText);
                holder.startStation = convertView.FindViewById<StationTextView>(Resource.Id.ptLineStartStationText);
                holder.length = convertView.FindViewById<DistanceTextView>(Resource.Id.ptLineIncLengthText);
                holder.azimuth = convertView.FindViewById<AngleTextView>(Resource.Id.ptLineAzimutText);

                // Keeping the holder on Tag lets recycled calls skip the FindViewById lookups, and
                // ViewHolder derives from Java.Lang.Object because Tag holds a Java object.
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            holder.ptName.Text = datas[position].line.Name;
            holder.startPoint.Text = datas[position].line.StartPosition.Name;
            holder.endPoint.Text = datas[position].line.EndPosition.Name;
            // Numbers are formatted with the invariant culture, so 12.5 reaches the custom view as
            // "12.5" on any device locale rather than "12,5".
            holder.interval.DistanceText = datas[position].line.Interval.ToString(CultureInfo.InvariantCulture);
            holder.startStation.DistanceText = datas[position].line.StartStation.ToString(CultureInfo.InvariantCulture);
            holder.length.DistanceText = datas[position].line.Length.ToString(CultureInfo.InvariantCulture);
            // Azimuth is cast to double first, then formatted the same invariant way as the other
            // numeric fields.
            holder.azimuth.AngleText = ((double)datas[position].line.Azimuth).ToString(CultureInfo.InvariantCulture);

            return convertView;
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView ptName;
            public TextView startPoint;
            public TextView endPoint;
            public DistanceTextView interval;
            public StationTextView startStation;
            public DistanceTextView length;
            public AngleTextView azimuth;
        }
        public override int Count
        {
            get { return datas.Count; }
        }

        public override long GetItemId(int position)
        {
            // Every row reports id 0; this adapter gives rows no distinct ids.
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Typed access to the entry at position; the untyped GetItem above returns null, so row
        /// data is read through this indexer.
        /// </summary>
        public override LineCheck this[int position]
        {
            get
            {
                return datas[position];
            }
        }
        #endregion
    }
}
