/*
 * Shows TextImage items as a label and an image from item_text_image. The label comes from a
 * string resource when textId is positive and from the plain text field otherwise. The image
 * always comes from imageId.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class ListViewTextImageAdapter : BaseAdapter<TextImage>
    {
        private Context context;

        private List<TextImage> items;

        public ListViewTextImageAdapter(Context context, List<TextImage> items)
        {
            this.context = context;
            this.items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.item_text_image, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.text = convertView.FindViewById<TextView>(Resource.Id.text_image_text);
                viewHolder.image = convertView.FindViewById<ImageView>(Resource.Id.text_image_image);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            // For example, textId 0 falls back to text, so items built from runtime strings keep
            // textId at 0 or below.
            if (items[position].textId > 0)
                viewHolder.text.SetText(items[position].textId);
            else
                viewHolder.text.Text = items[position].text;

            viewHolder.image.SetImageResource(items[position].imageId);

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

        public override TextImage this[int position]
        {
            get { return items[position]; }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView text;
            public ImageView image;
        }
    }
}
