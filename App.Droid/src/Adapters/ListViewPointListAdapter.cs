/*
 * Binds PointCheck entries to ListView rows. Each row shows a point's name, local update time,
 * selection check box, code, type and control-point text. It also shows either grid coordinates
 * (north, east, elevation) or geographic ones (latitude, longitude, height). GetView inflates a
 * row only when none is recycled and caches its child views in a ViewHolder on Tag. On every call
 * it rewrites each field and each visibility, because a recycled row may have last shown a point
 * of the other coordinate kind. The point's own coordinate type decides first; for non-grid points
 * the constructor's isGrid flag decides.
 */
using System.Collections.Generic;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using DistanceTextView = Base.Droid.CustomViews.DistanceTextView;
using AngleTextView = Base.Droid.CustomViews.AngleTextView;
using TextView = Android.Widget.TextView;
using App.Droid.Utils;
using Methods = App.Droid.Methods;

namespace App.Droid.Adapters
{
    public class ListViewPointListAdapter : BaseAdapter<PointCheck>
    {
        private Context context;
        private List<PointCheck> datas;
        /// <summary>
        /// Fixed at construction and read only for points whose coordinate type is not grid,
        /// choosing between the grid rows and the latitude/longitude/height rows for them.
        /// </summary>
        private bool isGrid;
        /// <summary>
        /// Public and read on every bind, so a change takes effect on each row the next time
        /// GetView fills it.
        /// </summary>
        public bool isCheckVisible;

        public ListViewPointListAdapter(Context context, List<PointCheck> datas, bool isGrid)
        {
            this.context = context;
            this.datas = datas;
            this.isGrid = isGrid;
        }

        #region IAdapter
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                // attachToRoot is false; the ListView attaches the returned row itself.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.ListViewPointListLayout, parent, false);
                holder = new ViewHolder();

                holder.ptName = convertView.FindViewById<TextView>(Resource.Id.ptNameText);
                holder.ptDateTime = convertView.FindViewById<TextView>(Resource.Id.ptDateTimeText);
                holder.ptCheck = convertView.FindViewById<CheckBox>(Resource.Id.ptCheck);
                // Non-clickable, so the box only displays IsChecked and taps reach the row.
                holder.ptCheck.Clickable = false;
                if (isCheckVisible)
                {
                    holder.ptCheck.Visibility = ViewStates.Visible;
                }
                else
                {
                    holder.ptCheck.Visibility = ViewStates.Gone;
                }
                holder.ptCode = convertView.FindViewById<TextView>(Resource.Id.ptCodeText);
                holder.ptType = convertView.FindViewById<TextView>(Resource.Id.ptTypeText);
                holder.ctrlPt = convertView.FindViewById<TextView>(Resource.Id.ptCtrlText);

                holder.north = convertView.FindViewById<DistanceTextView>(Resource.Id.ptNorthText);
                holder.east = convertView.FindViewById<DistanceTextView>(Resource.Id.ptEastText);
                holder.elev = convertView.FindViewById<DistanceTextView>(Resource.Id.ptHeightText);
                holder.lat = convertView.FindViewById<AngleTextView>(Resource.Id.ptLatText);
                holder.lon = convertView.FindViewById<AngleTextView>(Resource.Id.ptLonText);
                holder.height = convertView.FindViewById<DistanceTextView>(Resource.Id.ptHText);

                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            holder.ptName.Text = datas[position].point.Name;
            // Converted to local time, then formatted with the invariant culture, so date order
            // and separators do not follow the device locale.
            holder.ptDateTime.Text = datas[position].point.UpdateTime.ToLocalTime().ToString(CultureInfo.InvariantCulture);
            // Set again on every bind because isCheckVisible may have changed since this row was
            // inflated.
            if (isCheckVisible)
            {
                holder.ptCheck.Visibility = ViewStates.Visible;
            }
            else
            {
                holder.ptCheck.Visibility = ViewStates.Gone;
            }
            holder.ptCheck.Checked = datas[position].IsChecked;
            holder.ptCode.Text = datas[position].point.Code;
            // The type and control-point texts come from helper methods that receive the point and
            // the app resources.
            holder.ptType.Text = Methods.AtomTypeParseMethods.GetPointType(datas[position].point, context.Resources);
            holder.ctrlPt.Text = Methods.AtomValidateMethods.IsCtrlPoint(datas[position].point, context.Resources);

            // Points stored in grid coordinates always show the grid rows, whatever isGrid says.
            // Visibility is toggled on each text view's parent, so a whole coordinate row, not
            // just its value, appears or disappears.
            if (datas[position].point.CoordinateType == Trimble.Ems.Definition.CoordinateType.Grid)
            {
                // For an angle-only point the grid fields are cleared to empty text instead of
                // showing its stored north, east and elevation.
                if (Methods.AtomValidateMethods.IsAngleOnlyPoint(datas[position].point, context.Resources))
                {
                    holder.north.DistanceText = string.Empty;
                    holder.east.DistanceText = string.Empty;
                    holder.elev.DistanceText = string.Empty;
                }
                else
                {
                    holder.north.DistanceText = datas[position].point.North.ToString(CultureInfo.InvariantCulture);
                    holder.east.DistanceText = datas[position].point.East.ToString(CultureInfo.InvariantCulture);
                    holder.elev.DistanceText = datas[position].point.Elevation.ToString(CultureInfo.InvariantCulture);
                }
                ((View)holder.north.Parent).Visibility = ViewStates.Visible;
                ((View)holder.east.Parent).Visibility = ViewStates.Visible;
                ((View)holder.elev.Parent).Visibility = ViewStates.Visible;
                ((View)holder.lat.Parent).Visibility = ViewStates.Gone;
                ((View)holder.lon.Parent).Visibility = ViewStates.Gone;
                ((View)holder.height.Parent).Visibility = ViewStates.Gone;
            }
            else
            {
                // Non-grid points follow the adapter's isGrid choice: true shows north, east and
                // elevation, false shows latitude, longitude and height.
                if (isGrid)
                {
                    ((View)holder.north.Parent).Visibility = ViewStates.Visible;
                    ((View)holder.east.Parent).Visibility = ViewStates.Visible;
                    ((View)holder.elev.Parent).Visibility = ViewStates.Visible;
                    ((View)holder.lat.Parent).Visibility = ViewStates.Gone;
                    ((View)holder.lon.Parent).Visibility = ViewStates.Gone;
                    ((View)holder.height.Parent).Visibility = ViewStates.Gone;

                    // Written with the invariant culture, e.g. an elevation of 101.25 becomes
                    // "101.25" on any device locale.
                    holder.north.DistanceText = datas[position].point.North.ToString(CultureInfo.InvariantCulture);
                    holder.east.DistanceText = datas[position].point.East.ToString(CultureInfo.InvariantCulture);
                    holder.elev.DistanceText = datas[position].point.Elevation.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    ((View)holder.north.Parent).Visibility = ViewStates.Gone;
                    ((View)holder.east.Parent).Visibility = ViewStates.Gone;
                    ((View)holder.elev.Parent).Visibility = ViewStates.Gone;
                    ((View)holder.lat.Parent).Visibility = ViewStates.Visible;
                    ((View)holder.lon.Parent).Visibility = ViewStates.Visible;
                    ((View)holder.height.Parent).Visibility = ViewStates.Visible;

                    // Latitude and longitude go to angle views, while height goes to a distance
                    // view like the grid values.
                    holder.lat.AngleText = datas[position].point.Latitude.ToString(CultureInfo.InvariantCulture);
                    holder.lon.AngleText = datas[position].point.Longitude.ToString(CultureInfo.InvariantCulture);
                    holder.height.DistanceText = datas[position].point.Height.ToString(CultureInfo.InvariantCulture);
                }
            }

            return convertView;
        }

        /// <summary>
        /// Caches the twelve child views found at inflate time; it derives from Java.Lang.Object so
        /// it can sit in the row's Tag.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView ptName;
            public TextView ptDateTime;
            public CheckBox ptCheck;
            public TextView ptCode;
            public TextView ptType;
            public TextView ctrlPt;
            public DistanceTextView north;
            public DistanceTextView east;
            public DistanceTextView elev;
            public AngleTextView lat;
            public AngleTextView lon;
            public DistanceTextView height;
        }
        public override int Count
        {
            // Reads the list passed to the constructor directly, so additions or removals to that
            // list change the count.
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
        public override PointCheck this[int position]
        {
            get
            {
                return datas[position];
            }
        }
        #endregion
    }
}
