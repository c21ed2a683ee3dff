/*
 * Binds PointFilterChecked entries to ListView rows, each showing a filter name and a check box
 * that reflects the entry's Checked flag. A row is inflated only when no recycled view is
 * supplied, and its text view and check box are cached in a ViewHolder kept on the row's Tag. Each
 * GetView call then copies the entry's name and flag into the row.
 */
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;

using App.Droid.Utils;

namespace App.Droid.Adapters
{
    public class ListViewPointFilterAdapter : BaseAdapter<PointFilterChecked>
    {
        private Context context;
        private List<PointFilterChecked> pointFilterCheckeds;

        public ListViewPointFilterAdapter(Context context, List<PointFilterChecked> pointFilterCheckeds)
        {
            this.context = context;
            this.pointFilterCheckeds = pointFilterCheckeds;
        }

        #region IAdapter
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                // attachToRoot is false; the parent only provides layout parameters and the
                // ListView attaches the row itself.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewPointFilterLayout, parent, false);
                holder = new ViewHolder();

                holder.text = convertView.FindViewById<TextView>(Resource.Id.ptFilterText);

                holder.check = convertView.FindViewById<CheckBox>(Resource.Id.ptFilterCheck);
                // With Clickable false the box cannot toggle itself and taps fall through to the
                // row. Its state changes only when an entry's Checked value changes and the row is
                // bound again.
                holder.check.Clickable = false;

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            // With an empty list the row is blanked instead: empty text and an unchecked box.
            if (pointFilterCheckeds.Count > 0)
            {
                holder.text.Text = pointFilterCheckeds[position].Name;
                holder.check.Checked = pointFilterCheckeds[position].Checked;
            }
            else
            {
                holder.text.Text = string.Empty;
                holder.check.Checked = false;
            }

            return convertView;
        }


        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in the row view's Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView text;
            public CheckBox check;
        }
        public override int Count
        {
            get
            {
                if (pointFilterCheckeds == null)
                {
                    return -1;
                }
                return pointFilterCheckeds.Count;
            }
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
        public override PointFilterChecked this[int position]
        {
            get
            {
                return pointFilterCheckeds[position];
            }
        }
        #endregion
    }
}
