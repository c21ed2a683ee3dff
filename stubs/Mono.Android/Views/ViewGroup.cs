// Stand-in of the Android host: a view that holds child views, and the layout parameters.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class ViewGroup : View
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal IReadOnlyList<View> Children { get { return children; } }

        public int ChildCount { get { return children.Count; } }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        /// <summary>
        /// A child added without layout parameters keeps none in this stub, unlike Android, which
        /// gives it the group's default ones from generateDefaultLayoutParams.
        /// </summary>
        public void AddView(View child)
        {
            AddView(child, -1);
        }

        /// <summary>Adds the child; as on Android, a child that has a parent already is refused.</summary>
        public void AddView(View child, int index)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.Throwable("java.lang.IllegalStateException: The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
            // No layout pass or redraw is requested here, unlike Android, whose addView calls
            // requestLayout and invalidate.
            child.Parent = this;
            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
            if (child.Visibility == ViewStates.Visible)
            {
                child.DispatchShown();
            }
        }

        public void AddView(View child, LayoutParams @params)
        {
            child.LayoutParameters = @params;
            AddView(child, -1);
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
                view.DispatchDetachedFromWindow();
            }
        }

        public void RemoveViewAt(int index)
        {
            RemoveView(children[index]);
        }

        public void RemoveViews(int start, int count)
        {
            for (int i = start + count - 1; i >= start; i--)
            {
                RemoveView(children[i]);
            }
        }

        public void RemoveAllViews()
        {
            while (children.Count > 0)
            {
                RemoveView(children[children.Count - 1]);
            }
        }

        internal override View FindViewTraversal(int id)
        {
            View found = base.FindViewTraversal(id);
            if (found != null)
            {
                return found;
            }
            foreach (View child in children)
            {
                found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }
}
