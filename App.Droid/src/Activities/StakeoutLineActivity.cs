/*
 * Runs staking out of a straight line, an arc or a transition curve, with the type taken from the
 * lineType in the JSON navigation parameter. The user picks or defines an alignment and sets a
 * station and a perpendicular offset, and the text-change handlers compute the target north and
 * east through cogoService. Start checks these inputs and passes the target and a centimetre
 * tolerance to stakeoutService.StakeoutAsync. Progress reports then update the to-target readouts
 * on the UI thread and record whether tolerance was reached. Ending cancels the task, can save the
 * last reported position as a stakeout point (through a camera overlay in the trotter workflow)
 * and advances the station. Leaving the activity stores the last alignment, station and tolerance
 * in the active job, and the volume keys and back/home map onto start, end and quit.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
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
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Trimble.Ems.Base;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using static Trimble.Ems.Cross.Log;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Trimble.Ssi.Core.Portable.Gnss.Ntrip.Types;
using Utils.Pcl.Methods;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using static App.Droid.Methods.AtomActionBarMethods;
using static App.Droid.Methods.AtomMiscMethods;
using static App.Droid.Methods.AtomNavMethods;
using static App.Droid.Methods.AtomPositionMethods;
using static App.Droid.Methods.AtomTrialMethods;
using static App.Droid.Methods.AtomValidateMethods;
using static App.Droid.Methods.AtomViewMethods;
using static App.Droid.Utils.PlateauService;
using static Base.Droid.Methods.BaseActionBarMethods;
using static Base.Droid.Methods.BaseDisposeMethods;
using static Base.Droid.Methods.BaseMiscMethods;
using static Base.Droid.Methods.BasePopupMethods;
using static Base.Droid.Methods.BaseValidateMethods;
using static Base.Droid.Methods.BaseViewMethods;

namespace App.Droid.Activities
{
    /// <summary>
    /// Portrait orientation is fixed. Listing locale, keyboard, orientation, screen-size and
    /// layout-direction changes in ConfigurationChanges tells Android to keep this activity alive
    /// through them instead of recreating it. A running stakeout, its token source and the shown or
    /// hidden state of the setup and navigation views are therefore not rebuilt when one of these
    /// changes happens.
    /// </summary>
    [Activity(Label = "StakeoutLineActivity",
        Icon = "@drawable/ic_action_atom", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class StakeoutLineActivity : AtomBaseActivity
    {
        /// <summary>
        /// View references stay null until FindViews runs. DestroyEvents tests each one for null
        /// before unsubscribing, because teardown can follow a setup that stopped part way.
        /// </summary>
        private FrameLayout positionLayout = null;
        /// <summary>
        /// The visibility of this view also serves as the "stakeout running" flag:
        /// stakeoutStart_Click shows it and EndStakeout hides it. The home, back, volume-key and
        /// settings-result handlers all branch on it.
        /// </summary>
        private StakeoutNavigation stakeoutNavigation = null;
        private ScrollView operationLayout = null;
        private TableRow nameRow = null;
        private TextView name = null;
        private ImageButton selectFromList = null;
        private ImageButton selectFromMap = null;
        private ImageButton define = null;
        /// <summary>
        /// Holds the requested station. The target calculations and the start checks test its
        /// Station value for NaN, and the Load methods set its Station and Inteval from the chosen
        /// alignment.
        /// </summary>
        private StationEditText station = null;
        private ImageButton stationLeft = null;
        private ImageButton stationRight = null;
        private TextView offsetText = null;
        private DistanceEditText offset = null;
        private TableRow designElevationRow = null;
        private DistanceEditText designElevation = null;
        private TableRow northRow = null;
        private DistanceTextView north = null;
        private TableRow eastRow = null;
        private DistanceTextView east = null;
        private TableRow toleranceRow = null;
        /// <summary>
        /// Tolerance is typed in centimetres. stakeoutStart_Click divides it by 100 before handing
        /// it to the stakeout service, and SaveJob stores the raw text in the job.
        /// </summary>
        private RangeEditText tolerance = null;
        private StationTextView toCurrentStation = null;
        private TextView toLineOffsetText = null;
        private DistanceTextView toLineOffset = null;
        private TextView toTargetOffsetText = null;
        private DistanceTextView toTargetOffset = null;
        private TableRow toCurrentStationRow = null;
        private TableRow toLineOffsetRow = null;
        private TableRow toTargetOffsetRow = null;
        private TableRow toNorthRow = null;
        private TextView toNorthText = null;
        private DistanceTextView toNorth = null;
        private TableRow toEastRow = null;
        private TextView toEastText = null;
        private DistanceTextView toEast = null;
        private TableRow toUpRow = null;
        private TextView toUpText = null;
        private DistanceTextView toUp = null;
        private TableRow leftRightRow = null;
        private TextView leftRightText = null;
        private DistanceTextView leftRight = null;
        private TableRow forwardBackwardRow = null;
        private TextView forwardBackwardText = null;
        private DistanceTextView forwardBackward = null;
        /// <summary>
        /// start is shown only in the setup view; end, endAndSave and measure are shown only while
        /// staking out. SetStakeoutOperVissible keeps the two groups opposite.
        /// </summary>
        private Button start = null;
        private Button end = null;
        private Button endAndSave = null;
        private Button measure = null;

        /// <summary>
        /// Provides IsPosReporting, which must be true before a start, and LastPoint, which is
        /// saved when a stakeout ends with save and is used as the map centre.
        /// </summary>
        private PositionReportFragment positionReportFragment = null;
        /// <summary>
        /// Holds both the camera frame and the bubble level. Its visibility marks the camera
        /// overlay as open, and back and home test it to decide whether to cancel the camera or
        /// quit the stakeout.
        /// </summary>
        private FrameLayout cameraBubbleLevelingLayout = null;
        private FrameLayout cameraLayout = null;
        private CameraFragment cameraFragment = null;
        private BubbleLeveling bubbleLeveling = null;

        /// <summary>
        /// Loaded in InitConfig and loaded again in every OnResume. LoadLastSaved, the trial-limit
        /// checks, the coordinate-system check, DoSavePoint and SaveJob all read it.
        /// </summary>
        private JobPoco jobPoco = null;
        /// <summary>
        /// Copied from each progress report's Reached flag. EndStakeoutHandler reads it to decide
        /// whether ending needs a confirmation, and the progress handler uses it to colour the
        /// readouts.
        /// </summary>
        private bool reached = false;
        /// <summary>
        /// Passed by reference into AtomMiscMethods.GetCrs in InitConfig, which may set it.
        /// </summary>
        private bool isGridCoor = false;
        /// <summary>
        /// Only the poco that matches param.lineType is used. InitFields gives all three an empty
        /// object, and LoadLine, LoadArc and LoadTransition replace the matching one with whatever
        /// dataService returns, which may be null.
        /// </summary>
        private LinePoco linePoco;
        private ArcPoco arcPoco;
        private TransitionPoco transitionPoco;
        /// <summary>
        /// Created in InitConfig and passed to StakeoutAsync on every start. Progress&lt;T&gt;
        /// raises ProgressChanged through the synchronization context captured when it was
        /// constructed, or on the thread pool when there was none.
        /// </summary>
        private Progress<IStakeoutProgressInfo> progressStakeout = null;
        /// <summary>
        /// A new source is created on each start. EndStakeout cancels it to stop the running
        /// StakeoutAsync call, and DestroyObjects cancels it when the activity goes away.
        /// </summary>
        private CancellationTokenSource cancelTokenSrc = null;
        private ProgressDialogView progress = null;
        /// <summary>
        /// Resolved from the active job in InitConfig. The Load methods and DoSavePoint pass it,
        /// together with coordSysService.DefaultCrs, to the data service.
        /// </summary>
        private Trimble.Ems.Lsi.ICrs crs = null;
        /// <summary>
        /// Direction shows to-north and to-east rows, and Orient shows forward-back and left-right
        /// rows. The value starts from stakeoutService in InitConfig and is replaced by the
        /// settings screen's result.
        /// </summary>
        private StakeoutGuideType guideType = 0;
        /// <summary>
        /// Deserialized from the launching intent in Initialize. Its lineType picks the
        /// straight-line, arc or transition branch throughout this class.
        /// </summary>
        private LineStakeoutParam param = null;
        /// <summary>
        /// These four values are fixed in OnCreate before the base class builds the screen. Only
        /// antennaPoco is updated later, by the antenna-settings event.
        /// </summary>
        private PositionInstrumentType instrumentType;
        private AntennaPoco antennaPoco = null;
        private bool isTrotterWorkflow = false;
        private bool useCamera = false;

        /// <summary>
        /// The instrument type, the antenna and the camera choice must be known before
        /// base.OnCreate. The base class's Initialize and InitCameraAndBubbleLeveling depend on
        /// useCamera.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            // The antenna is looked up for the current instrument series, and the trotter decision
            // needs both the instrument type and that antenna.
            instrumentType = utilService.GetInstrumentType();
            antennaPoco = antennaService.GetAntenna(instrumentService.CurrentInstrumentSerie);
            isTrotterWorkflow = IsTrotterWorkflow(instrumentType, antennaPoco);
            // The camera is used only in the trotter workflow, and only when UserCamera also
            // allows it.
            useCamera = isTrotterWorkflow && UserCamera();
            base.OnCreate(bundle);
        }

        /// <summary>
        /// The view ids looked up in InitPositionReport, InitCameraAndBubbleLeveling and FindViews
        /// are all resolved against this layout.
        /// </summary>
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.activity_stakeout_line);
        }

        protected override void Initialize()
        {
            // The caller must put a LineStakeoutParam, serialized as JSON, under
            // ConstValue.NavToKey. Every later lineType test reads this object.
            param = JsonConvert.DeserializeObject<LineStakeoutParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));
            if (this.ActionBar != null)
            {
                // When lineType is none of the three alignment types, the title stays empty.
                string title = string.Empty;
                if (param.lineType == LineType.StraightLine)
                {
                    title = this.Resources.GetString(Resource.String.main_stakeout_line);
                }
                else if (param.lineType == LineType.Arc)
                {
                    title = this.Resources.GetString(Resource.String.main_stakeout_arc);
                }
                else if (param.lineType == LineType.Transition)
                {
                    title = this.Resources.GetString(Resource.String.main_stakeout_transition);
                }
                AtomActionBarMethods.SetTitle(this.ActionBar, title, jobService.ActiveJob ?? null);
                // Adds two action-bar buttons. Settings opens StakeoutSettingsActivity for a
                // result, and map opens MapActivity centred on the last reported position.
                actions = new List<CustomViewAction>()
                {
                    new CustomViewAction(Resource.Drawable.ic_action_settings, new EventHandler(ShowStakeoutSettings)),
                    new CustomViewAction(Resource.Drawable.ic_action_map, new EventHandler(ShowMap))
                };
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, this.ActionBar, Resource.Layout.actionbar_show_name_uncenter, actions);
            }
            // InitCameraAndBubbleLeveling also runs before base.Initialize. It hides the overlay
            // and, in the camera workflow, creates the fragment that the end buttons open.
            InitPositionReport();
            InitCameraAndBubbleLeveling();
            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The active job is fetched again on every resume, so after a child screen returns,
            // jobPoco is whatever jobService now holds. SaveJob writes to this object, not to the
            // one LoadLastSaved read.
            jobPoco = jobService.GetActiveJob();
        }

        /// <summary>
        /// Removes the handlers attached in InitViews, InitConfig, InitPositionReport and
        /// InitCameraAndBubbleLeveling, so the services and fragments stop calling into this
        /// activity after teardown.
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
            if (selectFromList != null)
            {
                selectFromList.Click -= SelectFromList_Click;
            }
            if (selectFromMap != null)
            {
                selectFromMap.Click -= SelectFromMap_Click;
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
            if (antennaService != null)
            {
                antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }
        }

        /// <summary>
        /// Dismisses the search dialog if it exists and cancels any stakeout still running. A
        /// report delivered after this is dropped by the isDisposed check in the progress handler.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }
            if (cancelTokenSrc != null)
            {
                cancelTokenSrc.Cancel();
            }
        }

        private void InitPositionReport()
        {
            // When the layout has this frame, the position report fragment is created and placed
            // in it. FindViews then depends on that fragment existing.
            positionLayout = FindViewById<FrameLayout>(viewList, this, Resource.Id.stakeout_line_position_layout);
            if (positionLayout != null)
            {
                positionReportFragment = new PositionReportFragment();
                // Closing the position report closes the whole activity, not only the panel.
                positionReportFragment.OnClose += PositionReportFragment_OnClose;
                FragmentTransaction positionTransaction = FragmentManager.BeginTransaction();
                positionTransaction.Replace(Resource.Id.stakeout_line_position_layout, positionReportFragment);
                positionTransaction.Commit();
            }
        }

        private void PositionReportFragment_OnClose()
        {
            Close();
        }

        private void InitCameraAndBubbleLeveling()
        {
            cameraBubbleLevelingLayout = FindViewById<FrameLayout>(viewList, this, Resource.Id.stakeout_line_bubble_leveling_camera_layout);
            // The overlay always starts hidden. In this class only End or End and save in the
            // camera workflow show it.
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            bubbleLeveling = FindViewById<BubbleLeveling>(viewList, this, Resource.Id.stakeout_line_camera_bubble_leveling);
            cameraLayout = FindViewById<FrameLayout>(viewList, this, Resource.Id.stakeout_line_camera_layout);
            if (cameraLayout != null)
            {
                if (useCamera)
                {
                    // The bubble level gets the antenna height of the antenna found in OnCreate
                    // before the camera fragment is attached.
                    bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);
                    cameraFragment = new CameraFragment();
                    cameraFragment.OnCancel += CameraFragment_OnCancel;
                    cameraFragment.OnOK += CameraFragment_OnOK;
                    cameraFragment.OnCalibrate += CameraFragment_OnCalibrate;
                    FragmentTransaction transaction = FragmentManager.BeginTransaction();
                    transaction.Replace(Resource.Id.stakeout_line_camera_layout, cameraFragment);
                    transaction.Commit();
                }
                // The subscription is made whenever the camera layout exists, even without a
                // camera. It is removed in DestroyEvents.
                antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;
            }
        }

        /// <summary>
        /// Passes the camera fragment's calibrate action to the bubble level, if the layout has
        /// one.
        /// </summary>
        private void CameraFragment_OnCalibrate()
        {
            if (bubbleLeveling != null)
            {
                bubbleLeveling.Calibrate();
            }
        }

        /// <summary>
        /// Closing the camera passes the save choice through to the normal end handler, including
        /// the unreached confirmation. Cancelling only hides the camera.
        /// </summary>
        private void CameraFragment_OnOK(bool save, bool arg)
        {
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            operationLayout.Visibility = ViewStates.Visible;
            // Stopping the camera and clearing WithCamera return the navigation view to its normal
            // display before the end handler runs.
            cameraFragment.StopCamera();
            stakeoutNavigation.WithCamera = false;
            EndStakeoutHandler(save);
        }

        /// <summary>
        /// Back and home call this directly while the overlay is open. They then close the camera
        /// and leave the stakeout running instead of quitting it.
        /// </summary>
        private void CameraFragment_OnCancel()
        {
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            operationLayout.Visibility = ViewStates.Visible;
            cameraFragment.StopCamera();
            stakeoutNavigation.WithCamera = false;
        }

        /// <summary>
        /// The antenna event can fire off the UI thread after teardown. Both the outer and inner
        /// try blocks make sure a failure is only logged.
        /// </summary>
        private void antennaService_OnAntennaSettingsChanged(Antenna antenna)
        {
            try
            {
                // Once the activity is disposed, the change is ignored. Otherwise the update is
                // posted to the UI thread, because it touches the bubble level view.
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
                        // The bubble level's antenna height is recomputed from the updated poco in
                        // the same way InitCameraAndBubbleLeveling first set it.
                        bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);
                    }
                    catch (Exception ex)
                    {
                        Logger<StakeoutLineActivity>().Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        protected override void FindViews()
        {
            // Looked up first because positionReportFragment receives it on the next line.
            stakeoutNavigation = FindViewById<StakeoutNavigation>(viewList, this, Resource.Id.stakeout_line_navigation);
            // positionReportFragment must already exist at this point. It is created in
            // InitPositionReport, which Initialize calls before base.Initialize.
            positionReportFragment.StakeoutNavigation = stakeoutNavigation;
            operationLayout = FindViewById<ScrollView>(viewList, this, Resource.Id.stakeout_line_operation_layout);
            nameRow = FindViewById<TableRow>(viewList, this, Resource.Id.stakeout_line_name_row);
            name = FindViewById<TextView>(viewList, this, Resource.Id.stakeout_line_name_label);
            station = FindViewById<StationEditText>(viewList, this, Resource.Id.stakeout_line_station);
            stationLeft = FindViewById<ImageButton>(viewList, this, Resource.Id.stakeout_line_station_left);
            stationRight = FindViewById<ImageButton>(viewList, this, Resource.Id.stakeout_line_station_right);
            offset = FindViewById<DistanceEditText>(viewList, this, Resource.Id.stakeout_line_offset);
            offsetText = FindViewById<TextView>(viewList, this, Resource.Id.stakeout_line_offset_label);
            // The offset label joins two resource strings, with the second in parentheses.
            offsetText.Text = GetString(Resource.String.main_stakeout_line_offset) + "(" + GetString(Resource.String.main_cut_fill) + ")";
            designElevationRow = FindViewById<TableRow>(viewList, this, Resource.Id.stakeout_line_design_elevation_row);
            designElevation = FindViewById<DistanceEditText>(viewList, this, Resource.Id.stakeout_line_design_elevation);
            selectFromList = FindViewById<ImageButton>(viewList, this, Resource.Id.stakeout_line_select_from_list);
            selectFromMap = FindViewById<ImageButton>(viewList, this, Resource.Id.stakeout_line_select_from_map);
            define = FindViewById<ImageButton>(viewList, this, Resource.Id.stakeout_line_define);
            northRow = FindViewById<TableRow>(viewList, this, Resource.Id.common_north_row);
            north = FindViewById<DistanceTextView>(viewList, this, Resource.Id.common_north);
            eastRow = FindViewById<TableRow>(viewList, this, Resource.Id.common_east_row);
            east = FindViewById<DistanceTextView>(viewList, this, Resource.Id.common_east);
            toleranceRow = FindViewById<TableRow>(viewList, this, Resource.Id.stakeout_line_tolerance_row);
            tolerance = FindViewById<RangeEditText>(viewList, this, Resource.Id.stakeout_line_tolerance);
            // The default tolerance is 3 centimetres (see the divide by 100 at start).
            // LoadLastSaved may replace it.
            tolerance.RangeText = 3.ToString();
            toCurrentStationRow = FindViewById<TableRow>(viewList, this, Resource.Id.stakeout_line_to_current_station_row);
            toLineOffsetRow = FindViewById<TableRow>(viewList, this, Resource.Id.stakeout_line_to_line_offset_row);
            toCurrentStation = FindViewById<StationTextView>(viewList, this, Resource.Id.stakeout_line_to_current_station);
            toLineOffsetText = FindViewById<TextView>(viewList, this, Resource.Id.stakeout_line_to_line_offset_label);
            toLineOffset = FindViewById<DistanceTextView>(viewList, this, Resource.Id.stakeout_line_to_line_offset);
            toTargetOffsetRow = FindViewById<TableRow>(viewList, this, Resource.Id.stakeout_line_to_target_offset_row);
            toTargetOffsetText = FindViewById<TextView>(viewList, this, Resource.Id.stakeout_line_to_target_offset_label);
            toTargetOffset = FindViewById<DistanceTextView>(viewList, this, Resource.Id.stakeout_line_to_target_offset);
            toNorthRow = FindViewById<TableRow>(viewList, this, Resource.Id.common_to_north_row);
            toNorthText = FindViewById<TextView>(viewList, this, Resource.Id.common_to_north_label);
            toNorth = FindViewById<DistanceTextView>(viewList, this, Resource.Id.common_to_north);
            toEastRow = FindViewById<TableRow>(viewList, this, Resource.Id.common_to_east_row);
            toEastText = FindViewById<TextView>(viewList, this, Resource.Id.common_to_east_label);
            toEast = FindViewById<DistanceTextView>(viewList, this, Resource.Id.common_to_east);
            toUpRow = FindViewById<TableRow>(viewList, this, Resource.Id.common_to_up_row);
            toUpText = FindViewById<TextView>(viewList, this, Resource.Id.common_to_up_label);
            toUp = FindViewById<DistanceTextView>(viewList, this, Resource.Id.common_to_up);
            leftRightRow = FindViewById<TableRow>(viewList, this, Resource.Id.common_left_right_row);
            leftRightText = FindViewById<TextView>(viewList, this, Resource.Id.common_left_right_label);
            leftRight = FindViewById<DistanceTextView>(viewList, this, Resource.Id.common_left_right);
            forwardBackwardRow = FindViewById<TableRow>(viewList, this, Resource.Id.common_forward_backward_row);
            forwardBackwardText = FindViewById<TextView>(viewList, this, Resource.Id.common_forward_backward_label);
            forwardBackward = FindViewById<DistanceTextView>(viewList, this, Resource.Id.common_forward_backward);
            start = FindViewById<Button>(viewList, this, Resource.Id.common_start);
            end = FindViewById<Button>(viewList, this, Resource.Id.common_end);
            endAndSave = FindViewById<Button>(viewList, this, Resource.Id.common_end_and_save);
            measure = FindViewById<Button>(viewList, this, Resource.Id.common_measure);
            // The starting state is the setup view. Every to-target row and the navigation view
            // are hidden, and Start is the only action button shown. The SetStakeout helper
            // methods switch between this state and the running one.
            toNorthRow.Visibility = ViewStates.Gone;
            toEastRow.Visibility = ViewStates.Gone;
            toUpRow.Visibility = ViewStates.Gone;
            leftRightRow.Visibility = ViewStates.Gone;
            forwardBackwardRow.Visibility = ViewStates.Gone;
            stakeoutNavigation.Visibility = ViewStates.Gone;
            toCurrentStationRow.Visibility = ViewStates.Gone;
            toLineOffsetRow.Visibility = ViewStates.Gone;
            toTargetOffsetRow.Visibility = ViewStates.Gone;
            start.Visibility = ViewStates.Visible;
            end.Visibility = ViewStates.Gone;
            endAndSave.Visibility = ViewStates.Gone;
            measure.Visibility = ViewStates.Gone;
        }

        protected override void InitFields()
        {
            // The dialog is only built here. This class dismisses it in DestroyObjects and in the
            // InitConfig error path.
            progress = new ProgressDialogView(this, Resource.String.RECORD_ProgressDialog_Search, true, false);
            // The empty line gets an empty Points list rather than null. The arc and the
            // transition keep their defaults until an alignment is loaded.
            linePoco = new LinePoco();
            linePoco.Points = new List<PointPoco>();
            arcPoco = new ArcPoco();
            transitionPoco = new TransitionPoco();
        }

        /// <summary>
        /// Colours five readouts together: to-north, to-east, to-up, left-right and forward-back.
        /// The station, line-offset and target-offset readouts keep their colour.
        /// </summary>
        private void SetStakeoutDirectionColor(Color color)
        {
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
                // Sets up what a stakeout needs: the guide type, the progress object StakeoutAsync
                // reports into, the active job and its CRS. LoadLastSaved and the Load methods
                // depend on the jobPoco and crs set here.
                guideType = stakeoutService.GetGuideType();
                progressStakeout = new Progress<IStakeoutProgressInfo>();
                progressStakeout.ProgressChanged += progressStakeout_ProgressChanged;
                jobPoco = jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor, true, stakeoutNavigation);
                    // With a job, the target fields are reset. Without one, an alert is shown,
                    // jobPoco stays null and no CRS is resolved.
                    UpdateStakeoutView();
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.Common_No_Active_Job);
                }
            }
            catch (Exception ex)
            {
                // A failure anywhere in setup dismisses the progress dialog if it is showing and
                // is then logged, so the activity still opens.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// An Id of -1 marks "nothing saved" for that alignment type. Loading sets the start
        /// station first, and the saved station then overwrites it.
        /// </summary>
        private void LoadLastSaved()
        {
            if (param.lineType == LineType.StraightLine)
            {
                // jobPoco must be set here, as InitConfig does when there is an active job.
                // LastStakeoutLine, LastStakeoutArc and LastStakeoutTransition each keep their own
                // Id and Station, so each alignment type is restored on its own.
                if (jobPoco.LastStakeoutLine.Id != -1)
                {
                    LoadLine(jobPoco.LastStakeoutLine.Id);
                    station.Station = jobPoco.LastStakeoutLine.Station;
                }
            }
            else if (param.lineType == LineType.Arc)
            {
                if (jobPoco.LastStakeoutArc.Id != -1)
                {
                    LoadArc(jobPoco.LastStakeoutArc.Id);
                    station.Station = jobPoco.LastStakeoutArc.Station;
                }
            }
            else if (param.lineType == LineType.Transition)
            {
                if (jobPoco.LastStakeoutTransition.Id != -1)
                {
                    LoadTransition(jobPoco.LastStakeoutTransition.Id);
                    station.Station = jobPoco.LastStakeoutTransition.Station;
                }
            }

            // The stored tolerance replaces the default of 3 only when it is not blank.
            if (!string.IsNullOrWhiteSpace(jobPoco.LastTolerenceStakeout))
            {
                tolerance.RangeText = jobPoco.LastTolerenceStakeout;
            }
        }

        /// <summary>
        /// Each report carries signed grid offsets to the target (north, east and vertical) and the
        /// reached flag. The station and line-offset readouts are computed here from the navigation
        /// view's current point, not taken from the report.
        /// </summary>
        private void progressStakeout_ProgressChanged(object sender, IStakeoutProgressInfo e)
        {
            if (isDisposed)
            {
                return;
            }
            // Progress can arrive off the UI thread, so every view update is marshalled onto it.
            // The isDisposed check stops updates once the activity has been torn down.
            RunOnUiThread(() =>
            {
                try
                {
                    // reached is copied before any view is touched, so EndStakeoutHandler sees
                    // this report's value even if a later update throws.
                    reached = e.Reached;
                    // The signed grid offsets choose the label: zero or positive shows north, east
                    // or up, and negative shows south, west or down. The distance itself is always
                    // displayed as an absolute value.
                    if (e.GridYOffset >= 0)
                    {
                        toNorthText.Text = this.Resources.GetString(Resource.String.common_to_north_label);
                    }
                    else
                    {
                        toNorthText.Text = this.Resources.GetString(Resource.String.common_to_south_label);
                    }
                    // The invariant culture fixes the decimal point. For example, a GridYOffset of
                    // -1.25 is shown as 1.25 under the to-south label.
                    toNorth.DistanceText = Math.Abs(e.GridYOffset).ToString(CultureInfo.InvariantCulture);
                    if (e.GridXOffset >= 0)
                    {
                        toEastText.Text = this.Resources.GetString(Resource.String.common_to_east_label);
                    }
                    else
                    {
                        toEastText.Text = this.Resources.GetString(Resource.String.common_to_west_label);
                    }
                    toEast.DistanceText = Math.Abs(e.GridXOffset).ToString(CultureInfo.InvariantCulture);
                    if (e.VertOffset >= 0)
                    {
                        toUpText.Text = this.Resources.GetString(Resource.String.common_to_up_label);
                    }
                    else
                    {
                        toUpText.Text = this.Resources.GetString(Resource.String.common_to_down_label);
                    }
                    toUp.DistanceText = Math.Abs(e.VertOffset).ToString(CultureInfo.InvariantCulture);
                    // Until the navigation view has a current point, only the grid offsets and the
                    // colour are refreshed. EndStakeout clears the point again.
                    if (stakeoutNavigation.CurrentPoint != null)
                    {
                        // This local station is the live station along the alignment. It shadows
                        // the station field, which is reached as this.station below.
                        double station = 0;
                        if (param.lineType == LineType.StraightLine)
                        {
                            // For a straight line, the live station and the signed perpendicular
                            // distance come from two separate service calls on the same current
                            // point.
                            station = stakeoutService.GetLineRealtimeStation(linePoco, stakeoutNavigation.CurrentPoint);
                            toCurrentStation.DistanceText = station.ToString(CultureInfo.InvariantCulture);
                            double lineOffset = stakeoutService.GetShortestDistanceToLine(linePoco, stakeoutNavigation.CurrentPoint);
                            // A negative perpendicular distance means the position is left of the
                            // line, and zero or positive means right. Transition curves use the
                            // same convention.
                            if (lineOffset < 0)
                            {
                                toLineOffsetText.SetText(Resource.String.common_to_left_label);
                            }
                            else
                            {
                                toLineOffsetText.SetText(Resource.String.common_to_right_label);
                            }
                            toLineOffset.DistanceText = Math.Abs(lineOffset).ToString(CultureInfo.InvariantCulture);
                        }
                        else if (param.lineType == LineType.Arc)
                        {
                            // The arc uses the same pair of calls as the straight line, with the
                            // arc-specific service methods.
                            station = stakeoutService.GetArcRealtimeStation(arcPoco, stakeoutNavigation.CurrentPoint);
                            toCurrentStation.DistanceText = station.ToString(CultureInfo.InvariantCulture);
                            double arcOffset = stakeoutService.GetShortestDistanceToArc(arcPoco, stakeoutNavigation.CurrentPoint);
                            // A negative offset reads as inside the circle, whichever way the arc
                            // turns.
                            if (arcPoco.Direction == LineDirection.Left)
                            {
                                if (arcOffset < 0)
                                {
                                    toLineOffsetText.SetText(Resource.String.main_radially_in);
                                }
                                else
                                {
                                    toLineOffsetText.SetText(Resource.String.main_radially_out);
                                }
                                toLineOffset.DistanceText = Math.Abs(arcOffset).ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                if (arcOffset < 0)
                                {
                                    toLineOffsetText.SetText(Resource.String.main_radially_in);
                                }
                                else
                                {
                                    toLineOffsetText.SetText(Resource.String.main_radially_out);
                                }
                                toLineOffset.DistanceText = Math.Abs(arcOffset).ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        else if (param.lineType == LineType.Transition)
                        {
                            double tangentLength = 0.0;
                            double shortestDistance = 0.0;
                            Coordinate nearestCoord = null;
                            // For a transition, a single call returns the live station and the
                            // signed offset through out parameters, together with the nearest
                            // coordinate and the tangent length.
                            stakeoutService.GetTransitionRealtimeStationAndOffset(transitionPoco, stakeoutNavigation.CurrentPoint, out station, out shortestDistance, out nearestCoord, out tangentLength);
                            toCurrentStation.DistanceText = station.ToString(CultureInfo.InvariantCulture);
                            if (shortestDistance < 0)
                            {
                                toLineOffsetText.SetText(Resource.String.common_to_left_label);
                            }
                            else
                            {
                                toLineOffsetText.SetText(Resource.String.common_to_right_label);
                            }
                            toLineOffset.DistanceText = Math.Abs(shortestDistance).ToString(CultureInfo.InvariantCulture);
                        }
                        // A positive difference means the current position lies beyond the
                        // requested station along the alignment. The label then reads "forward",
                        // and a negative value reads "back". For example, a live station of 152.3
                        // against a requested 150 shows forward 2.3.
                        double targetOffset = station - this.station.Station;
                        if (targetOffset < 0)
                        {
                            toTargetOffsetText.SetText(Resource.String.common_to_back_label);
                        }
                        else
                        {
                            toTargetOffsetText.SetText(Resource.String.common_to_forward_label);
                        }
                        toTargetOffset.DistanceText = Math.Abs(targetOffset).ToString(CultureInfo.InvariantCulture);
                        // LeftRightDistance and ForwardBackwardDistance come from the navigation
                        // view, not from the progress report. The sign picks the label, and 0
                        // minus a negative value gives the magnitude; for example, -0.42 shows as
                        // left 0.42.
                        if (stakeoutNavigation.LeftRightDistance >= 0)
                        {
                            leftRightText.Text = this.Resources.GetString(Resource.String.common_to_right_label);
                            leftRight.DistanceText = stakeoutNavigation.LeftRightDistance.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            leftRightText.Text = this.Resources.GetString(Resource.String.common_to_left_label);
                            leftRight.DistanceText = (0 - stakeoutNavigation.LeftRightDistance).ToString(CultureInfo.InvariantCulture);
                        }
                        if (stakeoutNavigation.ForwardBackwardDistance >= 0)
                        {
                            forwardBackwardText.Text = this.Resources.GetString(Resource.String.common_to_forward_label);
                            forwardBackward.DistanceText = stakeoutNavigation.ForwardBackwardDistance.ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            forwardBackwardText.Text = this.Resources.GetString(Resource.String.common_to_back_label);
                            forwardBackward.DistanceText = (0 - stakeoutNavigation.ForwardBackwardDistance).ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    // Direction values turn green once the reported position is within tolerance,
                    // and black otherwise.
                    if (reached)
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
                    // An exception inside one update is logged, so later reports still refresh the
                    // screen.
                    Logger<StakeoutLineActivity>().Error(ex.ToString());
                }
            });
        }

        /// <summary>
        /// Hides or shows the target setup rows. The station and offset fields are not among them:
        /// while staking out they stay visible, but SetStakeoutEnable disables them.
        /// </summary>
        private void SetStakeoutTargetVisible(bool visible)
        {
            nameRow.Visibility = BaseViewMethods.GetVisblility(visible);
            stationLeft.Visibility = BaseViewMethods.GetVisblility(visible);
            stationRight.Visibility = BaseViewMethods.GetVisblility(visible);
            designElevationRow.Visibility = BaseViewMethods.GetVisblility(visible);
            northRow.Visibility = BaseViewMethods.GetVisblility(visible);
            eastRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toleranceRow.Visibility = BaseViewMethods.GetVisblility(visible);
        }

        /// <summary>
        /// Keeps Start opposite the group of End, End and save and Measure. True shows Start alone,
        /// and false shows the other three.
        /// </summary>
        private void SetStakeoutOperVissible(bool visible)
        {
            start.Visibility = BaseViewMethods.GetVisblility(visible);
            end.Visibility = BaseViewMethods.GetVisblility(!visible);
            endAndSave.Visibility = BaseViewMethods.GetVisblility(!visible);
            measure.Visibility = BaseViewMethods.GetVisblility(!visible);
        }

        /// <summary>
        /// The guide type chooses between north/east rows (Direction) and forward-back/left-right
        /// rows (Orient). The position panel is hidden while navigation is shown.
        /// </summary>
        private void SetStakeoutDirectionVisible(bool visible)
        {
            if (visible)
            {
                // A guide type other than Direction or Orient leaves the four guide rows as they
                // are.
                if (guideType == StakeoutGuideType.Direction)
                {
                    toNorthRow.Visibility = BaseViewMethods.GetVisblility(visible);
                    toEastRow.Visibility = BaseViewMethods.GetVisblility(visible);
                    forwardBackwardRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                    leftRightRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                }
                else if (guideType == StakeoutGuideType.Orient)
                {
                    toNorthRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                    toEastRow.Visibility = BaseViewMethods.GetVisblility(!visible);
                    forwardBackwardRow.Visibility = BaseViewMethods.GetVisblility(visible);
                    leftRightRow.Visibility = BaseViewMethods.GetVisblility(visible);
                }
            }
            else
            {
                // Hiding clears all four guide rows, whatever the guide type is.
                toNorthRow.Visibility = BaseViewMethods.GetVisblility(visible);
                toEastRow.Visibility = BaseViewMethods.GetVisblility(visible);
                forwardBackwardRow.Visibility = BaseViewMethods.GetVisblility(visible);
                leftRightRow.Visibility = BaseViewMethods.GetVisblility(visible);
            }
            // These rows, the to-up row and the navigation view follow visible for either guide
            // type. The position panel takes the opposite state.
            toCurrentStationRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toLineOffsetRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toTargetOffsetRow.Visibility = BaseViewMethods.GetVisblility(visible);
            toUpRow.Visibility = BaseViewMethods.GetVisblility(visible);
            stakeoutNavigation.Visibility = BaseViewMethods.GetVisblility(visible);
            positionLayout.Visibility = BaseViewMethods.GetVisblility(!visible);
        }

        /// <summary>
        /// While disabled, the station and offset cannot be edited, so the north and east fields
        /// stay equal to the target given to StakeoutAsync. The background and padding switch with
        /// the state, and the last four numbers are passed through as padding values.
        /// </summary>
        private void SetStakeoutEnable(bool enable)
        {
            station.Enabled = enable;
            offset.Enabled = enable;
            AtomViewMethods.SwitchViewPaddingAndBackground(station, enable, Resource.Drawable.common_edittext, Resource.Color.common_text_bg_primary, 0, 0, 10, 0);
            AtomViewMethods.SwitchViewPaddingAndBackground(offset, enable, Resource.Drawable.common_edittext, Resource.Color.common_text_bg_primary, 0, 0, 10, 0);
        }

        protected override void InitViews()
        {
            // Each subscription made here is removed again in DestroyEvents.
            selectFromList.Click += SelectFromList_Click;
            selectFromMap.Click += SelectFromMap_Click;
            define.Click += define_Click;
            stationLeft.Click += stakeoutLineStationLeft_Click;
            stationRight.Click += stakeoutLineStationRight_Click;
            station.AfterTextChanged += Station_AfterTextChanged;
            offset.AfterTextChanged += Offset_AfterTextChanged;
            start.Click += stakeoutStart_Click;
            end.Click += stakeoutEnd_Click;
            endAndSave.Click += stakeoutEndAndSave_Click;
            measure.Click += Measure_Click;
            // This runs after the handlers are attached, so setting the station here fires the
            // text-change handler and fills in the target coordinates.
            LoadLastSaved();
        }

        private void SelectFromList_Click(object sender, EventArgs e)
        {
            if (param.lineType == LineType.StraightLine)
            {
                // Each alignment type opens its own list screen with its own request code, so
                // OnActivityResult knows which Load method gets the returned id.
                AtomNavMethods.StartDataLinesActivity(this, new ViewLinesParam() { typeActivity = GetType(), viewLinesType = ViewLinesType.ViewAndSelect, jobPoco = jobPoco }, AtomRequestCode.stakeout_line_select_from_list);
            }
            else if (param.lineType == LineType.Arc)
            {
                AtomNavMethods.StartDataArcsActivity(this, new ViewArcsParam() { typeActivity = GetType(), viewArcsType = ViewArcsType.ViewAndSelect, jobPoco = jobPoco }, AtomRequestCode.stakeout_arc_select_from_list);
            }
            else if (param.lineType == LineType.Transition)
            {
                AtomNavMethods.StartDataTransitionsActivity(this, new ViewTransitionsParam() { typeActivity = GetType(), viewTransitionsType = ViewTransitionsType.ViewAndSelect, jobPoco = jobPoco }, AtomRequestCode.stakeout_transition_select_from_list);
            }
        }

        private void SelectFromMap_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(MapActivity));
            // The map opens in geometry-selection mode, with this activity's type in the JSON
            // parameter.
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new MapParam() { typeActivity = GetType(), operationType = MapOperationType.SelectGeometry }));
            // requestCode stays 0 when lineType is none of the three types, and OnActivityResult
            // has no branch for 0.
            int requestCode = 0;
            if (param.lineType == LineType.StraightLine)
            {
                requestCode = AtomRequestCode.stakeout_line_select_from_map;
            }
            else if (param.lineType == LineType.Arc)
            {
                requestCode = AtomRequestCode.stakeout_arc_select_from_map;
            }
            else if (param.lineType == LineType.Transition)
            {
                requestCode = AtomRequestCode.stakeout_transition_select_from_map;
            }
            StartActivityForResult(intent, requestCode);
        }

        private void stakeoutLineStationRight_Click(object sender, EventArgs e)
        {
            station.Add();
        }

        private void stakeoutLineStationLeft_Click(object sender, EventArgs e)
        {
            station.Sub();
        }

        private void Station_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // Edits to the station and to the offset lead to the same recompute of the displayed
            // target north and east.
            ChangeTargePointCoordinate();
        }

        private void Offset_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            ChangeTargePointCoordinate();
        }

        /// <summary>
        /// Dispatches on lineType to the calculation for the active alignment; any other value does
        /// nothing.
        /// </summary>
        private void ChangeTargePointCoordinate()
        {
            if (param.lineType == LineType.StraightLine)
            {
                ChangeLineTargetPointCoordinate();
            }
            else if (param.lineType == LineType.Arc)
            {
                ChangeArcTargetPointCoordinate();
            }
            else if (param.lineType == LineType.Transition)
            {
                ChangeTransitionTargetPointCoordinate();
            }
        }

        /// <summary>
        /// A null point from the calculation leaves north and east showing their previous values.
        /// That happens when there is no alignment object, or when a NaN station has already raised
        /// its alert. A service exception is logged and also leaves them unchanged.
        /// </summary>
        private void ChangeLineTargetPointCoordinate()
        {
            try
            {
                var pos = CalcLineTargetPoint();
                if (pos == null)
                {
                    return;
                }
                north.DistanceText = pos.North.ToString(CultureInfo.InvariantCulture);
                east.DistanceText = pos.East.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Follows the same pattern as ChangeLineTargetPointCoordinate, using the arc calculation.
        /// </summary>
        private void ChangeArcTargetPointCoordinate()
        {
            try
            {
                var pos = CalcArcTargetPoint();
                if (pos == null)
                {
                    return;
                }
                north.DistanceText = pos.North.ToString(CultureInfo.InvariantCulture);
                east.DistanceText = pos.East.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Follows the same pattern, using the transition calculation. Here a null service result
        /// still gives a point with default coordinates, and that point is displayed.
        /// </summary>
        private void ChangeTransitionTargetPointCoordinate()
        {
            try
            {
                var pos = CalcTransitionTargetPoint();
                if (pos == null)
                {
                    return;
                }
                north.DistanceText = pos.North.ToString(CultureInfo.InvariantCulture);
                east.DistanceText = pos.East.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        private PointPoco CalcLineTargetPoint()
        {
            if (linePoco == null)
            {
                return null;
            }
            PointPoco pos = new PointPoco();
            // The station is converted to a distance measured from the alignment's own start
            // station, which is what the cogo calculations take. For example, station 150 on a
            // line starting at 100 gives 50. A NaN station, such as one from unparsable input,
            // raises a validation alert.
            double compareStation = station.Station - linePoco.StartStation;
            if (double.IsNaN(compareStation))
            {
                BasePopupMethods.AlertOK(this, Resource.String.Common_Valid_LineStationBetweenStartAndEnd);
                return null;
            }
            // The service returns the point on the line at this relative station. Its east and
            // north are the target when no offset applies.
            var cal = cogoService.CalcLineCoordinateByStation(linePoco, compareStation);
            pos.East = cal.East;
            pos.North = cal.North;
            // The perpendicular offset is applied only when the offset field holds a number.
            // Otherwise the point on the alignment itself is used.
            if (!BaseValidateMethods.IsNullWhiteSpaceOrNaN(offset.DistanceText))
            {
                double targetOffset = ValueParseMethods.DoubleParse(offset.DistanceText);
                // CalcLineCustomizedOffset takes the point as an {east, north} array, plus the
                // line azimuth and the offset, and returns the shifted point in the same order.
                var off = cogoService.CalcLineCustomizedOffset(new double[2] { cal.East, cal.North }, linePoco.Azimuth, targetOffset);
                pos.East = off[0];
                pos.North = off[1];
            }
            return pos;
        }

        private PointPoco CalcArcTargetPoint()
        {
            if (arcPoco == null)
            {
                return null;
            }
            PointPoco pos = new PointPoco();
            // Uses the same relative-station conversion as the straight line, with the arc's own
            // start station.
            double compareStation = station.Station - arcPoco.StartStation;
            if (double.IsNaN(compareStation))
            {
                BasePopupMethods.AlertOK(this, Resource.String.Common_Valid_LineStationBetweenStartAndEnd);
                return null;
            }
            var cal = cogoService.CalcArcCoordinateByStation(arcPoco, compareStation);
            pos.East = cal.East;
            pos.North = cal.North;
            if (!BaseValidateMethods.IsNullWhiteSpaceOrNaN(offset.DistanceText))
            {
                Degree tglAz;
                // The tangent direction is derived from the azimuth from the arc centre to the
                // point, plus 90 for right arcs or minus 90 for left arcs. Offsets are then taken
                // perpendicular to that direction.
                double radAz = cogoService.CalcAzimuthByTwoPoints(arcPoco.Center, cal);
                if (arcPoco.Direction == LineDirection.Right)
                {
                    // For example, a centre-to-point azimuth of 30 gives a tangent of 120 on a
                    // right arc and -60 on a left arc. The sum is cast to Degree without any
                    // wrapping here.
                    tglAz = (Degree)(radAz + 90);
                }
                else
                {
                    tglAz = (Degree)(radAz - 90);
                }
                double targetOffset = ValueParseMethods.DoubleParse(offset.DistanceText);
                var off = cogoService.CalcLineCustomizedOffset(new double[2] { cal.East, cal.North }, tglAz, targetOffset);
                pos.East = off[0];
                pos.North = off[1];
            }
            return pos;
        }

        private PointPoco CalcTransitionTargetPoint()
        {
            if (transitionPoco == null)
            {
                return null;
            }
            PointPoco pos = new PointPoco();
            // Uses the same relative-station conversion, with the transition's start station.
            double compareStation = station.Station - transitionPoco.StartStation;
            if (double.IsNaN(compareStation))
            {
                BasePopupMethods.AlertOK(this, Resource.String.Common_Valid_LineStationBetweenStartAndEnd);
                return null;
            }
            var cal = cogoService.CalcTransitionCoordinateByStation(transitionPoco, compareStation);
            // A null result from the transition calculation returns a PointPoco with default
            // coordinates, not null. The caller then displays those values.
            if (cal == null)
            {
                return pos;
            }
            pos.East = cal.East;
            pos.North = cal.North;
            if (!BaseValidateMethods.IsNullWhiteSpaceOrNaN(offset.DistanceText))
            {
                double targetOffset = ValueParseMethods.DoubleParse(offset.DistanceText);
                // The offset direction comes from the tangent azimuth of the transition at the
                // same relative station.
                Degree tglAz = (Degree)cogoService.CalcTransitionTangentAzimuth(transitionPoco, compareStation);
                var off = cogoService.CalcLineCustomizedOffset(new double[2] { cal.East, cal.North }, tglAz, targetOffset);
                pos.East = off[0];
                pos.North = off[1];
            }
            return pos;
        }

        private void define_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(DefineLineActivity));
            // ClearTop is set on an intent started for a result.
            intent.SetFlags(ActivityFlags.ClearTop);
            // The define screen receives the line type. Its result is handled in OnActivityResult
            // like a selection, by loading the returned id.
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new DefineLinesParam() { typeActivity = GetType(), lineType = param.lineType }));
            int requestCode = 0;
            if (param.lineType == LineType.StraightLine)
            {
                requestCode = AtomRequestCode.stakeout_line_define;
            }
            else if (param.lineType == LineType.Arc)
            {
                requestCode = AtomRequestCode.stakeout_arc_define;
            }
            else if (param.lineType == LineType.Transition)
            {
                requestCode = AtomRequestCode.stakeout_transition_define;
            }
            StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// With north and east empty, Start refuses with the target-point alert until a station or
        /// offset edit fills them again.
        /// </summary>
        private void ClearStakeoutPointInfo()
        {
            north.DistanceText = string.Empty;
            east.DistanceText = string.Empty;
        }

        /// <summary>
        /// Start checks in a fixed order and returns at the first failure: trial station limit,
        /// live position, station, offset, coordinate system and target values, then tolerance.
        /// Only after all of these does it switch the views and start the service.
        /// </summary>
        private void stakeoutStart_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(this, CurrentFocus);
                // The trial-limit check on station count runs before any other check, and only for
                // the active alignment type.
                if (param.lineType == LineType.StraightLine)
                {
                    // This ratio is the number of station intervals between the start station and
                    // the requested station. For example, station 150 on a line that starts at 100
                    // with a 10 m interval gives 5. A zero interval yields infinity or NaN, and
                    // IsStakeoutStationExceed has to cope with that.
                    if (AtomTrialMethods.IsStakeoutStationExceed(this, jobPoco, Math.Abs(station.Station - linePoco.StartStation) / linePoco.Interval))
                    {
                        return;
                    }
                }
                else if (param.lineType == LineType.Arc)
                {
                    // Uses the same ratio for an arc, with its start station and interval.
                    if (AtomTrialMethods.IsStakeoutStationExceed(this, jobPoco, Math.Abs(station.Station - arcPoco.StartStation) / arcPoco.Interval))
                    {
                        return;
                    }
                }
                else if (param.lineType == LineType.Transition)
                {
                    if (AtomTrialMethods.IsStakeoutStationExceed(this, jobPoco, Math.Abs(station.Station - transitionPoco.StartStation) / transitionPoco.Interval))
                    {
                        return;
                    }
                }
                //判断定位状态
                if (!positionReportFragment.IsPosReporting)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.Common_Not_Postioning);
                    return;
                }
                double east_forScale = 0.0;
                double north_forScale = 0.0;
                double elevation_forScale = 0.0;
                // A NaN station stops here with its own alert, separate from the alerts raised by
                // the target calculations.
                if (double.IsNaN(station.Station))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.common_validate_station_correct);
                    return;
                }
                // IsNullWhiteSpaceOrNaNPopup raises the alert itself, using the field's label
                // resource, and returns true when the value cannot be used.
                if (IsNullWhiteSpaceOrNaNPopup(this, offset.DistanceText, Resource.String.main_stakeout_line_offset))
                {
                    return;
                }
                // The target coordinates and the design elevation are parsed only when the job has
                // a coordinate system. Without one, staking out is refused.
                if (AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys))
                {
                    // North, east and design elevation must all hold numbers. A missing target or
                    // elevation stops the start.
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(north.DistanceText) || BaseValidateMethods.IsNullWhiteSpaceOrNaN(east.DistanceText) || BaseValidateMethods.IsNullWhiteSpaceOrNaN(designElevation.DistanceText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.Common_Valid_StakeoutLineTargetPoint);
                        return;
                    }
                    east_forScale = ValueParseMethods.DoubleParse(east.DistanceText);
                    north_forScale = ValueParseMethods.DoubleParse(north.DistanceText);
                    elevation_forScale = ValueParseMethods.DoubleParse(designElevation.DistanceText);
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.Common_No_Projection_In_Job);
                    return;
                }
                // The tolerance is checked last, after the target values have been parsed.
                if (IsNullWhiteSpaceOrNaNPopup(this, tolerance.RangeText, Resource.String.main_stakeout_line_tolerance))
                {
                    return;
                }
                // The view switches run only after every check has passed, so a refused start
                // leaves the setup view as it was.
                SetStakeoutTargetVisible(false);
                SetStakeoutOperVissible(false);
                SetStakeoutDirectionVisible(true);
                SetStakeoutEnable(false);
                // The target is built from the values shown in the north and east fields, not
                // recomputed here. Those fields are refreshed only by the station and offset
                // text-change handlers.
                stakeoutNavigation.TargetPoint = new PointPoco() { East = east_forScale, North = north_forScale, Elevation = elevation_forScale };
                // Only a straight line gives the navigation view a start and end point. For arcs
                // and transitions, StartPoint and EndPoint are left as they are.
                if (param.lineType == LineType.StraightLine)
                {
                    stakeoutNavigation.StartPoint = linePoco.StartPosition;
                    stakeoutNavigation.EndPoint = linePoco.EndPosition;
                }   
                // The stakeout call below is not awaited. Its results reach this activity only
                // through progressStakeout, and it is stopped by cancelling this token.
                cancelTokenSrc = new CancellationTokenSource();
                // The tolerance field is entered in centimetres and is divided by 100 here, so
                // StakeoutAsync receives metres; for example, an entry of 3 becomes 0.03.
                stakeoutService.StakeoutAsync(new double[] { east_forScale, north_forScale, elevation_forScale },jobPoco.SinglePointOffset, ValueParseMethods.DoubleParse(tolerance.RangeText)/100, cancelTokenSrc.Token, progressStakeout);
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        private void stakeoutEnd_Click(object sender, EventArgs e)
        {
            // In the camera workflow, End opens the camera overlay and waits; the stakeout ends
            // later in CameraFragment_OnOK with the fragment's save choice. Without a camera, End
            // goes straight to EndStakeoutHandler without saving.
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

        private void stakeoutEndAndSave_Click(object sender, EventArgs e)
        {
            // Works like End, except that the camera fragment is asked to save the stakeout point.
            // Without a camera, the end handler is called with save set.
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

        /// <summary>
        /// Ending without reaching tolerance needs a confirmation from the user. Once the target
        /// has been reached, the stakeout ends at once.
        /// </summary>
        private void EndStakeoutHandler(bool save = false)
        {
            try
            {
                // reached holds the value from the most recent progress report. It stays false if
                // no report has arrived yet.
                if (reached)
                {
                    EndStakeout(save);
                }
                else
                {
                    // The confirm callback ends the stakeout and returns true. No cancel action is
                    // given, so declining leaves the stakeout running.
                    BasePopupMethods.AlertConfirm(this, Resource.String.Common_Unreached_Confirm_End, Resource.String.main_not_reached,
                            () =>
                            {
                                EndStakeout(save);
                                return true;
                            }, null);
                }
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// This restores the setup view and stops the live stakeout. It optionally saves the last
        /// reported position as a stakeout point, then steps the station forward.
        /// </summary>
        private void EndStakeout(bool save = false, bool isQuit = false)
        {
            SetStakeoutTargetVisible(true);
            SetStakeoutOperVissible(true);
            SetStakeoutDirectionVisible(false);
            SetStakeoutEnable(true);
            // cancelTokenSrc is created only in stakeoutStart_Click. This is reached only after
            // the navigation view was shown by a start, so the source exists here.
            cancelTokenSrc.Cancel();
            // With the target and current point cleared, the progress handler skips its station
            // readouts until a new current point is set.
            stakeoutNavigation.TargetPoint = null;
            stakeoutNavigation.CurrentPoint = null;
            // When quitting, the view is restored and the stakeout task is cancelled, but no point
            // is saved and the station is not advanced.
            if (isQuit)
            {
                return;
            }
            if (save)
            {
                // LastPoint is the last position from the position report, not the target. The
                // dialog lets the user name it before it is stored.
                StakeoutSavePoint(positionReportFragment.LastPoint);
            }
            // Advancing the station after a normal end prepares the next stake at one interval
            // further on. Quitting returns before this, so back or home leaves the station
            // unchanged.
            station.Add();
        }

        /// <summary>
        /// Builds a default name and shows the save dialog. On OK, the edited point goes to
        /// DoSavePoint.
        /// </summary>
        private void StakeoutSavePoint(PointPoco position)
        {
            try
            {
                string name = string.Empty;
                // The alignment name for the active type starts the default point name.
                if (param.lineType == LineType.StraightLine)
                {
                    name = linePoco.Name;
                }
                else if (param.lineType == LineType.Arc)
                {
                    name = arcPoco.Name;
                }
                else if (param.lineType == LineType.Transition)
                {
                    name = transitionPoco.Name;
                }
                // The default name is the alignment name, the station and the local time as
                // HHmmss, followed by "_stakeout". For example: L1_150_093015_stakeout. The user
                // can edit it in the dialog.
                position.Name = name + "_" + station.Station + "_" + DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture) + "_stakeout";

                // The save dialog is inflated without a parent. The code field starts with the
                // Code the position already carries.
                var tableLayout = (TableLayout)LayoutInflater.Inflate(Resource.Layout.common_savepoint, null);
                EditText savePtName = tableLayout.FindViewById<EditText>(Resource.Id.common_save_pt_name);
                EditText savePtCode = tableLayout.FindViewById<EditText>(Resource.Id.common_save_pt_code);
                savePtName.Text = position.Name;
                savePtCode.Text = position.Code;
                // The OK callback returns true both on success and after a logged error. The
                // dialog's views are disposed in finally, whichever way it exits.
                BasePopupMethods.AlertCustomView(this, Resource.String.RECORD_MenuItem_SavePoint, tableLayout,
                    () =>
                    {
                        try
                        {
                            BaseMiscMethods.HideKeyboard(this, tableLayout.WindowToken);

                            // The name and code are taken from the dialog fields and trimmed
                            // before saving.
                            position.Name = savePtName.Text.Trim();
                            position.Code = savePtCode.Text.Trim();
                            DoSavePoint(position);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Logger<StakeoutLineActivity>().Error(ex.ToString());
                            return true;
                        }
                        finally
                        {
                            BaseDisposeMethods.DisposeView(savePtName);
                            BaseDisposeMethods.DisposeView(savePtCode);
                            BaseDisposeMethods.DisposeView(tableLayout);
                        }
                    });
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Fills in the antenna height, the signed offsets to the target, the source type and the
        /// data set, then stores the point through dataService.
        /// </summary>
        private void DoSavePoint(PointPoco position)
        {
            try
            {
                // The trial limit on point count is checked first and ends the save early when
                // reached.
                if (AtomTrialMethods.IsPointNumberExceed(this, jobPoco))
                {
                    return;
                }
                // The antenna is fetched again at save time for the current instrument series,
                // instead of reusing antennaPoco.
                AntennaPoco antenna = antennaService.GetAntenna(instrumentService.CurrentInstrumentSerie);
                position.AntennaHeight = antenna.antenna.AntennaHeight;
                // The to-target readouts hold absolute values, so their north, south, east, west,
                // up or down labels decide the sign of the stored offsets.
                position.OffsetNorth = (toNorthText.Text == GetString(Resource.String.common_to_south_label) ? 1 : -1) * ValueParseMethods.DoubleParse(toNorth.DistanceText);
                // For example, a to-west readout of 0.12 is stored as OffsetEast 0.12, and a
                // to-east readout of 0.12 is stored as -0.12.
                position.OffsetEast = (toEastText.Text == GetString(Resource.String.common_to_west_label) ? 1 : -1) * ValueParseMethods.DoubleParse(toEast.DistanceText);
                position.OffsetUp = (toUpText.Text == GetString(Resource.String.common_to_down_label) ? 1 : -1) * ValueParseMethods.DoubleParse(toUp.DistanceText);
                position.SourceType = FeatureSourceType.Stakeout;
                // The data set is chosen from the job's list by the stakeout source type.
                position.DataSetId = dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);
                // The creation type depends on whether the instrument service reports ready at the
                // moment of saving.
                position.PointCreationType = instrumentService.IsReady ? PointCreationType.BaseAndRover : PointCreationType.BaseOnly;
                position.NumberOfPositionsUsed = 1;
                // ConfigGpsPositionLinkNames can stop the save by returning false.
                if (!ConfigGpsPositionLinkNames(this, position, antenna))
                {
                    return;
                }
                // The antenna height offset is passed negated.
                var result = dataService.SavePoint(position, crs, coordSysService.DefaultCrs, AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys), -antennaService.GetAntennaHeightOffset(antenna));
                // A failed status brings a save-failed alert; a successful save shows nothing.
                if (!result.Status.IsSuccess())
                {
                    BasePopupMethods.AlertOK(this, Resource.String.RECORD_Save_Failed);
                }
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        private void Measure_Click(object sender, EventArgs e)
        {
            // Measure opens the GNSS point survey in select mode and names this activity as the
            // caller.
            StartSurveyGnssActivity(this, new SurveyGnssParam()
            {
                surveyType = SurveyGnssType.Point,
                purpose = SurveyPurpose.Select,
                typeActivity = GetType()
            });
        }

        /// <summary>
        /// Called from InitConfig only when an active job exists.
        /// </summary>
        private void UpdateStakeoutView()
        {
            ClearStakeoutPointInfo();
            // The offset and the design elevation reset to zero each time the config is
            // initialised.
            offset.DistanceText = "0.000";
            designElevation.DistanceText = "0.000";
        }

        /// <summary>
        /// dataService may return null, which then replaces linePoco as well. The name and station
        /// fields keep their previous values, and CalcLineTargetPoint returns null. Station is set
        /// before Inteval, once linePoco already holds the new line, so the recompute that follows
        /// the station change uses it.
        /// </summary>
        private void LoadLine(int id)
        {
            linePoco = dataService.GetLine(id, crs, coordSysService.DefaultCrs);
            if (linePoco != null)
            {
                name.Text = linePoco.Name;
                station.Station = linePoco.StartStation;
                station.Inteval = linePoco.Interval;
            }
        }

        /// <summary>
        /// Works like LoadLine for an arc, including the null case.
        /// </summary>
        private void LoadArc(int id)
        {
            arcPoco = dataService.GetArc(id, crs, coordSysService.DefaultCrs);
            if (arcPoco != null)
            {
                name.Text = arcPoco.Name;
                station.Station = arcPoco.StartStation;
                station.Inteval = arcPoco.Interval;
            }
        }

        /// <summary>
        /// Works like LoadLine for a transition, including the null case.
        /// </summary>
        private void LoadTransition(int id)
        {
            transitionPoco = dataService.GetTransition(id, crs, coordSysService.DefaultCrs);
            if (transitionPoco != null)
            {
                name.Text = transitionPoco.Name;
                station.Station = transitionPoco.StartStation;
                station.Inteval = transitionPoco.Interval;
            }
        }

        /// <summary>
        /// Navigate to StakeoutSettingsActivity for result
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowStakeoutSettings(object sender, EventArgs e)
        {
            try
            {
                var activityParam = new ActivityNavParam();
                activityParam.typeActivity = GetType();
                Intent intent = new Intent(this, typeof(StakeoutSettingsActivity));
                intent.SetFlags(ActivityFlags.ClearTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(activityParam));
                // The chosen guide type comes back as JSON under NavBackKey for this request code
                // and is applied in OnActivityResult.
                StartActivityForResult(intent, AtomRequestCode.stakeout_line_settings);
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Nvigate to MapActivity
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                // This local param shadows the activity's param field and describes only the map
                // view.
                var param = new MapParam();
                param.centerPoint = positionReportFragment.LastPoint;
                param.operationType = MapOperationType.ViewAll;
                Intent intent = new Intent(this, typeof(MapActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                // The map is started without a result, so nothing comes back from it to
                // OnActivityResult.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only Result.Ok results are acted on. Each alignment result carries a JSON NamePoco
            // under NavBackKey, of which only the Id is used, and loading resets the station to
            // the alignment's start.
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.stakeout_line_define ||
                   requestCode == AtomRequestCode.stakeout_line_select_from_list ||
                   requestCode == AtomRequestCode.stakeout_line_select_from_map)
                {
                    if (resultCode == Result.Ok)
                    {
                        var poco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        LoadLine(poco.Id);
                    }
                }
                else if (requestCode == AtomRequestCode.stakeout_arc_define ||
                    requestCode == AtomRequestCode.stakeout_arc_select_from_list ||
                    requestCode == AtomRequestCode.stakeout_arc_select_from_map)
                {
                    if (resultCode == Result.Ok)
                    {
                        var poco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        LoadArc(poco.Id);
                    }
                }
                else if (requestCode == AtomRequestCode.stakeout_transition_define ||
                    requestCode == AtomRequestCode.stakeout_transition_select_from_list ||
                    requestCode == AtomRequestCode.stakeout_transition_select_from_map)
                {
                    if (resultCode == Result.Ok)
                    {
                        var poco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        LoadTransition(poco.Id);
                    }
                }
                else if (requestCode == AtomRequestCode.stakeout_line_settings)
                {
                    if (resultCode == Result.Ok)
                    {
                        // The guide type is kept for the next start even when no stakeout is
                        // running.
                        guideType = JsonConvert.DeserializeObject<StakeoutGuideType>(data.GetStringExtra(ConstValue.NavBackKey));
                        // A new guide type only rearranges the rows while a stakeout is running.
                        // Otherwise SetStakeoutDirectionVisible applies it at the next start.
                        if (stakeoutNavigation.Visibility == ViewStates.Visible)
                        {
                            if (guideType == StakeoutGuideType.Orient)
                            {
                                forwardBackwardRow.Visibility = ViewStates.Visible;
                                leftRightRow.Visibility = ViewStates.Visible;
                                toNorthRow.Visibility = ViewStates.Gone;
                                toEastRow.Visibility = ViewStates.Gone;
                            }
                            else if (guideType == StakeoutGuideType.Direction)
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
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// The last alignment and station are stored only if the alignment has a name, so an empty
        /// default poco never overwrites the saved selection.
        /// </summary>
        public void SaveJob()
        {
            try
            {
                if (jobPoco != null)
                {
                    // A blank tolerance leaves the value stored in the job as it was.
                    if (!string.IsNullOrWhiteSpace(tolerance.RangeText))
                    {
                        jobPoco.LastTolerenceStakeout = tolerance.RangeText;
                    }
                    // This would throw if a Load call left the poco null. The exception is logged,
                    // and jobService.Save is skipped.
                    if (param.lineType == LineType.StraightLine && !string.IsNullOrWhiteSpace(linePoco.Name))
                    {
                        jobPoco.LastStakeoutLine.Id = linePoco.Id;
                        jobPoco.LastStakeoutLine.Station = station.Station;
                    }
                    else if (param.lineType == LineType.Arc && !string.IsNullOrWhiteSpace(arcPoco.Name))
                    {
                        jobPoco.LastStakeoutArc.Id = arcPoco.Id;
                        jobPoco.LastStakeoutArc.Station = station.Station;
                    }
                    else if (param.lineType == LineType.Transition && !string.IsNullOrWhiteSpace(transitionPoco.Name))
                    {
                        jobPoco.LastStakeoutTransition.Id = transitionPoco.Id;
                        jobPoco.LastStakeoutTransition.Station = station.Station;
                    }
                    // The job is saved even when no alignment name is set, so the tolerance alone
                    // is still stored.
                    jobService.Save(jobPoco);
                }
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    // While staking out, back or home cancels the camera if it is open, or else
                    // quits the stakeout without saving. The activity stays open.
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        if (cameraBubbleLevelingLayout.Visibility == ViewStates.Visible)
                        {
                            CameraFragment_OnCancel();
                        }
                        else
                        {
                            EndStakeout(false, true);
                        }
                        return true;
                    }
                    // Outside a stakeout, home stores the tolerance, alignment and station in the
                    // job and then lets the base class navigate.
                    SaveJob();
                    return base.OnOptionsItemSelected(item);
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception e)
            {
                Logger<StakeoutLineActivity>().Error(e.ToString());
                // A failure is logged and reported as not handled.
                return false;
            }
        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    // Back behaves like home. While a stakeout runs, it closes the camera or quits
                    // the stakeout; otherwise it saves the job before the base class handles the
                    // key.
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        if (cameraBubbleLevelingLayout.Visibility == ViewStates.Visible)
                        {
                            CameraFragment_OnCancel();
                        }
                        else
                        {
                            EndStakeout(false, true);
                        }
                        return true;
                    }
                    SaveJob();
                    return base.OnKeyUp(keyCode, e);
                }
                else if (keyCode == Keycode.VolumeDown)
                {
                    // In the camera workflow the volume keys do nothing. Otherwise volume down
                    // toggles: during a stakeout it ends without saving, subject to the unreached
                    // confirmation, and outside one it runs the Start logic with a null sender and
                    // null arguments.
                    if (useCamera)
                    {
                        return true;
                    }
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeoutHandler();
                        return true;
                    }
                    stakeoutStart_Click(null, null);
                    return true;
                }
                else if (keyCode == Keycode.VolumeUp)
                {
                    // In the camera workflow, volume up is swallowed. During a stakeout it ends
                    // and saves, and outside one it passes to the base class, so the volume
                    // changes as usual.
                    if (useCamera)
                    {
                        return true;
                    }
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeoutHandler(true);
                        return true;
                    }
                    return base.OnKeyUp(keyCode, e);
                }
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Logger<StakeoutLineActivity>().Error(ex.ToString());
                // A failure is logged and the key is reported as not handled.
                return false;
            }
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Volume down is always consumed on key down, and volume up only during navigation.
            // This stops the system changing the volume while OnKeyUp acts on those keys.
            if (keyCode == Keycode.VolumeDown ||
                (keyCode == Keycode.VolumeUp && stakeoutNavigation.Visibility == ViewStates.Visible))
            {
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }
    }
}
