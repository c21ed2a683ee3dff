/*
 * Runs the GNSS survey panel for point, control point, offset and continuous measurements, chosen
 * by the SurveyGnssParam read from the fragment arguments. Measure checks the inputs.
 * MeasureHandler then either asks for an epoch-averaged position, with a progress dialog and a
 * cancel token, or takes one instant position. Both paths reach GetPositionResult, which applies
 * offsets and hands the point to a tolerance check that is given SurveySavePoint as its save
 * callback. Timers fire off the UI thread and marshal back to re-enable the measure button after a
 * freeze, advance epoch progress and drive continuous surveys. Stop-and-go raw logging opens a
 * segment before each epoch measurement and closes it after.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Misc;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;
using AtomConst = App.Droid.Utils.AtomConst;
using AtomMiscMethods = App.Droid.Methods.AtomMiscMethods;
using AtomPocoMethods = App.Droid.Methods.AtomPocoMethods;
using AtomPositionMethods = App.Droid.Methods.AtomPositionMethods;
using AtomRequestCode = App.Droid.Utils.AtomRequestCode;
using AtomTrialMethods = App.Droid.Methods.AtomTrialMethods;
using AtomViewMethods = App.Droid.Methods.AtomViewMethods;
using AudioMethods = App.Droid.Utils.AudioMethods;
using CalcDistanceAzimuthType = App.Droid.Utils.CalcDistanceAzimuthType;
using CogoCalcDistanceAzimuthParam = App.Droid.Utils.CogoCalcDistanceAzimuthParam;
using PointCode = Services.Pcl.Poco.PointCode;
using PointPoco = Services.Pcl.Poco.PointPoco;
using SurveyGnssParam = App.Droid.Utils.SurveyGnssParam;
using SurveyGnssType = App.Droid.Utils.SurveyGnssType;
using SurveyPurpose = App.Droid.Utils.SurveyPurpose;
using AtomAntennaMethods = App.Droid.Methods.AtomAntennaMethods;
using PlateauService = App.Droid.Utils.PlateauService;
using ActivityNavParam = App.Droid.Utils.ActivityNavParam;

namespace App.Droid.Fragments
{
    /// <summary>
    /// The overrides below fill the base fragment's lifecycle hooks. FindViews must have run before
    /// InitFields, InitConfig and InitViews, because they read the view fields and adapters it
    /// sets. surveyParam must be set before InitFields, which reads its survey type to decide
    /// whether to build the continuous timers. DestroyEvents and DestroyObjects undo the
    /// subscriptions and end any pending work.
    /// </summary>
    public class SurveyOperationFragment : AtomBaseFragment
    {
        /// <summary>
        /// Each TableRow field is the row that holds the input declared next to it. The visibility
        /// helpers switch whole rows, so a label and its input always appear or vanish together.
        /// </summary>
        private TableRow offsetTypeRow;
        private Spinner offsetSurveyType;
        private TableRow offsetNorthRow;
        private DistanceEditText offsetNorth;
        private TableRow offsetEastRow;
        private DistanceEditText offsetEast;
        private TableRow offsetGridDistanceRow;
        private DistanceEditText offsetGridDistance;
        private TableRow offsetGridAzimuthRow;
        private AngleEditText offsetGridAzimuth;
        private ImageButton offsetGridAzimuthGet;
        private TableRow offsetUpRow;
        private DistanceEditText offsetUp;
        private TableRow continuousTypeRow;
        private Spinner continuousSurveyType;
        private TableRow continuousTimeIntervalRow;
        private RangeEditText continuousTimeInterval;
        private TableRow continuousElapseTimeRow;
        private TextView continuousElapseTime;
        private TableRow continuousDistanceRow;
        private DistanceEditText continuousDistance;
        private TableRow continuousCoveredDistanceRow;
        private DistanceTextView continuousCoveredDistance;
        private TableRow pointNameRow;
        private EditText pointName;
        private TableRow pointCodeRow;
        private AutoCompleteTextView pointCode;
        private TableRow epochesRow;
        private RangeEditText epoches;
        private TableRow logRawDataRow;
        private CheckBox logRawDataCheck;
        private TableRow logRawDataFileRow;
        private TextView logRawDataFile;
        private Button measure;

        /// <summary>
        /// Starts one past FreezeThreshold so the show timer, which only acts when the count equals
        /// the threshold exactly, does nothing until FreezeSurvey resets the count to 0. After a
        /// freeze the button re-enables about FreezeThreshold seconds later, at one tick per
        /// second.
        /// </summary>
        private int freezeCount = AtomConst.FreezeThreshold + 1;

        /// <summary>
        /// Each adapter is built in FindViews over the list field that follows it.
        /// BaseCollectionMethods is always given a list and its adapter together, so the stored
        /// items and the shown items change in step.
        /// </summary>
        private ArrayAdapter<string> offsetSurveyTypeAdapter;
        private List<string> offsetSurveyTypeItems = new List<string>();

        private ArrayAdapter<string> continuousSurveyTypeAdapter;
        private List<string> continuousSurveyTypeItems = new List<string>();

        private ArrayAdapter<PointCode> pointCodeAdapter;
        private List<PointCode> pointCodeItems = new List<PointCode>();

        /// <summary>
        /// Deserialized from the fragment arguments in OnCreateView. Its surveyType selects the
        /// visible rows, the timers that InitFields builds, the measurement path in MeasureHandler,
        /// and the flag and creation type of saved points. Its purpose decides whether
        /// OnMeasureAndSelectPoint fires after a save.
        /// </summary>
        private SurveyGnssParam surveyParam;
        /// <summary>
        /// Read in InitConfig and again in every OnResume. Its point code list is sorted, added to
        /// and removed from in place. SaveJob writes its last point name, and it is the only method
        /// here that persists the job.
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// Loaded for the current instrument series in InitConfig. The antenna settings handler
        /// creates one when none was loaded, and otherwise replaces only its antenna, so the rest
        /// of the loaded object stays. Its antenna height and height offset go into every GetPoint
        /// and SavePoint call.
        /// </summary>
        private AntennaPoco antennaPoco;

        /// <summary>
        /// Set through the ref argument of GetCrs and passed unchanged to every GetPoint and
        /// SavePoint call.
        /// </summary>
        private bool isGridCoor = false;
        /// <summary>
        /// Kept as fields because the point is saved later, from the tolerance check callback, and
        /// SurveySavePoint copies them onto offset points. offsetAzimuth holds degrees as typed.
        /// MeasureHandler converts it to radians in a local variable.
        /// </summary>
        private double offsetAzimuth = 0;
        private double offsetHDistance, offsetVDistance;

        /// <summary>
        /// measurePointShowTimer runs for the fragment's whole life and only unfreezes.
        /// measureWithEpochsTimer runs only while an epoch measurement is pending. Both are
        /// System.Timers.Timer instances without a synchronizing object, so they fire on pool
        /// threads, and their handlers touch views only through RunOnUiThread.
        /// </summary>
        private System.Timers.Timer measurePointShowTimer, measureWithEpochsTimer;

        /// <summary>
        /// Built only when the survey type is continuous. For other types they stay null, and
        /// DestroyEvents checks for that before unhooking them.
        /// </summary>
        private System.Timers.Timer continuousTimer, continuousStatisticsTimer;

        /// <summary>
        /// Hold the name and code set through PointName and PointCode while the views do not exist
        /// yet.
        /// </summary>
        private string pointNameText = string.Empty;
        private string pointCodeText = string.Empty;
        private PointPoco continuousFirstPoint;

        /// <summary>
        /// Replaced by each epoch measurement. Cancelling it is how DestroyObjects and the progress
        /// dialog's cancel stop the pending GetPoint request.
        /// </summary>
        private CancellationTokenSource cancelTokenSrcCtrlPt;
        /// <summary>
        /// progressEpoches shows epoch progress and calls CancelMeasureCtrlPoint when the user
        /// cancels it. progressStop is shown while raw logging is being stopped and is dismissed at
        /// the start of each stop continuation.
        /// </summary>
        private ProgressDialogView progressEpoches, progressStop;

        /// <summary>
        /// Set by the hosting code. Each is raised with ?.Invoke, so an unattached Func yields
        /// null. With OnGetLastPoint or OnGetLastContinuousPoint unattached, null is what reaches
        /// the covered-distance calculation.
        /// </summary>
        public event Func<PointPoco> OnGetLastContinuousPoint;
        public event Action<PointPoco> OnSetLastContinuousPoint;
        public event Func<PointPoco> OnGetLastPoint;
        public event Action OnUnFreezePosition;
        public event Action<PointPoco, bool> OnDoAfterSavePointForPosition;
        public event Action<PointPoco> OnMeasureAndSelectPoint;
        public event Action OnStartContinuousDistanceMonitor, OnStopContinuousDistanceMonitor;
        public event Func<bool> OnIsPosReporting;
        public event Action<bool, bool> OnInvokeCamera;

        public override void OnCreate(Bundle savedInstanceState)
        {
            // instrumentType is read before the base OnCreate runs. StartStopAndGoLog and
            // StopStopAndGoLog pass it to the antenna height lookup.
            instrumentType = PlateauService.utilService.GetInstrumentType();
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The argument holds a JSON-serialized SurveyGnssParam under NavToKey. It is assigned
            // before the base call, and the later hooks read surveyParam.surveyType without a null
            // check, so the argument must be present.
            surveyParam = JsonConvert.DeserializeObject<SurveyGnssParam>(Arguments.GetString(ConstValue.NavToKey));
            return base.OnCreateView(inflater, container, savedInstanceState);
        }
        public override void OnResume()
        {
            // The checkbox only mirrors the receiver's state. A click on the row starts or stops
            // logging, and the box itself is not clickable.
            logRawDataCheck.Checked = PlateauService.instrumentService.IsReady && PlateauService.receiverService.LoggingState.IsLogging && PlateauService.receiverService.LoggingState.SurveyType == AtomConst.StopAndGoSurvey;
            // The job is fetched again on each resume and replaces the instance that InitConfig
            // read. Code and name changes made from then on go to the job that is now active.
            jobPoco = PlateauService.jobService.GetActiveJob();
            // When the receiver reports a fast static session waiting to continue, its log session
            // is resumed before the base resume runs.
            if (PlateauService.receiverService.IsContinueFastStatic)
            {
                PlateauService.receiverService.ContinueStaticLogSession();
            }
            base.OnResume();
        }
        /// <summary>
        /// Each timer is unhooked before it is stopped, and UI handlers are removed only when their
        /// view was found. The services are reached through static members, so the -= is what keeps
        /// them from holding this fragment and calling it after it is gone.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (PlateauService.antennaService != null)
            {
                PlateauService.antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }
            if (measurePointShowTimer != null)
            {
                measurePointShowTimer.Elapsed -= measurePointShowTimer_Elapsed;
                measurePointShowTimer.Stop();
            }
            if (measureWithEpochsTimer != null)
            {
                measureWithEpochsTimer.Elapsed -= measureWithEpochsTimer_Elapsed;
                measureWithEpochsTimer.Stop();
            }
            if (continuousTimer != null)
            {
                continuousTimer.Elapsed -= ContinuousTimer_Elapsed;
                continuousTimer.Stop();
            }
            if (continuousStatisticsTimer != null)
            {
                continuousStatisticsTimer.Elapsed -= ContinuousStatisticsTimer_Elapsed;
                continuousStatisticsTimer.Stop();
            }
            if (PlateauService.receiverService != null)
            {
                PlateauService.receiverService.OnLogInfoUpdate -= instrumentService_OnLogInfoUpdate;
            }
            PlateauService.positionService.PositionSourceChanged -= positionService_PositionSourceChanged;
            if (offsetSurveyType != null)
            {
                offsetSurveyType.ItemSelected -= offsetSurveyType_ItemSelected;//when use setSelection(value) to change selection, this event will be excuted.
            }
            if (offsetGridAzimuthGet != null)
            {
                offsetGridAzimuthGet.Click -= surveyOffsetGridAzimuthGet_Click;
            }
            if (continuousSurveyType != null)
            {
                continuousSurveyType.ItemSelected -= ContinuousSurveyType_ItemSelected;
            }
            if (pointCode != null)
            {
                pointCode.TextChanged -= surveyPointCode_TextChanged;
                pointCode.ItemClick -= surveyPointCode_ItemClick;
                pointCode.Click -= surveyPointCode_Click;
                pointCode.LongClick -= surveyPointCode_LongClick;
            }
            if (logRawDataCheck != null)
            {
                logRawDataCheck.CheckedChange -= LogRawDataCheck_CheckedChange;
            }
            if (measure != null)
            {
                measure.Click -= surveyMeasure_Click;
            }
        }
        /// <summary>
        /// Dismisses both dialogs so neither outlives the fragment. Cancelling the latest token
        /// source stops an epoch measurement that is still pending.
        /// </summary>
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(offsetSurveyTypeAdapter);
            BaseDisposeMethods.DisposeAdapter(pointCodeAdapter);
            if (progressEpoches != null)
            {
                progressEpoches.Dismiss();
            }
            if (progressStop != null)
            {
                progressStop.Dismiss();
            }
            if (cancelTokenSrcCtrlPt != null)
            {
                cancelTokenSrcCtrlPt.Cancel();
            }
        }

        protected override View Inflat(ViewGroup container)
        {
            // attachToRoot is false, so the view is returned unattached and is added to the
            // container by the fragment machinery.
            return inflater.Inflate(Resource.Layout.SurveyOperation, container, false);
        }
        protected override void FindViews()
        {
            offsetTypeRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyOffsetTypeRow);
            offsetSurveyType = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.SurveyOffsetType);
            // The spinner adapter wraps OffsetSurveyTypeItems, which InitFields fills. The
            // drop-down rows use a different layout from the closed spinner.
            offsetSurveyTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.SpinnerTextWhite, OffsetSurveyTypeItems);
            offsetSurveyTypeAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropdownBlack);
            offsetSurveyType.Adapter = offsetSurveyTypeAdapter;

            offsetNorthRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyOffsetNorthRow);
            offsetNorth = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.SurveyOffsetNorth);
            offsetEastRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyOffsetEastRow);
            offsetEast = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.SurveyOffsetEast);

            offsetGridDistanceRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyOffsetGridDistanceRow);
            offsetGridDistance = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.SurveyOffsetGridDistance);
            offsetGridAzimuthRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyOffsetGridAzimuthRow);
            offsetGridAzimuth = BaseViewMethods.FindViewById<AngleEditText>(viewList, view, Resource.Id.SurveyOffsetGridAzimuth);
            offsetGridAzimuthGet = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.SurveyOffsetGridAzimuthGet);
            offsetUpRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyOffsetUpRow);
            offsetUp = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.SurveyOffsetUp);

            continuousTypeRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyContinuousTypeRow);
            continuousSurveyType = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.SurveyContinuousType);
            continuousSurveyTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.SpinnerTextWhite, ContinuousSurveyTypeItems);
            continuousSurveyTypeAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropdownBlack);
            continuousSurveyType.Adapter = continuousSurveyTypeAdapter;

            continuousTimeIntervalRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyContinuousTimeIntervalRow);
            continuousTimeInterval = BaseViewMethods.FindViewById<RangeEditText>(viewList, view, Resource.Id.SurveyContinuousTimeInterval);
            // Only the digits 0 to 9 are accepted, so the interval cannot be typed with a sign or
            // a decimal point and is read as a whole number of seconds.
            continuousTimeInterval.KeyListener = DigitsKeyListener.GetInstance("0123456789");
            continuousElapseTimeRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyContinuousElapseTimeRow);
            continuousElapseTime = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.SurveyContinuousElapseTime);
            continuousDistanceRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyContinuousDistanceRow);
            continuousDistance = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.SurveyContinuousDistance);
            continuousCoveredDistanceRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyContinuousCoveredDistanceRow);
            continuousCoveredDistance = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.SurveyContinuousCoveredDistance);

            pointNameRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyPointNameRow);
            pointName = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.SurveyPointName);
            pointName.RequestFocus();
            pointCodeRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyPointCodeRow);
            pointCode = BaseViewMethods.FindViewById<AutoCompleteTextView>(viewList, view, Resource.Id.SurveyPointCode);
            pointCodeAdapter = new ArrayAdapter<PointCode>(context, Android.Resource.Layout.SimpleDropDownItem1Line, PointCodeItems);
            pointCode.Adapter = pointCodeAdapter;
            epochesRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyEpochesRow);
            epoches = BaseViewMethods.FindViewById<RangeEditText>(viewList, view, Resource.Id.SurveyEpoches);
            logRawDataRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyLogRawDataRow);
            logRawDataCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.SurveyLogRawDataCheck);
            logRawDataCheck.Clickable = false;
            logRawDataFileRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.SurveyLogRawDataFileRow);
            logRawDataFile = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.SurveyLogRawDataFile);
            measure = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.SurveyMeasure);

            // On a map the button is hidden, so a measurement starts only when the host calls
            // Measure. OnMap must be set before FindViews runs for this to take effect.
            if (OnMap)
            {
                measure.Visibility = ViewStates.Gone;
            }
        }

        protected override void InitFields()
        {
            // The cancel callback is CancelMeasureCtrlPoint for both control and ordinary epoch
            // measurements. UserCamera is read here once, so it has to be set before InitFields
            // runs.
            progressEpoches = new ProgressDialogView(context, 0, false, true, CancelMeasureCtrlPoint,false, true, 100, 1, UserCamera);

            // The stop dialog shows the RawDataStopping text and is reused for every stop of raw
            // logging.
            progressStop = new ProgressDialogView(context, Resource.String.RawDataStopping);

            // The list is cleared first, so a second InitFields does not add duplicates. The
            // offset list receives one entry, grid distance and azimuth, and that is the only
            // choice the offset spinner offers.
            BaseCollectionMethods.CollectionViewClear(OffsetSurveyTypeItems, offsetSurveyTypeAdapter);
            BaseCollectionMethods.CollectionViewAdd(OffsetSurveyTypeItems, offsetSurveyTypeAdapter, Resources.GetString(Resource.String.GridDistanceAzimuth));

            BaseCollectionMethods.CollectionViewClear(ContinuousSurveyTypeItems, continuousSurveyTypeAdapter);
            // The continuous list holds Time and then Distance. The selection is compared by
            // resource text throughout, not by index.
            BaseCollectionMethods.CollectionViewAdd(ContinuousSurveyTypeItems, continuousSurveyTypeAdapter, Resources.GetString(Resource.String.Time));
            BaseCollectionMethods.CollectionViewAdd(ContinuousSurveyTypeItems, continuousSurveyTypeAdapter, Resources.GetString(Resource.String.Distance));

            // Started at once and left running. freezeCount starts above the threshold, so its
            // ticks change nothing until the first freeze.
            measurePointShowTimer = new System.Timers.Timer();
            measurePointShowTimer.Interval = 1000;
            measurePointShowTimer.AutoReset = true;
            measurePointShowTimer.Elapsed += measurePointShowTimer_Elapsed;
            measurePointShowTimer.Start();

            // Not started here. MeasureWithEpoches starts it after showing the progress dialog,
            // and the GetPoint callback or a cancel stops it.
            measureWithEpochsTimer = new System.Timers.Timer();
            measureWithEpochsTimer.Interval = 1000;
            measureWithEpochsTimer.AutoReset = true;
            measureWithEpochsTimer.Elapsed += measureWithEpochsTimer_Elapsed;

            if (surveyParam.surveyType == SurveyGnssType.Continuous)
            {
                // No interval is set yet. MeasureHandler sets it from the typed seconds just
                // before each start.
                continuousTimer = new System.Timers.Timer();
                continuousTimer.AutoReset = true;
                continuousTimer.Elapsed += ContinuousTimer_Elapsed;

                continuousStatisticsTimer = new System.Timers.Timer();
                continuousStatisticsTimer.Interval = 1000;
                continuousStatisticsTimer.AutoReset = true;
                continuousStatisticsTimer.Elapsed += ContinuousStatisticsTimer_Elapsed;
            }
        }
        /// <summary>
        /// Runs every second while a continuous survey is active. It returns early once the
        /// fragment is disposed and writes the labels on the UI thread: elapsed seconds in time
        /// mode and covered distance in distance mode.
        /// </summary>
        private void ContinuousStatisticsTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                Activity.RunOnUiThread(() =>
                {
                    if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Time))
                    {
                        // Elapsed doubles as a seconds counter in time mode. It goes up by one on
                        // each one-second statistics tick.
                        continuousElapseTime.Text = (Elapsed += 1).ToString("F0", CultureInfo.InvariantCulture);
                    }
                    else if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Distance))
                    {
                        // Elapsed is added to the live distance from the last continuous point. It
                        // is incremented only in time mode and reset to 0 on stop.
                        continuousCoveredDistance.DistanceText = (Elapsed + PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(OnGetLastContinuousPoint?.Invoke(), OnGetLastPoint?.Invoke())).ToString(CultureInfo.InvariantCulture);
                    }
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        /// <summary>
        /// Each tick of the user-set interval takes one instant point with zero offsets. freeze is
        /// false, so the measure button, which now reads Stop, stays enabled.
        /// </summary>
        private void ContinuousTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                Activity.RunOnUiThread(() =>
                {
                    //continuous based on time, it don't need to freeze
                    MeasureWithoutEpoches(0, 0, 0, false);
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        /// <summary>
        /// The count is read and changed only inside RunOnUiThread, so its ticks are ordered with
        /// other UI-thread work such as the measure button click.
        /// </summary>
        private void measurePointShowTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                Activity.RunOnUiThread(() =>
                {
                    try
                    {
                        // Fires once per freeze: the count keeps increasing past the threshold, so
                        // it never equals it again until FreezeSurvey sets it back to 0.
                        if (freezeCount == AtomConst.FreezeThreshold)
                        {
                            OnUnFreezePosition?.Invoke();
                            measure.Enabled = true;
                        }
                        freezeCount++;
                    }
                    catch (Exception ex)
                    {
                        this.Logger().Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Adds one to the dialog's progress each second, whatever the number of epochs received.
        /// The GetPoint callback dismisses the dialog when averaging actually ends.
        /// </summary>
        private void measureWithEpochsTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                Activity.RunOnUiThread(() =>
                {
                    progressEpoches.Progress++;
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Subscribes to the services, shows the rows for the survey type and fills the inputs. A
        /// survey type outside the four branches leaves every row as the layout defines it. Any
        /// exception is logged and the rest of the setup is skipped, so a throw before the
        /// subscriptions leaves the log, source and antenna updates unhooked.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);
                PlateauService.receiverService.OnLogInfoUpdate += instrumentService_OnLogInfoUpdate;
                PlateauService.positionService.PositionSourceChanged += positionService_PositionSourceChanged;
                PlateauService.antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;

                // Point shows stop-and-go logging only. Control point shows neither offsets nor
                // logging, and offset shows both. Continuous shows its own rows and, through
                // SetContinuousSurveyVisiblity, hides the epoch row.
                if (surveyParam.surveyType == SurveyGnssType.Point)
                {
                    SetOffsetSurveyVisiblity(false);
                    SetStopAndGoVisibility(true);
                    SetContinuousSurveyVisiblity(false);
                }
                else if (surveyParam.surveyType == SurveyGnssType.CtrlPoint)
                {
                    SetOffsetSurveyVisiblity(false);
                    SetStopAndGoVisibility(false);
                    SetContinuousSurveyVisiblity(false);
                }
                else if (surveyParam.surveyType == SurveyGnssType.Offset)
                {
                    SetOffsetSurveyVisiblity(true);
                    SetStopAndGoVisibility(true);
                    SetContinuousSurveyVisiblity(false);
                    // Assigning the property also moves the spinner and, for grid distance and
                    // azimuth, hides the north and east rows that SetOffsetSurveyVisiblity has
                    // just shown.
                    SelectedOffsetSurveyTypeItem = Resources.GetString(Resource.String.GridDistanceAzimuth);
                }
                else if (surveyParam.surveyType == SurveyGnssType.Continuous)
                {
                    SetOffsetSurveyVisiblity(false);
                    SetStopAndGoVisibility(false);
                    SetContinuousSurveyVisiblity(true);
                    // The button text is the running state: Start here, and Stop while running.
                    // IsContinuousWorking and Measure both decide by comparing this text.
                    measure.Text = Resources.GetString(Resource.String.Start);
                    SelectedContinuousSurveyTypeItem = Resources.GetString(Resource.String.Time);
                }

                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    // GetCrs returns the job's coordinate system and sets isGridCoor by reference.
                    // Without an active job this line is skipped and crs stays null.
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor, false, null, null);

                    // When shown on a map, the values kept in the backing fields while the views
                    // did not exist are restored. A value of 0 or less means an empty input.
                    if (OnMap)
                    {
                        pointName.Text = pointNameText;
                        pointCode.Text = pointCodeText;
                        if (epochesValue <= 0)
                        {
                            epoches.RangeText = string.Empty;
                        }
                        else
                        {
                            epoches.RangeText = epochesValue.ToString(CultureInfo.InvariantCulture);
                        }
                        if (surveyParam.surveyType == SurveyGnssType.Continuous)
                        {
                            // The stored mode flag is turned back into a spinner selection, which
                            // also shows the matching rows.
                            SelectedContinuousSurveyTypeItem = isContinuousTime ? Resources.GetString(Resource.String.Time) : Resources.GetString(Resource.String.Distance);
                            if (timeIntervalValue <= 0)
                            {
                                continuousTimeInterval.RangeText = string.Empty;
                            }
                            else
                            {
                                continuousTimeInterval.RangeText = timeIntervalValue.ToString(CultureInfo.InvariantCulture);
                            }
                            if (distanceIntervalValue <= 0)
                            {
                                continuousDistance.DistanceText = string.Empty;
                            }
                            else
                            {
                                continuousDistance.DistanceText = distanceIntervalValue.ToString(CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    else
                    {
                        // Off a map, the inputs come from the job: the last surveyed name, the
                        // code suggestions and the current code.
                        pointName.Text = jobPoco.LastPointNameSurvey;
                        pointName.SetEditTextCursorEnd();
                        // Sorting in place by UsedTimes, highest first, puts the most used codes
                        // at the top of the suggestion list. This also reorders the job's own
                        // list.
                        jobPoco.PtCodeList.Sort((PointCode i1, PointCode i2) =>
                        {
                            return i2.UsedTimes.CompareTo(i1.UsedTimes);
                        });
                        BaseCollectionMethods.CollectionViewAddRange(PointCodeItems, pointCodeAdapter, jobPoco.PtCodeList);
                        if (jobPoco.PtCode != null)
                        {
                            pointCode.Text = jobPoco.PtCode.Name;
                        }
                    }
                }
                else
                {
                    // Without an active job the name, code and crs are left unset, and only an
                    // alert is shown.
                    context.AlertOK(Resource.String.NoProject);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Returns once the fragment is disposed. Otherwise it updates the check box and file label
        /// inside RunOnUiThread.
        /// </summary>
        private void instrumentService_OnLogInfoUpdate(StaticLogInfo obj)
        {
            if (isDisposed)
            {
                return;
            }

            Activity.RunOnUiThread(() =>
            {
                try
                {
                    // The check box counts only stop-and-go logging. A running static log shows as
                    // unchecked with no file name, which is why LogRawDataRow_Click asks the
                    // receiver about the static case separately.
                    SetLogState(PlateauService.receiverService.LoggingState.IsLogging && PlateauService.receiverService.LoggingState.SurveyType == AtomConst.StopAndGoSurvey, obj.FileName);
                }
                catch (Exception ex)
                {
                    this.Logger().Error(ex.ToString());
                }
            });
        }
        /// <summary>
        /// The file label doubles as state. Both stop handlers build the file path from it, so it
        /// must still hold the name when a stop succeeds.
        /// </summary>
        private void SetLogState(bool IsLogging, string filename)
        {
            logRawDataCheck.Checked = IsLogging;
            logRawDataFile.Text = IsLogging ? filename : string.Empty;
        }
        /// <summary>
        /// Runs when the position source changes and passes the new source to AlertCtrlPoint on the
        /// UI thread.
        /// </summary>
        private void positionService_PositionSourceChanged(object sender, PositionSourceArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                Activity.RunOnUiThread(() =>
                {
                    AlertCtrlPoint(e.Source);
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        private void AlertCtrlPoint(PositionProviderType source)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                Activity.RunOnUiThread(() =>
                {
                    // Only a control point survey warns, and only for a source other than GPS.
                    if (source != PositionProviderType.GPS && surveyParam.surveyType == SurveyGnssType.CtrlPoint)
                    {
                        context.AlertOK(Resource.String.GPSAutoSwitch4);
                    }
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        /// <summary>
        /// Keeps antennaPoco current when the antenna is changed elsewhere. GetPoint and SavePoint
        /// calls made afterwards use the new height and height offset.
        /// </summary>
        private void antennaService_OnAntennaSettingsChanged(Antenna antenna)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                Activity.RunOnUiThread(() =>
                {
                    try
                    {
                        if (antennaPoco == null)
                        {
                            antennaPoco = new AntennaPoco();
                        }
                        antennaPoco.antenna = antenna;//This way not allow changing antenna name in surveying
                    }
                    catch (Exception ex)
                    {
                        this.Logger().Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            // Raw logging is toggled from the whole row's Click handler. The check box gets no
            // handler here.
            offsetSurveyType.ItemSelected += offsetSurveyType_ItemSelected;
            offsetGridAzimuthGet.Click += surveyOffsetGridAzimuthGet_Click;
            continuousSurveyType.ItemSelected += ContinuousSurveyType_ItemSelected;
            pointCode.TextChanged += surveyPointCode_TextChanged;
            pointCode.ItemClick += surveyPointCode_ItemClick;
            pointCode.Click += surveyPointCode_Click;
            pointCode.LongClick += surveyPointCode_LongClick;
            logRawDataRow.Click += LogRawDataRow_Click;
            measure.Click += surveyMeasure_Click;
        }
        /// <summary>
        /// Checked means stop-and-go logging is running, so the click offers to stop it. When
        /// unchecked, logging can start only if the instrument is ready.
        /// </summary>
        private void LogRawDataRow_Click(object sender, EventArgs e)
        {
            if (logRawDataCheck.Checked)
            {
                context.AlertConfirm(Resource.String.Title_Info, Resource.String.StopLogging, () =>
                {
                    StopStopAndGoHandler();
                    return true;
                });
            }
            else
            {
                if (!PlateauService.instrumentService.IsReady)
                {
                    context.AlertOK(Resource.String.InstrumentNotReadyCannotLog);
                }
                else
                {
                    // A static log already running must be stopped before stop-and-go can start.
                    // StopStaticHandler starts stop-and-go once the stop succeeds.
                    if (PlateauService.receiverService.LoggingState.IsLogging && PlateauService.receiverService.LoggingState.SurveyType == AtomConst.StaticSurvey)
                    {
                        context.AlertConfirm(Resource.String.Title_Info, Resource.String.StopLoggingAndContinue, () =>
                        {
                            StopStaticHandler();
                            return true;
                        });
                    }
                    else
                    {
                        StartStopAndGo();
                    }
                }
            }
        }
        private void LogRawDataCheck_CheckedChange(object sender, CheckBox.CheckedChangeEventArgs e)
        {
        }
        private void StartStopAndGo()
        {
            // Opens the stop-and-go activity with this activity's type in the navigation
            // parameters. OnActivityResult here acts only on the azimuth request, so the result of
            // this request is not handled in this fragment.
            var intent = new Intent(context, typeof(Activities.StopAndGoActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam()
            {
                typeActivity = Activity.GetType()
            }));
            // With SingleTop and ClearTop, an instance of the activity already in the task is
            // brought forward and the ones above it are closed, instead of a second one being
            // started.
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            StartActivityForResult(intent, AtomRequestCode.survey_stop_and_go);
        }
        /// <summary>
        /// Stops the static log and then starts stop-and-go. The continuation is scheduled on the
        /// current synchronization context, so this must be called on the UI thread. The dialog is
        /// shown after the continuation is attached.
        /// </summary>
        private void StopStaticHandler()
        {
            //3.Stop collect raw data
            PlateauService.receiverService.StopStaticSurvey().ContinueWith(t =>
            {
                //5.close stated note content
                {
                    progressStop.Dismiss();
                }
                // Only a task that ran to completion has a Result to read. A faulted or cancelled
                // stop goes to the failure alert.
                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                {
                    if (t.Result.IsSuccess())
                    {
                        // The path is read from the label before SetLogState clears it. Swapping
                        // these two lines would point at the directory alone.
                        AtomMiscMethods.FourceFileVisble(context, new[] { Path.Combine(PlateauService.utilService.GetPostProcessingDirectory(), logRawDataFile.Text) });
                        SetLogState(false, string.Empty);
                        // The shared logging state is cleared here as well, so checks made before
                        // the receiver's next update already see logging as stopped.
                        PlateauService.receiverService.LoggingState.IsLogging = false;
                        context.ToastShow(Resource.String.RawDataSuccess);

                        //3.Start logging
                        StartStopAndGo();
                    }
                    else
                    {
                        context.AlertOK(Resource.String.RawDataFailure);
                    }
                }
                else
                {
                    context.AlertOK(Resource.String.RawDataFailure);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            {
                progressStop.Show();
            }
        }
        /// <summary>
        /// Same stop sequence as StopStaticHandler, without starting stop-and-go afterwards. It is
        /// reached from the row click and from the confirmation offered when a segment fails to
        /// close in StopStopAndGoLog.
        /// </summary>
        private void StopStopAndGoHandler()
        {
            //3.Stop collect raw data
            PlateauService.receiverService.StopStaticSurvey().ContinueWith(t =>
            {
                //5.close stated note content
                {
                    progressStop.Dismiss();
                }
                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                {
                    if (t.Result.IsSuccess())
                    {
                        AtomMiscMethods.FourceFileVisble(context, new[] { Path.Combine(PlateauService.utilService.GetPostProcessingDirectory(), logRawDataFile.Text) });
                        SetLogState(false, string.Empty);
                        PlateauService.receiverService.LoggingState.IsLogging = false;
                        context.ToastShow(Resource.String.RawDataSuccess);
                    }
                    else
                    {
                        context.AlertOK(Resource.String.RawDataFailure);
                    }
                }
                else
                {
                    context.AlertOK(Resource.String.RawDataFailure);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            {
                progressStop.Show();
            }
        }

        /// <summary>
        /// Routes the user's choice through SelectedOffsetSurveyTypeItem, so the spinner, the
        /// stored text and the row visibility change together.
        /// </summary>
        private void offsetSurveyType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // If Tag holds no int, the cast throws before the null check is reached. The catch
                // then logs the error and the selection is not stored.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedOffsetSurveyTypeItem = OffsetSurveyTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        /// <summary>
        /// Opens the distance and azimuth calculator in offset mode. The angle it returns arrives
        /// in OnActivityResult under survey_offset_survey_azimuth.
        /// </summary>
        private void surveyOffsetGridAzimuthGet_Click(object sender, EventArgs e)
        {
            try
            {
                var intent = new Intent(context, typeof(Activities.CogoCalculateDistanceAzimuthActivity));
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new CogoCalcDistanceAzimuthParam()
                {
                    typeActivity = GetType(),
                    calcDistanceAzimuthType = CalcDistanceAzimuthType.OffsetSurvey
                }));
                StartActivityForResult(intent, AtomRequestCode.survey_offset_survey_azimuth);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        /// <summary>
        /// Same index check as the offset spinner. The choice goes through
        /// SelectedContinuousSurveyTypeItem, which swaps the time and distance rows.
        /// </summary>
        private void ContinuousSurveyType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedContinuousSurveyTypeItem = ContinuousSurveyTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// After confirmation, removes the typed code from the suggestions and from the job's list,
        /// and clears the job's current code when it matches. Matching is by exact name, and a name
        /// not among the suggestions changes nothing. The job is changed in memory only and is
        /// written by SaveJob.
        /// </summary>
        private void surveyPointCode_LongClick(object sender, View.LongClickEventArgs e)
        {
            context.AlertConfirm(Resource.String.DeletePointCode, Resource.String.DoSure, () =>
             {
                 try
                 {
                     PointCode pointCodePoco = AtomPocoMethods.GetPocobyName<PointCode>(PointCodeItems, pointCode.Text);
                     if (AtomPocoMethods.IsNullNamePoco(pointCodePoco))
                     {
                         return true;
                     }
                     BaseCollectionMethods.CollectionViewRemove(PointCodeItems, pointCodeAdapter, pointCodePoco);
                     for (int i = 0; i < jobPoco.PtCodeList.Count; i++)
                     {
                         // Only the first job entry with this name is removed.
                         if (pointCode.Text == jobPoco.PtCodeList[i].Name)
                         {
                             jobPoco.PtCodeList.RemoveAt(i);
                             break;
                         }
                     }
                     if (jobPoco.PtCode != null && jobPoco.PtCode.Name == pointCode.Text)
                     {
                         jobPoco.PtCode = null;
                     }
                     pointCode.Text = string.Empty;
                 }
                 catch (Exception ex)
                 {
                     this.Logger().Error(ex.ToString());
                 }
                 return true;
             });
        }
        private void surveyPointCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                Activity.RunOnUiThread(() =>
                {
                    foreach (PointCode item in PointCodeItems)
                    {
                        if (e.Text.ToString() == item.Name)
                        {
                            return;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        private void surveyPointCode_Click(object sender, EventArgs e)
        {
            // Showing the drop-down on a plain click lists the codes without any typing first.
            try
            {
                (sender as AutoCompleteTextView).ShowDropDown();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        private void surveyPointCode_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The code is found by the clicked row's text in PointCodeItems, not by
                // e.Position.
                if ((int)(sender as AutoCompleteTextView).Tag != e.Position || (sender as AutoCompleteTextView).Tag == null)
                {
                    SelectedPointCodeItems = AtomPocoMethods.GetPocobyName<PointCode>(PointCodeItems, ((e.View as TextView).Text));
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void surveyMeasure_Click(object sender, EventArgs e)
        {
            Measure(null);
        }
        /// <summary>
        /// Entry point for the button and for the host. When the button reads Stop, the call stops
        /// a running continuous survey. Otherwise it checks that positions are being reported,
        /// validates the inputs for the survey type and the point name, and starts MeasureHandler
        /// either directly or through the camera.
        /// </summary>
        public void Measure(Action<bool> continuousAction = null)
        {
            try
            {
                // Overwritten on every call, so a button click, which passes null, clears a
                // callback the host passed earlier.
                this.continuousAction = continuousAction;
                if (measure.Text == Resources.GetString(Resource.String.Stop))
                {
                    StopMeasureHandler();
                }
                else
                {
                    context.HideKeyboard(Activity.CurrentFocus);
                    // If no handler is attached, the result is null, and .Value throws. The catch
                    // below then reports PositionFailure.
                    var reportState = OnIsPosReporting?.Invoke();
                    if (!reportState.Value)
                    {
                        context.AlertOK(Resource.String.NoReceiving);
                        return;
                    }

                    if (surveyParam.surveyType == SurveyGnssType.Offset)
                    {
                        // Each offset layout needs its own three values, and the up value is
                        // required in both.
                        if (selectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.NorthEast))
                        {
                            if (offsetNorth.DistanceText.IsNullWhiteSpaceOrNaN()
                                || offsetEast.DistanceText.IsNullWhiteSpaceOrNaN()
                                || offsetUp.DistanceText.IsNullWhiteSpaceOrNaN())
                            {
                                context.AlertOK(Resource.String.InputTips);
                                return;
                            }
                        }
                        else if (selectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.GridDistanceAzimuth))
                        {
                            if (offsetGridDistance.DistanceText.IsNullWhiteSpaceOrNaN()
                                || offsetGridAzimuth.AngleText.IsNullWhiteSpaceOrNaN()
                                || offsetUp.DistanceText.IsNullWhiteSpaceOrNaN())
                            {
                                context.AlertOK(Resource.String.InputTips);
                                return;
                            }
                        }
                    }
                    else if (surveyParam.surveyType == SurveyGnssType.Continuous)
                    {
                        if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Time))
                        {
                            // The interval must be a number of at least 1. The popup helpers show
                            // their own message, so these branches only return.
                            if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, continuousTimeInterval.RangeText, Resource.String.TimeInterval)
                                || !BaseValidateMethods.IsInRange(context, continuousTimeInterval.RangeText, 1, int.MaxValue, Resources.GetString(Resource.String.TimeInterval), false))
                            {
                                return;
                            }
                        }
                        if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Distance))
                        {
                            // Zero passes the range check here, unlike the time interval, which
                            // must be at least 1.
                            if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, continuousDistance.DistanceText, Resource.String.Distance)
                                || !BaseValidateMethods.IsInRange(context, continuousDistance.DistanceText, 0, double.MaxValue, Resources.GetString(Resource.String.DistanceInterval), false))
                            {
                                return;
                            }
                        }
                    }
                    else if (surveyParam.surveyType == SurveyGnssType.CtrlPoint)
                    {
                        // Only control points check the epoch input here. For other types, an
                        // empty or zero value means a single measurement without epochs (see
                        // IsWithoutEpoches).
                        if (epoches.Text.IsNullWhiteSpaceOrNaN())
                        {
                            context.AlertOK(Resource.String.Epoches);
                            return;
                        }
                    }
                    // The point name is checked after the type-specific inputs, for every survey
                    // type.
                    if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(context, pointName.Text, Resource.String.PointName))
                    {
                        return;
                    }

                    // With the camera on, point, offset and control measurements go through
                    // OnInvokeCamera, which is expected to call MeasureHandler later. Continuous
                    // surveys also start at once.
                    if (UserCamera)
                    {
                        OnInvokeCamera?.Invoke(surveyParam.surveyType == SurveyGnssType.Continuous, !IsWithoutEpoches());
                        if (surveyParam.surveyType == SurveyGnssType.Continuous)
                        {
                            MeasureHandler();
                        }
                    }
                    else
                    {
                        MeasureHandler();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the checks or the start ends here. An epoch dialog that is
                // already showing is closed so it does not stay open.
                context.AlertOK(Resource.String.PositionFailure);
                this.Logger().Error(ex.ToString());
                if (progressEpoches.IsShowing)
                {
                    progressEpoches.Dismiss();
                }
            }
        }
        /// <summary>
        /// Asks for confirmation before stopping. After StopContinuousSurvey the button reads Start
        /// again, so the callback receives false.
        /// </summary>
        public void StopMeasureHandler()
        {
            //stop
            context.AlertConfirm(Resource.String.DeletePointCode, Resource.String.StopContinuousMeasurement, () =>
            {
                StopContinuousSurvey();
                continuousAction?.Invoke(IsContinuousWorking);
                return true;
            });
        }
        /// <summary>
        /// Reads the offsets, then starts the measurement for the survey type. Called by Measure,
        /// or by the camera flow with actionQuitCamera, which only the epoch path passes on.
        /// </summary>
        public void MeasureHandler(Action actionQuitCamera = null)
        {
            // The offsets stay 0 for every type except offset, and GetPositionResult applies them
            // only for offset surveys anyway.
            double offsetN = 0, offsetE = 0, offsetH = 0;
            if (surveyParam.surveyType == SurveyGnssType.Offset)
            {
                if (selectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.NorthEast))
                {
                    offsetN = offsetNorth.DistanceText.DoubleParse();
                    offsetE = offsetEast.DistanceText.DoubleParse();
                    offsetH = offsetUp.DistanceText.DoubleParse();
                }
                else if (selectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.GridDistanceAzimuth))
                {
                    offsetHDistance = offsetGridDistance.DistanceText.DoubleParse();
                    offsetAzimuth = offsetGridAzimuth.AngleText.DoubleParse();
                    // The azimuth is a bearing from north, so north takes the cosine and east the
                    // sine. Example: 10 m at 90 degrees gives N = 0 and E = 10. At 45 degrees it
                    // gives about 7.071 each.
                    double tempRad = UnitMethods.DegreeToRadian(offsetAzimuth);
                    offsetN = offsetHDistance * Math.Cos(tempRad);
                    offsetE = offsetHDistance * Math.Sin(tempRad);
                    offsetH = offsetUp.DistanceText.DoubleParse();

                    // These fields are written only in the grid distance/azimuth branch.
                    // SurveySavePoint copies them onto offset points, so the north/east branch
                    // saves whatever values the last grid measurement left.
                    offsetVDistance = offsetH;
                }
            }

            if (surveyParam.surveyType == SurveyGnssType.CtrlPoint)
            {
                //ControlPoint , freeze
                MeasureWithEpoches(offsetN, offsetE, offsetH, true, actionQuitCamera);
            }
            else if (surveyParam.surveyType == SurveyGnssType.Continuous)
            {
                // The inputs that define the run stay locked until StopContinuousSurvey unlocks
                // them. The Stop text marks the survey as running.
                measure.Text = Resources.GetString(Resource.String.Stop);
                continuousSurveyType.Enabled = false;
                continuousTimeInterval.Enabled = false;
                continuousDistance.Enabled = false;
                pointName.Enabled = false;
                pointCode.Enabled = false;

                // The statistics timer runs in both modes. Only time mode also starts the
                // measuring timer.
                continuousStatisticsTimer.Start();
                if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Time))
                {
                    // The interval is entered in whole seconds and System.Timers.Timer takes
                    // milliseconds. Example: 5 becomes 5000. Measure validates the value to be at
                    // least 1 first, so the interval is never zero.
                    continuousTimer.Interval = continuousTimeInterval.RangeText.IntParse() * 1000;
                    continuousTimer.Start();
                }
                else if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Distance))
                {
                    // No timer is started in distance mode. Points after the first depend on the
                    // host's distance monitor, which is started here.
                    OnStartContinuousDistanceMonitor?.Invoke();
                }

                //not freeze
                MeasureWithoutEpoches(offsetN, offsetE, offsetH, false);

                // Reports true to the caller, since the button now reads Stop.
                continuousAction?.Invoke(IsContinuousWorking);
            }
            else
            {
                // Point and offset surveys measure at once when no epochs are given and average
                // otherwise. Both paths freeze the button after saving.
                if (IsWithoutEpoches())
                {
                    //not freeze
                    MeasureWithoutEpoches(offsetN, offsetE, offsetH, true);
                }
                else
                {
                    //epoches measure, freeze
                    MeasureWithEpoches(offsetN, offsetE, offsetH, false, actionQuitCamera);

                    // The log segment is started after GetPoint is requested. It is closed either
                    // in the GetPoint callback or in CancelMeasureCtrlPoint.
                    if (logRawDataCheck.Checked)
                    {
                        StartStopAndGoLog();
                    }
                }
            }
        }
        /// <summary>
        /// Returns true for empty input or 0, meaning a single instant measurement. Any other
        /// number means averaging over that many epochs.
        /// </summary>
        private bool IsWithoutEpoches()
        {
            if (!string.IsNullOrWhiteSpace(epoches.RangeText))
            {
                if (!string.IsNullOrWhiteSpace(epoches.RangeText))
                {
                    // Examples: empty or blank text gives true, 0 gives true, and 5 gives false.
                    return epoches.RangeText.IntParse().Equals(0);
                }
                return false;
            }
            return true;
        }
        private void StopContinuousSurvey()
        {
            // Elapsed is reset first, so a new run counts from 0.
            Elapsed = 0;
            // The stop branches depend on the currently selected type. The type spinner is
            // disabled while running, so this is the same type that was started.
            continuousStatisticsTimer.Stop();

            if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Time))
            {
                // The interval timer and its elapsed-seconds label are cleared only in time mode.
                continuousTimer.Stop();
                continuousElapseTime.Text = string.Empty;
            }
            else if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Distance))
            {
                OnStopContinuousDistanceMonitor?.Invoke();
                // Clearing the last continuous point means the next distance run measures from its
                // own first point, not from this run's last one.
                OnSetLastContinuousPoint?.Invoke(null);
                continuousCoveredDistance.DistanceText = string.Empty;
            }

            measure.Text = Resources.GetString(Resource.String.Start);
            continuousSurveyType.Enabled = true;
            continuousTimeInterval.Enabled = true;
            continuousDistance.Enabled = true;
            pointName.Enabled = true;
            pointCode.Enabled = true;
        }
        /// <summary>
        /// Opens a stop-and-go log segment for the point about to be measured. The segment is
        /// tagged with the typed name and code, the antenna height and the measured-to value. Every
        /// continuation runs on the UI synchronization context, so the alerts are shown on the UI
        /// thread.
        /// </summary>
        private void StartStopAndGoLog()
        {
            try
            {
                AtomAntennaMethods.GetAntennaHeightAndMesureTo(antennaPoco, instrumentType, out double antHeight, out string measuredTo);
                //2.Log continuous:start point
                PlateauService.receiverService.StartStopAndGoSurveyLog(
                    pointName.Text, pointCode.Text,
                    antHeight, measuredTo,
                    string.Empty, string.Empty).ContinueWith(t =>
                    {
                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            // On failure to open a segment, the receiver's stop-and-go survey is
                            // started first and then the segment is tried once more. Only that
                            // second failure is reported.
                            if (!t.Result.IsSuccess())
                            {
                                // The second segment attempt is chained without checking this
                                // start's outcome, so it runs whether or not the survey start
                                // succeeded.
                                PlateauService.receiverService.StartStopAndGoSurvey(0, 0, 0, string.Empty, string.Empty, string.Empty, SurveyType.StaticRover).ContinueWith(x =>
                                {
                                    PlateauService.receiverService.StartStopAndGoSurveyLog(
                                    pointName.Text, pointCode.Text,
                                    antHeight, measuredTo,
                                    string.Empty, string.Empty).ContinueWith(tt =>
                                    {
                                        if (tt.IsCompleted && tt.Status == TaskStatus.RanToCompletion)
                                        {
                                            if (!tt.Result.IsSuccess())
                                            {
                                                context.AlertOK(Resource.String.StartGnssLogOnFialuer);
                                            }
                                        }
                                        else
                                        {
                                            context.AlertOK(Resource.String.StartGnssLogOnFialuer);
                                        }
                                    }, TaskScheduler.FromCurrentSynchronizationContext());
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                            }
                        }
                        else
                        {
                            context.AlertOK(Resource.String.StartGnssLogOnFialuer);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception exception)
            {
                context.AlertOK(Resource.String.StartGnssLogOnFialuer);
                this.Logger().Error(exception.ToString());
            }
        }
        /// <summary>
        /// Closes the segment that StartStopAndGoLog opened, using the current name and code. These
        /// still hold this point's values because the name advances only after the save, which
        /// comes later in the callback.
        /// </summary>
        private void StopStopAndGoLog()
        {
            try
            {
                AtomAntennaMethods.GetAntennaHeightAndMesureTo(antennaPoco, instrumentType, out double antHeight, out string measuredTo);
                //2.Log continuous:stop point
                PlateauService.receiverService.StopStopAndGoSurveyLog(pointName.Text, pointCode.Text, antHeight, measuredTo, string.Empty, string.Empty).ContinueWith(t =>
                  {
                      if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                      {
                          // A failed segment close offers to stop raw logging altogether. A
                          // faulted task only shows an alert.
                          if (!t.Result.IsSuccess())
                          {
                              context.AlertConfirm(Resource.String.Title_Info, Resource.String.PauseRawDataLog, () =>
                              {
                                  StopStopAndGoHandler();
                                  return true;
                              });
                          }
                      }
                      else
                      {
                          context.AlertOK(Resource.String.PauseRawDataLogFailure);
                      }
                  }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception exception)
            {
                context.AlertOK(Resource.String.PauseRawDataLogFailure);
                this.Logger().Error(exception.ToString());
            }
        }

        /// <summary>
        /// Requests an averaged position asynchronously. GetPoint returns at once and later calls
        /// back with the point, which is then passed to GetPositionResult.
        /// </summary>
        private void MeasureWithEpoches(double offsetN, double offsetE, double offsetH, bool isControl, Action actionQuitCamera = null)
        {
            // A new token source is made per measurement so that a cancel from an earlier run
            // cannot stop this one. DestroyObjects and the progress dialog cancel the latest one.
            cancelTokenSrcCtrlPt = new CancellationTokenSource();
            // The epoch count comes from the raw text. Measure requires it to be present for
            // control points, and for other types IsWithoutEpoches has already ruled out empty and
            // 0.
            int maxEpoches = epoches.Text.IntParse();

            // The height offset is negated here. SurveySavePoint and MeasureWithoutEpoches pass it
            // the same way, so any change of sign must be applied to all three calls.
            PlateauService.surveyService.GetPoint(antennaPoco.antenna.AntennaHeight, -PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco), PlateauService.receiverService.ReferenceStation, maxEpoches, t =>
            {
                // The callback can arrive off the UI thread. The views and the timer are touched
                // only inside RunOnUiThread.
                Activity.RunOnUiThread(() =>
                {
                    actionQuitCamera?.Invoke();
                    measureWithEpochsTimer.Stop();
                    progressEpoches.Dismiss();
                    // A stop-and-go log segment was opened for this point when measuring started,
                    // so it is closed when the averaging ends.
                    if (logRawDataCheck.Checked)
                    {
                        StopStopAndGoLog();
                    }
                    GetPositionResult(t, offsetN, offsetE, offsetH, isControl);
                });
            }, cancelTokenSrcCtrlPt.Token, isGridCoor, crs, jobPoco.SinglePointOffset, AtomPositionMethods.TransPositionPoco, isControl);

            // Max is set before Show, and Progress is reset after Show, so a dialog reused from an
            // earlier run starts again at 0. The epoch timer then adds 1 each second.
            progressEpoches.Max = maxEpoches;
            progressEpoches.Show();
            progressEpoches.Progress = 0;
            measureWithEpochsTimer.Start();
        }
        /// <summary>
        /// Takes one position synchronously from the same service, with the same antenna and
        /// coordinate inputs but no epoch count or cancel token. A null result shows
        /// PositionFailure, and nothing is saved.
        /// </summary>
        private void MeasureWithoutEpoches(double offsetN, double offsetE, double offsetH, bool freeze)
        {
            var position = PlateauService.surveyService.GetPoint(antennaPoco.antenna.AntennaHeight, -PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco), PlateauService.receiverService.ReferenceStation, isGridCoor, crs, jobPoco.SinglePointOffset, AtomPositionMethods.TransPositionPoco);
            if (position != null)
            {
                if (surveyParam.surveyType == SurveyGnssType.Continuous && SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Distance))
                {
                    // In distance mode each saved point becomes the new reference, so the covered
                    // distance is measured from it.
                    OnSetLastContinuousPoint?.Invoke(position);
                    continuousFirstPoint = position;
                }
                GetPositionResult(position, offsetN, offsetE, offsetH, false, freeze);
            }
            else
            {
                context.AlertOK(Resource.String.PositionFailure);
            }
        }

        /// <summary>
        /// Called by the progress dialog's cancel. It cancels the pending GetPoint, stops the
        /// progress ticks and closes the log segment that the measurement opened.
        /// </summary>
        private void CancelMeasureCtrlPoint(object o, EventArgs e)
        {
            try
            {
                if (!isDisposed)
                {
                    if (cancelTokenSrcCtrlPt != null)
                    {
                        cancelTokenSrcCtrlPt.Cancel();
                    }
                    if (measureWithEpochsTimer != null)
                    {
                        measureWithEpochsTimer.Stop();
                    }

                    if (logRawDataCheck.Checked)
                    {
                        StopStopAndGoLog();
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Takes a measured point through offset handling, a status check and the tolerance check.
        /// On success, the solution type is set to internal GPS when no instrument is ready, and
        /// SurveySavePoint and FreezeSurvey go to the tolerance check. On failure, control points
        /// get their own alert.
        /// </summary>
        public void GetPositionResult(PointPoco position, double offsetN = 0, double offsetE = 0, double offsetH = 0, bool isControl = false, bool freeze = true)
        {
            if (surveyParam.surveyType == SurveyGnssType.Offset)
            {
                // The offsets are added in the projected north/east/elevation frame of the job
                // CRS, not in latitude/longitude. The transform must therefore come first.
                double[] xyz = PlateauService.coordSysService.Transform(crs, new[] { position.Latitude, position.Longitude, position.Height });
                // Example: a transformed north of 1000.000 with offsetN 7.071 stores North
                // 1007.071. East and Elevation add their offsets the same way.
                position.North = xyz[0] + offsetN;
                position.East = xyz[1] + offsetE;
                position.Elevation = xyz[2] + offsetH;
                position.CoordinateType = CoordinateType.Grid;
                //offset survey : get latitude longitude by east north height
                //[JIRA-1096]Support offset survey 
                if (MiscMethods.IsRawRtx(position.ReferenceSystemReferenceFrame))
                {
                    if (crs.CanTransformRtx)
                    {
                        double newWeek = 0;
                        double newSec = 0;
                        double[] newLLH = PlateauService.coordSysService.Transform(crs, new[] { position.North, position.East, position.Elevation }, CoordinateTypes.Local3D, ref newWeek, MiscMethods.GetCoordinateTypeByReferenceFrame(position.ReferenceSystemReferenceFrame), ref newSec);
                        position.LatitudeRTX = newLLH[0];
                        position.LongitudeRTX = newLLH[1];
                        position.HeightRTX = newLLH[2];
                    }
                }
            }
            if (position.Status.IsSuccess())
            {
                //[JIRA - 1170] The coordinates of the measured position is Default when the position is from GPS 
                if (!PlateauService.instrumentService.IsReady)
                {
                    position.SolutionType = SolutionTypeStr.internalGPS;
                }
                AtomViewMethods.TolerenceExceedJudgeGnss(context, Resources, position, freeze, SurveySavePoint, FreezeSurvey);
            }
            else
            {
                if (isControl)
                {
                    context.AlertOK(Resource.String.NoControlPointFound);
                }
                else
                {
                    context.AlertOK(Resource.String.PositionFailure);
                }
            }
        }

        /// <summary>
        /// Saves the point unless the job's point limit is reached. It fills name, code, source,
        /// flag, dataset and creation type from the screen state, and stops if link names cannot be
        /// set. Offset surveys also get the offset values. The save uses the negated antenna height
        /// offset, as GetPoint did. Success runs DoAfterSavePoint and plays a sound, and failure
        /// shows an alert.
        /// </summary>
        private void SurveySavePoint(PointPoco position, bool freeze)
        {
            try
            {
                // Once the point limit is reached, a running continuous survey is stopped here.
                // Otherwise every tick would hit the limit again.
                if (AtomTrialMethods.IsPointNumberExceed(context, jobPoco))
                {
                    if (surveyParam.surveyType == SurveyGnssType.Continuous)
                    {
                        StopContinuousSurvey();
                        continuousAction?.Invoke(IsContinuousWorking);
                    }
                    return;
                }

                position.Name = pointName.Text;
                position.Code = pointCode.Text;
                position.SourceType = FeatureSourceType.Field;
                // Control point surveys save with the CONTROL flag, and every other type saves as
                // data.
                position.Flags = surveyParam.surveyType == SurveyGnssType.CtrlPoint ? FeatureFlag.CONTROL : FeatureFlag.Data;
                position.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);
                position.PointCreationType = GetPointCreationType();

                // If the link names cannot be configured, nothing is saved.
                if (!AtomPositionMethods.ConfigGpsPositionLinkNames(context, position, antennaPoco))
                {
                    return;
                }

                if (surveyParam.surveyType == SurveyGnssType.Offset)
                {
                    position.SourcePoint = string.Empty;
                    position.OffsetAzimuth = offsetAzimuth;
                    position.OffsetHD = offsetHDistance;
                    position.OffsetVD = offsetVDistance;
                }
                if (PlateauService.dataService.SavePoint(position, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor, -PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco)).Status.IsSuccess())
                {
                    DoAfterSavePoint(position, freeze);
                    AudioMethods.PlaySuccess(Activity.ApplicationContext);
                }
                else
                {
                    context.AlertOK(Resource.String.SavePointFailure);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Without a ready instrument, every type is InternalGps. Otherwise the survey type maps
        /// directly, and for continuous the selected mode decides. Example: a time-based continuous
        /// survey with the receiver ready gives ContinuousTIME.
        /// </summary>
        private PointCreationType GetPointCreationType()
        {
            if (!PlateauService.instrumentService.IsReady)
            {
                return PointCreationType.InternalGps;
            }

            if (surveyParam.surveyType == SurveyGnssType.Point)
            {
                return PointCreationType.Standard;
            }
            else if (surveyParam.surveyType == SurveyGnssType.Offset)
            {
                return PointCreationType.HorizontalVectorOffset;
            }
            else if (surveyParam.surveyType == SurveyGnssType.CtrlPoint)
            {
                return PointCreationType.Dgps;
            }
            else if (surveyParam.surveyType == SurveyGnssType.Continuous)
            {
                if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Time))
                {
                    return PointCreationType.ContinuousTIME;
                }
                else if (SelectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Distance))
                {
                    return PointCreationType.ContinuousDISTANCE;
                }
                else
                {
                    return PointCreationType.Undefined;
                }
            }
            else
            {
                return PointCreationType.Undefined;
            }
        }

        private void DoAfterSavePoint(PointPoco position, bool freeze)
        {
            // The host hears of the point before the name advances, so its handler still sees the
            // saved name in the field.
            OnDoAfterSavePointForPosition?.Invoke(position, freeze);
            // The name advances only after a successful save, so a failed save keeps the same name
            // for the retry.
            pointName.Text = BaseTextMethods.NextNameWithNumber(pointName.Text);
            pointName.SetEditTextCursorEnd();
            // Offset inputs are cleared after each saved offset point, so the next one must be
            // entered again.
            if (surveyParam.surveyType == SurveyGnssType.Offset)
            {
                offsetNorth.DistanceText = "";
                offsetEast.DistanceText = "";
                offsetGridDistance.DistanceText = "";
                offsetGridAzimuth.AngleText = "";
                offsetUp.DistanceText = "";
            }

            SavePointCode();
            // Only the point, offset and control paths pass true. Continuous passes false, so the
            // Stop button stays usable.
            if (freeze)
            {
                FreezeSurvey();
            }

            // For the select purposes, the host also receives the point, after the save and any
            // freeze.
            if (surveyParam.purpose == SurveyPurpose.Select || surveyParam.purpose == SurveyPurpose.SelectOverlapSurvey)
            {
                OnMeasureAndSelectPoint?.Invoke(position);
            }
        }
        /// <summary>
        /// Counts a use of the typed code or adds it as new, and makes it the job's current code.
        /// Example: with A used 3 times and B once, typing B raises B to 2 and makes it current,
        /// and typing C appends C with 0. Blank text changes nothing, and the list is re-sorted
        /// only by the next InitConfig.
        /// </summary>
        private void SavePointCode()
        {
            if (!string.IsNullOrWhiteSpace(pointCode.Text))
            {
                int i = 0;
                for (i = 0; i < jobPoco.PtCodeList.Count; i++)
                {
                    if (jobPoco.PtCodeList[i].Name == pointCode.Text)
                    {
                        jobPoco.PtCodeList[i].UsedTimes++;
                        jobPoco.PtCode = jobPoco.PtCodeList[i];
                        break;
                    }
                }
                // The loop ran through every item without a break, so the code is new. It is added
                // with a count of 0, and the count goes up on later reuse.
                if (i >= jobPoco.PtCodeList.Count)
                {
                    PointCode pointCode = new PointCode();
                    pointCode.Name = this.pointCode.Text;
                    pointCode.UsedTimes = 0;
                    jobPoco.PtCode = pointCode;
                    jobPoco.PtCodeList.Add(pointCode);
                    BaseCollectionMethods.CollectionViewAdd(PointCodeItems, pointCodeAdapter, pointCode);
                }
            }
        }

        /// <summary>
        /// Called after a freezing save and also given to the tolerance check. It only disables the
        /// button. The unfreeze is driven entirely by the show timer.
        /// </summary>
        private void FreezeSurvey()
        {
            try
            {
                measure.Enabled = false;
                // Resetting to 0 restarts the countdown in measurePointShowTimer_Elapsed. The
                // measure button stays disabled until the count reaches FreezeThreshold.
                freezeCount = 0;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Shows or hides every offset row, both layouts included. SelectedOffsetSurveyTypeItem
        /// must be set after this, so that it hides the rows of the layout that is not chosen.
        /// </summary>
        private void SetOffsetSurveyVisiblity(bool visible)
        {
            offsetTypeRow.Visibility = visible.GetVisblility();
            offsetNorthRow.Visibility = visible.GetVisblility();
            offsetEastRow.Visibility = visible.GetVisblility();
            offsetUpRow.Visibility = visible.GetVisblility();
            offsetGridDistanceRow.Visibility = visible.GetVisblility();
            offsetGridAzimuthRow.Visibility = visible.GetVisblility();
        }
        /// <summary>
        /// Shows or hides the raw log row and its file name row together.
        /// </summary>
        private void SetStopAndGoVisibility(bool visible)
        {
            logRawDataRow.Visibility = visible.GetVisblility();
            logRawDataFileRow.Visibility = visible.GetVisblility();
        }
        private void SetContinuousSurveyVisiblity(bool visible)
        {
            // Like the offset helper, this shows the rows of both modes.
            // SelectedContinuousSurveyTypeItem then hides the mode that is not chosen.
            continuousTypeRow.Visibility = visible.GetVisblility();
            continuousTimeIntervalRow.Visibility = visible.GetVisblility();
            continuousElapseTimeRow.Visibility = visible.GetVisblility();
            continuousDistanceRow.Visibility = visible.GetVisblility();
            continuousCoveredDistanceRow.Visibility = visible.GetVisblility();
            // Epochs are hidden for continuous surveys, which always measure without averaging.
            epochesRow.Visibility = (!visible).GetVisblility();
        }

        /// <summary>
        /// The list behind the offset spinner. The selection setter looks up indexes in it.
        /// </summary>
        public List<string> OffsetSurveyTypeItems
        {
            get { return offsetSurveyTypeItems; }
            set
            {
                offsetSurveyTypeItems = value;
            }
        }

        public string SelectedOffsetSurveyTypeItem
        {
            get { return selectedOffsetSurveyTypeItem; }
            set
            {
                // The stored selection and the row visibility change only when the spinner
                // accepted the index. An item not in the list leaves the state as it was.
                if (offsetSurveyType.SetSpinnerSelection(OffsetSurveyTypeItems.GetConstIndex(value)))
                {
                    selectedOffsetSurveyTypeItem = value;
                    if (selectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.NorthEast))
                    {
                        SetOffsetSurveyTypeVisiblity(true);
                    }
                    else if (selectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.GridDistanceAzimuth))
                    {
                        SetOffsetSurveyTypeVisiblity(false);
                    }
                }
            }
        }
        /// <summary>
        /// true shows north and east, and false shows grid distance and azimuth. The up row stays
        /// visible either way.
        /// </summary>
        private void SetOffsetSurveyTypeVisiblity(bool visible)
        {
            offsetNorthRow.Visibility = visible.GetVisblility();
            offsetEastRow.Visibility = visible.GetVisblility();
            offsetGridDistanceRow.Visibility = (!visible).GetVisblility();
            offsetGridAzimuthRow.Visibility = (!visible).GetVisblility();
            offsetUpRow.Visibility = true.GetVisblility();
        }

        public List<string> ContinuousSurveyTypeItems
        {
            get { return continuousSurveyTypeItems; }
            set
            {
                continuousSurveyTypeItems = value;
            }
        }

        public string SelectedContinuousSurveyTypeItem
        {
            get { return selectedContinuousSurveyTypeItem; }
            set
            {
                // Same pattern as the offset setter: the spinner must accept the index first. Then
                // Time shows the interval rows, and Distance shows the distance rows.
                if (continuousSurveyType.SetSpinnerSelection(ContinuousSurveyTypeItems.GetConstIndex(value)))
                {
                    selectedContinuousSurveyTypeItem = value;
                    if (selectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Time))
                    {
                        SetContinuousSurveyTypeVisiblity(true);
                    }
                    else if (selectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Distance))
                    {
                        SetContinuousSurveyTypeVisiblity(false);
                    }
                }
            }
        }
        /// <summary>
        /// true shows the time interval and elapsed rows, and false shows the distance and covered
        /// distance rows.
        /// </summary>
        private void SetContinuousSurveyTypeVisiblity(bool visible)
        {
            continuousTimeIntervalRow.Visibility = visible.GetVisblility();
            continuousElapseTimeRow.Visibility = visible.GetVisblility();
            continuousDistanceRow.Visibility = (!visible).GetVisblility();
            continuousCoveredDistanceRow.Visibility = (!visible).GetVisblility();
        }

        public List<PointCode> PointCodeItems
        {
            get { return pointCodeItems; }
            set
            {
                pointCodeItems = value;
            }
        }

        public PointCode SelectedPointCodeItems
        {
            get { return selectedPointCodeItems; }
            set { selectedPointCodeItems = value; }
        }
        /// <summary>
        /// Derived from the button text, so it is true exactly while a continuous run shows Stop.
        /// </summary>
        public bool IsContinuousWorking => measure.Text == Resources.GetString(Resource.String.Stop);
        /// <summary>
        /// Parses the distance field on each read, with no empty check. DistanceInterval is the
        /// form that returns -1 for an empty field.
        /// </summary>
        public double ContinuousDistance => continuousDistance.DistanceText.DoubleParse();
        /// <summary>
        /// Settable from outside as well as by the statistics timer. In distance mode, whatever
        /// value it holds is added to the covered distance that is shown.
        /// </summary>
        public double Elapsed { get; set; }
        /// <summary>
        /// Read by FindViews and InitConfig, so it has to be set before they run to hide the button
        /// and restore the stored inputs.
        /// </summary>
        public bool OnMap { get; set; }
        /// <summary>
        /// Uses the view once it exists and the backing field before that. A value set after the
        /// views exist is not kept in the field.
        /// </summary>
        public string PointName
        {
            get
            {
                if (pointName != null)
                {
                    return pointName.Text;
                }
                return pointNameText;
            }
            set
            {
                // Before the views exist, the value is held in a field. InitConfig copies it in
                // when the fragment is shown on a map.
                if (pointName == null)
                {
                    pointNameText = value;
                }
                else
                {
                    pointName.Text = value;
                }
            }
        }
        /// <summary>
        /// Same pattern as PointName, for the point code.
        /// </summary>
        public string PointCode
        {
            get
            {
                if (pointCode != null)
                {
                    return pointCode.Text;
                }
                return pointCodeText;
            }
            set
            {
                if (pointCode == null)
                {
                    pointCodeText = value;
                }
                else
                {
                    pointCode.Text = value;
                }
            }
        }
        /// <summary>
        /// Holds the epochs set before the views exist. InitConfig copies this value into the view
        /// only on a map.
        /// </summary>
        private int epochesValue;
        public int Epoches
        {
            get
            {
                // -1 means an empty input. When the view does not exist yet, the stored value is
                // returned instead.
                if (epoches != null && string.IsNullOrWhiteSpace(epoches.RangeText))
                {
                    return -1;
                }

                if (epoches != null)
                {
                    return epoches.RangeText.IntParse();
                }
                else
                {
                    return epochesValue;
                }
            }
            set
            {
                // Values of 0 or less are ignored, so the field can be set but never cleared
                // through this setter.
                if (value <= 0)
                {
                    return;
                }

                if (epoches == null)
                {
                    epochesValue = value;
                }
                else
                {
                    epoches.RangeText = value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        /// <summary>
        /// Seconds between continuous points, handled the same way as Epoches: -1 for an empty
        /// view, the field before the view exists, and values of 0 or less ignored by the setter.
        /// </summary>
        private int timeIntervalValue;
        public int TimeInterval
        {
            get
            {
                if (continuousTimeInterval != null && string.IsNullOrWhiteSpace(continuousTimeInterval.RangeText))
                {
                    return -1;
                }

                if (continuousTimeInterval != null)
                {
                    return continuousTimeInterval.RangeText.IntParse();
                }
                else
                {
                    return timeIntervalValue;
                }
            }
            set
            {
                if (value <= 0)
                {
                    return;
                }

                if (continuousTimeInterval == null)
                {
                    timeIntervalValue = value;
                }
                else
                {
                    continuousTimeInterval.RangeText = value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        /// <summary>
        /// Same pattern for the distance interval. Example: setting 2.5 before the views exist
        /// stores 2.5, and InitConfig on a map writes 2.5 into the field.
        /// </summary>
        private double distanceIntervalValue;
        public double DistanceInterval
        {
            get
            {
                if (continuousDistance != null && string.IsNullOrWhiteSpace(continuousDistance.DistanceText))
                {
                    return -1;
                }

                if (continuousDistance != null)
                {
                    return continuousDistance.DistanceText.DoubleParse();
                }
                else
                {
                    return distanceIntervalValue;
                }
            }
            set
            {
                if (value <= 0)
                {
                    return;
                }

                if (continuousDistance == null)
                {
                    distanceIntervalValue = value;
                }
                else
                {
                    continuousDistance.DistanceText = value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        private bool isContinuousTime;
        /// <summary>
        /// Before the views exist, the flag is stored. Afterwards it is read from and written to
        /// the spinner selection, so a stored value takes effect only through InitConfig on a map.
        /// </summary>
        public bool IsContinuousTime
        {
            get
            {
                if (continuousSurveyType != null)
                {
                    return selectedContinuousSurveyTypeItem == Resources.GetString(Resource.String.Time);
                }
                else
                {
                    return isContinuousTime;
                }
            }
            set
            {
                if (continuousSurveyType == null)
                {
                    isContinuousTime = value;
                }
                else
                {
                    SelectedContinuousSurveyTypeItem = value ? Resources.GetString(Resource.String.Time) : Resources.GetString(Resource.String.Distance);
                }
            }
        }
        /// <summary>
        /// When true, Measure hands point, offset and control measurements to OnInvokeCamera.
        /// InitFields also reads it once for the epoch dialog.
        /// </summary>
        public bool UserCamera { get; set; }

        /// <summary>
        /// Set by InitConfig from the active job and used for every GetPoint, transform and
        /// SavePoint call.
        /// </summary>
        private Trimble.Ems.Lsi.ICrs crs;
        private string selectedOffsetSurveyTypeItem;
        private string selectedContinuousSurveyTypeItem;
        private PointCode selectedPointCodeItems;
        /// <summary>
        /// The callback from the latest Measure call. It is told after each start or stop whether a
        /// continuous survey is running.
        /// </summary>
        private Action<bool> continuousAction;
        private PositionInstrumentType instrumentType;

        /// <summary>
        /// Only the azimuth request is handled. Other request codes, including the stop-and-go one,
        /// do nothing here beyond the base call.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (requestCode == AtomRequestCode.survey_offset_survey_azimuth)
                {
                    if (resultCode == Result.Ok)
                    {
                        // The azimuth screen returns its result as a JSON string. It is written
                        // back as text so the angle field formats it.
                        var strCall = JsonConvert.DeserializeObject<string>(data.GetStringExtra(ConstValue.NavBackKey));
                        offsetGridAzimuth.AngleText = strCall;
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
        /// <summary>
        /// Writes the job, including point code changes made on this screen, with the typed name
        /// stored as the last surveyed name. pointName is read without a null check, so the views
        /// must exist when this is called.
        /// </summary>
        public void SaveJob()
        {
            if (jobPoco != null)
            {
                // An empty name is not written, so the job keeps the last name it had.
                if (!string.IsNullOrWhiteSpace(pointName.Text))
                {
                    jobPoco.LastPointNameSurvey = pointName.Text;
                }
                PlateauService.jobService.Save(jobPoco);
            }
        }
    }
}
