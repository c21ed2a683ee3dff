/*
 * Fills the rows of a list of alignment intersection points, reusing inflated rows through a
 * ViewHolder kept in each view's Tag. Each row shows a 1-based number, the type text and the point
 * name. The station field appears only for Station points, and the radius and both LS values only
 * for Curve points; a field is hidden by hiding its parent view. The public isCheckVisible flag
 * shows or hides the row checkbox on each bind.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using Base.Droid.CustomViews;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace App.Droid.Adapters
{
    class ListViewAlignmentIntersectionPointsAdapter : BaseAdapter<AlignmentIntersectionPoint>
    {
        Context context;
        List<AlignmentIntersectionPoint> datas;
        /// <summary>
        /// This flag is read on every GetView, so a change takes effect as rows are next bound, for
        /// example after NotifyDataSetChanged.
        /// </summary>
        public bool isCheckVisible = false;

        public ListViewAlignmentIntersectionPointsAdapter(Context context, List<AlignmentIntersectionPoint> datas) : base()
        {
            this.context = context;
            this.datas = datas;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            ViewHolder vh;
            if (convertView == null)
            {
                // Inflating with attachToRoot false lets the list view attach the row itself while
                // the parent still supplies layout params.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewAlignmentIntersectionPointItem, parent, false);
                vh = new ViewHolder();
                vh.ptIndex = convertView.FindViewById<TextView>(Resource.Id.tv_aip_no);
                vh.ptCheck = convertView.FindViewById<CheckBox>(Resource.Id.cb_aip_chk);
                // A non-clickable checkbox does not consume the touch, so row clicks still reach
                // the list.
                vh.ptCheck.Clickable = false;
                if (isCheckVisible)
                {
                    vh.ptCheck.Visibility = ViewStates.Visible;
                }
                else
                {
                    vh.ptCheck.Visibility = ViewStates.Gone;
                }
                vh.type = convertView.FindViewById<TextView>(Resource.Id.tv_aip_type);
                vh.point = convertView.FindViewById<TextView>(Resource.Id.tv_aip_point);
                vh.station = convertView.FindViewById<StationTextView>(Resource.Id.tv_aip_station);
                vh.radius = convertView.FindViewById<DistanceTextView>(Resource.Id.tv_aip_radius);
                vh.ls1 = convertView.FindViewById<DistanceTextView>(Resource.Id.tv_aip_ls1);
                vh.ls2 = convertView.FindViewById<DistanceTextView>(Resource.Id.tv_aip_ls2);
                convertView.Tag = vh;
            }
            else
            {
                vh = convertView.Tag as ViewHolder;
            }

            // Position 0 shows "1"; invariant culture keeps the digits independent of the locale.
            vh.ptIndex.Text = (position + 1).ToString(CultureInfo.InvariantCulture);
            // This is reapplied on every bind because a recycled row keeps the state an earlier
            // position left on it.
            if (isCheckVisible)
            {
                vh.ptCheck.Visibility = ViewStates.Visible;
            }
            else
            {
                vh.ptCheck.Visibility = ViewStates.Gone;
            }
            vh.type.Text = AtomTypeParseMethods.GetAlignmentHorizontalIntersectionPointTypeString(context.Resources, datas[position].type);
            vh.point.Text = datas[position].point.Name;
            // Both branches set visibility because a recycled row may still show fields for a
            // previous type.
            if (datas[position].type == AlignmentHorizontalIntersectionPointType.Station)
            {
                (vh.station.Parent as View).Visibility = ViewStates.Visible;
                vh.station.DistanceText = datas[position].station.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                (vh.station.Parent as View).Visibility = ViewStates.Gone;
            }
            
            // A Curve row shows radius, LS1 and LS2, for example 300, 40 and 40; a Station row
            // hides all three and shows only its station.
            if (datas[position].type == AlignmentHorizontalIntersectionPointType.Curve)
            {
                vh.radius.DistanceText = datas[position].curveRadius.ToString(CultureInfo.InvariantCulture);
                vh.ls1.DistanceText = datas[position].LS1.ToString(CultureInfo.InvariantCulture);
                vh.ls2.DistanceText = datas[position].LS2.ToString(CultureInfo.InvariantCulture);
                (vh.radius.Parent as View).Visibility = ViewStates.Visible;
                (vh.ls1.Parent as View).Visibility = ViewStates.Visible;
                (vh.ls2.Parent as View).Visibility = ViewStates.Visible;
            }
            else
            {
                (vh.radius.Parent as View).Visibility = ViewStates.Gone;
                (vh.ls1.Parent as View).Visibility = ViewStates.Gone;
                (vh.ls2.Parent as View).Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        public override int Count
        {
            get
            {
                // The list is held by reference, so changes the caller makes appear once the
                // adapter is notified.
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

        public override AlignmentIntersectionPoint this[int position]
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
            public TextView ptIndex;
            public CheckBox ptCheck;
            public TextView type;
            public TextView point;
            public StationTextView station;
            public DistanceTextView radius;
            public DistanceTextView ls1;
            public DistanceTextView ls2;
        }
    }
}
