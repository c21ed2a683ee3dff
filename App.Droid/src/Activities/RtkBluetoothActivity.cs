/*
 * Lets the user configure Bluetooth RTK corrections as either a base, which picks a broadcast
 * format, or a rover, which also picks the Bluetooth device that supplies corrections. The
 * launching activity sends an RtkRtxParam as JSON under NavToKey, and Initialize reads it before
 * the view, config and event overrides use param.baseRover to choose the layout and the format
 * list. A saved RtkRtxPoco restores the format and, for a rover, the device list. Devices come
 * from a DeviceScanActivity launched for a result. The OK handlers build a new RtkRtxPoco and
 * return it as JSON under NavBackKey, then close.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Android.OS;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Adapters;
using Trimble.Ems.Bsi.Sensors;
using Services.Pcl.Poco;
using Android.Content;
using Newtonsoft.Json;
using App.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using System.Linq;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
	/// <summary>
	/// This is a RTK bluetooth activity. There are two configurations of base and rover.
	/// </summary>
	[Activity(Label = "RtkBluetoothActivity",
		Icon = "@drawable/ic_action_atom",
		ScreenOrientation = ScreenOrientation.Portrait,
		ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
	public class RtkBluetoothActivity : AtomBaseActivity
	{
		#region Fields

		private TableLayout baseLayout;
		private Spinner broadcastFormat;
		private Button okBase;

		private ListView bluetoothDevices;
		private LinearLayout actionLayout;
		private Button scan;
		private Button okRover;

		/// <summary>
		/// Display rows for the rover list, one per entry in devices at the same index; the
		/// long-click delete and SetNewDevice change both lists together so the indices stay
		/// aligned.
		/// </summary>
		private List<NameChecked> bluetoothItems = new List<NameChecked>();
		private List<string> broadcastFormatItems = new List<string>();

		private ArrayAdapter<string> broadcastFormatAdapter;

		private NameCheckedAdapter bluetoothDevicesAdapter;

		/// <summary>
		/// Saved settings passed in by the caller; the OK handlers replace it with a freshly built
		/// instance before it is returned.
		/// </summary>
		private RtkRtxPoco poco;
		private RtkRtxParam param;
		/// <summary>
		/// Receivers known to the rover list, in the same order as bluetoothItems, and used by
		/// SetNewDevice to skip devices already present.
		/// </summary>
		private List<DevicePoco> devices;
		private GnssInstrumentCapability gnssCapability;

		private string selectedBroadcastFormatItem;

		#endregion

		#region Methods

		protected override void SetContentView()
		{
			SetContentView(Resource.Layout.activity_rtk_bluetooth);
		}

		protected override void Initialize()
		{
			// param must be assigned before the base initialization, because FindViews, InitConfig
			// and the click handlers all branch on param.baseRover.
			param = JsonConvert.DeserializeObject<RtkRtxParam>(Intent.GetStringExtra(ConstValue.NavToKey));
			poco = param.rtkRtxPoco;
			base.Initialize();
		}

		protected override void OnResume()
		{
			base.OnResume();

			// Sets value for action bar.
			if (ActionBar != null)
			{
				ActionBar.SetTitle(Resources.GetString(Resource.String.rtk), PlateauService.jobService.ActiveJob);
			}
		}

		protected override void DestroyEvents()
		{
			// Each view is null-checked because unsubscribing can run even if FindViews never
			// assigned that view.
			if (broadcastFormat != null)
			{
				broadcastFormat.ItemSelected -= broadcastFormat_ItemSelected;
			}

			if (okBase != null)
			{
				okBase.Click -= OkBase_Click;
			}

			if (bluetoothDevices != null)
			{
				bluetoothDevices.ItemClick -= BluetoothDevices_ItemClick;
			}

			if (bluetoothDevices != null)
			{
				bluetoothDevices.ItemLongClick -= BluetoothDevices_ItemLongClick;
			}

			if (scan != null)
			{
				scan.Click -= Scan_Click;
			}

			if (okRover != null)
			{
				okRover.Click -= OkRover_Click;
			}
		}

		protected override void DestroyObjects()
		{
			BaseDisposeMethods.DisposeAdapter(broadcastFormatAdapter);
		}

		protected override void FindViews()
		{
			baseLayout = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.tableLayoutBase);
			broadcastFormat = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.spinnerRoverBroadcastFormat);
			broadcastFormatAdapter = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_item, broadcastFormatItems);
			broadcastFormatAdapter.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
			broadcastFormat.Adapter = broadcastFormatAdapter;

			okBase = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.buttonOkBase);
			bluetoothDevices = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.listViewRover);
			bluetoothDevicesAdapter = new NameCheckedAdapter(this, bluetoothItems);
			bluetoothDevices.Adapter = bluetoothDevicesAdapter;
			actionLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.linearLayoutRoverAction);
			scan = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.buttonRoverScan);
			okRover = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.buttonRoverOk);

			// A rover takes corrections from a base receiver over Bluetooth: it scans for and picks
			// that receiver. A base shows only its broadcast format table.
			if (param.baseRover == BaseRover.Rover)
			{
				baseLayout.Visibility = ViewStates.Gone;
				bluetoothDevices.Visibility = ViewStates.Visible;
				actionLayout.Visibility = ViewStates.Visible;
			}
			else
			{
				baseLayout.Visibility = ViewStates.Visible;
				bluetoothDevices.Visibility = ViewStates.Gone;
				actionLayout.Visibility = ViewStates.Gone;
			}
		}

		protected override void InitFields()
		{
			devices = new List<DevicePoco>();
		}

		protected override void InitConfig()
		{
			try
			{
				// Formats come from the connected receiver's capability; if it is null the spinner
				// stays empty and no default format is chosen.
				gnssCapability = PlateauService.receiverService.GetGnssInstrumentCapability();
				if (gnssCapability != null)
				{
					BaseCollectionMethods.CollectionViewClear(BroadcastFormatItems, broadcastFormatAdapter);
					// Rover and base each have their own supported list; the RTCM 2.1, 2.2 and 2.3
					// entries are filtered out before the rest are shown.
					BaseCollectionMethods.CollectionViewAddRange(BroadcastFormatItems, broadcastFormatAdapter,
						(param.baseRover == BaseRover.Rover
						? gnssCapability.SupportedBluetoothRoverDataFormats.ToList()
						: gnssCapability.SupportedBluetoothBaseDataFormats.ToList())
						.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23)
						.ToList());
				}

				// The first format is the default; a saved format assigned just below overrides it
				// only if the setter's spinner selection succeeds.
				if (BroadcastFormatItems.Count > 0)
				{
					SelectedBroadcastFormatItem = BroadcastFormatItems[0];
				}

				if (poco != null && poco.RtkBluetooth != null)
				{
					SelectedBroadcastFormatItem = poco.RtkBluetooth.BroadcastFormat;
				}

				// Only a rover restores devices, and only from a saved poco that has Bluetooth
				// settings.
				if (param.baseRover == BaseRover.Rover && poco != null && poco.RtkBluetooth != null)
				{
					if (poco.RtkBluetooth.Devices != null)
					{
						// Restored rows all start unchecked, and devices is replaced by the same
						// saved list so that row i describes devices[i].
						BluetoothItems.AddRange(poco.RtkBluetooth.Devices.Select(x => new NameChecked() { Name = BaseTextMethods.CombineNameMac(x.Name, x.MacAddress), Checked = false }));
						devices = poco.RtkBluetooth.Devices;
					}

					if (poco.RtkBluetooth.SelectedDevice != null)
					{
						// The saved selection is matched by its combined name and MAC text, and
						// only the first matching row is checked.
						for (var i = 0; i < BluetoothItems.Count; i++)
						{
							if (BluetoothItems[i].Name == BaseTextMethods.CombineNameMac(poco.RtkBluetooth.SelectedDevice.Name, poco.RtkBluetooth.SelectedDevice.MacAddress))
							{
								BluetoothItems[i].Checked = true;
								break;
							}
						}
					}
					
					// The adapter is told of the change only after every row and check mark is
					// set, so the list redraws once.
					bluetoothDevicesAdapter.NotifyDataSetChanged();
				}
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		protected override void InitViews()
		{
			broadcastFormat.ItemSelected += broadcastFormat_ItemSelected;
			okBase.Click += OkBase_Click;
			bluetoothDevices.ItemClick += BluetoothDevices_ItemClick;
			bluetoothDevices.ItemLongClick += BluetoothDevices_ItemLongClick;
			scan.Click += Scan_Click;
			okRover.Click += OkRover_Click;
		}

		/// <summary>
		/// This is an item selected event for broadcast format spinner.
		/// </summary>
		/// <param name="sender">the event sender</param>
		/// <param name="e">the event arguments</param>
		private void broadcastFormat_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			try
			{
				// The stored format changes only when the picked position differs from the
				// position kept in the spinner's Tag.
				if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
				{
					SelectedBroadcastFormatItem = BroadcastFormatItems[e.Position];
				}
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		/// <summary>
		/// This is a clicked event for OK base.
		/// </summary>
		/// <param name="sender">the event sender</param>
		/// <param name="e">the event arguments</param>
		private void OkBase_Click(object sender, EventArgs e)
		{
			poco = new RtkRtxPoco();
			poco.LinkParameterType = LinkParameterType.BSI;
			// In base mode baseRover is not Rover, so this ternary yields
			// ExternalReceiverBluetooth.
			poco.CorrectionDataSourceType = param.baseRover == BaseRover.Rover ? CorrectionDataSourceType.InternalReceiverBluetooth : CorrectionDataSourceType.ExternalReceiverBluetooth;
			// The base result carries only the broadcast format; no devices are set.
			poco.RtkBluetooth = new RtkBluetoothPoco();
			poco.RtkBluetooth.BroadcastFormat = SelectedBroadcastFormatItem;

			// Closes current activity and passing rtk base rover poco into last activity.
			var data = new Intent(this, param.typeActivity);
			// The caller reads the result from NavBackKey as JSON, which mirrors how param arrived
			// under NavToKey.
			data.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(poco));
			SetResult(Android.App.Result.Ok, data);
			Close();
		}

		/// <summary>
		/// This is an item click event for bluetooth devices list.
		/// </summary>
		/// <param name="sender">the event sender</param>
		/// <param name="e">the event arguments</param>
		private void BluetoothDevices_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
		{
			try
			{
				// Clearing every row before checking the clicked one keeps at most one device
				// selected.
				for (var i = 0; i < BluetoothItems.Count; i++)
				{
					BluetoothItems[i].Checked = false;
				}
				BluetoothItems[e.Position].Checked = true;
				bluetoothDevicesAdapter.NotifyDataSetChanged();
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		/// <summary>
		/// This is an item long click event for bluetooth devices list.
		/// </summary>
		/// <param name="sender">the event sender</param>
		/// <param name="e">the event arguments</param>
		private void BluetoothDevices_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
		{
			try
			{
				// Shows a single Delete choice whose action removes the pressed row.
				BasePopupMethods.AlertSelect(this, new List<string>() { Resources.GetString(Resource.String.delete) },
					new List<Action>() { () =>
						{
						// Both lists drop the same index so that devices and BluetoothItems stay
						// aligned.
						devices.RemoveAt(e.Position);
						BluetoothItems.RemoveAt(e.Position);
						bluetoothDevicesAdapter.NotifyDataSetChanged();
						} }, Resources.GetString(Resource.String.selection));
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		/// <summary>
		/// This is a clicked event for scan.
		/// </summary>
		/// <param name="sender">the event sender</param>
		/// <param name="e">the event arguments</param>
		private void Scan_Click(object sender, EventArgs e)
		{
			try
			{
				var newDeviceIntent = new Intent(this, typeof(DeviceScanActivity));
				// ClearTop with SingleTop reuses an existing DeviceScanActivity instance instead
				// of stacking a new one.
				newDeviceIntent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
				// IsReceiverBluetooth and this activity's type are passed so the scan screen knows
				// it is picking a receiver for this caller.
				newDeviceIntent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new NewDeviceParam() { connectType = InstrumentConnectionType.Bluetooth, IsReceiverBluetooth = true, typeActivity = GetType() }));
				// The scanned devices come back through OnActivityResult under this same request
				// code.
				StartActivityForResult(newDeviceIntent, AtomRequestCode.receiver_bluetooth_new_device);
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		/// <summary>
		/// This is a clicked event for OK rover.
		/// </summary>
		/// <param name="sender">the event sender</param>
		/// <param name="e">the event arguments</param>
		private void OkRover_Click(object sender, EventArgs e)
		{
			try
			{
				var i = 0;
				// After the loop, i is the index of the first checked row, or Count when nothing
				// is checked.
				for (; i < BluetoothItems.Count; i++)
				{
					if (BluetoothItems[i].Checked)
					{
						break;
					}
				}

				// With no selection the user is prompted and nothing is returned or closed.
				if (i >= BluetoothItems.Count)
				{
					BasePopupMethods.AlertOK(this, Resource.String.please_select_item);
					return;
				}

				poco = new RtkRtxPoco();
				poco.LinkParameterType = LinkParameterType.BSI;
				poco.CorrectionDataSourceType = param.baseRover == BaseRover.Rover ? CorrectionDataSourceType.InternalReceiverBluetooth : CorrectionDataSourceType.ExternalReceiverBluetooth;
				poco.RtkBluetooth = new RtkBluetoothPoco();
				// Devices are rebuilt from the display text by splitting the combined name and MAC
				// back apart, so the returned list follows the rows on screen, deletions included.
				poco.RtkBluetooth.Devices = BluetoothItems.Select(x => new DevicePoco() { Name = BaseTextMethods.GetNameByFullName(x.Name), MacAddress = BaseTextMethods.GetMacByFullName(x.Name) }).ToList();
				// The selected device is parsed from row i in the same way, so it matches its
				// entry in Devices.
				poco.RtkBluetooth.SelectedDevice = new DevicePoco() { Name = BaseTextMethods.GetNameByFullName(BluetoothItems[i].Name), MacAddress = BaseTextMethods.GetMacByFullName(BluetoothItems[i].Name) };
				poco.RtkBluetooth.BroadcastFormat = SelectedBroadcastFormatItem;

				// Closes current activity and passing bluetooth device poco into last activity.
				var data = new Intent(this, param.typeActivity);
				data.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(poco));
				SetResult(Android.App.Result.Ok, data);
				Close();
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		#endregion

		#region Properties

		public List<NameChecked> BluetoothItems
		{
			get { return bluetoothItems; }
			set
			{
				bluetoothItems = value;
			}
		}

		public List<string> BroadcastFormatItems
		{
			get { return broadcastFormatItems; }
			set
			{
				broadcastFormatItems = value;
			}
		}

		public string SelectedBroadcastFormatItem
		{
			get { return selectedBroadcastFormatItem; }
			set
			{
				// The value is stored only when SetSpinnerSelection reports success for the
				// format's index; otherwise the previous selection is kept.
				if (BaseViewMethods.SetSpinnerSelection(broadcastFormat, BaseCollectionMethods.GetConstIndex(BroadcastFormatItems, value)))
				{
					selectedBroadcastFormatItem = value;
				}
			}
		}

		#endregion
		protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			try
			{
				// Only a successful scan is handled.
				if (requestCode == AtomRequestCode.receiver_bluetooth_new_device && resultCode == Result.Ok)
				{
					// The scan screen returns a JSON list of DevicePoco under NavBackKey.
					var pocos = JsonConvert.DeserializeObject<List<DevicePoco>>(data.GetStringExtra(ConstValue.NavBackKey));
					SetNewDevice(pocos);
				}
			}
			catch (Exception ex)
			{
				this.Logger().Error(ex.ToString());
			}
		}

		public void SetNewDevice(List<DevicePoco> pocos)
		{
			// A null or empty result changes nothing and triggers no redraw.
			if (pocos != null && pocos.Count > 0)
			{
				foreach (var poco in pocos)
				{
					var isEqual = false;
					var listIndex = 0;

					// Devices that IsDeviceExist finds in devices are skipped; its out values are
					// not used here. For example, scanning two receivers when one is already
					// listed adds only the other.
					if (!AtomValidateMethods.IsDeviceExist(devices, poco, out listIndex, out isEqual))
					{
						// New receivers are appended unchecked to both lists at the same index, so
						// the current selection is kept.
						BluetoothItems.Add(new NameChecked() { Name = BaseTextMethods.CombineNameMac(poco.Name, poco.MacAddress), Checked = false });
						devices.Add(poco);
					}
				}
				// One notification after the loop redraws the list for all the devices added.
				bluetoothDevicesAdapter.NotifyDataSetChanged();
			}
		}
	}
}
