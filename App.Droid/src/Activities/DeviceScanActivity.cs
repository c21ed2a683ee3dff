/*
 * Lets the user pick Bluetooth instruments, found either by the phone's own Bluetooth adapter or
 * by a scan through a connected receiver, and returns the chosen devices as JSON to the calling
 * activity. NewDeviceParam is read in Initialize and decides the local icon in FindViews, and in
 * InitConfig which layout is visible and which scan starts. Found devices become ImageTextChecked
 * rows whose text joins name and MAC address, and tapping a row toggles its check. On OK the
 * checked rows are turned back into DevicePoco objects, registered or updated with the instrument
 * service in phone mode, and handed to Ok, which sets the result and closes. The phone scan's
 * cancellation source is cancelled on OK and on Close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Droid.Methods;
using App.Droid.Utils;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Base.Droid.Activities;
using Base.Droid.Adapters;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Application = Android.App.Application;
using Result = Android.App.Result;
using Toast = Android.Widget.Toast;
using static Base.Droid.Methods.BasePopupMethods;

namespace App.Droid.Activities
{
    #region Select_device_Activity

    [Activity(Label = "DeviceActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait,
      ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class DeviceScanActivity : AtomBaseActivity
    {
        public DeviceScanActivity() : base()
        {
        }

        #region UI控件
        /// <summary>
        /// Starts as true and is replaced by the system setting when one exists; it decides whether
        /// scan results are limited to instruments of the current series.
        /// </summary>
        private bool filterInstrumentName = true;

        private LinearLayout bluetoothLayout;
        private Button bluetoothSearch;
        private ImageView bluetoothLocalImage;
        private TextView bluetoothLocal;
        private ProgressBar bluetoothProgress;
        private ListView bluetoothDevices;
        /// <summary>
        /// Rows behind bluetoothLvAdapter; both scans add to it and Ok_Click reads the isChecked
        /// flags from it.
        /// </summary>
        private List<ImageTextChecked> bluetoothLvItems = new List<ImageTextChecked>();

        private LinearLayout wifiLayout;
        private Button ok;
        private ListViewImageTextCheckAdapter bluetoothLvAdapter;
        #endregion

        /// <summary>
        /// Devices already known to the instrument service; Ok_Click looks each checked device up
        /// here to choose between updating and adding.
        /// </summary>
        private List<DevicePoco> deviceList;

        private NewDeviceParam deviceParam;

        /// <summary>
        /// Token source for the phone discovery; BluetoothSearch makes a new one before each phone
        /// scan, because a cancelled source stays cancelled.
        /// </summary>
        CancellationTokenSource cancelTokenSrc;

        /// <summary>
        /// Dialog shown during a receiver scan and dismissed when that scan's task continues.
        /// </summary>
        private ProgressDialogView progress;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.select_device);
        }

        protected override void Initialize()
        {
            // Read before base.Initialize() is called, since FindViews reads IsReceiverBluetooth
            // and InitConfig reads connectType.
            deviceParam = Newtonsoft.Json.JsonConvert.DeserializeObject<NewDeviceParam>(Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                // The title is set on every resume rather than once at start.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.new_instrument), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void InitConfig()
        {
            try
            {
                // The filter setting is read first because ListDevice and both scans use its
                // value.
                SystemSettingPoco systemSetting = PlateauService.systemSettingService.Open();
                if (systemSetting != null && systemSetting.Miscellaneous != null)
                {
                    filterInstrumentName = systemSetting.Miscellaneous.FilterInstrumentName;
                }
                // ListDevice gives names, each resolved to a DevicePoco; when it returns null,
                // deviceList keeps the empty list made in InitFields.
                var names = PlateauService.instrumentService.ListDevice(filterInstrumentName,
                                                       PlateauService.instrumentService.CurrentInstrumentSerie);
                if (names != null)
                {
                    deviceList = names.Select(x => PlateauService.instrumentService.GetDevice(x)).ToList();
                    if (deviceList == null)
                    {
                        deviceList = new List<DevicePoco>();
                    }
                }

                if (deviceParam.connectType == Trimble.Ems.Bsi.Sensors.InstrumentConnectionType.Bluetooth)
                {
                    bluetoothLayout.Visibility = ViewStates.Visible;
                    wifiLayout.Visibility = ViewStates.Gone;

                    // Receiver mode shows the selected device as the local entry and starts the
                    // receiver scan at once; the inline progress bar is hidden because the dialog
                    // is used instead.
                    if (deviceParam.IsReceiverBluetooth)
                    {
                        var instrumentPoco = PlateauService.instrumentService.GetSelectedDevice();
                        bluetoothLocal.Text = instrumentPoco.Name.CombineNameMac(instrumentPoco.MacAddress);
                        bluetoothProgress.Visibility = ViewStates.Gone;
                        SearchAvailableBluetoothDeviceByReceiver(true);
                    }
                    else
                    {
                        // In phone mode discovery starts only when Bluetooth is on; otherwise no
                        // scan runs until the search button is pressed.
                        if (PlateauService.communicateService.BluetoothSwitchOn())
                        {
                            bluetoothLocal.Text = PlateauService.communicateService.BluetoothAdapterName;
                            SearchAvailableBluetoothDevice(true);
                        }
                    }
                }
                else if (deviceParam.connectType == Trimble.Ems.Bsi.Sensors.InstrumentConnectionType.Wifi)
                {
                    bluetoothLayout.Visibility = ViewStates.Gone;
                    wifiLayout.Visibility = ViewStates.Visible;
                }
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        /// <summary>
        /// Clears the rows and locks the search button while discovery runs; the callback is called
        /// for each device found and adds it only when it belongs to the current series under the
        /// filter flag.
        /// </summary>
        private void SearchAvailableBluetoothDevice(bool filter)
        {
            bluetoothLvItems.CollectionViewClear(bluetoothLvAdapter);
            bluetoothSearch.Enabled = false;
            bluetoothSearch.SetText(Resource.String.searching);
            bluetoothProgress.Visibility = ViewStates.Visible;
            try
            {            
                    PlateauService.communicateService.BluetoothDiscovery(x =>
                    {
                        if (PlateauService.instrumentService.IsInstrumentInCurrentSeries(x.Name, filterInstrumentName))
                        {
                            // The row icon follows the instrument type: the blue device icon for
                            // Rtk, the rebar device icon for any other type.
                            bluetoothLvItems.CollectionViewAdd(bluetoothLvAdapter, new ImageTextChecked()
                            {
                                imageId = PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.Rtk ? Resource.Drawable.icon_blue_device : Resource.Drawable.icon_rebar_device,
                                text = x.Name.CombineNameMac(x.Address),
                                isChecked = false
                            });
                        }
                    }, cancelTokenSrc.Token).ContinueWith(t =>
                    {
                        // This continuation runs on the UI context once discovery ends, whether it
                        // completed, failed or was cancelled, and restores the button and progress
                        // bar.
                        bluetoothSearch.Enabled = true;
                        bluetoothSearch.SetText(Resource.String.search);
                        bluetoothProgress.Visibility = ViewStates.Gone;
                    }, TaskScheduler.FromCurrentSynchronizationContext());
               
            }
            catch (Exception e)
            {
                // Reached only by exceptions thrown while starting discovery, so the controls are
                // restored here too.
                bluetoothSearch.Enabled = true;
                bluetoothSearch.SetText(Resource.String.search);
                bluetoothProgress.Visibility = ViewStates.Gone;
                this.Logger().Error(e.ToString());
            }
        }

        /// <summary>
        /// The receiver scan returns all devices at once; rows are replaced only when the result
        /// holds at least one device, so a null or empty result keeps the previous rows.
        /// </summary>
        private void SearchAvailableBluetoothDeviceByReceiver(bool filter)
        {
            try
            {
                    PlateauService.receiverService.ScanReceiverByBluetooth().ContinueWith(t =>
                    {
                        progress.Dismiss();
                        if (t.Result != null && t.Result.Count() > 0)
                        {
                            bluetoothLvItems.CollectionViewClear(bluetoothLvAdapter);
                            foreach (var d in t.Result)
                            {
                                // As in the phone's scan, the name filter applies only while the
                                // setting to filter instrument names is on.
                                if (!filterInstrumentName || PlateauService.instrumentService.IsBluetoothRtkSeries(d.Name))
                                {
                                    bluetoothLvItems.CollectionViewAdd(bluetoothLvAdapter, new ImageTextChecked()
                                    {
                                        imageId = Resource.Drawable.icon_rebar_device,
                                        text = d.Name.CombineNameMac(d.Address),
                                        isChecked = false
                                    });
                                }
                            }
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    // The dialog is shown after the continuation is attached; the continuation
                    // dismisses it on the UI context.
                    progress.Show();
                
            }
            catch (Exception e)
            {
                // The dialog may not have been shown yet if starting the scan failed, hence the
                // check.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(e.ToString());
            }
        }

        protected override void DestroyEvents()
        {
            if (bluetoothSearch != null)
            {
                bluetoothSearch.Click -= BluetoothSearch_Click;
            }
            if (bluetoothDevices != null)
            {
                bluetoothDevices.ItemClick -= bluetoothDevices_ItemClick;
            }
            if (ok != null)
            {
                ok.Click -= Ok_Click;
            }
        }

        /// <summary>
        /// Dismissed here so the search dialog does not stay open when the activity is torn down.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }
        }

        protected override void FindViews()
        {
            bluetoothLayout = viewList.FindViewById<LinearLayout>(this, Resource.Id.select_device_bluetooth_layout);
            bluetoothSearch = viewList.FindViewById<Button>(this, Resource.Id.select_device_bluetooth_search);
            bluetoothLocalImage = viewList.FindViewById<ImageView>(this, Resource.Id.select_device_bluetooth_local_image);
            // bluetooth以Rover连接，切换为receiver图标

            if (deviceParam.IsReceiverBluetooth)
            {
                bluetoothLocalImage.SetImageResource(Resource.Drawable.icon_rebar_device);
            }
            else
            {
                bluetoothLocalImage.SetImageResource(Resource.Drawable.icon_bluetooth_sts_on);
            }
            bluetoothLocal = viewList.FindViewById<TextView>(this, Resource.Id.select_device_bluetooth_local);
            bluetoothProgress = viewList.FindViewById<ProgressBar>(this, Resource.Id.select_device_bluetooth_progress);
            bluetoothDevices = viewList.FindViewById<ListView>(this, Resource.Id.select_device_bluetooth_device);
            // The adapter is built over bluetoothLvItems here; the scans started in InitConfig add
            // rows through it, so it must exist first.
            bluetoothLvAdapter = new ListViewImageTextCheckAdapter(this, bluetoothLvItems);
            bluetoothDevices.Adapter = bluetoothLvAdapter;
            wifiLayout = viewList.FindViewById<LinearLayout>(this, Resource.Id.select_device_wifi_layout);
            ok = viewList.FindViewById<Button>(this, Resource.Id.select_device_ok);
        }

        protected override void InitFields()
        {
            // Creates the search dialog, an empty known-device list and the first cancellation
            // source.
            progress = new ProgressDialogView(this, Resource.String.searching, true);
            deviceList = new List<DevicePoco>();
            cancelTokenSrc = new CancellationTokenSource();
        }

        protected override void InitViews()
        {
            bluetoothSearch.Click += BluetoothSearch_Click;
            bluetoothDevices.ItemClick += bluetoothDevices_ItemClick;
            ok.Click += Ok_Click;
        }

        private void BluetoothSearch_Click(object sender, EventArgs e)
        {
            BluetoothSearch(true);
        }

        #region UI 事件

        /// <summary>
        /// The receiver scan takes no token; the phone scan gets a fresh source each time so an
        /// earlier Cancel does not stop it at once.
        /// </summary>
        private void BluetoothSearch(bool filter)
        {
            if (deviceParam.IsReceiverBluetooth)
            {
                SearchAvailableBluetoothDeviceByReceiver(filter);
            }
            else
            {
                cancelTokenSrc = new CancellationTokenSource();
                SearchAvailableBluetoothDevice(filter);
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            try
            {
                if (deviceParam.connectType == Trimble.Ems.Bsi.Sensors.InstrumentConnectionType.Bluetooth)
                {
                    // Discovery is cancelled before the rows are walked, so the phone scan adds no
                    // more rows while they are read.
                    CancelBluetoothSearch();

                    List<DevicePoco> devicePocos = new List<DevicePoco>();

                    foreach (ImageTextChecked item in bluetoothLvItems)
                    {
                        if (item.isChecked)
                        {
                            DevicePoco device = new DevicePoco();
                            // The row text is split back into name and MAC, undoing
                            // CombineNameMac.
                            device.Name = item.text.GetNameByFullName();
                            device.MacAddress = item.text.GetMacByFullName();
                            device.connectionType = InstrumentConnectionType.Bluetooth;
                            // In receiver mode checked devices are returned as they are, without
                            // registering them with the instrument service.
                            if (deviceParam.IsReceiverBluetooth)
                            {
                                devicePocos.Add(device);
                            }
                            else
                            {
                                int index = 0;
                                bool isSelect = false;
                                // A known device that is not selected is updated, a known and
                                // selected one is passed on unchanged, and an unknown one is added
                                // under its name; a failed update or add shows a toast and leaves
                                // that device out, so three checked rows with one failed add
                                // return two devices.
                                if (deviceList.IsDeviceExist(device, out index, out isSelect))
                                {
                                    if (!isSelect)
                                    {
                                        if (PlateauService.instrumentService.UpdateDevice(device))
                                        {
                                            devicePocos.Add(device);
                                        }
                                        else
                                        {
                                            BasePopupMethods.ToastShow(this, Resources.GetString(Resource.String.instrument_name) + " " + device.Name + " " + Resources.GetString(Resource.String.existence_update_failed), ToastLength.Short);
                                        }                                        
                                    }
                                    else
                                    {
                                        devicePocos.Add(device);
                                    }
                                }
                                else
                                {
                                    if (PlateauService.instrumentService.AddDevice(device.Name, device))
                                    {
                                        devicePocos.Add(device);
                                    }
                                    else
                                    {
                                        BasePopupMethods.ToastShow(this, Resources.GetString(Resource.String.instrument_name) + " " + device.Name + " " + Resources.GetString(Resource.String.existence_add_failed), ToastLength.Short);
                                    }
                                }
                            }
                        }
                    }
                    // Called even when nothing is checked, so the caller then receives an empty
                    // JSON list.
                    Ok(devicePocos);
                }
                else if (deviceParam.connectType == Trimble.Ems.Bsi.Sensors.InstrumentConnectionType.Wifi)
                {
                    //暂时不启用
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        #region Bluetooth event

        private void bluetoothDevices_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Flips the tapped row's check flag and redraws the list; Ok_Click later collects
                // the rows left checked.
                BluetoothLvItems[e.Position].isChecked = !BluetoothLvItems[e.Position].isChecked;
                bluetoothLvAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        #endregion

        #endregion
    

        public List<ImageTextChecked> BluetoothLvItems
        {
            get { return bluetoothLvItems; }
            set { bluetoothLvItems = value; }
        }


        /// <summary>
        /// Does nothing when no source exists yet; cancelling an already cancelled source has no
        /// further effect.
        /// </summary>
        public void CancelBluetoothSearch()
        {
            if (cancelTokenSrc != null)
            {
                cancelTokenSrc.Cancel();
            }
        }

        /// <summary>
        /// Addresses the result to deviceParam.typeActivity with the device list as JSON under
        /// NavBackKey, then closes, which also cancels discovery.
        /// </summary>
        private void Ok(List<DevicePoco> x)
        {
            Intent deleteLinesIntent = new Intent(this, deviceParam.typeActivity);
            deleteLinesIntent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(x));
            SetResult(Result.Ok, deleteLinesIntent);
            Close();
        }

        /// <summary>
        /// Cancels any running phone discovery before the base class closes the activity.
        /// </summary>
        public override void Close()
        {
            CancelBluetoothSearch();
            base.Close();
        }
    }

    #endregion
}
