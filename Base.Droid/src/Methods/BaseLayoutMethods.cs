/*
 * Turns a screen's size bucket and pixel density into one of four display levels, then uses that
 * level to pick an icon size or to scale a base measurement. GetDisplayLevel is the single place
 * where the level is worked out; GetLayoutIconSize calls it directly, while the size helpers take
 * a level that the caller has already computed. The public font, stroke and line-length helpers
 * differ only in name and forward to one of two private scalers, one for int and one for float.
 */
using Android.Content.Res;
using Android.Util;

using Base.Droid.Utils;

using Utils.Pcl;
using Utils.Pcl.Methods;

namespace Base.Droid.Methods
{
    public static class BaseLayoutMethods
    {
        /// <summary>
        /// Combines the screen size bucket with the density. Undefined sizes stay Normal.
        /// </summary>
        public static DisplayLevel GetDisplayLevel(this ScreenLayout screenLayout, DisplayMetrics metrics)
        {
            DisplayLevel level = DisplayLevel.Normal;

            // Masking keeps only the size bits, so other flags packed into screenLayout do not
            // stop the equality checks from matching.
            ScreenLayout checkLayout = screenLayout & ScreenLayout.SizeMask;
            // A small screen is always Low whatever its density; a size that matches no branch
            // keeps the initial Normal.
            if (checkLayout == ScreenLayout.SizeSmall)
            {
                level = DisplayLevel.Low;
            }
            else if (checkLayout == ScreenLayout.SizeNormal)
            {
                // A density of exactly 1.5 counts as low.
                if (metrics.Density <= ConstValue.lowDisplayDensity)
                {
                    level = DisplayLevel.Low;
                }
                else if (metrics.Density > ConstValue.highDisplayDensity)
                {
                    level = DisplayLevel.Large;
                }
                else
                {
                    level = DisplayLevel.Normal;
                }
            }
            else if (checkLayout == ScreenLayout.SizeLarge)
            {
                // A large screen moves one level down or up by density: at or below the low limit
                // it is Normal, above the high limit it is XLarge, and otherwise Large.
                if (metrics.Density <= ConstValue.lowDisplayDensity)
                {
                    level = DisplayLevel.Normal;
                }
                else if (metrics.Density > ConstValue.highDisplayDensity)
                {
                    level = DisplayLevel.XLarge;
                }
                else
                {
                    level = DisplayLevel.Large;
                }
            }
            else if (checkLayout == ScreenLayout.SizeXlarge)
            {

                // An extra-large screen can only step down, to Large, because no level sits above
                // XLarge.
                if (metrics.Density <= ConstValue.lowDisplayDensity)
                {
                    level = DisplayLevel.Large;
                }
                else
                {
                    level = DisplayLevel.XLarge;
                }
            }

            return level;
        }

        public static float GetLayoutIconSize(ScreenLayout screenLayout, DisplayMetrics metrics)
        {
            // The level is recomputed from the raw screen data on each call, so there is no cached
            // state to keep in sync.
            DisplayLevel level = GetDisplayLevel(screenLayout, metrics);

            if (level == DisplayLevel.Low)
            {
                return LayoutIconSize.sizeSmall;
            }
            else if (level == DisplayLevel.Normal)
            {
                // Exact equality is used here: only a density of exactly 3.0 gets the large icon
                // at Normal level.
                if (metrics.Density == ConstValue.highDisplayDensity)
                {
                    return LayoutIconSize.sizeLarge;
                }
                else
                {
                    return LayoutIconSize.sizeNormal;
                }
            }
            else if (level == DisplayLevel.Large)
            {
                return LayoutIconSize.sizeLarge;
            }
            else if (level == DisplayLevel.XLarge)
            {
                return LayoutIconSize.sizeXlarge;
            }

            // Reached only if the level holds a value outside the four that are checked.
            return LayoutIconSize.sizeNormal;
        }

        /// <summary>
        /// Font, stroke and line-length helpers all apply the same factor; only the numeric type
        /// differs, and int results lose any fraction.
        /// </summary>
        public static int GetFontSizeByDisplayLevel(this DisplayLevel level, int sizeNormal)
        {
            return GetSizeByDisplayLevel(level, sizeNormal);
        }

        public static float GetFontSizeByDisplayLevel(this DisplayLevel level, float sizeNormal)
        {
            return GetSizeByDisplayLevel(level, sizeNormal);
        }

        public static int GetLineStrokeByDisplayLevel(this DisplayLevel level, int sizeNormal)
        {
            return GetSizeByDisplayLevel(level, sizeNormal);
        }

        public static float GetLineLengthByDisplayLevel(this DisplayLevel level, float sizeNormal)
        {
            return GetSizeByDisplayLevel(level, sizeNormal);
        }

        /// <summary>
        /// Scales the value to x0.5, x1, x1.5 or x2. In integer math 7 becomes 3 at Low and 10 at
        /// Large.
        /// </summary>
        private static int GetSizeByDisplayLevel(this DisplayLevel level, int sizeNormal)
        {
            // Multiplying before dividing keeps precision: 5 at Large gives 15 / 2 = 7, where
            // dividing first would give 2 * 3 = 6.
            if (level == DisplayLevel.Low)
            {
                return sizeNormal / 2;
            }
            else if (level == DisplayLevel.Normal)
            {
                return sizeNormal;
            }
            else if (level == DisplayLevel.Large)
            {
                return sizeNormal * 3 / 2;
            }
            else if (level == DisplayLevel.XLarge)
            {
                return sizeNormal * 2;
            }

            return sizeNormal;
        }

        /// <summary>
        /// The float version keeps fractions, so 7 at Low gives 3.5 and 5 at Large gives 7.5.
        /// </summary>
        private static float GetSizeByDisplayLevel(this DisplayLevel level, float sizeNormal)
        {
            if (level == DisplayLevel.Low)
            {
                return sizeNormal / 2;
            }
            else if (level == DisplayLevel.Normal)
            {
                return sizeNormal;
            }
            else if (level == DisplayLevel.Large)
            {
                return sizeNormal * 3 / 2;
            }
            else if (level == DisplayLevel.XLarge)
            {
                return sizeNormal * 2;
            }

            return sizeNormal;
        }
    }
}
