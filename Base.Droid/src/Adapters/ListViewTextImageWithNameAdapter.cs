/*
 * Shows TextImageWithName items in the same item_text_image row used by the plain TextImage
 * adapter, reading the label from the nested textName. The label is a string resource when
 * textName.textId is positive and textName.text otherwise. The image always comes from imageId.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class ListViewTextImageWithNameAdapter : BaseAdapter<TextImageWithName>
    {
        private Context context;

        private List<TextImageWithName> items;

        public ListViewTextImageWithNameAdapter(Context context, List<TextImageWithName> items)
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

            // For example, textName.textId 0 uses textName.text. textName must be set on every
            // item, since its fields are read without a check.
            if (items[position].textName.textId > 0)
                viewHolder.text.SetText(items[position].textName.textId);
            else
                viewHolder.text.Text = items[position].textName.text;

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

        public override TextImageWithName this[int position]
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
