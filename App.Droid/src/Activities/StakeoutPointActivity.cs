/*
 * Drives the staking out of stored job points. The user picks a target point, starts guidance,
 * follows live offsets until the point is within tolerance, and then ends the stakeout, optionally
 * saving the staked position. Target points are paged from the active job in batches held in
 * pointList. currIndex walks that batch, while currIndexInJob tracks the same point in the full
 * filtered job listing and is written back to the job by SaveJob. Starting validates the input and
 * calls the stakeout service with a fresh cancellation token and a shared progress reporter, whose
 * reports update the direction rows and the reached flag on the UI thread. Ending cancels the
 * token, restores the target view, may save, and advances to the next point; in the camera
 * workflow it first passes through a camera and bubble-level check, and the back, home and volume
 * keys are mapped onto these same start, end and quit paths.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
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
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;
using static App.Droid.Methods.AtomActionBarMethods;
using static App.Droid.Methods.AtomMiscMethods;
using static App.Droid.Methods.AtomNavMethods;
using static App.Droid.Methods.AtomPositionMethods;
using static App.Droid.Methods.AtomTrialMethods;
using static App.Droid.Methods.AtomValidateMethods;
using static App.Droid.Utils.PlateauService;
using static App.Droid.Utils.SurveyGnssParam;
using static Base.Droid.Methods.BaseActionBarMethods;
using static Base.Droid.Methods.BaseDisposeMethods;
using static Base.Droid.Methods.BaseMiscMethods;
using static Base.Droid.Methods.BasePopupMethods;
using static Base.Droid.Methods.BaseValidateMethods;
using static Base.Droid.Methods.BaseViewMethods;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Activities
{
    /// <summary>
    /// Android does not recreate the activity for the listed configuration changes, so fields such
    /// as the point batch, the running token and the visible guidance survive them; orientation is
    /// also locked to portrait.
    /// </summary>
    [Activity(Label = "PointStakeoutActivity",
        Icon = ("@drawable/ic_action_atom"),
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class StakeoutPointActivity : AtomBaseActivity
    {
        /// <summary>
        /// Hosts the position report fragment. It is shown while no stakeout runs and hidden during
        /// guidance.
        /// </summary>
        private FrameLayout positionLayout;
        /// <summary>
        /// The guidance view. Its visibility serves as the "stakeout running" test in the key
        /// handlers, home handling and settings result, and it holds the target and current points
        /// during a stakeout.
        /// </summary>
        private StakeoutNavigation stakeoutNavigation;
        /// <summary>
        /// Holds the target entry, the guidance rows and the buttons; the camera workflow swaps it
        /// with the camera panel.
        /// </summary>
        private ScrollView operationLayout;
        private TableLayout pointLayout;
        private TextView pointName;
        private TextView pointCode;
        private DistanceTextView north;
        private DistanceTextView east;
        private DistanceTextView elevation;
        /// <summary>
        /// The tolerance text. It is divided by 100 before being passed to the service and is
        /// stored as text on the job.
        /// </summary>
        private RangeEditText tolerance;

        /// <summary>
        /// Each label holds the direction and its paired value holds the absolute offset.
        /// DoSavePoint reads the sign back from the label text, so a label and its value must
        /// always be written together.
        /// </summary>
        private TextView toNorthText;
        private DistanceTextView toNorth;
        private TextView toEastText;
        private DistanceTextView toEast;
        private TextView toUpText;
        private DistanceTextView toUp;

        /// <summary>
        /// The left/right and forward/backward rows are used for Grid guidance. They are filled
        /// from the navigation view's own distances, not from the progress report.
        /// </summary>
        private TableRow leftRightRow;
        private TextView leftRightText;
        private DistanceTextView leftRight;

        private TableRow forwardBackwardRow;
        private TextView forwardBackwardText;
        private DistanceTextView forwardBackward;

        /// <summary>
        /// Start is shown only while no stakeout runs, and end, end-and-save and measure only while
        /// one runs; SetStakeoutOperVissible keeps the two groups opposite.
        /// </summary>
        private Button start;
        private Button end;
        private Button endAndSave;
        private Button measure;

        private TableRow pointNameRow;
        private TableRow northRow;
        private TableRow pointCodeRow;
        private TableRow eastRow;
        private TableRow elevationRow;
        private TableRow toleranceRow;
        private TableRow toNorthRow;
        private TableRow toEastRow;
        private TableRow toUpRow;

        /// <summary>
        /// Supplies IsPosReporting, which gates starting, and LastPoint. LastPoint is used as the
        /// saved staked position, the map centre and the origin of the nearest-point search.
        /// </summary>
        private PositionReportFragment positionReportFragment;
        private FrameLayout stakeoutPointContainer;
        /// <summary>
        /// The target picker. Its events feed points into the batch through Define or ReloadPoints.
        /// </summary>
        private GetElementFragment stakeoutPointFragment;

        /// <summary>
        /// The visibility of this panel marks the camera check as open; back and home close the
        /// check first, before they quit guidance.
        /// </summary>
        private FrameLayout cameraBubbleLevelingLayout;
        private FrameLayout cameraLayout;
        /// <summary>
        /// Created only when useCamera is true and the camera layout exists. The end and key
        /// handlers touch it only under useCamera.
        /// </summary>
        private CameraFragment cameraFragment;
        private BubbleLeveling bubbleLeveling;


        private JobPoco jobPoco;
        /// <summary>
        /// The current batch of target points. ReloadPoints fills it from the job, and Define
        /// inserts single picked points into it.
        /// </summary>
        private List<PointPoco> pointList;
        /// <summary>
        /// Index of the shown target inside pointList.
        /// </summary>
        private int currIndex;
        /// <summary>
        /// Index of the shown target inside the full filtered job listing; SaveJob stores this
        /// value as LastPointStakeoutIndex.
        /// </summary>
        private int currIndexInJob;
        /// <summary>
        /// The Reached flag from the latest progress report. EndStakeoutHandler ends without asking
        /// when it is true, and the field changes only when a progress report arrives.
        /// </summary>
        private bool reached;
        /// <summary>
        /// Set by reference when InitConfig calls GetCrs.
        /// </summary>
        private bool isGridCoor;
        /// <summary>
        /// One reporter is handed to every StakeoutAsync call. Its handler is attached in
        /// InitConfig and detached in DestroyEvents.
        /// </summary>
        private Progress<IStakeoutProgressInfo> progressStakeout;
        /// <summary>
        /// Replaced on every start. It is cancelled when a stakeout ends and when the activity's
        /// objects are destroyed.
        /// </summary>
        private CancellationTokenSource cancelTokenSrc;

        /// <summary>
        /// A single wait dialog shared by the point loads and lent to the picker for its
        /// nearest-point search, so overlapping loads show and dismiss the same instance.
        /// </summary>
        private ProgressDialogView progress;
        /// <summary>
        /// The coordinate system of the active job; DoSavePoint passes it to SavePoint.
        /// </summary>
        private Trimble.Ems.Lsi.ICrs crs;
        /// <summary>
        /// The source filter for job listings. The batch fetch and the id lookup both use it, so an
        /// index found by one is valid for the other.
        /// </summary>
        private FeatureSourceType filterSource = FeatureSourceType.All;

        /// <summary>
        /// Chooses between the Class rows and the Grid rows. InitConfig loads it from the service,
        /// and the settings screen can replace it.
        /// </summary>
        private StakeoutGuideType guideType = StakeoutGuideType.Class;

        private PositionInstrumentType instrumentType;
        private AntennaPoco antennaPoco;
        private bool isTrotterWorkflow;
        private bool useCamera;

        /// <summary>
        /// The instrument and camera choice are resolved before base.OnCreate, because the base
        /// runs Initialize, which reads useCamera.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // The instrument type and the antenna of the current instrument series decide the
            // workflow. Antenna change events later update antennaPoco in place.
            instrumentType = utilService.GetInstrumentType();
            antennaPoco = antennaService.GetAntenna(instrumentService.CurrentInstrumentSerie);
            isTrotterWorkflow = AtomValidateMethods.IsTrotterWorkflow(instrumentType, antennaPoco);
            // The camera check is used only in the trotter workflow and only when the user has
            // enabled the camera.
            useCamera = isTrotterWorkflow && AtomMiscMethods.UserCamera();

            base.OnCreate(bundle);
        }

        protected override void SetContentView()
        {
            // Inflates the layout whose ids FindViews and the Init helpers look up.
            SetContentView(Resource.Layout.point_stakeout);
        }

        protected override void Initialize()
        {
            // The settings and map buttons are added only when the activity has an action bar.
            if (ActionBar != null)
            {
                actions = new List<CustomViewAction>()
                {
                    new CustomViewAction(Resource.Id.stakeoutSetting, new EventHandler(ShowStakeoutSettings)),
                    new CustomViewAction(Resource.Id.goToMap, new EventHandler(ShowMap)),
                };

                this.actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.actionbar_custom_view, actions);
            }

            InitPositionReport();

            InitCameraAndBubbleLeveling();

            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // update actionbar title
            if (ActionBar != null)
            {
                // The title pairs the stakeout label with the active job and is refreshed on each
                // resume.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.stakeout), jobService.ActiveJob);
            }

            // jobPoco is read again on every resume. The loaded point batch and the picker
            // fragment keep the values they were built with.
            jobPoco = jobService.GetActiveJob();
        }

        protected override void DestroyEvents()
        {
            // Each handler is removed through the same method it was added with, which undoes the
            // subscriptions from InitConfig, InitViews and the Init helpers. The null checks cover
            // objects that were never created, such as the camera fragment outside the camera
            // workflow or the picker without an active job.
            if (stakeoutPointFragment != null)
            {
                this.stakeoutPointFragment.OnLoadPoint -= new Action<PointPoco>(StakeoutPointFragment_OnLoadPoint);
                this.stakeoutPointFragment.OnLoadStakeoutPoint -= new Action<PointPoco>(StakeoutPointFragment_OnLoadStakeoutPoint);
                this.stakeoutPointFragment.OnLoadPointIndex -= new Action<int>(StakeoutPointFragment_OnLoadPointIndex);
                this.stakeoutPointFragment.OnGetNearestPointParameters -= new Func<Tuple<PointPoco, ProgressDialogView>>(StakeoutPointFragment_OnGetNearestPointParameters);
                this.stakeoutPointFragment.OnLoadNearestPoint -= new Action<int>(StakeoutPointFragment_OnLoadNearestPoint);

            }

            if (cameraFragment != null)
            {
                cameraFragment.OnCancel -= new Action(CameraFragment_OnCancel);
                cameraFragment.OnOK -= new Action<bool, bool>(CameraFragment_OnOK);
                cameraFragment.OnCalibrate -= new Action(CameraFragment_OnCalibrate);
            }

            if (positionReportFragment != null)
            {
                positionReportFragment.OnClose -= new Action(PositionReportFragment_OnClose);
            }

            if (progressStakeout != null)
            {
                progressStakeout.ProgressChanged -= new EventHandler<IStakeoutProgressInfo>(progressStakeout_ProgressChanged);
            }

            if (start != null)
                start.Click -= stakeoutStart_Click;

            if (end != null)
                end.Click -= stakeoutEnd_Click;

            if (endAndSave != null)
                endAndSave.Click -= stakeoutEndAndSave_Click;

            if (measure != null)
                measure.Click -= Measure_Click;

            // Removing the antenna handler stops the service from calling into this activity after
            // teardown; the handler also checks isDisposed itself.
            if (antennaService != null)
            {
                antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }
        }

        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                // Closes the wait dialog if a load is still pending, so no dialog is left attached
                // to a finished activity.
                progress.Dismiss();
            }

            if (cancelTokenSrc != null)
            {
                // Cancelling here stops a stakeout that is still running when the activity is torn
                // down. The token source exists only after a start.
                cancelTokenSrc.Cancel();
            }

        }

        private void InitPositionReport()
        {
            positionLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.stakeoutPositionReport);
            // Without the host layout no fragment is created and positionReportFragment stays
            // null.
            if (positionLayout != null)
            {
                this.positionReportFragment = new PositionReportFragment();
                this.positionReportFragment.OnClose += new Action(PositionReportFragment_OnClose);
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.stakeoutPositionReport, this.positionReportFragment);
                ft.Commit();
            }
        }

        private void PositionReportFragment_OnClose()
        {
            // Closing the position report closes the whole stakeout screen.
            this.Close();
        }

        private void InitCameraAndBubbleLeveling()
        {

            cameraBubbleLevelingLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.stakeout_CameraBubbleLeveling_layout);
            // The camera and bubble-level panel starts hidden; only the end handlers open it, in
            // the camera workflow.
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;

            bubbleLeveling = BaseViewMethods.FindViewById<BubbleLeveling>(viewList, this, Resource.Id.bubbleLeveling);

            cameraLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.camera_layout);
            if (cameraLayout != null && useCamera)
            {
                // The bubble level gets the antenna height up front. Later antenna changes update
                // it through antennaService_OnAntennaSettingsChanged.
                bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);

                this.cameraFragment = new CameraFragment();
                this.cameraFragment.OnCancel += new Action(CameraFragment_OnCancel);
                this.cameraFragment.OnOK += new Action<bool, bool>(CameraFragment_OnOK);
                this.cameraFragment.OnCalibrate += new Action(CameraFragment_OnCalibrate);
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.camera_layout, this.cameraFragment);
                ft.Commit();
            }

            // The antenna handler is attached in every workflow, not only when the camera is used.
            antennaService.OnAntennaSettingsChanged += new Action<Antenna>(antennaService_OnAntennaSettingsChanged);
        }

        private void CameraFragment_OnCalibrate()
        {
            // Calibration is forwarded to the bubble level only when the level was found in the
            // layout.
            if (bubbleLeveling != null)
            {
                bubbleLeveling.Calibrate();
            }
        }

        /// <summary>
        /// The save argument decides whether the staked position is saved; the second flag is not
        /// used here.
        /// </summary>
        private void CameraFragment_OnOK(bool save, bool arg)
        {
            // Restores the normal layout and stops the camera before ending, so the confirmation
            // or save dialog opens over the guidance view; guidance itself is still showing at
            // this point.
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            operationLayout.Visibility = ViewStates.Visible;
            cameraFragment.StopCamera();
            stakeoutNavigation.WithCamera = false;
            EndStakeoutHandler(save);
        }

        /// <summary>
        /// Cancelling the camera check returns to the guidance view without ending the stakeout.
        /// </summary>
        private void CameraFragment_OnCancel()
        {
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            operationLayout.Visibility = ViewStates.Visible;
            cameraFragment.StopCamera();
            stakeoutNavigation.WithCamera = false;
        }

        /// <summary>
        /// Antenna changes can arrive off the UI thread and after disposal; the bubble level's
        /// antenna height is refreshed on the UI thread.
        /// </summary>
        private void antennaService_OnAntennaSettingsChanged(Antenna antenna)
        {
            try
            {
                if (isDisposed == true)
                {
                    return;
                }

                RunOnUiThread(() =>
                {
                    try
                    {
                        // When no antenna record exists yet, one is created so the new antenna can
                        // still be applied to the bubble level.
                        if (antennaPoco == null)
                        {
                            antennaPoco = new AntennaPoco();
                        }
                        antennaPoco.antenna = antenna;

                        bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);
                    }
                    catch (Exception ex)
                    {
                        Logger<StakeoutPointActivity>(this).Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        protected override void FindViews()
        {
            // Stakeout view
            stakeoutNavigation = BaseViewMethods.FindViewById<StakeoutNavigation>(viewList, this, Resource.Id.stakeoutNavigation);
            // The position report fragment must already exist here, so InitPositionReport has to
            // run before FindViews.
            positionReportFragment.StakeoutNavigation = stakeoutNavigation;

            // Each value view is looked up together with its row, so later code can hide or show
            // whole rows.
            pointNameRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.lastNameRow);
            operationLayout = BaseViewMethods.FindViewById<ScrollView>(viewList, this, Resource.Id.point_Scroll);
            pointLayout = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.point_layout);
            pointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.name);

            pointCodeRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.pointCodeRow);
            pointCode = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.code);

            northRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.northRow);
            north = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.north);

            eastRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.eastRow);
            east = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.east);

            elevationRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.elevationRow);
            elevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.elev);

            toleranceRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tolerenceRow);
            tolerance = BaseViewMethods.FindViewById<RangeEditText>(viewList, this, Resource.Id.tolerence);
            // The default tolerance is 3 cm; InitConfig replaces it with the job's last tolerance
            // when one is stored.
            tolerance.RangeText = "3";

            toNorthRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.stakepointToNorthRow);
            toNorthText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.stakepointToNorthText);
            toNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stakepointToNorth);

            toEastRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.stakepointToEastRow);
            toEastText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.stakepointToEastText);
            toEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stakepointToEast);

            toUpRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.stakepointToUpRow);
            toUpText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.stakepointToUpText);
            toUp = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stakepointToUp);

            leftRightRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.stakepointLeftRightRow);
            leftRightText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.stakepointLeftRightText);
            leftRight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stakepointLeftRightDistance);

            forwardBackwardRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.stakepointForwardBackwardRow);
            forwardBackwardText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.stakepointForwardBackwardText);
            forwardBackward = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stakepointForwardBackwardDistance);

            start = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.startStakeout);

            end = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.endStakeout);

            endAndSave = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.endStakeoutAndSave);

            measure = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.measureStakeout);

            // The initial state is the target-entry screen: the guidance rows and navigation view
            // are hidden, and start is the only button shown.
            toNorthRow.Visibility = ViewStates.Gone;
            toEastRow.Visibility = ViewStates.Gone;
            toUpRow.Visibility = ViewStates.Gone;

            leftRightRow.Visibility = ViewStates.Gone;
            forwardBackwardRow.Visibility = ViewStates.Gone;

            stakeoutNavigation.Visibility = ViewStates.Gone;
            start.Visibility = ViewStates.Visible;
            end.Visibility = ViewStates.Gone;
            endAndSave.Visibility = ViewStates.Gone;
            measure.Visibility = ViewStates.Gone;
        }

        protected override void InitFields()
        {
            // The batch starts empty, and LoadPoint ignores every index until ReloadPoints or
            // Define fills it.
            pointList = new List<PointPoco>();

            // The same dialog instance is shown and dismissed by every load rather than a new one
            // each time.
            progress = new ProgressDialogView(
                this,
                Resource.String.wait,
                true,
                false,
                null,
                false,
                false,
                100,
                1,
                false);

        }

        private void SetStakeoutDirectionColor(Color color)
        {
            // All five guidance values are coloured at once, including those in rows hidden for
            // the current guide type.
            toNorth.SetTextColor(color);
            toEast.SetTextColor(color);
            toUp.SetTextColor(color);
            leftRight.SetTextColor(color);
            forwardBackward.SetTextColor(color);
        }

        protected override void InitConfig()
        {
            try
            {
                // The stored guide type replaces the Class default before any stakeout can start.
                guideType = stakeoutService.GetGuideType();

                // Points created by stakeout are left out of the selectable list, so staked
                // results are never offered as targets.
                filterSource = FeatureSourceTypeExt.Remove(FeatureSourceType.All, FeatureSourceType.Stakeout);

                // The reporter is created once here and reused by every stakeout started from this
                // screen.
                progressStakeout = new Progress<IStakeoutProgressInfo>();
                progressStakeout.ProgressChanged += new EventHandler<IStakeoutProgressInfo>(progressStakeout_ProgressChanged);

                jobPoco = jobService.GetActiveJob();

                if (jobPoco != null)
                {
                    // The coordinate system is resolved from the job before any target is loaded;
                    // crs is later passed to SavePoint.
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor, true, stakeoutNavigation);

                    UpdateStakeoutView();

                    // -1 means no earlier stakeout position was stored for the job.
                    if (jobPoco.LastPointStakeoutIndex != -1)
                    {
                        // Restarting the batch at the stored index shows first the point that was
                        // current when SaveJob last ran.
                        ReloadPoints(jobPoco.LastPointStakeoutIndex);
                    }

                    if (!string.IsNullOrWhiteSpace(jobPoco.LastTolerenceStakeout))
                    {
                        tolerance.RangeText = jobPoco.LastTolerenceStakeout;
                    }

                    // The picker is created only when there is an active job, so
                    // stakeoutPointFragment stays null without one.
                    InitGetElementFragmentStakeoutPoint();
                }
                else
                {
                    // Without an active job the screen stays open, but no points are loaded and no
                    // picker is added.
                    BasePopupMethods.AlertOK(this, Resource.String.no_active_job);
                }
            }
            catch (Exception ex)
            {
                // A failure during setup may leave a load dialog open, so it is closed before the
                // error is logged.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        private void InitGetElementFragmentStakeoutPoint()
        {
            stakeoutPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.stakeoutPointContainer);
            if (stakeoutPointContainer != null)
            {
                // The picker lists point elements in the stakeout view, hides its own measure
                // action and offers the nearest-point search.
                this.stakeoutPointFragment = new GetElementFragment()
                {
                    JobPoco = jobPoco,
                    ElementType = AtomElementType.Point,
                    MeasureVisibility = false,
                    NearMeVisiblity = true,
                    ViewPointsType = ViewPointsType.ViewFromStakeout,
                    IsHorizontal = false,
                };

                // The picker reports a picked point, a point to locate in the listing, a listing
                // index and a nearest-point index. It also asks through
                // OnGetNearestPointParameters for the search origin and the dialog to use.
                stakeoutPointFragment.OnLoadPoint += new Action<PointPoco>(StakeoutPointFragment_OnLoadPoint);
                stakeoutPointFragment.OnLoadStakeoutPoint += new Action<PointPoco>(StakeoutPointFragment_OnLoadStakeoutPoint);
                stakeoutPointFragment.OnLoadPointIndex += new Action<int>(StakeoutPointFragment_OnLoadPointIndex);
                stakeoutPointFragment.OnGetNearestPointParameters += new Func<Tuple<PointPoco, ProgressDialogView>>(StakeoutPointFragment_OnGetNearestPointParameters);
                stakeoutPointFragment.OnLoadNearestPoint += new Action<int>(StakeoutPointFragment_OnLoadNearestPoint);

                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.stakeoutPointContainer, this.stakeoutPointFragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// Progress reports may arrive after the activity is disposed, so they are dropped then.
        /// Otherwise all view updates are marshalled to the UI thread.
        /// </summary>
        private void progressStakeout_ProgressChanged(object sender, IStakeoutProgressInfo e)
        {

            if (isDisposed == true)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                try
                {
                    // reached is stored before any view is touched, so it stays current even if a
                    // later view update throws.
                    reached = e.Reached;

                    // toNorth
                    if (e.GridYOffset >= 0)
                    {
                        // The Y offset is the north axis. Zero or positive reads as to north and
                        // negative as to south, and only the absolute value is shown; for example,
                        // -0.12 shows "to south" with 0.12.
                        toNorthText.Text = Resources.GetString(Resource.String.navigation_to_north);
                    }
                    else
                    {
                        toNorthText.Text = Resources.GetString(Resource.String.navigation_to_south);
                    }
                    // The invariant culture keeps a dot as the decimal separator on every device
                    // locale for the text DoSavePoint parses back.
                    toNorth.DistanceText = Math.Abs(e.GridYOffset).ToString(CultureInfo.InvariantCulture);


                    // toEast
                    if (e.GridXOffset >= 0)
                    {
                        // The X offset is the east axis and is labelled the same way: zero or
                        // positive is east, negative is west.
                        toEastText.Text = Resources.GetString(Resource.String.navigation_to_east);
                    }
                    else
                    {
                        toEastText.Text = Resources.GetString(Resource.String.navigation_to_west);
                    }
                    toEast.DistanceText = Math.Abs(e.GridXOffset).ToString(CultureInfo.InvariantCulture);


                    // toUp
                    if (e.VertOffset >= 0)
                    {
                        // The vertical offset sets the up or down label. As with the other axes, a
                        // zero offset reads as up.
                        toUpText.Text = Resources.GetString(Resource.String.navigation_to_up);
                    }
                    else
                    {
                        toUpText.Text = Resources.GetString(Resource.String.navigation_to_down);
                    }
                    toUp.DistanceText = Math.Abs(e.VertOffset).ToString(CultureInfo.InvariantCulture);


                    // Class
                    if (stakeoutNavigation.CurrentPoint != null)
                    {
                        // The left/right and forward/backward values come from the navigation
                        // view, not from the report, and are updated only while it has a current
                        // point. A zero distance reads as right or forward.
                        if (stakeoutNavigation.LeftRightDistance >= 0)
                        {
                            leftRightText.Text = Resources.GetString(Resource.String.navigation_right);
                        }
                        else
                        {
                            leftRightText.Text = Resources.GetString(Resource.String.navigation_left);
                        }
                        leftRight.DistanceText = Math.Abs(stakeoutNavigation.LeftRightDistance).ToString(CultureInfo.InvariantCulture);


                        if (stakeoutNavigation.ForwardBackwardDistance >= 0)
                        {
                            forwardBackwardText.Text = Resources.GetString(Resource.String.navigation_forward);
                        }
                        else
                        {
                            forwardBackwardText.Text = Resources.GetString(Resource.String.navigation_backward);
                        }
                        forwardBackward.DistanceText = Math.Abs(stakeoutNavigation.ForwardBackwardDistance).ToString(CultureInfo.InvariantCulture);
                    }

                    // The guidance text turns green once the target is within tolerance and
                    // returns to black when it leaves it.
                    if (reached == true)
                    {
                        SetStakeoutDirectionColor(Color.Rgb(102, 153, 0));
                    }
                    else
                    {
                        SetStakeoutDirectionColor(Color.Black);
                    }
                }
                catch (Exception ex)
                {
                    Logger<StakeoutPointActivity>(this).Error(ex.ToString());
                }
            });
        }

        private void SetStakeoutTargetVisible(bool visible)
        {
            // Hides or shows the picker together with the coordinate and tolerance rows; the name
            // and code rows are not touched.
            stakeoutPointContainer.Visibility = BaseViewMethods.GetVisblility(visible);

            northRow.Visibility = BaseViewMethods.GetVisblility(visible);
            eastRow.Visibility = BaseViewMethods.GetVisblility(visible);
            elevationRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toleranceRow.Visibility = BaseViewMethods.GetVisblility(visible);
        }

        private void SetStakeoutOperVissible(bool visible)
        {
            // Start receives the opposite value of the other three buttons, so one group is always
            // the reverse of the other.
            start.Visibility = BaseViewMethods.GetVisblility(visible);

            end.Visibility = BaseViewMethods.GetVisblility(!visible);
            endAndSave.Visibility = BaseViewMethods.GetVisblility(!visible);
            measure.Visibility = BaseViewMethods.GetVisblility(!visible);
        }

        /// <summary>
        /// Class guidance shows the north/east rows and Grid guidance shows the forward/left rows.
        /// Hiding clears both sets. The position report is shown only when guidance is hidden.
        /// </summary>
        private void SetStakeoutDirectionVisible(bool visible)
        {
            if (visible == true)
            {
                if (guideType == StakeoutGuideType.Class)
                {
                    toNorthRow.Visibility = BaseViewMethods.GetVisblility(visible);
                    toEastRow.Visibility = BaseViewMethods.GetVisblility(visible);

                    forwardBackwardRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                    leftRightRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                }
                else if (guideType == StakeoutGuideType.Grid)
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

            // The up row and the navigation view follow guidance in both guide types.
            toUpRow.Visibility = BaseViewMethods.GetVisblility(visible);

            stakeoutNavigation.Visibility = BaseViewMethods.GetVisblility(visible);
            positionLayout.Visibility = BaseViewMethods.GetVisblility(!visible);
        }

        protected override void InitViews()
        {
            // Each subscription made here is matched by a removal in DestroyEvents.
            start.Click += stakeoutStart_Click;
            end.Click += stakeoutEnd_Click;
            endAndSave.Click += stakeoutEndAndSave_Click;
            measure.Click += Measure_Click;
        }

        private void ClearStakeoutPointInfo()
        {
            pointName.Text = string.Empty;
            pointCode.Text = string.Empty;
            north.DistanceText = string.Empty;
            east.DistanceText = string.Empty;
            elevation.DistanceText = string.Empty;
        }

        /// <summary>
        /// Starting needs live position reports, a coordinate system on the job, all three target
        /// coordinates and a tolerance. Each missing item alerts the user and aborts before any
        /// view is switched.
        /// </summary>
        private void stakeoutStart_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(this, this.CurrentFocus);

                // Starting is refused until the position report fragment is receiving positions.
                if (!this.positionReportFragment.IsPosReporting)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.instrument_connect_wait);
                    return;
                }

                // The target is parsed back from the displayed coordinate text rather than read
                // from pointList, so it is whatever LoadPoint last wrote there.
                double east;
                double north;
                double elevation;
                if (AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys) == true)
                {
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.north.DistanceText)
                       || BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.east.DistanceText)
                       || BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.elevation.DistanceText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.missing_point_coordinates);
                        return;
                    }
                    else
                    {
                        east = ValueParseMethods.DoubleParse(this.east.DistanceText);
                        north = ValueParseMethods.DoubleParse(this.north.DistanceText);
                        elevation = ValueParseMethods.DoubleParse(this.elevation.DistanceText);
                    }

                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.define_cs_missing);
                    return;
                }

                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.tolerance.RangeText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.stakeout_tolerance_missing);
                    return;
                }

                // The views are switched only after every check has passed, so a failed check
                // leaves the target entry visible.
                SetStakeoutTargetVisible(false);
                SetStakeoutOperVissible(false);
                SetStakeoutDirectionVisible(true);

                // The navigation view receives the same target as the service, with only east,
                // north and elevation set.
                stakeoutNavigation.TargetPoint = new PointPoco()
                {
                    East = east,
                    North = north,
                    Elevation = elevation
                };

                // A new token source is made on each start so that the previous stakeout's
                // cancellation does not affect the new one.
                this.cancelTokenSrc = new CancellationTokenSource();
                // The coordinates are passed in east, north, elevation order together with the
                // job's single-point offset. The tolerance is divided by 100, so the default 3
                // becomes 0.03. The call is not awaited: results arrive only through
                // progressStakeout, and the stakeout is stopped by cancelling the token.
                stakeoutService.StakeoutAsync(
                    new double[] { east, north, elevation },
                    jobPoco.SinglePointOffset,
                    ValueParseMethods.DoubleParse(tolerance.RangeText) / 100d,
                    cancelTokenSrc.Token,
                    this.progressStakeout);

            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// With the camera workflow, ending first opens the camera and bubble-level check. The
        /// stakeout actually ends from the camera's OK callback, and the save flag is carried there
        /// through SaveStakeoutPoint.
        /// </summary>
        private void stakeoutEnd_Click(object sender, EventArgs e)
        {
            if (useCamera)
            {
                cameraBubbleLevelingLayout.Visibility = ViewStates.Visible;
                operationLayout.Visibility = ViewStates.Gone;
                cameraFragment.StartCamera();
                cameraFragment.IsStakeout = true;
                // The save flag, false here and true in the end-and-save handler, is the only
                // difference between the two camera paths.
                cameraFragment.SaveStakeoutPoint = false;
                stakeoutNavigation.WithCamera = true;
                return;
            }

            EndStakeoutHandler();
        }

        private void stakeoutEndAndSave_Click(object sender, EventArgs e)
        {
            if (useCamera)
            {
                cameraBubbleLevelingLayout.Visibility = ViewStates.Visible;
                operationLayout.Visibility = ViewStates.Gone;
                cameraFragment.StartCamera();
                cameraFragment.IsStakeout = true;
                cameraFragment.SaveStakeoutPoint = true;
                stakeoutNavigation.WithCamera = true;
                return;
            }
            // Without the camera, end-and-save goes straight to the handler with saving on.
            EndStakeoutHandler(true);
        }

        /// <summary>
        /// If the target was reached, the stakeout ends straight away. Otherwise the user must
        /// confirm, and declining leaves the stakeout running.
        /// </summary>
        private void EndStakeoutHandler(bool save = false)
        {
            try
            {
                // reached reflects the latest report, so a target that came within tolerance and
                // then left it asks for confirmation again.
                if (reached == true)
                {
                    EndStakeout(save);
                }
                else
                {
                    // The confirm callback captures save, so a confirmed end-and-save still saves.
                    BasePopupMethods.AlertConfirm(this, Resource.String.end_stakeout, Resource.String.end_stakeout_prompt,
                          new Func<bool>(() =>
                          {
                              EndStakeout(save);
                              return true;
                          }),
                          null);
                }
            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        private void EndStakeout(bool save = false, bool isQuit = false)
        {
            // These three view switches undo the ones made by the start handler, with the same
            // grouping.
            SetStakeoutTargetVisible(true);
            SetStakeoutOperVissible(true);
            SetStakeoutDirectionVisible(false);

            // Cancelling the token stops the running stakeout. This assumes a stakeout was
            // started, since the token source is only created in the start handler.
            cancelTokenSrc.Cancel();

            // Clearing CurrentPoint also stops the forward/left guidance in the progress handler,
            // which checks it for null.
            stakeoutNavigation.TargetPoint = null;
            stakeoutNavigation.CurrentPoint = null;

            // Quitting through back or home only stops guidance and restores the target view. It
            // never saves and never advances to the next point.
            if (isQuit)
            {
                return;
            }

            if (save == true)
                StakeoutSavePoint(positionReportFragment.LastPoint);

            // After ending, the next point is taken from the in-memory batch. Only once the batch
            // is used up is the next batch fetched from the job, starting at the advanced job
            // index.
            if (++currIndex < pointList.Count)
            {
                // Example: in a 200-point batch, advancing from currIndex 198 gives 199, which is
                // still inside the batch, so the job index also moves by one and point 199 is
                // shown. Advancing from 199 gives 200, so the next batch is fetched from
                // currIndexInJob + 1.
                ++currIndexInJob;
                LoadPoint(currIndex);
            }
            else
            {
                // If the job has no points past that index, the fetch returns an empty list and
                // the last target stays on screen.
                ReloadPoints(++currIndexInJob);
            }
        }

        private void StakeoutSavePoint(PointPoco position)
        {
            try
            {
                // The default name is the staked point's name with a "_stakeout" suffix. The user
                // can edit the name and code in the dialog before saving.
                position.Name = pointName.Text + "_stakeout";
                // The code is copied unchanged from the target being staked.
                position.Code = pointCode.Text;

                // The dialog layout is inflated without a parent, so it lives only in the alert.
                var saveLayout = (TableLayout)this.LayoutInflater.Inflate(Resource.Layout.save_point, null);
                var savePtName = saveLayout.FindViewById<EditText>(Resource.Id.SavePtName);
                var savePtCode = saveLayout.FindViewById<EditText>(Resource.Id.SavePtCode);
                savePtName.Text = position.Name;
                savePtCode.Text = position.Code;

                // The point is saved only when the user confirms. The cancel action is null, so
                // dismissing the dialog drops the point.
                BasePopupMethods.AlertCustomView(this,
                    Resource.String.save_point,
                    saveLayout,
                    new Func<bool>(() =>
                    {
                        try
                        {
                            BaseMiscMethods.HideKeyboard(this, saveLayout.WindowToken);
                            // The trimmed user text replaces the defaults, so an emptied name
                            // field is passed on as an empty name.
                            position.Name = savePtName.Text.Trim();
                            position.Code = savePtCode.Text.Trim();
                            DoSavePoint(position);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Logger<StakeoutPointActivity>(this).Error(ex.ToString());
                            // The dialog closes even when saving throws. The views inflated for it
                            // are disposed in every case.
                            return true;
                        }
                        finally
                        {
                            BaseDisposeMethods.DisposeView(savePtName);
                            BaseDisposeMethods.DisposeView(savePtCode);

                            BaseDisposeMethods.DisposeView(saveLayout);
                        }
                    }),
                    null);
            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        private void DoSavePoint(PointPoco position)
        {
            try
            {
                // When the job's point limit is exceeded, the save is dropped without going
                // further.
                if (AtomTrialMethods.IsPointNumberExceed(this, jobPoco) == true)
                {
                    return;
                }

                // This local antennaPoco hides the field of the same name. Reading the antenna at
                // save time stores any change made during the stakeout.
                AntennaPoco antennaPoco = antennaService.GetAntenna(instrumentService.CurrentInstrumentSerie);

                position.AntennaHeight = antennaPoco.antenna.AntennaHeight;
                // The stored offsets are the negated guidance distances. Those distances are
                // shown as absolute values, so the direction sign is taken from the labels.
                position.OffsetNorth = (toNorthText.Text == Resources.GetString(Resource.String.navigation_to_south) ? 1 : -1) * ValueParseMethods.DoubleParse(toNorth.DistanceText);
                // Example: a report with GridXOffset -0.05 shows "to west" with 0.05, so
                // OffsetEast is 1 × 0.05 = 0.05, the negative of the reported offset. North and up
                // follow the same pattern.
                position.OffsetEast = (toEastText.Text == Resources.GetString(Resource.String.navigation_to_west) ? 1 : -1) * ValueParseMethods.DoubleParse(toEast.DistanceText);
                position.OffsetUp = (toUpText.Text == Resources.GetString(Resource.String.navigation_to_down) ? 1 : -1) * ValueParseMethods.DoubleParse(toUp.DistanceText);
                // Marking the source as stakeout keeps the saved point out of later target lists,
                // because filterSource removes that source.
                position.SourceType = FeatureSourceType.Stakeout;
                position.DataSetId = dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);
                // The point is marked as observed only when the instrument is ready, and as office
                // entry otherwise.
                position.PointCreationType = instrumentService.IsReady
                    ? PointCreationType.ObservedAverageSpatialPosition
                    : PointCreationType.OfficeEntry;

                // Each saved stakeout point records a single position.
                position.NumberOfPositionsUsed = 1;

                // If linking the GPS position names fails, the point is not saved.
                if (!ConfigGpsPositionLinkNames(this, position, antennaPoco))
                {
                    return;
                }

                // The antenna height offset is passed negated. Success returns silently, and only
                // a failure alerts the user.
                if (dataService.SavePoint(position, crs, coordSysService.DefaultCrs, AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys), -antennaService.GetAntennaHeightOffset(antennaPoco)).Status.IsSuccess())
                {
                    return;
                }

                BasePopupMethods.AlertOK(this, Resource.String.failed_to_save_data);
            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        private void Measure_Click(object sender, EventArgs e)
        {
            // Opens the GNSS survey screen to select a point, passing this activity's type as the
            // caller.
            SurveyGnssParam surveyGnssType = new SurveyGnssParam();
            surveyGnssType.surveyType = SurveyGnssType.Point;
            surveyGnssType.purpose = SurveyPurpose.Select;
            surveyGnssType.typeActivity = this.GetType();
            AtomNavMethods.StartSurveyGnssActivity(this, surveyGnssType, -1);
        }

        private void UpdateStakeoutView()
        {
            // Called from InitConfig once the job's coordinate system is known; it shows the point
            // table and the elevation row.
            pointLayout.Visibility = ViewStates.Visible;
            elevationRow.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// This inserts the chosen point at the current position, so it is staked next and the rest
        /// of the batch shifts down by one.
        /// </summary>
        public void Define(PointPoco poco)
        {
            // Example: with 3 points and currIndex 5, the index is clamped to 3 and the point is
            // appended. With currIndex 1, the point goes in at 1 and the old point 1 moves to 2.
            // currIndexInJob is left unchanged.
            currIndex = Math.Min(currIndex, pointList.Count);
            pointList.Insert(currIndex, poco);
            LoadPoint(currIndex);
        }

        public void ShowStakeoutSettings(object sender, EventArgs e)
        {
            try
            {
                // The caller type is sent as JSON; the chosen guide type comes back in
                // OnActivityResult under the stakeout_settings request code.
                ActivityNavParam activityNavParam = new ActivityNavParam();
                activityNavParam.typeActivity = this.GetType();
                Intent intent = new Intent(this, typeof(StakeoutSettingsActivity));
                // SingleTop with ClearTop reuses an existing instance of the settings activity and
                // removes the activities above it.
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(activityNavParam));
                StartActivityForResult(intent, AtomRequestCode.stakeout_settings);
            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                MapParam navigation = new MapParam();
                // The map opens centred on the last reported position and shows all features.
                navigation.centerPoint = this.positionReportFragment.LastPoint;
                navigation.operationType = MapOperationType.ViewAll;
                Intent intent = new Intent(this, typeof(MapActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(navigation));
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        private void StakeoutPointFragment_OnLoadPoint(PointPoco obj)
        {
            // A picked point is staked next through Define, without refetching the batch.
            Define(obj);
        }

        /// <summary>
        /// This finds the point's position in the full job listing, using the same order and
        /// filter, so paging can restart from it. If no id matches, or the list is empty, only the
        /// dialog is dismissed.
        /// </summary>
        private void StakeoutPointFragment_OnLoadStakeoutPoint(PointPoco obj)
        {
            // The full listing is fetched without paging, using the same order, crs and filter as
            // ReloadPoints. The continuation runs through the current synchronization context, so
            // it may touch the dialog and pointList.
            dataService.ListPointsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), coordSysService.DefaultCrs, FeatureFlag.All, filterSource).ContinueWith(x =>
            {
                if (x.IsCompleted == true && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
                {
                    for (int i = 0; i < x.Result.Count; i++)
                    {
                        // The match is by Id, and the first match in listing order wins.
                        if (obj.Id == x.Result[i].Id)
                        {
                            // The dialog is already showing here, and ReloadPoints dismisses it
                            // when the batch arrives.
                            ReloadPoints(i, false);
                            return;
                        }
                    }
                }
                progress.Dismiss();
            }, TaskScheduler.FromCurrentSynchronizationContext());
            progress.Show();
        }

        private void StakeoutPointFragment_OnLoadPointIndex(int obj)
        {
            // An index from the picker restarts the batch at that job index and shows the wait
            // dialog.
            ReloadPoints(obj);
        }

        private Tuple<PointPoco, ProgressDialogView> StakeoutPointFragment_OnGetNearestPointParameters()
        {
            // The nearest-point search uses the last reported position as its origin and this
            // activity's dialog for its progress.
            return new Tuple<PointPoco, ProgressDialogView>(positionReportFragment.LastPoint, progress);
        }

        /// <summary>
        /// The job index is set before reloading; ReloadPoints sets it again to the same value.
        /// </summary>
        private void StakeoutPointFragment_OnLoadNearestPoint(int obj)
        {
            currIndexInJob = obj;
            ReloadPoints(currIndexInJob, false);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The base handler runs first for every request code; only the settings result is
            // handled here.
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (requestCode == AtomRequestCode.stakeout_settings)
                {

                    if (resultCode == Result.Ok)
                    {

                        // The returned extra is the JSON of a StakeoutGuideType.
                        guideType = JsonConvert.DeserializeObject<StakeoutGuideType>(data.GetStringExtra(ConstValue.NavBackKey));

                        // A guide type changed during a running stakeout swaps the visible rows at
                        // once. When no stakeout is running, the choice is applied at the next
                        // start.
                        if (stakeoutNavigation.Visibility == ViewStates.Visible)
                        {
                            if (guideType == StakeoutGuideType.Grid)
                            {
                                forwardBackwardRow.Visibility = ViewStates.Visible;
                                leftRightRow.Visibility = ViewStates.Visible;

                                toNorthRow.Visibility = ViewStates.Gone;
                                toEastRow.Visibility = ViewStates.Gone;
                            }
                            else if (guideType == StakeoutGuideType.Class)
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
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        private void LoadPoint(int index)
        {
            try
            {
                // An index past the list end is ignored, leaving the fields as they were.
                if (index >= pointList.Count)
                {
                    return;
                }
                // currIndex moves only when the index is valid.
                currIndex = index;

                pointName.Text = pointList[index].Name;
                pointCode.Text = pointList[index].Code;
                // Coordinates are written with the invariant culture, and the start handler parses
                // them back from these views.
                north.DistanceText = pointList[index].North.ToString(CultureInfo.InvariantCulture);
                east.DistanceText = pointList[index].East.ToString(CultureInfo.InvariantCulture);
                elevation.DistanceText = pointList[index].Elevation.ToString(CultureInfo.InvariantCulture);

            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// This empties the list before the fetch, so the screen keeps showing the old point until
        /// the batch of up to 200 points starting at the index arrives; then the first one is
        /// loaded. An empty result leaves the list empty.
        /// </summary>
        private void ReloadPoints(int index, bool progressShow = true)
        {
            // The job index is set at once, before the fetch, so a SaveJob during loading already
            // stores the new index.
            currIndexInJob = index;

            pointList.Clear();

            // load 200 records, start from index
            dataService.ListPointsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), coordSysService.DefaultCrs, FeatureFlag.All, filterSource, index, 200).ContinueWith(x =>
            {
                // The dialog is dismissed whether or not it was shown, because callers may pass
                // progressShow false.
                progress.Dismiss();
                // A faulted or cancelled fetch leaves pointList empty and the shown fields
                // unchanged.
                if (x.IsCompleted == true && x.Status == TaskStatus.RanToCompletion && x.Result != null)
                {
                    pointList.AddRange(x.Result);

                    // On an empty result LoadPoint(0) returns at once, so currIndex keeps its old
                    // value.
                    LoadPoint(0);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            if (progressShow == true)
            {
                progress.Show();
            }
        }

        /// <summary>
        /// Only the job index and a non-blank tolerance are stored. A blank tolerance keeps the
        /// last saved value.
        /// </summary>
        public void SaveJob()
        {
            // Without an active job nothing is stored.
            if (jobPoco != null)
            {
                // The stored index is currIndexInJob, which points inserted through Define do not
                // move.
                jobPoco.LastPointStakeoutIndex = currIndexInJob;

                if (!string.IsNullOrWhiteSpace(tolerance.RangeText))
                {
                    jobPoco.LastTolerenceStakeout = tolerance.RangeText;
                }

                jobService.Save(jobPoco);
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Home behaves like back: during a stakeout it closes the camera check or quits
                // guidance. Otherwise it saves the job state before leaving.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        if (cameraBubbleLevelingLayout.Visibility == ViewStates.Visible)
                        {
                            // Closing the camera check keeps guidance running; a second press then
                            // quits guidance.
                            CameraFragment_OnCancel();
                        }
                        else
                        {
                            // isQuit is passed, so nothing is saved and neither index advances.
                            EndStakeout(false, true);
                        }
                        return true;
                    }
                    else
                    {
                        // Saving first means the next time the screen opens it resumes at the same
                        // point and tolerance.
                        SaveJob();
                        return base.OnOptionsItemSelected(item);
                    }
                }
                else
                {
                    return base.OnOptionsItemSelected(item);
                }

            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
                // On an exception the item is reported as not handled.
                return false;
            }
        }

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            try
            {
                // During guidance, back is consumed so the activity stays open. Otherwise the job
                // state is saved before the base handler runs.
                if (keyCode == Keycode.Back)
                {
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        if (cameraBubbleLevelingLayout.Visibility == ViewStates.Visible)
                        {
                            // As with home, back first closes an open camera check and leaves
                            // guidance running.
                            CameraFragment_OnCancel();
                        }
                        else
                        {
                            EndStakeout(false, true);
                        }
                        return true;
                    }
                    else
                    {
                        SaveJob();
                        return base.OnKeyUp(keyCode, e);
                    }
                }

                // Volume-down starts a stakeout when none is running and ends it, without saving,
                // while one is running. With the camera workflow the key is swallowed and does
                // nothing, because ending must go through the camera check.
                if (keyCode == Keycode.VolumeDown)
                {
                    if (useCamera)
                    {
                        return true;
                    }
                    else if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeoutHandler();
                        return true;
                    }
                    else
                    {
                        // Starting through the key runs the same checks and alerts as the button;
                        // the handler does not use the null sender and arguments.
                        stakeoutStart_Click(null, null);
                        return true;
                    }
                }

                // Volume-up ends and saves only while a stakeout is running; otherwise it is
                // passed to the base handler, which matches OnKeyDown letting the same key
                // through.
                if (keyCode == Keycode.VolumeUp)
                {

                    if (useCamera)
                    {
                        return true;
                    }

                    else if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        // Ending through volume-up saves, just like the end-and-save button, and
                        // asks for confirmation when the target was not reached.
                        EndStakeoutHandler(true);
                        return true;
                    }
                    else
                    {
                        return base.OnKeyUp(keyCode, e);
                    }
                }

                // Keys other than back and the volume keys go to the base handler.
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Logger<StakeoutPointActivity>(this).Error(ex.ToString());
                // On an exception the key is reported as not handled.
                return false;
            }
        }

        /// <summary>
        /// Both volume keys are consumed on key-down so the system volume never changes; the only
        /// exception is volume-up while no stakeout is running, which falls through to the base
        /// handler. The matching actions happen in OnKeyUp.
        /// </summary>
        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.VolumeDown || keyCode == Keycode.VolumeUp)
            {
                if (keyCode == Keycode.VolumeUp && stakeoutNavigation.Visibility != ViewStates.Visible)
                {
                    return base.OnKeyDown(keyCode, e);
                }
                return true;
            }
            else
            {
                // Keys other than the volume keys are passed straight to the base handler.
                return base.OnKeyDown(keyCode, e);
            }
        }
    }
}
