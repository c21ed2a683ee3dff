/*
 * An Android fragment that lets the user choose a surveying instrument, connect to it and
 * disconnect it, keeping its buttons in step with the instrument service's status. The device list
 * comes from the instrument service when the fragment is configured, and more devices can arrive
 * from DeviceScanActivity through OnActivityResult. Connect and disconnect call the service
 * asynchronously and handle the result in continuations scheduled on the UI synchronization
 * context, which dismiss progress dialogs and show toasts or alerts. The isCancelSent flag links
 * the connect dialog's cancel button to the connect continuation. After a successful connect, a
 * receiver or total station record is stored for the instrument's serial number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using App.Droid.Activities;
using App.Droid.Methods;
using App.Droid.Utils;
using Java.Interop;
using Newtonsoft.Json;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Common;
using Trimble.Ems.Cross;
using Trimble.Ems.Cross.BluetoothService;
using Trimble.Ems.Cross.CommEngineCommon;
using Trimble.Ems.Definition;
using Trimble.Ssi;
using Trimble.Ssi.Interfaces.TotalStation.Targets;
using Utils.Pcl;
using Base.Droid.CustomViews;
using Trimble.Ssi.Code;
using Base.Droid.Methods;
using Services.Pcl.Poco;
using Trimble.Ssi.Interfaces.TotalStation.Sensors;
using Base.Droid.Utils;
using Services.Pcl.Utils;

namespace App.Droid.Fragments {
	public class InstrumentConnectFragment : Activities.InstrumentConnectBaseFragment {
		private Spinner devices;

		private ImageButton newDevice;
		private Button connect, disconnect;
		private ImageView disconnectExpand;
		/// <summary>
		/// Defaults to true and is overwritten from the system settings' Miscellaneous section when
		/// present; it is passed to ListDevice when the spinner is filled.
		/// </summary>
		private bool filterInstrumentName = true;
		/// <summary>
		/// Read in OnCreate; every connect, disconnect and record-keeping branch depends on whether
		/// this is HandHeld, TotalStation or another type.
		/// </summary>
		private PositionInstrumentType instrumentType;

		/// <summary>
		/// Backs devicesAdapter, and the code changes it only through helpers that also take the
		/// adapter, so the list and the spinner rows stay in step.
		/// </summary>
		private List<Services.Pcl.Poco.DevicePoco> deviceItems = new List<Services.Pcl.Poco.DevicePoco>();

		private ArrayAdapter<Services.Pcl.Poco.DevicePoco> devicesAdapter;

		private Android.App.Activity parentActivity;

		ProgressDialogView progressConnect, progressDisconnect;

		/// <summary>
		/// Set by the connect dialog's cancel callback and read by the connect continuation to
		/// suppress the failure alert after a user cancel; the continuation clears it again.
		/// </summary>
		bool isCancelSent = false;

		private Services.Pcl.Poco.DevicePoco selectedDeviceItem;

		public List<Services.Pcl.Poco.DevicePoco> DeviceItems {
			set => deviceItems = value;
			get => deviceItems;
		}

		public Services.Pcl.Poco.DevicePoco SelectedDeviceItem {
			set {
				// The field changes only when SetSpinnerSelection reports true; otherwise the
				// previous selection is kept.
				if (devices.SetSpinnerSelection(AtomCollectionMethods.GetIndex(DeviceItems, value))) {
					this.selectedDeviceItem = value;
				}
			}
			get => selectedDeviceItem;
		}

		public override void OnCreate(Bundle savedInstanceState) {
			// The instrument type is fixed for the fragment's lifetime before base.OnCreate runs.
			instrumentType = PlateauService.utilService.GetInstrumentType();
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		/// <summary>
		/// Unsubscribing from the service event matters because the service outlives the fragment
		/// and would otherwise keep calling into it; views are null-checked because they may never
		/// have been found.
		/// </summary>
		protected override void DestroyEvents() {
			PlateauService.instrumentService.OnInstrumentStatusChanged -= instrumentService_OnInstrumentStatusChanged;
			if(devices!=null) {
				devices.ItemSelected -= devices_ItemSelected;
			}
			if(newDevice!=null){
				newDevice.Click -= newDevice_Click;
			}
			if(connect!=null){
				connect.Click -= connect_Click;
			}
			if(disconnect!=null){
				disconnect.Click -= disconnect_Click;
			}
			if(disconnectExpand!=null){
				disconnectExpand.Click -= disconnectExpand_Click;
			}
			base.DestroyEvents();
		}
		/// <summary>
		/// Dismisses any open progress dialog before the adapter is released.
		/// </summary>
		protected override void DestroyObjects() {
			if (progressConnect != null) {
				progressConnect.Dismiss();
			}
			if (progressDisconnect != null) {
				progressDisconnect.Dismiss();
			}
			BaseDisposeMethods.DisposeAdapter(devicesAdapter);
		}

		protected override View Inflat(ViewGroup container) {
			return inflater.Inflate(Resource.Layout.fr_instrument_connect, container, false);
		}

		[Obsolete]
		public override void OnAttach(Activity activity) {
			// Kept so newDevice_Click can pass the parent activity's type to the scan screen.
			this.parentActivity = activity;
			base.OnAttach(activity);
		}

		protected override void Initialize() {
			base.Initialize();

			// Both flags are cleared before connecting, so an automatic connect happens only once;
			// connect_Click ignores its null sender and args.
			if (AtomConst.autoConnect) {
				AtomConst.mainFromStartup = false;
				AtomConst.autoConnect = false;
				connect_Click(null, null);
			}
		}

		protected override void FindViews() {
			base.FindViews();

			devices =BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.devices);
			// The spinner rows come from DeviceItems, using custom item and dropdown layouts.
			devicesAdapter = new ArrayAdapter<Services.Pcl.Poco.DevicePoco>(context, Resource.Layout.simple_spinner_item_cus, DeviceItems);
			devicesAdapter.SetDropDownViewResource(Resource.Layout.simple_spinner_dropdown_item_cus);
			devices.Adapter=devicesAdapter;
			newDevice =BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.newDevice);

			connect =BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.connect);
			disconnect =BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.disconnect);
			disconnectExpand = BaseViewMethods.FindViewById<ImageView>(viewList, view, Resource.Id.disconnectExpand);
			SetDisconnectExpandVisibility();
		}

		protected override void InitFields() {
			base.InitFields();
			// Cancelling asks the service to abort the connect and raises isCancelSent so the
			// pending continuation skips its error alert.
			this.progressConnect=new ProgressDialogView(context, Resource.String.connecting_instrument, true, true, (object o, EventArgs e) => {
				PlateauService.instrumentService.CancelConnect();
				isCancelSent=true;
			} , false, false);
			// The disconnect dialog gets no cancel handler, so a running disconnect cannot be
			// aborted from it.
			this.progressDisconnect=new ProgressDialogView(context, Resource.String.disconnecting_instrument, true, false, null, false, false);
		}

		protected override void InitConfig() {
			try{
				PlateauService.instrumentService.OnInstrumentStatusChanged += instrumentService_OnInstrumentStatusChanged;

				// Both InstrumentReady and InstrumentNoGNSS count as connected for the initial
				// button state.
				SetConnectionEnable(PlateauService.instrumentService.InstrumentStatus == Trimble.Ems.Definition.InstrumentStatus.InstrumentReady || PlateauService.instrumentService.InstrumentStatus == Trimble.Ems.Definition.InstrumentStatus.InstrumentNoGNSS);

				// A HandHeld instrument connects over a wire, so the device spinner and the
				// new-device button's container are hidden.
				if(instrumentType == Trimble.Ems.Bsi.Sensors.PositionInstrumentType.HandHeld) {
					devices.Visibility = ViewStates.Gone;
					((View)(newDevice.Parent)).Visibility = ViewStates.Gone;
				} else {
					SystemSettingPoco systemSetting = PlateauService.systemSettingService.Open();
					if(systemSetting != null) {
						if(systemSetting.Miscellaneous != null) {
							filterInstrumentName = systemSetting.Miscellaneous.FilterInstrumentName;
						}
					}
					List<Services.Pcl.Poco.NamePoco> listDevice = PlateauService.instrumentService.ListDevice(filterInstrumentName, PlateauService.instrumentService.CurrentInstrumentSerie);
					if(listDevice != null) {
						var pocosDevice = listDevice.Select(x => PlateauService.instrumentService.GetDevice(x)).ToList();
						if(pocosDevice != null) {
							// The list is filled only when empty, so configuring the fragment
							// again does not add duplicate rows.
							if(DeviceItems.Count == 0) {
								BaseCollectionMethods.CollectionViewAddRange(DeviceItems, devicesAdapter, pocosDevice);
							}
						}
					}
					// Restores the device the service reports as selected; the setter moves the
					// spinner to it.
					var device = PlateauService.instrumentService.GetSelectedDevice();
					if(device != null) {
						SelectedDeviceItem = device;
					}
				}
			}catch(Exception ex) {
				// Any failure is only logged, so the remaining configuration steps after the
				// throwing line are skipped.
				ex.ToString().Error(this);
			}
		}

		private void instrumentService_OnInstrumentStatusChanged(InstrumentStatus obj) {
			// The status event can fire after the fragment has been torn down, so it returns early
			// instead of touching released views.
			if (isDisposed) {
				return;
			}
			if(Activity != null) {
                // The event may be raised off the UI thread, so view updates are posted to it.
                Activity.RunOnUiThread(() =>
                {
                    try
                    {
                        SetConnectionEnable(obj == Trimble.Ems.Definition.InstrumentStatus.InstrumentReady || obj == Trimble.Ems.Definition.InstrumentStatus.InstrumentNoGNSS);
                        if (obj == Trimble.Ems.Definition.InstrumentStatus.InstrumentReady || obj == Trimble.Ems.Definition.InstrumentStatus.InstrumentNoGNSS)
                        {
                            // Updates the connect dialog's text as soon as the instrument reports
                            // ready, before the connect task itself completes.
                            progressConnect.SetMessage(Resources.GetString(Resource.String.instrument_ready));
                        }
                    }
                    catch (Exception ex)
                    {
                        ex.ToString().Error(this);
                    }
                });
			}
		}

		private void SetConnectionEnable(bool enable) {
			// Connect is enabled exactly when disconnected; disconnect and the disconnect-options
			// arrow are enabled only when connected.
			connect.Enabled=!enable;
			disconnect.Enabled=enable;
			disconnectExpand.Enabled=enable;
		}

		protected override void InitViews() {
			devices.ItemSelected += devices_ItemSelected;
			newDevice.Click += newDevice_Click;
			connect.Click += connect_Click;
			disconnect.Click += disconnect_Click;
			disconnectExpand.Click += disconnectExpand_Click;
			base.InitViews();
		}

		#region "Events"
		void devices_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e) {
			try {
				// When the spinner's Tag already holds the event's position, the event is ignored;
				// otherwise the row is assigned through SelectedDeviceItem, which also sets the
				// spinner selection.
				if (((Spinner)sender).Tag==null || ((Spinner)sender).Tag.ToInt32() != e.Position) {
					SelectedDeviceItem = DeviceItems[e.Position];
				}
			} catch (Exception ex) {
				ex.ToString().Error(this);
			}
		}

		void newDevice_Click(object sender, EventArgs e) {
			try {
				Intent intent = new Intent(context, typeof(DeviceScanActivity));
				intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
				// The scan parameters travel as JSON in the intent: a BLE/SPP search, not a
				// receiver Bluetooth search, tagged with the parent activity's type.
				intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new NewDeviceParam() { connectType = InstrumentConnectionType.BleSpp, IsReceiverBluetooth = false, typeActivity = parentActivity.GetType() }));
				// The result comes back in OnActivityResult under the same request code.
				StartActivityForResult(intent, AtomRequestCode.receiver_new_device);
			}catch(Exception ex) {
				ex.ToString().Error(this);
			}
		}

		void connect_Click(object sender, EventArgs e) {
			try {
				// Only non-HandHeld instruments need a selected device; HandHeld connects without
				// one.
				if (instrumentType != PositionInstrumentType.HandHeld) {
					if(SelectedDeviceItem == null) {
						BasePopupMethods.AlertOK(context, Resource.String.please_select_an_instrument);
						return;
					}
				}
                // Example: HandHeld always uses Wire; a selected device whose connectionType is
                // Usb connects over Usb.
                InstrumentConnectionType connectType = (instrumentType == Trimble.Ems.Bsi.Sensors.PositionInstrumentType.HandHeld) ? Trimble.Ems.Bsi.Sensors.InstrumentConnectionType.Wire : SelectedDeviceItem.connectionType;
                // Only BleSpp and Usb get a specific message and abort; an unavailable component
                // of any other type still goes on to Connect.
                if (!AtomValidateMethods.IsComponentAvailable(context, connectType))
                {
                    if (connectType == InstrumentConnectionType.BleSpp)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.no_internal_bluetooth_module_please_pair_the_device_use_bluetooth_classic_connection);
                        return;
                    }

                    if (connectType == InstrumentConnectionType.Usb)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.usb_cable_or_the_device_is_not_properly_connected);
                        return;
                    }
                }

                // The continuation is posted to the UI context this click runs on, so it runs
                // after this handler has called progressConnect.Show, and it can safely touch
                // views.
                PlateauService.instrumentService.Connect(instrumentType, SelectedDeviceItem, connectType).ContinueWith(x => {
                    if(instrumentType == PositionInstrumentType.TotalStation) {
                        // For a total station, the stored target is sent to the instrument only
                        // after a successful connect, before the dialog is dismissed.
                        if(x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result) {
                            SetTarget();
                        }
                    }
                    progressConnect.Dismiss();
					// A task that finishes true gets a toast and a record; finishing false alerts
					// unless the user cancelled; a faulted or cancelled task always alerts,
					// whatever isCancelSent holds.
					if(x.IsCompleted && x.Status == TaskStatus.RanToCompletion) {
						if(x.Result) {
							BasePopupMethods.ToastShow(context, Resource.String.instrument_connected);
							AddInstrumentRecord();
							SetDisconnectExpandVisibility();
						} else {
							if(!isCancelSent) {
								if(instrumentType == PositionInstrumentType.TotalStation) {
									BasePopupMethods.AlertOK(context, Resource.String.err_cant_high_sight_total_station);
								} else {
									string appName;
									string packageName;
									// For HandHeld, a running service of another known app means
									// the connection is taken; its name replaces the placeholder
									// in the message.
									if(instrumentType == PositionInstrumentType.HandHeld && HandheldConnectionOccupied(out appName, out packageName)) {
										BasePopupMethods.AlertOK(context, Resources.GetString(Resource.String.handheld_connection_error).Replace(ConstValue.StringReplaceX, appName));
									} else {
										BasePopupMethods.AlertOK(context, Resource.String.error_connect);
									}
								}
							}
						}
					} else {
						if(instrumentType == PositionInstrumentType.TotalStation) {
							BasePopupMethods.AlertOK(context, Resource.String.err_cant_high_sight_total_station);
						} else {
							BasePopupMethods.AlertOK(context, Resource.String.error_connect);
						}
					}
					// Cleared on every outcome so one cancel does not hide errors from later
					// attempts.
					isCancelSent = false;
				}, TaskScheduler.FromCurrentSynchronizationContext());
				progressConnect.Show();
			}catch(Exception ex) {
				// If Connect throws synchronously, no continuation exists to close the dialog, so
				// it is closed here.
				if (progressConnect.IsShowing) {
					progressConnect.Dismiss();
				}
				ex.ToString().Error(this);
			}
		}

		/// <summary>
		/// HandHeld sets UsedDevice and then also falls into the receiver branch, because the
		/// record branch only separates TotalStation from everything else.
		/// </summary>
		private void AddInstrumentRecord() {
			InstrumentProperty instrumentProperty = PlateauService.instrumentService.InstrumentProperties;
			if(instrumentProperty != null) {
				if(instrumentType == PositionInstrumentType.HandHeld) {
					PlateauService.instrumentService.UsedDevice = new DevicePoco { Name = instrumentProperty.SerialNumber, connectionType = InstrumentConnectionType.Wire };
				}
				if(instrumentType == PositionInstrumentType.TotalStation) {
					Services.Pcl.Utils.TotalStationRecord totalStation = PlateauService.dataEnvironmentService.GetTotalStation(instrumentProperty.SerialNumber);
					if(totalStation == null) {
						double carrierWavelength;
						double refractiveIndex;
						// Correction parameters are read from the connected total station and
						// stored only when the serial number has no record yet.
						PlateauService.totalStationService.GetPpmCorrectionParameter(out carrierWavelength, out refractiveIndex);
						TotalStationRecord obj = new TotalStationRecord {
							Name = SelectedDeviceItem==null? instrumentProperty.SerialNumber : SelectedDeviceItem.Name,
							SerialNumber = instrumentProperty.SerialNumber,
							Type = instrumentProperty.Name,
							Model = instrumentProperty.Model,
							RefractiveIndex = refractiveIndex,
							CarrierWavelength = carrierWavelength,
							TimeStamp = DateTime.UtcNow,
						};

						PlateauService.dataEnvironmentService.AddTotalStationRecord(obj);
					}
				} else {
					Services.Pcl.Utils.ReceiverRecord receiver = PlateauService.dataEnvironmentService.GetReceiver(instrumentProperty.SerialNumber);
					if(receiver == null) {
						ReceiverRecord newReceiver = new ReceiverRecord {
							Name=SelectedDeviceItem==null? instrumentProperty.SerialNumber : SelectedDeviceItem.Name,
							ReceiverType = instrumentProperty.Model.GetInstrumentModel(),
							ReceiverSerialNumber = instrumentProperty.SerialNumber,
							ReceiverFirmwareVersion = instrumentProperty.FirmwareVersion,
							AntennaSerialNumber = instrumentProperty.AntennaSerialNumber,
							AntennaNumber = instrumentProperty.InternalAntennaId.ToString(),
							TimeStamp = DateTime.UtcNow,
						};
						PlateauService.dataEnvironmentService.AddReceiverRecord(newReceiver);
					} else {
						// An existing receiver record is rewritten only when the firmware string
						// differs, refreshing its timestamp.
						if(receiver.ReceiverFirmwareVersion != instrumentProperty.FirmwareVersion) {
							receiver.ReceiverFirmwareVersion = instrumentProperty.FirmwareVersion;
							receiver.TimeStamp = DateTime.UtcNow;
							PlateauService.dataEnvironmentService.UpdateReceiverRecord(receiver);
						}
					}
				}
			}
		}

		/// <summary>
		/// Hides the arrow when the capability has no disconnect mode containing "shutdown" or
		/// "restart", ignoring case; example: ["Normal"] hides it, while ["PowerShutDown"] keeps
		/// it. With no capability, visibility is unchanged.
		/// </summary>
		private void SetDisconnectExpandVisibility() {
            Activity.RunOnUiThread(() =>
            {
                string shutDownStr = DisconnectMode.ShutDown.ToString().ToLowerInvariant();
                string restartStr = DisconnectMode.Restart.ToString().ToLowerInvariant();
                if (PlateauService.instrumentService.InstrumentCapability != null)
                {
                    var supportedDisconnectModes = PlateauService.instrumentService.InstrumentCapability.SupportedDisconnectModes;
                    if (supportedDisconnectModes == null || supportedDisconnectModes.Where(x => x.ToLowerInvariant().Contains(shutDownStr) || x.ToLowerInvariant().Contains(restartStr)).Count() <= 0)
                    {
                        disconnectExpand.Visibility = ViewStates.Gone;
                    }
                }
            });
		}

		private void KillBackgroundApp(string packageName) {
			try {
				// Asks the system ActivityManager to kill the package's background processes; any
				// failure is only logged.
				ActivityManager startupActivity = (ActivityManager)context.GetSystemService(Context.ActivityService);
				if (startupActivity != null)
				{
					startupActivity.KillBackgroundProcesses(packageName);
				}
			} catch (Exception ex) {
				ex.ToString().Error(this);
			}
		}

		/// <summary>
		/// Scans running services for two known package names, ignoring case; the first match sets
		/// the display name and package and returns true. If nothing matches or the lookup throws,
		/// both outputs are empty and the result is false.
		/// </summary>
		private bool HandheldConnectionOccupied(out string appName, out string packageName)
		{
			ActivityManager startupActivity;
			try
			{
				startupActivity = (ActivityManager)context.GetSystemService(Context.ActivityService);
				if (startupActivity != null)
				{
					// int.MaxValue asks for every running service, not a capped list.
					var runningServices = startupActivity.GetRunningServices(int.MaxValue);
					foreach (var processInformation in runningServices) {
                        if (processInformation.Service.PackageName.ToLowerInvariant() == AtomConst.SPacePackageName.ToLowerInvariant()) {
                            appName = AtomConst.SPace;
                            packageName = AtomConst.SPacePackageName;
                            return true;
                        }
                        if (processInformation.Service.PackageName.ToLowerInvariant() == AtomConst.GnssLoaderPackageName.ToLowerInvariant()) {
                            appName = AtomConst.GnssLoader;
                            packageName = AtomConst.GnssLoaderPackageName;
                            return true;
                        }
					}
				}
                appName = string.Empty;
                packageName = string.Empty;
                return false;
			}
			catch (Exception ex)
			{
				ex.ToString().Error(this);
                appName = string.Empty;
                packageName = string.Empty;
				return false;
			}
		}

		private void SetTarget() {
			try {
				OpticalTarget secondTargetType = PlateauService.targetService.GetTarget();
				// The stored target type is parsed from its enum name; an unknown name throws, the
				// error is logged and no target is sent.
				TargetType type = ((TargetType)Enum.Parse(typeof(TargetType), secondTargetType.TargetType));
				var instObj = PlateauService.totalStationService.CreateTarget(type);
				ITarget reflectorLessTarget = (ITarget)instObj;
				// Reflectorless types take the laser pointer flag, and the green high-power laser
				// maps it to Continuous or Off; any other target is sent without laser settings.
				if(type == TargetType.DirectReflectorlessTargetIr || type == TargetType.DirectReflectorlessTargetRed || type == TargetType.DirectReflectorlessTargetBlue) {
					((IDirectReflexTarget)reflectorLessTarget).UseLaserPointer = secondTargetType.IsLayserOn;
				} else if(type == TargetType.GreenHighPwrLaser) {
					((IGreenHighPowerLaserTarget)reflectorLessTarget).LaserMode = secondTargetType.IsLayserOn ? GreenHighPowerLaserMode.Continuous : GreenHighPowerLaserMode.Off;
				}
				PlateauService.totalStationService.SetTarget(reflectorLessTarget);
			}catch(Exception ex) {
				ex.ToString().Error(this);
			}
		}

		void disconnect_Click(object sender, EventArgs e) {
			if (instrumentType == PositionInstrumentType.HandHeld) {
				// Disconnecting a HandHeld while it is logging needs confirmation; on confirm,
				// logging stops and the disconnect waits 2 × 1000 = 2000 ms.
				if(PlateauService.receiverService.LoggingState.IsLogging) {
					BasePopupMethods.AlertConfirm(context, Resource.String.title_information, Resource.String.still_logging, () => {
						AtomMiscMethods.StopDataLogging();
						progressDisconnect.Show();
						new Handler().PostDelayed(()=> {
							// Progress is already showing, so the delayed disconnect passes false
							// to avoid showing it twice.
							Disconnect(DisconnectMode.Normal, false);
						},2 * 1000);
						return true;
					});
					// Returning here means a declined confirmation leaves the instrument connected
					// and logging.
					return;
				}
			}
			Disconnect(DisconnectMode.Normal);
		}

		private void Disconnect(DisconnectMode mode, bool showProgress = true) {
			try {
				// The mode goes to the service as its enum name; a false result and a faulted task
				// both end in the same error alert.
				PlateauService.instrumentService.Disconnect(mode.ToString()).ContinueWith(x => {
					progressDisconnect.Dismiss();
					if(x.IsCompleted && x.Status == TaskStatus.RanToCompletion) {
						if(x.Result) {
							BasePopupMethods.ToastShow(context, Resource.String.instrument_disconnected);
						} else {
							BasePopupMethods.AlertOK(context, Resource.String.error_disconnect);
						}
					} else {
						BasePopupMethods.AlertOK(context, Resource.String.error_disconnect);
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
				// Show comes after ContinueWith is scheduled; callers that already opened the
				// dialog pass false.
				if(showProgress) {
					progressDisconnect.Show();
				}
			}catch(Exception ex) {
				if (progressDisconnect.IsShowing) {
					progressDisconnect.Dismiss();
				}
				ex.ToString().Error(this);
				BasePopupMethods.AlertOK(context, Resource.String.error_disconnect);
			}
		}

		void disconnectExpand_Click(object sender, EventArgs e) {
			// Rotates the arrow 0→90 degrees over 300 ms; every path out of the menu rotates it
			// back.
			AtomViewMethods.SetViewAnimation(disconnectExpand, 0, 90, 300, 0, true);
			List<string> discList = new List<string>();
			List<Action> discFunc = new List<Action>();
			// Labels and actions are built as parallel lists at matching indices; shutdown is
			// tested first, so a mode whose name contains both words maps to power off.
			foreach (string mode in PlateauService.instrumentService.InstrumentCapability.SupportedDisconnectModes) {
				if (mode.ToLowerInvariant().Contains(DisconnectMode.ShutDown.ToString().ToLowerInvariant())) {
					discList.Add(Resources.GetString(Resource.String.disconnect_power_off));
					discFunc.Add(() => {
						Disconnect(DisconnectMode.ShutDown);
						AtomViewMethods.SetViewAnimation(disconnectExpand, 90, 0, 300, 0, true);
					});
				}
				else if (mode.ToLowerInvariant().Contains(DisconnectMode.Restart.ToString().ToLowerInvariant()))
				{
					discList.Add(Resources.GetString(Resource.String.disconnect_reboot));
					discFunc.Add(() => {
                        Disconnect(DisconnectMode.Restart);
						AtomViewMethods.SetViewAnimation(disconnectExpand, 90, 0, 300, 0, true);
					});
				}
			}
			// The last handler runs when the menu closes without a choice and only restores the
			// arrow.
			BasePopupMethods.AlertSelect(context, discList, discFunc, "", (sC, eC) => {
				AtomViewMethods.SetViewAnimation(disconnectExpand, 90, 0, 300, 0, true);
			});
		}

		/// <summary>
		/// A device already listed but not paired before is replaced at the same index in both the
		/// list and the adapter; a previously paired entry is kept; an unknown one is appended.
		/// </summary>
		public void SetNewDevice(List<DevicePoco> pocos) {
			if(pocos != null && pocos.Count > 0) {
				List<Services.Pcl.Poco.DevicePoco> pocosShow=new List<DevicePoco>();
				foreach (DevicePoco poco in pocos) {
					bool isPairedOld;
					int index;
					if (AtomValidateMethods.IsDeviceExist(DeviceItems, poco, out index, out isPairedOld)) {
						if (!isPairedOld) {
							devicesAdapter.Remove(DeviceItems[index]);
							DeviceItems.RemoveAt(index);
							DeviceItems.Insert(index, poco);
							devicesAdapter.Insert(poco, index);
						}
					} else {
						BaseCollectionMethods.CollectionViewAdd(DeviceItems, devicesAdapter, poco);
					}
					// Every incoming device is collected, so the selection below always goes to
					// the first returned device.
					pocosShow.Add(poco);
				}
				if(pocosShow.Count>=1) {
					SelectedDeviceItem = pocosShow[0];
				}
			}
		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data) {
			base.OnActivityResult(requestCode, resultCode, data);
			try {
				if (requestCode == AtomRequestCode.receiver_new_device) {
					if (resultCode == (int)Result.Ok) {
						// The scan screen returns a JSON list of devices under NavBackKey; only Ok
						// results for this request code are used, and a null or empty list leaves
						// the spinner unchanged.
						var rtn = JsonConvert.DeserializeObject<List<DevicePoco>>(data.GetStringExtra(ConstValue.NavBackKey));
                        SetNewDevice(rtn);
                    }
                }
			}catch(Exception ex) {
				ex.ToString().Error(this);
			}
		}
		#endregion "Events"
	}
}
