/*
 * Lists FileSystemInfo entries as rows from the item_image_text_checked layout, showing a folder
 * or file icon and the entry's name. The row's checkbox is found and made non-clickable at
 * inflation, then hidden on every bind, so this layout shows no check here. Rows are recycled
 * through a ViewHolder kept in the view's Tag.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.Methods;
using System.Collections.Generic;
using System.IO;

namespace Base.Droid.Adapters
{
    public class ListViewFileManagerAdapter : BaseAdapter<FileSystemInfo>
    {
        private Context context;
        private List<FileSystemInfo> items;

        public ListViewFileManagerAdapter(Context context, List<FileSystemInfo> items)
        {
            this.context = context;
            this.items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.item_image_text_checked, parent, false);

                viewHolder = new ViewHolder();

                viewHolder.image = convertView.FindViewById<ImageView>(Resource.Id.image_text_checked_image);
                viewHolder.text = convertView.FindViewById<TextView>(Resource.Id.image_text_checked_text);
                viewHolder.check = convertView.FindViewById<CheckBox>(Resource.Id.image_text_checked_checked);

                // Made non-clickable so the checkbox does not handle taps itself.
                viewHolder.check.Clickable = false;

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            // The icon depends only on IsDirectory. Name is the last path component that
            // FileSystemInfo reports, not the full path.
            viewHolder.image.SetImageResource(items[position].IsDirectory() ? Resource.Drawable.ic_view_folder_default : Resource.Drawable.ic_view_file_default);
            viewHolder.text.Text = items[position].Name;

            // Hidden on every bind, not only at inflation.
            viewHolder.check.Visibility = ViewStates.Gone;

            return convertView;
        }

        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Every position reports the same id, 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Returns null for every position; the typed indexer below returns the entry.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override FileSystemInfo this[int position]
        {
            get { return items[position]; }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public ImageView image;
            public TextView text;
            public CheckBox check;
        }
    }
}
