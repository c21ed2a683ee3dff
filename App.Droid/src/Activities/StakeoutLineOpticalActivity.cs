/*
 * Runs a total-station stakeout along a straight line, arc or transition, chosen by the
 * LineStakeoutParam carried in the starting intent. The user loads a geometry from a list, the
 * map, the define screen or the job's last-used entry, then enters a station, an offset and a
 * design elevation. The Calc methods turn these into target north and east values and the
 * targetPoint field. Start measures through totalStationService, and the face-handling helper
 * passes the result to StartStakeout, which fills the navigation readouts. Ending restores the
 * input form, can save the observed point, and steps the station; SaveJob stores the last
 * geometry, station and tolerance in the job.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using App.Droid.CustomViews;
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
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;
using static Trimble.Ems.Base.LatLongDigitsAngle;
using Math = System.Math;

namespace App.Droid.Activities
{
    /// <summary>
    /// Stakeout line with optical instrument.
    /// </summary>
    /// <seealso cref="App.Droid.Activities.AtomBaseActivity" />
    [Activity(Label = "StakeoutLineOpticalActivity", Icon = "@drawable/ic_action_atom",
        ScreenOrientation = ScreenOrientation.Landscape,
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation)]
    public class StakeoutLineOpticalActivity : AtomBaseActivity
    {
        /// <summary>
        /// Its Visibility also works as the "stakeout in progress" flag.
        /// SetStakeoutDirectionVisible(true) shows it in StartStakeout and EndStakeout hides it.
        /// The home, back and volume key handlers branch on that state.
        /// </summary>
        private StakeoutNavigationOptical stakeoutNavigation;
        private TableRow nameRow;

        private TextView name;

        /// <summary>
        /// Holds an absolute station, not a distance from the start. The Calc methods subtract the
        /// loaded geometry's StartStation from it, and the Load methods set its Inteval so the
        /// arrow buttons step by the geometry interval.
        /// </summary>
        private StationEditText station;

        private TextView offsetText;

        /// <summary>
        /// A signed distance read as text. The Calc methods apply an offset only when the text is
        /// neither blank nor NaN, so an empty field means the target lies on the geometry itself.
        /// </summary>
        private DistanceEditText offset;

        private TableRow designElevationRow;

        /// <summary>
        /// Takes no part in the north and east calculation. Its value is parsed into
        /// targetPoint.Elevation only when StartStakeout runs, and it feeds only the down/up
        /// readout and the saved OffsetUp.
        /// </summary>
        private DistanceEditText designElevation;

        private ImageButton selectFromList;

        private ImageButton selectFromMap;

        private ImageButton define;

        private ImageButton stationLeft;

        private ImageButton stationRight;

        private TableRow northRow;

        /// <summary>
        /// The Change*TargetPointCoordinate methods fill this and east whenever they also set
        /// targetPoint. Start refuses to measure while either is blank, and StartStakeout parses
        /// both back into targetPoint.
        /// </summary>
        private DistanceTextView north;

        private TableRow eastRow;

        private DistanceTextView east;

        private TableRow toleranceRow;

        /// <summary>
        /// The value is divided by 100 before it is compared with the horizontal distance from
        /// target to observed point, so the default "3" becomes 0.03. LoadLastSaved replaces the
        /// default with the job's stored tolerance when one exists.
        /// </summary>
        private RangeEditText tolerance;

        private TableRow toCurrentStationRow;

        private StationTextView toCurrentStation;

        /// <summary>
        /// The label is swapped by the sign of the observed point's offset from the geometry: left
        /// or right for lines and transitions, inside or outside for arcs.
        /// </summary>
        private TextView toLineOffsetText;

        private TableRow toLineOffsetRow;

        private DistanceTextView toLineOffset;

        /// <summary>
        /// The label switches between two resource strings by the sign of the realtime station
        /// minus the entered station.
        /// </summary>
        private TextView toTargetOffsetText;

        private TableRow toTargetOffsetRow;

        private DistanceTextView toTargetOffset;

        private TableRow haExpectedRow;

        private AngleTextView haExpected;

        private TableRow haOffsetRow;

        private AngleTextView haOffset;

        /// <summary>
        /// This and the forward/backward and down/up values turn green together when the observed
        /// point is within tolerance, through SetStakeoutDirectionColor.
        /// </summary>
        private TableRow leftRightRow;

        private TextView leftRightText;

        private DistanceTextView leftRight;

        private TableRow forwardBackwardRow;

        private TextView forwardBackwardText;

        private DistanceTextView forwardBackward;

        private TableRow downUpRow;

        private TextView downUpText;

        private DistanceTextView downUp;

        /// <summary>
        /// The same button starts the first measurement and each later one. SetStakeoutOperVissible
        /// relabels it from "start" to "next" while a stakeout is shown.
        /// </summary>
        private Button start;

        /// <summary>
        /// This and endAndSave are hidden until a measurement has succeeded, then shown for the
        /// length of the stakeout.
        /// </summary>
        private Button end;

        private Button endAndSave;

        /// <summary>
        /// The job poco.
        /// </summary>
        private JobPoco jobPoco;

        /// <summary>
        /// The station setup.
        /// </summary>
        private OpticalStation stationSetup;

        /// <summary>
        /// The observed point.
        /// </summary>
        private PointPoco observedPoint;

        /// <summary>
        /// The target point.
        /// </summary>
        private PointPoco targetPoint;

        /// <summary>
        /// Whether the coordinate system is gird coordinate.
        /// </summary>
        private bool isGridCoor;

        /// <summary>
        /// The line poco.
        /// </summary>
        private LinePoco linePoco;

        /// <summary>
        /// The arc poco.
        /// </summary>
        private ArcPoco arcPoco;

        /// <summary>
        /// The transition poco.
        /// </summary>
        private TransitionPoco transitionPoco;

        /// <summary>
        /// The progress measuring.
        /// </summary>
        private ProgressDialogView progressMeasuring;

        /// <summary>
        /// The crs.
        /// </summary>
        private ICrs crs;

        /// <summary>
        /// The optical survey settings.
        /// </summary>
        private OpticalSurveySettings opticalSurveySettings;

        /// <summary>
        /// The face type.
        /// </summary>
        private FaceType faceType;

        /// <summary>
        /// The f1 point.
        /// </summary>
        private PointPoco f1Point;

        /// <summary>
        /// The param.
        /// </summary>
        private LineStakeoutParam param;

        /// <summary>
        /// Sets the content view.
        /// </summary>
        protected override void SetContentView()
        {
            // The settings and map icons are added only when an action bar exists. Without one,
            // ShowSetting and ShowMap cannot be reached from the title bar.
            if (this.ActionBar != null)
            {
                this.actions = new List<CustomViewAction>();
                this.actions.Add(new CustomViewAction(Resource.Drawable.settings, this.ShowSetting));
                this.actions.Add(new CustomViewAction(Resource.Drawable.Icon_Map, this.ShowMap));
                this.actionViewList = BaseActionBarMethods.setActionBarCustomView(this, this.ActionBar, Resource.Layout.titlebar_2_img, this.actions);
            }

            // The layout must be set here because FindViews looks up every view by ID in this
            // layout.
            this.SetContentView(Resource.Layout.stakeout_line_optical);
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Initialize()
        {
            // The intent extra must hold a serialized LineStakeoutParam. Its lineType is read by
            // nearly every method to choose among the line, arc and transition branches, so it is
            // set before base.Initialize runs.
            this.param = JsonConvert.DeserializeObject<LineStakeoutParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        /// <summary>
        /// Raises the resume event.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (this.ActionBar != null)
            {
                // Stays empty if lineType matches none of the three kinds, and the empty string is
                // passed to SetTitle.
                var title = string.Empty;
                if (this.param.lineType == LineType.StraightLine)
                {
                    title = this.Resources.GetString(Resource.String.title_activity_stakeout_line);
                }
                else if (this.param.lineType == LineType.Arc)
                {
                    title = this.Resources.GetString(Resource.String.title_activity_stakeout_arc);
                }
                else if (this.param.lineType == LineType.Transition)
                {
                    title = this.Resources.GetString(Resource.String.title_activity_stakeout_transition);
                }

                AtomActionBarMethods.SetTitle(this.ActionBar, title, PlateauService.jobService.ActiveJob);
            }

            // The active job is fetched again on every resume, so edits made in another screen are
            // seen. SaveJob writes to whichever instance this leaves in the field.
            this.jobPoco = PlateauService.jobService.GetActiveJob();
        }

        /// <summary>
        /// Destroys the events.
        /// </summary>
        protected override void DestroyEvents()
        {
            // Each view is checked for null so that teardown also works when FindViews did not get
            // far enough to assign it. Every handler attached in InitViews is removed here.
            if (this.selectFromList != null)
            {
                this.selectFromList.Click -= this.SelectFromList_Click;
            }

            if (this.selectFromMap != null)
            {
                this.selectFromMap.Click -= this.SelectFromMap_Click;
            }

            if (this.define != null)
            {
                this.define.Click -= this.define_Click;
            }

            if (this.stationLeft != null)
            {
                this.stationLeft.Click -= this.stakeoutLineStationLeft_Click;
            }

            if (this.stationRight != null)
            {
                this.stationRight.Click -= this.stakeoutLineStationRight_Click;
            }

            if (this.station != null)
            {
                this.station.AfterTextChanged -= this.Station_AfterTextChanged;
            }

            if (this.offset != null)
            {
                this.offset.AfterTextChanged -= this.Offset_AfterTextChanged;
            }

            if (this.start != null)
            {
                this.start.Click -= this.stakeoutStart_Click;
            }

            if (this.end != null)
            {
                this.end.Click -= this.stakeoutEnd_Click;
            }

            if (this.endAndSave != null)
            {
                this.endAndSave.Click -= this.stakeoutEndAndSave_Click;
            }
        }

        /// <summary>
        /// Destroys the objects.
        /// </summary>
        protected override void DestroyObjects()
        {
            // Dismisses the measuring dialog so it is not left showing when the activity is
            // destroyed mid-measurement.
            if (this.progressMeasuring != null)
            {
                this.progressMeasuring.Dismiss();
            }
        }

        /// <summary>
        /// Finds the views.
        /// </summary>
        protected override void FindViews()
        {
            // Every view comes from the stakeout_line_optical layout through BaseViewMethods and
            // is tracked in viewList.
            this.stakeoutNavigation = BaseViewMethods.FindViewById<StakeoutNavigationOptical>(this.viewList, this, Resource.Id.stakeoutNavigation);
            this.nameRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.nameRow);
            this.name = BaseViewMethods.FindViewById<TextView>(this.viewList, this, Resource.Id.name);
            this.station = BaseViewMethods.FindViewById<StationEditText>(this.viewList, this, Resource.Id.station);
            this.stationLeft = BaseViewMethods.FindViewById<ImageButton>(this.viewList, this, Resource.Id.stationLeft);
            this.stationRight = BaseViewMethods.FindViewById<ImageButton>(this.viewList, this, Resource.Id.stationRight);
            this.offset = BaseViewMethods.FindViewById<DistanceEditText>(this.viewList, this, Resource.Id.offset);
            this.offsetText = BaseViewMethods.FindViewById<TextView>(this.viewList, this, Resource.Id.offsetText);
            // The offset label is built at runtime so the length unit string follows the label in
            // brackets.
            this.offsetText.Text = this.GetString(Resource.String.stakeout_line_offset) + "(" + this.GetString(Resource.String.unit_length) + ")";
            this.designElevationRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.designElevationRow);
            this.designElevation = BaseViewMethods.FindViewById<DistanceEditText>(this.viewList, this, Resource.Id.designElevation);
            this.selectFromList = BaseViewMethods.FindViewById<ImageButton>(this.viewList, this, Resource.Id.selectFromList);
            this.selectFromMap = BaseViewMethods.FindViewById<ImageButton>(this.viewList, this, Resource.Id.selectFromMap);
            this.define = BaseViewMethods.FindViewById<ImageButton>(this.viewList, this, Resource.Id.define);
            this.northRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.northRow);
            this.north = BaseViewMethods.FindViewById<DistanceTextView>(this.viewList, this, Resource.Id.north);
            this.eastRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.eastRow);
            this.east = BaseViewMethods.FindViewById<DistanceTextView>(this.viewList, this, Resource.Id.east);
            this.toleranceRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.toleranceRow);
            this.tolerance = BaseViewMethods.FindViewById<RangeEditText>(this.viewList, this, Resource.Id.tolerance);
            // The default tolerance before LoadLastSaved can replace it with the job's stored
            // value.
            this.tolerance.RangeText = "3";
            this.toCurrentStationRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.toCurrentStationRow);
            this.toLineOffsetRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.toLineOffsetRow);
            this.toCurrentStation = BaseViewMethods.FindViewById<StationTextView>(this.viewList, this, Resource.Id.toCurrentStation);
            this.toLineOffsetText = BaseViewMethods.FindViewById<TextView>(this.viewList, this, Resource.Id.toLineOffsetText);
            this.toLineOffset = BaseViewMethods.FindViewById<DistanceTextView>(this.viewList, this, Resource.Id.toLineOffset);
            this.toTargetOffsetRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.toTargetOffsetRow);
            this.toTargetOffsetText = BaseViewMethods.FindViewById<TextView>(this.viewList, this, Resource.Id.toTargetOffsetText);
            this.toTargetOffset = BaseViewMethods.FindViewById<DistanceTextView>(this.viewList, this, Resource.Id.toTargetOffset);
            this.haExpectedRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.haExpectedRow);
            this.haExpected = BaseViewMethods.FindViewById<AngleTextView>(this.viewList, this, Resource.Id.haExpected);
            this.haOffsetRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.haOffsetRow);
            this.haOffset = BaseViewMethods.FindViewById<AngleTextView>(this.viewList, this, Resource.Id.haOffset);
            this.leftRightRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.leftRightRow);
            this.leftRightText = BaseViewMethods.FindViewById<TextView>(this.viewList, this, Resource.Id.leftRightText);
            this.leftRight = BaseViewMethods.FindViewById<DistanceTextView>(this.viewList, this, Resource.Id.leftRight);
            this.forwardBackwardRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.forwardBackwardRow);
            this.forwardBackwardText = BaseViewMethods.FindViewById<TextView>(this.viewList, this, Resource.Id.forwardBackwardText);
            this.forwardBackward = BaseViewMethods.FindViewById<DistanceTextView>(this.viewList, this, Resource.Id.forwardBackward);
            this.downUpRow = BaseViewMethods.FindViewById<TableRow>(this.viewList, this, Resource.Id.downUpRow);
            this.downUpText = BaseViewMethods.FindViewById<TextView>(this.viewList, this, Resource.Id.downUpText);
            this.downUp = BaseViewMethods.FindViewById<DistanceTextView>(this.viewList, this, Resource.Id.downUp);
            this.start = BaseViewMethods.FindViewById<Button>(this.viewList, this, Resource.Id.start);
            this.end = BaseViewMethods.FindViewById<Button>(this.viewList, this, Resource.Id.end);
            this.endAndSave = BaseViewMethods.FindViewById<Button>(this.viewList, this, Resource.Id.endAndSave);
            // The starting state is the input form only. All stakeout readouts and the navigation
            // view are hidden, and only Start is visible, matching what EndStakeout restores
            // later.
            this.haExpectedRow.Visibility = ViewStates.Gone;
            this.haOffsetRow.Visibility = ViewStates.Gone;
            this.leftRightRow.Visibility = ViewStates.Gone;
            this.forwardBackwardRow.Visibility = ViewStates.Gone;
            this.downUpRow.Visibility = ViewStates.Gone;
            this.stakeoutNavigation.Visibility = ViewStates.Gone;
            this.toCurrentStationRow.Visibility = ViewStates.Gone;
            this.toLineOffsetRow.Visibility = ViewStates.Gone;
            this.toTargetOffsetRow.Visibility = ViewStates.Gone;
            this.start.Visibility = ViewStates.Visible;
            this.end.Visibility = ViewStates.Gone;
            this.endAndSave.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Inits the fields.
        /// </summary>
        protected override void InitFields()
        {
            // The dialog shown while measuring has a cancel action. That action asks the total
            // station to cancel and toasts only when the cancel task ran to completion and
            // reported success. A failed cancel is silent.
            this.progressMeasuring = new ProgressDialogView(
                this,
                Resource.String.moving_cancel,
                true,
                false,
                (o, e) =>
                {
                    // The continuation is scheduled on the current synchronization context, so the
                    // toast runs on the UI thread.
                    PlateauService.totalStationService.CancelMeasureAsync().ContinueWith(x =>
                    {
                        if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && x.Result.IsSuccess())
                        {
                            BasePopupMethods.ToastShow(this, Resource.String.tpscancel_success, ToastLength.Short);
                        }
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                });

            // Empty geometry objects are created so the Calc and Save methods have non-null
            // objects to read before anything is loaded. The Load methods replace them, or set
            // them to null when the lookup returns nothing.
            this.linePoco = new LinePoco();
            this.linePoco.Points = new List<PointPoco>();
            this.arcPoco = new ArcPoco();
            this.transitionPoco = new TransitionPoco();
        }

        /// <summary>
        /// Inits the config.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                // Reads the perspective setting into the navigation view, so stakeoutNavigation
                // must already have been found. OnActivityResult repeats these two lines after the
                // settings screen returns OK.
                this.opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                this.stakeoutNavigation.IsStationPerspective = this.opticalSurveySettings.StakeoutPerspective == OpticalStakeoutPerspective.Station;
                this.jobPoco = PlateauService.jobService.GetActiveJob();
                if (this.jobPoco != null)
                {
                    // The station setup supplies the instrument position, the backsight and the
                    // heights used in StartStakeout and DoSavePoint.
                    this.stationSetup = PlateauService.jobService.GetStationSetup(this.jobPoco);
                    // GetCrs also writes isGridCoor through ref and is given the navigation view.
                    // The resulting crs is then passed to every geometry lookup and to SavePoint.
                    this.crs = AtomMiscMethods.GetCrs(this.jobPoco, ref this.isGridCoor, true, null, this.stakeoutNavigation);
                    // Clears north and east and sets offset and design elevation to "0.000" for a
                    // fresh form.
                    this.UpdateStakeoutView();
                }
                else
                {
                    // With no active job, the station setup and crs stay unset and only an alert
                    // is shown.
                    BasePopupMethods.AlertOK(this, Resource.String.msg_noactivejob);
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading settings, the job or the crs is logged and swallowed,
                // leaving whatever fields were set before the exception.
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Loads the last saved.
        /// </summary>
        private void LoadLastSaved()
        {
            // Restores the geometry, station and tolerance used last time in this job. It only
            // acts when a job is loaded.
            if (this.jobPoco == null)
            {
                return;
            }

            if (this.param.lineType == LineType.StraightLine)
            {
                // An Id of -1 marks "nothing saved" for this geometry kind, so the form stays
                // empty.
                if (this.jobPoco.LastStakeoutLine.Id != -1)
                {
                    // The order matters. LoadLine sets the station to the line's StartStation, so
                    // the saved station must be assigned after it or it would be overwritten.
                    this.LoadLine(this.jobPoco.LastStakeoutLine.Id);
                    this.station.Station = this.jobPoco.LastStakeoutLine.Station;
                }
            }
            else if (this.param.lineType == LineType.Arc)
            {
                if (this.jobPoco.LastStakeoutArc.Id != -1)
                {
                    this.LoadArc(this.jobPoco.LastStakeoutArc.Id);
                    this.station.Station = this.jobPoco.LastStakeoutArc.Station;
                }
            }
            else if (this.param.lineType == LineType.Transition)
            {
                if (this.jobPoco.LastStakeoutTransition.Id != -1)
                {
                    this.LoadTransition(this.jobPoco.LastStakeoutTransition.Id);
                    this.station.Station = this.jobPoco.LastStakeoutTransition.Station;
                }
            }

            // A blank stored tolerance keeps the default "3" set in FindViews.
            if (!string.IsNullOrWhiteSpace(this.jobPoco.LastTolerenceStakeout))
            {
                this.tolerance.RangeText = this.jobPoco.LastTolerenceStakeout;
            }
        }

        /// <summary>
        /// Sets the stakeout target visible.
        /// </summary>
        /// <param name="visible">If set to <c>true</c> visible.</param>
        private void SetStakeoutTargetVisible(bool visible)
        {
            // Shows or hides the input rows: name, station arrows, design elevation, north, east
            // and tolerance. It is called with false when a stakeout starts and with true when it
            // ends.
            this.nameRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.stationLeft.Visibility = BaseViewMethods.GetVisblility(visible);
            this.stationRight.Visibility = BaseViewMethods.GetVisblility(visible);
            this.designElevationRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.northRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.eastRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.toleranceRow.Visibility = BaseViewMethods.GetVisblility(visible);
        }

        /// <summary>
        /// Sets the stakeout oper vissible.
        /// </summary>
        /// <param name="visible">If set to <c>true</c> visible.</param>
        private void SetStakeoutOperVissible(bool visible)
        {
            // visible=true means the input state. Start reads "start" and the end buttons are
            // hidden. visible=false relabels Start as "next" and shows both end buttons.
            if (visible)
            {
                this.start.Text = this.Resources.GetString(Resource.String.stakeout_pointstakeout_start);
            }
            else
            {
                this.start.Text = this.Resources.GetString(Resource.String.stakeout_pointstakeout_next);
            }

            this.end.Visibility = BaseViewMethods.GetVisblility(!visible);
            this.endAndSave.Visibility = BaseViewMethods.GetVisblility(!visible);
        }

        /// <summary>
        /// Sets the stakeout direction visible.
        /// </summary>
        /// <param name="visible">If set to <c>true</c> visible.</param>
        private void SetStakeoutDirectionVisible(bool visible)
        {
            // Toggles all readouts filled by StartStakeout together with the navigation view.
            // Because of this, the navigation view's Visibility reflects whether a stakeout is
            // active.
            this.haExpectedRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.haOffsetRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.forwardBackwardRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.leftRightRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.downUpRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.toCurrentStationRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.toLineOffsetRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.toTargetOffsetRow.Visibility = BaseViewMethods.GetVisblility(visible);
            this.stakeoutNavigation.Visibility = BaseViewMethods.GetVisblility(visible);
        }

        /// <summary>
        /// Sets the stakeout enable.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        private void SetStakeoutEnable(bool enable)
        {
            // Locks station and offset during a stakeout so the target cannot be changed
            // underneath the readouts. Design elevation and tolerance stay editable because they
            // are hidden instead.
            this.station.Enabled = enable;
            this.offset.Enabled = enable;
            this.station.SwitchViewPaddingAndBackground(enable);
            this.offset.SwitchViewPaddingAndBackground(enable);
        }

        /// <summary>
        /// Inits the views.
        /// </summary>
        protected override void InitViews()
        {
            // Handlers are attached before LoadLastSaved runs, so the station and offset handlers
            // are already in place when it sets the station.
            this.selectFromList.Click += this.SelectFromList_Click;
            this.selectFromMap.Click += this.SelectFromMap_Click;
            this.define.Click += this.define_Click;
            this.stationLeft.Click += this.stakeoutLineStationLeft_Click;
            this.stationRight.Click += this.stakeoutLineStationRight_Click;
            this.station.AfterTextChanged += this.Station_AfterTextChanged;
            this.offset.AfterTextChanged += this.Offset_AfterTextChanged;
            this.start.Click += this.stakeoutStart_Click;
            this.end.Click += this.stakeoutEnd_Click;
            this.endAndSave.Click += this.stakeoutEndAndSave_Click;
            // The last-saved state is restored here, after InitConfig has set jobPoco and crs,
            // which the Load methods use.
            this.LoadLastSaved();
        }

        /// <summary>
        /// Selects from list.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void SelectFromList_Click(object sender, EventArgs e)
        {
            // Opens the list screen that matches the geometry kind in ViewAndSelect mode. Each
            // kind has its own request code, and OnActivityResult uses that code to choose the
            // Load method.
            if (this.param.lineType == LineType.StraightLine)
            {
                this.StartDataLinesActivity(
                    new ViewLinesParam
                    {
                        typeActivity = this.GetType(),
                        viewLinesType = ViewLinesType.ViewAndSelect,
                        jobPoco = this.jobPoco
                    },
                    AtomRequestCode.stakeout_optical_line_select_from_list);
            }
            else if (this.param.lineType == LineType.Arc)
            {
                this.StartDataArcsActivity(
                    new ViewArcsParam
                    {
                        typeActivity = this.GetType(),
                        viewArcsType = ViewArcsType.ViewAndSelect,
                        jobPoco = this.jobPoco
                    },
                    AtomRequestCode.stakeout_optical_arc_select_from_list);
            }
            else if (this.param.lineType == LineType.Transition)
            {
                this.StartDataTransitionsActivity(
                    new ViewTransitionsParam
                    {
                        typeActivity = this.GetType(),
                        viewTransitionsType = ViewTransitionsType.ViewAndSelect,
                        jobPoco = this.jobPoco
                    },
                    AtomRequestCode.stakeout_optical_transition_select_from_list);
            }
        }

        /// <summary>
        /// Selects from map.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void SelectFromMap_Click(object sender, EventArgs e)
        {
            // The map is opened in SelectGeometry mode. The request code, not the intent, tells
            // OnActivityResult which geometry kind came back.
            var intent = new Intent(this, typeof(MapActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                new MapParam
                {
                    typeActivity = this.GetType(),
                    operationType = MapOperationType.SelectGeometry
                }));

            // Stays 0 if lineType matches none of the kinds, and OnActivityResult then ignores the
            // result.
            int requestCode = 0;
            if (this.param.lineType == LineType.StraightLine)
            {
                requestCode = AtomRequestCode.stakeout_optical_line_select_from_map;
            }
            else if (this.param.lineType == LineType.Arc)
            {
                requestCode = AtomRequestCode.stakeout_optical_arc_select_from_map;
            }
            else if (this.param.lineType == LineType.Transition)
            {
                requestCode = AtomRequestCode.stakeout_optical_transition_select_from_map;
            }

            this.StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// Stakeouts the line station right click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void stakeoutLineStationRight_Click(object sender, EventArgs e)
        {
            // Steps the station forward by the interval set in the Load methods. EndStakeout calls
            // the same method to move to the next station.
            this.station.Add();
        }

        /// <summary>
        /// Stakeouts the line station left click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void stakeoutLineStationLeft_Click(object sender, EventArgs e)
        {
            // Steps the station back by the loaded interval.
            this.station.Sub();
        }

        /// <summary>
        /// Stations the after text changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AfterTextChangedEventArgs"/> instance containing the event data.</param>
        private void Station_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // Every edit to the station recomputes the target north and east, so the displayed
            // target always follows the typed station.
            this.ChangeTargePointCoordinate();
        }

        /// <summary>
        /// Offsets the after text changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="AfterTextChangedEventArgs"/> instance containing the event data.</param>
        private void Offset_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // Offset edits use the same recompute path as station edits.
            this.ChangeTargePointCoordinate();
        }

        /// <summary>
        /// Changes the targe point coordinate.
        /// </summary>
        private void ChangeTargePointCoordinate()
        {
            // Sends the request to the calculation for the loaded geometry kind. No calculation
            // runs when lineType matches none.
            if (this.param.lineType == LineType.StraightLine)
            {
                this.ChangeLineTargetPointCoordinate();
            }
            else if (this.param.lineType == LineType.Arc)
            {
                this.ChangeArcTargetPointCoordinate();
            }
            else if (this.param.lineType == LineType.Transition)
            {
                this.ChangeTransitionTargetPointCoordinate();
            }
        }

        /// <summary>
        /// Changes the line target point coordinate.
        /// </summary>
        private void ChangeLineTargetPointCoordinate()
        {
            try
            {
                // A null result means no geometry is loaded, the station is not a number, or no
                // coordinate came back. In each case north and east keep their previous text.
                var targetPoint = this.CalcLineTargetPoint();
                if (targetPoint == null)
                {
                    return;
                }

                // Written with the invariant culture so the text always uses a dot decimal, which
                // StartStakeout parses back into targetPoint.
                this.north.DistanceText = targetPoint.North.ToString(CultureInfo.InvariantCulture);
                this.east.DistanceText = targetPoint.East.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                // Exceptions from the cogo service are logged and swallowed, so a bad input leaves
                // the display unchanged instead of crashing the text handler.
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Changes the arc target point coordinate.
        /// </summary>
        private void ChangeArcTargetPointCoordinate()
        {
            try
            {
                // Same flow as the line case, but with the arc calculation.
                var targetPoint = this.CalcArcTargetPoint();
                if (targetPoint == null)
                {
                    return;
                }

                this.north.DistanceText = targetPoint.North.ToString(CultureInfo.InvariantCulture);
                this.east.DistanceText = targetPoint.East.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Changes the transition target point coordinate.
        /// </summary>
        private void ChangeTransitionTargetPointCoordinate()
        {
            try
            {
                // Same flow as the line case, but with the transition calculation, which can also
                // return null when no coordinate comes back for the station.
                var targetPoint = this.CalcTransitionTargetPoint();
                if (targetPoint == null)
                {
                    return;
                }

                this.north.DistanceText = targetPoint.North.ToString(CultureInfo.InvariantCulture);
                this.east.DistanceText = targetPoint.East.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Calcs the line target point.
        /// </summary>
        /// <returns>The line target point.</returns>
        private PointPoco CalcLineTargetPoint()
        {
            // Returns null when LoadLine found no line.
            if (this.linePoco == null)
            {
                return null;
            }

            var targetPoint = new PointPoco();
            // Converts the absolute station into a distance along the line. For example, station
            // 125.5 on a line starting at 100 gives 25.5. A NaN station, such as unparsable input,
            // shows an alert and returns null.
            var targetStation = this.station.Station - this.linePoco.StartStation;
            if (double.IsNaN(targetStation))
            {
                BasePopupMethods.AlertOK(this, Resource.String.error_station);
                return null;
            }

            // Gets the point on the line at that distance. This is the target when no offset is
            // entered.
            var centerPoint = PlateauService.cogoService.CalcLineCoordinateByStation(this.linePoco, targetStation);
            targetPoint.East = centerPoint.East;
            targetPoint.North = centerPoint.North;
            // With a usable offset, the point is shifted by offsetV using the line's azimuth as
            // the reference direction. A "0.000" offset still passes this test and is applied as
            // zero.
            if (!BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.offset.DistanceText))
            {
                double offsetV = ValueParseMethods.DoubleParse(this.offset.DistanceText);
                var offsetPoint = PlateauService.cogoService.CalcLineCustomizedOffset(new double[] { centerPoint.East, centerPoint.North }, this.linePoco.Azimuth, offsetV);
                targetPoint.East = offsetPoint[0];
                targetPoint.North = offsetPoint[1];
            }

            // A separate copy goes into the field, so the returned object and targetPoint do not
            // share state. StartStakeout later overwrites the copy's north and east from the text
            // boxes and adds the elevation.
            this.targetPoint = new PointPoco() { North = targetPoint.North, East = targetPoint.East };
            return targetPoint;
        }

        /// <summary>
        /// Calcs the arc target point.
        /// </summary>
        /// <returns>The arc target point.</returns>
        private PointPoco CalcArcTargetPoint()
        {
            // Returns null when LoadArc found no arc.
            if (this.arcPoco == null)
            {
                return null;
            }

            PointPoco targetPoint = new PointPoco();
            // As for lines, the distance along the arc is the entered station minus the arc's
            // StartStation.
            var targetStation = this.station.Station - this.arcPoco.StartStation;
            if (double.IsNaN(targetStation))
            {
                BasePopupMethods.AlertOK(this, Resource.String.error_station);
                return null;
            }

            var centerPoint = PlateauService.cogoService.CalcArcCoordinateByStation(this.arcPoco, targetStation);
            targetPoint.East = centerPoint.East;
            targetPoint.North = centerPoint.North;
            if (!BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.offset.DistanceText))
            {
                // The azimuth from the arc centre to the point on the arc is turned by +90 degrees
                // for a right-turning arc and by -90 otherwise. The result is the reference
                // direction for the offset, the role the line's Azimuth plays for a straight line.
                var azimuthV = PlateauService.cogoService.CalcAzimuthByTwoPoints(this.arcPoco.Center, centerPoint);
                Degree azimuth;
                if (this.arcPoco.Direction == LineDirection.Right)
                {
                    azimuth = azimuthV + 90;
                }
                else
                {
                    azimuth = azimuthV - 90;
                }

                double offsetV = ValueParseMethods.DoubleParse(this.offset.DistanceText);
                var offsetPoint = PlateauService.cogoService.CalcLineCustomizedOffset(new double[] { centerPoint.East, centerPoint.North }, azimuth, offsetV);
                targetPoint.East = offsetPoint[0];
                targetPoint.North = offsetPoint[1];
            }

            // Stored as a copy, the same way as for lines.
            this.targetPoint = new PointPoco() { North = targetPoint.North, East = targetPoint.East };
            return targetPoint;
        }

        /// <summary>
        /// Calcs the transition target point.
        /// </summary>
        /// <returns>The transition target point.</returns>
        private PointPoco CalcTransitionTargetPoint()
        {
            // Returns null when LoadTransition found no transition.
            if (this.transitionPoco == null)
            {
                return null;
            }

            PointPoco targetPoint = new PointPoco();
            var targetStation = this.station.Station - this.transitionPoco.StartStation;
            if (double.IsNaN(targetStation))
            {
                BasePopupMethods.AlertOK(this, Resource.String.error_station);
                return null;
            }

            var centerPoint = PlateauService.cogoService.CalcTransitionCoordinateByStation(this.transitionPoco, targetStation);
            // When no coordinate comes back for this chainage, null is returned without updating
            // the stored target.
            if (centerPoint == null)
            {
                return null;
            }

            targetPoint.East = centerPoint.East;
            targetPoint.North = centerPoint.North;
            if (!BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.offset.DistanceText))
            {
                double offsetV = ValueParseMethods.DoubleParse(this.offset.DistanceText);
                // A transition has no single azimuth, so the tangent azimuth at this distance
                // along it is the reference direction for the offset.
                Degree tangentAzimuth = PlateauService.cogoService.CalcTransitionTangentAzimuth(this.transitionPoco, targetStation);
                var offsetPoint = PlateauService.cogoService.CalcLineCustomizedOffset(new double[] { centerPoint.East, centerPoint.North }, tangentAzimuth, offsetV);
                targetPoint.East = offsetPoint[0];
                targetPoint.North = offsetPoint[1];
            }

            // Stored as a copy, the same way as for lines.
            this.targetPoint = new PointPoco() { North = targetPoint.North, East = targetPoint.East };
            return targetPoint;
        }

        /// <summary>
        /// Occurs when defines the click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void define_Click(object sender, EventArgs e)
        {
            // SingleTop and ClearTop reuse an existing instance of the define screen instead of
            // stacking another. The geometry kind is passed so that screen defines the same kind.
            var intent = new Intent(this, typeof(DefineLineActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                new DefineLinesParam
                {
                    typeActivity = this.GetType(),
                    lineType = this.param.lineType
                }));

            // The request code is chosen per kind so that OnActivityResult loads the defined
            // geometry with the matching Load method. It stays 0 for an unmatched kind.
            int requestCode = 0;
            if (this.param.lineType == LineType.StraightLine)
            {
                requestCode = AtomRequestCode.stakeout_optical_line_define;
            }
            else if (this.param.lineType == LineType.Arc)
            {
                requestCode = AtomRequestCode.stakeout_optical_arc_define;
            }
            else if (this.param.lineType == LineType.Transition)
            {
                requestCode = AtomRequestCode.stakeout_optical_transition_define;
            }

            this.StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// Clears the stakeout point info.
        /// </summary>
        private void ClearStakeoutPointInfo()
        {
            // Blanking north and east also makes Start refuse until a station or offset edit
            // recomputes them.
            this.north.DistanceText = string.Empty;
            this.east.DistanceText = string.Empty;
        }

        /// <summary>
        /// Handles the event when the stakeout START button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void stakeoutStart_Click(object sender, EventArgs e)
        {
            try
            {
                // The keyboard is hidden first so it does not cover the measuring dialog or the
                // readouts.
                BaseMiscMethods.HideKeyboard(this, this.CurrentFocus);
                if (this.param.lineType == LineType.StraightLine)
                {
                    // The number of intervals between the entered station and the start is passed
                    // to the job-level check, which stops the flow when it returns true. For
                    // example, station 150, start 100 and interval 10 give 5.
                    if (this.IsStakeoutStationExceed(this.jobPoco, Math.Abs(this.station.Station - this.linePoco.StartStation) / this.linePoco.Interval))
                    {
                        return;
                    }
                }
                else if (this.param.lineType == LineType.Arc)
                {
                    if (this.IsStakeoutStationExceed(this.jobPoco, Math.Abs(this.station.Station - this.arcPoco.StartStation) / this.arcPoco.Interval))
                    {
                        return;
                    }
                }
                else if (this.param.lineType == LineType.Transition)
                {
                    if (this.IsStakeoutStationExceed(this.jobPoco, Math.Abs(this.station.Station - this.transitionPoco.StartStation) / this.transitionPoco.Interval))
                    {
                        return;
                    }
                }

                // Checks run in order and stop at the first failure. First comes the station, then
                // the offset, then the target north, east and design elevation, then the
                // tolerance. Only when all pass does Measure run.
                if (double.IsNaN(this.station.Station))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.error_station_empty);
                    return;
                }

                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.offset.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.error_station);
                    return;
                }

                // Blank north or east means no target has been computed for the current input, so
                // measuring would have nothing to stake out.
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.north.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.east.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.designElevation.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.updateLocalSystemFailed);
                    return;
                }

                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(this.tolerance.RangeText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.error_tolerance_empty);
                    return;
                }

                // This is also where VolumeDown lands when no stakeout is active.
                this.Measure();
            }
            catch (Exception ex)
            {
                // Failures here, including one from a missing geometry in the interval check, are
                // logged and the click does nothing more.
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Measures this instance.
        /// </summary>
        private void Measure()
        {
            // Starts one point measurement. The continuation is attached before the progress
            // dialog is shown and runs on the UI thread because of
            // FromCurrentSynchronizationContext.
            PlateauService.totalStationService.MeasureAsync(
                new OpticalMeasureParam
                {
                    MeasurementType = MeasurementType.PointMeasurement
                }).ContinueWith(x =>
                {
                    // The dialog is dismissed first on every outcome, whether success, null
                    // result, fault or cancellation.
                    this.progressMeasuring.Dismiss();
                    if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                    {
                        // A completed task with a null result counts as a failure, the same as a
                        // faulted or cancelled task.
                        if (x.Result != null)
                        {
                            this.MeasureSuccess(x.Result);
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(this, Resource.String.msg_measurefail);
                        }
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.msg_measurefail);
                    }
                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
            // Shown after the call starts. Its cancel button triggers the cancel handler set up in
            // InitFields.
            this.progressMeasuring.Show();
        }

        /// <summary>
        /// Measures the success.
        /// </summary>
        /// <param name="position">The position.</param>
        private void MeasureSuccess(PointPoco position)
        {
            // The current target's prism constant and target height are passed to the
            // face-handling helper together with the station setup.
            var target = PlateauService.targetService.GetTarget();
            // The helper is given Measure to re-measure, StartStakeout to run with the final
            // position, ChangeFace to flip the face, and f1Point by ref so it can keep the
            // first-face point between calls. The face order from settings and the current
            // faceType guide it.
            AtomPositionMethods.MeasureWithFace(
                                        this,
                                        position,
                                        MeasurementType.PointMeasurement,
                                        this.Measure,
                                        this.StartStakeout,
                                        this.opticalSurveySettings.FaceOrder,
                                        this.faceType,
                                        this.ChangeFace,
                                        ref this.f1Point,
                                        target.PrismConstant,
                                        target.TargetHight,
                                        this.stationSetup,
                                        false);
        }

        /// <summary>
        /// Changes the face.
        /// </summary>
        private void ChangeFace()
        {
            // Flips faceType between Face0 and Face1. Any value other than Face0 becomes Face0.
            if (this.faceType == FaceType.Face0)
            {
                this.faceType = FaceType.Face1;
            }
            else
            {
                this.faceType = FaceType.Face0;
            }
        }

        /// <summary>
        /// Starts the stakeout.
        /// </summary>
        /// <param name="position">The position.</param>
        private void StartStakeout(PointPoco position)
        {
            // Relies on targetPoint already existing. The Calc methods create it when they fill
            // north and east, and Start refuses to measure while those are blank.
            this.observedPoint = position;
            this.targetPoint.North = ValueParseMethods.DoubleParse(this.north.DistanceText);
            this.targetPoint.East = ValueParseMethods.DoubleParse(this.east.DistanceText);
            // The design elevation enters the target only here, at the moment of measurement.
            this.targetPoint.Elevation = ValueParseMethods.DoubleParse(this.designElevation.DistanceText);
            this.stakeoutNavigation.CurrentPoint = this.observedPoint;
            this.stakeoutNavigation.TargetPoint = this.targetPoint;
            // The station point lets the navigation view draw from the instrument's position,
            // which matters when the perspective setting is Station.
            this.stakeoutNavigation.StationPoint = this.stationSetup.station;
            // Start and end points are set only for straight lines. Arc and transition stakeouts
            // leave any previously set values on the view.
            if (this.param.lineType == LineType.StraightLine)
            {
                this.stakeoutNavigation.StartPoint = this.linePoco.StartPosition;
                this.stakeoutNavigation.EndPoint = this.linePoco.EndPosition;
            }

            this.stakeoutNavigation.SetNavigation();
            // Switches to stakeout mode: input rows hidden, Start relabelled "next", end buttons
            // and readouts shown, station and offset locked.
            this.SetStakeoutTargetVisible(false);
            this.SetStakeoutOperVissible(false);
            this.SetStakeoutDirectionVisible(true);
            this.SetStakeoutEnable(false);
            // This is only a starting value. Each of the three branches below overwrites it with
            // the realtime station of the observed point.
            var targetStation = this.linePoco.StartStation;
            if (this.param.lineType == LineType.StraightLine)
            {
                // The station at which the observed point lies along the line and its signed
                // distance from the line. A negative distance selects the "to left centre" label,
                // and the magnitude is shown.
                targetStation = PlateauService.stakeoutService.GetLineRealtimeStation(this.linePoco, this.stakeoutNavigation.CurrentPoint);
                this.toCurrentStation.DistanceText = targetStation.ToString(CultureInfo.InvariantCulture);
                var toLineOffset = PlateauService.stakeoutService.GetShortestDistanceToLine(this.linePoco, this.stakeoutNavigation.CurrentPoint);
                if (toLineOffset < 0)
                {
                    this.toLineOffsetText.SetText(Resource.String.stakeout_line_toleftcenter);
                }
                else
                {
                    this.toLineOffsetText.SetText(Resource.String.stakeout_line_torightcenter);
                }

                this.toLineOffset.DistanceText = Math.Abs(toLineOffset).ToString(CultureInfo.InvariantCulture);
            }
            else if (this.param.lineType == LineType.Arc)
            {
                // The arc branch works the same way, using the arc's realtime station and signed
                // distance to the arc.
                targetStation = PlateauService.stakeoutService.GetArcRealtimeStation(this.arcPoco, this.stakeoutNavigation.CurrentPoint);
                this.toCurrentStation.DistanceText = targetStation.ToString(CultureInfo.InvariantCulture);
                var toLineOffset = PlateauService.stakeoutService.GetShortestDistanceToArc(this.arcPoco, this.stakeoutNavigation.CurrentPoint);
                // A negative shortest distance reads as inside the circle, whichever way the arc
                // turns.
                if (this.arcPoco.Direction == LineDirection.Right)
                {
                    if (toLineOffset < 0)
                    {
                        this.toLineOffsetText.SetText(Resource.String.stakeout_arc_inside);
                    }
                    else
                    {
                        this.toLineOffsetText.SetText(Resource.String.stakeout_arc_outside);
                    }

                    this.toLineOffset.DistanceText = Math.Abs(toLineOffset).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    if (toLineOffset < 0)
                    {
                        this.toLineOffsetText.SetText(Resource.String.stakeout_arc_inside);
                    }
                    else
                    {
                        this.toLineOffsetText.SetText(Resource.String.stakeout_arc_outside);
                    }

                    this.toLineOffset.DistanceText = Math.Abs(toLineOffset).ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (this.param.lineType == LineType.Transition)
            {
                Trimble.Ems.Base.Coordinate projPoint;
                double offset;
                double tangentAzimuth;
                // For a transition, a single call returns the realtime station and signed offset
                // through out parameters. The projected point and tangent azimuth it also returns
                // are not used here.
                PlateauService.stakeoutService.GetTransitionRealtimeStationAndOffset(this.transitionPoco, this.stakeoutNavigation.CurrentPoint, out targetStation, out offset, out projPoint, out tangentAzimuth);
                this.toCurrentStation.DistanceText = targetStation.ToString(CultureInfo.InvariantCulture);
                if (offset < 0)
                {
                    this.toLineOffsetText.SetText(Resource.String.stakeout_transition_left);
                }
                else
                {
                    this.toLineOffsetText.SetText(Resource.String.stakeout_transition_right);
                }

                this.toLineOffset.DistanceText = Math.Abs(offset).ToString(CultureInfo.InvariantCulture);
            }

            // Realtime station minus entered station. For example, an observed 118.4 against an
            // entered 120 gives -1.6, which selects stakeout_line_toec and shows 1.6.
            var toTargetOffset = targetStation - this.station.Station;
            if (toTargetOffset < 0)
            {
                this.toTargetOffsetText.SetText(Resource.String.stakeout_line_toec);
            }
            else
            {
                this.toTargetOffsetText.SetText(Resource.String.stakeout_line_toecb);
            }

            this.toTargetOffset.DistanceText = Math.Abs(toTargetOffset).ToString(CultureInfo.InvariantCulture);
            // tempLine runs from the instrument to the observed point, the sight line.
            var tempLine = new LinePoco();
            tempLine.StartPosition = this.stationSetup.station;
            tempLine.EndPosition = this.observedPoint;

            // The observed point is shifted by 100 with the sight-line azimuth, in the same way
            // the Calc methods shift a geometry point by the user offset. refLine then runs from
            // the observed point to that shifted point.
            var offsetPoint = PlateauService.cogoService.CalcLineCustomizedOffset(
                new double[] { this.observedPoint.East, this.observedPoint.North },
                PlateauService.cogoService.CalcAzimuthByTwoPoints(tempLine.StartPosition, tempLine.EndPosition),
                100);
            var sightlinePoint = new PointPoco
            {
                East = offsetPoint[0],
                North = offsetPoint[1]
            };

            var refLine = new LinePoco();
            refLine.StartPosition = this.observedPoint;
            refLine.EndPosition = sightlinePoint;

            // The signed distance of the target from the sight line sets the left or right
            // readout. A positive value selects the "to left" text, and zero or negative selects
            // "to right".
            var offsetStationCurrentToTarget = PlateauService.stakeoutService.GetShortestDistanceToLine(tempLine, this.targetPoint);
            if (offsetStationCurrentToTarget > 0)
            {
                this.leftRightText.SetText(Resource.String.stakeout_line_toleft);
            }
            else
            {
                this.leftRightText.SetText(Resource.String.stakeout_line_toright);
            }

            this.leftRight.DistanceText = Math.Abs(offsetStationCurrentToTarget).ToString(CultureInfo.InvariantCulture);
            this.stakeoutNavigation.LeftRight = Math.Abs(offsetStationCurrentToTarget);

            // The target's signed distance from refLine sets forward or backward in the same way.
            // A positive value selects "forward". The navigation view also receives both
            // magnitudes.
            var perOffsetStationCurrentToTarget = PlateauService.stakeoutService.GetShortestDistanceToLine(refLine, this.targetPoint);
            if (perOffsetStationCurrentToTarget > 0)
            {
                this.forwardBackwardText.SetText(Resource.String.stakeout_line_forward);
            }
            else
            {
                this.forwardBackwardText.SetText(Resource.String.stakeout_line_backward);
            }

            this.forwardBackward.DistanceText = Math.Abs(perOffsetStationCurrentToTarget).ToString(CultureInfo.InvariantCulture);
            this.stakeoutNavigation.ForwardBackward = Math.Abs(perOffsetStationCurrentToTarget);

            // Observed minus design elevation; a positive value shows "move down", a zero or
            // negative value shows "move up".
            var elevationDifference = this.observedPoint.Elevation - this.targetPoint.Elevation;
            if (elevationDifference > 0)
            {
                this.downUpText.SetText(Resource.String.stakeout_line_movedown);
            }
            else
            {
                this.downUpText.SetText(Resource.String.stakeout_line_moveup);
            }

            // The absolute value is shown, and the label carries the direction.
            this.downUp.DistanceText = Math.Abs(elevationDifference).ToString(CultureInfo.InvariantCulture);
            // The expected horizontal angle for aiming at the target comes from the azimuth from
            // the station to the target, combined with the backsight azimuth and the horizontal
            // angle measured on the backsight.
            var expectedValue = PlateauService.opticalAlgorithService.CalcForesightHAByBacksight(
                PlateauService.cogoService.CalcAzimuthByTwoPoints(this.stationSetup.station, this.targetPoint),
                this.stationSetup.BacksightAzimuth,
                this.stationSetup.Backsight.BacksightPointMeasured.HA);
            this.haExpected.AngleText = expectedValue.ToString(CultureInfo.InvariantCulture);
            // The difference between the expected and observed horizontal angle shows how far the
            // instrument must turn.
            this.haOffset.AngleText = (expectedValue - this.observedPoint.HA).ToString(CultureInfo.InvariantCulture);

            // Uses the same tolerance test as EndStakeoutHandler. With tolerance "3", a horizontal
            // miss under 0.03 turns the three readouts green, and anything else turns them black.
            if (Math.Abs(PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(this.targetPoint, this.observedPoint)) < ValueParseMethods.DoubleParse(this.tolerance.RangeText) / 100)
            {
                this.SetStakeoutDirectionColor(Android.Graphics.Color.Rgb(102, 153, 0));
            }
            else
            {
                this.SetStakeoutDirectionColor(Android.Graphics.Color.Black);
            }
        }

        /// <summary>
        /// Sets the color of the stakeout direction.
        /// </summary>
        /// <param name="color">The color.</param>
        private void SetStakeoutDirectionColor(Color color)
        {
            // Only the three distance readouts change colour. The labels and angle rows keep their
            // colour.
            this.leftRight.SetTextColor(color);
            this.forwardBackward.SetTextColor(color);
            this.downUp.SetTextColor(color);
        }

        /// <summary>
        /// Corrects the line station and offset.
        /// </summary>
        /// <returns><c>true</c>, if line station and offset was corrected, <c>false</c> otherwise.</returns>
        private bool CorrectLineStationAndOffset()
        {
            var tempStation = this.station.Station - this.linePoco.StartStation;
            var tempOffset = ValueParseMethods.DoubleParse(this.offset.DistanceText.Trim());
            var tempDesignElevation = ValueParseMethods.DoubleParse(this.designElevation.DistanceText.Trim());
            if (double.IsNaN(tempStation) || double.IsNaN(tempOffset) || double.IsNaN(tempDesignElevation))
            {
                BasePopupMethods.AlertOK(this, Resource.String.error_station);
                return false;
            }

            if (tempStation >= 0 && tempStation < this.linePoco.Length)
            {
                GeometryPointPoco centerPoint = null;
                if (this.param.lineType == LineType.StraightLine)
                {
                    centerPoint = PlateauService.cogoService.CalcLineCoordinateByStation(this.linePoco, tempStation);
                }
                else if (this.param.lineType == LineType.Arc)
                {
                    centerPoint = PlateauService.cogoService.CalcArcCoordinateByStation(this.arcPoco, tempStation);
                }
                else if (this.param.lineType == LineType.Transition)
                {
                    centerPoint = PlateauService.cogoService.CalcTransitionCoordinateByStation(this.transitionPoco, tempStation);
                }

                if (centerPoint == null)
                {
                    return false;
                }

                this.east.DistanceText = centerPoint.East.ToString(CultureInfo.InvariantCulture);
                this.north.DistanceText = centerPoint.North.ToString(CultureInfo.InvariantCulture);
            }

            if (tempOffset != 0)
            {
                double[] centerPointV = new double[2];
                centerPointV[0] = ValueParseMethods.DoubleParse(this.east.DistanceText);
                centerPointV[1] = ValueParseMethods.DoubleParse(this.north.DistanceText);
                Degree designAzi = new Degree();
                if (this.param.lineType == LineType.StraightLine)
                {
                    designAzi = this.linePoco.Azimuth;
                }
                else if (this.param.lineType == LineType.Arc)
                {
                    var azimuthV = PlateauService.cogoService.CalcAzimuthByTwoPoints(this.arcPoco.Center, new GeometryPointPoco() { North = centerPointV[1], East = centerPointV[0] });
                    if (this.arcPoco.Direction == LineDirection.Right)
                    {
                        designAzi = azimuthV + 90;
                    }
                    else
                    {
                        designAzi = azimuthV - 90;
                    }
                }
                else if (this.param.lineType == LineType.Transition)
                {
                    designAzi = PlateauService.cogoService.CalcTransitionTangentAzimuth(this.transitionPoco, tempStation);
                }

                var offsetPoint = PlateauService.cogoService.CalcLineCustomizedOffset(centerPointV, designAzi, tempOffset);
                this.east.DistanceText = offsetPoint[0].ToString(CultureInfo.InvariantCulture);
                this.north.DistanceText = offsetPoint[1].ToString(CultureInfo.InvariantCulture);
            }

            return true;
        }

        /// <summary>
        /// Stakeouts the end click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void stakeoutEnd_Click(object sender, EventArgs e)
        {
            // Ends without saving, after the same tolerance check that also guards End and save.
            this.EndStakeoutHandler(false);
        }

        /// <summary>
        /// Stakeouts the end and save click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void stakeoutEndAndSave_Click(object sender, EventArgs e)
        {
            // Ends and offers to save the observed point.
            this.EndStakeoutHandler(true);
        }

        /// <summary>
        /// Ends the stakeout handler.
        /// </summary>
        /// <param name="save">If set to <c>true</c> save.</param>
        private void EndStakeoutHandler(bool save = false)
        {
            try
            {
                // Within tolerance, the stakeout ends at once. Otherwise the user must confirm the
                // stakeout_tolerance prompt before EndStakeout runs, and dismissing it leaves the
                // stakeout open.
                if (Math.Abs(PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(this.targetPoint, this.observedPoint)) < ValueParseMethods.DoubleParse(this.tolerance.RangeText) / 100)
                {
                    this.EndStakeout(save);
                }
                else
                {
                    BasePopupMethods.AlertConfirm(this, Resource.String.ok, Resource.String.stakeout_tolerance, () =>
                    {
                        this.EndStakeout(save);
                        return true;
                    });
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Ends the stakeout.
        /// </summary>
        /// <param name="save">If set to <c>true</c> save.</param>
        /// <param name="isQuit">If set to <c>true</c> is quit.</param>
        private void EndStakeout(bool save = false, bool isQuit = false)
        {
            // Restores input mode and clears the navigation view's target and current points. This
            // also sets the navigation view back to Gone, which ends "stakeout active" for the key
            // handlers.
            this.SetStakeoutTargetVisible(true);
            this.SetStakeoutOperVissible(true);
            this.SetStakeoutDirectionVisible(false);
            this.SetStakeoutEnable(true);
            this.stakeoutNavigation.TargetPoint = null;
            this.stakeoutNavigation.CurrentPoint = null;
            // isQuit is used by the back and home handlers. It leaves the stakeout without saving
            // and without moving the station.
            if (isQuit)
            {
                return;
            }

            if (save)
            {
                // Saving only opens a dialog. The station below advances immediately, whether or
                // not the user goes on to save.
                this.StakeoutSavePoint(this.observedPoint);
            }

            // Moves to the next station by one interval, ready for the next point.
            this.station.Add();
        }

        /// <summary>
        /// Stakeouts the save point.
        /// </summary>
        /// <param name="position">The position.</param>
        private void StakeoutSavePoint(PointPoco position)
        {
            try
            {
                // The name prefix comes from whichever geometry kind is active. It stays empty for
                // an unmatched kind.
                var lineName = string.Empty;
                if (this.param.lineType == LineType.StraightLine)
                {
                    lineName = this.linePoco.Name;
                }
                else if (this.param.lineType == LineType.Arc)
                {
                    lineName = this.arcPoco.Name;
                }
                else if (this.param.lineType == LineType.Transition)
                {
                    lineName = this.transitionPoco.Name;
                }

                // Builds a suggested name. For example, a geometry "L1" at station 120 at 14:30:05
                // local time gives "L1_120_143005_stakeout". The station is formatted with the
                // current culture.
                position.Name = lineName + "_" + this.station.Station + "_" + DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture) + "_stakeout";
                // The prompt layout supplies editable name and code fields, pre-filled with the
                // suggested name and the point's existing code.
                var inflater = (TableLayout)this.LayoutInflater.Inflate(Resource.Layout.prompt_savepoint, null);
                var savePtName = inflater.FindViewById<EditText>(Resource.Id.pointName);
                var savePtCode = inflater.FindViewById<EditText>(Resource.Id.pointCode);
                savePtName.Text = position.Name;
                savePtCode.Text = position.Code;
                // The confirm callback trims the edited name and code, saves, and always returns
                // true, even after an exception. The finally block disposes the two edit fields
                // and the inflated layout each time the callback runs.
                BasePopupMethods.AlertCustomView(
                    this,
                    Resource.String.save_point,
                    inflater,
                    () =>
                    {
                        try
                        {
                            BaseMiscMethods.HideKeyboard(this, inflater.WindowToken);
                            position.Name = savePtName.Text.Trim();
                            position.Code = savePtCode.Text.Trim();
                            this.DoSavePoint(position);
                            return true;
                        }
                        catch (Exception ex)
                        {
                            this.Logger().Error(ex.ToString());
                            return true;
                        }
                        finally
                        {
                            BaseDisposeMethods.DisposeView(savePtName);
                            BaseDisposeMethods.DisposeView(savePtCode);
                            BaseDisposeMethods.DisposeView(inflater);
                        }
                    });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Do the save point.
        /// </summary>
        /// <param name="position">position.</param>
        private void DoSavePoint(PointPoco position)
        {
            try
            {
                // Stops before saving when the job-level point count check returns true.
                if (this.IsPointNumberExceed(this.jobPoco))
                {
                    return;
                }

                // Each offset is observed minus design. For example, an observed north of 1000.020
                // against a target of 1000.000 gives an OffsetNorth of 0.020.
                position.OffsetNorth = position.North - this.targetPoint.North;
                position.OffsetEast = position.East - this.targetPoint.East;
                position.OffsetUp = position.Elevation - this.targetPoint.Elevation;
                position.SourceType = FeatureSourceType.Stakeout;
                // The dataset is looked up from the job's dataset list using the Stakeout source
                // type set just above.
                position.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(position.SourceType, this.jobPoco.DataSetList);
                position.CoordinateType = CoordinateType.USGRID;
                // Instrument height, combined scale factor and station coordinates are copied from
                // the current station setup. The target height comes from the current target.
                position.InstrumentHeight = this.stationSetup.InstrumentHeight;
                position.TargetHeight = PlateauService.targetService.GetTarget().TargetHight;
                position.CombineScaleFactor = this.stationSetup.CombineScaleFactor;
                position.StationName = this.stationSetup.station.Name;
                position.StationNorth = this.stationSetup.station.North;
                position.StationEast = this.stationSetup.station.East;
                position.StationElevation = this.stationSetup.station.Elevation;
                // Start and end timestamps are both the UTC time of saving, not the time of
                // measuring.
                position.TimeStampStart = DateTime.UtcNow;
                position.TimeStampEnd = DateTime.UtcNow;
                // Flags the point as both a stakeout result and an observed point.
                position.PointCreationType = PointCreationType.Stakeout | PointCreationType.WithObserved;
                position.ConfigTotalStationPositionLinkNames(this.stationSetup, PlateauService.targetService.GetTarget());
                // The point is saved with this job's crs and the default crs, plus whether the job
                // has a coordinate system. A non-success status shows the error_savepoint alert.
                if (!PlateauService.dataService.SavePoint(position, this.crs, PlateauService.coordSysService.DefaultCrs, AtomValidateMethods.IsCoordSysExist(this.jobPoco.CoordSys)).Status.IsSuccess())
                {
                    BasePopupMethods.AlertOK(this, Resource.String.error_savepoint);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Updates the stakeout view.
        /// </summary>
        private void UpdateStakeoutView()
        {
            // Resets the form: target north and east cleared, offset and design elevation set to
            // zero text.
            this.ClearStakeoutPointInfo();
            this.offset.DistanceText = "0.000";
            this.designElevation.DistanceText = "0.000";
        }

        /// <summary>
        /// Loads the line.
        /// </summary>
        /// <param name="id">The identifier.</param>
        private void LoadLine(int id)
        {
            // A null result leaves linePoco null, so the line calculation returns null until
            // another line is loaded.
            this.linePoco = PlateauService.dataService.GetLine(id, this.crs, PlateauService.coordSysService.DefaultCrs);
            if (this.linePoco != null)
            {
                this.name.Text = this.linePoco.Name;
                // Moves the station to the line start and sets the step used by the station arrows
                // and by EndStakeout.
                this.station.Station = this.linePoco.StartStation;
                this.station.Inteval = this.linePoco.Interval;
            }
        }

        /// <summary>
        /// Loads the arc.
        /// </summary>
        /// <param name="id">The identifier.</param>
        private void LoadArc(int id)
        {
            // Works like LoadLine, but for an arc.
            this.arcPoco = PlateauService.dataService.GetArc(id, this.crs, PlateauService.coordSysService.DefaultCrs, false);
            if (this.arcPoco != null)
            {
                this.name.Text = this.arcPoco.Name;
                this.station.Station = this.arcPoco.StartStation;
                this.station.Inteval = this.arcPoco.Interval;
            }
        }

        /// <summary>
        /// Loads the transition.
        /// </summary>
        /// <param name="id">The identifier.</param>
        private void LoadTransition(int id)
        {
            // Works like LoadLine, but for a transition.
            this.transitionPoco = PlateauService.dataService.GetTransition(id, this.crs, PlateauService.coordSysService.DefaultCrs);
            if (this.transitionPoco != null)
            {
                this.name.Text = this.transitionPoco.Name;
                this.station.Station = this.transitionPoco.StartStation;
                this.station.Inteval = this.transitionPoco.Interval;
            }
        }

        /// <summary>
        /// OnOptionsItemSelected
        /// </summary>
        /// <param name="item">Item</param>
        /// <returns>bool</returns>
        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            try
            {
                // Home during a stakeout only leaves the stakeout (isQuit) and stays on the
                // screen. Otherwise the job state is saved before the normal home handling.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    if (this.stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        this.EndStakeout(false, true);
                        return true;
                    }

                    this.SaveJob();
                    return base.OnOptionsItemSelected(item);
                }
                else
                {
                    return base.OnOptionsItemSelected(item);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// OnKeyUp
        /// </summary>
        /// <param name="keyCode">KeyCode</param>
        /// <param name="e">KeyEvent</param>
        /// <returns>bool</returns>
        public override bool OnKeyUp([Android.Runtime.GeneratedEnum] Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            try
            {
                // Back does the same as Home: it leaves an active stakeout, otherwise it saves the
                // job and goes back.
                if (keyCode == Keycode.Back)
                {
                    if (this.stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        this.EndStakeout(false, true);
                        return true;
                    }

                    this.SaveJob();
                    return base.OnKeyUp(keyCode, e);
                }
                else if (keyCode == Keycode.VolumeDown)
                {
                    // VolumeDown works as a hardware trigger. During a stakeout it ends without
                    // saving, subject to the tolerance check. Otherwise it runs the Start click
                    // with null arguments.
                    if (this.stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        this.EndStakeoutHandler(false);
                        return true;
                    }

                    this.stakeoutStart_Click(null, null);
                    return true;
                }
                else if (keyCode == Keycode.VolumeUp)
                {
                    // During a stakeout, VolumeUp ends with a save. Otherwise the event goes to
                    // the base handler.
                    if (this.stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        this.EndStakeoutHandler(true);
                        return true;
                    }

                    return base.OnKeyUp(keyCode, e);
                }
                else
                {
                    return base.OnKeyUp(keyCode, e);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// OnKeyDown
        /// </summary>
        /// <param name="keyCode">KeyCode</param>
        /// <param name="e">KeyEvent</param>
        /// <returns>bool</returns>
        public override bool OnKeyDown([Android.Runtime.GeneratedEnum] Android.Views.Keycode keyCode, Android.Views.KeyEvent e)
        {
            // VolumeDown is always consumed, and VolumeUp during a stakeout, so the key-down does
            // not reach the base handler. The actions run in OnKeyUp.
            if (keyCode == Android.Views.Keycode.VolumeDown)
            {
                return true;
            }
            else if (keyCode == Android.Views.Keycode.VolumeUp && this.stakeoutNavigation.Visibility == ViewStates.Visible)
            {
                return true;
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }
        }

        /// <summary>
        /// Handles the settings click event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void ShowSetting(object sender, EventArgs e)
        {
            // Opens the settings screen in stakeout mode. An OK result comes back under
            // stakeout_optical_line_settings, which reloads the settings and perspective.
            var intent = new Intent(this, typeof(OpticalSurveySettingsActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new OpticalSurveySettingsParam()
            {
                typeActivity = this.GetType(),
                isStakeout = true
            }));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            this.StartActivityForResult(intent, AtomRequestCode.stakeout_optical_line_settings);
        }

        /// <summary>
        /// Handles the Map click event
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                MapParam mapParam = new MapParam();
                // Centres the map on the last observed point, which is null before the first
                // successful measurement.
                mapParam.centerPoint = this.observedPoint;
                mapParam.operationType = MapOperationType.ViewAll;
                var intent = new Intent(this, typeof(MapActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(mapParam));
                // SingleTop and ClearTop reuse an existing map activity instead of stacking a new
                // one.
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                this.StartActivity(intent);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            // The base class handles the result first. Then the request code decides which
            // geometry kind to load, and only an OK result is acted on.
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.stakeout_optical_line_define
                    || requestCode == AtomRequestCode.stakeout_optical_line_select_from_list
                    || requestCode == AtomRequestCode.stakeout_optical_line_select_from_map)
                {
                    if (resultCode == Result.Ok)
                    {
                        // The returning screen puts a NamePoco in the back extra, and only its Id
                        // is used to reload the geometry with this activity's crs.
                        var backData = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        this.LoadLine(backData.Id);
                    }
                }
                else if (requestCode == AtomRequestCode.stakeout_optical_arc_define
                    || requestCode == AtomRequestCode.stakeout_optical_arc_select_from_list
                    || requestCode == AtomRequestCode.stakeout_optical_arc_select_from_map)
                {
                    if (resultCode == Result.Ok)
                    {
                        var backData = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        this.LoadArc(backData.Id);
                    }
                }
                else if (requestCode == AtomRequestCode.stakeout_optical_transition_define
                    || requestCode == AtomRequestCode.stakeout_optical_transition_select_from_list
                    || requestCode == AtomRequestCode.stakeout_optical_transition_select_from_map)
                {
                    if (resultCode == Result.Ok)
                    {
                        var backData = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        this.LoadTransition(backData.Id);
                    }
                }
                else if (requestCode == AtomRequestCode.stakeout_optical_line_settings)
                {
                    // Reloads the optical settings so later measurements use the new face order,
                    // and updates the navigation perspective.
                    if (resultCode == Result.Ok)
                    {
                        this.opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                        this.stakeoutNavigation.IsStationPerspective = this.opticalSurveySettings.StakeoutPerspective == OpticalStakeoutPerspective.Station;
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Saves the job.
        /// </summary>
        public void SaveJob()
        {
            // Does nothing without a job. A blank tolerance keeps the value already stored in the
            // job.
            if (this.jobPoco != null)
            {
                if (!string.IsNullOrWhiteSpace(this.tolerance.RangeText))
                {
                    this.jobPoco.LastTolerenceStakeout = this.tolerance.RangeText;
                }

                // The last-used entry is updated only for the active kind and only when its
                // geometry has a non-blank name. The job is saved in every case, which also keeps
                // the tolerance.
                if (this.param.lineType == LineType.StraightLine && !string.IsNullOrWhiteSpace(this.linePoco.Name))
                {
                    this.jobPoco.LastStakeoutLine.Id = this.linePoco.Id;
                    this.jobPoco.LastStakeoutLine.Station = this.station.Station;
                }
                else if (this.param.lineType == LineType.Arc && !string.IsNullOrWhiteSpace(this.arcPoco.Name))
                {
                    this.jobPoco.LastStakeoutArc.Id = this.arcPoco.Id;
                    this.jobPoco.LastStakeoutArc.Station = this.station.Station;
                }
                else if (this.param.lineType == LineType.Transition && !string.IsNullOrWhiteSpace(this.transitionPoco.Name))
                {
                    this.jobPoco.LastStakeoutTransition.Id = this.transitionPoco.Id;
                    this.jobPoco.LastStakeoutTransition.Station = this.station.Station;
                }

                PlateauService.jobService.Save(this.jobPoco);
            }
        }
    }
}
