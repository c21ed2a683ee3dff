/*
 * Shows a list of transition curve records as rows in an Android list view, one row for each
 * record at the given position. The list view asks Count for the row total and calls GetView for
 * each visible row. GetView inflates a row the first time, caches its child views in a holder
 * stored in the row's Tag, and reuses that holder when the row is recycled. Every call rewrites
 * all ten fields, so a reused row keeps no stale values from its earlier record.
 */
namespace App.Droid.Adapters
{
    using System.Collections.Generic;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using Base.Droid.CustomViews;
    using Methods;
    using Services.Pcl.Poco;
    using System.Globalization;

    /// <summary>
    /// List adapter for transition curves. It holds the caller's list by reference.
    /// </summary>
    public class ListViewTransitionListAdapter : BaseAdapter<TransitionPoco>
    {
        private Context context;
        /// <summary>
        /// Count and the indexer read this list at every call, so they always reflect its current
        /// size and contents.
        /// </summary>
        private List<TransitionPoco> datas;

        public ListViewTransitionListAdapter(Context context, List<TransitionPoco> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;
            // A null convertView means there is no recycled row to reuse, so a new row is inflated
            // and its child views are looked up once.
            if (convertView == null)
            {
                // Passing parent with false lets the row take its layout parameters from the list
                // without being attached to it, because the list view attaches the returned row
                // itself.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_transition_item, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.name = convertView.FindViewById<TextView>(Resource.Id.textViewTransitionListName);
                viewHolder.type = convertView.FindViewById<TextView>(Resource.Id.textViewTransitionListType);
                viewHolder.direction = convertView.FindViewById<TextView>(Resource.Id.textViewTransitionListDirection);
                viewHolder.startPoint = convertView.FindViewById<TextView>(Resource.Id.textViewTransitionListStartPoint);
                viewHolder.azimuth = convertView.FindViewById<AngleTextView>(Resource.Id.textViewTransitionListAzimuth);
                viewHolder.length = convertView.FindViewById<DistanceTextView>(Resource.Id.textViewTransitionListLength);
                viewHolder.startRadius = convertView.FindViewById<DistanceTextView>(Resource.Id.textViewTransitionListStartRadius);
                viewHolder.endRadius = convertView.FindViewById<DistanceTextView>(Resource.Id.textViewTransitionListEndRadius);
                viewHolder.interval = convertView.FindViewById<DistanceTextView>(Resource.Id.textViewTransitionListInterval);
                viewHolder.startStation = convertView.FindViewById<StationTextView>(Resource.Id.textViewTransitionListStartStation);
                // Storing the holder in the Tag means later reuses of this row skip the
                // FindViewById lookups.
                convertView.Tag = viewHolder;
            }
            else
            {
                // The cast relies on every recycled row having come from the branch above, which
                // always sets a ViewHolder as the Tag.
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.name.Text = datas[position].Name;
            // Enum values are turned into localized text through the resources of the adapter's
            // context.
            viewHolder.type.Text = AtomTypeParseMethods.GetTransitionTypeString(context.Resources, datas[position].TransitionType);
            viewHolder.direction.Text = AtomTypeParseMethods.GetLineDirectionString(context.Resources, datas[position].Direction);
            if (datas[position].StartPoint != null)
            {
                viewHolder.startPoint.Text = datas[position].StartPoint.Name;
            }
            else
            {
                // Reset for recycled rows that previously showed a start point.
                viewHolder.startPoint.Text = string.Empty;
            }
            // Numbers are passed as invariant-culture strings. The custom text views are expected
            // to parse and format them for display.
            viewHolder.azimuth.AngleText = datas[position].Azimuth.ToString(CultureInfo.InvariantCulture);
            viewHolder.length.DistanceText = datas[position].Length.ToString(CultureInfo.InvariantCulture);
            viewHolder.startRadius.DistanceText = datas[position].StartRadius.ToString(CultureInfo.InvariantCulture);
            viewHolder.endRadius.DistanceText = datas[position].EndRadius.ToString(CultureInfo.InvariantCulture);
            // An infinite radius reads as a word, not as a number with the unit.
            if (double.IsInfinity(datas[position].StartRadius)) viewHolder.startRadius.Text = context.GetString(Resource.String.label_startRadiusMax);
            if (double.IsInfinity(datas[position].EndRadius)) viewHolder.endRadius.Text = context.GetString(Resource.String.label_endRadiusMax);
            viewHolder.interval.DistanceText = datas[position].Interval.ToString(CultureInfo.InvariantCulture);
            viewHolder.startStation.DistanceText = datas[position].StartStation.ToString(CultureInfo.InvariantCulture);
            return convertView;
        }

        public override int Count
        {
            // An empty list gives 0, and the list view then requests no rows.
            get { return datas.Count; }
        }

        public override long GetItemId(int position)
        {
            // GetItemId always returns 0 and GetItem always returns null. Items are reached only
            // through the typed indexer.
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// This reads the list directly, so a position outside 0 to Count - 1 throws
        /// ArgumentOutOfRangeException, as List indexing does.
        /// </summary>
        public override TransitionPoco this[int position]
        {
            get { return datas[position]; }
        }
        /// <summary>
        /// This derives from Java.Lang.Object because View.Tag only accepts Java objects in
        /// Xamarin.Android.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView name;
            public TextView type;
            public TextView direction;
            public TextView startPoint;
            public AngleTextView azimuth;
            public DistanceTextView length;
            public DistanceTextView startRadius;
            public DistanceTextView endRadius;
            public DistanceTextView interval;
            public StationTextView startStation;
        }
    }
}
