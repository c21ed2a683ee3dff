// Stand-in of the Android host: the base view with ids, visibility, enabled state, tags, focus and
// the click, long-click, touch, focus-change and drag events. Drawing and measuring do nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648
    }

    public class View : Java.Lang.Object
    {
        private Context context;
        private bool? clickable;
        private ViewStates visibility = ViewStates.Visible;
        private WindowToken windowToken;

        public View(Context context)
        {
            this.context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr)
        {
            this.context = context;
            if (attrs is XmlAttributeSet xml)
            {
                xml.ApplyView(this);
            }
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #region State
        public Context Context { get { return context; } }

        public Resources Resources { get { return context?.Resources; } }

        public int Id { get; set; } = -1;

        public ViewStates Visibility
        {
            get { return visibility; }
            set
            {
                bool shownBefore = visibility == ViewStates.Visible;
                visibility = value;
                if (!shownBefore && value == ViewStates.Visible)
                {
                    DispatchShown();
                }
            }
        }

        /// <summary>The view and its visible children come to the next layout pass, as a view made visible does.</summary>
        internal void DispatchShown()
        {
            if (this is Android.Widget.Spinner spinner)
            {
                spinner.PostSelectionCheck();
            }
            if (this is ViewGroup group)
            {
                foreach (View child in group.Children)
                {
                    if (child.Visibility == ViewStates.Visible)
                    {
                        child.DispatchShown();
                    }
                }
            }
        }

        public bool Enabled { get; set; } = true;

        /// <summary>Whether a tap stops at this view: set by the app, else true for a button, an image button, an
        /// edit text, a spinner or a view with a click handler.</summary>
        public bool Clickable
        {
            get { return clickable ?? (this is Android.Widget.Button || this is Android.Widget.ImageButton || this is Android.Widget.EditText || this is Android.Widget.Spinner || Click != null); }
            set { clickable = value; }
        }

        /// <summary>
        /// Every view starts focusable here. On Android a plain view is not focusable unless its
        /// class or attributes make it so.
        /// </summary>
        public bool Focusable { get; set; } = true;
        public bool SaveEnabled { get; set; } = true;
        public int NextFocusForwardId { get; set; }

        public Java.Lang.Object Tag { get; set; }

        /// <summary>The view group holding this view; the app's code uses it as a view.</summary>
        public ViewGroup Parent { get; internal set; }

        internal View RootView
        {
            get
            {
                View view = this;
                while (view.Parent != null)
                {
                    view = view.Parent;
                }
                return view;
            }
        }

        /// <summary>True when this view and all its parents are visible, and each page it is on is a pager's current page.</summary>
        internal bool IsShown
        {
            get
            {
                for (View view = this; view != null; view = view.Parent)
                {
                    if (view.Visibility != ViewStates.Visible)
                    {
                        return false;
                    }
                    if (view.Parent is Android.Support.V4.View.ViewPager pager && pager.CurrentPageView != view)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public IBinder WindowToken
        {
            get
            {
                // A token is made on first use whether or not the view is attached. Android gives
                // null for a view outside a window.
                if (windowToken == null)
                {
                    windowToken = new WindowToken();
                }
                return windowToken;
            }
        }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        #endregion

        #region Saved state (a fragment's views with an id get theirs back when its view is made again)
        /// <summary>The state Android saves for this kind of view (an edit text's text, a check, a spinner's
        /// selection), or null when it saves none.</summary>
        internal virtual object SaveState()
        {
            return null;
        }

        internal virtual void RestoreState(object state)
        {
        }

        /// <summary>Adds the state of this view and of its children that have an id, in tree order.</summary>
        internal void SaveHierarchyState(List<KeyValuePair<int, object>> states)
        {
            object state = Id != -1 && SaveEnabled ? SaveState() : null;
            if (state != null)
            {
                states.Add(new KeyValuePair<int, object>(Id, state));
            }
            if (this is ViewGroup group)
            {
                foreach (View child in group.Children)
                {
                    child.SaveHierarchyState(states);
                }
            }
        }

        /// <summary>Gives each view with an id the first saved state left of its id.</summary>
        internal void RestoreHierarchyState(List<KeyValuePair<int, object>> states)
        {
            int index = Id != -1 && SaveEnabled ? states.FindIndex(entry => entry.Key == Id) : -1;
            if (index >= 0)
            {
                object state = states[index].Value;
                states.RemoveAt(index);
                RestoreState(state);
            }
            if (this is ViewGroup group)
            {
                foreach (View child in group.Children.ToList())
                {
                    child.RestoreHierarchyState(states);
                }
            }
        }
        #endregion

        #region Size, layout and drawing (plain: nothing is laid out or drawn)
        /// <summary>
        /// Width and Height stay 0 here, as no layout pass sets them. Android sets them in layout.
        /// </summary>
        public int Width { get; private set; }
        public int Height { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingRight { get; private set; }
        public Drawable Background { get; set; }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Every mode gives the spec's size here, so an Unspecified spec of size 0 measures 0.
            // For Unspecified, Android's default gives the suggested minimum size instead.
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        /// <summary>True while the view is in a shown window (an activity's, a dialog's or a popup's).</summary>
        internal bool IsAttachedToWindow { get; private set; }

        /// <summary>The view and its children enter a window; views added later to an attached group are attached as they come.</summary>
        internal void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
            {
                return;
            }
            IsAttachedToWindow = true;
            OnAttachedToWindow();
            if (this is ViewGroup group)
            {
                foreach (View child in group.Children)
                {
                    child.DispatchAttachedToWindow();
                }
            }
        }

        internal void DispatchDetachedFromWindow()
        {
            if (!IsAttachedToWindow)
            {
                return;
            }
            if (this is ViewGroup group)
            {
                foreach (View child in group.Children)
                {
                    child.DispatchDetachedFromWindow();
                }
            }
            IsAttachedToWindow = false;
            OnDetachedFromWindow();
        }

        public void Invalidate()
        {
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            // Top and bottom are dropped; Android keeps all four sides.
            PaddingLeft = left;
            PaddingRight = right;
        }

        public void SetBackgroundResource(int resid)
        {
        }

        public void GetLocationOnScreen(int[] location)
        {
            // Always (0, 0) here, where Android writes the view's real position.
            location[0] = 0;
            location[1] = 0;
        }

        public void GetLocationInWindow(int[] location)
        {
            location[0] = 0;
            location[1] = 0;
        }

        public bool GetGlobalVisibleRect(Rect r)
        {
            // r is left unfilled, and the result only tells whether the view is shown. Android
            // fills r and returns false for a view that is clipped out entirely.
            return IsShown;
        }

        public void StartAnimation(Animations.Animation animation)
        {
        }

        public ViewPropertyAnimator Animate()
        {
            return new ViewPropertyAnimator();
        }

        public ViewTreeObserver ViewTreeObserver { get; } = new ViewTreeObserver();

        public static View Inflate(Context context, int resource, ViewGroup root)
        {
            return LayoutInflater.From(context).Inflate(resource, root);
        }
        #endregion

        #region Finding views
        public View FindViewById(int id)
        {
            return FindViewTraversal(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewTraversal(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return Id == id && id != -1 ? this : null;
        }
        #endregion

        #region Focus
        public bool IsFocused { get; private set; }

        public event EventHandler<FocusChangeEventArgs> FocusChange;


        public bool RequestFocus()
        {
            // Only Focusable is checked here. Android also refuses focus to a view that is not
            // visible, or to one not focusable in touch mode while in touch mode.
            if (!Focusable || IsFocused)
            {
                return IsFocused;
            }
            View focused = RootView.FindFocus();
            focused?.SetFocused(false);
            SetFocused(true);
            return true;
        }

        public void ClearFocus()
        {
            SetFocused(false);
        }

        internal View FindFocus()
        {
            if (IsFocused)
            {
                return this;
            }
            if (this is ViewGroup group)
            {
                foreach (View child in group.Children)
                {
                    View found = child.FindFocus();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        private void SetFocused(bool focused)
        {
            if (IsFocused == focused)
            {
                return;
            }
            IsFocused = focused;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
        }

        #endregion

        #region Clicks and touches
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<DragEventArgs> Drag;

        /// <summary>True when a click does something on this view.</summary>
        public virtual bool PerformClick()
        {
            // The Enabled check is the stub's own: Android's PerformClick calls the click listener
            // of a disabled view too.
            if (!Enabled)
            {
                return false;
            }
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                return true;
            }
            return false;
        }

        public bool PerformLongClick()
        {
            if (!Enabled)
            {
                return false;
            }
            if (LongClick != null)
            {
                LongClickEventArgs args = new LongClickEventArgs(true);
                LongClick(this, args);
                return args.Handled;
            }
            return false;
        }

        /// <summary>Hands a touch to the view: its Touch handlers see it first.</summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            // Only the Touch handlers run. Android skips them for a disabled view and falls back
            // to the view's own touch handling when they leave a touch unhandled.
            if (Touch != null)
            {
                TouchEventArgs args = new TouchEventArgs(true, e);
                Touch(this, args);
                return args.Handled;
            }
            return false;
        }

        public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
        {
            // No drag ever starts here, so no Drag handler hears one. Android starts the drag and
            // returns true when the system accepts it.
            return false;
        }

        public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
        {
            return false;
        }

        #endregion

        #region Nested types
        public static class MeasureSpec
        {
            public static int GetSize(int measureSpec)
            {
                return measureSpec & 0x3fffffff;
            }

            public static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
            }

        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; private set; }
        }

        public class DragEventArgs : EventArgs
        {
            public DragEventArgs(bool handled, DragEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public DragEvent Event { get; private set; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public bool HasFocus { get; private set; }
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view)
            {
            }
        }
        #endregion
    }

    /// <summary>The token of the window a view is attached to; the soft keyboard stand-in takes it.</summary>
    internal class WindowToken : Java.Lang.Object, IBinder
    {
    }

    public class ViewPropertyAnimator
    {
        public ViewPropertyAnimator X(float value) { return this; }
        public ViewPropertyAnimator Y(float value) { return this; }
        public ViewPropertyAnimator SetDuration(long duration) { return this; }
        public void Start() { }
    }

    public class ViewTreeObserver
    {
        /// <summary>The listener hears the next layout pass, which the device runs from the message queue.</summary>
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener listener)
        {
            // The listener runs once and is not kept. Android keeps it and calls it after every
            // layout pass until it is removed.
            Android.App.Device.Post(listener.OnGlobalLayout, 0);
        }

        public interface IOnGlobalLayoutListener
        {
            void OnGlobalLayout();
        }
    }
}
