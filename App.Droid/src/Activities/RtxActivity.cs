/*
 * Lets the user pick how the receiver should get RTX correction data and returns the choice to the
 * activity that opened it. Setup deserializes the incoming RtkRtxParam, builds the link-type
 * spinner from the receiver's capabilities, and then applies any saved RtxPoco on top of a default
 * first selection. The SelectedLinkTypeItem and SelectedStreamItem properties keep the spinners,
 * their backing lists and the visible rows in step; the Internet and UHF links show the stream
 * row, and only Internet also shows the APN, PIN and GPRS fields. Ok_Click checks the inputs,
 * builds a new RtkRtxPoco and hands it back as JSON in the result intent.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ssi.Interfaces.Gnss.Rtk;

namespace App.Droid.Activities
{
    /// <summary>
    /// Activity RTX settings
    /// </summary>
    [Activity(Label = "RtxActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.LayoutDirection, Icon = "@drawable/ic_action_atom",
          ScreenOrientation = ScreenOrientation.Landscape)]
    public class RtxActivity : AtomBaseActivity
    {
        #region private variables
        /// <summary>
        /// Link type spinner
        /// </summary>
        private Spinner linkType;
        /// <summary>
        /// Stream spinner
        /// </summary>
        private Spinner stream;
        /// <summary>
        /// Stream row
        /// </summary>
        private TableRow streamLayout;
        /// <summary>
        /// Internet layout
        /// </summary>
        private TableLayout internalInternetLayout;
        /// <summary>
        /// APN text box
        /// </summary>
        private EditText apn;
        /// <summary>
        /// PIN text box
        /// </summary>
        private EditText pin;
        /// <summary>
        /// GPRS Username text box
        /// </summary>
        private EditText gprsUser;
        /// <summary>
        /// GPRS Password text box
        /// </summary>
        private EditText gprsPassword;
        /// <summary>
        /// OK button
        /// </summary>
        private Button ok;
        /// <summary>
        /// Link type adapter
        /// </summary>
        private ArrayAdapter<string> linkTypeAdapter;
        /// <summary>
        /// Stream adapter
        /// </summary>
        private ArrayAdapter<string> streamAdapter;
        /// <summary>
        /// RTK / RTX poco
        /// </summary>
        private RtkRtxPoco poco;
        /// <summary>
        /// RTX data source param
        /// </summary>
        private RtkRtxParam param;
        /// <summary>
        /// Progress bar
        /// </summary>
        private Base.Droid.CustomViews.ProgressDialogView progressCancel;
        /// <summary>
        /// Private LinkType Items
        /// </summary>
        private List<string> linkTypeItems = new List<string>();
        /// <summary>
        /// Private Stream Items
        /// </summary>
        private List<string> streamItems = new List<string>();
        /// <summary>
        /// Selected LinkType Item
        /// </summary>
        private string selectedLinkTypeItem;
        /// <summary>
        /// Selected Stream Item
        /// </summary>
        private string selectedStreamItem;
        #endregion

        #region public variables
        /// <summary>
        /// LinkType Items
        /// </summary>
        public List<string> LinkTypeItems { get { return this.linkTypeItems; } set { this.linkTypeItems = value; } }
        /// <summary>
        /// Selected LinkType Item
        /// </summary>
        public string SelectedLinkTypeItem
        {
            get
            {
                return this.selectedLinkTypeItem;
            }
            set
            {
                // The stored value and the layout change only when the helper reports that the
                // spinner accepted the index of value in LinkTypeItems; otherwise the previous
                // selection, field and visibility are all kept.
                if (BaseViewMethods.SetSpinnerSelection(this.linkType, BaseCollectionMethods.GetConstIndex(this.LinkTypeItems, value)))
                {
                    this.selectedLinkTypeItem = value;
                    // The plain RTX link needs neither a stream nor modem settings, so both the
                    // internet table and the stream row are hidden.
                    if (this.selectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLink))
                    {                       
                        this.internalInternetLayout.Visibility = Android.Views.ViewStates.Gone;
                        this.streamLayout.Visibility = Android.Views.ViewStates.Gone;
                    }
                    else if (this.selectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkInternet) || this.selectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkUHF))
                    {
                        // Internet shows the APN, PIN and GPRS table; UHF hides it. Both then
                        // share the stream handling below.
                        if (this.selectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkInternet))
                        {                       
                            this.internalInternetLayout.Visibility = Android.Views.ViewStates.Visible;
                        }
                        else if (this.selectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkUHF))
                        {
                            this.internalInternetLayout.Visibility = Android.Views.ViewStates.Gone;
                        }
                        this.streamLayout.Visibility = Android.Views.ViewStates.Visible;
                        // The stream list is fetched from the receiver again each time Internet or
                        // UHF is chosen, and it replaces whatever StreamItems held before.
                        List<string> dataStreams = App.Droid.Utils.PlateauService.receiverService.ListSupportedRTXDataStreams().ToList();                     
                        // List and adapter are passed together so the spinner's adapter reflects
                        // the same change as StreamItems.
                        BaseCollectionMethods.CollectionViewClear(this.StreamItems, this.streamAdapter);
                        BaseCollectionMethods.CollectionViewAddRange(this.StreamItems, this.streamAdapter, dataStreams);

                        // Default stream: RtxCe when the receiver lists it, otherwise the first
                        // listed stream. For example, a list of two streams without RtxCe selects
                        // the first one; an empty list leaves SelectedStreamItem unchanged.
                        if (this.StreamItems.Contains(RTXDataStream.RtxCe.ToString()))
                        {
                            this.SelectedStreamItem = RTXDataStream.RtxCe.ToString();
                        }
                        else if (this.StreamItems.Count > 0)
                        {
                            this.SelectedStreamItem = this.StreamItems[0];
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Stream Items
        /// </summary>
        public List<string> StreamItems { get { return this.streamItems; } set { this.streamItems = value; } }
        /// <summary>
        /// Selected Stream Item
        /// </summary>
        public string SelectedStreamItem
        {
            get
            {
                return this.selectedStreamItem;
            }
            set
            {
                // As with the link type, the field is updated only when the spinner takes the
                // index found for value in StreamItems.
                if (BaseViewMethods.SetSpinnerSelection(this.stream, BaseCollectionMethods.GetConstIndex(this.StreamItems, value)))
                {
                    this.selectedStreamItem = value;
                }
            }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Set Content View
        /// </summary>
        protected override void SetContentView()
        {
            base.SetContentView(Resource.Layout.RTXSettings);
        }
        /// <summary>
        /// Activity on resume
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (this.ActionBar != null)
            {
                // The title is given the active job from the job service as well as the screen
                // name.
                AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.ActivityRTXSettingsTitle), App.Droid.Utils.PlateauService.jobService.ActiveJob);
            }
        }
        /// <summary>
        /// Activity initialize
        /// </summary>
        protected override void Initialize()
        {
            // The caller passes an RtkRtxParam as JSON under NavToKey; it carries the saved
            // settings and the activity type used for the result intent in Ok_Click.
            this.param = JsonConvert.DeserializeObject<RtkRtxParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));
            // poco holds the settings being edited: LoadRtxPoco reads it to fill the screen, and
            // Ok_Click replaces it with a new object.
            this.poco = param.rtkRtxPoco;
            base.Initialize();
        }
        /// <summary>
        /// Clear events
        /// </summary>
        protected override void DestroyEvents()
        {
            // Each handler is detached only if its view was found, so teardown does not fail on a
            // view that was never assigned.
            if (this.linkType != null)
            {
                this.linkType.ItemSelected -= this.LinkType_ItemSelected;
            }
            if (this.stream != null)
            {
                this.stream.ItemSelected -= this.Stream_ItemSelected;
            }
            if (this.ok != null)
            {
                this.ok.Click -= this.Ok_Click;
            }
        }
        /// <summary>
        /// Clear objects
        /// </summary>
        protected override void DestroyObjects()
        {
            // Both adapters are disposed here; the progress dialog is dismissed only if InitFields
            // created it.
            BaseDisposeMethods.DisposeAdapter(this.linkTypeAdapter);
            BaseDisposeMethods.DisposeAdapter(this.streamAdapter);
            if (this.progressCancel != null)
            {
                this.progressCancel.Dismiss();
            }
        }
        /// <summary>
        /// Find views
        /// </summary>
        protected override void FindViews()
        {
            this.linkType = BaseViewMethods.FindViewById<Spinner>(this.viewList, this, Resource.Id.activityRTXSettingsLinkType);
            // The adapter is built over the same list instance that LinkTypeItems returns, which
            // is why the collection helpers later take both the list and the adapter.
            this.linkTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.AndroidSpinner, this.LinkTypeItems);
            this.linkTypeAdapter.SetDropDownViewResource(Resource.Layout.AndroidTextView);
            this.linkType.Adapter = linkTypeAdapter;

            this.streamLayout = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.activityRTXSettingsStreamLayout);
            this.stream = BaseViewMethods.FindViewById<Spinner>(this.viewList, this, Resource.Id.activityRTXSettingsStream);
            // The stream adapter also wraps the StreamItems list instance, so that list is filled
            // and cleared through the collection helpers.
            this.streamAdapter = new ArrayAdapter<string>(this, Resource.Layout.AndroidSpinner, this.StreamItems);
            this.streamAdapter.SetDropDownViewResource(Resource.Layout.AndroidTextView);
            this.stream.Adapter = streamAdapter;

            this.internalInternetLayout = BaseViewMethods.FindViewById<TableLayout>(this.viewList, this, Resource.Id.activityGlobalOptionsTableLayoutInternalInternetSettings);
            this.apn = BaseViewMethods.FindViewById<EditText>(this.viewList, this, Resource.Id.activityRTXSettingsInternalAPNText);
            this.pin = BaseViewMethods.FindViewById<EditText>(this.viewList, this, Resource.Id.activityRTXSettingsInternalPINText);
            // PIN, GPRS user and GPRS password are shown as optional; Ok_Click requires only the
            // APN.
            this.pin.Hint = this.Resources.GetString(Resource.String.AndroidEditTextOptional);
            this.gprsUser = BaseViewMethods.FindViewById<EditText>(this.viewList, this, Resource.Id.activityRTXSettingsGPRSUserText);
            this.gprsUser.Hint = this.Resources.GetString(Resource.String.AndroidEditTextOptional);
            this.gprsPassword = BaseViewMethods.FindViewById<EditText>(this.viewList, this, Resource.Id.activityRTXSettingsGPRSPasswordText);
            this.gprsPassword.Hint = this.Resources.GetString(Resource.String.AndroidEditTextOptional);

            this.ok = BaseViewMethods.FindViewById<Button>(this.viewList, this, Resource.Id.activityRTXSettingsButtonOK);
        }
        /// <summary>
        /// Initialize fields
        /// </summary>
        protected override void InitFields()
        {
            // The dialog created here is dismissed in DestroyObjects.
            this.progressCancel = new Base.Droid.CustomViews.ProgressDialogView(this, Resource.String.AndroidProgressDialogMessageAlert);
        }
        /// <summary>
        /// Initialize Configuration
        /// </summary>
        protected override void InitConfig()
        {
            // The link-type list is rebuilt from scratch each time so entries are not repeated.
            BaseCollectionMethods.CollectionViewClear(this.LinkTypeItems, this.linkTypeAdapter);
            GnssInstrumentCapability c = PlateauService.receiverService.GetGnssInstrumentCapability();
            if (c != null)
            {
                // Each link type the receiver reports is kept only if it can carry RtxData or
                // RTXDataFromKnownStream corrections. The raw name is parsed as a
                // LinkParameterType and shown through its display string, and that display string
                // is what the rest of the activity compares against.
                foreach (string linkTypeString in c.SupportedLinkTypes)
                {
                    List<string> supportedCorrectionDataSourceTypes = PlateauService.receiverService.GetSupportedCorrectionDataSourceType(linkTypeString);
                    if (!supportedCorrectionDataSourceTypes.Contains(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.RtxData.ToString()) && !supportedCorrectionDataSourceTypes.Contains(Trimble.Ssi.Interfaces.Gnss.Rtk.CorrectionDataSourceType.RTXDataFromKnownStream.ToString()))
                    {
                        continue;
                    }
                    BaseCollectionMethods.CollectionViewAdd(this.LinkTypeItems, this.linkTypeAdapter, AtomTypeParseMethods.GetLinkTypeString(this.Resources, (LinkParameterType)Enum.Parse(typeof(LinkParameterType), linkTypeString)));
                }
            }
            // When no link type qualifies, a warning is shown and setup stops here without
            // selecting anything or loading the saved settings.
            if (this.LinkTypeItems.Count == 0)
            {
                BasePopupMethods.AlertOK(this, Resource.String.AndroidPopupAlertTitleWarning);
                return;
            }

            if (this.LinkTypeItems.Count > 0)
            {
                // The first entry is selected as a default first, so the screen has a valid state
                // even if LoadRtxPoco finds nothing saved.
                this.SelectedLinkTypeItem = this.LinkTypeItems[0];
            }

            // Saved settings are applied last so that they override the default selection made
            // above.
            this.LoadRtxPoco();
        }
        /// <summary>
        /// Load RtxPoco
        /// </summary>
        private void LoadRtxPoco()
        {
            try
            {
                // Without a saved RtxPoco, the default selection from InitConfig stays as it is.
                if (this.poco != null && this.poco.RtxPoco != null)
                {
                    // The saved link type is turned back into its display string. If the spinner
                    // rejects it, the getter still returns the earlier default, and the checks
                    // below use that value.
                    this.SelectedLinkTypeItem = AtomTypeParseMethods.GetLinkTypeString(this.Resources, this.poco.LinkParameterType);
                    if (this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkInternet) || this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkUHF))
                    {
                        // The stream is set after the link type because the link-type setter
                        // refills StreamItems and picks a default stream that this line then
                        // overrides.
                        this.SelectedStreamItem = this.poco.RtxPoco.Stream;

                        if (this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkInternet))
                        {
                            // Modem fields are filled only for the Internet link, which is the
                            // only link that shows them.
                            apn.Text = this.poco.RtxPoco.Apn;
                            pin.Text = this.poco.RtxPoco.Pin;
                            gprsUser.Text = this.poco.RtxPoco.User;
                            gprsPassword.Text = this.poco.RtxPoco.Password;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure while loading is logged and the screen keeps whatever selection it
                // reached.
                this.Logger().Error(e.ToString());
            }
        }
        /// <summary>
        /// Initialize views
        /// </summary>
        protected override void InitViews()
        {
            // The handlers are attached here and detached in DestroyEvents.
            this.linkType.ItemSelected += this.LinkType_ItemSelected;
            this.stream.ItemSelected += this.Stream_ItemSelected;
            this.ok.Click += this.Ok_Click;
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Link Type Spinner Item Selected
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event Args of Link Type Spinner ItemSelected Event</param>
        private void LinkType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selection is applied only when the spinner's Tag differs from the chosen
                // position. Any exception here, including from the cast or the index, is logged
                // rather than passed on.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    // Going through the property runs the full link-type logic: the layouts are
                    // shown or hidden and the stream list is refilled.
                    this.SelectedLinkTypeItem = this.LinkTypeItems[e.Position];
                }
            }
            catch (Exception f)
            {
                this.Logger().Error(f.ToString());
            }
        }

        /// <summary>
        /// Stream Spinner Item Selected
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event Args of Stream Spinner ItemSelected Event</param>
        private void Stream_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Uses the same Tag comparison as the link-type handler before applying the chosen
                // stream.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    this.SelectedStreamItem = this.StreamItems[e.Position];
                }
            }
            catch (Exception f)
            {
                this.Logger().Error(f.ToString());
            }
        }

        /// <summary>
        /// Save config on OK button click
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event Args on Ok button Click</param>
        private void Ok_Click(object sender, EventArgs e)
        {
            try
            {
                // An empty link-type spinner means there is nothing to save, so the user is
                // alerted and the activity stays open.
                if (this.linkType.Adapter.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.AndroidPopupAlertMessageNoSelection);
                    return;
                }

                if (this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkInternet) || this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkUHF))
                {
                    // Internet and UHF both need a stream; Internet also needs a non-blank APN.
                    // Whitespace alone counts as blank.
                    if (this.stream.Adapter.Count == 0)
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.AndroidPopupAlertMessageNoSelection);
                        return;
                    }

                    if (this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkInternet) && string.IsNullOrWhiteSpace(this.apn.Text))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.AndroidPopupAlertMessageNoSelection);
                        return;
                    }
                }

                // A new object is built each time, so values from the incoming settings, such as
                // modem fields for a link that is no longer Internet, are not carried over.
                this.poco = new RtkRtxPoco();

                // The display string is mapped back to a LinkParameterType, the reverse of the
                // conversion used in InitConfig and LoadRtxPoco.
                this.poco.LinkParameterType = AtomTypeParseMethods.GetLinkParameterType(this.Resources, this.SelectedLinkTypeItem);
                this.poco.RtxPoco = new RtxPoco();
                // Reference frame, epoch and tectonic plate are always stored as None or Unknown;
                // this screen does not let the user set them.
                this.poco.RtxPoco.ReferenceFrame = ReferenceFrame.None.ToString();
                this.poco.RtxPoco.ReferenceFrameEpoch = ReferenceFrameEpoch.Unknown.ToString();
                this.poco.RtxPoco.TectonicPlate = TectonicPlate.Unknown.ToString();

                if (this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkInternet) || this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkUHF))
                {
                    // Internet and UHF links use RTXDataFromKnownStream and save the selected
                    // stream. Any other link, such as the plain RTX link, falls through to RtxData
                    // with no stream.
                    this.poco.CorrectionDataSourceType = Trimble.Ems.Definition.CorrectionDataSourceType.RTXDataFromKnownStream;
                    this.poco.RtxPoco.Stream = this.SelectedStreamItem;                  

                    if (this.SelectedLinkTypeItem == this.Resources.GetString(Resource.String.ActivityGlobalOptionsRtkRtxLinkInternet))
                    {
                        // The modem settings are saved trimmed, so " apn " is stored as "apn"; the
                        // optional fields are saved even when empty.
                        this.poco.RtxPoco.Apn = this.apn.Text.Trim();
                        this.poco.RtxPoco.Pin = this.pin.Text.Trim();
                        this.poco.RtxPoco.User = this.gprsUser.Text.Trim();
                        this.poco.RtxPoco.Password = this.gprsPassword.Text.Trim();
                    }
                }
                else
                {
                    this.poco.CorrectionDataSourceType = Trimble.Ems.Definition.CorrectionDataSourceType.RtxData;
                }

                // The result intent targets the activity type from param and carries the new
                // settings as JSON under NavBackKey.
                Android.Content.Intent intent = new Android.Content.Intent(this, param.typeActivity);
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(this.poco));
                this.SetResult(Result.Ok, intent);
                this.Close();
            }
            catch (Exception f)
            {
                // A failure while saving is logged; no result is set and the activity stays open.
                this.Logger().Error(f.ToString());
            }
        }
        #endregion
    }
}
