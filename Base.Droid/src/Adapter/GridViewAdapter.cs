/*
 * Binds a list of GridItem values to grid cells, each cell inflated from item_grid_view with a
 * label and an image taken from resource ids. The constructor reads the display level once from
 * the screen layout and display metrics. GetView uses that level, together with the screen size
 * class, to shrink the label by 2 px on normal-size screens at normal level. Cells are recycled
 * through a ViewHolder stored in the view's Tag, so the shrink happens only once per inflated
 * cell.
 */
using Android.Widget;
using Android.Views;
using Android.Content;
using Base.Droid.Utils;
using Base.Droid.Methods;
using System.Collections.Generic;

namespace Base.Droid.Adapter
{
    public class GridViewAdapter : BaseAdapter<GridItem>
    {
        private Context context;
        private List<GridItem> gridItems;

        /// <summary>
        /// Stays Normal until the constructor replaces it, and it is read only there, so a later
        /// configuration change does not update it.
        /// </summary>
        private DisplayLevel level = DisplayLevel.Normal;

        public GridViewAdapter(Context context, List<GridItem> gridItems)
        {
            this.context = context;
            this.gridItems = gridItems;

            level = context.Resources.Configuration.ScreenLayout.GetDisplayLevel(context.Resources.DisplayMetrics);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder viewHolder;

            if (convertView == null)
            {
                // Inflated with a null root, so the item layout's root parameters are not resolved
                // against the grid.
                convertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.item_grid_view, null);

                viewHolder = new ViewHolder();
                viewHolder.text = convertView.FindViewById<TextView>(Resource.Id.main_grid_view_text);

                // Both the screen size class and the level must be Normal. TextSize is in pixels,
                // so a 30 px label becomes 28 px. The shrink runs only at inflation, so a recycled
                // cell is not shrunk again.
                if ((context.Resources.Configuration.ScreenLayout & Android.Content.Res.ScreenLayout.SizeMask) == Android.Content.Res.ScreenLayout.SizeNormal
                    && level == DisplayLevel.Normal)
                    viewHolder.text.SetTextSize(Android.Util.ComplexUnitType.Px, viewHolder.text.TextSize - 2);

                viewHolder.image = convertView.FindViewById<ImageView>(Resource.Id.main_grid_view_image);
                convertView.Tag = viewHolder;
            }
            else
            {
                // A recycled cell carries the holder set when it was inflated, so the lookups are
                // skipped.
                viewHolder = convertView.Tag as ViewHolder;
            }

            // TextId and ImageId are resource ids that Android resolves when the cell is bound.
            viewHolder.text.SetText(gridItems[position].TextId);
            viewHolder.image.SetImageResource(gridItems[position].ImageId);

            return convertView;
        }

        public override int Count
        {
            get { return gridItems.Count; }
        }

        /// <summary>
        /// Every position reports the same id, 0.
        /// </summary>
        public override long GetItemId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Returns null for every position; the typed indexer below is what returns the item.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override GridItem this[int position]
        {
            get { return gridItems[position]; }
        }

        private class ViewHolder : Java.Lang.Object
        {
            public TextView text;
            public ImageView image;
        }
    }
}
