/*
 * Shows one row per StationSetupPoint in an Android list, built from the point's Backsight and its
 * error values. GetView inflates list_view_backsight_point_row_layout only when no recycled row is
 * offered, caches nine child views in a ViewHolder kept on the row's Tag, and then writes the
 * backsight's Name, HA and VA on every bind. SD and the five error fields depend on the point's
 * MeasurementType and HasError. Fields that do not apply are collapsed through their parent
 * containers and are not cleared.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Trimble.Ems.Definition;
using System;
using Base.Droid.CustomViews;
using System.Globalization;

namespace App.Droid.Adapters
{
    public class ListViewBacksightPointListAdapter : BaseAdapter<StationSetupPoint>
    {
        Context context;
        /// <summary>
        /// Holds the caller's list by reference; Count, the indexer and GetView all read it, so
        /// positions must stay within its bounds.
        /// </summary>
        List<StationSetupPoint> datas;
        #region constructor

        public ListViewBacksightPointListAdapter(Context context, List<StationSetupPoint> datas)
        {
            this.context = context;
            this.datas = datas;

        }

        #endregion

        #region BaseAdapter Methods

        /// <summary>
        /// Inflates and caches views only for a null convertView; a recycled row brings its
        /// ViewHolder back through Tag, and both paths then rebind every field from the current
        /// position.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.list_view_backsight_point_row_layout, parent, false);
                holder = new ViewHolder();
                holder.ptName = convertView.FindViewById<TextView>(Resource.Id.tx_pt_name);
                holder.ha = convertView.FindViewById<AngleTextView>(Resource.Id.tx_ha);
                holder.va = convertView.FindViewById<AngleTextView>(Resource.Id.tx_va);
                holder.sd = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_sd);
                holder.hdError = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_hd_error);
                holder.vdError = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_vd_error);
                holder.deltaNorth = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_delta_north);
                holder.deltaEast = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_delta_east);
                holder.coordinateDistError = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_coordinate_distance_error);
                // Storing the holder on Tag, which needs a Java.Lang.Object, lets the else branch
                // below recover it when the list hands this row back for reuse.
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            // Backsight is read with no null check, so every entry in the list needs a non-null
            // Backsight.
            holder.ptName.Text = datas[position].Backsight.Name;
            holder.ha.AngleText = datas[position].Backsight.HA.ToString(CultureInfo.InvariantCulture);
            holder.va.AngleText = datas[position].Backsight.VA.ToString(CultureInfo.InvariantCulture);
            // SD is written and its container shown only for MeasurementType.TwoD. For any other
            // type the container is Gone, and any SD text left in a recycled row stays hidden.
            if (datas[position].MeasurementType == MeasurementType.TwoD)
            {
                holder.sd.DistanceText = datas[position].Backsight.SD.ToString(CultureInfo.InvariantCulture);
                ((View)holder.sd.Parent).Visibility = ViewStates.Visible;
            }
            else
            {
                 ((View)holder.sd.Parent).Visibility = ViewStates.Gone;
            }

            // HasError switches the five error fields as one group: with it, HDError, VDError,
            // DeltaNorth, DeltaEast and CoordinateDistanceError are written and shown; without it,
            // all five containers collapse and keep whatever text they held.
            if (datas[position].HasError)
            {
                holder.hdError.DistanceText = datas[position].HDError.ToString(CultureInfo.InvariantCulture);
                holder.vdError.DistanceText = datas[position].VDError.ToString(CultureInfo.InvariantCulture);
                holder.deltaNorth.DistanceText = datas[position].DeltaNorth.ToString(CultureInfo.InvariantCulture);
                holder.deltaEast.DistanceText = datas[position].DeltaEast.ToString(CultureInfo.InvariantCulture);
                holder.coordinateDistError.DistanceText = datas[position].CoordinateDistanceError.ToString(CultureInfo.InvariantCulture);

                ((View)holder.hdError.Parent).Visibility = ViewStates.Visible;
                ((View)holder.vdError.Parent).Visibility = ViewStates.Visible;
                ((View)holder.deltaNorth.Parent).Visibility = ViewStates.Visible;
                ((View)holder.deltaEast.Parent).Visibility = ViewStates.Visible;
                ((View)holder.coordinateDistError.Parent).Visibility = ViewStates.Visible;
            }
            else
            {
                ((View)holder.hdError.Parent).Visibility = ViewStates.Gone;
                ((View)holder.vdError.Parent).Visibility = ViewStates.Gone;
                ((View)holder.deltaNorth.Parent).Visibility = ViewStates.Gone;
                ((View)holder.deltaEast.Parent).Visibility = ViewStates.Gone;
                ((View)holder.coordinateDistError.Parent).Visibility = ViewStates.Gone;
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

        /// <summary>
        /// Every row reports id 0, and GetItem returns null; the typed indexer returns the
        /// StationSetupPoint itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override StationSetupPoint this[int position]
        {
            get
            {
                return datas[position];
            }
        }
        #endregion

        /// <summary>
        /// Caches one row's child views so that rebinding skips FindViewById; it derives from
        /// Java.Lang.Object so that it can sit in View.Tag.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ptName;
            public AngleTextView ha;
            public AngleTextView va;
            public DistanceTextView sd;
            public DistanceTextView hdError;
            public DistanceTextView vdError;
            public DistanceTextView deltaNorth;
            public DistanceTextView deltaEast;
            public DistanceTextView coordinateDistError;
        }
    }  

}
