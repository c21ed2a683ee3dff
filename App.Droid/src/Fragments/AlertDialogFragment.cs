/*
 * Shows a configurable modal dialog with an optional title, a body that can hold a caller-supplied
 * view or child fragment, and up to three buttons: ok, cancel and neutral. Callers set the public
 * properties before the dialog is shown. The base dialog class calls the Inflat, FindViews,
 * InitConfig and InitViews hooks; InitConfig reads the properties once and applies them to the
 * views that FindViews looked up. The ok and neutral actions return a bool that can keep the
 * dialog open, while the cancel action always leads to dismissal.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Fragments
{
    public class AlertDialogFragment : AtomBaseDialogFragment
    {
        TextView titleView;
        View dividerViewHori;
        LinearLayout container;
        LinearLayout operationLayout;
        Button cancelView;
        View dividerViewVertical;
        Button okView;
        Button neutralView;
        LinearLayout neutralLayout;

        public string Title { get; set; }
        public View CustomView { get; set; }

        /// <summary>
        /// Runs when ok is pressed. Returning false keeps the dialog open; returning true, or
        /// leaving this null, removes CustomView and dismisses.
        /// </summary>
        public Func<bool> ActionOk { get; set; }
        public Func<bool> ActionNeutral { get; set; }
        public string NeutralStr { get; set; }
        /// <summary>
        /// Called with the button's sender and event args before the dialog closes. Unlike the Func
        /// actions, it has no way to keep the dialog open.
        /// </summary>
        public EventHandler ActionCancel { get; set; }

        public string OkStr { get; set; }
        public string CancelStr { get; set; }
        public bool CancelableChild { get; set; } = true;
        public bool OkVisible { get; set; } = true;
        public bool CancelVisible { get; set; } = true;
        public bool OperationVisible { get; set; } = true;
        public bool ContainerPadding { get; set; } = true;
        public bool CancelTouchOutside { get; set; }

        /// <summary>
        /// Child fragment that InitConfig places, through the child fragment manager, into the view
        /// whose id is FragmentContainerId. That id should name a container inside this dialog's
        /// layout.
        /// </summary>
        public Android.App.Fragment Fragment { get; set; }
        public int FragmentContainerId { get; set; }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Removes the platform title bar so that only the layout's own titleView shows a
            // title. Window features have to be requested before the dialog's content is set, so
            // this runs ahead of the base call.
            Dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        protected override void DestroyEvents()
        {

        }

        protected override void DestroyObjects()
        {

        }

        protected override View Inflat(ViewGroup container)
        {
            // Passing false for attachToRoot returns the inflated root without adding it to
            // container; the caller of this hook attaches it.
            return inflater.Inflate(Resource.Layout.AlertDialogFragment, container, false);
        }
        protected override void FindViews()
        {
            titleView = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.titleView);
            dividerViewHori = BaseViewMethods.FindViewById<View>(viewList, view, Resource.Id.dividerViewHori);
            container = BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.container);
            operationLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.operationLayout);
            cancelView = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.cancelView);
            dividerViewVertical = BaseViewMethods.FindViewById<View>(viewList, view, Resource.Id.dividerViewVertical);
            okView = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.okView);
            neutralView = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.neutralView);
            neutralLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.neutralLayout);
        }

        protected override void InitFields()
        {

        }

        protected override void InitConfig()
        {
            // All configuration sits in one try, so an exception in any step is logged and every
            // later step is skipped. For example, a failing AddView leaves Fragment unplaced.
            try
            {
                if (!string.IsNullOrWhiteSpace(OkStr))
                {
                    okView.Text = OkStr;
                }
                if (!string.IsNullOrWhiteSpace(CancelStr))
                {
                    cancelView.Text = CancelStr;
                }
                if (!string.IsNullOrWhiteSpace(NeutralStr))
                {
                    neutralView.Text = NeutralStr;
                }
                // This code only ever switches the neutral row to visible, and only when a neutral
                // action is set. A NeutralStr alone does not show the row.
                if (ActionNeutral != null)
                {
                    neutralLayout.Visibility = ViewStates.Visible;
                }
                // An empty or whitespace title hides both the title text and the horizontal
                // divider beneath it.
                if (string.IsNullOrWhiteSpace(Title))
                {
                    titleView.Visibility = ViewStates.Gone;
                    dividerViewHori.Visibility = ViewStates.Gone;
                }
                else
                {
                    titleView.Text = Title;
                }
                // Hiding either ok or cancel also hides the vertical divider that sits between the
                // two buttons.
                if (!OkVisible)
                {
                    dividerViewVertical.Visibility = ViewStates.Gone;
                    okView.Visibility = ViewStates.Gone;
                }
                if (!CancelVisible)
                {
                    dividerViewVertical.Visibility = ViewStates.Gone;
                    cancelView.Visibility = ViewStates.Gone;
                }
                // When OperationVisible is false, the whole button row is hidden regardless of
                // OkVisible and CancelVisible.
                if (!OperationVisible)
                {
                    operationLayout.Visibility = ViewStates.Gone;
                }
                if (!ContainerPadding)
                {
                    // Clears the layout's padding so that CustomView can reach the container's
                    // edges.
                    container.SetPadding(0, 0, 0, 0);
                }
                if (CustomView != null)
                {
                    // CustomView is added so that it fills the container. A view can have only one
                    // parent, so each button handler removes it again before dismissing, which
                    // lets the same instance be reused in a later dialog.
                    container.AddView(CustomView, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));
                }
                if (Fragment != null)
                {
                    // Replace swaps out anything already held by that container. Commit only
                    // schedules the transaction, so the child fragment appears after this method
                    // returns.
                    var trans = ChildFragmentManager.BeginTransaction();
                    trans.Replace(FragmentContainerId, Fragment);
                    trans.Commit();
                }
            }
            catch (Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            // Each button routes to a handler that runs its optional action and then removes
            // CustomView and closes the dialog.
            okView.Click += OkView_Click;
            cancelView.Click += CancelView_Click;
            neutralView.Click += NeutralView_Click;
        }

        /// <summary>
        /// If ActionOk returns false, the click is ignored and the dialog stays open with
        /// CustomView still attached.
        /// </summary>
        void OkView_Click(object sender, EventArgs e)
        {
            if (ActionOk != null)
            {
                if (!ActionOk())
                {
                    return;
                }
            }
            container.RemoveView(CustomView);
            Dismiss();
        }

        void CancelView_Click(object sender, EventArgs e)
        {
            // ActionCancel receives the button as sender; whatever it does, dismissal follows.
            if (ActionCancel != null)
            {
                ActionCancel(sender, e);
            }
            container.RemoveView(CustomView);
            Dismiss();
        }

        /// <summary>
        /// Applies the same rule as the ok button, driven by ActionNeutral.
        /// </summary>
        void NeutralView_Click(object sender, EventArgs e)
        {
            if (ActionNeutral != null)
            {
                if (!ActionNeutral())
                {
                    return;
                }
            }
            container.RemoveView(CustomView);
            Dismiss();
        }
    }
}
