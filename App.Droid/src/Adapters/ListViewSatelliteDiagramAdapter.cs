/*
 * Draws satellite signal strength as a list of horizontal bars, one per SatelliteTableData. Each
 * row shows the satellite's Name and a bar whose width grows with its Snr1 value and whose
 * background drawable depends on the constellation. GetView reuses rows through a ViewHolder on
 * Tag, resizes the bar's LayoutParameters on every bind, and labels the bar with the raw Snr1
 * text. Any exception during binding is logged, and GetView then returns null for that row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Trimble.Ems.Cross;
using Trimble.Ssi.Interfaces.Gnss.Satellites;

namespace App.Droid.Adapters
{
    public class ListViewSatelliteDiagramAdapter : BaseAdapter<SatelliteTableData>
    {
        #region Private member variables

        private Context context;

        /// <summary>
        /// Holds the caller's list by reference; Count and the indexer read it directly.
        /// </summary>
        private List<SatelliteTableData> datas;

        #endregion

        #region constructor

        public ListViewSatelliteDiagramAdapter(Context context, List<SatelliteTableData> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        #endregion

        #region BaseAdapter Methods

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The whole bind runs inside try. On an exception the error text is logged through
            // Logger and control falls through to the null return below.
            try
            {
                ViewHolder holder;
                if (convertView == null)
                {
                    convertView = LayoutInflater.From(context).Inflate(Resource.Layout.gnss_satellite_diagram_table_row_layout, parent, false);
                    holder = new ViewHolder();
                    holder.name = convertView.FindViewById<TextView>(Resource.Id.tx_name);
                    holder.view = convertView.FindViewById<TextView>(Resource.Id.tx_view);

                    convertView.Tag = holder;
                }
                else
                {
                    holder = convertView.Tag as ViewHolder;
                }

                holder.name.Text = datas[position].Name;

                // The row's existing LayoutParams object is edited and then assigned back, and
                // that assignment makes the view lay out again at the new width.
                ViewGroup.LayoutParams layoutParams = holder.view.LayoutParameters;
                // The bar width is SNR divided by 60, times the screen width minus 40 px. For
                // example, SNR "30" on a 1080 px screen gives 30/60*1040 = 520 px. An Snr1 that
                // does not parse as a number gives a zero-width bar.
                double snr;
                double.TryParse(datas[position].Snr1, NumberStyles.Float, CultureInfo.InvariantCulture, out snr);
                // Nothing clamps the result, so an SNR of 66 gives 1.1 times the available width.
                layoutParams.Width = (int)((snr / 60) * (context.Resources.DisplayMetrics.WidthPixels - 40));

                holder.view.LayoutParameters = layoutParams;

                holder.view.Text = datas[position].Snr1;
                // The drawable is chosen per row on every bind, so a recycled row picks up the
                // colour of its current satellite.
                holder.view.SetBackgroundResource(this.GetDrawable(datas[position]));

                return convertView;
            }
            catch (Exception e)
            {
                this.Logger<ListViewSatelliteDiagramAdapter>().Error(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Maps the constellation to a bar drawable: GPS green, SBAS grey, GLONASS purple, GALILEO
        /// red, COMPASS orange and QZSS yellow, with any other type falling back to green, the same
        /// as GPS.
        /// </summary>
        private int GetDrawable(SatelliteTableData item)
        {
            if (item.SatelliteType == SatelliteType.GPS)
            {
                return Resource.Drawable.pbargreen;
            }
            else if (item.SatelliteType == SatelliteType.SBAS)
            {
                return Resource.Drawable.pbargrey;
            }
            else if (item.SatelliteType == SatelliteType.GLONASS)
            {
                return Resource.Drawable.pbarpurple;
            }
            else if (item.SatelliteType == SatelliteType.GALILEO)
            {
                return Resource.Drawable.pbarred;
            }
            else if (item.SatelliteType == SatelliteType.COMPASS)
            {
                return Resource.Drawable.pbarorange;
            }
            else if (item.SatelliteType == SatelliteType.QZSS)
            {
                return Resource.Drawable.pbaryellow;
            }
            else
            {
                return Resource.Drawable.pbargreen;
            }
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
        /// SatelliteTableData itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override SatelliteTableData this[int position]
        {
            get
            {
                return datas[position];
            }
        }

        /// <summary>
        /// Returns the resource id of the true or false text, not the string itself, so the caller
        /// must resolve it through Resources.
        /// </summary>
        private int GetEnableText(Boolean enable)
        {
            if (enable)
            {
                return Resource.String.text_true;
            }
            else
            {
                return Resource.String.text_false;
            }
        }
        #endregion

        /// <summary>
        /// Caches the name text and the bar view of one row; it derives from Java.Lang.Object so
        /// that View.Tag can hold it.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView name;
            public TextView view;
        }
    }

}
