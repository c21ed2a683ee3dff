/*
 * Shows a list of NameChecked items as rows with a name and a checkbox, built from the
 * item_name_checked layout. GetView inflates a row only when no recycled one is given, keeping its
 * two child views in a ViewHolder on the row's Tag so reuse skips the lookups. Count and GetView
 * read the same list that was given to the base adapter.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;

namespace Base.Droid.Adapters
{
    public class NameCheckedAdapter : ArrayAdapter<NameChecked>
    {
        private Context context;
        private List<NameChecked> nameCheckeds;

        public NameCheckedAdapter(Context context, List<NameChecked> nameCheckeds) 
            : base(context, Resource.Layout.item_name_checked, nameCheckeds)
        {
            this.context = context;
            this.nameCheckeds = nameCheckeds;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            var view = convertView;

            // recycle object
            if (view == null)
            {
                view = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.item_name_checked, parent, false);

                holder = new ViewHolder();
                holder.text = view.FindViewById<TextView>(Resource.Id.name_check_name);
                holder.check = view.FindViewById<CheckBox>(Resource.Id.name_check_check);
                // The checkbox only shows the item's Checked value; taps on it do not toggle it.
                holder.check.Clickable = false;
                view.Tag = holder;
            }
            else
            {
                holder = view.Tag as ViewHolder;
            }
           
            // set text
            if (nameCheckeds.Count > 0)
            {
                holder.text.Text = nameCheckeds[position].Name;
                holder.check.Checked = nameCheckeds[position].Checked;
            }
            else
            {
                holder.text.Text = string.Empty;
                holder.check.Checked = false;
            }

            // Visibility is set on every call because a recycled row keeps whatever the previous
            // item left; Gone also frees the checkbox's space in the row.
            if(nameCheckeds[position].IsCheckedShown)
            {
                holder.check.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.check.Visibility = ViewStates.Gone;
            }

            return view;
        }

        public override int Count
        {
            get
            {
                return nameCheckeds.Count;
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object so that it can be stored in View.Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView text;
            public CheckBox check;
        }
        
    }
}
