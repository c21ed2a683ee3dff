// Stand-in of the Android host: dialogs. A shown dialog lies over the activity on the stand-in device's
// screen; the device lists it, lets its views and buttons be pressed, and back cancels it.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public interface IDialogInterface : IDisposable
    {
        void Cancel();
        void Dismiss();
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3,
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; private set; }
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private Window window;
        private View contentView;

        public Dialog(Context context)
        {
            Context = context;
            Cancelable = true;
        }

        /// <summary>
        /// The theme id is ignored here. Android styles the dialog's window with it.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        public Context Context { get; private set; }

        public Window Window { get { return window ?? (window = new Window(Context)); } }

        public bool IsShowing { get; private set; }

        internal bool Cancelable { get; private set; }

        internal bool CanceledOnTouchOutside { get; private set; }

        internal string TitleText { get; private set; }

        /// <summary>The dialog's own view tree (content view or custom view), or null.</summary>
        internal virtual View RootView { get { return contentView; } }

        public event EventHandler CancelEvent;
        public event EventHandler DismissEvent;
        public event EventHandler ShowEvent;

        public virtual void SetTitle(string title)
        {
            TitleText = title;
        }

        public void SetTitle(int titleId)
        {
            SetTitle(Context.GetString(titleId));
        }

        public void SetCancelable(bool flag)
        {
            Cancelable = flag;
        }

        public void SetCanceledOnTouchOutside(bool cancel)
        {
            CanceledOnTouchOutside = cancel;
        }

        /// <summary>
        /// Both overloads return true for any feature and change nothing here. Android returns
        /// whether the feature is supported and throws once content has been added.
        /// </summary>
        public bool RequestWindowFeature(int featureId)
        {
            return true;
        }

        public bool RequestWindowFeature(WindowFeatures featureId)
        {
            return true;
        }

        public void SetContentView(int layoutResID)
        {
            contentView = LayoutInflater.From(Context).Inflate(layoutResID, null);
        }

        public void SetContentView(View view)
        {
            contentView = view;
        }

        public View FindViewById(int id)
        {
            return RootView?.FindViewById(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return RootView?.FindViewById<T>(id);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        private bool created;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            IsShowing = true;
            Device.AddDialog(this);
            OnStart();
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Device.RemoveDialog(this);
            OnStop();
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Hide()
        {
            if (IsShowing)
            {
                IsShowing = false;
                Device.RemoveDialog(this);
            }
        }

        public virtual void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            if (Cancelable)
            {
                Cancel();
            }
        }
    }

    public class AlertDialog : Dialog
    {
        private View customView;

        protected AlertDialog(Context context) : base(context)
        {
        }

        internal string MessageText { get; private set; }

        internal string[] Items { get; private set; }

        internal EventHandler<DialogClickEventArgs> ItemsHandler { get; private set; }

        internal readonly Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        internal override View RootView { get { return customView ?? base.RootView; } }

        public void SetView(View view)
        {
            customView = view;
        }

        public void SetMessage(string message)
        {
            MessageText = message;
        }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons[(DialogButtonType)whichButton] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
        }

        /// <summary>Presses a button the builder set: runs its handler and dismisses the dialog, as Android does.</summary>
        internal bool PressButton(DialogButtonType which)
        {
            KeyValuePair<string, EventHandler<DialogClickEventArgs>> button;
            if (!Buttons.TryGetValue(which, out button))
            {
                return false;
            }
            button.Value?.Invoke(this, new DialogClickEventArgs((int)which));
            Dismiss();
            return true;
        }

        /// <summary>Picks an item the builder set: runs the items handler and dismisses the dialog.</summary>
        internal bool PickItem(int index)
        {
            if (Items == null || index < 0 || index >= Items.Length)
            {
                return false;
            }
            ItemsHandler?.Invoke(this, new DialogClickEventArgs(index));
            Dismiss();
            return true;
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            /// <summary>
            /// The theme id is ignored here. Android builds the dialog with that theme.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context)
            {
            }

            public Context Context { get { return dialog.Context; } }

            public Builder SetTitle(string title)
            {
                dialog.SetTitle(title);
                return this;
            }

            public Builder SetTitle(int titleId)
            {
                dialog.SetTitle(titleId);
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.SetMessage(message);
                return this;
            }

            public Builder SetMessage(int messageId)
            {
                dialog.SetMessage(dialog.Context.GetString(messageId));
                return this;
            }

            public Builder SetView(View view)
            {
                dialog.SetView(view);
                return this;
            }

            public Builder SetCancelable(bool cancelable)
            {
                dialog.SetCancelable(cancelable);
                return this;
            }

            /// <summary>
            /// The icon is ignored here. Android shows it beside the title.
            /// </summary>
            public Builder SetIcon(int iconId)
            {
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Items = items;
                dialog.ItemsHandler = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetButton((int)DialogButtonType.Positive, text, handler);
                return this;
            }

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                return SetPositiveButton(dialog.Context.GetString(textId), handler);
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetButton((int)DialogButtonType.Negative, text, handler);
                return this;
            }

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                return SetNegativeButton(dialog.Context.GetString(textId), handler);
            }

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.SetButton((int)DialogButtonType.Neutral, text, handler);
                return this;
            }

            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler)
            {
                return SetNeutralButton(dialog.Context.GetString(textId), handler);
            }

            /// <summary>
            /// Gives the same dialog on every call, so builder calls made after Create still change
            /// it. Android builds a new AlertDialog from the builder's settings each time.
            /// </summary>
            public AlertDialog Create()
            {
                return dialog;
            }

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1,
    }

    public class ProgressDialog : AlertDialog
    {
        public const int StyleSpinner = 0;
        public const int StyleHorizontal = 1;

        public ProgressDialog(Context context) : base(context)
        {
        }

        public bool Indeterminate { get; set; }

        public int Progress { get; set; }

        public int Max { get; set; } = 100;

        internal ProgressDialogStyle Style { get; private set; }

        public void SetProgressStyle(ProgressDialogStyle style)
        {
            Style = style;
        }
    }
}
