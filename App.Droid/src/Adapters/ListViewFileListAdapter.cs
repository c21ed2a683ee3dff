/*
 * Lists files as rows showing the name, creation time and size, taking each value from a
 * ReceiverFileInfo entry. GetView inflates a row and stores its three text views in a ViewHolder
 * on the view's Tag, reusing that holder when the list hands back a recycled view. The creation
 * time is converted to the device's local time, and UtilsUnitMethods.ShowSize turns the size into
 * text.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Utils.Pcl.Methods;
using Trimble.Ems.Definition;

namespace App.Droid.Adapters
{
    public class ListViewFileListAdapter : BaseAdapter<ReceiverFileInfo>
    {
        private Context context;
        private List<ReceiverFileInfo> datas;

        public ListViewFileListAdapter(Context context, List<ReceiverFileInfo> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that it can be stored in the row view's Tag.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView fileName;
            public TextView createTime;
            public TextView size;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(
                    Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_file_item, parent, false);
                holder = new ViewHolder();
                holder.fileName = convertView.FindViewById<TextView>(Resource.Id.lv_fl_item_name);
                holder.createTime = convertView.FindViewById<TextView>(Resource.Id.lv_fl_item_create_time);
                holder.size = convertView.FindViewById<TextView>(Resource.Id.lv_fl_item_size);
                convertView.Tag = holder;
                
            }
            else
            {
                // A recycled row gets all three fields rewritten below, so no text from its
                // previous file remains.
                holder = convertView.Tag as ViewHolder;
            }

            holder.fileName.Text = datas[position].FileName;
            // ToLocalTime converts the stored time to the device's time zone, and ToString without
            // a format uses the current culture's date and time pattern.
            holder.createTime.Text = datas[position].Created.ToLocalTime().ToString();
            // Size is cast to long before ShowSize turns it into display text.
            holder.size.Text = UtilsUnitMethods.ShowSize((long)datas[position].Size);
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
            // Every file row reports id 0, so callers go by position.
            return 0;
        }

        //Mandatory Methods
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        //Mandatory Methods
        public override ReceiverFileInfo this[int position]
        {
            get
            {
                return datas[position];
            }
        }
    }
}
