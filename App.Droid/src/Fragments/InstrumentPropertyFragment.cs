/*
 * Shows the properties of the connected instrument as a table of label/value rows, plus a list of
 * its subscriptions. InitConfig subscribes to the instrument service's status event and fills the
 * rows once. The InstrumentInfoReady status fills them again, and InstrumentUnLink blanks them.
 * Each row is shown only when its value is present: non-blank text, a positive number, or a date
 * later than DateTime.MinValue. The instrument type then hides rows that do not apply. The view
 * fields are filled by FindViews and read by both the fill and the clear paths, which run on the
 * UI thread.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Adapters;
using App.Droid.Utils;
using Base.Droid.Methods;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Trimble.Ems.Bsi;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Utils.Pcl.Methods;
using Methods_App = App.Droid.Methods;

namespace App.Droid.Fragments
{
    /// <summary>
    /// Each value TextView is paired with the TableRow that holds it, so an absent value hides its
    /// whole row instead of leaving an empty label.
    /// </summary>
    public class InstrumentPropertyFragment : AtomV4BaseFragment
    {
        private TextView systemName;
        private TableRow systemNameRow;
        private TextView model;
        private TableRow modelRow;
        private TextView serialNumber;
        private TableRow serialNumberRow;
        private TextView receiverId;
        private TableRow receiverIdRow;
        private TextView installedMemory;
        private TableRow installedMemoryRow;
        private TextView numberOfChannels;
        private TableRow numberOfChannelsRow;
        private TextView firmwareVersion;
        private TableRow firmwareVersionRow;
        private TextView firmwareExpireDate;
        private TableRow firmwareExpireDateRow;
        private TextView firmwareWarrantyDate;
        private TableRow firmwareWarrantyDateRow;
        private TextView antennaSerialNum;
        private TableRow antennaSerialNumRow;
        private TextView internalAntennaId;
        private TableRow internalAntennaIdRow;

        /// <summary>
        /// Subscriptions are shown in a ListView whose adapter is built around subscriptionData.
        /// </summary>
        private ListView subscriptions;
        protected ListViewSubscriptionAdapter subscriptionsAdapter;
        /// <summary>
        /// Starts as an empty list so the unlink handler can call Clear before any subscriptions
        /// have been loaded. InitConfigHandler replaces it with a new list each time it loads data.
        /// </summary>
        private List<Subscription> subscriptionData = new List<Subscription>();
        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Removes the handler that InitConfig added. Without this, the service would keep invoking
        /// it on a fragment that has been torn down.
        /// </summary>
        protected override void DestroyEvents()
        {
            PlateauService.instrumentService.OnInstrumentStatusChanged -= instrumentService_OnInstrumentStatusChanged;
        }

        protected override void DestroyObjects()
        {

        }

        protected override View Inflat(ViewGroup container)
        {
            // attachToRoot is false, so the container only supplies layout parameters and the
            // inflated view is returned without being added to it.
            return inflater.Inflate(Resource.Layout.InstrumentPropertyLayout, container, false);
        }

        /// <summary>
        /// Looks up every value view and its row. InitConfigHandler and the status handler depend
        /// on these fields, and the status handler checks the value views for null.
        /// </summary>
        protected override void FindViews()
        {
            systemName = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.systemNameValue);
            systemNameRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.systemNameRow);

            model = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.modelValue);
            modelRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.modelRow);

            serialNumber = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.serialNumberValue);
            serialNumberRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.serialNumberRow);

            receiverId = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.receiverIdValue);
            receiverIdRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.receiverIdRow);

            installedMemory = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.installedMemoryValue);
            installedMemoryRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.installedMemoryRow);

            numberOfChannels = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.numberOfChannelsValue);
            numberOfChannelsRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.numberOfChannelsRow);

            firmwareVersion = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.firmwareVersionValue);
            firmwareVersionRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.firmwareVersionRow);

            firmwareExpireDate = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.firmwareExpireDateValue);
            firmwareExpireDateRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.firmwareExpireDateRow);

            firmwareWarrantyDate = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.firmwareWarrantyDateValue);
            firmwareWarrantyDateRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.firmwareWarrantyDateRow);

            antennaSerialNum = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.antennaSerialNumValue);
            antennaSerialNumRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.antennaSerialNumRow);

            internalAntennaId = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.internalAntennaIdValue);
            internalAntennaIdRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.internalAntennaIdRow);

            subscriptions = BaseViewMethods.FindViewById<ListView>(viewList, view, Resource.Id.ListViewSubscription);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            // Subscribes before the first fill, so an InstrumentInfoReady status that arrives
            // later refreshes the table.
            PlateauService.instrumentService.OnInstrumentStatusChanged += instrumentService_OnInstrumentStatusChanged;
            InitConfigHandler();
        }

        /// <summary>
        /// Does nothing when the fragment has no Activity. Otherwise the work goes through
        /// RunOnUiThread, so both InitConfig and the service event can call it and the views are
        /// only touched on the UI thread.
        /// </summary>
        private void InitConfigHandler()
        {
            if (Activity != null)
            {
                Activity.RunOnUiThread(() =>
                {
                    try
                    {
                        // When the service is not ready, the rows keep whatever state they had.
                        // The table is filled later when InstrumentInfoReady is raised.
                        if (PlateauService.instrumentService.IsReady)
                        {
                            // InstrumentProperties and the instrument type are read once and used
                            // for every row below.
                            InstrumentProperty data = PlateauService.instrumentService.InstrumentProperties;
                            PositionInstrumentType instrumentType = PlateauService.utilService.GetInstrumentType();
                            //系统名称
                            if (string.IsNullOrWhiteSpace(data.Name))
                            {
                                systemNameRow.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                systemNameRow.Visibility = ViewStates.Visible;
                                systemName.Text = data.Name;
                            }
                            //仪器型号
                            if (string.IsNullOrWhiteSpace(data.Model))
                            {
                                modelRow.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                modelRow.Visibility = ViewStates.Visible;
                                // The raw model string goes through GetInstrumentModel for
                                // display, while the blank check above uses the raw value.
                                model.Text = Methods_App.AtomMiscMethods.GetInstrumentModel(data.Model);
                            }
                            //系统序列号
                            if (string.IsNullOrWhiteSpace(data.SerialNumber))
                            {
                                serialNumberRow.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                serialNumberRow.Visibility = ViewStates.Visible;
                                serialNumber.Text = data.SerialNumber;
                            }
                            //内存大小
                            if (data.InstalledMemory > 0)
                            {
                                installedMemoryRow.Visibility = ViewStates.Visible;
                                installedMemory.Text = UtilsUnitMethods.ShowSize(data.InstalledMemory);
                            }
                            else
                            {
                                installedMemoryRow.Visibility = ViewStates.Gone;
                            }
                            //固件版本
                            if (string.IsNullOrWhiteSpace(data.FirmwareVersion))
                            {
                                firmwareVersionRow.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                firmwareVersionRow.Visibility = ViewStates.Visible;
                                firmwareVersion.Text = data.FirmwareVersion;
                            }
                            //固件过期时间
                            if (data.FirmwareExpireDate > DateTime.MinValue)
                            {
                                firmwareExpireDateRow.Visibility = ViewStates.Visible;
                                firmwareExpireDate.Text = data.FirmwareExpireDate.ToLocalTime().ToShortDateString();
                            }
                            else
                            {
                                firmwareExpireDateRow.Visibility = ViewStates.Gone;
                            }
                            //固件保修时间
                            if (data.FirmwareWarrantyDate > DateTime.MinValue)
                            {
                                firmwareWarrantyDateRow.Visibility = ViewStates.Visible;
                                firmwareWarrantyDate.Text = data.FirmwareWarrantyDate.ToLocalTime().ToShortDateString();
                            }
                            else
                            {
                                firmwareWarrantyDateRow.Visibility = ViewStates.Gone;
                            }
                            //接收机Id
                            if (data.ReceiverId > 0)
                            {
                                receiverIdRow.Visibility = ViewStates.Visible;
                                receiverId.Text = data.ReceiverId.ToString();
                            }
                            else
                            {
                                receiverIdRow.Visibility = ViewStates.Gone;
                            }
                            //接收通道数
                            if (data.NumberOfChannels > 0)
                            {
                                numberOfChannelsRow.Visibility = ViewStates.Visible;
                                numberOfChannels.Text = data.NumberOfChannels.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                numberOfChannelsRow.Visibility = ViewStates.Gone;
                            }
                            //天线序列号
                            if (string.IsNullOrWhiteSpace(data.AntennaSerialNumber))
                            {
                                antennaSerialNumRow.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                antennaSerialNumRow.Visibility = ViewStates.Visible;
                                antennaSerialNum.Text = data.AntennaSerialNumber;
                            }
                            //内置天线ID
                            if (data.InternalAntennaId > 0)
                            {
                                internalAntennaIdRow.Visibility = ViewStates.Visible;
                                internalAntennaId.Text = data.InternalAntennaId.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                internalAntennaIdRow.Visibility = ViewStates.Gone;
                            }

                            //区分TS
                            if (instrumentType == PositionInstrumentType.TotalStation)
                            {
                                receiverIdRow.Visibility = ViewStates.Gone;
                                numberOfChannelsRow.Visibility = ViewStates.Gone;
                                antennaSerialNumRow.Visibility = ViewStates.Gone;
                                internalAntennaIdRow.Visibility = ViewStates.Gone;
                            }
                            else
                            {
                                systemNameRow.Visibility = ViewStates.Gone;
                            }

                            // When the service returns null, the previous list and adapter stay in
                            // place.
                            IEnumerable<Subscription> subs = PlateauService.instrumentService.Subscriptions;
                            if (subs != null)
                            {
                                // ToList takes a snapshot, so the adapter works on this list
                                // rather than enumerating the service's collection again.
                                subscriptionData = subs.ToList();
                                // A new adapter is created and assigned on every fill, bound to
                                // the new subscriptionData list.
                                subscriptionsAdapter = new ListViewSubscriptionAdapter(context, subscriptionData);
                                subscriptions.Adapter = subscriptionsAdapter;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and swallowed. Any rows already updated before
                        // the failure keep their new state, and the rest keep their old state.
                        this.Logger().Error(ex.ToString());
                    }
                });
            }
        }

        /// <summary>
        /// Handles the instrument service's status event. Only the InstrumentUnLink and
        /// InstrumentInfoReady statuses are acted on; every other status is ignored.
        /// </summary>
        private void instrumentService_OnInstrumentStatusChanged(InstrumentStatus obj)
        {
            // Once the fragment is disposed, events are ignored, even if one arrives before the
            // handler has been removed.
            if (isDisposed)
            {
                return;
            }

            if (obj == InstrumentStatus.InstrumentUnLink)
            {
                // Without an Activity there is no UI thread to post to, so the unlink clear is
                // skipped.
                if (Activity != null)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        // The texts are cleared only when every value view has been found. A
                        // status change arriving before FindViews has run leaves everything
                        // untouched. Row visibility is not changed, so visible rows stay visible
                        // with empty values.
                        if (systemName != null && model != null && serialNumber != null && receiverId != null && installedMemory != null && numberOfChannels != null
                            && firmwareVersion != null && firmwareExpireDate != null && firmwareWarrantyDate != null && antennaSerialNum != null && internalAntennaId != null)
                        {
                            systemName.Text = string.Empty;
                            model.Text = string.Empty;
                            serialNumber.Text = string.Empty;
                            receiverId.Text = string.Empty;
                            installedMemory.Text = string.Empty;
                            numberOfChannels.Text = string.Empty;
                            firmwareVersion.Text = string.Empty;
                            firmwareExpireDate.Text = string.Empty;
                            firmwareWarrantyDate.Text = string.Empty;
                            antennaSerialNum.Text = string.Empty;
                            internalAntennaId.Text = string.Empty;
                        }
                        // Clears the list that subscriptionsAdapter was created with, then
                        // notifies the adapter when one exists. Before the first load there is no
                        // adapter, and only the initial empty list is cleared.
                        if (subscriptions != null)
                        {
                            subscriptionData.Clear();
                            if (subscriptionsAdapter != null)
                            {
                                subscriptionsAdapter.NotifyDataSetChanged();
                            }
                        }
                    });
                }
            }
            else if (obj == InstrumentStatus.InstrumentInfoReady)
            {
                // InitConfigHandler does its own Activity check and UI-thread switch, so it is
                // called directly here.
                InitConfigHandler();
            }
        }

        /// <summary>
        /// Adds nothing; all view content is set in InitConfigHandler.
        /// </summary>
        protected override void InitViews()
        {

        }
    }
}
