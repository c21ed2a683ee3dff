/*
 * Shows a list of PointCheck entries as rows with a point's name, a check box that mirrors
 * IsChecked, and north, east and elevation values in DistanceTextView fields. The first time a row
 * is inflated, GetView caches its child views in a ViewHolder on the view's Tag, then reuses that
 * holder for recycled rows. The code, type and control-point fields are still filled on every
 * call, but their parent views are hidden when the row is created, so they never appear. This
 * adapter only reads the check state and never writes IsChecked.
 */
using System.Collections.Generic;
using System.Globalization;
using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.CustomViews;

namespace App.Droid.Adapters
{
    public class ListViewCogoPointListAdapter : BaseAdapter<PointCheck>
    { 
        private Context context;
        private List<PointCheck> datas;

        public ListViewCogoPointListAdapter(Context context, List<PointCheck> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// Stored in the row view's Tag, which is why it derives from Java.Lang.Object.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        { 
            public TextView ptName;
            public CheckBox ptCheck;
            public TextView ptCode;
            public TextView ptType;
            public TextView ctrlPt;
            public DistanceTextView north;
            public DistanceTextView east;
            public DistanceTextView elev;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            if (convertView == null)
            {
                convertView = ((LayoutInflater)context.GetSystemService(
                    Context.LayoutInflaterService)).Inflate(Resource.Layout.listview_cogopoint_list_item, parent, false);
                holder = new ViewHolder();
                holder.ptName = convertView.FindViewById<TextView>(Resource.Id.cp_List_item_name);
                holder.ptCheck = convertView.FindViewById<CheckBox>(Resource.Id.cp_list_item_check);
                // Because the box itself does not take clicks, its tick only changes when GetView
                // copies IsChecked from the data.
                holder.ptCheck.Clickable = false;
                holder.ptCode = convertView.FindViewById<TextView>(Resource.Id.cp_List_item_code);
                holder.ptType = convertView.FindViewById<TextView>(Resource.Id.cp_List_item_type);
                // After this lookup, the parents of the code, type and control-point views are
                // hidden, which removes each field together with its container. Nothing later
                // makes them visible again, so every row built here keeps them hidden.
                holder.ctrlPt = convertView.FindViewById<TextView>(Resource.Id.cp_list_item_ctrl_pt);
                ((View)holder.ptCode.Parent).Visibility = ViewStates.Gone;
                ((View)holder.ptType.Parent).Visibility = ViewStates.Gone;
                ((View)holder.ctrlPt.Parent).Visibility = ViewStates.Gone;
                holder.north = convertView.FindViewById<DistanceTextView>(Resource.Id.cp_list_item_north);
                holder.east = convertView.FindViewById<DistanceTextView>(Resource.Id.cp_list_item_east);
                holder.elev = convertView.FindViewById<DistanceTextView>(Resource.Id.cp_list_item_elev);
                convertView.Tag = holder;
            }
            else
            {
                holder = convertView.Tag as ViewHolder;
            }

            holder.ptName.Text = datas[position].point.Name;
            // A recycled row may still show another point's tick, so the check state is reset on
            // every call.
            holder.ptCheck.Checked = datas[position].IsChecked;
            holder.ptCode.Text = datas[position].point.Code;
            // The type and control-point text are still computed from helper methods, using the
            // context's resources, even though their containers are hidden.
            holder.ptType.Text = Methods.AtomTypeParseMethods.GetPointType(datas[position].point, context.Resources);
            holder.ctrlPt.Text = Methods.AtomValidateMethods.IsCtrlPoint(datas[position].point, context.Resources);
            // Coordinates are passed as invariant-culture strings, so the decimal separator is a
            // period whatever the device locale is. DistanceText receives this raw number rather
            // than text formatted here.
            holder.north.DistanceText = datas[position].point.North.ToString(CultureInfo.InvariantCulture);
            holder.east.DistanceText = datas[position].point.East.ToString(CultureInfo.InvariantCulture);
            holder.elev.DistanceText = datas[position].point.Elevation.ToString(CultureInfo.InvariantCulture);

            return convertView;
        }

        public override int Count
        {
            get
            {
                return datas.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // All rows share id 0; callers identify a row by its position.
            return 0;
        }

        //Mandatory Methods
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        //Mandatory Methods
        public override PointCheck this[int position]
        {
            get
            {
                return datas[position];
            }
        }
    }
}
