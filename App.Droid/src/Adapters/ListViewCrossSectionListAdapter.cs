/*
 * Binds cross sections to ListView rows, showing name, optional road name, station, station point
 * and the counts of left and right edge points. GetView inflates a row only when no recycled view
 * is given, then caches its child views in a ViewHolder stored in the row's Tag. Every later call
 * rebinds all fields from the caller's list, which the adapter holds by reference.
 */
namespace App.Droid.Adapters
{
    using System.Collections.Generic;
    using Android.Content;
    using Android.Views;
    using Android.Widget;
    using Base.Droid.CustomViews;
    using Services.Pcl.Poco;
    using System.Globalization;

    public class ListViewCrossSectionListAdapter : BaseAdapter<CrossSectionPoco>
    {
        private Context context;
        /// <summary>
        /// The caller's list itself; Count, the indexer and GetView read it by position.
        /// </summary>
        private List<CrossSectionPoco> datas;

        public ListViewCrossSectionListAdapter(Context context, List<CrossSectionPoco> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// Reuses Android's recycled row when offered, so child lookups happen once per inflated
        /// row.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;
            if (convertView == null)
            {
                // attachToRoot false leaves adding the row to the ListView while keeping the
                // parent's layout params.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_cross_section_item, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.name = convertView.FindViewById<TextView>(Resource.Id.textViewCrossSectionListName);
                viewHolder.roadName = convertView.FindViewById<TextView>(Resource.Id.textViewCrossSectionListRoad);
                viewHolder.station = convertView.FindViewById<StationTextView>(Resource.Id.textViewCrossSectionListStation);
                viewHolder.stationPoint = convertView.FindViewById<TextView>(Resource.Id.textViewCrossSectionListStationPoint);
                viewHolder.leftEdgePointCount = convertView.FindViewById<TextView>(Resource.Id.textViewCrossSectionListLeftEdgeCount);
                viewHolder.rightEdgePointCount = convertView.FindViewById<TextView>(Resource.Id.textViewCrossSectionListRightEdgeCount);
                // Every row must pass through here, because the else branch casts Tag back to
                // ViewHolder.
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }


            viewHolder.name.Text = datas[position].Name;
            // An empty or whitespace-only road name hides the whole road container. This also
            // keeps a recycled row's previous road name from showing.
            if (!string.IsNullOrWhiteSpace(datas[position].RoadName))
            {
                viewHolder.roadName.Text = datas[position].RoadName;
                ((View)viewHolder.roadName.Parent).Visibility = ViewStates.Visible;
            }
            else
            {
                ((View)viewHolder.roadName.Parent).Visibility = ViewStates.Gone;
            }
            // Formatted with the invariant culture so the station text always uses '.' as its
            // decimal mark.
            viewHolder.station.DistanceText = datas[position].Station.ToString(CultureInfo.InvariantCulture);
            // A missing station point clears the text instead of leaving the recycled row's value.
            if (datas[position].StationPoint != null)
            {
                viewHolder.stationPoint.Text = datas[position].StationPoint.Name;
            }
            else
            {
                viewHolder.stationPoint.Text = string.Empty;
            }
            // Shows how many points each side holds, so LeftPoints and RightPoints must both be
            // non-null lists.
            viewHolder.leftEdgePointCount.Text = datas[position].LeftPoints.Count.ToString(CultureInfo.InvariantCulture);
            viewHolder.rightEdgePointCount.Text = datas[position].RightPoints.Count.ToString(CultureInfo.InvariantCulture);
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
        /// Typed access to the same list the rows are built from.
        /// </summary>
        public override CrossSectionPoco this[int position]
        {
            get { return datas[position]; }
        }

        /// <summary>
        /// Extends Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView name;
            public TextView roadName;
            public StationTextView station;
            public TextView stationPoint;
            public TextView leftEdgePointCount;
            public TextView rightEdgePointCount;
        }
    }
}
