/*
 * Shows ImageTextChecked items with an icon, free text and a checkbox that mirrors each item's
 * isChecked. It derives from ArrayAdapter, which receives the same list and layout. GetView still
 * inflates its own row, and Count reads the held list directly. The checkbox is not clickable, so
 * a check changes by updating isChecked on the item and redrawing.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class ListViewImageTextCheckAdapter : ArrayAdapter<ImageTextChecked>
    {
        private Context context;

        private List<ImageTextChecked> items;

        /// <summary>
        /// The base adapter receives the same list instance that is stored in items.
        /// </summary>
        public ListViewImageTextCheckAdapter(Context context, List<ImageTextChecked> items) : base(context, Resource.Layout.item_image_text_checked, items)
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

                // Made non-clickable so the checkbox does not toggle on its own.
                viewHolder.check.Clickable = false;

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            viewHolder.image.SetImageResource(items[position].imageId);
            viewHolder.text.Text = items[position].text;
            // Set on every bind, so a recycled row never keeps the check state of its previous
            // item.
            viewHolder.check.Checked = items[position].isChecked;

            return convertView;
        }

        public override int Count
        {
            get { return items.Count; }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public ImageView image;
            public TextView text;
            public CheckBox check;
        }
    }
}
