/*
 * Runs the screen that sets a GNSS receiver up as an RTK base. It loads a stored or default base
 * configuration into the form and lets the user pick a correction link (radio, network or
 * Bluetooth), the antenna and the base site. Every edit ends up on the single configPoco object,
 * which BaseConfig rebuilds from the form before it is saved, updated or sent to the receiver. The
 * antenna spinners cascade through their Selected... setters, and InitConfigHandler reruns when
 * the instrument reports Ready or Streaming. An embedded GetElementFragment supplies base site
 * points, which LoadPoint writes into the form and into currPoint.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using App.Droid.Activities;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Trimble.Ems.Bsi.Communication;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;
using System.Threading.Tasks;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Fragments
{
    /// <summary>
    /// The overrides below are lifecycle hooks of AtomV4BaseFragment. InitConfigHandler,
    /// InitAntenna and the load methods all write to views, so they depend on FindViews having
    /// assigned every view field first. DestroyEvents undoes each subscription made in InitConfig,
    /// InitViews and InitGetElementFragmentStartPoint.
    /// </summary>
    public class ReceiverBaseFragment : AtomV4BaseFragment
    {
        /// <summary>
        /// Holds the configuration name. LoadConfig fills it from the loaded config, and save_Click
        /// rejects a blank value and stores the trimmed text as the saved name.
        /// </summary>
        private EditText configName;
        private ImageButton select;

        /// <summary>
        /// Each of the three link rows has the same pair of controls. Tapping the row opens that
        /// link's editor activity, and tapping the checkbox makes it the chosen source.
        /// InitConfigHandler hides a row when the receiver's capability list does not include that
        /// source.
        /// </summary>
        private RelativeLayout rtkRadioLayout;
        private CheckBox rtkRadioCheck;
        private ImageView rtkRadioGo;

        private RelativeLayout rtkNetworkLayout;
        private CheckBox rtkNetworkCheck;
        private ImageView rtkNetworkGo;

        private RelativeLayout rtkBluetoothLayout;
        private CheckBox rtkBluetoothCheck;
        private ImageView rtkBluetoothGo;

        /// <summary>
        /// Antenna controls. The type, model and measure-to spinners are driven by the matching
        /// Selected... properties. The offset rows are handed to the model handler, which decides
        /// when they are shown.
        /// </summary>
        private TableRow antennaTypeRow;
        private Spinner antennaType;
        private Spinner antennaModel;
        private TableRow measureToRow;
        private Spinner measureTo;
        private TableRow hOffsetRow;
        private DistanceEditText hOffset;
        private TableRow vOffsetRow;
        private DistanceEditText vOffset;
        /// <summary>
        /// Measured antenna height as text. IsAntennaParametersValid, BaseConfig and the
        /// measure-base callbacks all parse it with ValueParseMethods.DoubleParse.
        /// </summary>
        private DistanceEditText antennaHeight;

        /// <summary>
        /// Base index entry. BaseConfig parses it as an integer and caps it at 31 for some radio
        /// broadcast formats.
        /// </summary>
        private RangeEditText baseIndex;
        private EditText baseSite;
        private Spinner coorType;
        /// <summary>
        /// Display fields for the base site in three coordinate systems. Only one table is visible
        /// at a time. BaseConfig does not read these texts: it takes longitude, latitude and height
        /// from currPoint, which LoadPoint sets together with these fields.
        /// </summary>
        private DistanceTextView north;
        private DistanceTextView east;
        private DistanceTextView elevation;
        private DistanceTextView x;
        private DistanceTextView y;
        private DistanceTextView z;
        private AngleTextView longitude;
        private AngleTextView latitude;
        private DistanceTextView height;
        private TableLayout nehTable;
        private TableLayout xyzTable;
        private TableLayout blhTable;
        private Button save;
        private Button start;
        private Button stop;

        /// <summary>
        /// Each adapter is built in FindViews over the matching item list. The lists are changed
        /// through BaseCollectionMethods helpers that take both the list and its adapter.
        /// DestroyObjects disposes all four adapters.
        /// </summary>
        private ArrayAdapter<string> antennaTypeAdapter;
        private ArrayAdapter<string> antennaModelAdapter;
        private ArrayAdapter<string> measureToAdapter;
        private ArrayAdapter<string> coorTypeAdapter;

        /// <summary>
        /// antennaInfoInternal is the model of the receiver's internal antenna, filled
        /// asynchronously by InitAntenna. antennaInfoExternal is whatever SelectAntennaModelHandler
        /// returns for the chosen model. IsAntennaParametersValid picks between them by the
        /// selected antenna type.
        /// </summary>
        private AntennaModel antennaInfoInternal;
        private AntennaModel antennaInfoExternal;
        /// <summary>
        /// Measurement methods reported by the receiver service. The list is reset to empty while
        /// the instrument is not ready and is passed to ConfigureAntennaModel.
        /// </summary>
        private List<string> measureMethods;
        /// <summary>
        /// Names of the stored base configurations. save_Click checks it for an existing name to
        /// choose between update and add, and SaveConfig appends to it after a successful add so a
        /// second save with the same name asks to overwrite.
        /// </summary>
        private List<NamePoco> configList;
        /// <summary>
        /// The working configuration. It is replaced by LoadConfig and by each link editor's
        /// returned result, mutated by the checkbox handlers and BaseConfig, and is what gets saved
        /// and started. Many handlers assume it is non-null once a config has been loaded.
        /// </summary>
        private RtkRtxPoco configPoco;
        private JobPoco jobPoco;
        private InstrumentProperty instrumentProperty;
        private GnssInstrumentCapability instrumentCapbility;

        /// <summary>
        /// Internal antenna id used to look up antennaInfoInternal. It stays -1 until instrument
        /// properties are read, and InitConfigHandler puts it back to -1 whenever the instrument is
        /// not ready.
        /// </summary>
        private int antennaId = -1;
        /// <summary>
        /// The last point shown by LoadPoint. It starts as an empty PointPoco in InitFields, and
        /// BaseConfig reads its longitude, latitude and height into the base config.
        /// </summary>
        private PointPoco currPoint;
        /// <summary>
        /// Set from the active job by AtomMiscMethods.GetCrs. With no active job, isGridCoor stays
        /// false and crs stays null, so measured base sites are not converted to
        /// north/east/elevation.
        /// </summary>
        private bool isGridCoor;
        private ICrs crs;
        private PositionInstrumentType instrumentType;

        /// <summary>
        /// Modal progress dialogs shown while a start or stop request is in flight. The task
        /// continuations dismiss them, and the catch blocks dismiss them if the request throws
        /// synchronously.
        /// </summary>
        private ProgressDialogView progressStart;
        private ProgressDialogView progressStop;

        /// <summary>
        /// Child fragment that lets the user pick or measure the base site point. It reports back
        /// through OnLoadPoint, OnLoadMeasuredBaseSite and OnBeforeMeasureBase.
        /// </summary>
        private FrameLayout startPointContainer;
        private GetElementFragment startPointFragment;

        /// <summary>
        /// The four item lists back the spinners. Each Selected... setter looks its value up in the
        /// matching list, so the list must be filled before a value is set.
        /// </summary>
        private List<string> antennaTypeItems = new List<string>();
        public List<string> AntennaTypeItems
        {
            get
            {
                return antennaTypeItems;
            }
            set
            {
                antennaTypeItems = value;
            }
        }
        private string selectedAntennaTypeItem;
        public string SelectedAntennaTypeItem
        {
            get
            {
                return selectedAntennaTypeItem;
            }
            set
            {
                // The new value is applied only when SetSpinnerSelection reports success for the
                // value's index in the list; otherwise the field keeps its old value and nothing
                // cascades. On success, the handler rebuilds the model list for this type, and
                // choosing its first entry triggers the model setter. For example, picking
                // External replaces the model list, selects the first model and then its first
                // measure-to option.
                if (BaseViewMethods.SetSpinnerSelection(antennaType, BaseCollectionMethods.GetConstIndex(AntennaTypeItems, value)))
                {
                    selectedAntennaTypeItem = value;
                    AtomAntennaMethods.SelectedAntennaTypeHandler(this.Resources, AntennaModelItems, antennaModelAdapter, selectedAntennaTypeItem, antennaInfoInternal, instrumentType, instrumentProperty);

                    if (AntennaModelItems.Count > 0)
                        SelectedAntennaModelItem = AntennaModelItems[0];
                }
            }
        }

        private List<string> antennaModelItems = new List<string>();
        public List<string> AntennaModelItems
        {
            get
            {
                return antennaModelItems;
            }
            set
            {
                antennaModelItems = value;
            }
        }
        private string selectedAntennaModelItem;
        public string SelectedAntennaModelItem
        {
            get
            {
                return selectedAntennaModelItem;
            }
            set
            {
                // On a successful selection, the handler returns the external antenna info,
                // refills the measure-to list and adjusts the measure-to and offset rows. The
                // first measure-to entry is then chosen, so any earlier measure-to choice is
                // overwritten. Callers wanting a specific measure-to must set it after the model,
                // as LoadAntenna does.
                if (BaseViewMethods.SetSpinnerSelection(antennaModel, BaseCollectionMethods.GetConstIndex(AntennaModelItems, value)))
                {
                    selectedAntennaModelItem = value;
                    antennaInfoExternal = AtomAntennaMethods.SelectAntennaModelHandler(this.Resources, selectedAntennaModelItem, selectedAntennaTypeItem, antennaInfoInternal, MeasureToItems, measureToAdapter, instrumentType, instrumentProperty, measureToRow, hOffsetRow, vOffsetRow);

                    if (MeasureToItems.Count > 0)
                        SelectedMeasureToItem = MeasureToItems[0];
                }
            }
        }

        private List<string> measureToItems = new List<string>();
        public List<string> MeasureToItems
        {
            get
            {
                return measureToItems;
            }
            set
            {
                measureToItems = value;
            }
        }
        private string selectedMeasureToItem;
        public string SelectedMeasureToItem
        {
            get
            {
                return selectedMeasureToItem;
            }
            set
            {
                // Unlike the other spinner setters, this one has no cascade: it only moves the
                // spinner and stores the value when the value is found in MeasureToItems.
                if (BaseViewMethods.SetSpinnerSelection(measureTo, BaseCollectionMethods.GetConstIndex(MeasureToItems, value)))
                {
                    selectedMeasureToItem = value;
                }
            }
        }

        private List<string> coorTypeItems = new List<string>();
        public List<string> CoorTypeItems
        {
            get
            {
                return coorTypeItems;
            }
            set
            {
                coorTypeItems = value;
            }
        }
        private string selectedCoorTypeItem;
        public string SelectedCoorTypeItem
        {
            get
            {
                return selectedCoorTypeItem;
            }
            set
            {
                // After a successful selection, the value is compared with the three localized
                // labels added in InitFields. The matching table is shown and the other two
                // hidden, and the site name's next-focus target is pointed at that table's first
                // field. A value equal to none of the labels leaves visibility and focus as they
                // were.
                if (BaseViewMethods.SetSpinnerSelection(coorType, BaseCollectionMethods.GetConstIndex(CoorTypeItems, value)))
                {
                    selectedCoorTypeItem = value;

                    if (selectedCoorTypeItem == this.Resources.GetString(Resource.String.Atom_Rtk_Config_Lat_Lon_Hgt))
                    {
                        blhTable.Visibility = ViewStates.Visible;
                        nehTable.Visibility = ViewStates.Gone;
                        xyzTable.Visibility = ViewStates.Gone;
                        baseSite.NextFocusForwardId = Resource.Id.receiver_base_site_latitude;
                    }
                    else if (selectedCoorTypeItem == this.Resources.GetString(Resource.String.Atom_Rtk_Config_North_East_Elevation))
                    {
                        blhTable.Visibility = ViewStates.Gone;
                        nehTable.Visibility = ViewStates.Visible;
                        xyzTable.Visibility = ViewStates.Gone;
                        baseSite.NextFocusForwardId = Resource.Id.receiver_base_site_north;
                    }
                    else if (selectedCoorTypeItem == this.Resources.GetString(Resource.String.Atom_Rtk_Config_X_Y_Z))
                    {
                        blhTable.Visibility = ViewStates.Gone;
                        nehTable.Visibility = ViewStates.Gone;
                        xyzTable.Visibility = ViewStates.Visible;
                        baseSite.NextFocusForwardId = Resource.Id.receiver_base_site_x;
                    }
                }
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Removes every handler that InitConfig, InitGetElementFragmentStartPoint and InitViews
        /// attached. The view and fragment checks guard against fields that were never assigned.
        /// </summary>
        protected override void DestroyEvents()
        {
            PlateauService.instrumentService.OnInstrumentStatusChanged -= instrumentService_OnInstrumentStatusChanged;
            PlateauService.receiverService.OnSurveyStateChanged -= InstrumentService_OnSurveyStateChanged;

            if (startPointFragment != null)
            {
                startPointFragment.OnLoadPoint -= StartPointFragment_OnLoadPoint;
                startPointFragment.OnLoadMeasuredBaseSite -= StartPointFragment_OnLoadMeasuredBaseSite;
                startPointFragment.OnBeforeMeasureBase -= StartPointFragment_OnBeforeMeasureBase;
            }

            if (select != null)
            {
                select.Click -= Select_Click;
            }

            if (rtkRadioLayout != null)
            {
                rtkRadioLayout.Click -= rtkRadioLayout_Click;
            }
            if (rtkRadioCheck != null)
            {
                rtkRadioCheck.Click -= rtkRadioCheck_Click;
            }

            if (rtkNetworkLayout != null)
            {
                rtkNetworkLayout.Click -= rtkNetworkLayout_Click;
            }
            if (rtkNetworkCheck != null)
            {
                rtkNetworkCheck.Click -= rtkNetworkCheck_Click;
            }

            if (rtkBluetoothLayout != null)
            {
                rtkBluetoothLayout.Click -= RtkBluetoothLayout_Click;
            }
            if (rtkBluetoothCheck != null)
            {
                rtkBluetoothCheck.Click -= RtkBluetoothCheck_Click;
            }

            if (antennaType != null)
            {
                antennaType.ItemSelected -= antennaType_ItemSelected;
            }
            if (antennaModel != null)
            {
                antennaModel.ItemSelected -= antennaModel_ItemSelected;
            }

            if (measureTo != null)
            {
                measureTo.ItemSelected -= measureTo_ItemSelected;
            }

            if (coorType != null)
            {
                coorType.ItemSelected -= coorType_ItemSelected;
            }

            if (save != null)
            {
                save.Click -= save_Click;
            }

            if (start != null)
            {
                start.Click -= start_Click;
            }

            if (stop != null)
            {
                stop.Click -= stop_Click;
            }
        }

        /// <summary>
        /// Dismisses both progress dialogs in case a start or stop is still pending, then disposes
        /// the spinner adapters created in FindViews.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progressStart != null)
            {
                progressStart.Dismiss();
            }

            if (progressStop != null)
            {
                progressStop.Dismiss();
            }

            BaseDisposeMethods.DisposeAdapter(antennaTypeAdapter);
            BaseDisposeMethods.DisposeAdapter(antennaModelAdapter);
            BaseDisposeMethods.DisposeAdapter(measureToAdapter);
            BaseDisposeMethods.DisposeAdapter(coorTypeAdapter);
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.receiver_base, container, false);
        }

        protected override void FindViews()
        {
            configName = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.receiver_base_config_name);
            select = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.receiver_base_select);

            rtkRadioLayout = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.receiver_base_rtk_radio_layout);
            rtkRadioCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.receiver_base_rtk_radio_check);
            // Radio is the default source. With no config loaded, Validate therefore demands a
            // radio configuration until another box is ticked.
            rtkRadioCheck.Checked = true;
            rtkRadioGo = BaseViewMethods.FindViewById<ImageView>(viewList, view, Resource.Id.receiver_base_rtk_radio_go);

            rtkNetworkLayout = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.receiver_base_rtk_network_layout);
            rtkNetworkCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.receiver_base_rtk_network_check);
            rtkNetworkGo = BaseViewMethods.FindViewById<ImageView>(viewList, view, Resource.Id.receiver_base_rtk_network_go);

            rtkBluetoothLayout = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.receiver_base_rtk_bluetooth_layout);
            rtkBluetoothCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.receiver_base_rtk_bluetooth_check);
            rtkBluetoothGo = BaseViewMethods.FindViewById<ImageView>(viewList, view, Resource.Id.receiver_base_rtk_bluetooth_go);

            antennaTypeRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.receiver_base_antenna_type_row);
            antennaType = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.receiver_base_antenna_type);
            // The antenna type, antenna model, measure-to and coordinate type spinners are wired
            // the same way: an ArrayAdapter over the backing list with the dialog spinner layouts,
            // assigned as the spinner's adapter.
            antennaTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.dialog_spinner_item, AntennaTypeItems);
            antennaTypeAdapter.SetDropDownViewResource(Resource.Layout.dialog_spinner_item_drop_down);
            antennaType.Adapter = antennaTypeAdapter;

            antennaModel = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.receiver_base_antenna_model);
            antennaModelAdapter = new ArrayAdapter<string>(context, Resource.Layout.dialog_spinner_item, AntennaModelItems);
            antennaModelAdapter.SetDropDownViewResource(Resource.Layout.dialog_spinner_item_drop_down);
            antennaModel.Adapter = antennaModelAdapter;

            measureToRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.receiver_base_measure_to_row);
            measureTo = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.receiver_base_measure_to);
            measureToAdapter = new ArrayAdapter<string>(context, Resource.Layout.dialog_spinner_item, MeasureToItems);
            measureToAdapter.SetDropDownViewResource(Resource.Layout.dialog_spinner_item_drop_down);
            measureTo.Adapter = measureToAdapter;

            hOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.receiver_base_rtk_hoffset_row);
            hOffset = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.receiver_base_rtk_hoffset);
            // Both offset rows start hidden. The row references are passed to
            // SelectAntennaModelHandler, which can show them for models that take typed offsets.
            hOffsetRow.Visibility = ViewStates.Gone;

            vOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.receiver_base_rtk_voffset_row);
            vOffset = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.receiver_base_rtk_voffset);
            vOffsetRow.Visibility = ViewStates.Gone;

            antennaHeight = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.receiver_base_rtk_antenna_height);

            baseIndex = BaseViewMethods.FindViewById<RangeEditText>(viewList, view, Resource.Id.receiver_base_index);
            // Numeric keyboard for the index. BaseConfig still parses the text with IntTryParse
            // and rejects text that does not parse.
            baseIndex.InputType = InputTypes.ClassNumber;

            baseSite = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.receiver_base_site);

            coorType = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.receiver_base_site_coor_type);
            coorTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.dialog_spinner_item, CoorTypeItems);
            coorTypeAdapter.SetDropDownViewResource(Resource.Layout.dialog_spinner_item_drop_down);
            coorType.Adapter = coorTypeAdapter;

            nehTable = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.receiver_base_site_neh_table);
            north = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_base_site_north);
            east = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_base_site_east);
            elevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_base_site_elevation);

            xyzTable = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.receiver_base_site_xyz_table);
            x = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_base_site_x);
            y = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_base_site_y);
            z = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_base_site_z);

            blhTable = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.receiver_base_site_blh_table);
            latitude = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.receiver_base_site_latitude);
            longitude = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.receiver_base_site_longitude);
            height = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.receiver_base_site_height);

            save = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.receiver_base_save);
            start = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.receiver_base_start);
            stop = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.receiver_base_stop);

            // Only the Rtk2500 instrument type offers a choice between internal and external
            // antenna. For every other type the row is hidden, and LoadAntenna always selects
            // Internal.
            instrumentType = PlateauService.utilService.GetInstrumentType();
            if (instrumentType != PositionInstrumentType.Rtk2500)
            {
                antennaTypeRow.Visibility = ViewStates.Gone;
            }
        }

        protected override void InitFields()
        {
            // Both dialogs are built once here and reused for every start and stop.
            progressStart = new ProgressDialogView(context, Resource.String.Atom_Rtk_Config_Base_Starting, true, false, null, false, false);
            progressStop = new ProgressDialogView(context, Resource.String.Atom_Rtk_Config_Base_Stopping, true, false, null, false, false);

            currPoint = new PointPoco();

            // Fills the coordinate type list in a fixed order: latitude/longitude/height, then
            // north/east/elevation, then X/Y/Z. These labels are the exact strings compared in the
            // SelectedCoorTypeItem setter and in Validate.
            BaseCollectionMethods.CollectionViewClear(CoorTypeItems, coorTypeAdapter);
            BaseCollectionMethods.CollectionViewAdd(CoorTypeItems, coorTypeAdapter, this.Resources.GetString(Resource.String.Atom_Rtk_Config_Lat_Lon_Hgt));
            BaseCollectionMethods.CollectionViewAdd(CoorTypeItems, coorTypeAdapter, this.Resources.GetString(Resource.String.Atom_Rtk_Config_North_East_Elevation));
            BaseCollectionMethods.CollectionViewAdd(CoorTypeItems, coorTypeAdapter, this.Resources.GetString(Resource.String.Atom_Rtk_Config_X_Y_Z));

            measureMethods = new List<string>();
        }

        protected override void InitConfig()
        {
            try
            {
                // These service subscriptions are removed in DestroyEvents. From here on, a change
                // in instrument status can rerun InitConfigHandler.
                PlateauService.instrumentService.OnInstrumentStatusChanged += instrumentService_OnInstrumentStatusChanged;
                PlateauService.receiverService.OnSurveyStateChanged += InstrumentService_OnSurveyStateChanged;

                jobPoco = PlateauService.jobService.GetActiveJob();

                if (jobPoco != null)
                {
                    // GetCrs writes isGridCoor through ref. Both values then feed the
                    // measured-base-site flow and the tuple returned to the start point fragment.
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);
                }

                // The start point fragment is set up before InitConfigHandler, so its callbacks
                // are attached before any configuration is loaded. Any exception in this setup is
                // logged and ends InitConfig early.
                InitGetElementFragmentStartPoint();

                this.InitConfigHandler();
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        void InitGetElementFragmentStartPoint()
        {
            startPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, view, Resource.Id.receiver_base_start_point_container);

            if (startPointContainer != null)
            {
                // Configures the child fragment to pick points from the active job, to measure a
                // base position in instant mode and to ask OnBeforeMeasureBase for antenna data
                // before measuring.
                startPointFragment = new GetElementFragment();
                startPointFragment.JobPoco = jobPoco;
                startPointFragment.ElementType = AtomElementType.Point;
                startPointFragment.IsHorizontal = false;

                startPointFragment.OnLoadPoint += StartPointFragment_OnLoadPoint;
                startPointFragment.OnLoadMeasuredBaseSite += StartPointFragment_OnLoadMeasuredBaseSite;
                startPointFragment.IsMeasureBase = true;
                startPointFragment.OnBeforeMeasureBase += StartPointFragment_OnBeforeMeasureBase;

                startPointFragment.MeasureInstant = true;

                // Replace puts this fragment in place of whatever the container already holds.
                FragmentTransaction ft = Activity.FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.receiver_base_start_point_container, startPointFragment);
                ft.Commit();
            }
        }

        void InstrumentService_OnSurveyStateChanged(GnssSurveyState obj)
        {
            this.SetStartStopEnalbe(obj == GnssSurveyState.InSurvey);
        }

        void instrumentService_OnInstrumentStatusChanged(InstrumentStatus obj)
        {
            try
            {
                // Status events can come after disposal, so the handler returns early then.
                // Because InitConfigHandler writes to views, it is posted through RunOnUiThread,
                // and only when the fragment is still attached to an activity.
                if (this.isDisposed) return;

                if (this.Activity != null)
                {
                    this.Activity.RunOnUiThread(() =>
                    {
                        // Only Ready and Streaming reload the form; every other status is ignored
                        // here.
                        if (obj == InstrumentStatus.Ready || obj == InstrumentStatus.Streaming)
                        {
                            this.InitConfigHandler();
                        }
                    });
                }
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        void InitConfigHandler()
        {
            try
            {
                #region Base

                // A null capability leaves the three link rows at their current visibility.
                // Otherwise each row is shown only if its source name appears in
                // SupportedCorrectionDataSource.
                instrumentCapbility = PlateauService.receiverService.GetGnssInstrumentCapability();
                if (instrumentCapbility != null)
                {
                    rtkRadioLayout.Visibility = instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtkRadio.ToString()) ? ViewStates.Visible : ViewStates.Gone;
                    rtkNetworkLayout.Visibility = instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtkNetwork.ToString()) ? ViewStates.Visible : ViewStates.Gone;
                    rtkBluetoothLayout.Visibility = instrumentCapbility.SupportedCorrectionDataSource.Contains(CorrectionDataSourceType.RtkBluetooth.ToString()) ? ViewStates.Visible : ViewStates.Gone;
                }

                this.SetStartStopEnalbe(PlateauService.receiverService.SurveyState == GnssSurveyState.InSurvey);

                instrumentProperty = PlateauService.instrumentService.InstrumentProperties;

                if (instrumentProperty != null)
                {
                    // The raw internal antenna id is mapped per receiver model before InitAntenna
                    // uses it to look up the antenna info.
                    antennaId = instrumentProperty.InternalAntennaId;
                    antennaId = AtomAntennaMethods.TransformAntennaId(instrumentProperty.Model, antennaId);
                }

                measureMethods = PlateauService.receiverService.MeasurementMethod;

                // While the instrument is not ready, everything read from it is discarded:
                // capability, properties, antenna id and methods. Later steps then see no
                // instrument data, and InitAntenna leaves the type list empty.
                if (!PlateauService.instrumentService.IsReady)
                {
                    instrumentCapbility = null;
                    instrumentProperty = null;
                    antennaId = -1;
                    measureMethods = new List<string>();
                }

                // InitAntenna runs before the config is loaded so the antenna type list exists
                // when LoadAntenna sets the type. Its asynchronous lookup calls LoadAntenna again
                // once the internal antenna info arrives.
                this.InitAntenna();

                // Refreshes the stored names used for the duplicate-name check. With no default
                // config, the method stops here and the form keeps whatever it showed before.
                configList = PlateauService.receiverService.ListBaseConfig();
                RtkRtxPoco rtkRtxPoco = PlateauService.receiverService.GetBaseConfigDefault();

                if (rtkRtxPoco == null)
                    return;

                this.LoadConfig(rtkRtxPoco);

                #endregion
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        void LoadConfig(RtkRtxPoco configPocoParam)
        {
            try
            {
                // A null config, for example a selected name the service could not resolve, is
                // ignored and the current form stays. Otherwise the name, link choice, antenna and
                // base site are loaded in that order, and any exception is logged.
                if (configPocoParam == null)
                    return;

                this.configPoco = configPocoParam;
                this.configName.Text = configPocoParam.Name;

                this.LoadRtkRtx();
                this.LoadAntenna();
                this.LoadBaseSite();
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        void LoadRtkRtx()
        {
            // Ticks the checkbox that matches the stored source. For a radio source with known
            // instrument properties, the stored radio settings are dropped when the config was
            // saved for a receiver with a different name or serial number, and no checkbox is
            // changed in that case.
            if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkRadio)
            {
                if (instrumentProperty != null)
                {
                    if (configPoco.ReceiverName != instrumentProperty.Name || configPoco.ReceiverSerialNumber != instrumentProperty.SerialNumber)
                    {
                        configPoco.RtkRadio = null;
                        return;
                    }
                }

                this.CheckRtkRadio();
            }
            // The network and Bluetooth screens write Hybrid and ExternalReceiverBluetooth for a base.
            else if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkNetwork || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.Hybrid)
            {
                this.CheckRtkNetwork();
            }
            else if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkBluetooth || configPoco.CorrectionDataSourceType == CorrectionDataSourceType.ExternalReceiverBluetooth)
            {
                this.CheckRtkBluetooth();
            }
        }

        private void SetStartStopEnalbe(bool isSurvey)
        {
        }

        void InitAntenna()
        {
            // The type list is cleared first. While the instrument is not ready it stays empty, so
            // any type value set later is not found and leaves the antenna spinners unchanged.
            BaseCollectionMethods.CollectionViewClear(AntennaTypeItems, antennaTypeAdapter);

            if (PlateauService.instrumentService.IsReady)
            {
                BaseCollectionMethods.CollectionViewAddRange(AntennaTypeItems, antennaTypeAdapter, new List<string>
                {
                    this.Resources.GetString(Resource.String.Antenna_Type_Internal),
                    this.Resources.GetString(Resource.String.Antenna_Type_External)
                });

                // The lookup runs asynchronously, and its continuation is scheduled on the current
                // synchronization context so it can touch the spinners. A faulted or cancelled
                // task, or a null result, leaves the antenna selection as LoadAntenna left it.
                PlateauService.antennaService.FindAntennaInfoById(antennaId).ContinueWith(x =>
                {
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                    {
                        if (x.Result == null)
                            return;

                        antennaInfoInternal = x.Result.antenna.AntennaModel;
                        if (antennaInfoInternal != null)
                        {
                            // Index 0 is the Internal label added above, so a found internal
                            // antenna selects Internal and cascades to its model list.
                            this.SelectedAntennaTypeItem = this.AntennaTypeItems[0];
                        }

                        // Reapplies the loaded config now that the internal antenna info and model
                        // list exist. The earlier LoadAntenna call from InitConfigHandler may have
                        // run before this data arrived.
                        this.LoadAntenna();
                    }
                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        void LoadAntenna()
        {
            // Nothing is loaded without a config or without an antenna in its base config. The
            // type is set first because it rebuilds the model list, then the model, then
            // measure-to, since each setter resets the lists that follow it.
            if (configPoco == null)
                return;

            Antenna antenna = configPoco.baseConfig.Antenna;
            if (antenna != null)
            {
                if (instrumentType == PositionInstrumentType.Rtk2500)
                {
                    SelectedAntennaTypeItem = antenna.IsInternal ? this.Resources.GetString(Resource.String.Antenna_Type_Internal) : this.Resources.GetString(Resource.String.Antenna_Type_External);
                }
                else
                {
                    SelectedAntennaTypeItem = this.Resources.GetString(Resource.String.Antenna_Type_Internal);
                }

                if (antenna != null)
                {
                    if (antenna.HasModel)
                    {
                        // A stored model found in the current model list is restored with its
                        // measure-to, converted back to its display name. If it is missing, for
                        // example after a receiver change, the first model and first measure-to
                        // are used.
                        if (AtomAntennaMethods.IsAntennaModelExist(antenna.AntennaModel, AntennaModelItems))
                        {
                            this.SelectedAntennaModelItem = antenna.AntennaModel.Name;
                            this.SelectedMeasureToItem = AntennaModelConst.MeasureToList.GetShowName(this.Resources, antenna.MeasureTo);
                        }
                        else if (AntennaModelItems.Count > 0)
                        {
                            this.SelectedAntennaModelItem = this.AntennaModelItems[0];
                            this.SelectedMeasureToItem = this.MeasureToItems[0];
                        }
                    }
                    else
                    {
                        // An antenna without a model is shown as the tape rule extension entry,
                        // with its stored offsets written as invariant-culture text.
                        this.SelectedAntennaModelItem = this.Resources.GetString(Resource.String.Atom_Rtk_Config_TapeRuleExtension);
                        this.hOffset.DistanceText = antenna.HOffset.ToString(CultureInfo.InvariantCulture);
                        this.vOffset.DistanceText = antenna.VOffset.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (AntennaModelItems.Count > 0)
                {
                    this.SelectedAntennaModelItem = this.AntennaModelItems[0];
                    this.SelectedMeasureToItem = this.MeasureToItems[0];
                }

                // The height is written with the invariant culture, so a value such as 1.8 shows
                // as "1.8" whatever the device locale.
                this.antennaHeight.DistanceText = antenna.AntennaHeight.ToString(CultureInfo.InvariantCulture);
            }
        }

        void LoadBaseSite()
        {
            // Latitude/longitude/height is selected first so a table is always visible, even when
            // the config has no base config. When it has one, the stored site type overrides it.
            this.SelectedCoorTypeItem = this.Resources.GetString(Resource.String.Atom_Rtk_Config_Lat_Lon_Hgt);

            if (configPoco != null && configPoco.baseConfig != null)
            {
                this.baseIndex.RangeText = configPoco.baseConfig.BaseIndex.ToString(CultureInfo.InvariantCulture);

                this.SelectedCoorTypeItem = AtomTypeParseMethods.GetStringByCoordinateType(this.Resources, configPoco.baseConfig.BaseSiteType);

                // Only name, longitude, latitude and height come from the stored config. The grid
                // and XYZ fields show whatever a new PointPoco holds, and currPoint becomes this
                // point.
                this.LoadPoint(new PointPoco()
                {
                    Name = string.IsNullOrWhiteSpace(configPoco.baseConfig.BaseSiteName) ? string.Empty : configPoco.baseConfig.BaseSiteName,
                    Longitude = configPoco.baseConfig.Longitude,
                    Latitude = configPoco.baseConfig.Latitude,
                    Height = configPoco.baseConfig.Height
                });
            }
        }

        protected override void InitViews()
        {
            // Attaches every view handler. DestroyEvents removes the same set.
            select.Click += Select_Click;

            rtkRadioLayout.Click += rtkRadioLayout_Click;
            rtkRadioCheck.Click += rtkRadioCheck_Click;

            rtkNetworkLayout.Click += rtkNetworkLayout_Click;
            rtkNetworkCheck.Click += rtkNetworkCheck_Click;

            rtkBluetoothLayout.Click += RtkBluetoothLayout_Click;
            rtkBluetoothCheck.Click += RtkBluetoothCheck_Click;

            antennaType.ItemSelected += antennaType_ItemSelected;
            antennaModel.ItemSelected += antennaModel_ItemSelected;

            measureTo.ItemSelected += measureTo_ItemSelected;

            coorType.ItemSelected += coorType_ItemSelected;

            save.Click += save_Click;
            start.Click += start_Click;
            stop.Click += stop_Click;
        }

        private void Select_Click(object sender, System.EventArgs e)
        {
            // Opens the configuration manager in view-and-select mode for base configs. The chosen
            // name returns through OnActivityResult under receiver_base_select.
            Intent intent = new Intent(context, typeof(ManageRoverBaseConfigActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new RoverBaseConfigParam
            {
                typeActivity = this.GetType(),
                viewRoverConfigurationsType = ViewRoverConfigurationsType.ViewAndSelect,
                roverBaseType = BaseRover.Base
            }));
            this.StartActivityForResult(intent, AtomRequestCode.receiver_base_select);
        }

        private void rtkRadioLayout_Click(object sender, System.EventArgs e)
        {
            // The radio, network and Bluetooth editors are opened the same way: the current
            // configPoco, which may be null, is serialized as JSON into the intent.
            // OnActivityResult replaces configPoco with the edited copy the activity returns.
            Intent intent = new Intent(context, typeof(RtkRadioActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new RtkRtxParam
            {
                baseRover = BaseRover.Base,
                rtkRtxPoco = configPoco,
                typeActivity = this.GetType()
            }));
            this.StartActivityForResult(intent, AtomRequestCode.receiver_base_rtk_radio);
        }

        private void rtkRadioCheck_Click(object sender, System.EventArgs e)
        {
            // The box is ticked even when no radio settings exist yet. The source fields change
            // only when RtkRadio is present, so Validate later reports the missing radio
            // configuration.
            this.CheckRtkRadio();

            // The source and link the radio screen writes for a base.
            if (configPoco != null && configPoco.RtkRadio != null)
            {
                configPoco.CorrectionDataSourceType = CorrectionDataSourceType.RtkRadio;
                configPoco.LinkParameterType = configPoco.RtkRadio.IsDefault ? LinkParameterType.UseInternalRadio : LinkParameterType.UseExternalRadio;
            }
        }

        private void rtkNetworkLayout_Click(object sender, System.EventArgs e)
        {
            Intent intent = new Intent(context, typeof(RtkNetworkActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new RtkRtxParam
            {
                baseRover = BaseRover.Base,
                rtkRtxPoco = configPoco,
                typeActivity = this.GetType()
            }));
            this.StartActivityForResult(intent, AtomRequestCode.receiver_base_rtk_network);
        }

        private void rtkNetworkCheck_Click(object sender, System.EventArgs e)
        {
            // As with radio, ticking without network settings leaves the source fields unchanged,
            // and Validate then blocks save and start.
            this.CheckRtkNetwork();

            // The source and link the network screen writes for a base: IpBase for NTRIP, which
            // keeps the mount points, else Hybrid; GSM for phone data, which keeps an APN, else
            // TCP/IP.
            if (configPoco != null && configPoco.RtkNetwork != null)
            {
                configPoco.CorrectionDataSourceType = configPoco.RtkNetwork.MountPoint != null ? CorrectionDataSourceType.IpBase : CorrectionDataSourceType.Hybrid;
                configPoco.LinkParameterType = configPoco.RtkNetwork.Apn != null ? LinkParameterType.GSM : LinkParameterType.TCPIP;
            }
        }

        private void RtkBluetoothLayout_Click(object sender, System.EventArgs e)
        {
            Intent intent = new Intent(context, typeof(RtkBluetoothActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new RtkRtxParam
            {
                baseRover = BaseRover.Base,
                rtkRtxPoco = configPoco,
                typeActivity = this.GetType()
            }));
            this.StartActivityForResult(intent, AtomRequestCode.receiver_base_rtk_bluetooth);
        }

        private void RtkBluetoothCheck_Click(object sender, System.EventArgs e)
        {
            // Ticking without Bluetooth settings leaves the source fields unchanged, and Validate
            // then blocks save and start.
            this.CheckRtkBluetooth();

            // The source and link the Bluetooth screen writes for a base.
            if (configPoco != null && configPoco.RtkBluetooth != null)
            {
                configPoco.CorrectionDataSourceType = CorrectionDataSourceType.ExternalReceiverBluetooth;
                configPoco.LinkParameterType = LinkParameterType.BSI;
            }
        }

        private void CheckRtkRadio()
        {
            // Clearing all three boxes before setting one makes the checkboxes behave as a single
            // choice.
            UncheckAll();

            this.rtkRadioCheck.Checked = true;
        }

        private void CheckRtkNetwork()
        {
            UncheckAll();

            this.rtkNetworkCheck.Checked = true;
        }

        private void CheckRtkBluetooth()
        {
            UncheckAll();

            this.rtkBluetoothCheck.Checked = true;
        }

        private void UncheckAll()
        {
            this.rtkRadioCheck.Checked = false;
            this.rtkNetworkCheck.Checked = false;
            this.rtkBluetoothCheck.Checked = false;
        }

        private void antennaType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Maps the picked position to the list item and routes it through the property
                // setter, so a user pick cascades the same way as a programmatic one. The pick is
                // skipped when the position equals the spinner's Tag, and any exception is logged
                // rather than thrown. The other three ItemSelected handlers follow the same
                // pattern.
                if ((int)((sender as Spinner).Tag) != e.Position || (sender as Spinner).Tag == null)
                    this.SelectedAntennaTypeItem = AntennaTypeItems[e.Position];
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        private void antennaModel_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)((sender as Spinner).Tag) != e.Position || (sender as Spinner).Tag == null)
                    this.SelectedAntennaModelItem = AntennaModelItems[e.Position];
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        private void measureTo_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)((sender as Spinner).Tag) != e.Position || (sender as Spinner).Tag == null)
                    this.SelectedMeasureToItem = MeasureToItems[e.Position];
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        private void coorType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)((sender as Spinner).Tag) != e.Position || (sender as Spinner).Tag == null)
                    this.SelectedCoorTypeItem = CoorTypeItems[e.Position];
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        void ClearBaseSiteSetting()
        {
            this.longitude.AngleText = string.Empty;
            this.latitude.AngleText = string.Empty;
            this.height.DistanceText = string.Empty;
            this.north.DistanceText = string.Empty;
            this.east.DistanceText = string.Empty;
            this.elevation.DistanceText = string.Empty;
            this.x.DistanceText = string.Empty;
            this.y.DistanceText = string.Empty;
            this.z.DistanceText = string.Empty;
        }

        private bool IsAntennaParametersValid()
        {
            // Runs the checks in a fixed order and stops at the first failure, showing its alert.
            // The order is: a model is chosen; offsets are present for antennas that
            // IsDefinedAntenna reports; a measure-to is chosen; a height is entered; and the
            // height is in range.
            if (this.SelectedAntennaModelItem == null ||
                (this.SelectedAntennaModelItem != null && string.IsNullOrWhiteSpace(this.SelectedAntennaModelItem)))
            {
                BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Antenna_Parameters_Incomplete);
                return false;
            }

            if (AtomAntennaMethods.IsDefinedAntenna(context.Resources, SelectedAntennaTypeItem, SelectedAntennaModelItem))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.hOffset.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.vOffset.DistanceText))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Tape_Adjust_Null);
                    return false;
                }
            }

            if (string.IsNullOrWhiteSpace(this.SelectedMeasureToItem))
            {
                BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Need_Selecte);
                return false;
            }

            if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.antennaHeight.DistanceText))
            {
                BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Antenna_Height_Null);
                return false;
            }

            // For antennas that IsDefinedAntenna reports, the range check uses the typed
            // horizontal offset. Otherwise it uses the internal or external antenna info, chosen
            // by comparing the type with the Internal label, together with the measure-to choice.
            double antennaHeight = ValueParseMethods.DoubleParse(this.antennaHeight.DistanceText);
            if (AtomAntennaMethods.IsDefinedAntenna(context.Resources, SelectedAntennaTypeItem, SelectedAntennaModelItem))
            {
                if (!AtomValidateMethods.IsAntennaHeightInRange(context, context.Resources, ValueParseMethods.DoubleParse(hOffset.DistanceText), antennaHeight))
                {
                    return false;
                }
            }
            else if (!AtomValidateMethods.IsAntennaHeightInRange(context, context.Resources, SelectedAntennaTypeItem == context.Resources.GetString(Resource.String.Antenna_Type_Internal) ? antennaInfoInternal : antennaInfoExternal, SelectedMeasureToItem, antennaHeight))
            {
                return false;
            }

            return true;
        }

        private void save_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Save runs its steps in order and stops at the first failure: non-blank name,
                // Validate, then BaseConfig. BaseConfig rewrites configPoco's receiver and base
                // config from the form, and that change stays even if the overwrite dialog is
                // later cancelled.
                BaseMiscMethods.HideKeyboard(context, this.Activity.CurrentFocus);

                if (string.IsNullOrWhiteSpace(this.configName.Text))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Name_Can_Not_Empty);
                    return;
                }

                if (!this.Validate())
                    return;

                if (!this.BaseConfig())
                    return;

                string name = this.configName.Text.Trim();

                // The trimmed name is compared with the stored names. A match asks for
                // confirmation and then updates the stored config; otherwise a new one is added.
                if (BaseValidateMethods.IsStringExist(configList.Select(t => t.Name).ToList(), name))
                {
                    BasePopupMethods.AlertConfirm(context, Resource.String.Atom_Title_Warning, Resource.String.Atom_Rver_Config_SamenameConfirm, actionOk: () =>
                    {
                        this.UpdateConfig(name); return true;
                    });
                }
                else
                {
                    this.SaveConfig(name);
                }
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        void UpdateConfig(string name)
        {
            try
            {
                // Stamps the name and, when known, the receiver identity. LoadRtkRtx compares this
                // identity on a later load before keeping radio settings.
                configPoco.Name = name;

                if (instrumentProperty != null)
                {
                    configPoco.ReceiverName = instrumentProperty.Name;
                    configPoco.ReceiverSerialNumber = instrumentProperty.SerialNumber;
                }

                if (PlateauService.receiverService.UpdateBaseConfig(configPoco))
                {
                    BasePopupMethods.ToastShow(context, Resource.String.Atom_Rtk_Config_Update_Success);
                }
                else
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Update_Fail);
                    return;
                }
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        void SaveConfig(string name)
        {
            configPoco.Name = name;

            if (instrumentProperty != null)
            {
                configPoco.ReceiverName = instrumentProperty.Name;
                configPoco.ReceiverSerialNumber = instrumentProperty.SerialNumber;
            }

            // Only a successful add puts the config into configList, so a failed add can be
            // retried as a new save rather than as an overwrite.
            if (PlateauService.receiverService.AddBaseConfig(configPoco))
            {
                BasePopupMethods.ToastShow(context, Resource.String.Atom_Rtk_Config_Save_Success);

                this.configList.Add(configPoco);
            }
            else
            {
                BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Save_Fail);
            }
        }

        bool Validate()
        {
            // Each ticked source requires its settings object on configPoco. After that, at least
            // one of the three must exist, then the antenna checks run, then a base index is
            // required. Finally the three coordinates of the visible table must be present. A null
            // configPoco fails at the first check.
            if (this.rtkRadioCheck.Checked)
            {
                if (configPoco == null ||
                    (configPoco != null && configPoco.RtkRadio == null))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_RTKRadio_Not_Config);
                    return false;
                }
            }

            if (this.rtkNetworkCheck.Checked)
            {
                if (configPoco == null ||
                    (configPoco != null && configPoco.RtkNetwork == null))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Network_Not_Config);
                    return false;
                }
            }

            if (this.rtkBluetoothCheck.Checked)
            {
                if (configPoco == null ||
                    (configPoco != null && configPoco.RtkBluetooth == null))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Bluetooth_Not_Config);
                    return false;
                }
            }

            if (configPoco == null ||
                (configPoco != null && configPoco.RtkRadio == null &&
                    configPoco.RtkNetwork == null && configPoco.RtkBluetooth == null))
            {
                BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Need_Rtk_Config);
                return false;
            }

            if (!IsAntennaParametersValid())
            {
                return false;
            }

            if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(baseIndex.RangeText))
            {
                BasePopupMethods.AlertOK(context, Resource.String.Atom_Base_Config_Index_Not_Empty);
                return false;
            }

            // Only the table matching the selected coordinate type is checked. Fields in the
            // hidden tables may be empty.
            if (SelectedCoorTypeItem == this.Resources.GetString(Resource.String.Atom_Rtk_Config_Lat_Lon_Hgt))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.longitude.AngleText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.latitude.AngleText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.height.DistanceText))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rover_Config_Antenna_Position_Empty);
                    return false;
                }
            }
            else if (SelectedCoorTypeItem == this.Resources.GetString(Resource.String.Atom_Rtk_Config_North_East_Elevation))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.north.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.east.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.elevation.DistanceText))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rover_Config_Antenna_Position_Empty);
                    return false;
                }
            }
            else if (SelectedCoorTypeItem == this.Resources.GetString(Resource.String.Atom_Rtk_Config_X_Y_Z))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.x.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.y.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.z.DistanceText))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.Atom_Rover_Config_Antenna_Position_Empty);
                    return false;
                }
            }

            return true;
        }

        private void start_Click(object sender, System.EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(context, this.Activity.CurrentFocus);

                if (!this.Validate())
                    return;

                // Network reachability is checked only when the link goes over the internet.
                // Validate has already ensured configPoco is not null.
                if (configPoco.LinkParameterType == LinkParameterType.ConnectedOverInternet)
                {
                    if (!AtomValidateMethods.ValidateNetwork(context))
                        return;
                }

                if (!this.BaseConfig())
                    return;

                // The continuation is posted to the UI synchronization context, so it cannot run
                // before Show below returns. It always dismisses the dialog and then reports
                // success, a specific alert for a few result codes, or the generic failure alert.
                PlateauService.receiverService.StartRtkRtx(configPoco, PlateauService.instrumentService.CurrentInstrumentSerie, false).ContinueWith(t =>
                {
                    this.progressStart.Dismiss();

                    if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                    {
                        if (t.Result.IsSuccess())
                        {
                            BasePopupMethods.ToastShow(context, Resource.String.Atom_Base_Config_Send_Success);
                        }
                        else
                        {
                            // Each of these listed result codes maps to its own alert string. Any
                            // other failing code, and a task that did not run to completion, shows
                            // the generic send-failure alert.
                            if ((int)t.Result == 600)
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.Atom_RTK_BASE_601);
                            }
                            else if ((int)t.Result == 601)
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.Atom_RTK_BASE_602);
                            }
                            else if ((int)t.Result == 602)
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.Atom_RTK_BASE_603);
                            }
                            else if ((int)t.Result == 516)
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.Atom_RTK_BASE_633);
                            }
                            else if ((int)t.Result == 513)
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.Atom_RTK_BASE_634);
                            }
                            else
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.Atom_Base_Config_Send_Fail);
                            }
                        }
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.Atom_Base_Config_Send_Fail);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());

                this.progressStart.Show();
            }
            catch (System.Exception ex)
            {
                // Only a synchronous exception reaches here. The dialog is dismissed if it is
                // already showing, and the error is logged.
                if (this.progressStart.IsShowing)
                    this.progressStart.Dismiss();
                Logger(this).Error(ex.ToString());
            }
        }

        bool BaseConfig()
        {
            // Rebuilds configPoco's base config from the current form and returns false, after an
            // alert, on the first problem. The whole base config object is replaced, so values
            // stored only in the old one are not kept.
            if (instrumentProperty != null)
            {
                configPoco.ReceiverName = instrumentProperty.Name;
                configPoco.ReceiverSerialNumber = instrumentProperty.SerialNumber;
            }

            configPoco.baseConfig = new BaseConfig();
            configPoco.baseConfig.Antenna = new Antenna();
            configPoco.baseConfig.Antenna.AntennaModel = antennaInfoInternal;
            configPoco.baseConfig.Antenna.MeasureTo = AntennaModelConst.MeasureToList.GetRealName(this.Resources, SelectedMeasureToItem);
            configPoco.baseConfig.Antenna.AntennaHeight = ValueParseMethods.DoubleParse(antennaHeight.DistanceText);

            // ConfigureAntennaModel finishes the antenna from the selected type, model, measure-to
            // and offset texts. When it reports failure, the method returns false with the new
            // base config already assigned.
            if (!AtomAntennaMethods.ConfigureAntennaModel(configPoco.baseConfig.Antenna, context, SelectedAntennaTypeItem, SelectedAntennaModelItem, SelectedMeasureToItem,
                MeasureToItems, hOffset.DistanceText, vOffset.DistanceText, antennaHeight.DistanceText, antennaInfoInternal, antennaInfoExternal, measureMethods))
            {
                return false;
            }

            // With a model, the height offset comes from the model type code, measure-to and
            // height; without one, from the typed offsets. The result is negated and stored as
            // AntennaRealHeight.
            if (configPoco.baseConfig.Antenna.HasModel)
            {
                configPoco.baseConfig.AntennaRealHeight = -(PlateauService.antennaService.GetAntennaHeightOffset(configPoco.baseConfig.Antenna.AntennaModel.TypeCode, configPoco.baseConfig.Antenna.MeasureTo, configPoco.baseConfig.Antenna.AntennaHeight));
            }
            else
            {
                configPoco.baseConfig.AntennaRealHeight = -(PlateauService.antennaService.GetAntennaHeightOffset(configPoco.baseConfig.Antenna.HOffset, configPoco.baseConfig.Antenna.VOffset, configPoco.baseConfig.Antenna.AntennaHeight));
            }

            // Equals is used because double.NaN.Equals(double.NaN) is true while NaN == NaN is
            // false, so this catches a NaN offset.
            if (configPoco.baseConfig.AntennaRealHeight.Equals(double.NaN))
            {
                BasePopupMethods.AlertOK(context, Resource.String.Atom_Rtk_Config_Antenna_Height_Error);
                return false;
            }

            int index = 0;
            if (ValueParseMethods.IntTryParse(this.baseIndex.RangeText.Trim(), out index))
            {
                if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkRadio)
                {
                    string broadcastFormat = string.Empty;
                    if(configPoco.LinkParameterType == LinkParameterType.UseInternalRadio)
                    {
                        broadcastFormat = configPoco.RtkRadio.InternalRadio.BroadcastFormat;
                    }
                    else if(configPoco.LinkParameterType == LinkParameterType.UseExternalRadio)
                    {
                        broadcastFormat = configPoco.RtkRadio.ExternalRadio.BroadcastFormat;
                    }

                    // For CMR, CMR+ and RTCM 2.3 radio formats the index may not exceed 31. For
                    // example, 31 is stored and 32 is rejected with the wrong-index alert. Other
                    // formats and non-radio sources accept any integer that parses.
                    if (broadcastFormat == CorrectionDataFormatString.CMR || broadcastFormat == CorrectionDataFormatString.CMRPLUS || broadcastFormat == CorrectionDataFormatString.RTCM23)
                    {
                        if (index > 31)
                        {
                            BasePopupMethods.AlertOK(context, Resource.String.Atom_Base_Wrongful_Index);
                            return false;
                        }
                    }
                }

                configPoco.baseConfig.BaseIndex = index;
            }
            else
            {
                BasePopupMethods.AlertOK(context, Resource.String.Atom_Base_Config_Index_Error);
                return false;
            }

            // The site position comes from currPoint, not from the display fields. Only a point
            // loaded through LoadPoint reaches the saved config.
            configPoco.baseConfig.BaseSiteName = this.baseSite.Text.Trim();
            configPoco.baseConfig.BaseSiteType = AtomTypeParseMethods.GetCoordinateTypeByString(this.Resources, this.SelectedCoorTypeItem);
            configPoco.baseConfig.Longitude = this.currPoint.Longitude;
            configPoco.baseConfig.Latitude = this.currPoint.Latitude;
            configPoco.baseConfig.Height = this.currPoint.Height;

            return true;
        }

        private void stop_Click(object sender, System.EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(context, this.Activity.CurrentFocus);

                // The dialog is shown before the requests start. The first request sends the
                // config from GetDefaultBasePoco with a final argument of true. Its continuation
                // then calls StopRTK whatever that first outcome was, and only StopRTK's result
                // decides between the success toast and the failure alert.
                progressStop.Show();

                PlateauService.receiverService.StartRtkRtx(GetDefaultBasePoco(), PlateauService.instrumentService.CurrentInstrumentSerie, true).ContinueWith(t =>
                {
                    PlateauService.receiverService.StopRTK().ContinueWith(x =>
                    {
                        progressStop.Dismiss();

                        if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                        {
                            if (x.Result)
                            {
                                BasePopupMethods.ToastShow(context, Resource.String.Atom_Base_Stop_Success);
                            }
                            else
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.Atom_Base_Stop_Fail);
                            }
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(context, Resource.String.Atom_Base_Stop_Fail);
                        }
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (System.Exception ex)
            {
                if (progressStop.IsShowing)
                    progressStop.Dismiss();
                Logger(this).Error(ex.ToString());
            }
        }

        RtkRtxPoco GetDefaultBasePoco()
        {
            // Builds a minimal base config that keeps the current source and link but fills other
            // values from the receiver's capability lists or fixed values. Any exception is logged
            // and the partly filled object is still returned, so the caller always gets a non-null
            // config.
            RtkRtxPoco basePoco = new RtkRtxPoco();
            try
            {
                if (configPoco != null && configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkRadio)
                {
                    basePoco.CorrectionDataSourceType = CorrectionDataSourceType.RtkRadio;
                    basePoco.RtkRadio = new RTKRadioPoco();

                    if (configPoco.LinkParameterType == LinkParameterType.UseInternalRadio)
                    {
                        basePoco.LinkParameterType = LinkParameterType.UseInternalRadio;
                        basePoco.RtkRadio.InternalRadio = new InternalRadioPoco();

                        if (instrumentCapbility != null)
                        {
                            if (instrumentCapbility.SupportedRadioChannels.Count > 0)
                                basePoco.RtkRadio.InternalRadio.RadioChannel = instrumentCapbility.SupportedRadioChannels[0];

                            // On R8 receivers, the RTCM 2.1, 2.2 and 2.3 formats are filtered out
                            // and the first remaining format is used; other series take the first
                            // supported format. If nothing remains, ElementAt(0) throws and is
                            // caught below. The external radio and network branches choose their
                            // formats the same way.
                            if (instrumentCapbility.SupportedRadioBaseDataFormats.Count > 0)
                                basePoco.RtkRadio.InternalRadio.BroadcastFormat = PlateauService.instrumentService.CurrentInstrumentSerie == global::Services.Pcl.Utils.InstrumentSeries.R8 ? instrumentCapbility.SupportedRadioBaseDataFormats.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ElementAt(0) : instrumentCapbility.SupportedRadioBaseDataFormats.ElementAt(0);
                        }
                    }
                    else if (configPoco.LinkParameterType == LinkParameterType.UseExternalRadio)
                    {
                        basePoco.LinkParameterType = LinkParameterType.UseExternalRadio;
                        basePoco.RtkRadio.ExternalRadio = new ExternalRadioPoco();

                        if (instrumentCapbility != null)
                        {
                            basePoco.RtkRadio.ExternalRadio.BroadcastFormat = PlateauService.instrumentService.CurrentInstrumentSerie == global::Services.Pcl.Utils.InstrumentSeries.R8 ? instrumentCapbility.SupportedRadioBaseDataFormats.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ElementAt(0) : instrumentCapbility.SupportedRadioBaseDataFormats.ElementAt(0);
                        }

                        // External radio serial settings are fixed here rather than copied from
                        // the current config.
                        basePoco.RtkRadio.ExternalRadio.port = 1;
                        basePoco.RtkRadio.ExternalRadio.rate = BaudRate.BR_9600;
                        basePoco.RtkRadio.ExternalRadio.bits = CharSize.Eight;
                        basePoco.RtkRadio.ExternalRadio.parity = Parity.None;
                        basePoco.RtkRadio.ExternalRadio.stopbits = StopBits.None;
                    }
                }
                else if (configPoco != null && configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkNetwork)
                {
                    basePoco.CorrectionDataSourceType = CorrectionDataSourceType.RtkNetwork;
                    basePoco.RtkNetwork = new RtkNetworkPoco();
                    if (configPoco.LinkParameterType == LinkParameterType.ConnectedOverCell)
                    {
                        basePoco.LinkParameterType = LinkParameterType.ConnectedOverCell;
                        basePoco.RtkNetwork.Apn = "cmnet";
                    }
                    else if (configPoco.LinkParameterType == LinkParameterType.ConnectedOverInternet)
                    {
                        basePoco.LinkParameterType = LinkParameterType.ConnectedOverInternet;
                    }

                    // The network endpoint and credentials are copied from the current config, so
                    // this branch reads configPoco.RtkNetwork.
                    basePoco.RtkNetwork.Ip = configPoco.RtkNetwork.Ip;
                    basePoco.RtkNetwork.Port = configPoco.RtkNetwork.Port;
                    basePoco.RtkNetwork.UserName = configPoco.RtkNetwork.UserName;
                    basePoco.RtkNetwork.Password = configPoco.RtkNetwork.Password;

                    if (configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkNetwork)
                    {
                        if (instrumentCapbility != null)
                        {
                            basePoco.RtkNetwork.BroadcastFormat = PlateauService.instrumentService.CurrentInstrumentSerie == global::Services.Pcl.Utils.InstrumentSeries.R8 ? instrumentCapbility.SupportedDirectIPBaseDataFormats.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ElementAt(0) : instrumentCapbility.SupportedDirectIPBaseDataFormats.ElementAt(0);
                        }
                    }
                }
                else if (configPoco != null && configPoco.CorrectionDataSourceType == CorrectionDataSourceType.RtkBluetooth)
                {
                    // Bluetooth keeps the config's source and link types but uses a fixed device
                    // entry, not the paired device from the current config.
                    basePoco.LinkParameterType = configPoco.LinkParameterType;
                    basePoco.CorrectionDataSourceType = configPoco.CorrectionDataSourceType;
                    basePoco.RtkBluetooth = new RtkBluetoothPoco();

                    basePoco.RtkBluetooth.SelectedDevice = new DevicePoco();
                    basePoco.RtkBluetooth.SelectedDevice.Name = string.Empty;
                    basePoco.RtkBluetooth.SelectedDevice.MacAddress = "11:22:33:44:55:66";
                    basePoco.RtkBluetooth.BroadcastFormat = PlateauService.instrumentService.CurrentInstrumentSerie == global::Services.Pcl.Utils.InstrumentSeries.R8 ? instrumentCapbility.SupportedBluetoothBaseDataFormats.Where(t => t != CorrectionDataFormatString.RTCM21 && t != CorrectionDataFormatString.RTCM22 && t != CorrectionDataFormatString.RTCM23).ElementAt(0) : instrumentCapbility.SupportedBluetoothBaseDataFormats.ElementAt(0);
                }
                else
                {
                    // Any other source, or a null configPoco, yields a config with no correction
                    // source.
                    basePoco.CorrectionDataSourceType = CorrectionDataSourceType.NotSet;
                }

                // The antenna keeps the internal model and the current measure-to choice. Height,
                // index, site name and site type are fixed values.
                basePoco.baseConfig = new BaseConfig();
                basePoco.baseConfig.Antenna = new Antenna();
                basePoco.baseConfig.Antenna.AntennaModel = this.antennaInfoInternal;
                basePoco.baseConfig.Antenna.MeasureTo = AntennaModelConst.MeasureToList.GetRealName(this.Resources, SelectedMeasureToItem);
                basePoco.baseConfig.Antenna.AntennaHeight = 2;

                basePoco.baseConfig.BaseIndex = 1;
                basePoco.baseConfig.BaseSiteName = "1";
                basePoco.baseConfig.BaseSiteType = AtomTypeParseMethods.GetCoordinateTypeByString(this.Resources, Resources.GetString(Resource.String.Atom_Rtk_Config_Lat_Lon_Hgt));
                // The position is read from the receiver's reference station using the current
                // config's antenna heights. With no point available, all three coordinates are
                // zero.
                PointPoco pointPoco = PlateauService.surveyService.GetPoint(configPoco.baseConfig.Antenna.AntennaHeight, configPoco.baseConfig.AntennaRealHeight, PlateauService.receiverService.ReferenceStation, false, null, null, null);

                if (pointPoco != null)
                {
                    basePoco.baseConfig.Longitude = pointPoco.Longitude;
                    basePoco.baseConfig.Latitude = pointPoco.Latitude;
                    basePoco.baseConfig.Height = pointPoco.Height;
                }
                else
                {
                    basePoco.baseConfig.Longitude = 0;
                    basePoco.baseConfig.Latitude = 0;
                    basePoco.baseConfig.Height = 0;
                }
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }

            return basePoco;
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // Each link editor returns its edited config as JSON under NavBackKey. It replaces
            // configPoco wholesale and ticks the matching box. A non-OK result changes nothing,
            // and any exception, such as missing extras, is logged.
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (requestCode == AtomRequestCode.receiver_base_rtk_radio)
                {
                    if (resultCode == (int)Result.Ok)
                    {
                        RtkRtxPoco backConfigPoco = JsonConvert.DeserializeObject<RtkRtxPoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        this.configPoco = backConfigPoco;

                        this.CheckRtkRadio();
                    }
                }
                else if (requestCode == AtomRequestCode.receiver_base_rtk_network)
                {
                    if (resultCode == (int)Result.Ok)
                    {
                        RtkRtxPoco backConfigPoco = JsonConvert.DeserializeObject<RtkRtxPoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        this.configPoco = backConfigPoco;

                        this.CheckRtkNetwork();
                    }
                }
                else if (requestCode == AtomRequestCode.receiver_base_rtk_bluetooth)
                {
                    if (resultCode == (int)Result.Ok)
                    {
                        RtkRtxPoco backConfigPoco = JsonConvert.DeserializeObject<RtkRtxPoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        this.configPoco = backConfigPoco;

                        this.CheckRtkBluetooth();
                    }
                }
                else if (requestCode == AtomRequestCode.receiver_base_select)
                {
                    if (resultCode == (int)Result.Ok)
                    {
                        // The manager returns only a name. The full config is fetched from the
                        // service and loaded like the default one.
                        NamePoco namePoco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        RtkRtxPoco rtkRtxPoco = PlateauService.receiverService.GetBaseConfig(namePoco);

                        LoadConfig(rtkRtxPoco);
                    }
                }
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        private void StartPointFragment_OnLoadPoint(PointPoco obj)
        {
            this.LoadPoint(obj);
        }

        private System.Tuple<double, double, bool, JobPoco> StartPointFragment_OnBeforeMeasureBase()
        {
            try
            {
                // Supplies the start point fragment with the antenna height, the negated height
                // correction, the grid flag and the job before it measures. It returns null when
                // the antenna settings fail validation or an exception occurs.
                if (!IsAntennaParametersValid())
                {
                    return null;
                }

                double antennaHeight = ValueParseMethods.DoubleParse(this.antennaHeight.DistanceText);
                double heightCorr = -PlateauService.positionService.GetHeightCorrection();

                return new Tuple<double, double, bool, JobPoco>(antennaHeight, heightCorr, isGridCoor, jobPoco);
            }
            catch (System.Exception ex)
            {
                Logger(this).Error(ex.ToString());
                return null;
            }
        }

        void GetAntennaAndAntennRealHeight(double baseAntennaHeight, out Antenna antenna, out double antennaRealHeight)
        {
            // Builds a fresh antenna from the form, like BaseConfig. The reduced height, however,
            // uses the baseAntennaHeight passed in, while the antenna's own AntennaHeight still
            // comes from the height field.
            antenna = new Antenna();
            antenna.MeasureTo = AntennaModelConst.MeasureToList.GetRealName(this.Resources, SelectedMeasureToItem);
            antenna.AntennaHeight = ValueParseMethods.DoubleParse(antennaHeight.DistanceText);

            AtomAntennaMethods.ConfigureAntennaModel(antenna, context, SelectedAntennaTypeItem, SelectedAntennaModelItem, SelectedMeasureToItem,
                MeasureToItems, hOffset.DistanceText, vOffset.DistanceText, antennaHeight.DistanceText, antennaInfoInternal, antennaInfoExternal, measureMethods);

            if (antenna.HasModel)
            {
                antennaRealHeight = -(PlateauService.antennaService.GetAntennaHeightOffset(antenna.AntennaModel.TypeCode, AntennaModelConst.MeasureToList.GetRealName(this.Resources, SelectedMeasureToItem), baseAntennaHeight));
                return;
            }
            else
            {
                antennaRealHeight = -(PlateauService.antennaService.GetAntennaHeightOffset(antenna.HOffset, antenna.VOffset, baseAntennaHeight));
            }
        }

        void SaveAntennaRecord(Antenna antenna, double antennaRealHeight)
        {
            // Runs only with an active job and known instrument properties. A record is added only
            // when none exists under the name derived from serial, antenna id and reduced height,
            // so repeated measurements with the same setup share one record.
            if (PlateauService.jobService.ActiveJob != null && instrumentProperty != null)
            {
                string antennaId = AtomAntennaMethods.GetAntennaId(antenna).ToString(CultureInfo.InvariantCulture);

                if (PlateauService.dataEnvironmentService.GetAntennaRecord(ServiceMethod.GetAntennaRecordName(instrumentProperty.SerialNumber, antennaId, antennaRealHeight), PlateauService.jobService.ActiveJob) == null)
                {
                    PlateauService.dataEnvironmentService.AddAntennaRecord(new AntennaRecord
                    {
                        ReceiverSerialNumber = instrumentProperty.SerialNumber,
                        AntennaType = antenna.AntennaModel == null ? string.Empty : antenna.AntennaModel.Name,
                        AntennaSerialNumber = antenna.IsInternal ? instrumentProperty.AntennaSerialNumber : string.Empty,
                        AntennaNumber = antennaId,
                        AntennaMeasurementMethod = antenna.MeasureTo,
                        AntennaMethod = antenna.MeasureMethodOriginal.Last().ToString(),
                        AntennaTapeAdjustment = 0,
                        AntennaHorizontalOffset = antenna.HasModel
                                                                          ? PlateauService.antennaService.GetHOffsetWithMethod(antenna.AntennaModel.TypeCode, antenna.MeasureTo)
                                                                          : antenna.HOffset,
                        AntennaVerticalOffset = antenna.HasModel
                                                                        ? PlateauService.antennaService.GetVOffsetWithMethod(antenna.AntennaModel.TypeCode, antenna.MeasureTo)
                                                                        : antenna.VOffset,
                        MeasureHeight = antenna.AntennaHeight,
                        MeasurementType = MeasureTypeString.RAW,
                        ReducedHeight = antennaRealHeight,
                        TimeStamp = DateTime.UtcNow,
                    }, PlateauService.jobService.ActiveJob);
                }
            }
        }

        private void StartPointFragment_OnLoadMeasuredBaseSite(PointPoco pointLoad, double baseAntennaHeight)
        {
            try
            {
                // Requires a point with numeric latitude and longitude. Otherwise the callback
                // does nothing.
                if (pointLoad != null && !double.IsNaN(pointLoad.Latitude) && !double.IsNaN(pointLoad.Longitude))
                {
                    double antennaRealHeight;
                    Antenna antenna;
                    GetAntennaAndAntennRealHeight(baseAntennaHeight, out antenna, out antennaRealHeight);

                    SaveAntennaRecord(antenna, antennaRealHeight);

                    // Reduces the measured height by the height correction and the antenna's
                    // reduced height. For example, a height of 100.0 with a correction of 0.5 and
                    // a reduced height of -2.0 becomes 100.0 - 0.5 + 2.0 = 101.5.
                    pointLoad.Height = pointLoad.Height - PlateauService.positionService.GetHeightCorrection() - antennaRealHeight;

                    // The corrected geodetic position is converted in the default CRS to WGS84
                    // Cartesian X, Y and Z.
                    double[] coords = PlateauService.coordSysService.Transform(PlateauService.coordSysService.DefaultCrs, new double[] { pointLoad.Latitude, pointLoad.Longitude, pointLoad.Height }, CoordinateTypes.Cct_Lat_Long_Hgt, CoordinateTypes.Cct_XYZ_M_Wgs84);
                    pointLoad.X = coords[0];
                    pointLoad.Y = coords[1];
                    pointLoad.Z = coords[2];

                    string tempName = "BaseSite_";
                    // A blank site name, or one already containing the prefix, gives "BaseSite_"
                    // plus a random number from 0 to 9999. Otherwise the typed name is used, so
                    // "Pier" could become "Pier_4821". Collisions with existing names are not
                    // checked here.
                    if (string.IsNullOrWhiteSpace(this.baseSite.Text) || this.baseSite.Text.Contains(tempName))
                    {
                        pointLoad.Name = tempName + new Random().Next(10000);
                    }
                    else
                    {
                        pointLoad.Name = this.baseSite.Text + "_" + new Random().Next(10000);
                    }

                    // With an active job, the point is tagged as an observed base site and placed
                    // in the dataset for that source type. Grid coordinates are added only for
                    // grid jobs, and the point is saved. If linking the GPS position names fails,
                    // the method returns before saving or showing the point.
                    if (jobPoco != null)
                    {
                        pointLoad.Code = string.Empty;
                        pointLoad.SourceType = FeatureSourceType.ObservedRAW;
                        pointLoad.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(pointLoad.SourceType, jobPoco.DataSetList);

                        if (isGridCoor)
                        {
                            double[] temps = PlateauService.coordSysService.Transform(crs, new double[] { pointLoad.Latitude, pointLoad.Longitude, pointLoad.Height }, CoordinateTypes.Cct_Lat_Long_Hgt, CoordinateTypes.Cct_NE_M_ELEV_M);
                            pointLoad.North = temps[0];
                            pointLoad.East = temps[1];
                            pointLoad.Elevation = temps[2];
                        }

                        pointLoad.PointCreationType = PointCreationType.BaseSite;
                        pointLoad.NumberOfPositionsUsed = 1;

                        if (!AtomPositionMethods.ConfigGpsPositionLinkNames(context, pointLoad, new AntennaPoco() { antenna = antenna }))
                        {
                            return;
                        }

                        PlateauService.dataService.SavePoint(pointLoad, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor, antennaRealHeight);
                    }

                    this.LoadPoint(pointLoad);
                }
            }
            catch (Exception ex)
            {
                Logger(this).Error(ex.ToString());
            }
        }

        void LoadPoint(PointPoco pointLoad)
        {
            // Writes all nine coordinate fields and the name using the invariant culture, then
            // makes this point currPoint. BaseConfig later stores its longitude, latitude and
            // height.
            this.baseSite.Text = pointLoad.Name;

            this.north.DistanceText = pointLoad.North.ToString(CultureInfo.InvariantCulture);
            this.east.DistanceText = pointLoad.East.ToString(CultureInfo.InvariantCulture);
            this.elevation.DistanceText = pointLoad.Elevation.ToString(CultureInfo.InvariantCulture);
            this.latitude.AngleText = pointLoad.Latitude.ToString(CultureInfo.InvariantCulture);
            this.longitude.AngleText = pointLoad.Longitude.ToString(CultureInfo.InvariantCulture);
            this.height.DistanceText = pointLoad.Height.ToString(CultureInfo.InvariantCulture);
            this.x.DistanceText = pointLoad.X.ToString(CultureInfo.InvariantCulture);
            this.y.DistanceText = pointLoad.Y.ToString(CultureInfo.InvariantCulture);
            this.z.DistanceText = pointLoad.Z.ToString(CultureInfo.InvariantCulture);

            this.currPoint = pointLoad;
        }
    }
}
