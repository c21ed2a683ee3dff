/*
 * Builds the GNSS status controls in an activity's options menu (battery, used-satellite count,
 * antenna height and receiver connection) from the action views of four menu items, and keeps them
 * in step with events from the shared services. The constructor runs InitPanel, which fills each
 * control from the services' last known values and then subscribes to change events and to the
 * controls' clicks. ClearEvent removes those subscriptions, and Dispose sets isDisposed, calls
 * ClearEvent and releases the views. Most handlers return early once isDisposed is set and post
 * their view updates to the UI thread. A click first runs the caller's close action when the
 * current activity is one of the four detail screens, then opens the matching screen. Receiver
 * status changes can also switch the position source and clear the receiver's reference station
 * while this activity is on top.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using App.Droid.Activities;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Definition;
using Trimble.Ssi.Interfaces.Gnss.Satellites;
using Utils.Pcl.Methods;
using ValueParseMethods = Utils.Pcl.Methods.ValueParseMethods;

namespace App.Droid.Utils
{
    public class InstrumentPanelGnss : InstrumentPanelBase
    {
        /// <summary>
        /// The activity and menu are the only places the views come from; every view field below
        /// stays null until its Create method reaches it.
        /// </summary>
        private Activity activity;
        private ScreenLayout screenLayout;
        private IMenu menu;
        private Action closeAction;
        /// <summary>
        /// These views are taken from the menu items' action views. ClearEvent and Dispose test
        /// them for null because InitPanel can stop partway.
        /// </summary>
        private LinearLayout layoutBattery;
        private LinearLayout layoutSatellite, layoutReceiver;
        private TextView satelliteText;
        private ImageView satellite, receiverConnect, receiverDisconnect;
        private LinearLayout layoutAntenna;
        private TextView correctionText;
        private ImageView antennaIcon;
        /// <summary>
        /// Replaces the '.' produced by invariant formatting in GetCorrectionText, so a separator
        /// of ',' turns "1.80" into "1,80".
        /// </summary>
        private readonly char decimalSeparator;


        /// <summary>
        /// InitPanel runs here, so the panel is subscribed to service events as soon as it exists.
        /// Each instance therefore needs a matching Dispose or ClearEvent, or the services keep
        /// calling back into it.
        /// </summary>
        public InstrumentPanelGnss(Activity activity, ScreenLayout screenLayout, IMenu menu, Action closeAction, char decimalSeparator)
        {
            this.activity = activity;
            this.screenLayout = screenLayout;
            this.menu = menu;
            this.closeAction = closeAction;
            this.decimalSeparator = decimalSeparator;
            InitPanel();
        }

        /// <summary>
        /// Detaches every service and click handler that the Create methods attach, so the shared
        /// services stop calling into this panel. Removing a handler that was never added does
        /// nothing, so this can run after a partial InitPanel.
        /// </summary>
        public override void ClearEvent()
        {
            Trimble.Ems.Cross.Log.Logger(activity).Info("Start to clear instrument panel event");
            if (PlateauService.receiverService != null)
            {
                PlateauService.instrumentService.OnPowerStatusChanged -= instrumentService_OnPowerStatusChanged;
                PlateauService.receiverService.OnSatelliteStatusChanged -= instrumentService_OnSatelliteStatusChanged;
                PlateauService.instrumentService.OnInstrumentStatusChanged -= instrumentService_OnInstrumentStatusChanged;
            }

            if (PlateauService.antennaService != null)
            {
                PlateauService.antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }

            if (layoutBattery != null)
            {
                layoutBattery.Click -= layoutBattery_Click;
            }

            if (layoutSatellite != null)
            {
                layoutSatellite.Click -= layoutSatellite_Click;
            }

            if (layoutReceiver != null)
            {
                layoutReceiver.Click -= layoutReceiver_Click;
            }

            if (layoutAntenna != null)
            {
                layoutAntenna.Click -= layoutAntenna_Click;
            }
            Trimble.Ems.Cross.Log.Logger(activity).Info("End to clear instrument panel event");
		}

        /// <summary>
        /// Errors are logged and not rethrown, so a failure releasing one view skips the views
        /// after it without failing the caller.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                Trimble.Ems.Cross.Log.Logger(activity).Info("Start to dispose instrument panel");
                // The flag is set before unsubscribing, so an event already in flight returns
                // early instead of touching views that are about to be released.
                isDisposed = true;

                ClearEvent();

                Base.Droid.Methods.BaseDisposeMethods.DisposeView(layoutBattery);
                DisposeBattery();
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(layoutSatellite);
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(satelliteText);
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(satellite);
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(layoutReceiver);
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(receiverConnect);
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(receiverDisconnect);
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(layoutAntenna);
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(correctionText);
                Base.Droid.Methods.BaseDisposeMethods.DisposeView(antennaIcon);
                Trimble.Ems.Cross.Log.Logger(activity).Info("End to dispose instrument panel");
            }
            catch (Exception e)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(e.ToString());
            }
        }

        /// <summary>
        /// All four controls share one try block. If, say, CreateSatellite throws, the antenna and
        /// receiver controls are never built or subscribed, and their fields stay null.
        /// </summary>
        private void InitPanel()
        {
            try
            {
                // battery
				CreateBattery();

                // satellite
				CreateSatellite();

                // antenna
				CreateAntenna();

                // receiver
				CreateReceiver();
            }
            catch (Exception e)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(e.ToString());
            }
        }

        /// <summary>
		/// battery
		/// </summary>
        public void CreateBattery()
        {
            layoutBattery = menu.FindItem(Resource.Id.action_battery).ActionView as LinearLayout;
            CreateBatteryImage(layoutBattery, screenLayout, activity);

            // The icon is seeded from the last known status before subscribing, so it is correct
            // even if no power event ever arrives.
            SetPowerStatus(activity, PlateauService.instrumentService.LastPowerStatus);

            // Subscribing after the first draw means the handler only ever sees later changes.
            PlateauService.instrumentService.OnPowerStatusChanged += instrumentService_OnPowerStatusChanged;
            layoutBattery.Click += layoutBattery_Click;
        }

        /// <summary>
		/// battery 长按监听
		/// </summary>
        private void LayoutBattery_LongClick(object sender, View.LongClickEventArgs e)
        {
            Base.Droid.Methods.BasePopupMethods.AlertConfirm(activity, activity.Resources.GetString(Resource.String.receiver_bluetooth_enable),
                activity.Resources.GetString(Resource.String.output_status_on), () =>
                {
                    PlateauService.receiverService.TestBroadcastRtcm(1);
                    return true;
                }, () =>
                {
                    PlateauService.receiverService.TestBroadcastRtcm(2);
                    return true;
                }, "2", (o, ee) =>
                {
                    PlateauService.receiverService.TestBroadcastRtcm(3);
                }, true, "1", "3");
        }

        /// <summary>
        /// Unlike the other handlers, this one calls SetPowerStatus on whatever thread raises the
        /// event.
        /// </summary>
        private void instrumentService_OnPowerStatusChanged(PowerStatus powerStatus)
        {
            if (isDisposed)
            {
                return;
            }

            // 如果panel为null D/ mono -sgen: DEDUCED FROM CONSERVATIVE HEAP SNAPSHOT: 储存已被DISPOSE的VIEW
            // userLock反复报System.ObjectDisposedException: IntPtr for safe handle has been release
            SetPowerStatus(activity, powerStatus);
        }

        /// <summary>
        /// The same pattern is used by all four click handlers: close any open detail screen, then
        /// open this control's screen unless the current activity already is it.
        /// </summary>
        private void layoutBattery_Click(object sender, EventArgs e)
        {
            try
            {
                // From Satellite_Activity, a battery tap runs closeAction first and then starts
                // BatteryActivity.
                CloseDeviceBarActivity(activity, closeAction);
                if (activity.GetType() != typeof(BatteryActivity))
                {
                    Intent intent = new Intent(activity, typeof(BatteryActivity));
                    // With ClearTop and SingleTop, an existing BatteryActivity in the task is
                    // brought forward and the activities above it are finished, instead of
                    // stacking a second copy.
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    activity.StartActivity(intent);
                } 
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
            }
        }

        /// <summary>
		/// satellite
		/// </summary>
        public void CreateSatellite()
        {
            layoutSatellite = menu.FindItem(Resource.Id.action_satellite).ActionView as LinearLayout;
            satelliteText = layoutSatellite.FindViewById<TextView>(Resource.Id.satelliteTextView);
            satellite = layoutSatellite.FindViewById<ImageView>(Resource.Id.satelliteImageView);
            // The count is of every satellite marked Used, as the receiver's status tab counts them.
            satelliteText.Text = GetSatelliteText(activity, PlateauService.receiverService.LastSatelliteStatus.Where(x => x.Used).ToList().Count.ToString(CultureInfo.InvariantCulture));

            // Later satellite lists come through instrumentService_OnSatelliteStatusChanged, which
            // recomputes the used count the same way as the line above.
            PlateauService.receiverService.OnSatelliteStatusChanged += instrumentService_OnSatelliteStatusChanged;
            layoutSatellite.Click += layoutSatellite_Click;
        }

        private void layoutSatellite_Click(object sender, EventArgs e)
        {
            try
            {
                CloseDeviceBarActivity(activity, closeAction);

                if (activity.GetType() != typeof(Satellite_Activity))
                {
                    Intent intent = new Intent(activity, typeof(Satellite_Activity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    activity.StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// The same list filtering as CreateSatellite is applied. For a list of 12 entries with 9
        /// marked Used, the text becomes the label followed by "(9)".
        /// </summary>
        private void instrumentService_OnSatelliteStatusChanged(List<SatelliteDetails> obj)
        {
            try
            {
                // isDisposed is checked again after the first return, before posting, and the
                // posted work checks that the view is not null, because it runs later on the UI
                // thread.
                if (isDisposed)
                {
                    return;
                }

                if (activity != null && !isDisposed)
                {
                    // The TextView is only written on the UI thread, whichever thread raises the
                    // event.
                    activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            if (satelliteText != null)
                            {
                                // 有时候为disposed的Activity赋值？
                                satelliteText.Text = GetSatelliteText(activity, obj.Where(x => x.Used).ToList().Count.ToString(CultureInfo.InvariantCulture));
                            }
                        }
                        catch (Exception ex)
                        {
                            Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// The label is joined to the count with no space. For count "9" the result is the
        /// localized satellites string followed by "(9)".
        /// </summary>
        public string GetSatelliteText(Activity activity, string count)
        {
            return activity.Resources.GetString(Resource.String.satellites) + "(" + count + ")";
        }

        /// <summary>
        /// receiver状态监听
        /// </summary>
        public void CreateReceiver()
        {
            layoutReceiver = menu.FindItem(Resource.Id.action_receiver).ActionView as LinearLayout;
            receiverConnect = layoutReceiver.FindViewById<ImageView>(Resource.Id.receiverConnectImageView);
            receiverDisconnect = layoutReceiver.FindViewById<ImageView>(Resource.Id.receiverDisconnectImageView);
            // Only these two statuses count as connected; exactly one of the two icons is visible
            // after this block.
            if (PlateauService.instrumentService.InstrumentStatus == InstrumentStatus.StatusReceiver ||
                PlateauService.instrumentService.InstrumentStatus == InstrumentStatus.StatusReceiverKinematic)
            {
                receiverConnect.Visibility = ViewStates.Visible;
                receiverDisconnect.Visibility = ViewStates.Gone;
            }
            else
            {
                receiverConnect.Visibility = ViewStates.Gone;
                receiverDisconnect.Visibility = ViewStates.Visible;
            }
            // The click handler is attached before the status subscription, so the icon can be
            // tapped even while no status event has arrived.
            layoutReceiver.Click += layoutReceiver_Click;

            PlateauService.instrumentService.OnInstrumentStatusChanged += instrumentService_OnInstrumentStatusChanged;
        }

        private void layoutReceiver_Click(object sender, EventArgs e)
        {
            try
            {
                CloseDeviceBarActivity(activity, closeAction);

                if (activity.GetType() != typeof(ReceiverActivity))
                {
                    Intent intent = new Intent(activity, typeof(ReceiverActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    activity.StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Icon changes apply regardless of which activity is in front, but position-source
        /// switches and toasts happen only when this panel's activity is the top activity.
        /// </summary>
        private void instrumentService_OnInstrumentStatusChanged(InstrumentStatus obj)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (activity != null && !isDisposed)
                {
                    activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            // The top-activity check is made once per event, inside the UI-thread
                            // callback, and used by every branch below.
                            bool isTop = Base.Droid.Methods.BaseMiscMethods.IsTopActivity(activity, activity.LocalClassName);
                            // Kinematic connection shows the connected icon and, on top, clears
                            // the reference station, then makes the instrument the position source
                            // and shows the connect toast.
                            if (obj == InstrumentStatus.StatusReceiverKinematic)
                            {
                                receiverConnect.Visibility = ViewStates.Visible;
                                receiverDisconnect.Visibility = ViewStates.Gone;
                                if (isTop)
                                {
                                    // 设置reference station为null，保证收到的rtcm不用于定位，只用于此处的识别，进入基站模式
                                    SetReferenceStationNull();
                                    PlateauService.positionService.UseInstrumentAsPositionSource();
                                    Base.Droid.Methods.BasePopupMethods.ToastShow(activity, Resource.String.receiver_autological_connect, ToastLength.Short);
                                }
                            }
                            else if (obj == InstrumentStatus.StatusReceiver)
                            {
                                // Plain StatusReceiver leaves both icons as they are and only
                                // switches the position source, with no toast.
                                if (isTop)
                                {
                                    PlateauService.positionService.UseInstrumentAsPositionSource();
                                }
                            }
                            else
                            {
                                // Every other status, including None and StatusReceiverChanged,
                                // shows the disconnected icon.
                                receiverConnect.Visibility = ViewStates.Gone;
                                receiverDisconnect.Visibility = ViewStates.Visible;
                                if (obj == InstrumentStatus.StatusReceiverChanged)
                                {
                                    if (isTop)
                                    {
                                        // 设置reference station为null，保证收到的rtcm不用于定位，只用于此处的识别，进入基站模式
                                        SetReferenceStationNull();
                                        // The fallback to the handheld and its toast only happen
                                        // when the instrument is the current source, so a
                                        // disconnect while already on the handheld changes
                                        // nothing.
                                        if (PlateauService.positionService.Source == PositionProviderType.Instrument)
                                        {
                                            PlateauService.positionService.UseHandheldAsPositionSource();
                                            Base.Droid.Methods.BasePopupMethods.ToastShow(activity, Resource.String.receiver_autological_disconnect, ToastLength.Short);
                                        }
                                    }
                                }
                            }
                            // This check is separate from the chain above, so None both sets the
                            // disconnected icon in the else branch and shows the connection-check
                            // toast.
                            if (obj == InstrumentStatus.None)
                            {
                                if (isTop)
                                {
                                    Base.Droid.Methods.BasePopupMethods.ToastShow(activity, Resource.String.receiver_check_modol_connection, ToastLength.Short);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Both the kinematic-connect and the receiver-changed paths call this just before changing
        /// the position source.
        /// </summary>
        private void SetReferenceStationNull()
        {
            PlateauService.receiverService.ReferenceStation = null;
        }

        /// <summary>
		/// antenna
		/// </summary>
        public void CreateAntenna()
        {
            // The antenna control works like the satellite one: an initial value from the service,
            // then updates from OnAntennaSettingsChanged.
            layoutAntenna = menu.FindItem(Resource.Id.action_antenna).ActionView as LinearLayout;
            correctionText = layoutAntenna.FindViewById<TextView>(Resource.Id.correctionTextView);
            antennaIcon = layoutAntenna.FindViewById<ImageView>(Resource.Id.antennaImageView);
            // The height is looked up for the current instrument series and passed as an invariant
            // string, which GetCorrectionText parses back to a number for unit conversion.
            correctionText.Text = GetCorrectionText(activity, PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie).antenna.AntennaHeight.ToString(CultureInfo.InvariantCulture));
            PlateauService.antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;
            layoutAntenna.Click += layoutAntenna_Click;
        }

        private void layoutAntenna_Click(object sender, EventArgs e)
        {
            try
            {
                CloseDeviceBarActivity(activity, closeAction);

                if (activity.GetType() != typeof(AntennaActivity))
                {
                    Intent intent = new Intent(activity, typeof(AntennaActivity));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    activity.StartActivity(intent);
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
            }
        }

        /// <summary>
        /// The height comes from the event's Antenna object, not from a new service lookup.
        /// </summary>
        private void antennaService_OnAntennaSettingsChanged(Antenna x)
        {

            try
            {
                if (isDisposed)
                {
                    return;
                }

                if (activity != null && !isDisposed)
                {
                    // The write is marshalled to the UI thread, and errors inside the posted work
                    // are logged and dropped.
                    activity.RunOnUiThread(() =>
                    {
                        try
                        {
                            correctionText.Text = GetCorrectionText(activity,
                                x.AntennaHeight.ToString(CultureInfo.InvariantCulture));
                        }
                        catch (Exception ex)
                        {
                            Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger(activity).Error(ex.ToString());
            }
        }

        //硬编码
        public string GetCorrectionText(Activity activity, string height)
        {
            // This bare label is what comes back when the length unit is none of the three handled
            // below.
            string text = activity.Resources.GetString(Resource.String.instrument_antenna);
            // Each unit branch formats to two decimals with the invariant culture, swaps '.' for
            // decimalSeparator and appends that unit's suffix. A meter height of "1.8" with
            // separator ',' yields the label followed by "(1,80" plus the meter suffix and ")".
            if (Base.Droid.Utils.UnitDecimal.Unit.Length == Trimble.Ems.Units.DistanceType.Meter)
            {
                text = activity.Resources.GetString(Resource.String.instrument_antenna) + "(" + ValueParseMethods.DoubleParse(height).ToString("F2", CultureInfo.InvariantCulture).Replace('.', decimalSeparator) + activity.Resources.GetString(Resource.String.m) + ")";
            }
            else if (Base.Droid.Utils.UnitDecimal.Unit.Length == Trimble.Ems.Units.DistanceType.InternationFoot)
            {
                text = activity.Resources.GetString(Resource.String.instrument_antenna) + "(" +
                       Trimble.Ems.Units.UnitMethods.MeterToFeet(ValueParseMethods.DoubleParse(height)).ToString("F2", CultureInfo.InvariantCulture).Replace('.', decimalSeparator) + activity.Resources.GetString(Resource.String.feet) + ")";
            }
            else if (Base.Droid.Utils.UnitDecimal.Unit.Length == Trimble.Ems.Units.DistanceType.USFoot)
            {
                text = activity.Resources.GetString(Resource.String.instrument_antenna) + "(" +
                       Trimble.Ems.Units.UnitMethods.MeterToFeetUS(ValueParseMethods.DoubleParse(height)).ToString("F2", CultureInfo.InvariantCulture).Replace('.', decimalSeparator) + activity.Resources.GetString(Resource.String.feetUS) + ")";
            }

            // Only the metre, international-foot and US-foot settings add a value; any other unit
            // leaves the plain label.
            return text;
        }

        /// <summary>
        /// Types are compared exactly with GetType, so a subclass of one of these activities does
        /// not trigger closeAction.
        /// </summary>
        public void CloseDeviceBarActivity(Context context, Action closeAction)
        {
            if (context.GetType() == typeof(BatteryActivity)
                || context.GetType() == typeof(Satellite_Activity)
                || context.GetType() == typeof(ReceiverActivity)
                || context.GetType() == typeof(AntennaActivity))
            {
                closeAction();
            }
        }
    }
}
