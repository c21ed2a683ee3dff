/*
 * Lists the stations of a traverse, one row per TraversePoint, showing the station's Name, Code,
 * North, East and Elevation together with the interior, backsight and foresight angles. GetView
 * uses the holder pattern, with the ViewHolder stored on the row's Tag. Only the interior-angle
 * label depends on the adapter's TurnAngleType, which is given once in the constructor. Numeric
 * values go to the custom distance and angle views as invariant-culture strings.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Utils.Pcl;
using Services.Pcl.Utils;
using Services.Pcl.Poco;
using Android.AppWidget;
using Base.Droid.CustomViews;
using System.Globalization;

namespace App.Droid.Adapters
{
    public class ListViewTraverseDetailListAdapter : BaseAdapter<TraversePoint>
    {
        public bool isCheckVisible = false;

        Context context;
        /// <summary>
        /// Holds the caller's list by reference; Count, the indexer and GetView index into it, so
        /// positions must stay within its bounds.
        /// </summary>
        List<TraversePoint> datas;
        /// <summary>
        /// Fixed at construction; it changes only the wording of the interior-angle label, never
        /// the numbers shown.
        /// </summary>
        TurnAngleType turnAngleType;
        #region constructor

        public ListViewTraverseDetailListAdapter(Context context, List<TraversePoint> datas, TurnAngleType turnAngleType)
        {
            this.context = context;
            this.datas = datas;
            this.turnAngleType = turnAngleType;
        }

        #endregion

        #region BaseAdapter Methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.list_view_traverse_point_row_layout, parent, false);
                holder = new ViewHolder();
                holder.ptName = convertView.FindViewById<TextView>(Resource.Id.tx_ptName);
                holder.ptCode = convertView.FindViewById<TextView>(Resource.Id.tx_ptCode);
                holder.north = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_n);
                holder.east = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_e);
                holder.elev = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_elev);
                holder.interior = convertView.FindViewById<AngleTextView>(Resource.Id.tx_interior);
                holder.interiorName = convertView.FindViewById<TextView>(Resource.Id.tx_interior_name);
                // The label is built only when a row is inflated, because turnAngleType cannot
                // change for this adapter. For example, LeftAngle gives the interior-angle text, a
                // newline, and then the left text in parentheses, while any other value uses the
                // right text.
                string turnAngleTypeText = turnAngleType == TurnAngleType.LeftAngle ? context.Resources.GetString(Resource.String.text_traverse_left) : context.Resources.GetString(Resource.String.text_traverse_right);
                holder.interiorName.Text = context.Resources.GetString(Resource.String.text_traverse_point_point_interior_angle) + "\n(" + turnAngleTypeText + ")";
                holder.backsightAzimuth = convertView.FindViewById<AngleTextView>(Resource.Id.tx_backsight_az);
                holder.foresightAzimuth = convertView.FindViewById<AngleTextView>(Resource.Id.tx_foresight_az);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            // Station is dereferenced without a check, so every TraversePoint needs a non-null
            // Station.
            holder.ptName.Text = datas[position].Station.Name;
            holder.ptCode.Text = datas[position].Station.Code;
            holder.north.DistanceText = datas[position].Station.North.ToString(CultureInfo.InvariantCulture);
            holder.east.DistanceText = datas[position].Station.East.ToString(CultureInfo.InvariantCulture);
            holder.elev.DistanceText = datas[position].Station.Elevation.ToString(CultureInfo.InvariantCulture);
            // Interior is shown as stored; the left or right choice affects only the label set at
            // inflate time.
            holder.interior.AngleText = datas[position].Interior.ToString(CultureInfo.InvariantCulture);
            holder.backsightAzimuth.AngleText = datas[position].BacksightAzimuth.ToString(CultureInfo.InvariantCulture);
            holder.foresightAzimuth.AngleText = datas[position].ForesightAzimuth.ToString(CultureInfo.InvariantCulture);
            return convertView;
        }

        public override int Count
        {
            get
            {
                return datas.Count;
            }
        }

        /// <summary>
        /// Every row reports id 0, and GetItem returns null; the typed indexer returns the
        /// TraversePoint itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override TraversePoint this[int position]
        {
            get
            {
                return datas[position];
            }
        }

        /// <summary>
        /// Keeps one row's child views, including the interior-angle label that is written once; it
        /// derives from Java.Lang.Object so that View.Tag can hold it.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ptName;
            public TextView ptCode;
            public DistanceTextView north;
            public DistanceTextView east;
            public DistanceTextView elev;
            public AngleTextView interior;
            public TextView interiorName;
            public AngleTextView backsightAzimuth;
            public AngleTextView foresightAzimuth;
        }

        #endregion
    }
}
