/*
 * Lists the points of a measure-rounds result, one row per MeasureRoundsResultPoint, marking each
 * as a backsight or a target point. GetView inflates list_view_measure_rounds_point_row_layout
 * only when no recycled row is offered and caches twelve child views in a ViewHolder on Tag. It
 * then binds Name, Code, the type label, coordinates, HA, VA and SD, plus the standard deviations
 * when the point has them. Two rules decide visibility: the point's role and MeasurementType for
 * the coordinates, and HasStd for the deviation fields.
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
    public class ListViewMeasureRoundsPointListAdapter : BaseAdapter<MeasureRoundsResultPoint>
    {
        Context context;
        /// <summary>
        /// Holds the caller's list itself; Count, the indexer and GetView index into it, so
        /// positions must be below datas.Count.
        /// </summary>
        List<MeasureRoundsResultPoint> datas;
        #region constructor

        public ListViewMeasureRoundsPointListAdapter(Context context, List<MeasureRoundsResultPoint> datas)
        {
            this.context = context;
            this.datas = datas;

        }

        #endregion

        #region BaseAdapter Methods

        /// <summary>
        /// Follows the holder pattern: views are looked up only when a row is first inflated, and
        /// every call then rebinds all fields, so a recycled row never shows stale values for the
        /// fields written here.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.list_view_measure_rounds_point_row_layout, parent, false);
                holder = new ViewHolder();
                holder.ptName = convertView.FindViewById<TextView>(Resource.Id.tx_pt_name);
                holder.ptCode = convertView.FindViewById<TextView>(Resource.Id.tx_pt_code);
                holder.ptType = convertView.FindViewById<TextView>(Resource.Id.tx_pt_type);
                holder.north = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_n);
                holder.east = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_e);
                holder.elev = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_elev);
                holder.ha = convertView.FindViewById<AngleTextView>(Resource.Id.tx_ha);
                holder.va = convertView.FindViewById<AngleTextView>(Resource.Id.tx_va);
                holder.sd = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_sd);
                holder.haStd = convertView.FindViewById<AngleTextView>(Resource.Id.tx_ha_std);
                holder.vaStd = convertView.FindViewById<AngleTextView>(Resource.Id.tx_va_std);
                holder.sdStd = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_sd_std);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            // Point is dereferenced without a check, so every entry needs a non-null Point.
            holder.ptName.Text = datas[position].Point.Name;
            holder.ptCode.Text = datas[position].Point.Code;
            // The type column shows the backsight label for backsight points and the target-point
            // label for all others, both read from string resources.
            holder.ptType.Text = datas[position].IsBacksight ? context.Resources.GetString(Resource.String.text_tab_strip_item_backsight) : context.Resources.GetString(Resource.String.text_tab_strip_item_target_point);
            // The condition reduces to hiding the coordinates when the point is a backsight or its
            // MeasurementType is not TwoD. For example, IsBacksight false with TwoD shows North,
            // East and Elevation, while IsBacksight true hides them whatever the type.
            if (datas[position].IsBacksight || (!datas[position].IsBacksight && datas[position].Point.MeasurementType != MeasurementType.TwoD))
            {
                ((View)holder.north.Parent).Visibility = ViewStates.Gone;
                ((View)holder.east.Parent).Visibility = ViewStates.Gone;
                ((View)holder.elev.Parent).Visibility = ViewStates.Gone;
            }
            else
            {
                ((View)holder.north.Parent).Visibility = ViewStates.Visible;
                ((View)holder.east.Parent).Visibility = ViewStates.Visible;
                ((View)holder.elev.Parent).Visibility = ViewStates.Visible;
            }

            // Coordinates are written on every call, including when the containers above have just
            // been set to Gone.
            holder.north.DistanceText = datas[position].Point.North.ToString(CultureInfo.InvariantCulture);
            holder.east.DistanceText = datas[position].Point.East.ToString(CultureInfo.InvariantCulture);
            holder.elev.DistanceText = datas[position].Point.Elevation.ToString(CultureInfo.InvariantCulture);
            holder.ha.AngleText = datas[position].Point.HA.ToString(CultureInfo.InvariantCulture);
            holder.va.AngleText = datas[position].Point.VA.ToString(CultureInfo.InvariantCulture);
            holder.sd.DistanceText = datas[position].Point.SD.ToString(CultureInfo.InvariantCulture);

            // HasStd controls the three deviation fields as one group; HAStd, VAStd and SDStd are
            // written only when it is true, and otherwise the containers collapse over whatever
            // text they held.
            if (datas[position].HasStd)
            {
                ((View)holder.haStd.Parent).Visibility = ViewStates.Visible;
                ((View)holder.vaStd.Parent).Visibility = ViewStates.Visible;
                ((View)holder.sdStd.Parent).Visibility = ViewStates.Visible;

                holder.haStd.AngleText = datas[position].HAStd.ToString(CultureInfo.InvariantCulture);
                holder.vaStd.AngleText = datas[position].VAStd.ToString(CultureInfo.InvariantCulture);
                holder.sdStd.DistanceText = datas[position].SDStd.ToString(CultureInfo.InvariantCulture);
            }
            else 
            {
                ((View)holder.haStd.Parent).Visibility = ViewStates.Gone;
                ((View)holder.vaStd.Parent).Visibility = ViewStates.Gone;
                ((View)holder.sdStd.Parent).Visibility = ViewStates.Gone;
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
        /// MeasureRoundsResultPoint itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override MeasureRoundsResultPoint this[int position]
        {
            get
            {
                return datas[position];
            }
        }
        #endregion

        /// <summary>
        /// Keeps one row's child views found at inflate time; it derives from Java.Lang.Object so
        /// that View.Tag can hold it.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ptName;
            public TextView ptCode;
            public TextView ptType;
            public DistanceTextView north;
            public DistanceTextView east;
            public DistanceTextView elev;
            public AngleTextView ha;
            public AngleTextView va;
            public DistanceTextView sd;
            public AngleTextView haStd;
            public AngleTextView vaStd;
            public DistanceTextView sdStd;
        }
    }  

}
