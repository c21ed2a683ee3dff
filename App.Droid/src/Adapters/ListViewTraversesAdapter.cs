/*
 * Binds TraverseCheck entries to ListView rows showing the traverse name, a type label, the number
 * of points and the station sequence joined by arrows. Rows are inflated only when none is
 * recycled, with their views cached in a ViewHolder on Tag. Every field is rewritten on each
 * GetView call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;

namespace App.Droid.Adapters
{
    public class ListViewTraversesAdapter : BaseAdapter<TraverseCheck>
    {
        private Context context;
        private List<TraverseCheck> datas;
        /// <summary>
        /// Separator placed between stations in the points text and searched for when trimming the
        /// end.
        /// </summary>
        private string connection = " -> ";
        public bool isCheckVisible;

        public ListViewTraversesAdapter(Context context, List<TraverseCheck> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        #region IAdapter
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewTraverseListLayout, parent, false);
                holder = new ViewHolder();

                holder.name = convertView.FindViewById<TextView>(Resource.Id.traverseNameText);
                holder.type = convertView.FindViewById<TextView>(Resource.Id.traverseTypeText);
                holder.pointCount = convertView.FindViewById<TextView>(Resource.Id.traversePointCountText);
                holder.points = convertView.FindViewById<TextView>(Resource.Id.traversePointsText);

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            holder.name.Text = datas[position].traverse.Name;
            // The type label comes from a helper that receives the app resources along with the
            // traverse type.
            holder.type.Text = Methods.AtomTypeParseMethods.GetTraverseTypeString(context.Resources, datas[position].traverse.TraverseType);

            // Formatted with the invariant culture, e.g. 12 points shows as "12".
            holder.pointCount.Text = datas[position].traverse.Points.Count.ToString(CultureInfo.InvariantCulture);
            // Cleared first because a recycled row still holds the previous traverse's sequence
            // and the loop below appends to the current text.
            holder.points.Text = string.Empty;
            // Each station's string form is appended followed by the separator, e.g. stations A,
            // B, C give "A -> B -> C -> ".
            datas[position].traverse.Points.ForEach(x => holder.points.Text += x.Station + connection);

            // Cuts from the last separator to the end, so the example becomes "A -> B -> C". A
            // traverse with no points leaves the text empty and skips this step.
            if (holder.points.Text.Contains(connection))
            {
                holder.points.Text = holder.points.Text.Remove(holder.points.Text.LastIndexOf(connection));
            }

            return convertView;
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView name;
            public TextView type;
            public TextView pointCount;
            public TextView points;
        }
        public override int Count
        {
            get { return datas.Count; }
        }

        public override long GetItemId(int position)
        {
            // Every row reports id 0.
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Typed access to the entry at position; GetItem above returns null.
        /// </summary>
        public override TraverseCheck this[int position]
        {
            get
            {
                return datas[position];
            }
        }
        #endregion
    }
}
