// Stand-in of the Android host: toasts (each shown toast is recorded for the device to print) and
// popup windows (an open popup's views are part of the screen until it is dismissed).
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        /// <summary>The texts of the toasts shown since the device last printed and cleared them.</summary>
        public static readonly List<string> Shown = new List<string>();

        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public static Toast MakeText(Context context, ICharSequence text, ToastLength duration)
        {
            return new Toast(text?.ToString());
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast(context.Resources.GetString(resId));
        }

        public void Show()
        {
            lock (Shown)
            {
                Shown.Add(text);
            }
        }
    }

    public class PopupWindow : Java.Lang.Object
    {
        /// <summary>The popups shown and not dismissed, oldest first.</summary>
        internal static readonly List<PopupWindow> Open = new List<PopupWindow>();

        public PopupWindow(View contentView, int width, int height, bool focusable)
        {
            ContentView = contentView;
            Width = width;
            Height = height;
            Focusable = focusable;
        }

        public View ContentView { get; private set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public bool Touchable { get; set; } = true;
        public bool OutsideTouchable { get; set; }
        public int AnimationStyle { get; set; }
        public bool IsShowing { get; private set; }

        /// <summary>The view the popup was shown over; the popup is part of that view's screen.</summary>
        internal View Anchor { get; private set; }

        public void SetBackgroundDrawable(Drawable background)
        {
        }

        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            Anchor = parent;
            Open.Add(this);
            ContentView.DispatchAttachedToWindow();
        }

        public void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Open.Remove(this);
            ContentView.DispatchDetachedFromWindow();
        }
    }
}
