/*
 * Extension helpers on an Android Context that show toasts, list-selection dialogs, OK and confirm
 * dialogs, dialogs wrapped around a caller's view, and a popup window above an anchor view. Each
 * dialog method inflates its own layout, hides the title and its divider when the title is blank,
 * creates an AlertDialog around the inflated view and hooks click handlers that close it. Ok and
 * neutral callbacks return a bool, and false keeps the dialog open. Failures while building a
 * dialog are logged through context.Logger() and not rethrown. Overloads that take resource ids
 * resolve their strings and delegate to the string versions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Base.Droid.Utils;
using Trimble.Ems.Cross;

namespace Base.Droid.Methods
{
    public static class BasePopupMethods
    {
        /// <summary>
        /// messageId is a string resource id that Toast.MakeText looks up itself; the toast is
        /// shown at once and no reference is kept, so it cannot be cancelled from here.
        /// </summary>
        public static void ToastShow(this Context context, int messageId, ToastLength length = ToastLength.Short)
        {
            Toast.MakeText(context, messageId, length).Show();
        }

        public static void ToastShow(this Context context, string message, ToastLength length = ToastLength.Short)
        {
            // Wrapping the text in a Java string passes it to MakeText as a character sequence.
            Toast.MakeText(context, new Java.Lang.String(message), length).Show();
        }

        /// <summary>
        /// itemStrList and actionList are parallel: the row at position i runs actionList[i]. If
        /// either list is null the call returns without showing anything. Tapping a row runs its
        /// action and then dismisses the dialog, which is not a cancel, so cancelHandler fires only
        /// on the back key or a touch outside.
        /// </summary>
        public static void AlertSelect(this Context context, List<string> itemStrList, List<Action> actionList, string title = "", EventHandler cancelHandler = null)
        {
            try
            {
                if (itemStrList == null || actionList == null)
                {
                    return;
                }
                // The layout is inflated with a null parent, so the dialog becomes its only
                // container.
                View alertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.alert_dialog_select, null);
                TextView titleTextView = alertView.FindViewById<TextView>(Resource.Id.alert_dialog_select_title);
                View titleDivider = alertView.FindViewById<View>(Resource.Id.alert_dialog_select_title_divider);
                ListView listView = alertView.FindViewById<ListView>(Resource.Id.alert_dialog_select_list);

                // Whitespace-only titles count as empty, and hiding the divider with the title
                // leaves the list at the top of the dialog.
                if (string.IsNullOrWhiteSpace(title))
                {
                    titleTextView.Visibility = ViewStates.Gone;
                    titleDivider.Visibility = ViewStates.Gone;
                }
                else
                {
                    titleTextView.Text = title;
                }

                // Rows appear in list order, each shown with the platform's single-line item
                // layout.
                listView.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleListItem1, itemStrList);
                var dialog = new AlertDialog.Builder(context).Create();
                dialog.SetView(alertView);
                // A touch outside cancels the dialog, which raises CancelEvent and so calls
                // cancelHandler.
                dialog.SetCanceledOnTouchOutside(true);
                dialog.CancelEvent += cancelHandler;
                dialog.Show();

                // Example: items {"Edit","Delete"} with actions {a, null}; tapping "Delete"
                // (position 1) runs nothing and only dismisses. If actionList is shorter than
                // itemStrList, indexing throws, the catch logs it and Dismiss is skipped, so the
                // dialog stays open. The same happens when an action throws.
                listView.ItemClick += (sender, e) =>
                {
                    try
                    {
                        if (actionList[e.Position] != null)
                        {
                            actionList[e.Position]();
                        }
                        dialog.Dismiss();
                    }
                    catch (Exception ex)
                    {
                        context.Logger().Error(ex.ToString());
                    }
                };
            }
            catch (Exception ex)
            {
                // A failure while building, such as a view id the layout lacks, is logged and the
                // call returns with no dialog shown.
                context.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same dialog as AlertSelect, but one handler gets the ListView's ItemClick arguments and
        /// reads e.Position to tell rows apart. It is not an extension method, so the context is
        /// passed as an ordinary argument.
        /// </summary>
        public static void AlertList(Context context, List<string> itemStrList, EventHandler<AdapterView.ItemClickEventArgs> action, string title = "", EventHandler cancelHandler = null)
        {
            try
            {
                if (itemStrList == null || action == null)
                {
                    return;
                }
                View alertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.alert_dialog_select, null);
                TextView titleTextView = alertView.FindViewById<TextView>(Resource.Id.alert_dialog_select_title);
                View titleDivider = alertView.FindViewById<View>(Resource.Id.alert_dialog_select_title_divider);
                ListView listView = alertView.FindViewById<ListView>(Resource.Id.alert_dialog_select_list);

                if (string.IsNullOrWhiteSpace(title))
                {
                    titleTextView.Visibility = ViewStates.Gone;
                    titleDivider.Visibility = ViewStates.Gone;
                }
                else
                {
                    titleTextView.Text = title;
                }

                listView.Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleListItem1, itemStrList);
                var dialog = new AlertDialog.Builder(context).Create();
                dialog.SetView(alertView);
                dialog.SetCanceledOnTouchOutside(true);
                dialog.CancelEvent += cancelHandler;
                dialog.Show();

                listView.ItemClick += (sender, e) =>
                {
                    try
                    {
                        if (action != null)
                        {
                            // sender here is the ListView, not the dialog. The dialog closes only
                            // if the handler returns without throwing.
                            action(sender, e);
                        }
                        dialog.Dismiss();
                    }
                    catch (Exception ex)
                    {
                        context.Logger().Error(ex.ToString());
                    }
                };
            }
            catch (Exception ex)
            {
                context.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Shows a message with one OK button. If callback returns false the dialog stays open; if
        /// it is null or returns true, the dialog closes.
        /// </summary>
        public static void AlertOK(this Context context, string message, string title = "", Func<bool> callback = null)
        {
            try
            {
                View alertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.alert_dialog_ok, null);
                TextView titleTextView = alertView.FindViewById<TextView>(Resource.Id.alert_dialog_ok_title);
                View titleDivider = alertView.FindViewById<View>(Resource.Id.alert_dialog_ok_title_divider);
                TextView messageTextView = alertView.FindViewById<TextView>(Resource.Id.alert_dialog_ok_text);
                Button okButton = alertView.FindViewById<Button>(Resource.Id.alert_dialog_ok);

                if (string.IsNullOrWhiteSpace(title))
                {
                    titleTextView.Visibility = ViewStates.Gone;
                    titleDivider.Visibility = ViewStates.Gone;
                }
                else
                {
                    titleTextView.Text = title;
                }
                messageTextView.Text = message;

                var dialog = new AlertDialog.Builder(context).Create();
                dialog.SetView(alertView);
                dialog.Show();
                // Outside touches never close this dialog. SetCancelable is not called, so the
                // back key still cancels it under the dialog default, and callback does not run in
                // that case.
                dialog.SetCanceledOnTouchOutside(false);

                okButton.Click += (sender, e) =>
                {
                    // callback runs on every OK tap, so a callback that keeps returning false runs
                    // again each time until it returns true.
                    if (callback != null && !callback()) { return; }
                    dialog.Dismiss();
                };
            }
            catch (Exception ex)
            {
                context.Logger().Error(ex.ToString());
            }
        }

        public static void AlertOK(this Context context, int messageId)
        {
            // This resolves to the two-argument string overload, so the warning title is added
            // there.
            AlertOK(context, context.GetString(messageId));
        }

        public static void AlertOK(this Context context, string message)
        {
            AlertOK(context, message, context.Resources.GetString(Resource.String.warning));
        }

        /// <summary>
        /// Joins the entries with newlines and trims the end. Example: {"a","b"} builds "a\nb\n"
        /// and shows "a\nb"; {"a",""} builds "a\n\n", and TrimEnd removes both newlines, so only
        /// "a" is shown. A null array throws to the caller because no try block covers the loop.
        /// </summary>
        public static void AlertOK(this Context context, string[] messages)
        {
            string msgStr = string.Empty;
            foreach (var msg in messages)
            {
                msgStr = msgStr + msg + "\n";
            }
            AlertOK(context, msgStr.TrimEnd('\n'), context.Resources.GetString(Resource.String.warning));
        }

        public static void AlertOK(this Context context, int messageId, Func<bool> callback)
        {
            // This goes through the string-and-callback overload, which supplies the warning
            // title.
            AlertOK(context, context.GetString(messageId), callback);
        }

        public static void AlertOK(this Context context, string message, Func<bool> callback)
        {
            AlertOK(context, message, context.Resources.GetString(Resource.String.warning), callback);
        }

        /// <summary>
        /// Shows a confirmation with ok and cancel buttons and an optional neutral button. okStr,
        /// cancelStr and neutralStr replace the layout's button texts only when they are not blank.
        /// actionOk and actionNeutral close the dialog only when they return true. actionCancel
        /// runs both for the cancel button and for a cancel of the dialog itself.
        /// </summary>
        public static void AlertConfirm(this Context context, string title, string message, Func<bool> actionOk, Func<bool> actionNeutral = null, string neutralStr = null, EventHandler actionCancel = null, bool cancelable = true, string okStr = null, string cancelStr = null)
        {
            try
            {
                View alertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.alert_dialog_confirm, null);
                TextView titleTextView = alertView.FindViewById<TextView>(Resource.Id.alert_dialog_confirm_title);
                View titleDivider = alertView.FindViewById<View>(Resource.Id.alert_dialog_confirm_title_divider);
                TextView messageTextView = alertView.FindViewById<TextView>(Resource.Id.alert_dialog_confirm_text);
                Button cancelButton = alertView.FindViewById<Button>(Resource.Id.alert_dialog_confirm_cancel);
                Button okButton = alertView.FindViewById<Button>(Resource.Id.alert_dialog_confirm_ok);
                Button neutralButton = alertView.FindViewById<Button>(Resource.Id.alert_dialog_confirm_neutral);
                LinearLayout neutralLinearLayout = alertView.FindViewById<LinearLayout>(Resource.Id.alert_dialog_confirm_neutral_layout);

                if (!string.IsNullOrWhiteSpace(okStr))
                {
                    okButton.Text = okStr;
                }

                if (!string.IsNullOrWhiteSpace(cancelStr))
                {
                    cancelButton.Text = cancelStr;
                }

                if (!string.IsNullOrWhiteSpace(neutralStr))
                {
                    neutralButton.Text = neutralStr;
                }

                // The neutral row becomes visible only when there is a neutral action; setting
                // neutralStr alone does not show it.
                if (actionNeutral != null)
                {
                    neutralLinearLayout.Visibility = ViewStates.Visible;
                }

                if (string.IsNullOrWhiteSpace(title))
                {
                    titleTextView.Visibility = ViewStates.Gone;
                    titleDivider.Visibility = ViewStates.Gone;
                }
                else
                {
                    titleTextView.Text = title;
                }
                messageTextView.Text = message;

                var dialog = new AlertDialog.Builder(context).Create();
                dialog.SetView(alertView);
                dialog.Show();
                // Outside touches never close this dialog. cancelable controls only the back key,
                // which raises CancelEvent and so calls actionCancel.
                dialog.SetCanceledOnTouchOutside(false);
                dialog.SetCancelable(cancelable);
                dialog.CancelEvent += actionCancel;

                okButton.Click += (sender, e) =>
                {
                    if (actionOk != null && !actionOk()) { return; }
                    dialog.Dismiss();
                };

                // The cancel button calls actionCancel with the button as sender, then dismisses.
                // Dismiss does not raise CancelEvent, so actionCancel runs once on this path.
                cancelButton.Click += (sender, e) =>
                {
                    if (actionCancel != null)
                    {
                        actionCancel(sender, e);
                    }
                    dialog.Dismiss();
                };

                neutralButton.Click += (sender, e) =>
                {
                    if (actionNeutral != null && !actionNeutral()) { return; }
                    dialog.Dismiss();
                };
            }
            catch (Exception ex)
            {
                context.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// A zero netralStrId, okId or cancelId keeps the layout's own text. titleId and messageId
        /// have no such shortcut and are looked up outside any try block, so a bad id throws to the
        /// caller.
        /// </summary>
        public static void AlertConfirm(this Context context, int titleId, int messageId, Func<bool> actionOk, Func<bool> actionNeutral = null, int netralStrId = 0, EventHandler actionCancel = null, bool cancelable = true, int okId = 0, int cancelId = 0)
        {
            string netralStr = netralStrId == 0 ? null : context.GetString(netralStrId);
            string okStr = okId == 0 ? null : context.GetString(okId);
            string cancelStr = cancelId == 0 ? null : context.GetString(cancelId);
            AlertConfirm(context, context.GetString(titleId), context.GetString(messageId), actionOk, actionNeutral, netralStr, actionCancel, cancelable, okStr, cancelStr);
        }

        /// <summary>
        /// Wraps customView in a dialog with an optional title and buttons and returns it, or
        /// returns null if building fails. The flags can hide the ok button, the cancel button, the
        /// whole button row, or the container padding. cancelTouchOutside controls outside touches
        /// and cancelable controls the back key.
        /// </summary>
        public static AlertDialog AlertCustomView(this Context context, string title, View customView, Func<bool> actionOk, Func<bool> actionNeutral = null, string neutralStr = null, EventHandler actionCancel = null, bool cancelable = true, string okStr = null, string cancelStr = null, bool okVisible = true, bool cancelVisible = true, bool operationVisible = true, bool containerPadding = true, bool cancelTouchOutside = false)
        {
            try
            {
                View alertView = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.alert_dialog_custom_view, null);
                TextView titleTextView = alertView.FindViewById<TextView>(Resource.Id.alert_dialog_custom_view_title);
                View titleDivider = alertView.FindViewById<View>(Resource.Id.alert_dialog_custom_view_title_divider);
                LinearLayout container = alertView.FindViewById<LinearLayout>(Resource.Id.alert_dialog_custom_view_container);
                LinearLayout operationLoayout = alertView.FindViewById<LinearLayout>(Resource.Id.alert_dialog_custom_view_operation);
                Button cancelButton = alertView.FindViewById<Button>(Resource.Id.alert_dialog_custom_view_cancel);

                View verticalDivider = alertView.FindViewById<View>(Resource.Id.alert_dialog_custom_view_divider_vertical);

                Button okButton = alertView.FindViewById<Button>(Resource.Id.alert_dialog_custom_view_ok);
                Button neutralButton = alertView.FindViewById<Button>(Resource.Id.alert_dialog_custom_view_neutral);
                LinearLayout neutralLinearLayout = alertView.FindViewById<LinearLayout>(Resource.Id.alert_dialog_custom_view_neutral_layout);

                if (!string.IsNullOrWhiteSpace(okStr))
                {
                    okButton.Text = okStr;
                }

                if (!string.IsNullOrWhiteSpace(cancelStr))
                {
                    cancelButton.Text = cancelStr;
                }

                if (!string.IsNullOrWhiteSpace(neutralStr))
                {
                    neutralButton.Text = neutralStr;
                }

                if (actionNeutral != null)
                {
                    neutralLinearLayout.Visibility = ViewStates.Visible;
                }

                if (string.IsNullOrWhiteSpace(title))
                {
                    titleTextView.Visibility = ViewStates.Gone;
                    titleDivider.Visibility = ViewStates.Gone;
                }
                else
                {
                    titleTextView.Text = title;
                }

                // The vertical divider sits between ok and cancel, so hiding either button hides
                // it. The button row itself stays unless operationVisible is false.
                if (!okVisible)
                {
                    verticalDivider.Visibility = ViewStates.Gone;
                    okButton.Visibility = ViewStates.Gone;
                }

                if (!cancelVisible)
                {
                    verticalDivider.Visibility = ViewStates.Gone;
                    cancelButton.Visibility = ViewStates.Gone;
                }

                if (!operationVisible)
                {
                    operationLoayout.Visibility = ViewStates.Gone;
                }

                if (!containerPadding)
                {
                    container.SetPadding(0, 0, 0, 0);
                }

                // customView fills the container. A view can have only one parent, so each button
                // and cancel path removes it again; otherwise, passing the same view to a later
                // dialog would throw in AddView.
                if (customView != null)
                {
                    container.AddView(customView, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));
                }

                var dialog = new AlertDialog.Builder(context).Create();
                dialog.SetView(alertView);
                dialog.SetCanceledOnTouchOutside(cancelTouchOutside);
                dialog.SetCancelable(cancelable);
                dialog.CancelEvent += actionCancel;
                dialog.CancelEvent += (sender, e) => container.RemoveView(customView);
                dialog.Show();

                okButton.Click += (sender, e) =>
                {
                    if (actionOk != null && !actionOk()) { return; }
                    // The view is detached on button dismissal here; a back press or
                    // outside-touch cancel detaches it through the cancel event.
                    container.RemoveView(customView);
                    dialog.Dismiss();
                };

                // Dismiss does not raise CancelEvent, so on this path actionCancel and the view
                // removal each run once.
                cancelButton.Click += (sender, e) =>
                {
                    if (actionCancel != null)
                    {
                        actionCancel(sender, e);
                    }
                    container.RemoveView(customView);
                    dialog.Dismiss();
                };

                neutralButton.Click += (sender, e) =>
                {
                    if (actionNeutral != null && !actionNeutral()) { return; }
                    container.RemoveView(customView);
                    dialog.Dismiss();
                };

                // The dialog is already showing. If the caller closes it with Dismiss from code,
                // the button callbacks are skipped and customView stays attached to the container.
                return dialog;
            }
            catch (Exception ex)
            {
                context.Logger().Error(ex.ToString());
                return null;
            }
        }

        public static AlertDialog AlertCustomView(this Context context, int titleId, View customView, Func<bool> actionOk, Func<bool> actionNeutral = null, int netralStrId = 0, EventHandler actionCancel = null, bool cancelable = true, int okId = 0, int cancelId = 0, bool okVisible = true, bool cancelVisible = true, bool operationVisible = true, bool containerPadding = true, bool cancelTouchOutside = false)
        {
            string netralStr = netralStrId == 0 ? null : context.GetString(netralStrId);
            string okStr = okId == 0 ? null : context.GetString(okId);
            string cancelStr = cancelId == 0 ? null : context.GetString(cancelId);
            // The zero rule is the same as in the id overload of AlertConfirm; titleId is always
            // looked up.
            return AlertCustomView(context, context.GetString(titleId), customView, actionOk, actionNeutral, netralStr, actionCancel, cancelable, okStr, cancelStr, okVisible, cancelVisible, operationVisible, containerPadding, cancelTouchOutside);
        }

        /// <summary>
        /// customView becomes the whole dialog content with no title or buttons, and the dialog
        /// closes on an outside touch or the back key.
        /// </summary>
        public static void AlertCustomLayout(Context context, View customView)
        {
            try
            {
                var dialog = new AlertDialog.Builder(context).Create();
                dialog.SetView(customView);
                dialog.Show();
                dialog.SetCanceledOnTouchOutside(true);
            }
            catch (Exception ex)
            {
                context.Logger().Error(ex.ToString());
            }
        }
        /// <summary>
        /// Returns the dialog for the caller to keep. When show is false the dialog is created but
        /// not shown, and the caller must call Show. bkTransparent clears the dim flag so content
        /// behind the window is not darkened. Returns null after logging if building fails.
        /// </summary>
        public static AlertDialog AlertCustomLayout(Context context, View customView, bool cancelable, bool canceledOnTouchOutside, EventHandler cancelHandler, bool show, bool bkTransparent)
        {
            try
            {
                var dialog = new AlertDialog.Builder(context).Create();
                dialog.SetView(customView);
                dialog.SetCancelable(cancelable);
                dialog.SetCanceledOnTouchOutside(canceledOnTouchOutside);
                dialog.CancelEvent += cancelHandler;
                if (bkTransparent)
                {
                    dialog.Window.ClearFlags(WindowManagerFlags.DimBehind);
                }

                if (show)
                {
                    dialog.Show();
                }

                return dialog;
            }
            catch (Exception ex)
            {
                context.Logger().Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Shows contentView in a focusable popup above view. Example: an anchor at screen (100,
        /// 500), 80 wide, with a popup 60 high, gives a show position of (140, 440). The popup's
        /// left edge lands on the anchor's horizontal centre and its bottom meets the anchor's top.
        /// </summary>
        public static PopupWindow PopupWindowUp(View view, View contentView)
        {
            // A measure spec of 0 is unspecified, so the content reports its natural size, and
            // that size becomes the popup size.
            contentView.Measure(0, 0);
            PopupWindow popUp = new PopupWindow(contentView, contentView.MeasuredWidth, contentView.MeasuredHeight, true);

            popUp.Touchable = true;
            // Setting a background lets the popup react to outside touches; a BitmapDrawable with
            // no bitmap draws nothing.
            popUp.SetBackgroundDrawable(new BitmapDrawable());
            popUp.OutsideTouchable = true;

            int[] location = new int[2];
            view.GetLocationOnScreen(location);
            // With NoGravity, x and y are offsets from the top-left corner of the screen.
            popUp.ShowAtLocation(view, GravityFlags.NoGravity,
                location[0] + view.Width / 2, location[1] - popUp.Height);

            return popUp;
        }
    }
}
