/*
 * Shows ImageText items as an icon and a label, both taken from resource ids. The textNormalSize
 * flag, fixed at construction, chooses between the item_image_text_normal and item_image_text
 * layouts. Both layouts must contain the image_text_image and image_text_text ids, because the
 * same lookups are used for either one.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class ListViewImageTextAdapter : BaseAdapter<ImageText>
    {
        private Context context;
        private List<ImageText> items;

        /// <summary>
        /// Set only in the constructor, so every recycled row comes from the same layout.
        /// </summary>
        private bool textNormalSize;

        public ListViewImageTextAdapter(Context context, List<ImageText> items, bool textNormalSize = false)
        {
            this.context = context;
            this.items = items;

            this.textNormalSize = textNormalSize;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(textNormalSize ? Resource.Layout.item_image_text_normal : Resource.Layout.item_image_text, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.image = convertView.FindViewById<ImageView>(Resource.Id.image_text_image);
                viewHolder.text = convertView.FindViewById<TextView>(Resource.Id.image_text_text);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            viewHolder.image.SetImageResource(items[position].imageId);
            // SetText with an int looks up a string resource, so textId must be a valid resource
            // id.
            viewHolder.text.SetText(items[position].textId);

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
        /// Returns null for every position; the typed indexer below returns the item.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override ImageText this[int position]
        {
            get { return items[position]; }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public ImageView image;
            public TextView text;
        }
    }
}
