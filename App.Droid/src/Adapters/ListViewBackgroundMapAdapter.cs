/*
 * Binds a list of BackgroundMapInfo entries to the rows of an Android list, showing each entry's
 * name, element count and one of two visibility labels. The list view calls Count to size itself
 * and calls GetView for each visible row. GetView inflates a row only when no recycled view is
 * passed in, and otherwise reuses the ViewHolder stored in that view's Tag. The adapter keeps a
 * reference to the caller's list rather than a copy, so changes to that list show up the next time
 * rows are drawn.
 */
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;

namespace App.Droid.Adapters
{
    public class ListViewBackgroundMapAdapter : BaseAdapter<BackgroundMapInfo>
    {
        private Context context;
        private List<BackgroundMapInfo> datas;
        public bool isCheckVisible = false;

        public ListViewBackgroundMapAdapter(Context context, List<BackgroundMapInfo> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// Stored in the row view's Tag so that recycled rows skip the FindViewById lookups; it
        /// derives from Java.Lang.Object because Tag takes a Java object.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView name;
            public TextView elementsNumber;
            public TextView visibility;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(
                    Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_background_map_item, parent, false);
                holder = new ViewHolder();
                holder.name = convertView.FindViewById<TextView>(Resource.Id.lv_background_map_item_name);
                holder.elementsNumber = convertView.FindViewById<TextView>(Resource.Id.lv_background_map_item_elements_number);
                holder.visibility = convertView.FindViewById<TextView>(Resource.Id.lv_background_map_item_visibility);

                convertView.Tag = holder;
            }
            else
            {
                // A recycled row is repopulated in full below, so the values of the item it showed
                // before are overwritten.
                holder = convertView.Tag as ViewHolder;
            }

            holder.name.Text = datas[position].Name;
            // The invariant culture formats the count the same way whatever the device locale is.
            holder.elementsNumber.Text = datas[position].ElementsNumber.ToString(CultureInfo.InvariantCulture);
            // When Visibility is true the row shows the ccs_point_list_item_ctrl_pt string, and
            // when it is false it shows the ccs_point_list_item_cog_pt string; both are read from
            // the context's resources.
            holder.visibility.Text = datas[position].Visibility ? context.Resources.GetString(Resource.String.ccs_point_list_item_ctrl_pt) : context.Resources.GetString(Resource.String.ccs_point_list_item_cog_pt) ;

            return convertView;
        }

        public override int Count
        {
            get
            {
                return datas.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // Every row reports id 0, so a row is identified by its position.
            return 0;
        }

        //Mandatory Methods
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        //Mandatory Methods
        public override BackgroundMapInfo this[int position]
        {
            get
            {
                return datas[position];
            }
        }
    }
}
