/*
 * Fills list rows whose inflated root is a ViewGroup, writing the row's strings into its direct
 * TextView children in order. On first inflation every direct child gets a slot in the holder, and
 * children that are not TextViews are stored as null. Binding skips those nulls and advances a
 * separate string index only for real TextViews.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class ListViewAdapter : ArrayAdapter<List<string>>
    {
        Context context = null;
        int resId = 0;

        List<List<string>> items;

        public ListViewAdapter(Context context, int resId, List<List<string>> items)
            : base(context, resId, items)
        {
            this.context = context;
            this.resId = resId;

            this.items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;

            if (convertView == null)
            {
                // Inflated against parent without attaching, so the row root keeps its layout
                // parameters.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(resId, parent, false);

                viewHolder = new ViewHolder();

                ViewGroup viewGroup = (ViewGroup)convertView;
                for (int i = 0; i < viewGroup.ChildCount; i++)
                {
                    View v = viewGroup.GetChildAt(i);
                    viewHolder.textViewList.Add(v as TextView);
                }

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            // j counts filled TextViews, not children. With children TextView, ImageView,
            // TextView, the strings at indices 0 and 1 are used. Each row's list must hold at
            // least as many strings as the row has TextView children.
            int j = 0;
            for (int i = 0; i < viewHolder.textViewList.Count; i++)
            {
                TextView tv = viewHolder.textViewList[i];

                if (tv != null)
                {
                    tv.Text = items[position][j];
                    j++;
                }
            }

            return convertView;
        }

        public override int Count
        {
            get { return items.Count; }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public List<TextView> textViewList = new List<TextView>();
        }
    }
}
