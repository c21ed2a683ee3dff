/*
 * Binds a list of ArcPoco arcs to rows of an Android list. GetView inflates
 * list_view_arc_row_layout only when no recycled row is offered, caches its fourteen child views
 * in a ViewHolder kept on the row's Tag, and then fills them from the arc at the given position.
 * Distances, station and angles are passed to the custom text views as invariant-culture strings,
 * and enum values become resource strings through AtomTypeParseMethods. The arc's ArcType then
 * decides which of the direction, center-at-chord, center-point and arc-point containers are
 * shown.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Base.Droid.CustomViews;
using Services.Pcl.Poco;

using Services.Pcl.Utils;
using Utils.Pcl;
using App.Droid.Utils;
using App.Droid.Methods;
using Base.Droid.Utils;
using System.Globalization;


namespace App.Droid.Adapters
{
    public class ListViewArcListAdapter : BaseAdapter<ArcPoco>
    {


        /// <summary>
        /// Supplies the LayoutInflater for new rows and the Resources that AtomTypeParseMethods
        /// uses to turn enum values into label strings.
        /// </summary>
        Context context;
        /// <summary>
        /// Holds the caller's list itself, not a copy, so Count, the indexer and GetView all index
        /// into it, and every position must stay below datas.Count.
        /// </summary>
        List<ArcPoco> datas;
        #region constructor

        public ListViewArcListAdapter(Context context, List<ArcPoco> datas)
        {
            this.context = context;
            this.datas = datas;

        }

        #endregion

        #region BaseAdapter Methods

        /// <summary>
        /// Uses the holder pattern: a null convertView means there is no row to recycle, so one is
        /// inflated and its child views are looked up once; a non-null one comes from an earlier
        /// call and already carries its holder in Tag.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                // With attachToRoot set to false, the row takes its layout params from parent but
                // is returned unattached, so the list can add it itself.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.list_view_arc_row_layout, parent, false);
                holder = new ViewHolder();
                holder.name = convertView.FindViewById<TextView>(Resource.Id.tx_arc_name);
                holder.type = convertView.FindViewById<TextView>(Resource.Id.tx_arc_type);
                holder.direction = convertView.FindViewById<TextView>(Resource.Id.tx_arc_direction);
                holder.centerAtChord = convertView.FindViewById<TextView>(Resource.Id.tx_arc_center_at_chord);
                holder.startPoint = convertView.FindViewById<TextView>(Resource.Id.tx_arc_start_point);
                holder.endPoint = convertView.FindViewById<TextView>(Resource.Id.tx_arc_end_point);
                holder.arcPoint = convertView.FindViewById<TextView>(Resource.Id.tx_arc_arc_point);
                holder.interval = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_arc_interval);
                holder.length = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_arc_length);
                holder.startStation = convertView.FindViewById<StationTextView>(Resource.Id.tx_arc_start_station);
                holder.centerPoint = convertView.FindViewById<TextView>(Resource.Id.tx_arc_center_point);
                holder.radius = convertView.FindViewById<DistanceTextView>(Resource.Id.tx_arc_radius);
                holder.startAzimuth = convertView.FindViewById<AngleTextView>(Resource.Id.tx_arc_start_azimuth);
                holder.endAzimuth = convertView.FindViewById<AngleTextView>(Resource.Id.tx_arc_end_azimuth);

                // Tag accepts only a Java.Lang.Object, which is why ViewHolder derives from it.
                convertView.Tag = holder;
            }
            else
            {
                holder = (convertView.Tag as ViewHolder);
            }

            holder.name.Text = datas[position].Name;
            holder.type.Text = AtomTypeParseMethods.GetArcTypeString(context.Resources, datas[position].ArcType);
            holder.direction.Text = AtomTypeParseMethods.GetLineDirectionString(context.Resources, datas[position].Direction);
            holder.centerAtChord.Text = AtomTypeParseMethods.GetArcCenterLiesAtChordString(context.Resources, datas[position].ArcCenterLiesAtChord);
            
            // Point references may be null, so each point name is written only when that point
            // exists.
            if(datas[position].StartPoint != null)
                holder.startPoint.Text = datas[position].StartPoint.Name;
            if (datas[position].EndPoint != null)
                holder.endPoint.Text = datas[position].EndPoint.Name;

            if (datas[position].ArcPoint != null)
                holder.arcPoint.Text = datas[position].ArcPoint.Name;

            // InvariantCulture keeps a dot as the decimal separator whatever the device locale, so
            // 12.5 becomes "12.5" and not "12,5", and the custom view gets a stable raw number to
            // format.
            holder.interval.DistanceText = datas[position].Interval.ToString(CultureInfo.InvariantCulture);
            holder.length.DistanceText = datas[position].Length.ToString(CultureInfo.InvariantCulture);
            holder.startStation.DistanceText = datas[position].StartStation.ToString(CultureInfo.InvariantCulture);

            if (datas[position].CenterPoint != null)
                holder.centerPoint.Text = datas[position].CenterPoint.Name;

            holder.radius.DistanceText = datas[position].Radius.ToString(CultureInfo.InvariantCulture);
            // Each stored angle is converted by TransformCartesianAngleAndGeographicAngle before
            // display; this start azimuth field is filled from EndAngle, and the end azimuth field
            // below from StartAngle.
            holder.startAzimuth.AngleText = PlateauService.cogoService.TransformCartesianAngleAndGeographicAngle(datas[position].EndAngle).ToString(CultureInfo.InvariantCulture);
            holder.endAzimuth.AngleText = PlateauService.cogoService.TransformCartesianAngleAndGeographicAngle(datas[position].StartAngle).ToString(CultureInfo.InvariantCulture);

            // Visibility is set on each field's parent, so the whole container holding that field
            // is shown or collapsed. A deflection arc shows direction and center-at-chord, a
            // center arc shows direction and center point, and a point arc shows only the arc
            // point.
            if (datas[position].ArcType == ArcType.ArcDeflection)
            {
                ((View)holder.direction.Parent).Visibility = ViewStates.Visible;
                ((View)holder.centerAtChord.Parent).Visibility = ViewStates.Visible;
                ((View)holder.centerPoint.Parent).Visibility = ViewStates.Gone;
                ((View)holder.arcPoint.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].ArcType == ArcType.ArcCenter)
            {
                ((View)holder.direction.Parent).Visibility = ViewStates.Visible;
                ((View)holder.centerAtChord.Parent).Visibility = ViewStates.Gone;
                ((View)holder.centerPoint.Parent).Visibility = ViewStates.Visible;
                ((View)holder.arcPoint.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].ArcType == ArcType.ArcPoint)
            {
                ((View)holder.direction.Parent).Visibility = ViewStates.Gone;
                ((View)holder.centerAtChord.Parent).Visibility = ViewStates.Gone;
                ((View)holder.centerPoint.Parent).Visibility = ViewStates.Gone;
                ((View)holder.arcPoint.Parent).Visibility = ViewStates.Visible;
            }
            return convertView;
        }

        public override int Count
        {
            get
            {
                return datas.Count;
            }
        }

        /// <summary>
        /// Every row reports id 0, and GetItem returns null for every position; the typed indexer
        /// below returns the ArcPoco itself.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override ArcPoco this[int position]
        {
            get
            {
                return datas[position];
            }
        }

        /// <summary>
        /// Keeps the looked-up child views of one inflated row, so rebinding a recycled row needs
        /// no FindViewById calls; its fields are filled once, when the row is inflated.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView name;
            public TextView type;
            public TextView direction;
            public TextView centerAtChord;
            public TextView startPoint;
            public TextView endPoint;
            public TextView arcPoint;
            public DistanceTextView interval;
            public DistanceTextView length;
            public StationTextView startStation;
            public TextView centerPoint;
            public DistanceTextView radius;
            public AngleTextView startAzimuth;
            public AngleTextView endAzimuth;
        }

        #endregion
    }
}
