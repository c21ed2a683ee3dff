/*
 * Builds a progress dialog from a custom layout and gives callers show, dismiss, message, button
 * and progress controls over it. The constructor inflates a horizontal or default layout, hides
 * the divider and button, and applies the progress settings. It then hands the layout to
 * BasePopupMethods.AlertCustomLayout to create the dialog that Show and Dismiss act on.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using System;

namespace Base.Droid.CustomViews
{
    public class ProgressDialogView
    {
        private Context context;
        private AlertDialog alertDialog;

        private LinearLayout layout;
        private ProgressBar progressView;

        private TextView textView;
        private View divider;
        private Button button;

        public ProgressDialogView(Context context, int messageId = 0, bool indeterminate = true,
            bool cancelable = false, EventHandler cancelAction = null, bool cancelOutside = false,
            bool isHorizontal = false, int max = 100, int progress = 1, bool bkTransparent = false)
        {
            this.context = context;

            var inflater = context.GetSystemService("layout_inflater") as LayoutInflater;
            if (isHorizontal)
                layout = inflater.Inflate(Resource.Layout.progress_horizontal_dialog_view, null, false) as LinearLayout;
            else
                layout = inflater.Inflate(Resource.Layout.progress_dialog_view, null, false) as LinearLayout;

            progressView = layout.FindViewById<ProgressBar>(Resource.Id.progress_dialog_view_progress);
            textView = layout.FindViewById<TextView>(Resource.Id.progress_dialog_view_text);
            divider = layout.FindViewById(Resource.Id.progress_dialog_view_divider);
            button = layout.FindViewById<Button>(Resource.Id.progress_dialog_view_button);

            // Divider and button stay hidden until SetButton shows them.
            divider.Visibility = ViewStates.Gone;
            button.Visibility = ViewStates.Gone;

            progressView.Indeterminate = indeterminate;
            progressView.Max = max;
            progressView.Progress = progress;

            // A messageId of 0 leaves the layout's own text in place.
            if (messageId != 0)
                textView.SetText(messageId);

            alertDialog = Methods.BasePopupMethods.AlertCustomLayout(context, layout, cancelable, cancelOutside, cancelAction, false, bkTransparent);
        }

        public void Show()
        {
            alertDialog.Show();
        }

        public void Dismiss()
        {
            // Nothing happens when the dialog is not showing, so Dismiss can be called more than
            // once.
            if (alertDialog != null && alertDialog.IsShowing)
                alertDialog.Dismiss();
        }

        public void SetMessage(string message)
        {
            textView.Text = message;
        }

        public void SetButton(string text, EventHandler action)
        {
            divider.Visibility = ViewStates.Visible;
            button.Visibility = ViewStates.Visible;

            button.Text = text;
            // Handlers are added, not replaced, so each SetButton call attaches one more handler
            // to the same button.
            button.Click += action;
        }

        public bool IsShowing { get { return alertDialog != null && alertDialog.IsShowing; } }
        public int Max
        {
            get { return progressView.Max; }
            set { progressView.Max = value; }
        }
        public int Progress
        {
            get { return progressView.Progress; }
            set
            {
                progressView.Progress = value;
                // The label reads the value back from the ProgressBar, which keeps progress within
                // its range: with Max at 100, setting 150 shows 100/100. Changing Max does not
                // refresh this label.
                textView.Text = progressView.Progress + "/" + Max;
            }
        }
    }
}
