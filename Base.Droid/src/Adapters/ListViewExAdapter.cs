/*
 * Binds rows of strings to rows built from child TextViews, with alternating background shades and
 * optional fixed column widths. When a child is a DistanceTextView, AngleTextView or AreaTextView,
 * its string goes through that type's own text property; otherwise it goes through plain Text.
 * Callers set the public isPair to stripe rows in pairs and maxList to give each column a pixel
 * width. Both fields are read on every GetView, so changes show on the next redraw.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Base.Droid.CustomViews;
using System.Collections.Generic;

namespace Base.Droid.Adapters
{
    public class ListViewExAdapter : BaseAdapter<List<string>>
    {
        Context context = null;
        int resId = 0;

        List<List<string>> datas;
        /// <summary>
        /// When true, two consecutive rows share one shade.
        /// </summary>
        public bool isPair;

        /// <summary>
        /// Column widths in pixels. They are applied only when the list's count equals the row's
        /// child count.
        /// </summary>
        public List<int> maxList;

        public ListViewExAdapter(Context context, int resId, List<List<string>> datas, bool isPair = false)
        {
            this.context = context;
            this.resId = resId;

            this.datas = datas;
            this.isPair = isPair;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(resId, parent, false);

                viewHolder = new ViewHolder();

                ViewGroup viewGroup = (ViewGroup)convertView;
                for (int i = 0; i < viewGroup.ChildCount; i++)
                {
                    View v = viewGroup.GetChildAt(i);
                    // Every child keeps its own slot, so the string at index i goes to child i.
                    viewHolder.textViewList.Add(v as TextView);
                }

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            int temp = 0;

            // With isPair, positions 0 and 1 map to 0 and positions 2 and 3 map to 1, so the shade
            // changes every two rows. Without it, the shade changes every row.
            if (isPair)
                temp = position / 2;
            else
                temp = position;

            // Even groups get the 20 percent shade and odd groups the 05 percent shade. For
            // example, with isPair, position 5 gives temp 2, which is an even group.
            if (temp % 2 == 0)
                convertView.SetBackgroundResource(Resource.Color.transparent_20_percent);
            else
                convertView.SetBackgroundResource(Resource.Color.transparent_05_percent);

            for (int i = 0; i < viewHolder.textViewList.Count; i++)
            {
                // The custom view types are tested first; any other child gets the string through
                // plain Text.
                if (viewHolder.textViewList[i] is Base.Droid.CustomViews.DistanceTextView)
                    (viewHolder.textViewList[i] as Base.Droid.CustomViews.DistanceTextView).DistanceText = datas[position][i];
                else if (viewHolder.textViewList[i] is Base.Droid.CustomViews.AngleTextView)
                    (viewHolder.textViewList[i] as Base.Droid.CustomViews.AngleTextView).AngleText = datas[position][i];
                else if (viewHolder.textViewList[i] is Base.Droid.CustomViews.AreaTextView)
                    (viewHolder.textViewList[i] as Base.Droid.CustomViews.AreaTextView).AreaText = datas[position][i];
                else
                    viewHolder.textViewList[i].Text = datas[position][i];

                // Rechecked for each cell. For example, maxList {120, 80} on a two-child row gives
                // widths of 120 px and 80 px with wrap-content height. The LinearLayout parameters
                // assume the row root is a LinearLayout.
                if (maxList != null && maxList.Count == viewHolder.textViewList.Count)
                {
                    LinearLayout.LayoutParams neededLayout = new LinearLayout.LayoutParams(maxList[i], ViewGroup.LayoutParams.WrapContent);
                    viewHolder.textViewList[i].LayoutParameters = neededLayout;
                }
            }

            return convertView;
        }

        public override int Count
        {
            get { return datas.Count; }
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override List<string> this[int position]
        {
            get { return datas[position]; }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public List<TextView> textViewList = new List<TextView>();
        }
    }
}
