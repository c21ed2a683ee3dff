/*
 * Fills satellite table rows with name, used state, azimuth, elevation and four SNR values,
 * reusing rows through a ViewHolder in the Tag. Each row's enable button carries a tag holding its
 * position and the Enabled value at bind time. A click on that button flips that item's Enabled
 * flag and reports the change through the item's OnEnableChanged callback. Any exception while
 * binding is logged, and null is returned for that row.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Droid;
using Trimble.Ssi.Gnss;
using Trimble.Ssi.Interfaces.Gnss;
using System;
using System.Collections.Generic;

namespace App.Droid.Adapters
{
    public class ListViewSatelliteAdapter : BaseAdapter<SatelliteTableData>
    {
        Context context;
        List<SatelliteTableData> datas;
        
        public ListViewSatelliteAdapter(Context context, List<SatelliteTableData> datas) : base()
        {
            this.context = context;
            this.datas = datas;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            try
            {
                ViewHolder vh;
                if (convertView == null)
                {
                    convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewSatelliteItem, parent, false);
                    vh = new ViewHolder();
                    vh.no = convertView.FindViewById<TextView>(Resource.Id.tv_satellite_no);
                    vh.used = convertView.FindViewById<TextView>(Resource.Id.tv_satellite_used);
                    vh.enable = convertView.FindViewById<Button>(Resource.Id.tv_satellite_enable);
                    vh.azimuth = convertView.FindViewById<TextView>(Resource.Id.tv_satellite_azimuth);
                    vh.elevation = convertView.FindViewById<TextView>(Resource.Id.tv_satellite_elevation);
                    vh.snr1 = convertView.FindViewById<DecimalTextView>(Resource.Id.tv_satellite_snr1);
                    vh.snr2 = convertView.FindViewById<DecimalTextView>(Resource.Id.tv_satellite_snr2);
                    vh.snr2c = convertView.FindViewById<DecimalTextView>(Resource.Id.tv_satellite_snr2c);
                    vh.snr5 = convertView.FindViewById<DecimalTextView>(Resource.Id.tv_satellite_snr5);
                    convertView.Tag = vh;
                }
                else
                {
                    vh = convertView.Tag as ViewHolder;
                }

                vh.no.Text = datas[position].Name;
                vh.used.Text = datas[position].Used;
                // The label names the opposite action: a disabled satellite shows Enable, and an
                // enabled one shows Disable.
                vh.enable.SetText(GetEnableText(datas[position].Enabled));
                // A fresh tag is built on each bind so that a recycled button points at its
                // current position and state; the wrapper is needed because Tag holds Java
                // objects.
                EnableTag enableTag = new EnableTag();
                enableTag.pos = position;
                enableTag.enabled = datas[position].Enabled;
                vh.enable.Tag = new AtomJavaObjectWrapper<EnableTag>(enableTag);
                // Removing before adding keeps exactly one handler on a recycled button. Two
                // handlers would flip the flag twice per click and leave it unchanged.
                vh.enable.Click -= EnableSatellite;
                vh.enable.Click += EnableSatellite;
                // The button is hidden on every bind, whatever the item's state.
                vh.enable.Visibility = ViewStates.Gone;
                // The degree symbol is appended to the raw values.
                vh.azimuth.Text = datas[position].Azimuth + UnitSymbol.degree;
                vh.elevation.Text = datas[position].Elevation + UnitSymbol.degree;
                vh.snr1.DecimalText = datas[position].Snr1;
                vh.snr2.DecimalText = datas[position].Snr2;
                vh.snr2c.DecimalText = datas[position].Snr2c;
                vh.snr5.DecimalText = datas[position].Snr5;

                return convertView;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }
        
        /// <summary>
        /// The handler uses the position and state captured in the tag at bind time. Example: a tag
        /// with pos 3 and enabled true sets datas[3].Enabled to false and calls OnEnableChanged(3,
        /// false).
        /// </summary>
        void EnableSatellite(object sender, EventArgs e)
        {
            AtomJavaObjectWrapper<EnableTag> wrapper = (AtomJavaObjectWrapper<EnableTag>)(sender as Button).Tag;
            bool enabled = wrapper.Value.enabled;
            int pos = wrapper.Value.pos;
            
            datas[pos].Enabled = !enabled;
            // The callback is optional; with none set, only the item's flag changes.
            if(datas[pos].OnEnableChanged != null)
            {   
                datas[pos].OnEnableChanged(pos, !enabled);
            }
        }
        
        public override int Count
        {
            get
            {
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

        public override SatelliteTableData this[int position]
        {
            get
            {
                return datas[position];
            }
        }
     
        /// <summary>
        /// Returns a string resource id, not text, for Button.SetText.
        /// </summary>
        private int GetEnableText(bool enable)
        {
            if (enable == false)
            {
                return Resource.String.PositionView_Enable;
            }
            else
            {
                return Resource.String.PositionView_Disable;
            }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView no;
            public TextView used;
            public Button enable;
            public TextView azimuth;
            public TextView elevation;
            public DecimalTextView snr1;
            public DecimalTextView snr2;
            public DecimalTextView snr2c;
            public DecimalTextView snr5;
        }
        
        /// <summary>
        /// A snapshot taken at bind time of the row's position and enabled state, which the click
        /// handler reads back.
        /// </summary>
        private class EnableTag
        {
            public int pos;
            public bool enabled;
        }
    }
}
