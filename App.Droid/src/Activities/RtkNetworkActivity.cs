/*
 * Lets the user set up a network correction link for an RTK base or rover, then returns the
 * settings as JSON. The caller passes an RtkRtxParam as JSON under NavToKey. Its baseRover value
 * decides which link types, protocols and broadcast formats are offered, and its rtkRtxPoco
 * pre-fills the form. Spinner choices go through the Selected… property setters, which keep each
 * spinner, its cached selection and the dependent layouts in step; the protocol setter also
 * rebuilds the broadcast-format list from the receiver's capability. The refresh button asks the
 * receiver for mount points in the background, and OK checks the form, builds a new RtkRtxPoco and
 * returns it under NavBackKey.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// Android does not recreate the activity for the listed configuration changes, and the screen
    /// stays in portrait.
    /// </summary>
    [Activity(Label = "NetworkSingleBaseActivity", Icon = "@drawable/ic_action_atom",
        ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class RtkNetworkActivity : AtomBaseActivity
    {
        Spinner linkType;

        /***
            * 手机内置网络相關
            */
        TableLayout internalInternetLayout;
        /// <summary>
        /// The GPRS fields are read from the stored settings and written back only when the
        /// selected link type is the GPRS/CDMA entry.
        /// </summary>
        EditText apn;
        EditText pin;
        EditText gprsUser;
        EditText gprsPassword;

        Spinner protocolType;

        /***
            * 网络RTK
            */
        TableLayout ipPortUserPasswordLayout;
        /// <summary>
        /// Ip and port must be filled in for both refresh and OK; user and password are saved
        /// trimmed for every link type.
        /// </summary>
        EditText ip;
        RangeEditText port;
        EditText user;
        EditText password;

        /// <summary>
        /// This layout is shown only for Ntrip, and only after the receiver capability has been
        /// read.
        /// </summary>
        TableLayout mountPointLayout;
        Spinner mountPoint;
        Spinner broadcastFormat;
        ImageButton refresh;

        Button ok;
        ArrayAdapter<String> linkTypeAdapter;
        ArrayAdapter<RtkNetworkProtocolType> protocolTypeAdapter;
        ArrayAdapter<String> mountPointAdapter;
        ArrayAdapter<String> broadcastFormatAdapter;

        /// <summary>
        /// Shown while mount points are fetched, and dismissed by the fetch continuation, by the
        /// refresh error handler or when the activity is torn down.
        /// </summary>
        ProgressDialogView progress;
        /// <summary>
        /// Starts as the settings passed in by the caller; ok_Click replaces it with a new object
        /// built from the form.
        /// </summary>
        RtkRtxPoco poco;
        /// <summary>
        /// Deserialized from the launching intent. Its baseRover value steers the filtering
        /// throughout, and its typeActivity is the target of the result intent.
        /// </summary>
        RtkRtxParam param;
        /// <summary>
        /// Read from the receiver in InitConfig. It stays null when that call fails, and the
        /// protocol setter then skips rebuilding the broadcast formats.
        /// </summary>
        Trimble.Ems.Definition.GnssInstrumentCapability gnssCapability;

        /// <summary>
        /// The four item lists are the backing lists given to the spinner adapters in FindViews,
        /// and they are edited through the CollectionView helpers together with their adapter.
        /// </summary>
        List<String> linkTypeItems = new List<String>();

        public List<String> LinkTypeItems
        {
            get { return linkTypeItems; }
            set
            {
                linkTypeItems = value;
            }
        }

        string selectedLinkTypeItem = null;
        public string SelectedLinkTypeItem
        {
            get { return selectedLinkTypeItem; }
            set
            {
                // The value is cached only when SetSpinnerSelection reports success for its index;
                // otherwise the previous selection and layout visibility stay as they were.
                if (this.linkType.SetSpinnerSelection(BaseCollectionMethods.GetConstIndex(LinkTypeItems, value)))
                {
                    selectedLinkTypeItem = value;
                    // Only the GPRS/CDMA and internet strings change the visibility of the
                    // built-in mobile data rows; any other link string leaves it unchanged.
                    if (selectedLinkTypeItem == this.Resources.GetString(Resource.String.rtk_network_link_type_gprs_cdma))
                    {
                        internalInternetLayout.Visibility = ViewStates.Visible;
                    }
                    //網路
                    else if (selectedLinkTypeItem == this.Resources.GetString(Resource.String.rtk_network_link_type_interent))
                    {
                        internalInternetLayout.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        List<RtkNetworkProtocolType> protocalTypeItems = new List<RtkNetworkProtocolType>();

        public List<RtkNetworkProtocolType> ProtocolTypeItems
        {
            get { return protocalTypeItems; }
            set
            {
                protocalTypeItems = value;
            }
        }

        RtkNetworkProtocolType selectedProtocolTypeItem;
        public RtkNetworkProtocolType SelectedProtocolTypeItem
        {
            get { return selectedProtocolTypeItem; }
            set
            {
                // As with the link type, nothing changes unless the spinner accepts the index of
                // the new value.
                if (this.protocolType.SetSpinnerSelection(BaseCollectionMethods.GetConstIndex(ProtocolTypeItems, value)))
                {
                    selectedProtocolTypeItem = value;

                    //未成功取得配備的型號設定
                    if (gnssCapability == null)
                    {
                        // The selection is already stored at this point, but the mount-point
                        // visibility and the broadcast-format list keep their previous state.
                        return;
                    }

                    if (selectedProtocolTypeItem == RtkNetworkProtocolType.Ntrip)
                    {
                        this.mountPointLayout.Visibility = ViewStates.Visible;
                        // The format list is cleared and refilled on every protocol change, so
                        // formats from the other protocol never remain in it.
                        BroadcastFormatItems.CollectionViewClear(broadcastFormatAdapter);
                        BroadcastFormatItems.CollectionViewAddRange(broadcastFormatAdapter, gnssCapability.SupportedNtripRoverDataFormats.ToList());
                    }
                    else if (selectedProtocolTypeItem == RtkNetworkProtocolType.IP)
                    {
                        this.mountPointLayout.Visibility = ViewStates.Gone;
                        BroadcastFormatItems.CollectionViewClear(broadcastFormatAdapter);

                        // For direct IP, the role decides the format list: a rover gets the rover
                        // formats and a base the base formats. Any other role leaves the list
                        // empty.
                        if (param.baseRover == BaseRover.Rover)
                        {
                            BroadcastFormatItems.CollectionViewAddRange(broadcastFormatAdapter, gnssCapability.SupportedDirectIPRoverDataFormats.ToList());
                        }
                        else if (param.baseRover == BaseRover.Base)
                        {
                            // For the VG series the base list drops RTCM21, RTCM22 and RTCM23. For
                            // example, a capability of RTCM23, RTCM30 and RTCM32 leaves only
                            // RTCM30 and RTCM32.
                            BroadcastFormatItems.CollectionViewAddRange(broadcastFormatAdapter,
                                PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.VG
                                //Ｐ２只取RTCM30＆ＲＴＣＭ32
                                ? gnssCapability.SupportedDirectIPBaseDataFormats.Where(
                                            t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23
                                        ).ToList()
                                : gnssCapability.SupportedDirectIPBaseDataFormats.ToList()
                                );
                        }
                    }

                    // Defaults to the first format. LoadRtkNetworkPoco sets the protocol before
                    // the stored format, so the stored format replaces this default rather than
                    // being overwritten by it.
                    if (BroadcastFormatItems.Count > 0)
                    {
                        SelectedBroadcastFormatItem = BroadcastFormatItems[0];
                    }
                }
            }
        }

        List<String> mountPointItems = new List<String>();

        public List<String> MountPointItems
        {
            get { return mountPointItems; }
            set
            {
                mountPointItems = value;
            }
        }

        String selectedMountPointItem = null;
        public String SelectedMountPointItem
        {
            get { return selectedMountPointItem; }
            set
            {
                // The mount-point and broadcast-format setters follow the same rule: the value is
                // kept only if the spinner accepted its index.
                if (this.mountPoint.SetSpinnerSelection(BaseCollectionMethods.GetConstIndex(MountPointItems, value)))
                {
                    selectedMountPointItem = value;
                }
            }
        }

        List<String> broadcastFormatItems = new List<String>();

        public List<String> BroadcastFormatItems
        {
            get { return broadcastFormatItems; }
            set
            {
                broadcastFormatItems = value;
            }
        }

        String selectedBroadcastFormatItem = null;
        public String SelectedBroadcastFormatItem
        {
            get { return selectedBroadcastFormatItem; }
            set
            {
                if (this.broadcastFormat.SetSpinnerSelection(BaseCollectionMethods.GetConstIndex(BroadcastFormatItems, value)))
                {
                    selectedBroadcastFormatItem = value;
                }
            }
        }


        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.CommonLinkRtkNetwork);
        }

        protected override void Initialize()
        {
            // FindViews, InitFields and InitConfig all read param, so param and poco have to be
            // assigned before any of them runs.
            param = JsonConvert.DeserializeObject<RtkRtxParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));
            poco = param.rtkRtxPoco;
            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if ((this.ActionBar) != null)
            {
                // The title uses the RTK network setting string together with the active job.
                Methods.AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.TOP_SETTING_RTK_NETWORK), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (linkType != null)
            {
                // Only the link-type handler is detached here.
                linkType.ItemSelected -= linkType_ItemSelected;
            }
        }

        protected override void DestroyObjects()
        {
            // The adapters are released, and any open progress dialog is closed so it does not
            // outlive the activity.
            linkTypeAdapter.DisposeAdapter();
            protocolTypeAdapter.DisposeAdapter();
            mountPointAdapter.DisposeAdapter();
            broadcastFormatAdapter.DisposeAdapter();

            if (progress != null)
            {
                progress.Dismiss();
            }
        }

        protected override void FindViews()
        {
            //link type
            linkType = viewList.FindViewById<Spinner>(this, Resource.Id.settingRtkNetworkLinkTypeSpinner);
            // Each adapter wraps the backing list from its property, so later edits to that list
            // through the CollectionView helpers show up in the spinner.
            linkTypeAdapter = new ArrayAdapter<String>(this, Resource.Layout.commonSimpleSpinnerItem, LinkTypeItems);
            linkTypeAdapter.SetDropDownViewResource(Resource.Layout.commonSimpleSpinnerDropDownItem);
            linkType.Adapter = linkTypeAdapter;

            //protocol type
            protocolType = viewList.FindViewById<Spinner>(this, Resource.Id.settingRtkNetworkProtocolTypeSpinner);
            protocolTypeAdapter = new ArrayAdapter<RtkNetworkProtocolType>(this, Resource.Layout.commonSimpleSpinnerItem, ProtocolTypeItems);
            protocolTypeAdapter.SetDropDownViewResource(Resource.Layout.commonSimpleSpinnerDropDownItem);
            protocolType.Adapter = protocolTypeAdapter;

            /***
             * Internet相關
             */

            internalInternetLayout = viewList.FindViewById<TableLayout>(this, Resource.Id.settingRtkNetworkLinkInteralInternetLayout);
            apn = viewList.FindViewById<EditText>(this, Resource.Id.settingRtkNetworkGprsApnEditText);
            pin = viewList.FindViewById<EditText>(this, Resource.Id.settingRtkNetworkGprsPinEditText);
            // PIN, GPRS user, GPRS password, user and password are marked optional; OK checks only
            // ip, port and, for GPRS/CDMA, the APN.
            pin.Hint = this.Resources.GetString(Resource.String.Optional);

            gprsUser = viewList.FindViewById<EditText>(this, Resource.Id.settingRtkNetworkGprsUserEditText);
            gprsUser.Hint = this.Resources.GetString(Resource.String.Optional);

            gprsPassword = viewList.FindViewById<EditText>(this, Resource.Id.settingRtkNetworkGprsPasswordEditText);
            gprsPassword.Hint = this.Resources.GetString(Resource.String.Optional);

            ipPortUserPasswordLayout = viewList.FindViewById<TableLayout>(this, Resource.Id.settingRtkNetworkIpPortUserPasswordLayout);
            ip = viewList.FindViewById<EditText>(this, Resource.Id.settingRtkNetworkIpEditText);
            port = viewList.FindViewById<RangeEditText>(this, Resource.Id.settingRtkNetworkPortEditText);
            // Limits the keyboard to digits; refresh_Click still checks the port range.
            port.InputType = Android.Text.InputTypes.ClassNumber;
            user = viewList.FindViewById<EditText>(this, Resource.Id.settingRtkNetworkUserEditText);
            user.Hint = this.Resources.GetString(Resource.String.Optional);

            password = viewList.FindViewById<EditText>(this, Resource.Id.settingRtkNetworkPasswordEditText);
            password.Hint = this.Resources.GetString(Resource.String.Optional);

            mountPointLayout = viewList.FindViewById<TableLayout>(this, Resource.Id.settingRtkLinkNetworkMountPointLayout);
            mountPoint = viewList.FindViewById<Spinner>(this, Resource.Id.settingRtkNetworkMountPointSpinner);
            mountPointAdapter = new ArrayAdapter<String>(this, Resource.Layout.commonSimpleSpinnerItem, MountPointItems);
            mountPointAdapter.SetDropDownViewResource(Resource.Layout.commonSimpleSpinnerDropDownItem);
            mountPoint.Adapter = mountPointAdapter;

            broadcastFormat = viewList.FindViewById<Spinner>(this, Resource.Id.settingRtkNetworkBroadcastFormatSpinner);
            broadcastFormatAdapter = new ArrayAdapter<String>(this, Resource.Layout.commonSimpleSpinnerItem, BroadcastFormatItems);
            broadcastFormatAdapter.SetDropDownViewResource(Resource.Layout.commonSimpleSpinnerDropDownItem);
            broadcastFormat.Adapter = broadcastFormatAdapter;

            // For a rover on the VG or P7 series, the whole row holding the broadcast-format
            // spinner is hidden. The format is still chosen and saved through the protocol setter.
            if (param.baseRover == BaseRover.Rover)
            {
                if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.VG ||
                    PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.P7)
                {
                    ((View)broadcastFormat.Parent).Visibility = ViewStates.Gone;
                }
            }

            refresh = viewList.FindViewById<ImageButton>(this, Resource.Id.settingRtkNetworkRefreshImageButton);

            ok = viewList.FindViewById<Button>(this, Resource.Id.rtkNetworkOkButton);
        }

        protected override void InitFields()
        {
            // The callback given to the dialog stops RTK on the receiver.
            progress = new ProgressDialogView(this, Resource.String.PleaseWait, true, true, (object o, EventArgs e) =>
            {
                PlateauService.receiverService.StopRTK();
            }, false, false);

            // A rover gets Ntrip first and then IP; a base gets only IP. So for a base the
            // protocol is always direct IP.
            ProtocolTypeItems.CollectionViewClear(protocolTypeAdapter);
            if (param.baseRover == BaseRover.Rover)
            {
                ProtocolTypeItems.CollectionViewAdd(protocolTypeAdapter, RtkNetworkProtocolType.Ntrip);
            }

            ProtocolTypeItems.CollectionViewAdd(protocolTypeAdapter, RtkNetworkProtocolType.IP);
        }

        protected override void InitConfig()
        {
            try
            {
                LinkTypeItems.CollectionViewClear(linkTypeAdapter);

                // Everything below runs inside one try block. An exception here or while parsing a
                // link type is logged and also skips LoadRtkNetworkPoco, leaving the form without
                // stored values.
                gnssCapability = PlateauService.receiverService.GetGnssInstrumentCapability();

                //未成功取得配備的型號設定
                if (gnssCapability != null)
                {
                    foreach (String item in gnssCapability.SupportedLinkTypes)
                    {
                        // A rover keeps a link type if the receiver lists IpBase, RtxViaIp or
                        // OwnNetwork among its correction sources for that link.
                        if (param.baseRover == BaseRover.Rover)
                        {
                            var sourceTypes = PlateauService.receiverService.GetSupportedCorrectionDataSourceType(item);

                            if (sourceTypes.Contains(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.IpBase.ToString())
                                || sourceTypes.Contains(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.RtxViaIp.ToString())
                                || sourceTypes.Contains(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.OwnNetwork.ToString())
                                )
                            {
                                // The receiver's link type name is parsed into LinkParameterType
                                // with Enum.Parse, which throws for an unknown name, and then
                                // turned into the localized string that the spinner shows.
                                LinkTypeItems.CollectionViewAdd(linkTypeAdapter,
                                    Methods.AtomTypeParseMethods.GetLinkTypeString(this.Resources, (LinkParameterType)Enum.Parse(typeof(LinkParameterType), item)));
                            }
                        }
                        else if (param.baseRover == BaseRover.Base)
                        {
                            // A base keeps a link type only if the receiver lists Hybrid as a
                            // correction source for it.
                            if (PlateauService.receiverService.GetSupportedCorrectionDataSourceType(item).Contains(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.Hybrid.ToString()))
                            {
                                LinkTypeItems.CollectionViewAdd(linkTypeAdapter,
                                    Methods.AtomTypeParseMethods.GetLinkTypeString(this.Resources, (LinkParameterType)Enum.Parse(typeof(LinkParameterType), item)));
                            }
                        }
                    }
                }

                // The first link type is selected as a default before any stored value is applied,
                // so a stored type that is no longer offered leaves this one in place.
                if (LinkTypeItems.Count > 0)
                {
                    SelectedLinkTypeItem = LinkTypeItems[0];
                }
                // Stored values are applied only after the link type list is filled, because the
                // selection setters look up values by their index in these lists.
                LoadRtkNetworkPoco();
            }
            catch (Exception e)
            {
                Log.Logger<RtkNetworkActivity>(this).Error(e.ToString());
            }
        }

        private void LoadRtkNetworkPoco()
        {
            if (poco != null && poco.RtkNetwork != null)
            {
                // The stored link type is turned back into its localized display string so that it
                // can be found in LinkTypeItems.
                SelectedLinkTypeItem = Methods.AtomTypeParseMethods.GetLinkTypeString(this.Resources, this.param.rtkRtxPoco.LinkParameterType);
                this.ip.Text = poco.RtkNetwork.Ip;
                // A stored port of 0 shows as "0", which refresh_Click rejects.
                port.RangeText = poco.RtkNetwork.Port.ToString();
                this.user.Text = poco.RtkNetwork.UserName;
                this.password.Text = poco.RtkNetwork.Password;

                //為手機內置流量時
                if (SelectedLinkTypeItem == this.Resources.GetString(Resource.String.rtk_network_link_type_gprs_cdma))
                {
                    this.apn.Text = poco.RtkNetwork.Apn;
                    this.pin.Text = poco.RtkNetwork.Pin;
                    this.gprsUser.Text = poco.RtkNetwork.GprsUser;
                    this.gprsPassword.Text = poco.RtkNetwork.GprsPassword;
                }

                // IpBase maps back to Ntrip and any other source type maps to IP. This mirrors
                // ok_Click, which saves Ntrip as IpBase and IP as OwnNetwork or Hybrid.
                SelectedProtocolTypeItem = param.rtkRtxPoco.CorrectionDataSourceType
                    == CorrectionDataSourceType.IpBase
                            ? RtkNetworkProtocolType.Ntrip
                            : RtkNetworkProtocolType.IP;

                // The saved mount-point list is restored only for Ntrip. SelectedProtocolTypeItem
                // is read back here, so a protocol the spinner did not accept leaves the earlier
                // value in force.
                if (SelectedProtocolTypeItem == RtkNetworkProtocolType.Ntrip)
                {
                    MountPointItems.CollectionViewClear(mountPointAdapter);
                    MountPointItems.CollectionViewAddRange(mountPointAdapter, poco.RtkNetwork.MountPoint);
                    SelectedMountPointItem = poco.RtkNetwork.SelectedMountPoint;
                }

                // A null stored format keeps the first-item default chosen by the protocol setter.
                if (poco.RtkNetwork.BroadcastFormat != null)
                {
                    SelectedBroadcastFormatItem = poco.RtkNetwork.BroadcastFormat;
                }

            }
        }

        protected override void InitViews()
        {
            // Handlers are attached only after InitConfig has filled the lists, and every spinner
            // choice is routed back through the matching property setter.
            linkType.ItemSelected += linkType_ItemSelected;
            protocolType.ItemSelected += protocolType_ItemSelected;
            mountPoint.ItemSelected += mountPoint_ItemSelected;
            broadcastFormat.ItemSelected += broadcastFormat_ItemSelected;
            refresh.Click += refresh_Click;
            ok.Click += ok_Click;

        }

        void linkType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The event is skipped when the spinner's Tag holds the same position; otherwise
                // the item at that position goes through the setter. The other three handlers use
                // the same check.
                if (((Spinner)sender).Tag == null || (int)((Spinner)sender).Tag != e.Position)
                {
                    SelectedLinkTypeItem = LinkTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<RtkNetworkActivity>(this).Error(ex.ToString());
            }
        }

        void protocolType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if (((Spinner)sender).Tag == null || (int)((Spinner)sender).Tag != e.Position)
                {
                    SelectedProtocolTypeItem = ProtocolTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<RtkNetworkActivity>(this).Error(ex.ToString());
            }
        }

        void mountPoint_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if (((Spinner)sender).Tag == null || (int)((Spinner)sender).Tag != e.Position)
                {
                    SelectedMountPointItem = MountPointItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<RtkNetworkActivity>(this).Error(ex.ToString());
            }
        }

        void broadcastFormat_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if (((Spinner)sender).Tag == null || (int)((Spinner)sender).Tag != e.Position)
                {
                    SelectedBroadcastFormatItem = BroadcastFormatItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<RtkNetworkActivity>(this).Error(ex.ToString());
            }
        }

        void refresh_Click(object sender, EventArgs e)
        {
            try
            {
                // For the internet link type the device's own network must first pass
                // ValidateNetwork. The GPRS/CDMA link skips this check.
                if (this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.rtk_network_link_type_interent))
                {
                    if (!Methods.AtomValidateMethods.ValidateNetwork(this))
                    {
                        return;
                    }
                }

                // Before the receiver is asked, ip and port must be non-blank, the port must lie
                // in 1 to 65535 and the instrument must be ready.
                if (String.IsNullOrWhiteSpace(this.ip.Text) ||
                    String.IsNullOrWhiteSpace(this.port.RangeText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.PLEASE_INPUT_APPLICABLE_VALUE);
                    return;
                }

                // For example, "8080" passes, while "0" or "65536" show the invalid-value alert.
                int validPort = ValueParseMethods.IntParse(this.port.RangeText.Trim());
                if (validPort <= 0 || validPort > 65535)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.PLEASE_INPUT_APPLICABLE_VALUE);
                    return;
                }

                if (!PlateauService.instrumentService.IsReady)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.INSTRUMENT_HAS_NOT_BEEN_CONNECTED);
                    return;
                }

                // The request uses the trimmed ip and port, but the APN, PIN and GPRS credentials
                // are sent as typed, even when the link type is not GPRS/CDMA.
                PlateauService.receiverService.GetRTKNetMountPoints(Methods.AtomTypeParseMethods.GetLinkParameterType(this.Resources, SelectedLinkTypeItem),
                    SelectedBroadcastFormatItem, this.ip.Text.Trim(),
                    ValueParseMethods.IntParse(this.port.RangeText.Trim()),
                    this.apn.Text,
                    this.pin.Text,
                    this.gprsUser.Text,
                    this.gprsPassword.Text).ContinueWith((Task<IReadOnlyList<String>> t) =>
                    {
                        // The continuation runs on the UI synchronization context captured here,
                        // so the dialog and spinner updates happen on the thread that owns the
                        // views.
                        progress.Dismiss();
                        // A faulted or cancelled request only closes the dialog and leaves the
                        // current mount-point list as it was.
                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            List<String> mountPointList = null;
                            if (t.Result != null)
                            {
                                mountPointList = t.Result.ToList();
                            }

                            try
                            {
                                MountPointItems.CollectionViewClear(mountPointAdapter);
                                MountPointItems.CollectionViewAddRange(mountPointAdapter, mountPointList);

                                if (MountPointItems.Count > 0)
                                {
                                    // After a successful refresh the first mount point is
                                    // selected, replacing any earlier selection.
                                    SelectedMountPointItem = MountPointItems[0];
                                }
                            }
                            catch (Exception e1)
                            {
                                Log.Logger<RtkNetworkActivity>(this).ErrorException("refreshMountPoint_Click", e1);
                            }
                        }
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

                // The dialog is shown after the continuation has been registered; the
                // continuation's Dismiss closes it when the request finishes.
                progress.Show();

            }
            catch (Exception ex)
            {
                // A failure while starting the request closes the dialog if it is already showing.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                Log.Logger<RtkNetworkActivity>(this).Error(ex.ToString());
            }
        }

        void ok_Click(object sender, EventArgs e)
        {
            try
            {
                // Blank ip or port, or an empty link type list, blocks saving. The port range is
                // not checked again here.
                if (String.IsNullOrWhiteSpace(this.ip.Text) ||
                    String.IsNullOrWhiteSpace(this.port.RangeText) || this.linkType.Adapter.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.PLEASE_SELECT_APPLICABLE_VALUE);
                    return;
                }

                //為ntrip時，確認MountPoint的內容
                if (SelectedProtocolTypeItem == RtkNetworkProtocolType.Ntrip &&
                    this.mountPoint.Adapter.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.PLEASE_SELECT_APPLICABLE_VALUE);
                    return;
                }

                // The GPRS/CDMA link also needs an APN; PIN and GPRS credentials may stay empty.
                if (SelectedLinkTypeItem == this.Resources.GetString(Resource.String.rtk_network_link_type_gprs_cdma)
                    && String.IsNullOrWhiteSpace(this.apn.Text))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.PLEASE_SELECT_APPLICABLE_VALUE);
                    return;
                }

                // A new object is built, so values from the loaded settings that the form does not
                // cover are not carried over.
                poco = new RtkRtxPoco();
                poco.LinkParameterType = Methods.AtomTypeParseMethods.GetLinkParameterType(this.Resources, SelectedLinkTypeItem);
                // Ntrip is saved as IpBase. Direct IP is saved as OwnNetwork for a rover and as
                // Hybrid for a base, matching the filters used in InitConfig.
                poco.CorrectionDataSourceType = SelectedProtocolTypeItem == RtkNetworkProtocolType.Ntrip
                                        ? CorrectionDataSourceType.IpBase
                                        : (param.baseRover == BaseRover.Rover
                                            ? CorrectionDataSourceType.OwnNetwork
                                            : CorrectionDataSourceType.Hybrid
                                          );

                poco.RtkNetwork = new RtkNetworkPoco();
                poco.RtkNetwork.Ip = this.ip.Text.Trim();
                poco.RtkNetwork.Port = ValueParseMethods.IntParse(
                    this.port.RangeText.Trim()
                    );
                poco.RtkNetwork.UserName = this.user.Text.Trim();
                poco.RtkNetwork.Password = this.password.Text.Trim();
                poco.RtkNetwork.BroadcastFormat = SelectedBroadcastFormatItem;

                // GPRS fields are saved only for the GPRS/CDMA link, so the internet link saves
                // them as their defaults.
                if (SelectedLinkTypeItem == this.Resources.GetString(Resource.String.rtk_network_link_type_gprs_cdma))
                {
                    poco.RtkNetwork.Apn = this.apn.Text.Trim();
                    poco.RtkNetwork.Pin = this.pin.Text.Trim();
                    poco.RtkNetwork.GprsUser = this.gprsUser.Text.Trim();
                    poco.RtkNetwork.GprsPassword = this.gprsPassword.Text.Trim();
                }

                // The whole fetched list is saved together with the selection, so reopening the
                // form restores both without another refresh.
                if (SelectedProtocolTypeItem == RtkNetworkProtocolType.Ntrip)
                {
                    poco.RtkNetwork.MountPoint = MountPointItems;
                    poco.RtkNetwork.SelectedMountPoint = SelectedMountPointItem;
                }

                // The poco is returned as JSON under NavBackKey with Result.Ok, and the activity
                // then closes.
                Intent i = new Intent(this, this.param.typeActivity);
                i.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(poco));
                this.SetResult(Result.Ok, i);
                this.Close();
            }
            catch (Exception ex)
            {
                Log.Logger<RtkNetworkActivity>(this).Error(ex.ToString());
            }
        }
    }
}
