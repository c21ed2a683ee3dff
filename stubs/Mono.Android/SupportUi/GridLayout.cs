// Stand-in of the Android host (support library): the grid layout and the toolbar. Children and
// their layout parameters are kept; nothing is measured.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class GridLayout : ViewGroup
    {
        public GridLayout(Context context) : base(context)
        {
        }

        public GridLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected GridLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The weight is only stored here; unlike Android, it never sizes a column.
        /// </summary>
        public static Spec InvokeSpec(int start, float weight)
        {
            return new Spec(start, weight);
        }

        public class Spec : Java.Lang.Object
        {
            internal Spec(int start, float weight)
            {
                Start = start;
                Weight = weight;
            }

            internal int Start { get; private set; }
            internal float Weight { get; private set; }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams() : base(WrapContent, WrapContent)
            {
            }

            public Spec ColumnSpec { get; set; }
        }
    }

    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
