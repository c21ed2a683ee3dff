/*
 * Binds a list of horizontal alignments to ListView rows. Each row shows the name, define method,
 * start point, an optional start azimuth, the start and end stations, the length and the interval.
 * GetView inflates the row layout only when Android passes no recycled view. It caches the child
 * views in a ViewHolder kept in the row's Tag, so a reused row is only rebound. The adapter holds
 * the caller's list by reference, so Count, the indexer and the rows all follow that same list.
 */
namespace App.Droid.Adapters
{
    using System.Collections.Generic;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using Base.Droid.CustomViews;
    using Methods;
    using Services.Pcl.Roads;
    using System.Globalization;

    public class ListViewAlignmentListAdapter : BaseAdapter<AlignmentHorizontal>
    {
        private Context context;
        /// <summary>
        /// The caller's list itself, not a copy; Count, the indexer and GetView all index into it
        /// by position.
        /// </summary>
        private List<AlignmentHorizontal> datas;

        public ListViewAlignmentListAdapter(Context context, List<AlignmentHorizontal> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// A recycled convertView skips inflation and FindViewById. Every call rewrites each field,
        /// so no text from the row's previous item survives reuse.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;
            if (convertView == null)
            {
                // Passing attachToRoot false lets the ListView add the row itself while the
                // parent's layout params are still applied.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_alignment_item, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.name = convertView.FindViewById<TextView>(Resource.Id.textViewAlignmentListName);
                viewHolder.method = convertView.FindViewById<TextView>(Resource.Id.textViewAlignmentListMethod);
                viewHolder.startPoint = convertView.FindViewById<TextView>(Resource.Id.textViewAlignmentListStartPoint);
                viewHolder.startAzimuth = convertView.FindViewById<AngleTextView>(Resource.Id.textViewAlignmentListStartAzimuth);
                viewHolder.startStation = convertView.FindViewById<StationTextView>(Resource.Id.textViewAlignmentListStartStation);
                viewHolder.endStation = convertView.FindViewById<StationTextView>(Resource.Id.textViewAlignmentListEndStation);
                viewHolder.length = convertView.FindViewById<DistanceTextView>(Resource.Id.textViewAlignmentListLength);
                viewHolder.interval = convertView.FindViewById<DistanceTextView>(Resource.Id.textViewAlignmentListInterval);
                // The else branch casts Tag back to ViewHolder, so every row view handed to this
                // adapter must first have come through this branch.
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            viewHolder.name.Text = datas[position].Name;
            // The define method enum is turned into a localized label using the app's resources.
            viewHolder.method.Text = AtomTypeParseMethods.GetAlignmentHorizontalDefineMethodString(context.Resources, datas[position].horizontalDefineMethod);
            // Element 0 is read unconditionally, so each alignment needs at least one element. A
            // null start point clears the field rather than leaving a recycled row's name.
            if (datas[position].alignmentHorizontalElements[0].startPoint != null)
            {
                viewHolder.startPoint.Text = datas[position].alignmentHorizontalElements[0].startPoint .Name;
            }
            else
            {
                viewHolder.startPoint.Text = string.Empty;
            }
            // The start azimuth only applies to alignments defined by start point and azimuth.
            // Otherwise its parent container is hidden, which also hides any stale azimuth text on
            // a recycled row.
            if (datas[position].horizontalDefineMethod == AlignmentHorizontalDefineMethod.StartPointAzimuth)
            {
                viewHolder.startAzimuth.AngleText = datas[position].alignmentHorizontalElements[0].azimuth.ToString(CultureInfo.InvariantCulture);
                ((View)viewHolder.startAzimuth.Parent).Visibility = ViewStates.Visible;
            }
            else
            {
                ((View)viewHolder.startAzimuth.Parent).Visibility = ViewStates.Gone;
            }
            // Invariant culture keeps '.' as the decimal mark whatever the device locale before
            // the custom text views receive the string.
            viewHolder.startStation.DistanceText = datas[position].StartStation.ToString(CultureInfo.InvariantCulture);
            viewHolder.endStation.DistanceText = datas[position].EndStation.ToString(CultureInfo.InvariantCulture);
            // Length is derived rather than stored: stations 100 and 350.5 show a length of 250.5.
            viewHolder.length.DistanceText = (datas[position].EndStation - datas[position].StartStation).ToString(CultureInfo.InvariantCulture);
            viewHolder.interval.DistanceText = datas[position].Interval.ToString(CultureInfo.InvariantCulture);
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

        /// <summary>
        /// Typed access to the same list GetView reads from.
        /// </summary>
        public override AlignmentHorizontal this[int position]
        {
            get { return datas[position]; }
        }
        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag only holds Java objects.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView name;
            public TextView method;
            public TextView startPoint;
            public AngleTextView startAzimuth;
            public StationTextView startStation;
            public StationTextView endStation;
            public DistanceTextView length;
            public DistanceTextView interval;
        }
    }
}
