/*
 * Binds Subscription entries to ListView rows showing the subscription type, start date, end date
 * and option text. A row layout is inflated only when no recycled view is supplied. Its four text
 * views are cached in a ViewHolder kept on the row's Tag and refilled from datas[position] on
 * every call.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Trimble.Ems.Definition;

namespace App.Droid.Adapters
{
    public class ListViewSubscriptionAdapter : BaseAdapter<Subscription>
    {
        private Context context;
        private List<Subscription> datas;

        public ListViewSubscriptionAdapter(Context context, List<Subscription> datas)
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
                // attachToRoot is false; the parent only supplies layout parameters and the
                // ListView adds the row.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewLayout_SubscriptionListLayout, parent, false);
                holder = new ViewHolder();

                holder.subscriptionType = convertView.FindViewById<TextView>(Resource.Id.subsTypeText);
                holder.startDate = convertView.FindViewById<TextView>(Resource.Id.subsStartDateText);
                holder.endDate = convertView.FindViewById<TextView>(Resource.Id.subsEndDateText);
                holder.option = convertView.FindViewById<TextView>(Resource.Id.subsOptionText);

                // Holder on Tag lets recycled rows skip the view lookups; it derives from
                // Java.Lang.Object because Tag holds a Java object.
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            holder.subscriptionType.Text = datas[position].SubscriptionType;
            // Start and End are shifted to local time, and ToShortDateString uses the current
            // culture, so these dates follow the device locale. The other list adapters here
            // format with the invariant culture instead.
            holder.startDate.Text = datas[position].Start.ToLocalTime().ToShortDateString();
            holder.endDate.Text = datas[position].End.ToLocalTime().ToShortDateString();
            holder.option.Text = datas[position].Option;

            return convertView;
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView subscriptionType;
            public TextView startDate;
            public TextView endDate;
            public TextView option;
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
        public override Subscription this[int position]
        {
            get
            {
                return datas[position];
            }
        }
        #endregion
    }
}
