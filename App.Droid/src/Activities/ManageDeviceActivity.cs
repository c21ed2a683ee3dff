/*
 * Lists the saved instrument devices, lets the user delete one with a long press, and opens a scan
 * screen to add more. Three lists are kept in the same order by index: devicePocos holds the
 * device objects, deviceInfo holds the display rows, and the adapter shows those rows.
 * ResetDevicesList rebuilds all three from the instrument service, both from InitConfig and on
 * every resume. Deleting a device removes it from the service, removes one matching data
 * environment record, and then trims the lists. Devices returned by the scan screen are merged in
 * by AddNewDevices, which replaces or appends rows without a full reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Bsi.Sensors;
using Newtonsoft.Json;
using System.Globalization;
using Base.Droid.Adapters;
using Android.Content;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using App.Droid.Utils;
using Base.Droid.Utils;

namespace App.Droid.Activities
{
    /// <summary>
    /// The declared ConfigurationChanges let the activity handle rotation, keyboard, locale and
    /// layout direction changes itself, so Android does not recreate it and the in-memory lists
    /// survive.
    /// </summary>
    [Activity(Label = "ManageDeviceActivity", Icon = "@drawable/ic_action_atom",
              ScreenOrientation = ScreenOrientation.Portrait,
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.LayoutDirection)]

    public class ManageDeviceActivity : ManageDeviceBaseActivity
    {
        #region Private Vars
        private ListView devices;
        private ListViewAdapter devicesAdapter;
        private List<DevicePoco> devicePocos;
        /// <summary>
        /// Each entry is a two-item row of device name and local update time, at the same index as
        /// its device in devicePocos; the adapter is built over this list.
        /// </summary>
        private List<List<string>> deviceInfo;
        private int selectedPosition; // use for selected device when config/reconfig or delete
        private InstrumentPanelBase instrumentPanel;
        /// <summary>
        /// Read once in Initialize; DeleteItem uses it to choose whether a total station record or
        /// a receiver record is removed.
        /// </summary>
        private PositionInstrumentType instrumentType;

        /// <summary>
        /// Defaults to true and is replaced by the system setting in InitConfig; it is passed to
        /// ListDevice to filter the device names.
        /// </summary>
        private bool filterInstrumentName = true;
        #endregion

        #region Set View - Initialize - destroy app
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.manage_device);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
            {
                // The only action bar button starts device discovery through NewDevice.
                actions = new List<CustomViewAction>
                {
                     new CustomViewAction(Resource.Drawable.ic_action_search, NewDevice)
                };
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.actionbar_atom, actions);
            }
            instrumentType = PlateauService.utilService.GetInstrumentType();
            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.manage_device_titleBar), PlateauService.jobService.ActiveJob ?? null);
            }

            // Rebuilding on every resume picks up devices that were changed while another screen
            // was in front.
            ResetDevicesList();
        }

        protected override void DestroyEvents()
        {
            if (devices != null)
            {
                // Guarded because devices is only assigned in FindViews; this undoes the
                // subscription made in InitViews.
                devices.ItemLongClick -= devices_ItemLongClick;
            }
            base.DestroyEvents();
        }

        // The instrument panel is built in the action bar's menu, as Android makes the menu.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The panel gets the decimal separator of the current locale, read by casting Java's
            // locale number format to DecimalFormat.
            instrumentPanel = AtomActionBarMethods.GetInstrumentPanel(PlateauService.utilService.GetInstrumentType(), MenuInflater, menu, this, Finish, ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void DestroyObjects()
        {
            if (instrumentPanel != null)
            {
                // instrumentPanel stays null if the options menu was never created, so it is
                // disposed only when it exists.
                instrumentPanel.Dispose();
            }
        }
        #endregion

        #region Setup Functions

        /// <summary>
        /// Find View By Id...
        /// </summary>
        protected override void FindViews()
        {

            devices = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.lst_manageDevices_device);
            base.FindViews();
        }

        /// <summary>
        /// Init fields value
        /// </summary>
        protected override void InitFields()
        {
            // ResetDevicesList clears these lists before filling them, so they must already be
            // non-null when it runs.
            devicePocos = new List<DevicePoco>();
            deviceInfo = new List<List<string>>();
            base.InitFields();
        }

        /// <summary>
        /// Initial config from system setting if needed
        /// </summary>
        protected override void InitConfig()
        {
            SystemSettingPoco systemSetting = PlateauService.systemSettingService.Open();
            if (systemSetting != null)
            {
                if (systemSetting.Miscellaneous != null)
                {
                    // If the setting or its Miscellaneous section is missing, the filter keeps its
                    // default of true.
                    filterInstrumentName = systemSetting.Miscellaneous.FilterInstrumentName;
                }
            }
            ResetDevicesList();
        }

        /// <summary>
        /// Reset devicesDetail List,devicesAdapter
        /// </summary>
        protected override void ResetDevicesList()
        {
            try
            {
                // Both lists are cleared together so the row and device at each index keep
                // referring to the same device.
                deviceInfo.Clear();
                devicePocos.Clear();
                // Device names come filtered by the flag and by the current instrument series, and
                // each name is then resolved to a full device object.
                List<NamePoco> deviceNames = PlateauService.instrumentService.ListDevice(filterInstrumentName, PlateauService.instrumentService.CurrentInstrumentSerie);
                if (deviceNames != null)
                {
                    List<DevicePoco> pocos = deviceNames.Select(x => PlateauService.instrumentService.GetDevice(x)).ToList();
                    if (pocos != null && devicePocos.Count == 0)
                    {
                        devicePocos.AddRange(pocos);
                        foreach (DevicePoco pc in devicePocos)
                        {
                            // The update time is converted to local time and formatted with the
                            // invariant culture, so it always reads as month/day/year followed by
                            // 24-hour time, whatever the phone's locale.
                            List<string> info = new List<string>() { pc.Name, pc.UpdateTime.ToLocalTime().ToString(CultureInfo.InvariantCulture) };
                            deviceInfo.Add(info);
                        }
                    }
                }

                // A new adapter replaces the old one on every reset; DeleteItem and AddNewDevices
                // change this current adapter in place.
                devicesAdapter = GetListViewAdapter();

                devices.Adapter = devicesAdapter;
            }
            catch (Exception ex)
            {
                // Any failure is only logged, so the lists may stay empty or partly filled.
                Log.Logger<ManageDeviceActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Virtual so a subclass can supply its own adapter; the default one uses the
        /// manage_device_list_item layout over deviceInfo.
        /// </summary>
        protected virtual ListViewAdapter GetListViewAdapter()
        {
            return new ListViewAdapter(this, Resource.Layout.manage_device_list_item, deviceInfo);
        }

        /// <summary>
        /// Set rule set on views
        /// </summary>
        protected override void InitViews()
        {
            devices.ItemLongClick += devices_ItemLongClick;
            base.InitViews();
        }

        /// <summary>
        /// show a popup to delete/cancel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void devices_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // The position is stored because the delete action runs later, from the popup, and
            // reads it then.
            selectedPosition = e.Position;
            // A one-option popup whose labels and actions are matched by index, so choosing Delete
            // runs DeleteItem.
            BasePopupMethods.AlertSelect(this, new List<string> { Resources.GetString(Resource.String.delete) },

                //use for list of on click event that we need to use for
                new List<Action> { () => DeleteItem() },

                //use for alert select title
                Resources.GetString(Resource.String.popupGlobal_option), null);
        }

        /// <summary>
        /// confirm before delete
        /// </summary>
        private void DeleteItem()
        {
            // If the instrument is ready and the selected device has the same MAC address as the
            // device in use, the delete is refused and a warning is shown.
            if (PlateauService.instrumentService.IsReady && devicePocos[selectedPosition].MacAddress == PlateauService.instrumentService.GetDevice(PlateauService.instrumentService.UsedDevice).MacAddress)
            {
                BasePopupMethods.AlertOK(this, Resource.String.message_are_you_delete_this_device_warning);
            }
            else
            {
                // When the service reports failure, nothing is removed from the lists and a
                // generic error is shown.
                if (PlateauService.instrumentService.DeleteDevice(devicePocos[selectedPosition]))
                {
                    //DataEnvironment - remove record sharing the same name.
                    if (instrumentType == PositionInstrumentType.TotalStation)
                    {
                        // Only the first total station record whose name matches the device is
                        // deleted, by its serial number.
                        IEnumerable<TotalStationRecord> totalStationRecords = PlateauService.dataEnvironmentService.ListTotalStationRecords().Where(x => x.Name == devicePocos[selectedPosition].Name);
                        if (totalStationRecords.Count() > 0)
                        {
                            PlateauService.dataEnvironmentService.DeleteTotalStationRecord(totalStationRecords.ElementAt(0).SerialNumber);
                        }
                    }
                    else
                    {
                        // For any other instrument type, the first receiver record with the
                        // device's name is deleted instead, by receiver serial number.
                        IEnumerable<ReceiverRecord> receiverRecords = PlateauService.dataEnvironmentService.ListReceiverRecords().Where(x => x.Name == devicePocos[selectedPosition].Name);
                        if (receiverRecords.Count() > 0)
                        {
                            PlateauService.dataEnvironmentService.DeleteReceiverRecord(receiverRecords.ElementAt(0).ReceiverSerialNumber);
                        }
                    }

                    // The adapter and deviceInfo are both trimmed before NotifyDataSetChanged.
                    // devicePocos is removed last because the record lookups
                    // above still read devicePocos[selectedPosition].
                    devicesAdapter.Remove(deviceInfo[selectedPosition]);
                    deviceInfo.RemoveAt(selectedPosition);
                    devicesAdapter.NotifyDataSetChanged();
                    devicePocos.RemoveAt(selectedPosition);
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.message_unknown_error);
                }
            }
        }

        /// <summary>
        /// Add new devices from discovery device result
        /// </summary>
        /// <param name="pocos">New devices</param>
        public void AddNewDevices(List<DevicePoco> pocos)
        {
            // A null result is ignored; each incoming device is either merged into an existing row
            // or appended.
            if (pocos != null)
            {
                foreach (DevicePoco poco in pocos)
                {
                    bool isSameName = false;
                    int deviceIndex = 0;

                    // IsDeviceExist gives the index of an existing entry and tells whether its
                    // name also matches; a match with the same name leaves the list unchanged.
                    if (AtomValidateMethods.IsDeviceExist(devicePocos, poco, out deviceIndex, out isSameName))
                    {
                        if (!isSameName)
                        {
                            // Replacing in place keeps the order: for a match at index 2 with a
                            // new name, row 2 is removed from the adapter, deviceInfo and
                            // devicePocos, and the new row is inserted back at index 2 in all
                            // three.
                            devicesAdapter.Remove(deviceInfo[deviceIndex]);
                            deviceInfo.RemoveAt(deviceIndex);
                            devicePocos.RemoveAt(deviceIndex);

                            List<string> info = new List<string>() { poco.Name, poco.UpdateTime.ToLocalTime().ToString(CultureInfo.InvariantCulture) };

                            devicePocos.Insert(deviceIndex, poco);
                            deviceInfo.Insert(deviceIndex, info);
                            devicesAdapter.Insert(info, deviceIndex);
                        }
                    }
                    else
                    {
                        // A device that is not yet in the list is appended to the end of all three
                        // lists, so the indexes stay aligned.
                        List<string> info = new List<string>() { poco.Name, poco.UpdateTime.ToLocalTime().ToString(CultureInfo.InvariantCulture) };
                        deviceInfo.Add(info);
                        devicesAdapter.Add(info);
                        devicePocos.Add(poco);
                    }
                }

                // The adapter is notified once after the whole batch; an empty batch changes
                // nothing and skips the refresh.
                if (pocos.Count > 0)
                {
                    devicesAdapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// jump to discovery device activity
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Extra: New active device</param>
        private void NewDevice(object sender, EventArgs e)
        {
            try
            {
                Intent intent = new Intent(this, typeof(DeviceScanActivity));
                // ClearTop and SingleTop bring an existing scan activity instance to the front
                // instead of stacking a new one.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                // The scan parameters are sent as JSON under NavToKey: a WiFi connection, no
                // Bluetooth receiver, and this activity's type.
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new NewDeviceParam { connectType = InstrumentConnectionType.WiFi, IsReceiverBluetooth = false, typeActivity = GetType() }));
                // OnActivityResult uses this request code to recognise the scan result.
                StartActivityForResult(intent, AtomRequestCode.manage_device_new_device);
            }
            catch (Exception ex)
            {
                Log.Logger<ManageDeviceActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Back from discovery device activity
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="resultCode"></param>
        /// <param name="data">Extra</param>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // Only a successful return from the scan request is handled; the extra under
                // NavBackKey must hold a JSON list of devices, and a missing intent or bad JSON
                // ends in the catch below.
                if (requestCode == AtomRequestCode.manage_device_new_device && resultCode == Result.Ok)
                {
                    List<DevicePoco> pocos = JsonConvert.DeserializeObject<List<DevicePoco>>(data.GetStringExtra(ConstValue.NavBackKey));
                    AddNewDevices(pocos);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<ManageDeviceActivity>(this).Error(ex.ToString());
            }

        }
        #endregion
    }
}
