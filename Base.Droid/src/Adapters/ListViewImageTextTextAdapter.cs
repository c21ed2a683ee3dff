/*
 * Binds ImageTextText items to rows from item_image_text_text with one image and two labels, all
 * taken from resource ids. The three views are found once at inflation and kept in a ViewHolder in
 * the row's Tag. A recycled row is then only rebound with the new item's ids.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class ListViewImageTextTextAdapter : BaseAdapter<ImageTextText>
    {
        private Context context;
        private List<ImageTextText> items;

        public ListViewImageTextTextAdapter(Context context, List<ImageTextText> items)
        {
            this.context = context;
            this.items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.item_image_text_text, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.image = convertView.FindViewById<ImageView>(Resource.Id.image_text_text_image);
                viewHolder.text0 = convertView.FindViewById<TextView>(Resource.Id.image_text_text_text0);
                viewHolder.text1 = convertView.FindViewById<TextView>(Resource.Id.image_text_text_text1);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            // The image, the first label and the second label are filled in that order from
            // imageId, text0Id and text1Id.
            viewHolder.image.SetImageResource(items[position].imageId);
            // SetText with an int looks up a string resource, so text0Id and text1Id must both be
            // valid resource ids.
            viewHolder.text0.SetText(items[position].text0Id);
            viewHolder.text1.SetText(items[position].text1Id);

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

        public override ImageTextText this[int position]
        {
            get { return items[position]; }
        }


        private class ViewHolder : Java.Lang.Object
        {
            public ImageView image;
            public TextView text0;
            public TextView text1;
        }
    }
}
