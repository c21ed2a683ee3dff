/*
 * Edits the RTK radio part of an RtkRtxPoco and returns it to the caller. Initialize reads the
 * RtkRtxParam from the intent and makes sure poco and poco.RtkRadio exist. FindViews binds each
 * spinner to its string list. InitFields puts the two link types in fixed order, and InitConfig
 * fills formats, channels and ports from the receiver and instrument, then preselects the saved
 * values by matching their display text. ok_Click copies the chosen side (internal or external)
 * back into poco, leaving the other side untouched, and returns poco serialized in the result
 * intent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// Rover/Base > RTK radio: internal or external radio, its broadcast format, the internal
    /// radio's channel and the external radio's port. The internal radio's own settings are on
    /// InternalRadioConfigActivity. Takes an RtkRtxParam under NavToKey and gives the edited
    /// RtkRtxPoco back under NavBackKey.
    /// </summary>
    [Activity(Label = "RtkRadioActivity", ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection,
    Icon = "@drawable/ic_action_atom")]
    public class RtkRadioActivity : RtkRadioBaseActivity
    {
        /// <summary>
        /// Position 0 is the internal radio and 1 the external one, the order InitFields adds them;
        /// InitConfig, linkType_ItemSelected and ok_Click all depend on that order.
        /// </summary>
        private Spinner linkType;
        private LinearLayout internalRadioLayout;
        private Spinner radioChannel;
        private ImageButton refresh;
        private Spinner internalBroadcastFormat;
        private Button internalRadioConfig;
        private LinearLayout externalRadioLayout;
        private Spinner externalBroadcastFormat;
        private Spinner externalPort;
        private Button ok;

        /// <summary>
        /// Each adapter is built in FindViews over the list of the same name below, and the lists
        /// are changed through BaseCollectionMethods calls that take both the list and its adapter.
        /// </summary>
        private ArrayAdapter<string> linkTypeAdapter;
        private ArrayAdapter<string> radioChannelAdapter;
        private ArrayAdapter<string> internalBroadcastFormatAdapter;
        private ArrayAdapter<string> externalBroadcastFormatAdapter;
        private ArrayAdapter<string> externalPortAdapter;

        private List<string> linkTypeItems = new List<string>();
        private List<string> radioChannelItems = new List<string>();
        private List<string> internalBroadcastFormatItems = new List<string>();
        private List<string> externalBroadcastFormatItems = new List<string>();
        private List<string> externalPortItems = new List<string>();
        /// <summary>
        /// Kept parallel to radioChannelItems: item i is GetChannelString of radioChannels[i].
        /// LoadRadioChannels rebuilds both together, and ok_Click maps the spinner position back
        /// through this list to get the channel object.
        /// </summary>
        private List<RadioChannel> radioChannels = new List<RadioChannel>();

        /// <summary>
        /// Its baseRover picks the format lists and the link parameter type, and its typeActivity
        /// is the target of the result intent.
        /// </summary>
        private RtkRtxParam param;
        /// <summary>
        /// Edited in place by ok_Click and sent back whole, so fields this screen does not touch
        /// keep their incoming values.
        /// </summary>
        private RtkRtxPoco poco;
        /// <summary>
        /// Last capability read from the receiver; null when none was returned.
        /// </summary>
        private GnssInstrumentCapability gnssCapability;

        protected override void Initialize()
        {
            // param itself is not null-checked; only its rtkRtxPoco and the RtkRadio inside it get
            // defaults.
            param = JsonConvert.DeserializeObject<RtkRtxParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            // A missing poco or RtkRadio is replaced here, so later code reads poco.RtkRadio
            // without checks.
            poco = param.rtkRtxPoco ?? new RtkRtxPoco();
            if (poco.RtkRadio == null)
            {
                poco.RtkRadio = new RTKRadioPoco();
            }
            // param and poco are set before base.Initialize runs, since FindViews, InitConfig and
            // ok_Click read them without null checks.
            base.Initialize();
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.rtk_radio);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                // The title shows the active job and is set again each time the activity resumes.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.Radio), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            // Each handler is removed only if its view was found.
            if (linkType != null)
            {
                linkType.ItemSelected -= linkType_ItemSelected;
            }
            if (refresh != null)
            {
                refresh.Click -= refresh_Click;
            }
            if (internalRadioConfig != null)
            {
                internalRadioConfig.Click -= internalRadioConfig_Click;
            }
            if (ok != null)
            {
                ok.Click -= ok_Click;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            linkType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.rtk_radio_link_type);
            internalRadioLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.internal_radio_layout);
            radioChannel = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.internal_radio_radio_frequency);
            refresh = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.internal_radio_refresh);
            internalBroadcastFormat = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.internal_radio_broadcast_format);
            internalRadioConfig = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.rtk_radio_internal_radio_config);
            externalRadioLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.external_radio_layout);
            externalBroadcastFormat = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.external_radio_broadcast_format);
            externalPort = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.external_radio_port);
            ok = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.rtk_radio_ok);

            // Adapters are created here so InitFields and InitConfig can fill the lists through
            // them.
            linkTypeAdapter = NewSpinnerAdapter(linkType, linkTypeItems);
            radioChannelAdapter = NewSpinnerAdapter(radioChannel, radioChannelItems);
            internalBroadcastFormatAdapter = NewSpinnerAdapter(internalBroadcastFormat, internalBroadcastFormatItems);
            externalBroadcastFormatAdapter = NewSpinnerAdapter(externalBroadcastFormat, externalBroadcastFormatItems);
            externalPortAdapter = NewSpinnerAdapter(externalPort, externalPortItems);

            // Acts on the spinner's parent, so the whole row holding the spinner is shown or
            // hidden according to param.baseRover.
            SetBroadcastFormatVisibility(param.baseRover, (View)internalBroadcastFormat.Parent);
            SetBroadcastFormatVisibility(param.baseRover, (View)externalBroadcastFormat.Parent);
        }

        protected override void InitFields()
        {
            // Clearing first keeps a repeated call from adding the two entries twice.
            BaseCollectionMethods.CollectionViewClear(linkTypeItems, linkTypeAdapter);
            BaseCollectionMethods.CollectionViewAdd(linkTypeItems, linkTypeAdapter, Resources.GetString(Resource.String.Atom_Rtk_Config_Internal));
            BaseCollectionMethods.CollectionViewAdd(linkTypeItems, linkTypeAdapter, Resources.GetString(Resource.String.Atom_Rtk_Config_External));
        }

        /// <summary>
        /// The lists come from the connected receiver; without one they stay empty and only the
        /// saved choices are kept.
        /// </summary>
        protected override void InitConfig()
        {
            // Any exception from the receiver or instrument services is logged and the remaining
            // setup skipped, leaving the lists and selections partly filled.
            try
            {
                gnssCapability = PlateauService.receiverService.GetGnssInstrumentCapability();
                if (gnssCapability != null)
                {
                    // The internal and external lists both receive the receiver's base and rover
                    // format lists, with param.baseRover passed alongside.
                    AddRtkRadioBroadcastFormat(param.baseRover, internalBroadcastFormatItems, internalBroadcastFormatAdapter,
                        gnssCapability.SupportedRadioBaseDataFormats.ToList(), gnssCapability.SupportedRadioRoverDataFormats.ToList(),
                        externalBroadcastFormatItems, externalBroadcastFormatAdapter,
                        gnssCapability.SupportedRadioBaseDataFormats.ToList(), gnssCapability.SupportedRadioRoverDataFormats.ToList());
                    // Channels are loaded only when a capability was read; otherwise the channel
                    // spinner stays empty.
                    LoadRadioChannels();
                }

                var instrumentProperty = PlateauService.instrumentService.InstrumentProperties;
                if (instrumentProperty != null && instrumentProperty.Model != null)
                {
                    // Without an instrument model the port list stays empty, so the saved port
                    // cannot be preselected.
                    BaseCollectionMethods.CollectionViewAddRange(externalPortItems, externalPortAdapter, GetExtRadioPort(instrumentProperty.Model, Resources));
                }

                // IsDefault true means internal, matching what ok_Click stores.
                bool isInternal = poco.RtkRadio.IsDefault;
                linkType.SetSelection(isInternal ? 0 : 1);
                // ShowLinkType is called directly so the layouts match the saved link type here,
                // whatever the spinner event does.
                ShowLinkType(isInternal);
                if (poco.RtkRadio.InternalRadio != null)
                {
                    // Matching is by text: a saved format the receiver no longer lists leaves the
                    // spinner on its default position.
                    SelectItem(internalBroadcastFormat, internalBroadcastFormatItems, poco.RtkRadio.InternalRadio.BroadcastFormat);
                    if (poco.RtkRadio.InternalRadio.RadioChannel != null)
                    {
                        // The saved channel is found through its display text, e.g. id 3 with
                        // frequency 450.5 gives "3 (450.5)", the same text LoadRadioChannels put
                        // in the list.
                        SelectItem(radioChannel, radioChannelItems, GetChannelString(poco.RtkRadio.InternalRadio.RadioChannel));
                    }
                }
                if (poco.RtkRadio.ExternalRadio != null)
                {
                    SelectItem(externalBroadcastFormat, externalBroadcastFormatItems, poco.RtkRadio.ExternalRadio.BroadcastFormat);
                    // GetPortString must yield the same text GetExtRadioPort added, or nothing is
                    // selected.
                    SelectItem(externalPort, externalPortItems, GetPortString(Resources, poco.RtkRadio.ExternalRadio.port));
                }
            }
            catch (Exception ex)
            {
                // Only logged; the screen stays open with whatever was set before the failure.
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            linkType.ItemSelected += linkType_ItemSelected;
            refresh.Click += refresh_Click;
            internalRadioConfig.Click += internalRadioConfig_Click;
            ok.Click += ok_Click;
        }

        private ArrayAdapter<string> NewSpinnerAdapter(Spinner spinner, List<string> items)
        {
            var adapter = new ArrayAdapter<string>(this, Resource.Layout.support_simple_spinner_item, items);
            adapter.SetDropDownViewResource(Resource.Layout.support_simple_spinner_dropdown_item);
            spinner.Adapter = adapter;
            return adapter;
        }

        private void SelectItem(Spinner spinner, List<string> items, string item)
        {
            // IndexOf uses exact string equality and takes the first match; -1 leaves the current
            // selection unchanged.
            int index = items.IndexOf(item);
            if (index >= 0)
            {
                spinner.SetSelection(index);
            }
        }

        private string GetChannelString(RadioChannel channel)
        {
            // Used both to fill the channel list and to find the saved channel in it, so the two
            // must agree.
            return string.Format("{0} ({1})", channel.RadioChannelId, channel.Frequency);
        }

        private void LoadRadioChannels()
        {
            // A null channel list becomes empty, which clears the spinner.
            radioChannels = gnssCapability.SupportedRadioChannels ?? new List<RadioChannel>();
            // Clearing and refilling together keeps radioChannelItems aligned with radioChannels
            // index by index.
            BaseCollectionMethods.CollectionViewClear(radioChannelItems, radioChannelAdapter);
            BaseCollectionMethods.CollectionViewAddRange(radioChannelItems, radioChannelAdapter, radioChannels.Select(GetChannelString).ToList());
        }

        private void ShowLinkType(bool isInternal)
        {
            internalRadioLayout.Visibility = BaseViewMethods.GetVisblility(isInternal);
            // The config button appears only for the internal radio.
            internalRadioConfig.Visibility = BaseViewMethods.GetVisblility(isInternal);
            externalRadioLayout.Visibility = BaseViewMethods.GetVisblility(!isInternal);
        }

        private void linkType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            ShowLinkType(e.Position == 0);
        }

        /// <summary>
        /// Reads the channels again from the receiver.
        /// </summary>
        private void refresh_Click(object sender, EventArgs e)
        {
            try
            {
                // Only channels are reread; formats and ports stay as they are. If no capability
                // comes back, the old channel list remains.
                gnssCapability = PlateauService.receiverService.GetGnssInstrumentCapability();
                if (gnssCapability != null)
                {
                    LoadRadioChannels();
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void internalRadioConfig_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(InternalRadioConfigActivity));
            // ClearTop with SingleTop brings an existing InternalRadioConfigActivity in the task
            // forward and drops the activities above it instead of stacking a new one.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            // Only baseRover is passed, and the activity is not started for a result, so nothing
            // from it flows back here.
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param.baseRover));
            StartActivity(intent);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            try
            {
                // Position 0 is internal, as added in InitFields.
                bool isInternal = linkType.SelectedItemPosition == 0;
                // The source type is always set to RTK radio, whatever it was on arrival.
                poco.CorrectionDataSourceType = CorrectionDataSourceType.RtkRadio;
                // A base sends over its radio (UseXxx links); a rover receives (Internal/External_Radio).
                if (param.baseRover == BaseRover.Base)
                {
                    poco.LinkParameterType = isInternal ? LinkParameterType.UseInternalRadio : LinkParameterType.UseExternalRadio;
                }
                else
                {
                    poco.LinkParameterType = isInternal ? LinkParameterType.Internal_Radio : LinkParameterType.External_Radio;
                }
                poco.RtkRadio.IsDefault = isInternal;
                if (isInternal)
                {
                    if (poco.RtkRadio.InternalRadio == null)
                    {
                        poco.RtkRadio.InternalRadio = new InternalRadioPoco();
                    }
                    // SelectedItemPosition is -1 when nothing is selected, for example with an
                    // empty list when no receiver answered; the bounds check then keeps the saved
                    // value.
                    if (internalBroadcastFormat.SelectedItemPosition >= 0 && internalBroadcastFormat.SelectedItemPosition < internalBroadcastFormatItems.Count)
                    {
                        poco.RtkRadio.InternalRadio.BroadcastFormat = internalBroadcastFormatItems[internalBroadcastFormat.SelectedItemPosition];
                    }
                    // Indexes radioChannels, not radioChannelItems; both have the same length
                    // after LoadRadioChannels.
                    if (radioChannel.SelectedItemPosition >= 0 && radioChannel.SelectedItemPosition < radioChannels.Count)
                    {
                        poco.RtkRadio.InternalRadio.RadioChannel = radioChannels[radioChannel.SelectedItemPosition];
                    }
                }
                else
                {
                    if (poco.RtkRadio.ExternalRadio == null)
                    {
                        // Only a new external radio gets these serial settings (9600 baud, eight
                        // bits, no parity, StopBits.None); an existing one keeps its own.
                        poco.RtkRadio.ExternalRadio = new ExternalRadioPoco()
                        {
                            rate = BaudRate.BR_9600,
                            bits = CharSize.Eight,
                            parity = Parity.None,
                            stopbits = StopBits.None
                        };
                    }
                    if (externalBroadcastFormat.SelectedItemPosition >= 0 && externalBroadcastFormat.SelectedItemPosition < externalBroadcastFormatItems.Count)
                    {
                        poco.RtkRadio.ExternalRadio.BroadcastFormat = externalBroadcastFormatItems[externalBroadcastFormat.SelectedItemPosition];
                    }
                    if (externalPort.SelectedItemPosition >= 0 && externalPort.SelectedItemPosition < externalPortItems.Count)
                    {
                        // The port's display text is turned back into a port value by
                        // TranslateExtRadioPort.
                        poco.RtkRadio.ExternalRadio.port = TranslateExtRadioPort(Resources, externalPortItems[externalPort.SelectedItemPosition]);
                    }
                }

                // The result intent targets param.typeActivity and carries poco under NavBackKey;
                // SetResult then Finish hands it to the caller.
                Intent intent = new Intent(this, param.typeActivity);
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(poco));
                SetResult(Result.Ok, intent);
                Finish();
            }
            catch (Exception ex)
            {
                // On failure no result is set and the activity stays open.
                this.Logger().Error(ex.ToString());
            }
        }
    }
}
