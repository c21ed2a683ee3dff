/*
 * Stakes out either a horizontal alignment or a road on an Android screen, switched by
 * param.isRoad, which is read from the intent extra. The user loads a line, picks a station and
 * either an offset or a road stakeout type, and roadService turns these into target north, east
 * and elevation fields. Start checks the inputs, hands that target to
 * stakeoutService.StakeoutAsync and swaps the screen into guidance mode. From then on each
 * progress report refreshes the guidance rows, the arrow colours and the reached flag. Ending
 * cancels the token, restores the input view and can prompt to save the last reported position as
 * a point. Back or Home outside a stakeout saves the line, station and tolerance into the active
 * job.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Services.Pcl.Utils;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself, so rotation, keyboard
    /// or locale changes do not recreate it. Its fields, including a running stakeout's token,
    /// therefore stay in place.
    /// </summary>
    [Activity(
    Label = "StakeoutAlignmentActivity",
    Icon = "@drawable/ic_action_atom",
    ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection)]
    public class StakeoutAlignmentActivity : AtomBaseActivity
    {
        /// <summary>
        /// Hosts the PositionReportFragment. It is hidden while guidance is shown and shown again
        /// when a stakeout ends.
        /// </summary>
        private FrameLayout positionLayout;
        /// <summary>
        /// Besides drawing guidance, its Visibility serves as the "stakeout running" test in
        /// OnActivityResult, OnOptionsItemSelected, OnKeyUp and OnKeyDown.
        /// </summary>
        private App.Droid.CustomViews.StakeoutNavigation stakeoutNavigation;
        /// <summary>
        /// The three guide arrows are recoloured on every progress report according to which error
        /// components pass the tolerance checks.
        /// </summary>
        private GuideArrowHorizontal guideArrowHorizontal = new GuideArrowHorizontal();
        private GuideArrowVertical guideArrowVertical = new GuideArrowVertical();
        private GuideArrow guideArrowCompass = new GuideArrow();
        /// <summary>
        /// Swapped with cameraBubbleLevelingLayout when a camera-based end is requested, and
        /// restored by the camera OK or cancel handlers.
        /// </summary>
        private ScrollView operationLayout;
        private TableRow nameRow;
        private TextView name;
        private ImageButton select;
        private ImageButton define;
        /// <summary>
        /// The station drives every target computation. Its Min, Max, Station and Inteval are set
        /// from the loaded road or alignment, and the left/right buttons call Sub/Add on it.
        /// </summary>
        private Base.Droid.CustomViews.StationEditText station;
        private ImageButton stationLeft;
        private ImageButton stationRight;
        private TableRow offsetRow;
        /// <summary>
        /// Lateral offset used only in alignment mode; its row is hidden for roads.
        /// </summary>
        private Base.Droid.CustomViews.DistanceEditText offset;
        private TextView offsetText;
        private TableRow stakeoutTypeRow;
        /// <summary>
        /// Road stakeout type spinner. Its items come from StakeoutTypeItems, and the selection
        /// goes through the SelectedStakeoutTypeItem setter.
        /// </summary>
        private Spinner stakeoutType;
        private TableRow crossSectionOffsetRow;
        /// <summary>
        /// Cross-section offset entered by the user. It is used as the width for the cross-section
        /// type, and it is compared with the live target offset when deciding whether left, right
        /// or cross-section points are reached.
        /// </summary>
        private Base.Droid.CustomViews.DistanceEditText crossSectionOffset;
        private TableRow designElevationRow;
        /// <summary>
        /// Computed design elevation. Start parses it together with north and east as the stakeout
        /// target.
        /// </summary>
        private Base.Droid.CustomViews.DistanceEditText designElevation;
        private TableRow northRow;
        /// <summary>
        /// Computed target north and east. Start reads them as text, so a target that failed to
        /// compute leaves whatever text was there before.
        /// </summary>
        private Base.Droid.CustomViews.DistanceTextView north;
        private TableRow eastRow;
        private Base.Droid.CustomViews.DistanceTextView east;
        private TableRow toleranceRow;
        /// <summary>
        /// Tolerance text. Everywhere it is used, it is divided by 100 before use, so the default
        /// "3" becomes 0.03.
        /// </summary>
        private Base.Droid.CustomViews.RangeEditText tolerance;
        private Base.Droid.CustomViews.StationTextView toAlignmentStation;
        private TextView toAlignmentOffsetText;
        private Base.Droid.CustomViews.DistanceTextView toAlignmentOffset;
        private TextView toTargetOffsetText;
        private Base.Droid.CustomViews.DistanceTextView toTargetOffset;
        private TableRow toCurrentStationRow;
        private TableRow toAlignmentOffsetRow;
        private TableRow toTargetOffsetRow;
        private TableRow toNorthRow;
        private TextView toNorthText;
        private Base.Droid.CustomViews.DistanceTextView toNorth;
        private TableRow toEastRow;
        private TextView toEastText;
        private Base.Droid.CustomViews.DistanceTextView toEast;
        private TableRow toUpRow;
        private TextView toUpText;
        private Base.Droid.CustomViews.DistanceTextView toUp;
        private TableRow leftRightRow;
        private TextView leftRightText;
        private Base.Droid.CustomViews.DistanceTextView leftRight;
        private TableRow forwardBackwardRow;
        private TextView forwardBackwardText;
        private Base.Droid.CustomViews.DistanceTextView forwardBackward;
        /// <summary>
        /// Start is visible only while idle. End, end-and-save and measure are visible only during
        /// a stakeout, as SetStakeoutOperVissible keeps them opposite.
        /// </summary>
        private Button start;
        private Button end;
        private Button endAndSave;
        private Button measure;

        /// <summary>
        /// Adapter backed by the StakeoutTypeItems list. It is disposed in DestroyObjects.
        /// </summary>
        private ArrayAdapter<string> stakeoutTypeAdapter;

        /// <summary>
        /// Provides IsPosReporting, which gates Start, and LastPoint, the position that is saved,
        /// used as map centre and offered for naming.
        /// </summary>
        private PositionReportFragment positionReportFragment;
        private FrameLayout cameraBubbleLevelingLayout;
        private FrameLayout cameraLayout;
        private CameraFragment cameraFragment;
        /// <summary>
        /// Its AntennaHeight follows the current antenna, both at setup and on every
        /// antenna-settings change.
        /// </summary>
        private BubbleLeveling bubbleLeveling;

        /// <summary>
        /// Active job, refreshed in InitConfig and on every OnResume. Start, saving and SaveJob all
        /// read it.
        /// </summary>
        private JobPoco jobPoco;

        /// <summary>
        /// Written only by the progress handler on each report. EndStakeoutHandler reads it to
        /// decide whether to end at once or ask for confirmation first.
        /// </summary>
        private bool reached = false;
        /// <summary>
        /// Filled by reference in the GetCrs call in InitConfig.
        /// </summary>
        private bool isGridCoor = false;
        /// <summary>
        /// InitFields sets both to empty instances. LoadRoad and LoadAlignment later replace them
        /// with whatever OpenRoad or OpenAlignment returns, which may be null.
        /// </summary>
        private AlignmentHorizontal alignmentPoco = null;
        private RoadPoco roadPoco = null;
        /// <summary>
        /// Progress&lt;T&gt; runs its handler through the SynchronizationContext captured when it
        /// is constructed in InitConfig. The handler still marshals its work with RunOnUiThread.
        /// </summary>
        private Progress<IStakeoutProgressInfo> progressStakeout = null;
        /// <summary>
        /// A new source is created for each Start. EndStakeout and DestroyObjects cancel it, and it
        /// stays null until the first Start.
        /// </summary>
        private CancellationTokenSource cancelTokenSrc;
        /// <summary>
        /// Coordinate system from GetCrs. It is used to convert debug positions and when saving a
        /// point.
        /// </summary>
        private ICrs crs;
        /// <summary>
        /// Chooses whether the to-north/to-east rows or the forward/left rows are shown. It is set
        /// in InitConfig and replaced by the stakeout settings result.
        /// </summary>
        private StakeoutGuideType guideType;

        /// <summary>
        /// Deserialized from the launching intent in Initialize. Its isRoad flag selects the road
        /// or alignment variant of nearly every method here.
        /// </summary>
        private AlignmentStakeoutParam param;
        /// <summary>
        /// Both values are read before base.OnCreate runs, so isTrotterWorkflow and useCamera are
        /// already set when camera setup reads them.
        /// </summary>
        private PositionInstrumentType instrumentType;
        private AntennaPoco antennaPoco;
        /// <summary>
        /// 是否Trotter工作流
        /// </summary>
        private bool isTrotterWorkflow;
        /// <summary>
        /// 使用摄像头
        /// </summary>
        private bool useCamera;

        protected override void OnCreate(Bundle bundle)
        {
            instrumentType = PlateauService.utilService.GetInstrumentType();
            antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);

            isTrotterWorkflow = AtomValidateMethods.IsTrotterWorkflow(instrumentType, antennaPoco);
            // The camera is used only when the workflow check passes and the camera option is on.
            // Every camera branch in this class tests this flag.
            useCamera = isTrotterWorkflow && AtomMiscMethods.UserCamera();

            base.OnCreate(bundle);
        }

        // 视图创建和赋值
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.StakeoutAlignmentLayout);
        }

        protected override void Initialize()
        {
            // Every later use of param assumes this extra was present and valid JSON.
            param = JsonConvert.DeserializeObject<AlignmentStakeoutParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            if (ActionBar != null)
            {
                string title = string.Empty;
                // Road mode adds a cross-section survey action and uses a different action-bar
                // layout. Alignment mode has only the settings and map actions.
                if (param.isRoad)
                {
                    title = Resources.GetString(Resource.String.stakeout_road);
                    actions = new List<CustomViewAction>()
                    {
                        new CustomViewAction(Resource.Id.stakeoutSettings, ShowStakeoutSettings),
                        new CustomViewAction(Resource.Id.map, ShowMap),
                        new CustomViewAction(Resource.Id.crossSectionSurvey, ShowCrossSectionSurvey)
                    };

                    actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.LSModeLayout, actions);
                }
                else
                {
                    title = Resources.GetString(Resource.String.stakeout_alignment);
                    actions = new List<CustomViewAction>()
                    {
                        new CustomViewAction(Resource.Id.stakeoutSettings, ShowStakeoutSettings),
                        new CustomViewAction(Resource.Id.map, ShowMap)
                    };

                    actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.ALModeLayout, actions);
                }

                ActionBar.SetTitle(title, PlateauService.jobService.ActiveJob);
            }

            // Both fragments are created before base.Initialize. FindViews dereferences
            // positionReportFragment, and camera setup reads useCamera, which was computed in
            // OnCreate.
            InitPositionReport();
            InitCameraAndBubbleLeveling();

            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The job is reloaded on every resume, so edits made in other activities are picked up
            // when this one returns to the front.
            jobPoco = PlateauService.jobService.GetActiveJob();
        }

        /// <summary>
        /// Detaches every handler attached during setup. The null checks cover views or fragments
        /// that were never created, for example the camera fragment when useCamera is false.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (cameraFragment != null)
            {
                cameraFragment.OnCancel -= CameraFragment_OnCancel;
                cameraFragment.OnOK -= CameraFragment_OnOK;
                cameraFragment.OnCalibrate -= CameraFragment_OnCalibrate;
            }

            if (positionReportFragment != null)
            {
                positionReportFragment.OnClose -= PositionReportFragment_OnClose;
            }

            if (progressStakeout != null)
            {
                progressStakeout.ProgressChanged -= progressStakeout_ProgressChanged;
            }

            if (select != null)
            {
                select.Click -= Select_Click;
            }

            if (define != null)
            {
                define.Click -= define_Click;
            }

            if (stationLeft != null)
            {
                stationLeft.Click -= stakeoutLineStationLeft_Click;
            }

            if (stationRight != null)
            {
                stationRight.Click -= stakeoutLineStationRight_Click;
            }

            if (station != null)
            {
                station.AfterTextChanged -= Station_AfterTextChanged;
            }

            if (offset != null)
            {
                offset.AfterTextChanged -= Offset_AfterTextChanged;
            }

            if (crossSectionOffset != null)
            {
                crossSectionOffset.AfterTextChanged -= CrossSectionOffset_AfterTextChanged;
            }

            if (stakeoutType != null)
            {
                stakeoutType.ItemSelected -= StakeoutType_ItemSelected;
            }

            if (start != null)
            {
                start.Click -= stakeoutStart_Click;
            }

            if (end != null)
            {
                end.Click -= stakeoutEnd_Click;
            }

            if (endAndSave != null)
            {
                endAndSave.Click -= stakeoutEndAndSave_Click;
            }

            if (measure != null)
            {
                measure.Click -= Measure_Click;
            }

            if (PlateauService.antennaService != null)
            {
                PlateauService.antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }
        }

        protected override void DestroyObjects()
        {
            // Cancelling here stops a running stakeout from reporting to an activity being torn
            // down. The source is null if Start was never pressed.
            if (cancelTokenSrc != null)
                cancelTokenSrc.Cancel();

            BaseDisposeMethods.DisposeAdapter(stakeoutTypeAdapter);
        }

        /// <summary>
        /// 实例化PositionReport
        /// </summary>
        private void InitPositionReport()
        {
            positionLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.positionLayout);
            // Without the layout no fragment is created. FindViews, Start, saving and the map all
            // dereference positionReportFragment.
            if (positionLayout != null)
            {
                positionReportFragment = new PositionReportFragment();
                // Closing the position report closes this whole activity.
                positionReportFragment.OnClose += PositionReportFragment_OnClose;
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.positionLayout, positionReportFragment);
                transaction.Commit();
            }
        }

        private void PositionReportFragment_OnClose()
        {
            Close();
        }

        /// <summary>
        /// 实例化Camera与BubbleLeveling
        /// </summary>
        private void InitCameraAndBubbleLeveling()
        {
            cameraBubbleLevelingLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.cameraBubbleLevelingLayout);
            // The camera and leveling area starts hidden. It becomes visible only when End is
            // pressed in camera mode.
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            bubbleLeveling = BaseViewMethods.FindViewById<BubbleLeveling>(viewList, this, Resource.Id.bubbleLeveling);

            cameraLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.cameraLayout);
            if (cameraLayout != null)
            {
                if (useCamera)
                {
                    // The bubble needs the antenna height before the camera is shown, so it is
                    // taken from the antennaPoco read in OnCreate.
                    bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);

                    cameraFragment = new CameraFragment();
                    cameraFragment.OnCancel += CameraFragment_OnCancel;
                    cameraFragment.OnOK += CameraFragment_OnOK;
                    cameraFragment.OnCalibrate += CameraFragment_OnCalibrate;
                    FragmentTransaction transaction = FragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.cameraLayout, cameraFragment);
                    transaction.Commit();
                }

                // The antenna subscription depends only on cameraLayout existing, not on
                // useCamera, so bubbleLeveling is updated even when the camera is off.
                PlateauService.antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;
            }
        }

        private void CameraFragment_OnCalibrate()
        {
            if (bubbleLeveling != null)
            {
                bubbleLeveling.Calibrate();
            }
        }

        /// <summary>
        /// The camera's OK both closes the camera view and ends the stakeout. The save flag comes
        /// from SaveStakeoutPoint set in the End handlers, and it decides whether the position
        /// dialog follows.
        /// </summary>
        private void CameraFragment_OnOK(bool save, bool arg)
        {
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            operationLayout.Visibility = ViewStates.Visible;
            cameraFragment.StopCamera();
            stakeoutNavigation.WithCamera = false;

            EndStakeoutHandler(save);
        }

        /// <summary>
        /// Cancel restores the input layout but leaves the token untouched, so the stakeout keeps
        /// running and guidance keeps updating.
        /// </summary>
        private void CameraFragment_OnCancel()
        {
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            operationLayout.Visibility = ViewStates.Visible;
            cameraFragment.StopCamera();
            stakeoutNavigation.WithCamera = false;
        }

        /// <summary>
        /// The event can arrive from another thread, so the update is posted to the UI thread after
        /// an isDisposed check. A missing antennaPoco is created so the new antenna can still be
        /// stored.
        /// </summary>
        private void antennaService_OnAntennaSettingsChanged(Antenna antenna)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                RunOnUiThread(() =>
                {
                    try
                    {
                        if (antennaPoco == null)
                        {
                            antennaPoco = new AntennaPoco();
                        }
                        antennaPoco.antenna = antenna;
                        bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);
                    }
                    catch (Exception ex)
                    {
                        Log.Logger(this).Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 寻找本页项目
        /// </summary>
        protected override void FindViews()
        {
            stakeoutNavigation = BaseViewMethods.FindViewById<App.Droid.CustomViews.StakeoutNavigation>(viewList, this, Resource.Id.stakeoutNavigation);
            // The fragment receives the navigation view, so position reports and guidance share
            // the same view.
            positionReportFragment.StakeoutNavigation = stakeoutNavigation;
            operationLayout = BaseViewMethods.FindViewById<ScrollView>(viewList, this, Resource.Id.stakeoutOper);
            nameRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.nameRow);
            name = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.name);
            select = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.select);
            define = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.define);
            station = BaseViewMethods.FindViewById<Base.Droid.CustomViews.StationEditText>(viewList, this, Resource.Id.station);
            stationLeft = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.stationLeft);
            stationRight = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.stationRight);
            offsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.offsetRow);
            offset = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceEditText>(viewList, this, Resource.Id.offset);
            offsetText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.offsetText);
            // Builds the offset label from the offset string and the meter label, giving for
            // example "Offset(m)".
            offsetText.Text = GetString(Resource.String.rp_offset) + "(" + GetString(Resource.String.label_meter) + ")";
            stakeoutTypeRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.stakeoutTypeRow);
            stakeoutType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.stakeoutType);
            // The adapter wraps the StakeoutTypeItems list itself. InitFields later fills that
            // list through CollectionViewAdd, so the spinner and the list stay in the same order.
            stakeoutTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.ItemStringTextView, StakeoutTypeItems);
            stakeoutTypeAdapter.SetDropDownViewResource(Resource.Layout.SpinnerStringTextView);
            stakeoutType.Adapter = stakeoutTypeAdapter;
            crossSectionOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.crossSectionOffsetRow);
            crossSectionOffset = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceEditText>(viewList, this, Resource.Id.crossSectionOffset);
            designElevationRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.designElevationRow);
            designElevation = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceEditText>(viewList, this, Resource.Id.designElevation);
            northRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.northRow);
            north = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.north);
            eastRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.eastRow);
            east = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.east);
            toleranceRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toleranceRow);
            tolerance = BaseViewMethods.FindViewById<Base.Droid.CustomViews.RangeEditText>(viewList, this, Resource.Id.tolerance);
            // Default tolerance before LoadLastSaved may replace it with the job's last value. "3"
            // becomes 0.03 in every check.
            tolerance.RangeText = "3";
            toCurrentStationRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toCurrentStationRow);
            toAlignmentOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toAlignmentOffsetRow);
            toAlignmentStation = BaseViewMethods.FindViewById<Base.Droid.CustomViews.StationTextView>(viewList, this, Resource.Id.toAlignmentStation);
            toAlignmentOffsetText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.toAlignmentOffsetText);
            toAlignmentOffset = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.toAlignmentOffset);
            toTargetOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toTargetOffsetRow);
            toTargetOffsetText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.toTargetOffsetText);
            toTargetOffset = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.toTargetOffset);
            toNorthRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toNorthRow);
            toNorthText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.toNorthText);
            toNorth = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.toNorth);
            toEastRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toEastRow);
            toEastText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.toEastText);
            toEast = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.toEast);
            toUpRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toUpRow);
            toUpText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.toUpText);
            toUp = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.toUp);
            leftRightRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.leftRightRow);
            leftRightText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.leftRightText);
            leftRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.leftRight);
            forwardBackwardRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.forwardBackwardRow);
            forwardBackwardText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.forwardBackwardText);
            forwardBackward = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.forwardBackward);
            start = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.start);
            end = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.end);
            endAndSave = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.endAndSave);
            measure = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.measure);
            // Puts the screen in idle state: guidance rows and navigation hidden, only Start
            // shown.
            toNorthRow.Visibility = ViewStates.Gone;
            toEastRow.Visibility = ViewStates.Gone;
            toUpRow.Visibility = ViewStates.Gone;
            leftRightRow.Visibility = ViewStates.Gone;
            forwardBackwardRow.Visibility = ViewStates.Gone;
            stakeoutNavigation.Visibility = ViewStates.Gone;
            toCurrentStationRow.Visibility = ViewStates.Gone;
            toAlignmentOffsetRow.Visibility = ViewStates.Gone;
            toTargetOffsetRow.Visibility = ViewStates.Gone;
            start.Visibility = ViewStates.Visible;
            end.Visibility = ViewStates.Gone;
            endAndSave.Visibility = ViewStates.Gone;
            measure.Visibility = ViewStates.Gone;

            // Roads use the type spinner and cross-section offset instead of a lateral offset.
            // Alignments show only the offset row.
            if (param.isRoad)
            {
                offsetRow.Visibility = ViewStates.Gone;
                stakeoutTypeRow.Visibility = ViewStates.Visible;
                crossSectionOffsetRow.Visibility = ViewStates.Visible;
            }
            else
            {
                offsetRow.Visibility = ViewStates.Visible;
                stakeoutTypeRow.Visibility = ViewStates.Gone;
                crossSectionOffsetRow.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// 初始化本类的fields
        /// </summary>
        protected override void InitFields()
        {
            // The four types are added in a fixed order: centre, left, right, cross-section.
            // Spinner positions map to these strings by index.
            BaseCollectionMethods.CollectionViewClear(StakeoutTypeItems, stakeoutTypeAdapter);
            BaseCollectionMethods.CollectionViewAdd(StakeoutTypeItems, stakeoutTypeAdapter, Resources.GetString(Resource.String.stakeout_roadtype_center));
            BaseCollectionMethods.CollectionViewAdd(StakeoutTypeItems, stakeoutTypeAdapter, Resources.GetString(Resource.String.stakeout_roadtype_left));
            BaseCollectionMethods.CollectionViewAdd(StakeoutTypeItems, stakeoutTypeAdapter, Resources.GetString(Resource.String.stakeout_roadtype_right));
            BaseCollectionMethods.CollectionViewAdd(StakeoutTypeItems, stakeoutTypeAdapter, Resources.GetString(Resource.String.stakeout_roadtype_crosssection));
            // Selecting centre before roadPoco is assigned works only because the setter skips the
            // road check for centre. In that case ChangeRoadTargetPointCoordinate gets null from
            // CalcRoadTargetPoint and changes nothing.
            SelectedStakeoutTypeItem = Resources.GetString(Resource.String.stakeout_roadtype_center);

            // Empty instances keep both objects non-null until a saved or selected line is loaded.
            alignmentPoco = new AlignmentHorizontal();
            roadPoco = new RoadPoco();
        }

        /// <summary>
        /// 设置Stakeout方向指示的颜色
        /// </summary>
        /// <param name="color"></param>
        private void SetStakeoutDirectionColor(Color color)
        {
            // Applies one colour to all five guidance value views.
            toNorth.SetTextColor(color);
            toEast.SetTextColor(color);
            toUp.SetTextColor(color);
            leftRight.SetTextColor(color);
            forwardBackward.SetTextColor(color);
        }

        /// <summary>
        /// 初始化Config
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                // The initial guide type comes from the stakeout service. The settings screen can
                // replace it later through OnActivityResult.
                guideType = PlateauService.stakeoutService.GetGuideType();
                progressStakeout = new Progress<IStakeoutProgressInfo>();
                progressStakeout.ProgressChanged += progressStakeout_ProgressChanged;

                jobPoco = PlateauService.jobService.GetActiveJob();

                if (jobPoco != null)
                {
                    // Fills crs and isGridCoor from the job and passes in the navigation view.
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor, true, stakeoutNavigation);

                    // With a job, the input fields are reset to their zero defaults. Without one,
                    // only an alert is shown and jobPoco stays null.
                    UpdateStakeoutView();
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.err_no_job);
                }
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void LoadLastSaved()
        {
            // Nothing is restored without a job, so station and tolerance keep the defaults set in
            // FindViews.
            if (jobPoco == null)
            {
                return;
            }

            if (param.isRoad)
            {
                // Load* resets the station to the line's StartStation, so the saved station must
                // be assigned after loading, not before.
                if (jobPoco.LastStakeoutRoad.NamePoco != null)
                {
                    LoadRoad(jobPoco.LastStakeoutRoad.NamePoco);
                    station.Station = jobPoco.LastStakeoutRoad.Station;
                }
            }
            else
            {
                if (jobPoco.LastStakeoutAlignment.NamePoco != null)
                {
                    LoadAlignment(jobPoco.LastStakeoutAlignment.NamePoco);
                    station.Station = jobPoco.LastStakeoutAlignment.Station;
                }
            }

            // Only a non-blank saved tolerance replaces the default "3".
            if (!string.IsNullOrWhiteSpace(jobPoco.LastTolerenceStakeout))
            {
                tolerance.RangeText = jobPoco.LastTolerenceStakeout;
            }
        }

        private void progressStakeout_ProgressChanged(object sender, IStakeoutProgressInfo e)
        {
            // Reports can still arrive after teardown, so they are dropped once the activity is
            // disposed.
            if (isDisposed)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                // The stakeout service knows only the target point, so a road's live station and
                // offsets are found here from the reported position.
                StakeoutOffsetInfo offsetInfo = param.isRoad ? RoadOffsetInfo(e.guideInfo.Point) : e.offsetInfo;
                // The target north/east fields are cleared on every update.
                ClearStakeoutPointInfo();
                // In direct-debug mode the reported point is converted from crs to the default
                // coordinate system and fed, with course and slope, to the mock distance service.
                if (PlateauService.isDebugDirect)
                {
                    PlateauService.distanceMockService.SetValue(PlateauService.dataService.PointCoordSysToLocal(e.guideInfo.Point, crs, PlateauService.coordSysService.DefaultCrs), e.guideInfo.Course, e.guideInfo.Slope);
                }
                // Horizontal shows the to-north/to-east rows; VerticalAndHorizontal the forward/left rows, filled below.
                if (guideType == StakeoutGuideType.Horizontal)
                {
                    // All displayed values use three decimals and invariant culture, so -0.0234
                    // shows as "-0.023" whatever the device locale.
                    toNorth.DistanceText = e.guideInfo.North.ToString("F3", CultureInfo.InvariantCulture);
                    toEast.DistanceText = e.guideInfo.East.ToString("F3", CultureInfo.InvariantCulture);
                }
                toUp.DistanceText = e.guideInfo.Elevation.ToString("F3", CultureInfo.InvariantCulture);
                leftRight.DistanceText = e.guideInfo.LeftRight.ToString("F3", CultureInfo.InvariantCulture);
                forwardBackward.DistanceText = e.guideInfo.ForwardBackward.ToString("F3", CultureInfo.InvariantCulture);

                // Road mode shows the live station and offsets. When the position cannot be placed
                // on the road, station shows 0 and both offsets are blank.
                if(param.isRoad)
                {
                    toAlignmentStation.Station = null == offsetInfo ? 0 : offsetInfo.Station;
                    toAlignmentOffset.DistanceText = null == offsetInfo ? string.Empty : offsetInfo.AlignmentOffset.ToString("F3", CultureInfo.InvariantCulture);
                    toTargetOffset.DistanceText = null == offsetInfo ? string.Empty : offsetInfo.TargetOffset.ToString("F3", CultureInfo.InvariantCulture);
                }

                // When the absolute elevation error passes the tolerance check, all horizontal
                // arrows turn yellow and the vertical arrows green. Otherwise each axis is
                // coloured on its own: yellow when its absolute error passes, green when it does
                // not. For example, with tolerance "3", an elevation error of -0.02 is checked as
                // 0.02 against 0.03.
                if(BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.Elevation), Convert.ToDouble(tolerance.RangeText)/100, -1, ColorValue.Green, ColorValue.Red, false))
                {
                    guideArrowHorizontal.North.Color = ColorValue.Yellow;
                    guideArrowHorizontal.South.Color = ColorValue.Yellow;
                    guideArrowHorizontal.East.Color = ColorValue.Yellow;
                    guideArrowHorizontal.West.Color = ColorValue.Yellow;
                    guideArrowVertical.Up.Color = ColorValue.Green;
                    guideArrowVertical.Down.Color = ColorValue.Green;
                }
                else
                {
                    if (BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.North), Convert.ToDouble(tolerance.RangeText)/100, -1, ColorValue.Green, ColorValue.Red, false))
                    {
                        guideArrowHorizontal.North.Color = ColorValue.Yellow;
                        guideArrowHorizontal.South.Color = ColorValue.Yellow;
                    }
                    else
                    {
                        guideArrowHorizontal.North.Color = ColorValue.Green;
                        guideArrowHorizontal.South.Color = ColorValue.Green;
                    }
                    if (BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.East), Convert.ToDouble(tolerance.RangeText)/100, -1, ColorValue.Green, ColorValue.Red, false))
                    {
                        guideArrowHorizontal.East.Color = ColorValue.Yellow;
                        guideArrowHorizontal.West.Color = ColorValue.Yellow;
                    }
                    else
                    {
                        guideArrowHorizontal.East.Color = ColorValue.Green;
                        guideArrowHorizontal.West.Color = ColorValue.Green;
                    }
                    if (BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.Elevation), Convert.ToDouble(tolerance.RangeText)/100, -1, ColorValue.Green, ColorValue.Red, false))
                    {
                        guideArrowVertical.Up.Color = ColorValue.Yellow;
                        guideArrowVertical.Down.Color = ColorValue.Yellow;
                    }
                    else
                    {
                        guideArrowVertical.Up.Color = ColorValue.Green;
                        guideArrowVertical.Down.Color = ColorValue.Green;
                    }
                }

                // The compass turns green when both the left/right and forward/backward errors
                // pass. When only one passes, it turns yellow and the arrows on the other axis
                // take the History colour. When neither passes, the compass keeps its previous
                // colour.
                if(BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.LeftRight), Convert.ToDouble(tolerance.RangeText)/100, -1, ColorValue.Green, ColorValue.Red, false)
                 &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.ForwardBackward), Convert.ToDouble(tolerance.RangeText)/100, -1, ColorValue.Green, ColorValue.Red, false))
                {
                    guideArrowCompass.Color = ColorValue.Green;
                }
                else if(BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.LeftRight), Convert.ToDouble(tolerance.RangeText)/100, -1, ColorValue.Green, ColorValue.Red, false))
                {
                    guideArrowCompass.Color = ColorValue.Yellow;
                    guideArrowHorizontal.East.Color = ColorValue.History;
                    guideArrowHorizontal.West.Color = ColorValue.History;
                }
                else if(BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.ForwardBackward), Convert.ToDouble(tolerance.RangeText)/100, -1, ColorValue.Green, ColorValue.Red, false))
                {
                    guideArrowCompass.Color = ColorValue.Yellow;
                    guideArrowHorizontal.North.Color = ColorValue.History;
                    guideArrowHorizontal.South.Color = ColorValue.History;
                }

                // Reached requires all of the following: course minus 180 passes against 5, and
                // the forward/backward, east and elevation errors each pass both a signed and an
                // absolute check against the tolerance. For example, a course of 183 is checked as
                // 3 against 5.
                if (BaseValidateMethods.IsBetween(e.guideInfo.Course-180, 5, -1)
                  &&BaseValidateMethods.IsBetween(e.guideInfo.ForwardBackward, Convert.ToDouble(tolerance.RangeText)/100, 0)
                  &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.ForwardBackward), Convert.ToDouble(tolerance.RangeText)/100, -1)
                  &&BaseValidateMethods.IsBetween(e.guideInfo.East, Convert.ToDouble(tolerance.RangeText)/100, 0)
                  &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.East), Convert.ToDouble(tolerance.RangeText)/100, -1)
                  &&BaseValidateMethods.IsBetween(e.guideInfo.Elevation, Convert.ToDouble(tolerance.RangeText)/100, 0)
                  &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.Elevation), Convert.ToDouble(tolerance.RangeText)/100, -1))
                {
                    // Alignments count as reached on the common checks alone. Roads add
                    // type-specific checks. Centre also checks north and east. Left, right and
                    // cross-section all compare the live target offset with the cross-section
                    // offset field and check the left/right error. If no branch matches, reached
                    // is false.
                    if(param.isRoad)
                    {
                        // The center type also requires a positive target offset. The offset is
                        // read from offsetInfo, which this branch does not null-check, although
                        // the display code above does.
                        if(SelectedStakeoutTypeItem.Equals(Resources.GetString(Resource.String.stakeout_roadtype_center))
                         &&offsetInfo.TargetOffset>0
                         &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.North), Convert.ToDouble(tolerance.RangeText)/100, 0)
                         &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.North), Convert.ToDouble(tolerance.RangeText)/100, -1)
                         &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.East), Convert.ToDouble(tolerance.RangeText)/100, 0)
                         &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.East), Convert.ToDouble(tolerance.RangeText)/100, -1))
                        {
                            reached = true;
                        }
                        else if(SelectedStakeoutTypeItem.Equals(Resources.GetString(Resource.String.stakeout_roadtype_left))
                             &&BaseValidateMethods.IsBetween(offsetInfo.TargetOffset, Convert.ToDouble(crossSectionOffset.DistanceText), 0)
                             &&BaseValidateMethods.IsBetween(e.guideInfo.LeftRight, Convert.ToDouble(tolerance.RangeText)/100, 0)
                             &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.LeftRight), Convert.ToDouble(tolerance.RangeText)/100, -1)
                             &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.LeftRight), Convert.ToDouble(tolerance.RangeText)/100, -2))
                        {
                            reached = true;
                        }
                        else if(SelectedStakeoutTypeItem.Equals(Resources.GetString(Resource.String.stakeout_roadtype_right))
                             &&BaseValidateMethods.IsBetween(offsetInfo.TargetOffset, Convert.ToDouble(crossSectionOffset.DistanceText), 0)
                             &&BaseValidateMethods.IsBetween(e.guideInfo.LeftRight, Convert.ToDouble(tolerance.RangeText)/100, 0)
                             &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.LeftRight), Convert.ToDouble(tolerance.RangeText)/100, -1)
                             &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.LeftRight), Convert.ToDouble(tolerance.RangeText)/100, -2))
                        {
                            reached = true;
                        }
                        else if(SelectedStakeoutTypeItem.Equals(Resources.GetString(Resource.String.stakeout_roadtype_crosssection))
                             &&BaseValidateMethods.IsBetween(offsetInfo.TargetOffset, Convert.ToDouble(crossSectionOffset.DistanceText), 0)
                             &&BaseValidateMethods.IsBetween(e.guideInfo.LeftRight, Convert.ToDouble(tolerance.RangeText)/100, 0)
                             &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.LeftRight), Convert.ToDouble(tolerance.RangeText)/100, -1)
                             &&BaseValidateMethods.IsBetween(Math.Abs(e.guideInfo.LeftRight), Convert.ToDouble(tolerance.RangeText)/100, -2))
                        {
                            reached = true;
                        }
                        else
                        {
                            reached = false;
                        }
                    }
                    else
                    {
                        reached = true;
                    }
                }
                else
                {
                    reached = false;
                }
            });
        }

        /// <summary>
        /// The live station and offset from the road's centre line of a position, and its station
        /// less the target station; null when the position is off the road or no road is loaded.
        /// </summary>
        private StakeoutOffsetInfo RoadOffsetInfo(PointPoco position)
        {
            // GetStationAndOffsetByPoint takes north then east and returns station then offset
            // from the centre line. A failed lookup yields null rather than partial values.
            double[] stationOffset;
            if (roadPoco == null || position == null
                || !PlateauService.roadService.GetStationAndOffsetByPoint(roadPoco, new[] { position.North, position.East }, out stationOffset))
            {
                return null;
            }
            // Worked example: the point resolves to station 1250.0 with offset 3.2 while the
            // station field holds 1200.0. AlignmentOffset is 3.2 and TargetOffset is 50.0.
            return new StakeoutOffsetInfo { Station = stationOffset[0], AlignmentOffset = stationOffset[1], TargetOffset = stationOffset[0] - station.Station };
        }

        /// <summary>
        /// 设置定位点可视化
        /// </summary>
        /// <param name="visible"></param>
        private void SetStakeoutTargetVisible(bool visible)
        {
            // Hides or shows the target definition rows: name, step buttons, design elevation,
            // north, east and tolerance. The station and offset inputs stay visible and are only
            // disabled during a stakeout.
            nameRow.Visibility = BaseViewMethods.GetVisblility(visible);
            stationLeft.Visibility = BaseViewMethods.GetVisblility(visible);
            stationRight.Visibility = BaseViewMethods.GetVisblility(visible);
            designElevationRow.Visibility = BaseViewMethods.GetVisblility(visible);
            northRow.Visibility = BaseViewMethods.GetVisblility(visible);
            eastRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toleranceRow.Visibility = BaseViewMethods.GetVisblility(visible);
        }

        /// <summary>
        /// 设置定位操作可视化
        /// </summary>
        /// <param name="visible"></param>
        private void SetStakeoutOperVissible(bool visible)
        {
            // Start is always shown opposite to end, end-and-save and measure.
            start.Visibility = BaseViewMethods.GetVisblility(visible);
            end.Visibility = BaseViewMethods.GetVisblility(!visible);
            endAndSave.Visibility = BaseViewMethods.GetVisblility(!visible);
            measure.Visibility = BaseViewMethods.GetVisblility(!visible);
        }

        /// <summary>
        /// 设置定位导向可视化
        /// </summary>
        /// <param name="visible"></param>
        private void SetStakeoutDirectionVisible(bool visible)
        {
            // When showing, the guide type decides between the to-north/to-east pair and the
            // forward/left pair. Any other guide type leaves those four rows unchanged. When
            // hiding, all four rows are hidden.
            if (visible == true)
            {
                if (guideType == StakeoutGuideType.Horizontal)
                {
                    toNorthRow.Visibility = BaseViewMethods.GetVisblility(visible);
                    toEastRow.Visibility = BaseViewMethods.GetVisblility(visible);
                    forwardBackwardRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                    leftRightRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                }
                else if (guideType == StakeoutGuideType.VerticalAndHorizontal)
                {
                    toNorthRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                    toEastRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                    forwardBackwardRow.Visibility = BaseViewMethods.GetVisblility(visible);
                    leftRightRow.Visibility = BaseViewMethods.GetVisblility(visible);
                }
            }
            else
            {
                toNorthRow.Visibility = BaseViewMethods.GetVisblility(visible);
                toEastRow.Visibility = BaseViewMethods.GetVisblility(visible);
                forwardBackwardRow.Visibility = BaseViewMethods.GetVisblility(visible);
                leftRightRow.Visibility = BaseViewMethods.GetVisblility(visible);
            }
            
            // These rows follow the flag in both modes, but the live station and offset values are
            // only filled in road mode. The position report takes the opposite visibility.
            toCurrentStationRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toAlignmentOffsetRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toTargetOffsetRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toUpRow.Visibility = BaseViewMethods.GetVisblility(visible);
            stakeoutNavigation.Visibility = BaseViewMethods.GetVisblility(visible);
            positionLayout.Visibility = BaseViewMethods.GetVisblility(!visible);

            // During a road stakeout the cross-section offset row is hidden. Afterwards it comes
            // back only if the cross-section type is still selected.
            if (param.isRoad)
            {
                if(visible)
                {
                    crossSectionOffsetRow.Visibility = ViewStates.Gone;
                }
                else
                {
                    if (SelectedStakeoutTypeItem == Resources.GetString(Resource.String.stakeout_roadtype_crosssection))
                    {
                        crossSectionOffsetRow.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        crossSectionOffsetRow.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// 设置定位数值输入是否可用
        /// </summary>
        /// <param name="enable"></param>
        private void SetStakeoutEnable(bool enable)
        {
            // Locks or unlocks the target inputs and switches each one's background and padding,
            // so a locked field is visibly not editable.
            station.Enabled = enable;
            offset.Enabled = enable;
            stakeoutType.Enabled = enable;
            crossSectionOffset.Enabled = enable;

            AtomViewMethods.SwitchViewPaddingAndBackground(station, enable, Resource.Drawable.shape_corner_extra_normal, Resource.Color.transparent_00_percent, 0, 0, 10, 0);
            AtomViewMethods.SwitchViewPaddingAndBackground(offset, enable, Resource.Drawable.shape_corner_extra_normal, Resource.Color.transparent_00_percent, 0, 0, 10, 0);
            AtomViewMethods.SwitchViewPaddingAndBackground(stakeoutType, enable, Resource.Drawable.shape_corner_normal, Resource.Color.transparent_00_percent, 0, 0, 10, 0);
            AtomViewMethods.SwitchViewPaddingAndBackground(crossSectionOffset, enable, Resource.Drawable.shape_corner_extra_normal, Resource.Color.transparent_00_percent, 0, 0, 10, 0);
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        protected override void InitViews()
        {
            // The handlers are attached before LoadLastSaved runs, so restoring a saved line and
            // station happens with the text-changed handlers already in place.
            select.Click += Select_Click;
            define.Click += define_Click;
            stationLeft.Click += stakeoutLineStationLeft_Click;
            stationRight.Click += stakeoutLineStationRight_Click;
            station.AfterTextChanged += Station_AfterTextChanged;
            offset.AfterTextChanged += Offset_AfterTextChanged;
            crossSectionOffset.AfterTextChanged += CrossSectionOffset_AfterTextChanged;
            stakeoutType.ItemSelected += StakeoutType_ItemSelected;
            start.Click += stakeoutStart_Click;
            end.Click += stakeoutEnd_Click;
            endAndSave.Click += stakeoutEndAndSave_Click;
            measure.Click += Measure_Click;

            LoadLastSaved();
        }

        /// <summary>
        /// 选择已保存的平面线形
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Select_Click(object sender, System.EventArgs e)
        {
            // Each mode opens its own list with its own request code. OnActivityResult maps these
            // codes back to LoadRoad or LoadAlignment. The alignment list also receives the job.
            if (param.isRoad)
            {
                AtomNavMethods.StartDataRoadsActivity(this, new ViewRoadsParam() { viewRoadsType = ViewRoadsType.ViewAndSelect, typeActivity = this.GetType() }, AtomRequestCode.stakeout_road_select);
            }
            else
            {
                AtomNavMethods.StartDataAlignmentsActivity(this, new ViewAlignmentsParam() { viewAlignmentsType = ViewAlignmentsType.ViewAndSelect, typeActivity = this.GetType(), jobPoco = jobPoco }, AtomRequestCode.stakeout_alignment_select);
            }
        }

        /// <summary>
        /// 定义新的平面线形
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void define_Click(object sender, System.EventArgs e)
        {
            // Roads open the road editor. Alignments first ask whether to define by PI or by CAD
            // interval. Both alignment choices return under the same request code, so the result
            // is handled the same way.
            if (param.isRoad)
            {
                Intent intent = new Intent(this, typeof(RoadActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam() { typeActivity = this.GetType() }));
                StartActivityForResult(intent, AtomRequestCode.stakeout_road_define);
            }
            else
            {
                BasePopupMethods.AlertSelect(this,
                    new List<string> { Resources.GetString(Resource.String.alignmentline_define_by_pi), Resources.GetString(Resource.String.alignmentline_define_by_interval) },
                    new List<Action>()
                    {
                        () =>
                        {
                            Intent intent = new Intent(this, typeof(AlignmentHorizontalActivity));
                            intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new AlignmentDefineParam() { method = AlignmentHorizontalDefineMethod.PI, type = OperationType.Add, typeActivity = this.GetType() }));
                            StartActivityForResult(intent, AtomRequestCode.stakeout_alignment_define);
                        },
                        () =>
                        {
                            Intent intent = new Intent(this, typeof(AlignmentHorizontalActivity));
                            intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new AlignmentDefineParam() { method = AlignmentHorizontalDefineMethod.CadInterval, type = OperationType.Add, typeActivity = this.GetType() }));
                            StartActivityForResult(intent, AtomRequestCode.stakeout_alignment_define);
                        }
                    }
                );
            }
        }

        /// <summary>
        /// 定位点卡里程右移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stakeoutLineStationRight_Click(object sender, EventArgs e)
        {
            // Steps the station forward; the step size and limits come from Inteval, Min and Max
            // set by the loader.
            station.Add();
        }

        /// <summary>
        /// 定位点卡里程左移
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stakeoutLineStationLeft_Click(object sender, EventArgs e)
        {
            // Steps the station backward, within the same limits.
            station.Sub();
        }

        /// <summary>
        /// 增减卡里程时触发定位点计算操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Station_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // Any change to station, offset or cross-section offset recomputes the target in the
            // mode's own way.
            ChangeTargePointCoordinate();
        }

        /// <summary>
        /// 对线位移改变时触发定位点计算操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Offset_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            ChangeTargePointCoordinate();
        }

        /// <summary>
        /// 横断面设计点偏移量改变时触发定位点计算操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CrossSectionOffset_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            ChangeTargePointCoordinate();
        }

        /// <summary>
        /// 根据输入更改定位点坐标
        /// </summary>
        private void ChangeTargePointCoordinate()
        {
            if (param.isRoad)
            {
                // Roads use the loaded road and the selected type. Alignments use the loaded
                // alignment and the lateral offset.
                ChangeRoadTargetPointCoordinate();
            }
            else
            {
                ChangeAlignmentTargetPointCoordinate();
            }
        }

        /// <summary>
        /// 根据输入更改道路的定位点坐标
        /// </summary>
        private void ChangeRoadTargetPointCoordinate()
        {
            try
            {
                // A null target leaves the north, east and elevation fields as they were. Values
                // are written with invariant culture and without rounding, so Start's parsing sees
                // the full values.
                PointPoco position = CalcRoadTargetPoint();
                if (position == null)
                {
                    return;
                }

                north.DistanceText = position.North.ToString(CultureInfo.InvariantCulture);
                east.DistanceText = position.East.ToString(CultureInfo.InvariantCulture);
                designElevation.DistanceText = position.Elevation.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 根据输入更改平面线形的定位点定位元素
        /// </summary>
        private void ChangeAlignmentTargetPointCoordinate()
        {
            // Same flow as the road version, but without its own try/catch, so exceptions here
            // reach the caller.
            PointPoco position = CalcAlignmentTargetPoint();
            if (position == null)
            {
                return;
            }

            north.DistanceText = position.North.ToString(CultureInfo.InvariantCulture);
            east.DistanceText = position.East.ToString(CultureInfo.InvariantCulture);
            designElevation.DistanceText = position.Elevation.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 计算道路定位点坐标
        /// </summary>
        /// <returns></returns>
        private PointPoco CalcRoadTargetPoint()
        {
            // Returns null when no road is loaded or the road service yields no pillar for the
            // station.
            if (roadPoco == null)
            {
                return null;
            }

            double[] position = new double[] { 0, 0, 0 };
            double width = 0;

            PointPoco pointPoco = new PointPoco();
            // The pillar array holds north, east, elevation and azimuth in that order. The azimuth
            // is kept so the offset step can work out the perpendicular direction.
            double[] pillar = PlateauService.roadService.CalcRoadStationCentralPillar(roadPoco, station.Station);
            if (pillar == null)
            {
                return null;
            }

            pointPoco.North = pillar[0];
            pointPoco.East = pillar[1];
            pointPoco.Elevation = pillar[2];
            pointPoco.Azimuth = pillar[3];

            // The centre type returns the pillar point unchanged. Other types move sideways by a
            // signed width.
            if (SelectedStakeoutTypeItem != Resources.GetString(Resource.String.stakeout_roadtype_center))
            {
                // hasElevation is false when the centre elevation is NaN. That flag is passed on
                // to the offset calculation.
                bool hasElevation = !double.IsNaN(pillar[2]);
                if (SelectedStakeoutTypeItem.Equals(Resources.GetString(Resource.String.stakeout_roadtype_left)))
                {
                    // Left widths are negated and right widths kept positive. A left width of 7.5
                    // becomes -7.5, which puts the point on the left side.
                    width = -PlateauService.roadService.GetRoadWidth(roadPoco, true);
                }
                else if (SelectedStakeoutTypeItem.Equals(Resources.GetString(Resource.String.stakeout_roadtype_right)))
                {
                    width = PlateauService.roadService.GetRoadWidth(roadPoco, false);
                }
                else if (SelectedStakeoutTypeItem.Equals(Resources.GetString(Resource.String.stakeout_roadtype_crosssection)))
                {
                    // For cross-section, a blank, unparsable or zero offset returns the centre
                    // point itself.
                    width = ValueParseMethods.DoubleParse(crossSectionOffset.DistanceText);
                    if (double.IsNaN(width) || width == 0)
                    {
                        return pointPoco;
                    }
                }

                position = PlateauService.roadService.CalcRoadOffsetPillar(roadPoco, pointPoco, width, hasElevation);
                pointPoco.North = position[0];
                pointPoco.East = position[1];
                pointPoco.Elevation = position[2];
            }

            return pointPoco;
        }

        /// <summary>
        /// 计算线形定位点坐标
        /// </summary>
        /// <returns></returns>
        private PointPoco CalcAlignmentTargetPoint()
        {
            if (alignmentPoco == null)
            {
                return null;
            }

            double[] position = new double[] { 0, 0, 0 };
            double width = 0;

            PointPoco pointPoco = new PointPoco();
            // Returns null when the alignment service yields no pillar for the station.
            double[] pillar = PlateauService.roadService.CalcAlignmentStationCentralPillar(alignmentPoco, station.Station);
            if (pillar == null)
            {
                return null;
            }

            pointPoco.North = pillar[0];
            pointPoco.East = pillar[1];
            pointPoco.Elevation = pillar[2];
            pointPoco.Azimuth = pillar[3];

            // A blank or NaN offset leaves the centre-line point. Otherwise only north and east
            // move, and the elevation stays at pillar[2].
            if (!BaseValidateMethods.IsNullWhiteSpaceOrNaN(offset.DistanceText))
            {
                width = ValueParseMethods.DoubleParse(offset.DistanceText);
                position = PlateauService.roadService.CalcAlignmentOffsetPillar(pointPoco, width);
                pointPoco.North = position[0];
                pointPoco.East = position[1];
            }

            return pointPoco;
        }

        /// <summary>
        /// 增加卡里程时清除定位点导向信息
        /// </summary>
        private void ClearStakeoutPointInfo()
        {
            // Only north and east are cleared; designElevation keeps its value.
            north.DistanceText = string.Empty;
            east.DistanceText = string.Empty;
        }

        /// <summary>
        /// 定位导向类型下拉菜单项选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StakeoutType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // 选中菜单与前次选中不同
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    // The new position's string is routed through the SelectedStakeoutTypeItem
                    // setter, which can refuse it and reset the spinner. Any exception is only
                    // logged.
                    SelectedStakeoutTypeItem = StakeoutTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 开始定位开始事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stakeoutStart_Click(object sender, EventArgs e)
        {
            try
            {
                // Checks run in a fixed order, and the first failure alerts and returns before any
                // view changes: trial station limit, position reporting, station, alignment
                // offset, tolerance, coordinate system and target fields.
                BaseMiscMethods.HideKeyboard(this, CurrentFocus);

                if (param.isRoad)
                {
                    // The trial check gets the number of station intervals from the start. With
                    // StartStation 1000, Interval 25 and station 1250, it gets |250| / 25 = 10.
                    if (AtomTrialMethods.IsStakeoutStationExceed(this, jobPoco, Math.Abs(station.Station - roadPoco.StartStation) / roadPoco.Interval))
                    {
                        return;
                    }
                }
                else
                {
                    if (AtomTrialMethods.IsStakeoutStationExceed(this, jobPoco, Math.Abs(station.Station - alignmentPoco.StartStation) / alignmentPoco.Interval))
                    {
                        return;
                    }
                }

                // Without live positions no guidance can be computed, so Start refuses.
                if (!positionReportFragment.IsPosReporting)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.err_gps_not_available);
                    return;
                }
                double east = 0;
                double north = 0;
                double elevation = 0;
                if (double.IsNaN(station.Station))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.label_no_stakeout_station);
                    return;
                }
                if (!param.isRoad && BaseValidateMethods.IsNullWhiteSpaceOrNaN(offset.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.label_no_stakeout_offset);
                    return;
                }
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(tolerance.RangeText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.err_stakeout_tolerance);
                    return;
                }
                // Without a coordinate system the target cannot be used, so Start stops here.
                // Otherwise all three target fields must be filled, and they become the target
                // east, north and elevation.
                if (AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys))
                {
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.north.DistanceText)
                     || BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.east.DistanceText)
                     || BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.designElevation.DistanceText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.label_no_stakeout_point);
                        return;
                    }
                    east = ValueParseMethods.DoubleParse(this.east.DistanceText);
                    north = ValueParseMethods.DoubleParse(this.north.DistanceText);
                    elevation = ValueParseMethods.DoubleParse(this.designElevation.DistanceText);
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.label_no_coodsys);
                    return;
                }

                // The views switch to guidance mode before the service is started, so the first
                // progress report lands on the guidance rows.
                SetStakeoutTargetVisible(false);
                SetStakeoutOperVissible(false);
                SetStakeoutDirectionVisible(true);
                SetStakeoutEnable(false);

                // The navigation view gets the same target that is passed to the service.
                stakeoutNavigation.TargetPoint = new PointPoco()
                {
                    East = east,
                    North = north,
                    Elevation = elevation
                };

                // Each start creates a new token source. The target goes to the service as east,
                // north, elevation, together with the job's single-point offset and the tolerance
                // over 100, for example 0.03 for "3".
                cancelTokenSrc = new CancellationTokenSource();
                PlateauService.stakeoutService.StakeoutAsync(new double[] { east, north, elevation }, jobPoco.SinglePointOffset, ValueParseMethods.DoubleParse(tolerance.RangeText) / 100, cancelTokenSrc.Token, progressStakeout);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 结束Stakeout
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stakeoutEnd_Click(object sender, EventArgs e)
        {
            // In camera mode the stakeout is not ended here. The camera opens with
            // SaveStakeoutPoint false, and its OK handler ends it later.
            if (useCamera)
            {
                cameraBubbleLevelingLayout.Visibility = ViewStates.Visible;
                operationLayout.Visibility = ViewStates.Gone;
                cameraFragment.StartCamera();
                cameraFragment.IsStakeout = true;
                cameraFragment.SaveStakeoutPoint = false;
                stakeoutNavigation.WithCamera = true;
            }
            else
            {
                EndStakeoutHandler();
            }
        }

        /// <summary>
        /// 结束Stakeout并保存测量坐标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void stakeoutEndAndSave_Click(object sender, EventArgs e)
        {
            // Same as End, but SaveStakeoutPoint is true, so the camera's OK leads to the save
            // dialog.
            if (useCamera)
            {
                cameraBubbleLevelingLayout.Visibility = ViewStates.Visible;
                operationLayout.Visibility = ViewStates.Gone;
                cameraFragment.StartCamera();
                cameraFragment.IsStakeout = true;
                cameraFragment.SaveStakeoutPoint = true;
                stakeoutNavigation.WithCamera = true;
            }
            else
            {
                EndStakeoutHandler(true);
            }
        }

        private void EndStakeoutHandler(bool save = false)
        {
            try
            {
                // When the last report was within tolerance, the stakeout ends at once. Otherwise
                // a confirmation is shown, and declining it leaves the stakeout running.
                if (reached)
                {
                    EndStakeout(save);
                }
                else
                {
                    BasePopupMethods.AlertConfirm
                    (
                        this,
                        Resource.String.label_no_stakeout_done,
                        Resource.String.req_still_end,
                        () =>
                        {
                            EndStakeout(save);
                            return true;
                        },
                        null
                    );
                }
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void EndStakeout(bool save = false, bool isQuit = false)
        {
            // The input views are restored before cancelling, and the navigation view loses both
            // its target and current point.
            SetStakeoutTargetVisible(true);
            SetStakeoutOperVissible(true);
            SetStakeoutDirectionVisible(false);
            SetStakeoutEnable(true);

            cancelTokenSrc.Cancel();

            stakeoutNavigation.TargetPoint = null;
            stakeoutNavigation.CurrentPoint = null;

            // isQuit is used by Back and Home. It stops the stakeout without saving or stepping
            // the station.
            if (isQuit)
            {
                return;
            }

            if (save)
            {
                // The position saved is the fragment's last reported point.
                StakeoutSavePoint(positionReportFragment.LastPoint);
            }

            // After a finished alignment point the station steps forward one interval, ready for
            // the next. Road stakeouts keep the station.
            if(!param.isRoad)
            {
                station.Add();
            }
        }

        /// <summary>
        /// Stakeout期间保存点
        /// </summary>
        /// <param name="position"></param>
        private void StakeoutSavePoint(PointPoco position)
        {
            try
            {
                string name = string.Empty;

                if (param.isRoad)
                {
                    // The name prefix comes from the loaded line of the current mode.
                    name = roadPoco.Name;
                }
                else
                {
                    name = alignmentPoco.Name;
                }

                // Default name: line name, station, local time and a suffix. A line "R1" at
                // station 1200 at 14:05:09 gives "R1_1200_140509_stakeout". The user can edit it
                // in the dialog.
                position.Name = name + "_" + station.Station + "_" + DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture) + "_stakeout";
                TableLayout tableLayout = (TableLayout)LayoutInflater.Inflate(Resource.Layout.SavePointLayout, null);
                EditText savePtName = tableLayout.FindViewById<EditText>(Resource.Id.savePtName);
                EditText savePtCode = tableLayout.FindViewById<EditText>(Resource.Id.savePtCode);
                savePtName.Text = position.Name;
                savePtCode.Text = position.Code;
                BasePopupMethods.AlertCustomView(this, Resource.String.label_save_pt, tableLayout,
                    () =>
                    {
                        try
                        {
                            // The name and code are trimmed before saving. The callback returns
                            // true on success and on error alike, and the dialog views are
                            // disposed in every case.
                            BaseMiscMethods.HideKeyboard(this, tableLayout.WindowToken);
                            position.Name = savePtName.Text.Trim();
                            position.Code = savePtCode.Text.Trim();
                            DoSavePoint(position);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Log.Logger(this).Error(ex.ToString());
                            return true;
                        }
                        finally
                        {
                            BaseDisposeMethods.DisposeView(savePtName);
                            BaseDisposeMethods.DisposeView(savePtCode);
                            BaseDisposeMethods.DisposeView(tableLayout);
                        }
                    }, null
                );
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 执行保存点操作
        /// </summary>
        /// <param name="position"></param>
        private void DoSavePoint(PointPoco position)
        {
            try
            {
                // The trial point limit check can stop the save before anything is written.
                if (AtomTrialMethods.IsPointNumberExceed(this, jobPoco))
                {
                    return;
                }

                // 天线高默认值
                AntennaPoco antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);
                // The antenna is looked up again here into a local variable, not taken from the
                // antennaPoco field. Its height is stored on the point.
                position.AntennaHeight = antennaPoco.antenna.AntennaHeight;
                // The stored offsets are the negated guidance values: a to-north of "0.012" gives
                // OffsetNorth -0.012. The progress handler writes toNorth and toEast only in
                // Horizontal guide mode.
                position.OffsetNorth = - ValueParseMethods.DoubleParse(toNorth.DistanceText);
                position.OffsetEast = - ValueParseMethods.DoubleParse(toEast.DistanceText);
                position.OffsetUp = - ValueParseMethods.DoubleParse(toUp.DistanceText);
                position.SourceType = FeatureSourceType.Gnss;
                position.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);
                // The saved position is the receiver's last one, so the point is measured by GNSS.
                position.PointCreationType = PointCreationType.MeasureByGPS;

                // The point is recorded as built from one position.
                position.NumberOfPositionsUsed = 1;

                // Configuring the GNSS link names can cancel the save.
                if (!AtomPositionMethods.ConfigGpsPositionLinkNames(this, position, antennaPoco)) { return; }

                // The point is converted from crs to the default system. The call passes whether
                // the job has a coordinate system and the negated antenna height offset. A failed
                // status only shows an alert.
                var result = PlateauService.dataService.SavePoint(position, crs, PlateauService.coordSysService.DefaultCrs,
                                AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys), -PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco));
                if (!Trimble.Ems.Definition.ReturnCodeExt.IsSuccess(result.Status))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.err_save_pt_failure);
                }
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void Measure_Click(object sender, EventArgs e)
        {
            // Opens a GNSS point survey for selection. No request code is used, so no result comes
            // back here.
            AtomNavMethods.StartSurveyGnssActivity(this,
                            new SurveyGnssParam() { surveyType = SurveyGnssType.Point, purpose = SurveyPurpose.Select, typeActivity = this.GetType() });
        }

        /// <summary>
        /// 更新stakeout view
        /// </summary>
        private void UpdateStakeoutView()
        {
            // Resets the inputs: north and east cleared, offset and design elevation "0.000",
            // cross-section offset "0".
            ClearStakeoutPointInfo();
            offset.DistanceText = "0.000";
            designElevation.DistanceText = "0.000";
            crossSectionOffset.DistanceText = "0";
        }

        /// <summary>
        /// 加载道路
        /// </summary>
        /// <param name="poco"></param>
        private void LoadRoad(NamePoco poco)
        {
            // When OpenRoad returns null, roadPoco becomes null while the name and station limits
            // keep their old values. Target computation then returns null.
            roadPoco = PlateauService.roadService.OpenRoad(poco);
            if (roadPoco != null)
            {
                this.name.Text = roadPoco.Name;
                // Limits and step are set before the station is moved to the start, so the new
                // start station falls within the new range.
                station.Min = roadPoco.StartStation;
                station.Max = roadPoco.EndStation;
                station.Station = roadPoco.StartStation;
                station.Inteval = roadPoco.Interval;
            }
        }

        /// <summary>
        /// 加载线形
        /// </summary>
        /// <param name="poco"></param>
        private void LoadAlignment(NamePoco poco)
        {
            // The job is passed to OpenAlignment. A null result is handled the same way as in
            // LoadRoad.
            alignmentPoco = PlateauService.roadService.OpenAlignment(poco, jobPoco);
            if (alignmentPoco != null)
            {
                this.name.Text = alignmentPoco.Name;
                station.Min = alignmentPoco.StartStation;
                station.Max = alignmentPoco.EndStation;
                station.Station = alignmentPoco.StartStation;
                station.Inteval = alignmentPoco.Interval;
            }
        }

        #region CustomViewAction Event

        public void ShowStakeoutSettings(object sender, EventArgs e)
        {
            try
            {
                // Opens the stakeout settings. Its result carries the new guide type, handled in
                // OnActivityResult.
                ActivityNavParam param = new ActivityNavParam() { typeActivity = this.GetType() };
                Intent intent = new Intent(this, typeof(StakeoutSettingsActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                StartActivityForResult(intent, AtomRequestCode.stakeout_alignment_settings);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                // The map is centred on the last reported position and opened with no result
                // expected.
                MapParam param = new MapParam() { centerPoint = positionReportFragment.LastPoint, operationType = MapOperationType.ViewAll };
                Intent intent = new Intent(this, typeof(MapActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        private void ShowCrossSectionSurvey(object sender, EventArgs e)
        {
            try
            {
                // The road, current station and GNSS flag are serialized into the intent for the
                // cross-section survey.
                CrossSectionSurveyParam param = new CrossSectionSurveyParam()
                {
                    roadPoco = roadPoco,
                    station = station.Station,
                    isGnss = true
                };
                Intent intent = new Intent(this, typeof(SurveyCrossSectionActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// The same list object backs the spinner adapter, so index lookups on it match spinner
        /// positions.
        /// </summary>
        private List<string> stakeoutTypeItems = new List<string>();
        public List<string> StakeoutTypeItems
        {
            get { return stakeoutTypeItems; }
            set { stakeoutTypeItems = value; }
        }

        private string selectedStakeoutTypeItem;
        public string SelectedStakeoutTypeItem
        {
            get { return selectedStakeoutTypeItem; }
            set
            {
                if (!value.Equals(Resources.GetString(Resource.String.stakeout_roadtype_center)))
                {
                    // Any non-centre type needs a road with non-empty left and right cross-section
                    // lists. Otherwise the spinner goes back to the previous selection, an alert
                    // is shown and the stored value is not changed.
                    if (roadPoco.alignmentCrossSectionLefts == null
                    || roadPoco.alignmentCrossSectionLefts.Count == 0
                    || roadPoco.alignmentCrossSectionRights == null
                    || roadPoco.alignmentCrossSectionRights.Count == 0)
                    {
                        BaseViewMethods.SetSpinnerSelection(stakeoutType, StakeoutTypeItems.GetConstIndex(SelectedStakeoutTypeItem));
                        BasePopupMethods.AlertOK(this, Resource.String.err_stakeoutcrosssection_not_exist);
                        return;
                    }
                }

                // The value is stored only if the spinner accepts its index. Storing it updates
                // the cross-section row and recomputes the road target, so switching from centre
                // to right moves the north, east and elevation fields at once.
                if (BaseViewMethods.SetSpinnerSelection(stakeoutType, StakeoutTypeItems.GetConstIndex(value)))
                {
                    selectedStakeoutTypeItem = value;

                    if (selectedStakeoutTypeItem.Equals(Resources.GetString(Resource.String.stakeout_roadtype_crosssection)))
                    {
                        crossSectionOffsetRow.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        crossSectionOffsetRow.Visibility = ViewStates.Gone;
                    }

                    ChangeRoadTargetPointCoordinate();
                }
            }
        }

        #endregion

        #region System Events

        /// <summary>
        /// 原生Activity返回处理
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                // Define and select results both return a line name under NavBackKey. Alignment
                // codes go to LoadAlignment and road codes to LoadRoad, and only when the result
                // is OK.
                if (requestCode == AtomRequestCode.stakeout_alignment_define || requestCode == AtomRequestCode.stakeout_alignment_select)
                {
                    if (resultCode == Result.Ok)
                    {
                        NamePoco poco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        LoadAlignment(poco);
                    }
                }
                else if(requestCode == AtomRequestCode.stakeout_road_define || requestCode == AtomRequestCode.stakeout_road_select)
                {
                    if (resultCode == Result.Ok)
                    {
                        NamePoco poco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        LoadRoad(poco);
                    }
                }
                else if (requestCode == AtomRequestCode.stakeout_alignment_settings)
                {
                    if (resultCode == Result.Ok)
                    {
                        // The new guide type is stored. The rows are swapped at once only while a
                        // stakeout is running; otherwise SetStakeoutDirectionVisible applies the
                        // type at the next Start.
                        guideType = JsonConvert.DeserializeObject<StakeoutGuideType>(data.GetStringExtra(ConstValue.NavBackKey));
                        if(stakeoutNavigation.Visibility == ViewStates.Visible)
                        {
                            if(guideType == StakeoutGuideType.VerticalAndHorizontal)
                            {
                                forwardBackwardRow.Visibility = ViewStates.Visible;
                                leftRightRow.Visibility = ViewStates.Visible;
                                toNorthRow.Visibility = ViewStates.Gone;
                                toEastRow.Visibility = ViewStates.Gone;
                            }
                            else if(guideType == StakeoutGuideType.Horizontal)
                            {
                                forwardBackwardRow.Visibility = ViewStates.Gone;
                                leftRightRow.Visibility = ViewStates.Gone;
                                toNorthRow.Visibility = ViewStates.Visible;
                                toEastRow.Visibility = ViewStates.Visible;
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// 页面离开或退出APP时，保存job
        /// </summary>
        public void SaveJob()
        {
            if (jobPoco != null)
            {
                // Only a non-blank tolerance overwrites the job's saved tolerance.
                if (!string.IsNullOrWhiteSpace(tolerance.RangeText))
                {
                    jobPoco.LastTolerenceStakeout = tolerance.RangeText;
                }
                
                // The road record is written only in road mode with a named road. In every other
                // case, including road mode with an unnamed road, the alignment record is written.
                if(param.isRoad && !string.IsNullOrWhiteSpace(roadPoco.Name))
                {
                    jobPoco.LastStakeoutRoad.NamePoco = roadPoco;
                    jobPoco.LastStakeoutRoad.Station = station.Station;
                }
                else
                {
                    jobPoco.LastStakeoutAlignment.NamePoco = alignmentPoco;
                    jobPoco.LastStakeoutAlignment.Station = station.Station;
                }
                
                // The job is saved whenever one exists, even if only the tolerance changed.
                PlateauService.jobService.Save(jobPoco);
            }
        }

        /// <summary>
        /// 覆盖返回键事件
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Home during a stakeout is consumed. It closes the camera view if that is
                // showing, otherwise it quits the stakeout without saving. Only when idle does it
                // save the job and leave.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        if (cameraBubbleLevelingLayout.Visibility == ViewStates.Visible)
                        {
                            CameraFragment_OnCancel();
                        }
                        else
                        {
                            EndStakeout(isQuit: true);
                        }
                        return true;
                    }

                    SaveJob();
                    return base.OnOptionsItemSelected(item);
                }

                return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 覆盖退出键事件
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                // Back mirrors Home: during a stakeout it closes the camera or quits the stakeout.
                // When idle it saves the job before default handling.
                if (keyCode == Keycode.Back)
                {
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        if (cameraBubbleLevelingLayout.Visibility == ViewStates.Visible)
                        {
                            CameraFragment_OnCancel();
                        }
                        else
                        {
                            EndStakeout(isQuit: true);
                        }
                        return true;
                    }

                    SaveJob();
                    return base.OnKeyUp(keyCode, e);
                }
                else if (keyCode == Keycode.VolumeDown)
                {
                    if (useCamera)
                    {
                        return true;
                    }

                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeoutHandler();
                        return true;
                    }
                    else
                    {
                        stakeoutStart_Click(null, null);
                        return true;
                    }
                }
                else if (keyCode == Keycode.VolumeUp)
                {
                    if (useCamera)
                    {
                        return true;
                    }

                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeoutHandler(true);
                        return true;
                    }

                    base.OnKeyUp(keyCode, e);
                }

                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 覆盖下按键事件
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // && binds tighter than ||, so this tests VolumeDown || (VolumeUp && navigation
            // visible). Volume down is always consumed on key-down, and volume up only during a
            // stakeout. The actions themselves run in OnKeyUp.
            if (keyCode == Keycode.VolumeDown || keyCode == Keycode.VolumeUp
             && stakeoutNavigation.Visibility == ViewStates.Visible)
            {
                // 消耗掉连续响应事件
                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        #endregion
    }
}
