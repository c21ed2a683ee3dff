/*
 * Fills each row of an Android list with one horizontal alignment element: its type, start and end
 * station, length, radii and direction, plus a 1-based row number and an optional check box.
 * GetView reuses a recycled row when the list hands one back and otherwise inflates the row layout
 * and caches its child views in a ViewHolder stored in the row's Tag. Every call rewrites all
 * texts and visibilities from the element at that position, so a recycled row never keeps values
 * from the element it showed before. The public isCheckVisible flag is read on each call, so
 * changing it takes effect on the rows drawn next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Android.Content;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using Base.Droid.CustomViews;
using Java.Lang;
using Services.Pcl.Roads;
using Object = Java.Lang.Object;

namespace App.Droid.Adapters
{
    /// <summary>
    /// List view alignment elements adapter.
    /// </summary>
    internal class ListViewAlignmentElementsAdapter : BaseAdapter<AlignmentHorizontalElement>
    {
        // Private declaration.
        private Context context;

        /// <summary>
        /// The is check visible.
        /// </summary>
        public bool isCheckVisible;
        /// <summary>
        /// Holds the caller's list by reference, so elements the caller adds or removes are counted
        /// and drawn once the list redraws.
        /// </summary>
        private List<AlignmentHorizontalElement> datas;

        /// <summary>
        /// Initializes a new instance of the <see cref="Adapters.ListViewAlignmentElementsAdapter"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="datas">Datas.</param>
        public ListViewAlignmentElementsAdapter(Context context, List<AlignmentHorizontalElement> datas)
        {
            this.context = context;
            this.datas = datas;
        }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public override int Count
        {
            get
            {
                // Reads the live list size, so an empty list gives zero rows and GetView is not
                // called.
                return datas.Count;
            }
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <returns>The view.</returns>
        /// <param name="position">Position.</param>
        /// <param name="convertView">Convert view.</param>
        /// <param name="parent">Parent.</param>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;
            // A null convertView means there is no recycled row to reuse, so the layout is
            // inflated and its child views are looked up once here.
            if (convertView == null)
            {
                // Passing the parent with attachToRoot false applies the parent's layout
                // parameters to the row without adding it to the parent, which the list view does
                // itself.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.list_view_alignment_element_row, parent, false);

                viewHolder = new ViewHolder();
                viewHolder.ptIndex = convertView.FindViewById<TextView>(Resource.Id.ptIndex);
                viewHolder.ptCheck = convertView.FindViewById<CheckBox>(Resource.Id.ptCheck);
                // A non-clickable check box does not handle taps itself, so a tap on it goes to
                // the row.
                viewHolder.ptCheck.Clickable = false;
                if (isCheckVisible)
                {
                    viewHolder.ptCheck.Visibility = ViewStates.Visible;
                }
                else
                {
                    viewHolder.ptCheck.Visibility = ViewStates.Gone;
                }
                viewHolder.type = convertView.FindViewById<TextView>(Resource.Id.type);
                viewHolder.startStation = convertView.FindViewById<StationTextView>(Resource.Id.startStation);
                viewHolder.length = convertView.FindViewById<DistanceTextView>(Resource.Id.length);
                viewHolder.endStation = convertView.FindViewById<StationTextView>(Resource.Id.endStation);
                viewHolder.startRadiusText = convertView.FindViewById<TextView>(Resource.Id.startRadiusText);
                viewHolder.startRadius = convertView.FindViewById<DistanceTextView>(Resource.Id.startRadius);
                viewHolder.endRadius = convertView.FindViewById<DistanceTextView>(Resource.Id.endRadius);
                viewHolder.direction = convertView.FindViewById<TextView>(Resource.Id.direction);

                // Keeping the holder in Tag lets later calls skip the FindViewById lookups for
                // this row.
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = convertView.Tag as ViewHolder;
            }

            // The row number is the zero-based position plus one, so position 0 shows "1" and
            // position 4 shows "5".
            viewHolder.ptIndex.Text = (position + 1).ToString(CultureInfo.InvariantCulture);
            // Visibility is set again on every call because a recycled row may have been inflated
            // while the flag had the other value.
            if (isCheckVisible)
            {
                viewHolder.ptCheck.Visibility = ViewStates.Visible;
            }
            else
            {
                viewHolder.ptCheck.Visibility = ViewStates.Gone;
            }
            viewHolder.type.Text = AtomTypeParseMethods.GetAlignmentHorizontalElementTypeString(context.Resources, datas[position].type);
            viewHolder.startStation.DistanceText = (datas[position].startStation).ToString(CultureInfo.InvariantCulture);
            viewHolder.length.DistanceText = (datas[position].length).ToString(CultureInfo.InvariantCulture);
            viewHolder.endStation.DistanceText = (datas[position].endStation).ToString(CultureInfo.InvariantCulture);
            // A curve has a single radius, so its first radius field gets the plain "radius"
            // label, while every other type shows "start radius".
            if (datas[position].type == AlignmentHorizontalElementType.Curve)
            {
                viewHolder.startRadiusText.Text = context.GetString(Resource.String.radius);
            }
            else
            {
                viewHolder.startRadiusText.Text = context.GetString(Resource.String.start_radius);
            }
            viewHolder.startRadius.DistanceText = (datas[position].startRadius).ToString(CultureInfo.InvariantCulture);
            viewHolder.endRadius.DistanceText = (datas[position].endRadius).ToString(CultureInfo.InvariantCulture);
            // An infinite radius reads as a word, not as a number with the unit.
            if (double.IsInfinity(datas[position].startRadius)) viewHolder.startRadius.Text = context.GetString(Resource.String.label_startRadiusMax);
            // The end radius is handled the same way as the start radius just above.
            if (double.IsInfinity(datas[position].endRadius)) viewHolder.endRadius.Text = context.GetString(Resource.String.label_endRadiusMax);
            viewHolder.direction.Text = AtomTypeParseMethods.GetLineDirectionString(context.Resources, datas[position].direction);

            // Each type shows only the rows it uses: a line hides both radii and the direction, a
            // curve shows its one radius and the direction, and a spiral shows both radii and the
            // direction. The visibility is set on each value's parent so that the whole row, label
            // included, is hidden.
            if (datas[position].type == AlignmentHorizontalElementType.Line)
            {
                ((View)viewHolder.startRadius.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.endRadius.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.direction.Parent).Visibility = ViewStates.Gone;
            }
            else if (datas[position].type == AlignmentHorizontalElementType.Curve)
            {
                ((View)viewHolder.startRadius.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.endRadius.Parent).Visibility = ViewStates.Gone;
                ((View)viewHolder.direction.Parent).Visibility = ViewStates.Visible;
            }
            else if (datas[position].type == AlignmentHorizontalElementType.Spiral)
            {
                ((View)viewHolder.startRadius.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.endRadius.Parent).Visibility = ViewStates.Visible;
                ((View)viewHolder.direction.Parent).Visibility = ViewStates.Visible;
            }

            return convertView;
        }

        /// <summary>
        /// Gets the item identifier.
        /// </summary>
        /// <returns>The item identifier.</returns>
        /// <param name="position">Position.</param>
        public override long GetItemId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Gets the item
        /// </summary>
        /// <returns>The item</returns>
        /// <param name="position">Position.</param>
        public override Object GetItem(int position)
        {
            return null;
        }

        /// <summary>
        /// Gets the <see cref="T:App.Droid.Adapters.ListViewAlignmentElementsAdapter"/> with the specified position.
        /// </summary>
        /// <param name="position">Position.</param>
        public override AlignmentHorizontalElement this[int position]
        {
            get
            {
                // Gives typed access to the element at a position and throws for an index outside
                // the list.
                return datas[position];
            }
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds only Java objects.
        /// </summary>
        class ViewHolder : Object
        {
            public TextView ptIndex;
            public CheckBox ptCheck;
            public TextView type;
            public StationTextView startStation;
            public DistanceTextView length;
            public StationTextView endStation;
            public TextView startRadiusText;
            public DistanceTextView startRadius;
            public DistanceTextView endRadius;
            public TextView direction;
        }
    }
}
