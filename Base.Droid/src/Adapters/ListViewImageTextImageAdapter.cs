/*
 * Binds ImageTextImage items to rows from item_image_text_image, each holding two images and a
 * label, all three taken from resource ids. A ViewHolder in the row's Tag keeps the three views
 * found at first inflation. A recycled row therefore only receives new ids.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class ListViewImageTextImageAdapter : BaseAdapter<ImageTextImage>
    {
        private Context context;
        private List<ImageTextImage> items;

        public ListViewImageTextImageAdapter(Context context, List<ImageTextImage> items)
        {
            this.context = context;
            this.items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.item_image_text_image, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.image0 = convertView.FindViewById<ImageView>(Resource.Id.image_text_image_image0);
                viewHolder.image1 = convertView.FindViewById<ImageView>(Resource.Id.image_text_image_image1);
                viewHolder.text = convertView.FindViewById<TextView>(Resource.Id.image_text_image_text);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            // image0Id fills image0 and image1Id fills image1; both must be valid drawable ids for
            // every item.
            viewHolder.image0.SetImageResource(items[position].image0Id);
            viewHolder.image1.SetImageResource(items[position].image1Id);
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

        public override ImageTextImage this[int position]
        {
            get { return items[position]; }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public ImageView image0;
            public ImageView image1;
            public TextView text;
        }
    }
}
