/*
 * Binds TraversePoint entries to ListView rows showing the station, backsight and foresight names
 * and the interior angle. The label above the angle joins a general interior-angle string with a
 * default caption, clockwise or counter-clockwise, chosen from the TurnAngleType given to the
 * constructor. Rows are inflated only when none is recycled, with child views cached in a
 * ViewHolder on Tag. The names and angle are rewritten on every call, while the label is set only
 * when a row is first inflated.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using Java.Lang;

using App.Droid.Utils;

using AngleTextView = Base.Droid.CustomViews.AngleTextView;

using TraversePoint = Services.Pcl.Poco.TraversePoint;

using TurnAngleType = Services.Pcl.Utils.TurnAngleType;

namespace App.Droid.Adapters
{
    public class ListViewTraversePointsAdapter : BaseAdapter<TraversePoint>
    {
        private Context context;
        private List<TraversePoint> datas;
        /// <summary>
        /// Fixed for the adapter's lifetime, which is why the angle label can be written once per
        /// inflated row and stay right when the row is recycled.
        /// </summary>
        private TurnAngleType turnAngleType;

        public ListViewTraversePointsAdapter(Context context, List<TraversePoint> datas, TurnAngleType turnAngleType)
        {
            this.context = context;
            this.datas = datas;
            this.turnAngleType = turnAngleType;
        }

        #region IAdapter
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewTraversePointsLayout, parent, false);
                holder = new ViewHolder();

                holder.station = convertView.FindViewById<TextView>(Resource.Id.stationText);
                holder.backsight = convertView.FindViewById<TextView>(Resource.Id.backsightText);
                holder.foresight = convertView.FindViewById<TextView>(Resource.Id.foresightText);

                holder.interior = convertView.FindViewById<AngleTextView>(Resource.Id.interiorText);
                holder.interiorName = convertView.FindViewById<TextView>(Resource.Id.interiorNameText);


                // Clockwise selects the clockwise caption; any other value gets the
                // counter-clockwise one.
                string interiorDefaultString = turnAngleType == TurnAngleType.Clockwise ?
                   context.Resources.GetString(Resource.String.interior_angle_name_default_clockwise) :
                   context.Resources.GetString(Resource.String.interior_angle_name_default_counter_clockwise);
                // The label reads as the general name, a line break, then the default caption in
                // parentheses; it is identical for every row.
                holder.interiorName.Text = $"{context.Resources.GetString(Resource.String.interior_angle_name)}" + $"\n({interiorDefaultString})"; ;
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            holder.station.Text = datas[position].Station.Name;
            holder.backsight.Text = datas[position].Backsight.Name;
            holder.foresight.Text = datas[position].Foresight.Name;
            // Formatted with the invariant culture, so the angle view always receives a period as
            // the decimal separator.
            holder.interior.AngleText = datas[position].Interior.ToString(CultureInfo.InvariantCulture);
            return convertView;
        }


        /// <summary>
        /// interiorName is cached but never rewritten at bind time, because its text does not vary
        /// between rows.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView station;
            public TextView backsight;
            public TextView foresight;
            public AngleTextView interior;
            public TextView interiorName;

        }
        public override int Count
        {
            get { return datas.Count; }
        }

        public override long GetItemId(int position)
        {
            // Every row reports id 0.
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Typed access to the entry at position; GetItem above returns null.
        /// </summary>
        public override TraversePoint this[int position]
        {
            get
            {
                return datas[position];
            }
        }
        #endregion
    }
}
