/*
 * Fills job rows from JobListItem entries, writing each entry's strings into the row's text fields
 * in order and giving active entries a different background. The row layout's root is treated as a
 * container whose direct children are the cells, and the ViewHolder records those children once
 * per inflated view. GetView then walks that cached list on every call. It sets the background in
 * both branches, so recycled rows do not keep another job's state.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;

namespace App.Droid.Adapters
{
    public class ListViewJobAdapter : BaseAdapter<JobListItem>
    {
        private Context context;
        private List<JobListItem> items;

        public ListViewJobAdapter(Context context, List<JobListItem> items)
        {
            this.context = context;
            this.items = items;
        }

        class ViewHolder : Java.Lang.Object
        { 
            /// <summary>
            /// Holds one slot per direct child of the row root, in child order; children that are
            /// not TextViews are stored as null.
            /// </summary>
            public List<TextView> textViewList = new List<TextView>(); 
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_job_item, parent, false);
                holder = new ViewHolder();

                // The cast requires the layout's root to be a ViewGroup, and only its direct
                // children are collected, not nested ones.
                ViewGroup tableLayout = (ViewGroup)convertView;
                for (int i = 0; i<tableLayout.ChildCount; i++)
                {
                    View child = tableLayout.GetChildAt(i);
                    holder.textViewList.Add(child as TextView);
                }

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            // listIndex counts only real TextViews, so the entry's strings fill them in order and
            // skip non-text children. With children [TextView, divider, TextView] the list is [tv,
            // null, tv], so items[0] goes to the first view and items[1] goes to the third. The
            // entry's items must hold at least as many strings as there are TextViews.
            int listIndex = 0;
            for (int i = 0; i<holder.textViewList.Count; i++)
            {
                TextView textView = holder.textViewList[i];
                if (textView != null)
                {
                    textView.Text = items[position].items[listIndex];
                    listIndex++;
                }
            }
            // Both branches set a background, so a recycled row drops the previous job's
            // highlight.
            if (items[position].isActive)
            {
                convertView.SetBackgroundResource(Resource.Drawable.list_item_selected);
            }
            else
            {
                convertView.SetBackgroundResource(Resource.Drawable.list_item_default);
            }
            

            return convertView;
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // All rows report id 0, so a row is identified by its position.
            return 0;
        }

        //Mandatory Methods
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
        //Mandatory Methods
        public override JobListItem this[int position]
        {
            get
            {
                return items[position];
            }
        }
    }
}
