// Stand-in of the Android host: key, touch and drag events, gravity and the window of an activity or
// dialog.
using System;
using Android.Content;

namespace Android.Views
{
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Right = 5,
        CenterVertical = 16,
        Center = 17
    }

    public enum Keycode
    {
        Back = 4,
        VolumeUp = 24,
        VolumeDown = 25
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; private set; }
        public Keycode KeyCode { get; private set; }

        /// <summary>
        /// Does nothing here, unlike Android, which marks the key as tracked so that its up event
        /// reports tracking.
        /// </summary>
        public void StartTracking()
        {
        }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            RawX = x;
            RawY = y;
        }

        public MotionEventActions Action { get; private set; }
        public float RawX { get; private set; }
        public float RawY { get; private set; }
    }

    public enum DragAction
    {
        Started = 1,
        Drop = 3,
        Ended = 4,
        Entered = 5,
        Exited = 6
    }

    public class DragEvent : Java.Lang.Object
    {
        public DragEvent(DragAction action, Java.Lang.Object localState)
        {
            Action = action;
            LocalState = localState;
        }

        public DragAction Action { get; private set; }
        public Java.Lang.Object LocalState { get; private set; }
    }

    public enum WindowFeatures
    {
        NoTitle = 1
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2
    }

    public class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        private WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }
    }

    /// <summary>The window of an activity or dialog: its flags and soft input mode do nothing on the stand-in device.</summary>
    public class Window : Java.Lang.Object
    {
        public Window(Context context)
        {
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
        }

        public void SetSoftInputMode(SoftInput mode)
        {
        }
    }
}
