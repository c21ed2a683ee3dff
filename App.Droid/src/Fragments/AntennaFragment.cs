/*
 * Lets the user pick an antenna type, antenna model and measure-to point for the current
 * instrument, enter offsets and a height, and send the result to the device. The base class runs
 * FindViews, InitFields, InitConfig and InitViews in that order: views and adapters are bound, the
 * stored antenna is loaded, and an async lookup of the internal antenna fills in the selections on
 * the UI thread. The three Selected* setters cascade, and each one refills and resets the list
 * below it. OK writes the configured antenna through the antenna, position and receiver services
 * and adds an antenna record to the active job.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Droid.Utility;
using Services.Pcl.Utils;
using Android.Content;
using System.Linq;
using System.Threading.Tasks;
using System.Globalization;

namespace App.Droid.Fragments
{
    /// <summary>
    /// Works both as a dialog and as an embedded fragment. In dialog mode (Dialog non-null) it
    /// shows a title and Cancel and Next buttons and hides OK. In embedded mode it shows the OK
    /// button and a toast after sending.
    /// </summary>
    public class AntennaFragment : AtomBaseDialogFragment
    {
        private TableRow antennaTypeRow;
        private Spinner antennaType;
        private Spinner antennaModel;
        private TableRow measureToRow;
        private Spinner measureTo;
        private TableRow hOffsetRow;
        private DistanceEditText hOffset;
        private TableRow vOffsetRow;
        private DistanceEditText vOffset;
        private DistanceEditText antennaHeight;
        private Button ok;
        private TextView title;
        private Button cancel;
        private Button next;

        private ArrayAdapter<string> antennaTypeAdapter;
        private ArrayAdapter<string> antennaModelAdapter;
        private ArrayAdapter<string> measureToAdapter;

        /// <summary>
        /// Set by the async lookup in InitConfig. It is passed to the type and model handlers and
        /// to ConfigureAntennaModel, so it stays null until that lookup completes successfully.
        /// </summary>
        private AntennaModel antennaInfoInternal;
        /// <summary>
        /// Result of SelectAntennaModelHandler for the currently chosen model. It is refreshed
        /// whenever the model selection changes.
        /// </summary>
        private AntennaModel antennaInfoExternal;
        /// <summary>
        /// Stored antenna loaded in InitConfig. OK fills it from the UI before sending, and
        /// re-creates it if it is null.
        /// </summary>
        private AntennaPoco antennaPoco;
        private int antennaId;
        /// <summary>
        /// Measurement methods from the receiver service. It keeps the empty list from InitFields
        /// if InitConfig throws before reading them.
        /// </summary>
        private List<string> measureMethods;

        private PositionInstrumentType instrumentType;
        private InstrumentProperty instrumentProperties;

        /// <summary>
        /// Backing lists for the three spinners. The adapters are built over these lists, and later
        /// changes go through BaseCollectionMethods with the list and its adapter passed together.
        /// </summary>
        private List<string> antennaTypeItems = new List<string>();
        private List<string> antennaModelItems = new List<string>();
        private List<string> measureToItems = new List<string>();
        private string selectedAntennaTypeItem;
        private string selectedAntennaModelItem;
        private string selectedMeasureToItem;

        /// <summary>
        /// Passed to OnClose after a successful OK. It stays -1 unless the caller sets it.
        /// </summary>
        public int closeId = -1;
        public event Action<int> OnClose;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The title bar is removed only in dialog mode, where the layout supplies its own
            // title text view.
            if (Dialog != null)
            {
                Dialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            }
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// cancel and next exist only in dialog mode. Any view may also be null if FindViews threw
        /// partway, which is why every unhook is guarded.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (antennaType != null)
                antennaType.ItemSelected -= antennaType_ItemSelected;
            if (antennaModel != null)
                antennaModel.ItemSelected -= AntennaModel_ItemSelected;
            if (measureTo != null)
                measureTo.ItemSelected -= measureTo_ItemSelected;
            if (ok != null)
                ok.Click -= ok_Click;
            if (cancel != null)
                cancel.Click -= Cancel_Click;
            if (next != null)
                next.Click -= Next_Click;
        }

        protected override void DestroyObjects()
        {
            // Runs after DestroyEvents in the base teardown, so no selection handler can touch an
            // adapter once it is disposed.
            BaseDisposeMethods.DisposeAdapter(antennaTypeAdapter);
            BaseDisposeMethods.DisposeAdapter(antennaModelAdapter);
            BaseDisposeMethods.DisposeAdapter(measureToAdapter);
        }

        protected override View Inflat(ViewGroup container)
        {
            // Picks the layout by mode: with no Dialog it inflates dialog_antenna, otherwise
            // fragment_antenna.
            if (Dialog == null)
                return inflater.Inflate(Resource.Layout.dialog_antenna, container, false);
            else
                return inflater.Inflate(Resource.Layout.fragment_antenna, container, false);
        }

        protected override void FindViews()
        {
            antennaTypeRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.antennaTypeRow);
            antennaType = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.antennaType);
            // Each spinner gets a multiline item layout and an extended multiline drop-down layout
            // over its item list.
            antennaTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.spinner_multieline, AntennaTypeItems);
            antennaTypeAdapter.SetDropDownViewResource(Resource.Layout.spinner_extended_multieline);
            antennaType.Adapter = antennaTypeAdapter;
            antennaModel = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.antennaModel);
            antennaModelAdapter = new ArrayAdapter<string>(context, Resource.Layout.spinner_multieline, AntennaModelItems);
            antennaModelAdapter.SetDropDownViewResource(Resource.Layout.spinner_extended_multieline);
            antennaModel.Adapter = antennaModelAdapter;
            measureToRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.measureToRow);
            measureTo = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.measureTo);
            measureToAdapter = new ArrayAdapter<string>(context, Resource.Layout.spinner_multieline, MeasureToItems);
            measureToAdapter.SetDropDownViewResource(Resource.Layout.spinner_extended_multieline);
            measureTo.Adapter = measureToAdapter;
            hOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.hOffsetRow);
            hOffset = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.hOffset);
            // The offset rows start hidden. They are later handed to SelectAntennaModelHandler
            // together with measureToRow when a model is selected.
            hOffsetRow.Visibility = ViewStates.Gone;
            vOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.vOffsetRow);
            vOffset = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.vOffset);
            vOffsetRow.Visibility = ViewStates.Gone;
            antennaHeight = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.antennaHeight);
            ok = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.ok);
            // The antenna type choice is shown only for Bsi instruments. Other instruments are
            // always treated as internal (see the callback in InitConfig).
            instrumentType = PlateauService.utilService.GetInstrumentType();
            if (instrumentType != PositionInstrumentType.Bsi)
                antennaTypeRow.Visibility = ViewStates.Gone;
            if (Dialog != null)
            {
                // In dialog mode the Next button takes over the role of OK.
                ok.Visibility = ViewStates.Gone;
                title = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.title);
                title.Text = Resources.GetString(Resource.String.settingsAntenna);
                cancel = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.cancel);
                next = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.next);
            }
            // Turns off Android's automatic view state restore, so after recreation the values
            // come only from InitConfig and not from a stale saved state.
            antennaType.SaveEnabled = false;
            antennaModel.SaveEnabled = false;
            measureTo.SaveEnabled = false;
            hOffset.SaveEnabled = false;
            vOffset.SaveEnabled = false;
            antennaHeight.SaveEnabled = false;
        }

        protected override void InitFields()
        {
            // Placeholder state for the case where InitConfig fails. InitConfig normally replaces
            // both the antenna and the method list.
            antennaPoco = new AntennaPoco();
            antennaPoco.antenna = new Antenna();
      measureMethods = new List<string>();
        }

        protected override void InitConfig()
        {
            try
            {
        // The properties, measurement methods and stored antenna are read before the ready check,
        // so the height below can be shown even when the instrument is not ready.
        instrumentProperties = PlateauService.instrumentService.InstrumentProperties;
        measureMethods = PlateauService.receiverService.MeasurementMethod;
        antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);
            // Only a ready instrument gets the internal/external type list and the async model
            // lookup.
            if (PlateauService.instrumentService.IsReady)
            {
              BaseCollectionMethods.CollectionViewClear(AntennaTypeItems, antennaTypeAdapter);
              BaseCollectionMethods.CollectionViewAddRange(AntennaTypeItems, antennaTypeAdapter,
                  new List<string>() { Resources.GetString(Resource.String.internalAntenna), Resources.GetString(Resource.String.externalAntenna) });
              antennaId = instrumentProperties.InternalAntennaId;
              // The raw internal antenna id is translated by instrument model before the lookup.
              antennaId = AtomAntennaMethods.TransformAntennaId(instrumentProperties.Model, antennaId);
              // The continuation runs on the UI thread through the captured synchronization
              // context, so it can set spinners directly. It runs after InitConfig has returned,
              // and therefore after InitViews.
              PlateauService.antennaService.FindAntennaInfoById(antennaId).ContinueWith(x =>
              {
                // A faulted or cancelled lookup leaves every selection unchanged.
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                {
                  antennaInfoInternal = x.Result.antenna.AntennaModel;
                  if (antennaInfoInternal != null)
                  {
                    // With no stored antenna, the selections fall back to internal and the first
                    // model and measure-to entries.
                    if (antennaPoco == null)
                    {
                      SelectedAntennaTypeItem = Resources.GetString(Resource.String.internalAntenna);
                      SelectedAntennaModelItem = AntennaModelItems[0];
                      SelectedMeasureToItem = MeasureToItems[0];
                      return;
                    }
                    // The type is set first because its setter resets the model and measure-to
                    // selections. The setters must run in the order type, model, measure-to, or a
                    // later reset would overwrite an earlier choice.
                    if (instrumentType == PositionInstrumentType.Bsi)
                      SelectedAntennaTypeItem = antennaPoco.antenna.IsInternal ?
                          Resources.GetString(Resource.String.internalAntenna) :
                          Resources.GetString(Resource.String.externalAntenna);
                    else
                      SelectedAntennaTypeItem = Resources.GetString(Resource.String.internalAntenna);
                    if (antennaPoco.antenna != null)
                    {
                      if (antennaPoco.antenna.HasModel)
                      {
                        // The stored model is reused only if it is still in the current model
                        // list. Otherwise the first entry is chosen.
                        if (AtomAntennaMethods.IsAntennaModelExist(antennaPoco.antenna.AntennaModel, AntennaModelItems))
                        {
                          SelectedAntennaModelItem = antennaPoco.antenna.AntennaModel.Name;
                          // Maps the stored measure-to value to its display name so it can match a
                          // spinner entry.
                          SelectedMeasureToItem = AtomTypeParseMethods.GetShowName(AntennaModelConst.MeasureToList, Resources,  antennaPoco.antenna.MeasureTo);
                        }
                        else
                        {
                          SelectedAntennaModelItem = AntennaModelItems[0];
                          SelectedMeasureToItem = MeasureToItems[0];
                        }
                      }
                      else
                      {
                        // With no model, the "no antenna model" entry is selected and the stored
                        // manual offsets are shown. They are formatted invariantly, so 0.05
                        // appears as "0.05" whatever the locale.
                        SelectedAntennaModelItem = Resources.GetString(Resource.String.noAntennaModel);
                        hOffset.DistanceText = antennaPoco.antenna.HOffset.ToString(CultureInfo.InvariantCulture);
                        vOffset.DistanceText = antennaPoco.antenna.VOffset.ToString(CultureInfo.InvariantCulture);
                      }
                    }
                    else
                    {
                      SelectedAntennaModelItem = AntennaModelItems[0];
                      SelectedMeasureToItem = MeasureToItems[0];
                    }
                  }
                }
              }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            else
            {
              // When the instrument is not ready, the type list holds a single empty entry and
              // that entry is selected.
              BaseCollectionMethods.CollectionViewClear(AntennaTypeItems, antennaTypeAdapter);
              BaseCollectionMethods.CollectionViewAddRange(AntennaTypeItems, antennaTypeAdapter,
                  new List<string>() { string.Empty });
              SelectedAntennaTypeItem = string.Empty;
            }
                // Runs synchronously, before the async callback, so the height is shown even while
                // the lookup is pending.
                antennaHeight.DistanceText = antennaPoco.antenna.AntennaHeight.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                // A failure here is only logged. The fragment still opens with whatever was set
                // before the exception.
                Log.Logger(this).Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            // Handlers are hooked after InitConfig, so the initial synchronous selections do not
            // go through them. cancel and next are hooked only in dialog mode, where they exist.
            antennaType.ItemSelected += antennaType_ItemSelected;
            antennaModel.ItemSelected += AntennaModel_ItemSelected;
            measureTo.ItemSelected += measureTo_ItemSelected;
            ok.Click += ok_Click;
            if (Dialog != null)
            {
                cancel.Click += Cancel_Click;
                next.Click += Next_Click;
            }
        }

        private void Next_Click(object sender, EventArgs e)
        {
            // The dialog closes only when OK succeeds, so a rejected configuration or a failed
            // send keeps it open.
            if (OK())
                Dismiss();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            Dismiss();
        }

        private void antennaType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // A picked position equal to the spinner's Tag is ignored, so re-selecting the
                // current entry does not rerun the cascade. Any exception is logged rather than
                // thrown.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                    SelectedAntennaTypeItem = AntennaTypeItems[e.Position];
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void AntennaModel_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                    SelectedAntennaModelItem = AntennaModelItems[e.Position];
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void measureTo_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                    SelectedMeasureToItem = MeasureToItems[e.Position];
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void ok_Click(object sender, EventArgs e)
        {
            // In embedded mode the result is ignored and the fragment stays visible.
            OK();
        }

        public List<string> AntennaTypeItems
        {
            get { return antennaTypeItems; }
            set { antennaTypeItems = value; }
        }
        public string SelectedAntennaTypeItem
        {
            get { return selectedAntennaTypeItem; }
            set
            {
                // The value is committed only if SetSpinnerSelection reports success for its
                // index. A value that is not in the list leaves the field and the lower lists
                // unchanged.
                if (BaseViewMethods.SetSpinnerSelection(antennaType, BaseCollectionMethods.GetConstIndex(AntennaTypeItems, value)))
                {
                    selectedAntennaTypeItem = value;

                    // Rebuilds the model list for the new type, using the internal antenna info
                    // and the instrument data.
                    AtomAntennaMethods.SelectedAntennaTypeHandler(Resources, AntennaModelItems, antennaModelAdapter, selectedAntennaTypeItem, antennaInfoInternal,
                        instrumentType, instrumentProperties);

                    // Selecting the first model resets the model and cascades into the measure-to
                    // list. The count check avoids indexing an empty list.
                    if (AntennaModelItems.Count > 0)
                        SelectedAntennaModelItem = AntennaModelItems[0];
                }
            }
        }
        public List<string> AntennaModelItems
        {
            get { return antennaModelItems; }
            set { antennaModelItems = value; }
        }
        public string SelectedAntennaModelItem
        {
            get { return selectedAntennaModelItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(antennaModel, BaseCollectionMethods.GetConstIndex(AntennaModelItems, value)))
                {
                    selectedAntennaModelItem = value;

                    // Rebuilds the measure-to list and toggles the measure-to and offset rows for
                    // the new model. The chosen external antenna info comes back as the result.
                    antennaInfoExternal = AtomAntennaMethods.SelectAntennaModelHandler(Resources, selectedAntennaModelItem, selectedAntennaTypeItem, antennaInfoInternal, MeasureToItems,
              measureToAdapter, instrumentType, instrumentProperties, measureToRow, hOffsetRow, vOffsetRow);

                    // The measure-to selection resets to the first entry whenever the model
                    // changes.
                    if (MeasureToItems.Count > 0)
                        SelectedMeasureToItem = MeasureToItems[0];
                }
            }
        }
        public List<string> MeasureToItems
        {
            get { return measureToItems; }
            set { measureToItems = value; }
        }
        public string SelectedMeasureToItem
        {
            get { return selectedMeasureToItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(measureTo, BaseCollectionMethods.GetConstIndex(MeasureToItems, value)))
                {
                    selectedMeasureToItem = value;
                }
            }
        }

        /// <summary>
        /// Returns true only when the configuration is accepted and SetAntenna succeeds. Next_Click
        /// relies on this result to decide whether to dismiss.
        /// </summary>
        public bool OK()
        {
            try
            {
                BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);
                if (antennaPoco == null)
                {
                    antennaPoco = new AntennaPoco();
                    antennaPoco.antenna = new Antenna();
                }
                // Fills the antenna from the current selections and text fields. A false result
                // aborts before anything is sent to the device.
                if (!AtomAntennaMethods.ConfigureAntennaModel(antennaPoco.antenna, context,
                    SelectedAntennaTypeItem, SelectedAntennaModelItem, SelectedMeasureToItem, MeasureToItems,
                    hOffset.DistanceText, vOffset.DistanceText, antennaHeight.DistanceText, antennaInfoInternal, antennaInfoExternal, measureMethods))
                {
                    return false;
                }
                if (PlateauService.antennaService.SetAntenna(antennaPoco))
                {
                    // The height offset comes from the newly set antenna and is applied as the
                    // position height correction. The same value is logged in the job record.
                    var heightOffset = PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco);
                    PlateauService.positionService.SetHeightCorrection(heightOffset);
                    SetExternalAntenna();
                    SaveAntennaRecord(heightOffset);
                    // The toast appears only in embedded mode, because the dialog closes on
                    // success instead.
                    if (Dialog == null)
                        BasePopupMethods.ToastShow(context, Resource.String.sentToDevice);

                    // OnClose fires only on success and receives closeId.
                    if (OnClose != null)
                        OnClose(closeId);

                    return true;
                }
                else
                {
                    BasePopupMethods.AlertOK(context, Resource.String.errorWhileSettingAntenna);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception shows the same alert as a rejected SetAntenna and returns false.
                BasePopupMethods.AlertOK(context, Resource.String.errorWhileSettingAntenna);
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Sends the external antenna id, derived from the selected model name, to the receiver.
        /// Failures are only logged, so OK still reports success.
        /// </summary>
        private void SetExternalAntenna()
        {
            try
            {
                if (!antennaPoco.antenna.IsInternal)
                    PlateauService.receiverService.SetAntenna(AtomAntennaMethods.GetExternalAntennaIdByModel(SelectedAntennaModelItem), String.Empty);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Adds one antenna record to the active job unless an identical one exists. The records
        /// are keyed by serial number, antenna number and negated height. For example, a height
        /// offset of 0.1 gives ReducedHeight -0.1 and a name built from -0.1.
        /// </summary>
        private void SaveAntennaRecord(double reducedHeight)
        {
            try
            {
                // Nothing is recorded without an active job or known instrument properties.
                if (PlateauService.jobService.ActiveJob != null)
                {
                    if (instrumentProperties != null)
                    {
                        var antennaNumber = AtomAntennaMethods.GetAntennaId(antennaPoco.antenna).ToString(CultureInfo.InvariantCulture);
                        // The record name doubles as a duplicate check, so sending the same
                        // antenna and height twice adds only one record.
                        if(PlateauService.dataEnvironmentService.GetAntennaRecord(ServiceMethod.GetAntennaRecordName(instrumentProperties.SerialNumber, 
                            antennaNumber, -reducedHeight), PlateauService.jobService.ActiveJob) == null)
                        {
                            // Modelled antennas take their offsets from the service by type code
                            // and measure-to. Manual antennas use the entered offsets. An antenna
                            // serial number is stored only for internal antennas, and the method
                            // is the last entry of MeasureMethodOriginal.
                            PlateauService.dataEnvironmentService.AddAntennaRecord(new AntennaRecord()
                            {
                                ReceiverSerialNumber = instrumentProperties.SerialNumber,
                                AntennaType = antennaPoco.antenna.AntennaModel == null ? String.Empty : antennaPoco.antenna.AntennaModel.Name,
                                AntennaSerialNumber = antennaPoco.antenna.IsInternal ? instrumentProperties.AntennaSerialNumber : String.Empty,
                                AntennaNumber = antennaNumber,
                                AntennaMeasurementMethod = antennaPoco.antenna.MeasureTo,
                                AntennaMethod = antennaPoco.antenna.MeasureMethodOriginal.Last().ToString(),
                                AntennaTapeAdjustment = 0,
                                AntennaHorizontalOffset = antennaPoco.antenna.HasModel ? PlateauService.antennaService.GetHOffsetWithMethod(antennaPoco.antenna.AntennaModel.TypeCode, antennaPoco.antenna.MeasureTo) :
                                    antennaPoco.antenna.HOffset,
                                AntennaVerticalOffset = antennaPoco.antenna.HasModel ? PlateauService.antennaService.GetVOffsetWithMethod(antennaPoco.antenna.AntennaModel.TypeCode, antennaPoco.antenna.MeasureTo) :
                                    antennaPoco.antenna.VOffset,
                                MeasureHeight = antennaPoco.antenna.AntennaHeight,
                                MeasurementType = ReceiverServiceMethod.CAI_DEFAULT_ANTENNA_RAW_OUTPUT,
                                ReducedHeight = -reducedHeight,
                                TimeStamp = DateTime.UtcNow
                            }, PlateauService.jobService.ActiveJob);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }
    }
}
