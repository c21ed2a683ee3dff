/*
 * Shows and edits the settings of a receiver's internal radio: air protocol, speed, sensitivity,
 * scrambler, error correction and power. Each setting has a spinner, and the spinner's parent row
 * is hidden when the protocol does not support that setting. FindViews binds each spinner to an
 * adapter over its item list, InitFields fills the protocol list and the fixed Off/On lists, and
 * InitConfig reads the current parameters asynchronously. Selecting a protocol, from code or by
 * the user, reloads that protocol's speed, power and sensitivity choices and resets the dependent
 * selections, so values read from the radio must be applied after the protocol. Private Set*
 * methods copy radio values into the Selected* properties, and Get* methods copy the selections
 * back into the radio object that OK sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using App.Droid.Methods;
using App.Droid.Utils;
using Android.Views;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    /// <summary>
    /// Radio
    /// </summary>
    [Activity(Label = "InternalRadioConfigActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class InternalRadioConfigActivity : InternalRadioConfigBaseActivity
    {
        /// <summary>
        /// Spinners looked up in FindViews. Their handlers are attached in InitViews and detached
        /// in DestroyEvents.
        /// </summary>
        Spinner protocolIndex;
        Spinner speed;
        Spinner sensitivity;
        Spinner scrambler;
        Spinner errorCorrection;
        Spinner power;
        Button ok;

        /// <summary>
        /// Each adapter wraps the item list of the same name. Lists change only through the
        /// BaseCollectionMethods helpers, which take both the list and the adapter.
        /// </summary>
        ArrayAdapter<String> protocolIndexAdapter;
        ArrayAdapter<int> speedAdapter;
        ArrayAdapter<String> sensitivityAdapter;
        ArrayAdapter<String> scramblerAdapter;
        ArrayAdapter<String> errorCorrectionAdapter;
        ArrayAdapter<String> powerAdapter;

        /// <summary>
        /// progressLoading covers the initial parameter read and progressSetting covers the write
        /// started by OK. Both are created in InitFields, so InitConfig and ok_Click depend on
        /// InitFields having run first.
        /// </summary>
        Base.Droid.CustomViews.ProgressDialogView progressLoading;
        Base.Droid.CustomViews.ProgressDialogView progressSetting;
        /// <summary>
        /// Item lists hold the display text shown in each spinner. Speed holds raw integers. The
        /// other lists hold localized or protocol display names that the lookup methods below
        /// translate.
        /// </summary>
        List<string> protocolIndexItems = new List<string>();
        List<int> speedItems = new List<int>();
        List<string> sensitivityItems = new List<string>();
        List<string> scramblerItems = new List<string>();
        List<string> errorCorrectionItems = new List<string>();
        List<string> powerItems = new List<string>();

        /// <summary>
        /// Created when the options menu is built and disposed in DestroyObjects.
        /// </summary>
        InstrumentPanelBase instrumentPanel;
        BaseRover BaseRover;

        /// <summary>
        /// Backing fields for the Selected* properties. A field changes only when the spinner
        /// selection is applied, so it mirrors what the spinner shows.
        /// </summary>
        private string selectedProtocolIndexItem;
        private int selectedSpeedItem;
        private string selectedSensitivityItem;
        private string selectedScramblerItem;
        private string selectedErrorCorrectionItem;
        private string selectedPowerItem;

        /// <summary>
        /// Reads the serialized BaseRover from the launching Intent's extra under
        /// ConstValue.NavToKey. The value is set before the base class's initialization runs.
        /// </summary>
        protected override void Initialize()
        {
            BaseRover = JsonConvert.DeserializeObject<BaseRover>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.InternalRadioConfig);
        }
        /// <summary>
        /// The title is set again on each resume, so it reflects the job that is active at that
        /// moment. A missing action bar skips the title.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.Radio), PlateauService.jobService.ActiveJob);
            }
        }

        /// <summary>
        /// Detaches the handlers attached in InitViews. Each spinner is null-checked because
        /// teardown can run when FindViews did not complete.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (protocolIndex != null)
            {
                protocolIndex.ItemSelected -= protocolIndex_ItemSelected;
            }
            if (speed != null)
            {
                speed.ItemSelected -= speed_ItemSelected;
            }
            if (sensitivity != null)
            {
                sensitivity.ItemSelected -= sensitivity_ItemSelected;
            }
            if (errorCorrection != null)
            {
                errorCorrection.ItemSelected -= errorCorrection_ItemSelected;
            }
            if (power != null)
            {
                power.ItemSelected -= power_ItemSelected;
            }

            if (ok != null)
            {
                ok.Click -= ok_Click;
            }
        }
        // The instrument panel is built in the action bar's menu, as Android makes the menu.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The panel gets the instrument type, the current locale's decimal separator and
            // Finish as a callback. The separator comes from casting the locale's NumberFormat to
            // DecimalFormat.
            instrumentPanel = AtomActionBarMethods.GetInstrumentPanel(PlateauService.utilService.GetInstrumentType(), MenuInflater, menu, this, Finish, ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Dismisses both progress dialogs and disposes the instrument panel. Each one is
        /// null-checked because it may never have been created.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progressSetting != null)
            {
                progressSetting.Dismiss();
            }
            if (progressLoading != null)
            {
                progressLoading.Dismiss();
            }

            if (instrumentPanel != null)
            {
                instrumentPanel.Dispose();
            }
        }

        /// <summary>
        /// Must run before InitFields and InitConfig, because those fill the adapters created here
        /// and touch the spinners' parent rows.
        /// </summary>
        protected override void FindViews()
        {
            protocolIndex = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.protocolIndex);
            // The spinner shows MultiLineSpinnerItem when closed and MultiLineSpinnerDropDownItem
            // in the open list. The same setup repeats for every spinner below.
            protocolIndexAdapter = new ArrayAdapter<string>(this, Resource.Layout.MultiLineSpinnerItem, ProtocolIndexItems);
            protocolIndexAdapter.SetDropDownViewResource(Resource.Layout.MultiLineSpinnerDropDownItem);
            protocolIndex.Adapter = protocolIndexAdapter;

            speed = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.speed);
            speedAdapter = new ArrayAdapter<int>(this, Resource.Layout.MultiLineSpinnerItem, SpeedItems);
            speedAdapter.SetDropDownViewResource(Resource.Layout.MultiLineSpinnerDropDownItem);
            speed.Adapter = speedAdapter;

            sensitivity = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.sensitivity);
            sensitivityAdapter = new ArrayAdapter<String>(this, Resource.Layout.MultiLineSpinnerItem, SensitivityItems);
            sensitivityAdapter.SetDropDownViewResource(Resource.Layout.MultiLineSpinnerDropDownItem);
            sensitivity.Adapter = sensitivityAdapter;

            scrambler = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.scrambler);
            scramblerAdapter = new ArrayAdapter<String>(this, Resource.Layout.MultiLineSpinnerItem, ScramblerItems);
            scramblerAdapter.SetDropDownViewResource(Resource.Layout.MultiLineSpinnerDropDownItem);
            scrambler.Adapter = scramblerAdapter;

            errorCorrection = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.errorCorrection);
            errorCorrectionAdapter = new ArrayAdapter<String>(this, Resource.Layout.MultiLineSpinnerItem, ErrorCorrectionItems);
            errorCorrectionAdapter.SetDropDownViewResource(Resource.Layout.MultiLineSpinnerDropDownItem);
            errorCorrection.Adapter = errorCorrectionAdapter;

            power = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.power);
            powerAdapter = new ArrayAdapter<String>(this, Resource.Layout.MultiLineSpinnerItem, PowerItems);
            powerAdapter.SetDropDownViewResource(Resource.Layout.MultiLineSpinnerDropDownItem);
            power.Adapter = powerAdapter;

            ok = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.ok);
        }

        /// <summary>
        /// The progress dialogs are created with the same flags and differ only in their message.
        /// </summary>
        protected override void InitFields()
        {
            progressLoading = new Base.Droid.CustomViews.ProgressDialogView(this, Resource.String.ProgressLoading, true, false, null);
            progressSetting = new Base.Droid.CustomViews.ProgressDialogView(this, Resource.String.ProgressSetting, true, false, null);


            // The protocol list is cleared and then refilled from the modes the receiver reports.
            // Each mode string is mapped to its display name through GetProtocol, so a mode with
            // no match shows as TransparentEOT.
            BaseCollectionMethods.CollectionViewClear(ProtocolIndexItems, protocolIndexAdapter);
            BaseCollectionMethods.CollectionViewAddRange(ProtocolIndexItems, protocolIndexAdapter, PlateauService.receiverService.ListSupportedRadioModes().Select(x => GetProtocol(x)).ToList());

            // Off is added before On, so index 0 means off. The protocol setter relies on this
            // when it resets the scrambler and error-correction selections to their first entry.
            BaseCollectionMethods.CollectionViewClear(ScramblerItems, scramblerAdapter);
            BaseCollectionMethods.CollectionViewAdd(ScramblerItems, scramblerAdapter, Resources.GetString(Resource.String.Off));
            BaseCollectionMethods.CollectionViewAdd(ScramblerItems, scramblerAdapter, Resources.GetString(Resource.String.On));


            BaseCollectionMethods.CollectionViewClear(ErrorCorrectionItems, errorCorrectionAdapter);
            BaseCollectionMethods.CollectionViewAdd(ErrorCorrectionItems, errorCorrectionAdapter, Resources.GetString(Resource.String.Off));
            BaseCollectionMethods.CollectionViewAdd(ErrorCorrectionItems, errorCorrectionAdapter, Resources.GetString(Resource.String.On));

        }


        /// <summary>
        /// Starts the asynchronous read of the radio's current parameters and shows progressLoading
        /// while it runs. Only exceptions thrown while starting the read reach the catch block
        /// here.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                // The continuation is scheduled on the synchronization context captured here. It
                // is queued on the UI thread and runs after this method returns, so Show below
                // always comes before the Dismiss inside it.
                PlateauService.receiverService.GetInternalRadioParamters().ContinueWith(x =>
                {
                    progressLoading.Dismiss();
                    // A faulted or cancelled read takes the else branch and shows the get-config
                    // failure alert.
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                    {
                        // A null result, or one with an empty or whitespace protocol, counts as a
                        // failed read.
                        if (x.Result != null && !string.IsNullOrWhiteSpace(x.Result.Protocol))
                        {
                            // SetProtocol must come first. Setting the protocol reloads the speed,
                            // power and sensitivity lists and resets every dependent selection to
                            // its first entry. The radio's own values applied after it then
                            // override those defaults.
                            SetProtocol(x.Result);
                            if (x.Result.HasSpeed)
                            {
                                // The row visibility chosen by the protocol setter is overridden
                                // here by the flags in the read result.
                                SelectedSpeedItem = x.Result.Speed;
                                ((View)speed.Parent).Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                ((View)speed.Parent).Visibility = ViewStates.Gone;
                            }

                            if (x.Result.HasSensitivity)
                            {
                                SetSensitivity(x.Result);
                                ((View)sensitivity.Parent).Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                ((View)sensitivity.Parent).Visibility = ViewStates.Gone;
                            }
                            if (x.Result.HasScrambler)
                            {
                                SetScrambler(x.Result);
                                ((View)scrambler.Parent).Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                ((View)scrambler.Parent).Visibility = ViewStates.Gone;
                            }
                            if (x.Result.HasFec)
                            {
                                SetErrorCorrection(x.Result);
                                ((View)errorCorrection.Parent).Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                ((View)errorCorrection.Parent).Visibility = ViewStates.Gone;
                            }
                            // Power is shown only when the radio reports exactly 0.5 or 2.0. Any
                            // other value, such as 1.0, hides the row even if HasPower is true.
                            // Equals compares the doubles exactly.
                            if (x.Result.HasPower && (x.Result.Power.Equals(0.5) || x.Result.Power.Equals(2.0)))
                            {
                                SetPower(x.Result);
                                ((View)power.Parent).Visibility = ViewStates.Visible;
                            }
                            else
                            {
                                ((View)power.Parent).Visibility = ViewStates.Gone;
                            }
                        }
                        else
                        {
                            // The read completed but returned no usable protocol.
                            BasePopupMethods.AlertOK(this, Resource.String.AlertRadioGetConfigFail);
                        }
                    }
                    else
                    {
                        // The read task faulted or was cancelled.
                        BasePopupMethods.AlertOK(this, Resource.String.AlertRadioGetConfigFail);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());

                progressLoading.Show();
            }
            catch (Exception ex)
            {
                // The dialog is dismissed only if it is showing. The exception may have been
                // thrown before Show was reached.
                if (progressLoading.IsShowing)
                {
                    progressLoading.Dismiss();
                }
                Log.Logger<InternalRadioConfigActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Handlers are attached after the spinners exist and the lists are filled. Selections made
        /// in code before this point do not reach the handlers.
        /// </summary>
        protected override void InitViews()
        {
            protocolIndex.ItemSelected += protocolIndex_ItemSelected;
            speed.ItemSelected += speed_ItemSelected;
            sensitivity.ItemSelected += sensitivity_ItemSelected;
            scrambler.ItemSelected += scrambler_ItemSelected;
            errorCorrection.ItemSelected += errorCorrection_ItemSelected;
            power.ItemSelected += power_ItemSelected;
            ok.Click += ok_Click;

        }

        /// <summary>
        /// Records the user's protocol choice through SelectedProtocolIndexItem. Its setter reloads
        /// the dependent lists for the new protocol. Exceptions, for example from an out-of-range
        /// position, are logged and ignored.
        /// </summary>
        private void protocolIndex_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The spinner tag seems to hold the position set in code, so this handler records
                // only changes that differ from that position. The null test runs before the Tag
                // cast.
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    SelectedProtocolIndexItem = ProtocolIndexItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<InternalRadioConfigActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Records a speed choice. It follows the same Tag comparison as the protocol handler, and
        /// any exception is logged.
        /// </summary>
        private void speed_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedSpeedItem = SpeedItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<InternalRadioConfigActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Stores the chosen localized sensitivity text. GetSensitivity turns that text into a
        /// receiver value when OK is pressed.
        /// </summary>
        private void sensitivity_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedSensitivityItem = SensitivityItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<InternalRadioConfigActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Stores the chosen Off or On text. GetScrambler reads it back as a boolean.
        /// </summary>
        private void scrambler_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedScramblerItem = ScramblerItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<InternalRadioConfigActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Stores the chosen Off or On text for error correction. GetErrorCorrection reads it back
        /// as a boolean.
        /// </summary>
        private void errorCorrection_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedErrorCorrectionItem = ErrorCorrectionItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<InternalRadioConfigActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Stores the chosen power label. GetPower translates it into watts.
        /// </summary>
        private void power_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedPowerItem = PowerItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<InternalRadioConfigActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a radio object for the selected protocol, copies the current selections into it,
        /// checks that every setting the protocol supports has choices, and then sends it. The
        /// result is reported as a toast or an alert.
        /// </summary>
        private void ok_Click(object sender, EventArgs e)
        {
            try
            {
                var protocolStr = GetProtocolStr();
                // The service returns a radio object describing what this protocol supports. The
                // Has* flags on that object, not the row visibility, drive the copying and the
                // checks below.
                var gnssRadio = PlateauService.receiverService.GetInternalRadioSupportedItems(protocolStr);

                // Speed is copied without checking HasSpeed, unlike the other settings, whose Get*
                // methods return early when the flag is off.
                gnssRadio.Speed = SelectedSpeedItem;
                GetSensitivity(gnssRadio);
                GetScrambler(gnssRadio);
                GetErrorCorrection(gnssRadio);
                GetPower(gnssRadio);

                // An empty protocol list or an empty speed list always blocks the write. For
                // example, a protocol that reports no speeds leaves speedAdapter.Count at 0 and
                // shows the format alert.
                if (protocolIndexAdapter.Count == 0 || speedAdapter.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.AlertRadioParamtersFormatIncorrect);
                    return;
                }
                // Optional settings block the write only when the protocol supports them and their
                // list is empty.
                if (gnssRadio.HasSensitivity && sensitivityAdapter.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.AlertRadioParamtersFormatIncorrect);
                    return;
                }
                if (gnssRadio.HasScrambler && scramblerAdapter.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.AlertRadioParamtersFormatIncorrect);
                    return;
                }
                if (gnssRadio.HasFec && errorCorrectionAdapter.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.AlertRadioParamtersFormatIncorrect);
                    return;
                }
                if (gnssRadio.HasPower && powerAdapter.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.AlertRadioParamtersFormatIncorrect);
                    return;
                }

                // The continuation runs on the UI thread, where it dismisses the dialog and shows
                // the outcome. A completed call whose return code is not a success is reported the
                // same way as a faulted task.
                PlateauService.receiverService.SetInternalRadioParameters(gnssRadio).ContinueWith(x =>
                {
                    progressSetting.Dismiss();
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                    {
                        // The receiver's return code decides success. A task that runs to
                        // completion can still carry a failure code.
                        if (Trimble.Ems.Definition.ReturnCodeExt.IsSuccess(x.Result))
                        {
                            BasePopupMethods.ToastShow(this, Resource.String.Success, ToastLength.Short);
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(this, Resource.String.AlertRadioSetConfigFail);
                        }
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.AlertRadioSetConfigFail);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());


                // Shown after the continuation is registered. Because the continuation is queued
                // on the UI context, the dismissal cannot run before this call.
                progressSetting.Show();
            }
            catch (Exception ex)
            {
                // Covers exceptions thrown before or while starting the write, including from the
                // Get* copies above.
                if (progressSetting.IsShowing)
                {
                    progressSetting.Dismiss();
                }
                Log.Logger<InternalRadioConfigActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Translates the selected display name into the receiver's protocol string. It is the
        /// inverse of GetProtocol over seven pairs; for example, TRIMMARK3 becomes TrimMark3. A
        /// null or unknown selection falls back to the Transparent string.
        /// </summary>
        private string GetProtocolStr()
        {
            if (SelectedProtocolIndexItem == XDLRadioAirProtocal.TransparentEOT)
            {
                return XDLRadioAirProtocalStr.Transparent;
            }
            if (SelectedProtocolIndexItem == XDLRadioAirProtocal.TrimTalk_450s)
            {
                return XDLRadioAirProtocalStr.TrimTalk450S;
            }
            if (SelectedProtocolIndexItem == XDLRadioAirProtocal.Satel)
            {
                return XDLRadioAirProtocalStr.Satel;
            }
            if (SelectedProtocolIndexItem == XDLRadioAirProtocal.TRIMMARK2)
            {
                return XDLRadioAirProtocalStr.TrimMark2;
            }
            if (SelectedProtocolIndexItem == XDLRadioAirProtocal.TT450S_HW)
            {
                return XDLRadioAirProtocalStr.TT450S_HW;
            }
            if (SelectedProtocolIndexItem == XDLRadioAirProtocal.TRIMMARK3)
            {
                return XDLRadioAirProtocalStr.TrimMark3;
            }
            if (SelectedProtocolIndexItem == XDLRadioAirProtocal.Transparent_FST)
            {
                return XDLRadioAirProtocalStr.TransparentFST;
            }
            return XDLRadioAirProtocalStr.Transparent;
        }

        /// <summary>
        /// Translates a receiver protocol string into the name shown in the spinner. It is used
        /// both to fill the list and in SetProtocol.
        /// </summary>
        private string GetProtocol(string protocolStr)
        {
            if (protocolStr == XDLRadioAirProtocalStr.Transparent)
            {
                return XDLRadioAirProtocal.TransparentEOT;
            }
            if (protocolStr == XDLRadioAirProtocalStr.TrimTalk450S)
            {
                return XDLRadioAirProtocal.TrimTalk_450s;
            }
            if (protocolStr == XDLRadioAirProtocalStr.Satel)
            {
                return XDLRadioAirProtocal.Satel;
            }
            if (protocolStr == XDLRadioAirProtocalStr.TrimMark2)
            {
                return XDLRadioAirProtocal.TRIMMARK2;
            }
            if (protocolStr == XDLRadioAirProtocalStr.TT450S_HW)
            {
                return XDLRadioAirProtocal.TT450S_HW;
            }
            if (protocolStr == XDLRadioAirProtocalStr.TrimMark3)
            {
                return XDLRadioAirProtocal.TRIMMARK3;
            }
            if (protocolStr == XDLRadioAirProtocalStr.TransparentFST)
            {
                return XDLRadioAirProtocal.Transparent_FST;
            }
            // An unknown receiver string shows as TransparentEOT, the same name Transparent maps
            // to. Two such modes would produce duplicate list entries.
            return XDLRadioAirProtocal.TransparentEOT;
        }

        /// <summary>
        /// Selects the spinner entry for the radio's reported protocol. The setter this triggers
        /// reloads the dependent lists.
        /// </summary>
        private void SetProtocol(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            // GetProtocol maps unknown strings to TransparentEOT. An unknown protocol therefore
            // passes this test whenever TransparentEOT is listed, and it lands on the final
            // TransparentEOT assignment.
            if (ProtocolIndexItems.Contains(GetProtocol(gnssRadio.Protocol)))
            {
                if (gnssRadio.Protocol == XDLRadioAirProtocalStr.Transparent)
                {
                    SelectedProtocolIndexItem = XDLRadioAirProtocal.TransparentEOT;
                    return;
                }
                if (gnssRadio.Protocol == XDLRadioAirProtocalStr.TrimTalk450S)
                {
                    SelectedProtocolIndexItem = XDLRadioAirProtocal.TrimTalk_450s;
                    return;
                }
                if (gnssRadio.Protocol == XDLRadioAirProtocalStr.Satel)
                {
                    SelectedProtocolIndexItem = XDLRadioAirProtocal.Satel;
                    return;
                }
                if (gnssRadio.Protocol == XDLRadioAirProtocalStr.TrimMark2)
                {
                    SelectedProtocolIndexItem = XDLRadioAirProtocal.TRIMMARK2;
                    return;
                }
                if (gnssRadio.Protocol == XDLRadioAirProtocalStr.TT450S_HW)
                {
                    SelectedProtocolIndexItem = XDLRadioAirProtocal.TT450S_HW;
                    return;
                }
                if (gnssRadio.Protocol == XDLRadioAirProtocalStr.TrimMark3)
                {
                    SelectedProtocolIndexItem = XDLRadioAirProtocal.TRIMMARK3;
                    return;
                }
                if (gnssRadio.Protocol == XDLRadioAirProtocalStr.TransparentFST)
                {
                    SelectedProtocolIndexItem = XDLRadioAirProtocal.Transparent_FST;
                    return;
                }
                SelectedProtocolIndexItem = XDLRadioAirProtocal.TransparentEOT;
                return;
            }

            // The mapped name is not among the supported modes. The first listed protocol is
            // chosen instead, and an empty list leaves the selection unchanged.
            if (ProtocolIndexItems.Count > 0)
            {
                SelectedProtocolIndexItem = ProtocolIndexItems[0];
            }
        }

        /// <summary>
        /// Copies the chosen sensitivity into the radio by comparing it with the localized labels.
        /// When the protocol has no sensitivity, the radio keeps whatever value the service put
        /// there.
        /// </summary>
        private void GetSensitivity(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            if (!gnssRadio.HasSensitivity)
            {
                return;
            }
            // The comparison uses text from the current resources. A label built under another
            // locale would not match and would fall through to Low.
            if (SelectedSensitivityItem == Resources.GetString(Resource.String.sensitivity_low))
            {
                gnssRadio.Sensitivity = XDLRadioSensitivity.Low;
                return;
            }
            if (SelectedSensitivityItem == Resources.GetString(Resource.String.sensitivity_medium))
            {
                gnssRadio.Sensitivity = XDLRadioSensitivity.Medium;
                return;
            }
            if (SelectedSensitivityItem == Resources.GetString(Resource.String.sensitivity_high))
            {
                gnssRadio.Sensitivity = XDLRadioSensitivity.High;
                return;
            }
            if (SelectedSensitivityItem == Resources.GetString(Resource.String.Off))
            {
                gnssRadio.Sensitivity = XDLRadioSensitivity.Off;
                return;
            }
            // No match, including a null selection, sends Low.
            gnssRadio.Sensitivity = XDLRadioSensitivity.Low;
        }

        /// <summary>
        /// The reverse of GetSensitivity. It selects the localized label for the radio's value, and
        /// an unknown value selects the Low label.
        /// </summary>
        private void SetSensitivity(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            if (gnssRadio.Sensitivity == XDLRadioSensitivity.Low)
            {
                SelectedSensitivityItem = Resources.GetString(Resource.String.sensitivity_low);
                return;
            }
            if (gnssRadio.Sensitivity == XDLRadioSensitivity.Medium)
            {
                SelectedSensitivityItem = Resources.GetString(Resource.String.sensitivity_medium);
                return;
            }
            if (gnssRadio.Sensitivity == XDLRadioSensitivity.High)
            {
                SelectedSensitivityItem = Resources.GetString(Resource.String.sensitivity_high);
                return;
            }
            if (gnssRadio.Sensitivity == XDLRadioSensitivity.Off)
            {
                SelectedSensitivityItem = Resources.GetString(Resource.String.Off);
                return;
            }
            SelectedSensitivityItem = Resources.GetString(Resource.String.sensitivity_low);

        }

        /// <summary>
        /// Produces the label list for the sensitivity spinner using the same mapping as
        /// SetSensitivity. Each receiver value becomes a localized label, and unknown values become
        /// the Low label.
        /// </summary>
        private string GetSensitivityStr(string sensitivityStr)
        {
            if (sensitivityStr == XDLRadioSensitivity.Low)
            {
                return Resources.GetString(Resource.String.sensitivity_low);
            }
            if (sensitivityStr == XDLRadioSensitivity.Medium)
            {
                return Resources.GetString(Resource.String.sensitivity_medium);
            }
            if (sensitivityStr == XDLRadioSensitivity.High)
            {
                return Resources.GetString(Resource.String.sensitivity_high);
            }
            if (sensitivityStr == XDLRadioSensitivity.Off)
            {
                return Resources.GetString(Resource.String.Off);
            }

            return Resources.GetString(Resource.String.sensitivity_low);
        }

        /// <summary>
        /// Scrambler is true only when the selection equals the localized On text. A null or Off
        /// selection sends false.
        /// </summary>
        private void GetScrambler(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            if (!gnssRadio.HasScrambler)
            {
                return;
            }
            gnssRadio.Scrambler = SelectedScramblerItem == Resources.GetString(Resource.String.On) ? true : false;
        }

        /// <summary>
        /// Selects On or Off from the radio's flag. Both labels are present from InitFields, so the
        /// selection can always be applied.
        /// </summary>
        private void SetScrambler(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            if (gnssRadio.Scrambler)
            {
                SelectedScramblerItem = Resources.GetString(Resource.String.On);
                return;
            }
            SelectedScramblerItem = Resources.GetString(Resource.String.Off);

        }

        /// <summary>
        /// Same pattern as GetScrambler, applied to the Fec flag.
        /// </summary>
        private void GetErrorCorrection(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            if (!gnssRadio.HasFec)
            {
                return;
            }
            gnssRadio.Fec = SelectedErrorCorrectionItem == Resources.GetString(Resource.String.On) ? true : false;
        }

        /// <summary>
        /// Selects On or Off from the radio's Fec flag.
        /// </summary>
        private void SetErrorCorrection(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            if (gnssRadio.Fec)
            {
                SelectedErrorCorrectionItem = Resources.GetString(Resource.String.On);
                return;
            }
            SelectedErrorCorrectionItem = Resources.GetString(Resource.String.Off);
        }

        /// <summary>
        /// Converts the chosen label to watts: the 500 mW label gives 0.5 and the 2 W label gives
        /// 2.
        /// </summary>
        private void GetPower(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            if (!gnssRadio.HasPower)
            {
                return;
            }
            if (SelectedPowerItem == XDLRadioPower.power_500mW)
            {
                gnssRadio.Power = 0.5;
                return;
            }
            if (SelectedPowerItem == XDLRadioPower.power_2W)
            {
                gnssRadio.Power = 2;
                return;
            }
            // A null or unmatched selection sends 0.5.
            gnssRadio.Power = 0.5;
        }

        /// <summary>
        /// Selects the label for the radio's power. Only an exact 0.5 selects 500 mW; every other
        /// value selects 2 W.
        /// </summary>
        private void SetPower(Trimble.Ems.Definition.GNSSRadio gnssRadio)
        {
            if (gnssRadio.Power.Equals(0.5))
            {
                SelectedPowerItem = XDLRadioPower.power_500mW;
                return;
            }

            if (gnssRadio.Power.Equals(2))
            {
                SelectedPowerItem = XDLRadioPower.power_2W;
                return;
            }
            // For example, a power of 1.0 selects the 2 W label. InitConfig calls this method only
            // for 0.5 or 2.0.
            SelectedPowerItem = XDLRadioPower.power_2W;

        }

        /// <summary>
        /// Builds the power spinner labels from the service's power list. It uses the same
        /// exact-match rule as SetPower, so 0.5 gives the 500 mW label and any other value gives 2
        /// W.
        /// </summary>
        private string GetPowerStr(double power)
        {
            if (power.Equals(0.5))
            {
                return XDLRadioPower.power_500mW;
            }
            if (power.Equals(2))
            {
                return XDLRadioPower.power_2W;
            }
            return XDLRadioPower.power_2W;
        }

        /// <summary>
        /// Exposes the list behind protocolIndexAdapter. The adapter was built over the list object
        /// present during FindViews.
        /// </summary>
        public List<string> ProtocolIndexItems { get => protocolIndexItems; set => protocolIndexItems = value; }
        /// <summary>
        /// Setting this property moves the spinner and, when that succeeds, reconfigures every
        /// dependent setting for the new protocol.
        /// </summary>
        public string SelectedProtocolIndexItem
        {
            get { return selectedProtocolIndexItem; }
            set
            {
                // Nothing below runs unless the spinner selection is applied. A rejected value
                // leaves both the field and the dependent lists as they were.
                if (BaseViewMethods.SetSpinnerSelection(protocolIndex, BaseCollectionMethods.GetConstIndex(ProtocolIndexItems, value)))
                {
                    selectedProtocolIndexItem = value;
                    // The field is assigned first because GetProtocolStr reads it back to build
                    // the receiver string.
                    var protocolStr = GetProtocolStr();
                    // The service returns, through out parameters, the support flags, speeds,
                    // powers and sensitivities for this protocol. These results drive the row
                    // visibility and the three lists rebuilt below.
                    PlateauService.receiverService.GetInternalRadioRelatedParameters(protocolStr, out var gnssRadio, out var speeds, out var powers, out var xdLRadioSensitivities);
                    ((View)power.Parent).Visibility = gnssRadio.HasPower ? ViewStates.Visible : ViewStates.Gone;
                    ((View)sensitivity.Parent).Visibility = gnssRadio.HasSensitivity ? ViewStates.Visible : ViewStates.Gone;
                    ((View)scrambler.Parent).Visibility = gnssRadio.HasScrambler ? ViewStates.Visible : ViewStates.Gone;
                    ((View)errorCorrection.Parent).Visibility = gnssRadio.HasFec ? ViewStates.Visible : ViewStates.Gone;
                    ((View)speed.Parent).Visibility = gnssRadio.HasSpeed ? ViewStates.Visible : ViewStates.Gone;

                    // Each dependent list is cleared and refilled, then its first entry is
                    // selected. Any earlier choice is lost, which is why InitConfig applies the
                    // radio's values after SetProtocol.
                    BaseCollectionMethods.CollectionViewClear(SpeedItems, speedAdapter);
                    BaseCollectionMethods.CollectionViewAddRange(SpeedItems, speedAdapter, speeds.ToList());
                    // An empty list leaves the old selected value in place, because there is
                    // nothing to select.
                    if (SpeedItems.Count > 0)
                    {
                        SelectedSpeedItem = SpeedItems[0];
                    }

                    BaseCollectionMethods.CollectionViewClear(PowerItems, powerAdapter);
                    BaseCollectionMethods.CollectionViewAddRange(PowerItems, powerAdapter, powers.Select(x => GetPowerStr(x)).ToList());
                    if (PowerItems.Count > 0)
                    {
                        SelectedPowerItem = PowerItems[0];
                    }

                    BaseCollectionMethods.CollectionViewClear(SensitivityItems, sensitivityAdapter);
                    BaseCollectionMethods.CollectionViewAddRange(SensitivityItems, sensitivityAdapter, xdLRadioSensitivities.Select(x => GetSensitivityStr(x)).ToList());
                    if (SensitivityItems.Count > 0)
                    {
                        SelectedSensitivityItem = SensitivityItems[0];
                    }
                    // Scrambler and error correction keep their fixed Off/On lists. Resetting them
                    // to index 0 turns both off in the UI.
                    if (ScramblerItems.Count > 0)
                    {
                        SelectedScramblerItem = ScramblerItems[0];
                    }
                    if (ErrorCorrectionItems.Count > 0)
                    {
                        SelectedErrorCorrectionItem = ErrorCorrectionItems[0];
                    }
                }
            }
        }

        public List<int> SpeedItems { get => speedItems; set => speedItems = value; }
        /// <summary>
        /// The spinner moves to the matching speed. The field changes only when that selection
        /// succeeds.
        /// </summary>
        public int SelectedSpeedItem
        {
            get { return selectedSpeedItem; }
            set
            {
                // GetConstIndex looks the value up in SpeedItems. The outcome of
                // SetSpinnerSelection decides whether the new value is kept.
                if (BaseViewMethods.SetSpinnerSelection(speed, BaseCollectionMethods.GetConstIndex(SpeedItems, value)))
                {
                    selectedSpeedItem = value;
                }
            }
        }

        /// <summary>
        /// The sensitivity list is rebuilt by the protocol setter from localized labels.
        /// </summary>
        public List<string> SensitivityItems { get => sensitivityItems; set => sensitivityItems = value; }
        public string SelectedSensitivityItem
        {
            get { return selectedSensitivityItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(sensitivity, BaseCollectionMethods.GetConstIndex(SensitivityItems, value)))
                {
                    selectedSensitivityItem = value;
                }
            }
        }

        /// <summary>
        /// The scrambler list is filled once in InitFields with Off and then On.
        /// </summary>
        public List<string> ScramblerItems { get => scramblerItems; set => scramblerItems = value; }
        public string SelectedScramblerItem
        {
            get { return selectedScramblerItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(scrambler, BaseCollectionMethods.GetConstIndex(ScramblerItems, value)))
                {
                    selectedScramblerItem = value;
                }
            }
        }

        /// <summary>
        /// The error-correction list is filled once in InitFields with Off and then On.
        /// </summary>
        public List<string> ErrorCorrectionItems { get => errorCorrectionItems; set => errorCorrectionItems = value; }
        public string SelectedErrorCorrectionItem
        {
            get { return selectedErrorCorrectionItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(errorCorrection, BaseCollectionMethods.GetConstIndex(ErrorCorrectionItems, value)))
                {
                    selectedErrorCorrectionItem = value;
                }
            }
        }

        /// <summary>
        /// The power list is rebuilt by the protocol setter from labels produced by GetPowerStr.
        /// </summary>
        public List<string> PowerItems { get => powerItems; set => powerItems = value; }
        public string SelectedPowerItem
        {
            get { return selectedPowerItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(power, BaseCollectionMethods.GetConstIndex(PowerItems, value)))
                {
                    selectedPowerItem = value;
                }
            }
        }

    }
}
