/*
 * Drives four action-view menu items (battery, laser, target, total station) from the state of the
 * instrument services in PlateauService. The constructor stores the activity, menu and close
 * callback, then InitPanel builds each item: it finds the item's ActionView, sets its icons from
 * the service's current state, and subscribes to service events and clicks. Icon updates from
 * service events are posted with RunOnUiThread, and the inherited isDisposed flag makes late
 * events do nothing. Clicks either open a detail activity or send a new laser target through
 * SetTargetAsync behind a progress dialog. Dispose sets isDisposed, removes handlers through
 * ClearEvent and disposes the views.
 */
using Android.App;
using Android.Views;
using Android.Widget;
using App.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ssi.Interfaces.TotalStation.Targets;
using Android.Content;

namespace App.Droid.Utils
{
    /// <summary>
    /// Battery handling is shared with InstrumentPanelBase through CreateBatteryImage,
    /// SetPowerStatus and DisposeBattery; the laser, target and total-station items are built here.
    /// </summary>
    public class InstrumentPanelOptical : InstrumentPanelBase
    {
        /// <summary>
        /// Used for logging, posting to the UI thread, starting activities, and the runtime type
        /// checks that decide whether to navigate or only close.
        /// </summary>
        private Activity activity;
        private Android.Content.Res.ScreenLayout screenLayout;
        /// <summary>
        /// Each Create method dereferences FindItem(...).ActionView without a check, so the item id
        /// must exist in this menu and its ActionView must be a LinearLayout, or a
        /// NullReferenceException follows.
        /// </summary>
        private IMenu menu;
        /// <summary>
        /// Invoked through CloseDeviceBarActivity, and directly after a laser change made while
        /// TargetActivity is the host.
        /// </summary>
        private Action closeAction;

        /// <summary>
        /// Laser and total-station states are each shown by a pair of ImageViews switched between
        /// Visible and Gone; layoutTarget has no state icon.
        /// </summary>
        private LinearLayout layoutBattery;
        private LinearLayout layoutLaser;
        private ImageView laserOn;
        private ImageView laserOff;
        private LinearLayout layoutTarget;
        private LinearLayout layoutTotalStation;
        private ImageView totalStationConnect;
        private ImageView totalStationDisconnect;
        private char decimalSeparator;
        /// <summary>
        /// One dialog shared by all SetLaserHandler calls: shown when a request is sent, dismissed
        /// when it completes, and dismissed again in Dispose.
        /// </summary>
        private ProgressDialogView progress;


        public InstrumentPanelOptical(Activity activity, Android.Content.Res.ScreenLayout screenLayout, IMenu menu, Action closeAction, char decimalSeparator) : base()
        {
            this.activity = activity;
            this.screenLayout = screenLayout;
            this.menu = menu;
            this.closeAction = closeAction;
            this.decimalSeparator = decimalSeparator;
            progress = new ProgressDialogView(activity, Resource.String.message_wait, true);

            // Runs last so every field InitPanel and the handlers read is already assigned.
            InitPanel();
        }

        /// <summary>
        /// Removes the power, instrument-status and target-changed service handlers and the
        /// battery, laser and total-station click handlers; each layout is null-checked because
        /// InitPanel may have stopped before creating it.
        /// </summary>
        public override void ClearEvent()
        {
            Log.Logger<Activity>(activity).Info("Start to clear instrument panel event");
            if (PlateauService.receiverService != null)
            {
                // A fresh delegate removes the earlier one because delegates compare equal when
                // they name the same method on the same instance.
                PlateauService.instrumentService.OnPowerStatusChanged -= new Action<Trimble.Ems.Definition.PowerStatus>(instrumentService_OnPowerStatusChanged);
                PlateauService.instrumentService.OnInstrumentStatusChanged -= new Action<Trimble.Ems.Definition.InstrumentStatus>(instrumentService_OnInstrumentStatusChanged);
            }
            if (PlateauService.totalStationService != null)
            {
                PlateauService.totalStationService.OnTargetChanged -= TotalStationService_OnTargetChanged;
            }
            if (layoutBattery != null)
            {
                layoutBattery.Click -= layoutBattery_Click;
            }
            if (layoutLaser != null)
            {
                layoutLaser.Click -= layoutLaser_Click;
            }
            if (layoutTotalStation != null)
            {
                layoutTotalStation.Click -= layoutTotalStation_Click;
            }
            Log.Logger<Activity>(activity).Info("End to clear instrument panel event");
        }

        public override void Dispose()
        {
            // All steps share one try, so an exception is logged and the remaining view disposals
            // are skipped.
            try
            {
                Log.Logger<Activity>(activity).Info("Start to dispose instrument panel");
                // Set first so handlers that fire while teardown is in progress return at their
                // isDisposed checks.
                isDisposed = true;

                if (progress != null)
                {
                    progress.Dismiss();
                }

                ClearEvent();

                //Battery
                BaseDisposeMethods.DisposeView(layoutBattery);
                base.DisposeBattery();

                //Laser
                BaseDisposeMethods.DisposeView(layoutLaser);
                BaseDisposeMethods.DisposeView(laserOn);
                BaseDisposeMethods.DisposeView(laserOff);

                //Target
                BaseDisposeMethods.DisposeView(layoutTarget);

                //Total Station
                BaseDisposeMethods.DisposeView(layoutTotalStation);
                BaseDisposeMethods.DisposeView(totalStationConnect);
                BaseDisposeMethods.DisposeView(totalStationDisconnect);

                Log.Logger<Activity>(activity).Info("End to dispose instrument panel");
            }
            catch (Exception ex)
            {
                Log.Logger<Activity>(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the items in a fixed order inside one try; if one throws, for example on a
        /// missing menu item or a null service, the error is logged and the items after it are not
        /// created, leaving their fields null for ClearEvent's checks.
        /// </summary>
        private void InitPanel()
        {
            try
            {
                CreateBattery();
                CreateLaser();
                CreateTarget();
                CreateTotalStation();
            }
            catch (Exception ex)
            {
                Log.Logger<Activity>(activity).Error(ex.ToString());
            }
        }


        public void CreateBattery()
        {
            layoutBattery = menu.FindItem(Resource.Id.menu_battery).ActionView as LinearLayout;
            base.CreateBatteryImage(layoutBattery, screenLayout, activity);

            // The icon is set from LastPowerStatus before subscribing, so it shows a state without
            // waiting for the next change event.
            base.SetPowerStatus(activity, PlateauService.instrumentService.LastPowerStatus);
            PlateauService.instrumentService.OnPowerStatusChanged += new Action<Trimble.Ems.Definition.PowerStatus>(instrumentService_OnPowerStatusChanged);

            // Attached last, so if an earlier step throws no click handler is left behind to
            // remove.
            layoutBattery.Click += layoutBattery_Click;
        }

        private void instrumentService_OnPowerStatusChanged(Trimble.Ems.Definition.PowerStatus powerStatus)
        {
            if (isDisposed) { return; }
            base.SetPowerStatus(activity, powerStatus);
        }

        /// <summary>
        /// If the host is one of the three device-bar activities, CloseDeviceBarActivity runs
        /// closeAction first; BatteryActivity is then started unless it is the host. Example: from
        /// TargetActivity the close callback runs and BatteryActivity starts; from BatteryActivity
        /// only the close callback runs.
        /// </summary>
        private void layoutBattery_Click(object sender, EventArgs e)
        {
            try
            {
                CloseDeviceBarActivity(activity, closeAction);
                if (activity.GetType() != typeof(BatteryActivity))
                {
                    Intent intent = new Intent(activity, typeof(BatteryActivity));
                    // ClearTop with SingleTop reuses an existing BatteryActivity in the task,
                    // finishing activities above it and delivering the intent to it instead of
                    // creating a second instance.
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    activity.StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<Activity>(activity).Error(ex.ToString());
            }
        }


        public void CreateLaser()
        {
            layoutLaser = menu.FindItem(Resource.Id.menu_laser).ActionView as LinearLayout;
            laserOn = layoutLaser.FindViewById<ImageView>(Resource.Id.imageLaserOn);
            laserOff = layoutLaser.FindViewById<ImageView>(Resource.Id.imageLaserOff);

            // Both instrumentService and totalStationService are used here without null checks.
            // The target is only read while the status is TOTAL_STATION_CONNECTED or
            // TOTAL_STATION_READY; in any other status the laser-off icon is shown without
            // querying the total station.
            if (PlateauService.instrumentService.InstrumentStatus == Trimble.Ems.Definition.InstrumentStatus.TOTAL_STATION_CONNECTED ||
                PlateauService.instrumentService.InstrumentStatus == Trimble.Ems.Definition.InstrumentStatus.TOTAL_STATION_READY)
            {
                var target = (ITarget)PlateauService.totalStationService.GetTarget();
                SetLaser(target);
            }
            else
            {
                laserOn.Visibility = ViewStates.Gone;
                laserOff.Visibility = ViewStates.Visible;
            }

            // This handler is removed in ClearEvent; SetLaser also checks isDisposed to
            // ignore late events.
            PlateauService.totalStationService.OnTargetChanged += TotalStationService_OnTargetChanged;
            layoutLaser.Click += layoutLaser_Click;
        }

        private void TotalStationService_OnTargetChanged(object obj)
        {
            try
            {
                // The argument arrives as object and is cast to TargetChangedEventArgs; any other
                // type throws InvalidCastException, which is logged and leaves the icons
                // unchanged.
                var target = ((Trimble.Ssi.Interfaces.TotalStation.Targets.TargetChangedEventArgs)obj).Target;
                SetLaser(target);
            }
            catch (Exception ex)
            {
                Log.Logger<Activity>(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Every branch sets laserOn and laserOff to opposite visibilities, so exactly one is
        /// shown. Direct-reflex and both imaging-prism targets show on when UseLaserPointer is
        /// true; the green high-power laser shows on in any mode other than OFF, so MEASURINGMODE
        /// and POINTERMODE both read as on; a null target or any other type shows off.
        /// </summary>
        private void SetLaser(ITarget target)
        {
            if (isDisposed) { return; }

            // RunOnUiThread makes the visibility changes run on the UI thread whichever thread
            // raised the event.
            activity.RunOnUiThread(() =>
            {
                try
                {
                    if (target == null)
                    {
                        laserOn.Visibility = ViewStates.Gone;
                        laserOff.Visibility = ViewStates.Visible;
                        return;
                    }
                    if (target.TargetType == TargetType.DIRECT_REFLEX || target.TargetType == TargetType.IMAGING_PRISM || target.TargetType == TargetType.IMAGING_PRISM_ROUND)
                    {
                        // If the target does not implement IDirectReflexTarget this cast throws
                        // and the catch below logs it.
                        if (((IDirectReflexTarget)target).UseLaserPointer)
                        {
                            laserOn.Visibility = ViewStates.Visible;
                            laserOff.Visibility = ViewStates.Gone;
                        }
                        else
                        {
                            laserOn.Visibility = ViewStates.Gone;
                            laserOff.Visibility = ViewStates.Visible;
                        }
                    }
                    else if (target.TargetType == TargetType.GREEN_HIGH_POWER_LASERPOINTER)
                    {
                        if (((IGreenHighPowerLaserTarget)target).LaserMode == GreenHighPowerLaserMode.OFF)
                        {
                            laserOn.Visibility = ViewStates.Gone;
                            laserOff.Visibility = ViewStates.Visible;
                        }
                        else
                        {
                            laserOn.Visibility = ViewStates.Visible;
                            laserOff.Visibility = ViewStates.Gone;
                        }
                    }
                    else
                    {
                        laserOn.Visibility = ViewStates.Gone;
                        laserOff.Visibility = ViewStates.Visible;
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger<Activity>(activity).Error(ex.ToString());
                }
            });
        }

        /// <summary>
        /// For direct-reflex and imaging-prism targets the decision reads the laserOn icon, not the
        /// target's flag: shown on, the target is replaced by a new TRIMBLE_ROUND_PRISM target;
        /// shown off, UseLaserPointer is set on the current target and it is sent again. Green
        /// high-power targets get a choice of the other two modes; any other type is replaced by a
        /// new direct-reflex target with the pointer on. A null GetTarget result throws and is only
        /// logged.
        /// </summary>
        private void layoutLaser_Click(object sender, EventArgs e)
        {
            try
            {
                var target = (ITarget)PlateauService.totalStationService.GetTarget();
                if (target.TargetType == TargetType.DIRECT_REFLEX || target.TargetType == TargetType.IMAGING_PRISM || target.TargetType == TargetType.IMAGING_PRISM_ROUND)
                {
                    var targetDirect = (IDirectReflexTarget)target;
                    if (laserOn.Visibility == ViewStates.Visible)
                    {
                        target = (ITarget)PlateauService.totalStationService.CreateTarget(TargetType.TRIMBLE_ROUND_PRISM);
                        SetLaserHandler(target);
                    }
                    else
                    {
                        targetDirect.UseLaserPointer = true;
                        SetLaserHandler(target);
                    }
                }
                else if (target.TargetType == TargetType.GREEN_HIGH_POWER_LASERPOINTER)
                {
                    var targetLaser = (IGreenHighPowerLaserTarget)target;

                    // Entry i of list labels the action at index i, so both must be added in the
                    // same order. Example: in MEASURINGMODE the labels are Off then Align, and
                    // picking the second sets POINTERMODE.
                    var list = new List<string>();
                    var listAction = new List<Action>();

                    if (targetLaser.LaserMode == GreenHighPowerLaserMode.OFF)
                    {
                        list.Add(activity.GetString(Resource.String.lb_Laser_Distance));
                        list.Add(activity.GetString(Resource.String.lb_Laser_Align));

                        listAction.Add(() =>
                        {
                            targetLaser.LaserMode = GreenHighPowerLaserMode.MEASURINGMODE;
                            SetLaserHandler(target);
                        });
                        listAction.Add(() =>
                        {
                            targetLaser.LaserMode = GreenHighPowerLaserMode.POINTERMODE;
                            SetLaserHandler(target);
                        });
                    }
                    else if (targetLaser.LaserMode == GreenHighPowerLaserMode.MEASURINGMODE)
                    {
                        list.Add(activity.GetString(Resource.String.lb_Laser_Off));
                        list.Add(activity.GetString(Resource.String.lb_Laser_Align));

                        listAction.Add(() =>
                        {
                            targetLaser.LaserMode = GreenHighPowerLaserMode.OFF;
                            SetLaserHandler(target);
                        });
                        listAction.Add(() =>
                        {
                            targetLaser.LaserMode = GreenHighPowerLaserMode.POINTERMODE;
                            SetLaserHandler(target);
                        });
                    }
                    else if (targetLaser.LaserMode == GreenHighPowerLaserMode.POINTERMODE)
                    {
                        list.Add(activity.GetString(Resource.String.lb_Laser_Off));
                        list.Add(activity.GetString(Resource.String.lb_Laser_Distance));

                        listAction.Add(() =>
                        {
                            targetLaser.LaserMode = GreenHighPowerLaserMode.OFF;
                            SetLaserHandler(target);
                        });
                        listAction.Add(() =>
                        {
                            targetLaser.LaserMode = GreenHighPowerLaserMode.MEASURINGMODE;
                            SetLaserHandler(target);
                        });
                    }

                    // If LaserMode is none of OFF, MEASURINGMODE or POINTERMODE, both lists reach
                    // AlertSelect empty.
                    BasePopupMethods.AlertSelect(activity, list, listAction, "");
                }
                else
                {
                    target = (ITarget)PlateauService.totalStationService.CreateTarget(TargetType.DIRECT_REFLEX);
                    ((IDirectReflexTarget)target).UseLaserPointer = true;
                    SetLaserHandler(target);
                }

                // Runs right after the request is sent or the choice dialog is shown, not after
                // SetTargetAsync finishes, and calls closeAction without CloseDeviceBarActivity's
                // type check.
                if (activity.GetType() == typeof(TargetActivity))
                {
                    closeAction();
                }
            }
            catch (Exception ex)
            {
                Log.Logger<Activity>(activity).Error(ex.ToString());
            }
        }

        private void SetLaserHandler(ITarget target)
        {
            // The continuation is scheduled on the synchronization context current at this call,
            // so the dialog, toast and alerts run there; FromCurrentSynchronizationContext throws
            // if the calling thread has none.
            PlateauService.totalStationService.SetTargetAsync(target).ContinueWith(x =>
            {
                // Dismissed first, whatever the outcome.
                progress.Dismiss();
                // Only a task that ran to completion with IsSuccess() shows the success toast; a
                // faulted or cancelled task and an unsuccessful result both show the same error
                // alert.
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                {
                    if (x.Result.IsSuccess())
                    {
                        BasePopupMethods.ToastShow(activity, Resource.String.message_success);
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(activity, Resource.String.message_error_request);
                    }
                }
                else
                {
                    BasePopupMethods.AlertOK(activity, Resource.String.message_error_request);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            progress.Show();
        }


        /// <summary>
        /// The target item shows no state; it only opens TargetActivity.
        /// </summary>
        public void CreateTarget()
        {
            layoutTarget = menu.FindItem(Resource.Id.menu_target).ActionView as LinearLayout;
            layoutTarget.Click += LayoutTarget_Click;
        }

        /// <summary>
        /// Same close-then-navigate steps as the battery item, with TargetActivity as the
        /// destination.
        /// </summary>
        private void LayoutTarget_Click(object sender, EventArgs e)
        {
            try
            {
                CloseDeviceBarActivity(activity, closeAction);
                if (activity.GetType() != typeof(TargetActivity))
                {
                    Intent intent = new Intent(activity, typeof(TargetActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    activity.StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<Activity>(activity).Error(ex.ToString());
            }
        }

        public void CreateTotalStation()
        {
            layoutTotalStation = menu.FindItem(Resource.Id.menu_totalStatuion).ActionView as LinearLayout;
            totalStationConnect = layoutTotalStation.FindViewById<ImageView>(Resource.Id.imageTotalStationConnect);
            totalStationDisconnect = layoutTotalStation.FindViewById<ImageView>(Resource.Id.imageTotalStationDisconnect);

            // Connected or ready shows the connect icon and any other status the disconnect icon;
            // the status handler subscribed below keeps the pair in step afterwards.
            if (PlateauService.instrumentService.InstrumentStatus == Trimble.Ems.Definition.InstrumentStatus.TOTAL_STATION_CONNECTED ||
                PlateauService.instrumentService.InstrumentStatus == Trimble.Ems.Definition.InstrumentStatus.TOTAL_STATION_READY)
            {
                totalStationConnect.Visibility = ViewStates.Visible;
                totalStationDisconnect.Visibility = ViewStates.Gone;
            }
            else
            {
                totalStationConnect.Visibility = ViewStates.Gone;
                totalStationDisconnect.Visibility = ViewStates.Visible;
            }

            layoutTotalStation.Click += layoutTotalStation_Click;
            PlateauService.instrumentService.OnInstrumentStatusChanged += new Action<Trimble.Ems.Definition.InstrumentStatus>(instrumentService_OnInstrumentStatusChanged);
        }

        private void layoutTotalStation_Click(object sender, EventArgs e)
        {
            try
            {
                CloseDeviceBarActivity(activity, closeAction);
                if (activity.GetType() != typeof(TotalStationActivity))
                {
                    Intent intent = new Intent(activity, typeof(TotalStationActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    activity.StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<Activity>(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Connected or ready shows the connect icon and every other status shows disconnect. Only
        /// DISCONNECTED also raises a toast, and only when BaseMiscMethods.IsTopActivity reports
        /// this activity as the top one, so a panel in a background activity updates its icons
        /// silently.
        /// </summary>
        private void instrumentService_OnInstrumentStatusChanged(Trimble.Ems.Definition.InstrumentStatus obj)
        {
            try
            {
                if (isDisposed) { return; }

                if (activity != null && !isDisposed)
                {
                    activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            if (obj == Trimble.Ems.Definition.InstrumentStatus.TOTAL_STATION_READY || obj == Trimble.Ems.Definition.InstrumentStatus.TOTAL_STATION_CONNECTED)
                            {
                                totalStationConnect.Visibility = ViewStates.Visible;
                                totalStationDisconnect.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                totalStationConnect.Visibility = ViewStates.Gone;
                                totalStationDisconnect.Visibility = ViewStates.Visible;
                            }
                            if (obj == Trimble.Ems.Definition.InstrumentStatus.DISCONNECTED && BaseMiscMethods.IsTopActivity(activity, activity.LocalClassName))
                            {
                                BasePopupMethods.ToastShow(activity, Resource.String.message_connect_totalstation_fail);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Logger<Activity>(activity).Error(ex.ToString());
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Logger<Activity>(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Compares the exact runtime type with GetType(), so a subclass of one of these three
        /// activities does not match. The closeAction parameter hides the field of the same name,
        /// so the caller's callback is the one invoked.
        /// </summary>
        public void CloseDeviceBarActivity(Context context, Action closeAction)
        {
            if (context.GetType() == typeof(BatteryActivity) ||
                context.GetType() == typeof(TargetActivity) ||
                context.GetType() == typeof(TotalStationActivity))
            {
                closeAction();
            }
        }
    }
}
