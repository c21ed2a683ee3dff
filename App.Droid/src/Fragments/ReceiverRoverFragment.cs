/*
 * Drives the rover-side correction setup screen: it shows only the correction sources (RTK radio,
 * RTK network, RTK Bluetooth, RTX) that the connected receiver supports, and keeps one working
 * configuration that the sub-screens edit. It loads this configuration from the receiver service,
 * can save it under a name, and sends it to the receiver to start or stop rover corrections. Each
 * sub-screen gets the working configuration as JSON and returns an edited copy through
 * OnActivityResult, which replaces it and ticks the matching checkbox. Start and stop run as task
 * continuations scheduled on the captured synchronization context, and progress dialogs stay open
 * across the chained steps. After a network start, when the active job broadcasts RTCM, a one-shot
 * 30 second timer waits for datum RTCM and offers a retry or skip if none arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;
using Android.Hardware.Display;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Utils;
using Base.Droid.Methods;
using App.Droid.Activities;
using App.Droid.Methods;
using App.Droid.Utils;
using Services.Pcl.Utils;
using Trimble.Ssi.Core.Portable;

using /*-----Cross start-----*/Trimble.Ems.Cross;/*-----Cross end-----*/

using Services.Pcl.Poco;

using /*-----Trimble start-----*/Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Bsi.Communication;
using Trimble.Ems.Definition;
using Trimble.Ems.License;
using Trimble.Ems.Trl.Software.Interface;/*-----Trimble end-----*/

using /*-----Atom start-----*/AppBase.Droid;
using Base.Droid;/*-----Atom end-----*/

namespace App.Droid.Fragments
{
    /// <summary>
    /// Holds the views, progress dialogs and working state for one rover configuration screen. The
    /// click, instrument and RTCM handlers all read and replace the shared configPoco field, so any
    /// handler can see edits made by another.
    /// </summary>
    public class ReceiverRoverFragment : AtomV4BaseFragment
    {
        // control
        EditText configName;
        /// <summary>
        /// Opens the saved-configuration picker; the picked entry comes back through
        /// OnActivityResult and is loaded by LoadConfig.
        /// </summary>
        ImageButton select;

        /// <summary>
        /// Each correction source has a row layout that opens its editor, a checkbox marking it as
        /// the chosen source, and an indicator image. The Check* helpers keep at most one of the
        /// four checkboxes ticked.
        /// </summary>
        RelativeLayout rtkRadioLayout;
        CheckBox rtkRadioCheck;
        ImageView rtkRadioGo;
        RelativeLayout rtkNetworkLayout;
        CheckBox rtkNetworkCheck;
        ImageView rtkNetworkGo;
        RelativeLayout rtkBluetoothLayout;
        CheckBox rtkBluetoothCheck;
        ImageView rtkBluetoothGo;
        RelativeLayout rtxLayout;
        CheckBox rtxCheck;
        ImageView rtxGo;

        /// <summary>
        /// Start and stop go through Validate and the receiver service. Save stores configPoco
        /// under the typed name, after asking first when that name already exists.
        /// </summary>
        Button start;
        Button stop;
        Button save;

        // progress
        ProgressDialogView progress = null;
        /// <summary>
        /// Shown over the start flow. On the disconnect path it stays open from the disconnect call
        /// until StartRtkRtxHandler's continuation dismisses it.
        /// </summary>
        ProgressDialogView progressStart = null;
        /// <summary>
        /// Shown over the stop flow and dismissed only in the StopRTK continuation, so it spans
        /// both chained receiver calls.
        /// </summary>
        ProgressDialogView progressStop = null;
        /// <summary>
        /// Shown while waiting for broadcast RTCM. It is dismissed when RTCM arrives or when the
        /// timer fires.
        /// </summary>
        ProgressDialogView progressBroadcastRtcm = null;

        // variable
        List<NamePoco> configList;
        /// <summary>
        /// Working configuration that is edited, validated, saved and sent to the receiver. It is
        /// replaced wholesale by each editor result and by LoadConfig, so it can be null until a
        /// default or selected config is loaded.
        /// </summary>
        RtkRtxPoco configPoco;

        //receiver status changed
        InstrumentProperty instrumentProperty;
        /// <summary>
        /// Receiver capability from the service. It decides which source rows are visible and
        /// supplies the radio channels and data formats used by start, stop and
        /// GetDefaultConfigPoco. It may be null when the service returns none.
        /// </summary>
        GnssInstrumentCapability instrumentCapbility;

        //Broadcast Rtcm
        System.Timers.Timer broadcastRtcmTimer;

        #region lifecycle
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Undoes every subscription made in InitConfig, InitViews and
        /// StartRecievingRtcmParameters. Removing the RTCM handler when it was never added is
        /// harmless for a C# event. Stopping the timer prevents a late Elapsed callback from
        /// touching this fragment after teardown.
        /// </summary>
        protected override void DestroyEvents()
        {
            PlateauService.instrumentService.OnInstrumentStatusChanged -= instrumentService_OnInstrumentStatusChanged;
            PlateauService.receiverService.OnSurveyStateChanged -= InstrumentService_OnSurveyStateChanged;
            PlateauService.receiverService.OnDatumRtcmRecieved -= ReceiverService_OnDatumRtcmRecieved;

            if (select != null)
            {
                select.Click -= Select_Click;
            }
            if (rtkRadioLayout != null)
            {
                rtkRadioLayout.Click -= rtkRadioLayout_Click;
            }
            if (rtkRadioCheck != null)
            {
                rtkRadioCheck.Click -= rtkRadioCheck_Click;
            }
            if (rtkNetworkLayout != null)
            {
                rtkNetworkLayout.Click -= rtkNetworkLayout_Click;
            }
            if (rtkNetworkCheck != null)
            {
                rtkNetworkCheck.Click -= rtkNetworkCheck_Click;
            }
            if (rtkBluetoothLayout != null)
            {
                rtkBluetoothLayout.Click -= RtkBluetoothLayout_Click;
            }
            if (rtkBluetoothCheck != null)
            {
                rtkBluetoothCheck.Click -= RtkBluetoothCheck_Click;
            }
            if (rtxLayout != null)
            {
                rtxLayout.Click -= rtxLayout_Click;
            }
            if (rtxCheck != null)
            {
                rtxCheck.Click -= rtxCheck_Click;
            }
            if (save != null)
            {
                save.Click -= save_Click;
            }
            if (start != null)
            {
                start.Click -= start_Click;
            }
            if (stop != null)
            {
                stop.Click -= stop_Click;
            }

            //broadcast rtcm parameters
            if (broadcastRtcmTimer != null)
            {
                broadcastRtcmTimer.Elapsed -= BroadcastRtcmTimer_Elapsed;
                broadcastRtcmTimer.Stop();
            }
        }

        /// <summary>
        /// Closes any dialog that may still be open, so none outlives the fragment's views.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }
            if (progressStart != null)
            {
                progressStart.Dismiss();
            }
            if (progressStop != null)
            {
                progressStop.Dismiss();
            }
            if (progressBroadcastRtcm != null)
            {
                progressBroadcastRtcm.Dismiss();
            }
        }
        #endregion

        #region method
        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.fragment_receiver_rover, container, false);
        }

        /// <summary>
        /// The handlers below dereference these view fields without null checks, so FindViews must
        /// run before InitViews or InitConfigHandler.
        /// </summary>
        protected override void FindViews()
        {
            // config
            configName = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.fragment_receiver_rover_configName);
            select = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.fragment_receiver_rover_select);

            // rtk radio
            rtkRadioLayout = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.fragment_receiver_rover_rtkRadio_layout);
            rtkRadioCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.fragment_receiver_rover_rtkRadio_check);
            // RTK radio starts out as the chosen source. LoadConfig or an editor result changes
            // the choice later.
            rtkRadioCheck.Checked = true;
            rtkRadioGo = BaseViewMethods.FindViewById<ImageView>(viewList, view, Resource.Id.fragment_receiver_rover_rtkRadio_go);

            // rtk network
            rtkNetworkLayout = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.fragment_receiver_rover_rtkNetwork_layout);
            rtkNetworkCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.fragment_receiver_rover_rtkNetwork_check);
            rtkNetworkGo = BaseViewMethods.FindViewById<ImageView>(viewList, view, Resource.Id.fragment_receiver_rover_rtkNetwork_go);

            // rtk bluetooth
            rtkBluetoothLayout = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.fragment_receiver_rover_rtkBluetooth_layout);
            rtkBluetoothCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.fragment_receiver_rover_rtkBluetooth_check);
            rtkBluetoothGo = BaseViewMethods.FindViewById<ImageView>(viewList, view, Resource.Id.fragment_receiver_rover_rtkBluetooth_go);

            // rtx
            rtxLayout = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.fragment_receiver_rover_rtx_layout);
            rtxCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.fragment_receiver_rover_rtx_check);
            rtxGo = BaseViewMethods.FindViewById<ImageView>(viewList, view, Resource.Id.fragment_receiver_rover_rtx_go);

            // control
            start = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.fragment_receiver_rover_start);
            stop = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.fragment_receiver_rover_stop);
            save = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.fragment_receiver_rover_save);
        }

        /// <summary>
        /// All four dialogs use the same flags and differ only in their message resource.
        /// </summary>
        protected override void InitFields()
        {
            // progress
            progress = new ProgressDialogView(context, Resource.String.common_progress, true, false, null, false);
            progressStart = new ProgressDialogView(context, Resource.String.common_start, true, false, null, false);
            progressStop = new ProgressDialogView(context, Resource.String.common_stop, true, false, null, false);
            progressBroadcastRtcm = new ProgressDialogView(context, Resource.String.redirect_from_receiver_to_job_message, true, false, null, false);
        }

        /// <summary>
        /// Subscribes to instrument and survey-state events before the first load, so a receiver
        /// that shows up later triggers a reload through InitConfigHandler.
        /// </summary>
        protected override void InitConfig()
        {
            PlateauService.instrumentService.OnInstrumentStatusChanged += instrumentService_OnInstrumentStatusChanged;
            PlateauService.receiverService.OnSurveyStateChanged += InstrumentService_OnSurveyStateChanged;

            InitConfigHandler();
        }

        private void InstrumentService_OnSurveyStateChanged(GnssSurveyState obj)
        {
            SetStartStopEnalbe(obj == GnssSurveyState.GnssSurveyActive);
        }

        /// <summary>
        /// Guards on isDisposed and then does the reload on the UI thread, because
        /// InitConfigHandler changes view visibility. It reloads only when an instrument is added
        /// or discovered; other statuses are ignored. Exceptions are logged rather than rethrown.
        /// </summary>
        void instrumentService_OnInstrumentStatusChanged(InstrumentStatus obj)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                // The null-conditional skips the reload when the fragment is no longer attached to
                // an activity.
                Activity?.RunOnUiThread(() =>
                {
                    if (obj == InstrumentStatus.InstrumentAdded || obj == InstrumentStatus.InstrumentDiscovered)
                    {
                        InitConfigHandler();
                    }
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Refreshes receiver identity and capability, sets which source rows are visible, then
        /// reloads the saved config list and the service's default rover config into configPoco.
        /// Because this also runs on instrument events, any unsaved edits to configPoco are
        /// replaced by the default config.
        /// </summary>
        void InitConfigHandler()
        {
            try
            {
                instrumentProperty = PlateauService.instrumentService.InstrumentProperties;

                instrumentCapbility = PlateauService.receiverService.GetGnssInstrumentCapability();
                // When no capability is available, every row keeps its current visibility instead
                // of being hidden.
                if (instrumentCapbility != null)
                {
                    // A camera-type instrument never shows the RTK radio row, whatever its
                    // capability list says.
                    if (PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.Camera)
                    {
                        rtkRadioLayout.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        rtkRadioLayout.Visibility = instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtkRadio.ToString()) ? ViewStates.Visible : ViewStates.Gone;
                    }
                    
                    // The network row is visible when any one of the three network-style sources
                    // is supported. For example, a receiver that lists only RtkDirectIP still
                    // shows it.
                    rtkNetworkLayout.Visibility = instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtkNetwork.ToString())
                        || instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtkDirectIP.ToString())
                        || instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtkDirectNetwork.ToString())
                        ? ViewStates.Visible : ViewStates.Gone;
                    rtkBluetoothLayout.Visibility = instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtkBluetooth.ToString()) ? ViewStates.Visible : ViewStates.Gone;

                    // The RTX row is visible when either of the two RTX source types is supported.
                    rtxLayout.Visibility = instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtxTrimSvee.ToString())
                        || instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtxCMR.ToString())
                        ? ViewStates.Visible : ViewStates.Gone;
                }

                SetStartStopEnalbe(PlateauService.receiverService.SurveyState == GnssSurveyState.GnssSurveyActive);

                // configList supplies the names that save_Click checks for duplicates.
                configList = PlateauService.receiverService.ListRoverConfig();
                LoadConfig(PlateauService.receiverService.GetRoverConfigDefault());
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        void SetStartStopEnalbe(bool isSurvey)
        {
        }

        /// <summary>
        /// Makes the given config the working one and ticks the checkbox for its source family. A
        /// null argument returns early and leaves the previous configPoco and checkboxes as they
        /// were. Source types outside the four families below leave the checkboxes unchanged.
        /// </summary>
        void LoadConfig(RtkRtxPoco configPocoParam)
        {
            try
            {
                if (configPocoParam == null)
                {
                    return;
                }

                // configPoco is assigned before the radio check below, so clearing RtkRadio there
                // changes this same object.
                configPoco = configPocoParam;

                configName.Text = configPocoParam.Name;
                if (configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.RtkRadio)
                {
                    if (instrumentProperty != null)
                    {
                        // A radio config saved for a different receiver (a name or serial
                        // mismatch) loses its radio settings, and the method returns without
                        // ticking a box. Validate then rejects it until the radio editor supplies
                        // new settings. With no known instrument, the comparison is skipped.
                        if (configPocoParam.ReceiverName != instrumentProperty.Name || configPocoParam.ReceiverSerialNumber != instrumentProperty.SerialNumber)
                        {
                            configPoco.RtkRadio = null;
                            return;
                        }
                    }
                    CheckRtkRadio();
                }
                // The network, Bluetooth and RTX screens write IpBase/OwnNetwork,
                // InternalReceiverBluetooth and RtxData/RTXDataFromKnownStream.
                else if (configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.RtkNetwork || configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.RtkDirectNetwork
                    || configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.IpBase || configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.OwnNetwork)
                {
                    CheckRtkNetwork();
                }
                else if (configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.RtkBluetooth || configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.InternalReceiverBluetooth)
                {
                    CheckRtkBluetooth();
                }
                else if (configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.RtxCMR || configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.RtxTrimSvee
                    || configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.RtxData || configPocoParam.CorrectionDataSourceType == CorrectionDataSourceType.RTXDataFromKnownStream)
                {
                    CheckRtx();
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        #endregion

        #region click events
        /// <summary>
        /// Each subscription here has a matching removal in DestroyEvents.
        /// </summary>
        protected override void InitViews()
        {
            select.Click += Select_Click;
            rtkRadioLayout.Click += rtkRadioLayout_Click;
            rtkRadioCheck.Click += rtkRadioCheck_Click;
            rtkNetworkLayout.Click += rtkNetworkLayout_Click;
            rtkNetworkCheck.Click += rtkNetworkCheck_Click;
            rtkBluetoothLayout.Click += RtkBluetoothLayout_Click;
            rtkBluetoothCheck.Click += RtkBluetoothCheck_Click;
            rtxLayout.Click += rtxLayout_Click;
            rtxCheck.Click += rtxCheck_Click;
            save.Click += save_Click;
            start.Click += start_Click;
            stop.Click += stop_Click;
        }

        /// <summary>
        /// Asks the picker to list rover configurations in view-and-select mode. The JSON payload
        /// carries this fragment's type, presumably so the picker can tell where it was opened
        /// from.
        /// </summary>
        void Select_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(context, typeof(ManageRoverBaseConfigActivity));
            intent.PutExtra(ConstValue.NavToKey, Newtonsoft.Json.JsonConvert.SerializeObject(new RoverBaseConfigParam()
            {
                typeActivity = this.GetType(),
                viewRoverConfigurationsType = ViewRoverConfigurationsType.ViewAndSelect,
                roverBaseType = BaseRover.Rover
            }));
            StartActivityForResult(intent, AtomRequestCode.receiver_rover_select);
        }

        /// <summary>
        /// Opens the radio editor with the current configPoco serialized as JSON, so the editor
        /// starts from the working settings. The ClearTop and SingleTop flags reuse an existing
        /// instance of the editor instead of stacking a new one.
        /// </summary>
        void rtkRadioLayout_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(context, typeof(RtkRadioActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, Newtonsoft.Json.JsonConvert.SerializeObject(new RtkRtxParam()
            {
                baseRover = BaseRover.Rover,
                rtkRtxPoco = configPoco,
                typeActivity = this.GetType()
            }));
            StartActivityForResult(intent, AtomRequestCode.receiver_rtk_radio);
        }

        /// <summary>
        /// Android has already toggled the checkbox when Click fires. CheckRtkRadio then forces it
        /// back on, so tapping a ticked box keeps it ticked. The same holds for the other three
        /// checkbox handlers.
        /// </summary>
        void rtkRadioCheck_Click(object sender, EventArgs e)
        {
            CheckRtkRadio();
        }

        void rtkNetworkLayout_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(context, typeof(RtkNetworkActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, Newtonsoft.Json.JsonConvert.SerializeObject(new RtkRtxParam()
            {
                baseRover = BaseRover.Rover,
                rtkRtxPoco = configPoco,
                typeActivity = this.GetType()
            }));
            StartActivityForResult(intent, AtomRequestCode.receiver_rtk_network);
        }

        void rtkNetworkCheck_Click(object sender, EventArgs e)
        {
            CheckRtkNetwork();
        }

        void RtkBluetoothLayout_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(context, typeof(RtkBluetoothActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, Newtonsoft.Json.JsonConvert.SerializeObject(new RtkRtxParam()
            {
                baseRover = BaseRover.Rover,
                rtkRtxPoco = configPoco,
                typeActivity = this.GetType()
            }));
            StartActivityForResult(intent, AtomRequestCode.receiver_rtk_bluetooth);
        }

        void RtkBluetoothCheck_Click(object sender, EventArgs e)
        {
            CheckRtkBluetooth();
        }

        /// <summary>
        /// Unlike the RTK editors, the RTX editor is not given a base or rover role in its payload.
        /// </summary>
        void rtxLayout_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(context, typeof(RtxActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, Newtonsoft.Json.JsonConvert.SerializeObject(new RtkRtxParam()
            {
                rtkRtxPoco = configPoco,
                typeActivity = this.GetType()
            }));
            StartActivityForResult(intent, AtomRequestCode.receiver_rtx);
        }

        void rtxCheck_Click(object sender, EventArgs e)
        {
            CheckRtx();
        }

        void CheckRtkRadio()
        {
            UncheckAll();
            rtkRadioCheck.Checked = true;
        }

        void CheckRtkNetwork()
        {
            UncheckAll();
            rtkNetworkCheck.Checked = true;
        }

        void CheckRtkBluetooth()
        {
            UncheckAll();
            rtkBluetoothCheck.Checked = true;
        }

        void CheckRtx()
        {
            UncheckAll();
            rtxCheck.Checked = true;
        }

        /// <summary>
        /// Clears all four boxes; each Check* helper calls this first so that exactly one box ends
        /// up ticked.
        /// </summary>
        void UncheckAll()
        {
            rtkRadioCheck.Checked = false;
            rtkNetworkCheck.Checked = false;
            rtkBluetoothCheck.Checked = false;
            rtxCheck.Checked = false;
        }

        /// <summary>
        /// Runs the checks in order: non-empty name, then Validate, then a duplicate-name test
        /// against configList. A duplicate asks for confirmation and overwrites through
        /// UpdateConfig; a new name is added through SaveConfig. Declining the confirmation saves
        /// nothing.
        /// </summary>
        void save_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);
                if (string.IsNullOrWhiteSpace(configName.Text))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.atom_fragment_receiver_config_notempty);
                    return;
                }
                if (!Validate())
                {
                    return;
                }

                // The name is trimmed before the duplicate test, so " Rover1 " is compared and
                // stored as "Rover1".
                string name = configName.Text.Trim();
                // check rename
                if (BaseValidateMethods.IsStringExist(configList.Select(t => t.Name).ToList(), name))
                {
                    BasePopupMethods.AlertConfirm(context, Resource.String.Atom_Title_Warning, Resource.String.Atom_Rver_Config_SamenameConfirm, () =>
                    {
                        UpdateConfig(name);
                        return true;
                    }, null, default(int), null, true, default(int), default(int));
                }
                else
                {
                    SaveConfig(name);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Overwrites the stored config with the same name. configList is left unchanged, because
        /// that name is already in it.
        /// </summary>
        void UpdateConfig(string name)
        {
            try
            {
                configPoco.Name = name;
                if (instrumentProperty != null)
                {
                    configPoco.ReceiverName = instrumentProperty.Name;
                    configPoco.ReceiverSerialNumber = instrumentProperty.SerialNumber;
                }

                // The service returns a bool; false shows the failure alert, and exceptions are
                // logged without an alert.
                if (PlateauService.receiverService.UpdateRoverConfig(configPoco))
                {
                    BasePopupMethods.ToastShow(context, Resource.String.atom_fragment_receiver_config_update_success);
                }
                else
                {
                    BasePopupMethods.AlertOK(context, Resource.String.atom_fragment_receiver_config_update_fail);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Stamps the current receiver name and serial number on the config before adding it, as
        /// UpdateConfig and start_Click also do. These stamps are what LoadConfig later compares
        /// for radio configs.
        /// </summary>
        void SaveConfig(string name)
        {
            configPoco.Name = name;

            if (instrumentProperty != null)
            {
                configPoco.ReceiverName = instrumentProperty.Name;
                configPoco.ReceiverSerialNumber = instrumentProperty.SerialNumber;
            }

            if (PlateauService.receiverService.AddRoverConfig(configPoco))
            {
                BasePopupMethods.ToastShow(context, Resource.String.atom_fragment_receiver_config_save_success);
                // Adding the name to the local list makes a second save with the same name prompt
                // for an overwrite.
                configList.Add(configPoco);
            }
            else
            {
                BasePopupMethods.AlertOK(context, Resource.String.atom_fragment_receiver_config_save_fail);
            }
        }

        /// <summary>
        /// Shows one alert and returns false at the first failure. The ticked source must have its
        /// matching section in configPoco; for example, RTX ticked with RtxPoco null fails with the
        /// RTX message. The final test also requires that at least one of the four sections is
        /// present. A true result guarantees that configPoco is not null, which start_Click relies
        /// on.
        /// </summary>
        bool Validate()
        {
            if (rtkRadioCheck.Checked)
            {
                if (configPoco == null || configPoco.RtkRadio == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.atom_fragment_receiver_config_invaild_rtk_radio);
                    return false;
                }
            }
            if (rtkNetworkCheck.Checked)
            {
                if (configPoco == null || configPoco.RtkNetwork == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.atom_fragment_receiver_config_invaild_rtk_network);
                    return false;
                }
            }
            if (rtkBluetoothCheck.Checked)
            {
                if (configPoco == null || configPoco.RtkBluetooth == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.atom_fragment_receiver_config_invaild_rtk_bluetooth);
                    return false;
                }
            }
            if (rtxCheck.Checked)
            {
                if (configPoco == null || configPoco.RtxPoco == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.atom_fragment_receiver_config_invaild_rtx);
                    return false;
                }
            }

            if (configPoco == null || (configPoco != null && configPoco.RtkRadio == null && configPoco.RtkNetwork == null && configPoco.RtkBluetooth == null && configPoco.RtxPoco == null))
            {
                BasePopupMethods.AlertOK(context, Resource.String.atom_fragment_receiver_config_error_at_least_one);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates, checks the network when the link uses it, stamps receiver identity, then
        /// picks RTX or RTK wording for the result messages. It starts either directly or after
        /// first disconnecting the internal radio and fetching radio channels.
        /// </summary>
        void start_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);

                if (!Validate())
                {
                    return;
                }

                // Only network links need the device network check; radio and Bluetooth links skip
                // it.
                if (configPoco.LinkParameterType == LinkParameterType.Network)
                {
                    if (!AtomValidateMethods.ValidateNetwork(context))
                    {
                        return;
                    }
                }

                if (instrumentProperty != null)
                {
                    configPoco.ReceiverName = instrumentProperty.Name;
                    configPoco.ReceiverSerialNumber = instrumentProperty.SerialNumber;
                }

                // show different message for rtx configuration
                int successStrId = 0;
                int failedStrId = 0;
                // All four RTX source types get the RTX-specific success and failure messages;
                // every other type gets the generic start messages.
                if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtxCMR || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtxTrimSvee
                    || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtxData || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RTXDataFromKnownStream)
                {
                    successStrId = Resource.String.atom_views_fragments_rtx_start_success;
                    failedStrId = Resource.String.atom_views_fragments_rtx_start_failed;
                }
                else
                {
                    successStrId = Resource.String.atom_fragment_receiver_config_start_success;
                    failedStrId = Resource.String.atom_fragment_receiver_config_start_fail;
                }


                // When the current instrument series is the one tested here and the capability
                // lists no radio channels, the internal radio is disconnected and channels are
                // fetched before starting. Start is then called with showProgress false, because
                // the disconnect step has already shown progressStart. This line dereferences
                // instrumentCapbility directly, so a null capability ends in the catch below.
                if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Trimble
                    && instrumentCapbility.SupportedRadioChannels.Count == 0)
                {
                    DisconnectCorrectionSourceAndGetRadiaoChannel(successStrId, failedStrId, false, progressStart, StartRtkRtxHandler);
                }
                else
                {
                    StartRtkRtxHandler(successStrId, failedStrId, true);
                }

               
            }
            catch (Exception ex)
            {
                // Closes the start dialog if an exception occurs after it was shown, so it does
                // not stay on screen.
                if (progressStart.IsShowing)
                {
                    progressStart.Dismiss();
                }
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Disconnects the internal radio, then asks for radio channels for the current capability,
        /// then runs the given start or stop action on the UI context. The action runs once the
        /// channel request finishes, without checking that request's result. A disconnect that
        /// fails or faults closes progressInner and shows failedStrId. The dialog is shown here,
        /// and the action's own handler closes it later.
        /// </summary>
        void DisconnectCorrectionSourceAndGetRadiaoChannel(int successStrId, int failedStrId, bool showProgress, ProgressDialogView progressInner, Action<int, int, bool> action)
        {
            // FromCurrentSynchronizationContext captures the context of the calling click handler,
            // so the continuations can touch dialogs and views.
            PlateauService.receiverService.DisconnectCorrectionSourceAsync(LinkParameterType.Internal_Radio).ContinueWith(t =>
            {
                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                {
                    if (t.Result.IsSuccess())
                    {
                        PlateauService.receiverService.GetRadioChannelAsyn(instrumentCapbility).ContinueWith(x =>
                        {
                            action(successStrId, failedStrId, showProgress);
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    }
                    else
                    {
                        progressInner.Dismiss();
                        BasePopupMethods.AlertOK(context, failedStrId);
                    }
                }
                else
                {
                    progressInner.Dismiss();
                    BasePopupMethods.AlertOK(context, failedStrId);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            progressInner.Show();
        }

        /// <summary>
        /// Sends configPoco to the receiver as a start request (the third argument is false) and
        /// reports the outcome. On success it may begin waiting for broadcast RTCM. On failure,
        /// known base-related return codes get their own messages, and any other code or a faulted
        /// task shows failedStrId. progressStart is always closed first.
        /// </summary>
        void StartRtkRtxHandler(int successStrId, int failedStrId, bool showProgress)
        {
            PlateauService.receiverService.StartRtkRtx(configPoco, PlateauService.instrumentService.CurrentInstrumentSerie, false).ContinueWith(x =>
            {
                progressStart.Dismiss();
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                {
                    if (x.Result.IsSuccess())
                    {
                        BasePopupMethods.ToastShow(context, successStrId);
                        // The RTCM wait applies to RtkNetwork, IpBase and OwnNetwork starts.
                        // RtkDirectNetwork is not included.
                        if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkNetwork
                            || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.IpBase || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.OwnNetwork)
                        {
                            JobPoco jobPoco = PlateauService.jobService.GetActiveJob();
                            // The wait starts only when there is an active job whose coordinate
                            // system is set to broadcast RTCM.
                            if (jobPoco != null && jobPoco.CoordSys.IsBroadcastRtcm)
                            {
                                // wait for broadcast RTCM packets and tell the user when none arrive
                                StartRecievingRtcmParameters();
                            }
                        }
                    }
                    else
                    {
                        //Handle base settings related error
                        if (x.Result == ReturnCode.FailedStartBaseNotInFixedMode)
                        {
                            BasePopupMethods.AlertOK(context, Resource.String.message_start_rover_fail_base_in_static_mode);
                        }
                        else if (x.Result == ReturnCode.FailedStartBaseWithMaskAngleZero)
                        {
                            BasePopupMethods.AlertOK(context, Resource.String.message_start_rover_fail_base_with_mask_angle_zero);
                        }
                        else if (x.Result == ReturnCode.FailedStartBaseWithRecordingOff)
                        {
                            BasePopupMethods.AlertOK(context, Resource.String.message_start_rover_fail_base_receiver_record_off);
                        }
                        else if (x.Result == ReturnCode.FailedStartRoverBaseAlreadyConnected)
                        {
                            BasePopupMethods.AlertOK(context, Resource.String.message_start_rover_fail_base_already_connected);
                        }
                        else if ((int)x.Result == 513)
                        {
                            BasePopupMethods.AlertOK(context, Resource.String.message_start_rover_fail_receiver_and_base_model_diff);
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(context, failedStrId);
                        }
                    }
                }
                else
                {
                    BasePopupMethods.AlertOK(context, failedStrId);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            if (showProgress)
            {
                progressStart.Show();
            }
        }

        /// <summary>
        /// Mirrors start_Click but needs no validation, and configPoco may be null here. Only
        /// RtxCMR and RtxTrimSvee get the RTX stop wording. Like the start flow, it can take the
        /// disconnect path first; there it passes progressStop and StopRtkRtxHandlerForTrimble.
        /// </summary>
        void stop_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);

                int successStrId = 0;
                int failedStrId = 0;
                // show different message for rtx configuration
                if (configPoco != null && (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtxCMR || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtxTrimSvee))
                {
                    successStrId = Resource.String.atom_views_fragments_rtx_stop_success;
                    failedStrId = Resource.String.atom_views_fragments_rtx_stop_failed;
                }
                else
                {
                    successStrId = Resource.String.atom_fragment_receiver_config_stop_success;
                    failedStrId = Resource.String.atom_fragment_receiver_config_stop_fail;
                }

                // This check also dereferences instrumentCapbility; a null capability falls into
                // the catch, which closes progressStop.
                if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Trimble
                    && instrumentCapbility.SupportedRadioChannels.Count == 0)
                {
                    DisconnectCorrectionSourceAndGetRadiaoChannel(successStrId, failedStrId, false, progressStop, StopRtkRtxHandlerForTrimble);
                }
                else
                {
                    StopRtkRtxHandler(successStrId, failedStrId, true);
                }
            }
            catch (Exception ex)
            {
                if (progressStop.IsShowing)
                {
                    progressStop.Dismiss();
                }
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Runs two receiver calls in sequence. First it sends a default config built by
        /// GetDefaultConfigPoco with the third argument true, then it calls StopRTK. StopRTK runs
        /// whatever the first call returns, and only StopRTK's bool result decides the message
        /// shown. A successful stop also drops the RTCM subscription, so a stopped rover no longer
        /// clears the RTCM wait.
        /// </summary>
        void StopRtkRtxHandler(int successStrId, int failedStrId, bool showProgress)
        {
            PlateauService.receiverService.StartRtkRtx(GetDefaultConfigPoco(), PlateauService.instrumentService.CurrentInstrumentSerie, true).ContinueWith(x =>
            {
                PlateauService.receiverService.StopRTK().ContinueWith(xx =>
                {
                    progressStop.Dismiss();
                    if (xx.IsCompleted && xx.Status == TaskStatus.RanToCompletion)
                    {
                        if (xx.Result)
                        {
                            BasePopupMethods.ToastShow(context, successStrId);
                            PlateauService.receiverService.OnDatumRtcmRecieved -= ReceiverService_OnDatumRtcmRecieved;
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(context, failedStrId);
                        }
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(context, failedStrId);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }, TaskScheduler.FromCurrentSynchronizationContext());

            if (showProgress)
            {
                progressStop.Show();
            }
        }

        /// <summary>
        /// On the disconnect path, the internal radio has already been disconnected. This handler
        /// then sends the stop command through StopRtkRtxHandler, which reports the outcome.
        /// </summary>
        void StopRtkRtxHandlerForTrimble(int successStrId, int failedStrId, bool showProgress)
        {
            StopRtkRtxHandler(successStrId, failedStrId, showProgress);
        }

        /// <summary>
        /// Builds a minimal config of the same source family as configPoco, filled from receiver
        /// capability and a few fixed values, for use by the stop sequence. A null configPoco, or a
        /// type not handled below (IpBase, OwnNetwork, InternalReceiverBluetooth, RtxData and
        /// others), falls through to a bare RtkRadio config with no sections. If an exception
        /// occurs, it is logged and the partly filled object is still returned.
        /// </summary>
        RtkRtxPoco GetDefaultConfigPoco()
        {
            RtkRtxPoco rtkRtxPoco = new RtkRtxPoco();
            try
            {
                rtkRtxPoco.Name = string.Empty;
                if (configPoco != null && configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkRadio)
                {
                    rtkRtxPoco.CorrectionDataSourceType = CorrectionDataSourceType.RtkRadio;
                    rtkRtxPoco.RtkRadio = new RTKRadioPoco();

                    // Only the internal and external radio links get a radio section; any other
                    // link type leaves RtkRadio empty with the default link type.
                    if (configPoco.LinkParameterType == LinkParameterType.Internal_Radio)
                    {
                        rtkRtxPoco.LinkParameterType = LinkParameterType.Internal_Radio;

                        rtkRtxPoco.RtkRadio.InternalRadio = new InternalRadioPoco();

                        if (instrumentCapbility != null)
                        {
                            if (instrumentCapbility.SupportedRadioChannels.Count > 0)
                            {
                                rtkRtxPoco.RtkRadio.InternalRadio.RadioChannel = instrumentCapbility.SupportedRadioChannels[0];
                            }
                            if (instrumentCapbility.SupportedRadioRoverDataFormats.Count > 0)
                            {
                                // Camera-series instruments skip the RTCM 2.1, 2.2 and 2.3
                                // formats, and the first remaining format is used. If the filtered
                                // list is empty, ElementAt throws and the catch returns the config
                                // without a format. The same selection appears for external radio,
                                // direct network and Bluetooth below.
                                rtkRtxPoco.RtkRadio.InternalRadio.BroadcastFormat = PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Camera ? instrumentCapbility.SupportedRadioRoverDataFormats.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ElementAt(0) : instrumentCapbility.SupportedRadioRoverDataFormats.ElementAt(0);
                            }
                        }
                    }
                    else if (configPoco.LinkParameterType == LinkParameterType.External_Radio)
                    {
                        rtkRtxPoco.LinkParameterType = LinkParameterType.External_Radio;

                        rtkRtxPoco.RtkRadio.ExternalRadio = new ExternalRadioPoco();
                        rtkRtxPoco.RtkRadio.ExternalRadio.BroadcastFormat = PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Camera ? instrumentCapbility.SupportedRadioRoverDataFormats.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ElementAt(0) : instrumentCapbility.SupportedRadioRoverDataFormats.ElementAt(0);
                        // The external radio gets fixed serial settings: port 1, 9600 baud, 8 data
                        // bits, no parity and 1 stop bit (8N1).
                        rtkRtxPoco.RtkRadio.ExternalRadio.port = 1;
                        rtkRtxPoco.RtkRadio.ExternalRadio.rate = BaudRate.BAUD_9600;
                        rtkRtxPoco.RtkRadio.ExternalRadio.bits = CharSize.SIZE_8;
                        rtkRtxPoco.RtkRadio.ExternalRadio.parity = Parity.None;
                        rtkRtxPoco.RtkRadio.ExternalRadio.stopbits = StopBits.Bits_1;
                    }
                }
                else if (configPoco != null && (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkDirectNetwork || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkNetwork))
                {
                    rtkRtxPoco.CorrectionDataSourceType = configPoco.CorrectionDataSourceType;
                    rtkRtxPoco.RtkNetwork = new RtkNetworkPoco();

                    if (configPoco.LinkParameterType == LinkParameterType.Cell_30rtk)
                    {
                        rtkRtxPoco.LinkParameterType = LinkParameterType.Cell_30rtk;
                        // Cellular links get a fixed APN string; plain network links set only the
                        // link type.
                        rtkRtxPoco.RtkNetwork.Apn = "cmnet";
                    }
                    else if (configPoco.LinkParameterType == LinkParameterType.Network)
                    {
                        rtkRtxPoco.LinkParameterType = LinkParameterType.Network;
                    }

                    // Server address, port and credentials are copied from the working config.
                    // This assumes configPoco.RtkNetwork is present; if it is null, the catch
                    // returns the partly built config.
                    rtkRtxPoco.RtkNetwork.Ip = configPoco.RtkNetwork.Ip;
                    rtkRtxPoco.RtkNetwork.Port = configPoco.RtkNetwork.Port;
                    rtkRtxPoco.RtkNetwork.UserName = configPoco.RtkNetwork.UserName;
                    rtkRtxPoco.RtkNetwork.Password = configPoco.RtkNetwork.Password;

                    if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkDirectNetwork)
                    {
                        // Without capability there is no list to pick a direct-IP format from, so
                        // the config is returned with the copied connection fields and no format.
                        if (instrumentCapbility == null)
                        {
                            return rtkRtxPoco;
                        }
                        rtkRtxPoco.RtkNetwork.BroadcastFormat = PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Camera ? instrumentCapbility.SupportedDirectIPRoverDataFormats.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ElementAt(0) : instrumentCapbility.SupportedDirectIPRoverDataFormats.ElementAt(0);
                    }
                    else if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkNetwork)
                    {
                        // Caster-style network configs get a fixed mount point name instead of the
                        // one the user selected.
                        rtkRtxPoco.RtkNetwork.SelectedMountPoint = "RTCMVRS";
                    }
                }
                else if (configPoco != null && configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkBluetooth)
                {
                    rtkRtxPoco.LinkParameterType = configPoco.LinkParameterType;
                    rtkRtxPoco.CorrectionDataSourceType = configPoco.CorrectionDataSourceType;

                    rtkRtxPoco.RtkBluetooth = new RtkBluetoothPoco();
                    // Bluetooth keeps the source and link types but uses a new device entry with
                    // an empty name rather than the device saved in configPoco.
                    rtkRtxPoco.RtkBluetooth.SelectedDevice = new DevicePoco();
                    rtkRtxPoco.RtkBluetooth.SelectedDevice.Name = string.Empty;
                    rtkRtxPoco.RtkBluetooth.SelectedDevice.MacAddress = "11:22:33:44:55:66";
                    rtkRtxPoco.RtkBluetooth.BroadcastFormat = PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Camera ? instrumentCapbility.SupportedBluetoothRoverDataFormats.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ElementAt(0) : instrumentCapbility.SupportedBluetoothRoverDataFormats.ElementAt(0);
                }
                else if (configPoco != null && (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtxCMR || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtxTrimSvee))
                {
                    rtkRtxPoco.CorrectionDataSourceType = configPoco.CorrectionDataSourceType;
                    rtkRtxPoco.RtxPoco = new RtxPoco();

                    rtkRtxPoco.LinkParameterType = configPoco.LinkParameterType;
                    // The RTX stream, reference frame, epoch and tectonic plate are copied from
                    // the working config, with the same fixed APN as the cellular network case.
                    rtkRtxPoco.RtxPoco.Stream = configPoco.RtxPoco.Stream;
                    rtkRtxPoco.RtxPoco.Apn = "cmnet";
                    rtkRtxPoco.RtxPoco.ReferenceFrame = configPoco.RtxPoco.ReferenceFrame;
                    rtkRtxPoco.RtxPoco.ReferenceFrameEpoch = configPoco.RtxPoco.ReferenceFrameEpoch;
                    rtkRtxPoco.RtxPoco.TectonicPlate = configPoco.RtxPoco.TectonicPlate;
                }
                else
                {
                    rtkRtxPoco.CorrectionDataSourceType = CorrectionDataSourceType.RtkRadio;
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
            return rtkRtxPoco;
        }
        #endregion

        /// <summary>
        /// The timer fires on a thread-pool thread, so the dialogs are handled on the UI thread.
        /// The confirm dialog offers a retry, which restarts the 30 second wait, or a skip button
        /// whose handler calls stop_Click to stop the rover.
        /// </summary>
        void BroadcastRtcmTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Activity.RunOnUiThread(() =>
            {
                progressBroadcastRtcm.Dismiss();
                BasePopupMethods.AlertConfirm(context, Resource.String.common_yes, Resource.String.atom_fragment_receiver_config_start_retry, () =>
                {
                    StartRecievingRtcmParameters();
                    return true;
                }, null, default(int), new EventHandler((oc, ec) => { stop_Click(null, null); }), true, Resource.String.common_skip, default(int));
            });
        }

        /// <summary>
        /// Shows the wait dialog, creates the timer once and reuses it, and restarts the countdown.
        /// Because AutoReset is false, each Start gives exactly one Elapsed call after 30000 ms
        /// unless RTCM arrives first.
        /// </summary>
        void StartRecievingRtcmParameters()
        {
            progressBroadcastRtcm.Show();
            if (broadcastRtcmTimer == null)
            {
                broadcastRtcmTimer = new System.Timers.Timer();
                broadcastRtcmTimer.Interval = 30000; // 30 seconds
                broadcastRtcmTimer.AutoReset = false;
                broadcastRtcmTimer.Elapsed += BroadcastRtcmTimer_Elapsed;
            }
            broadcastRtcmTimer.Start();

            // Removing the handler before adding it keeps exactly one subscription, however many
            // times a retry calls this method.
            PlateauService.receiverService.OnDatumRtcmRecieved -= ReceiverService_OnDatumRtcmRecieved;
            PlateauService.receiverService.OnDatumRtcmRecieved += ReceiverService_OnDatumRtcmRecieved;
        }

        /// <summary>
        /// Ends the wait on the first datum RTCM: it closes the dialog, stops the timer so the
        /// retry prompt never appears, and unsubscribes so later packets are ignored. It returns
        /// false only when one of these steps throws.
        /// </summary>
        bool ReceiverService_OnDatumRtcmRecieved()
        {
            try
            {
                progressBroadcastRtcm.Dismiss();
                broadcastRtcmTimer.Stop();
                PlateauService.receiverService.OnDatumRtcmRecieved -= ReceiverService_OnDatumRtcmRecieved;
                return true;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Every editor returns its full config as JSON under the back key. An Ok result replaces
        /// configPoco with that copy and ticks the matching source. Cancelled results change
        /// nothing. A picker result is only a name, so the full config is fetched from the service
        /// and passed through LoadConfig, which also re-checks the receiver identity for radio
        /// configs.
        /// </summary>
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (requestCode == AtomRequestCode.receiver_rtk_radio)
                {
                    if (resultCode == Result.Ok)
                    {
                        RtkRtxPoco poco = Newtonsoft.Json.JsonConvert.DeserializeObject<RtkRtxPoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        configPoco = poco;
                        CheckRtkRadio();
                    }
                }
                else if (requestCode == AtomRequestCode.receiver_rtk_network)
                {
                    if (resultCode == Result.Ok)
                    {
                        RtkRtxPoco poco = Newtonsoft.Json.JsonConvert.DeserializeObject<RtkRtxPoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        configPoco = poco;
                        CheckRtkNetwork();
                    }
                }
                else if (requestCode == AtomRequestCode.receiver_rtk_bluetooth)
                {
                    if (resultCode == Result.Ok)
                    {
                        RtkRtxPoco poco = Newtonsoft.Json.JsonConvert.DeserializeObject<RtkRtxPoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        configPoco = poco;
                        CheckRtkBluetooth();
                    }
                }
                else if (requestCode == AtomRequestCode.receiver_rtx)
                {
                    if (resultCode == Result.Ok)
                    {
                        RtkRtxPoco poco = Newtonsoft.Json.JsonConvert.DeserializeObject<RtkRtxPoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        configPoco = poco;
                        CheckRtx();
                    }
                }
                else if (requestCode == AtomRequestCode.receiver_rover_select)
                {
                    if (resultCode == Result.Ok)
                    {
                        NamePoco namePoco = Newtonsoft.Json.JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        RtkRtxPoco rtkRtxPoco = PlateauService.receiverService.GetRoverConfig(namePoco);
                        LoadConfig(rtkRtxPoco);
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
    }
}
