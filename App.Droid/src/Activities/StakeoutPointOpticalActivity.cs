/*
 * Drives total-station stakeout of job points on Android, one point at a time. InitConfig loads
 * the active job, station setup and coordinate system, and restores the saved point index and
 * tolerance. It then hosts a point-picker fragment whose events fill pointList and, through
 * LoadPoint, the target fields. Start validates input and calls Measure, whose result passes
 * through face handling into StartStakeout; that method computes the left/right, forward/back and
 * up/down guidance and the expected horizontal angle. End or End & Save go back to selection, can
 * save the observed point, and advance to the next point, reloading from the job when pointList
 * runs out.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Base.Droid;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// Listing these configuration changes makes Android deliver them to the running activity
    /// instead of recreating it, so an in-progress stakeout survives rotation, keyboard or locale
    /// changes; the screen is also fixed to portrait.
    /// </summary>
    [Activity(Label = "PointStakeoutOpticalActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class StakeoutPointOpticalActivity : AtomBaseActivity
    {
        #region ViewFields

        /// <summary>
        /// Custom navigation graphic shown only while staking out; its Visibility doubles as the
        /// flag the key and menu handlers use to tell whether a stakeout is in progress.
        /// </summary>
        private App.Droid.CustomViews.StakeoutNavigationOptical stakeoutNavigation;
        private Android.Widget.TableLayout pointLayout;
        private Android.Widget.TableRow pointNameRow;
        private Android.Widget.TextView pointName;
        private Android.Widget.TableRow pointCodeRow;
        private Android.Widget.TextView pointCode;
        private Android.Widget.TableRow northRow;
        private Base.Droid.CustomViews.DistanceTextView north;
        private Android.Widget.TableRow eastRow;
        private Base.Droid.CustomViews.DistanceTextView east;
        private Android.Widget.TableRow elevationRow;
        /// <summary>
        /// An editable field, not a label: StartStakeout copies its value into
        /// targetPoint.Elevation, so the user can override the design elevation before measuring.
        /// </summary>
        private Base.Droid.CustomViews.DistanceEditText elevation;
        /// <summary>
        /// Tolerance in hundredths of the distance unit: it is divided by 100 before comparison, so
        /// the default "3" set in FindViews means 0.03.
        /// </summary>
        private Base.Droid.CustomViews.RangeEditText tolerance;
        private Android.Widget.TableRow haExpectedRow;
        private Base.Droid.CustomViews.AngleTextView haExpected;
        private Android.Widget.TableRow haOffsetRow;
        private Base.Droid.CustomViews.AngleTextView haOffset;
        private Android.Widget.TableRow leftRightRow;
        private TextView leftRightText;
        private Base.Droid.CustomViews.DistanceTextView leftRight;
        private Android.Widget.TableRow forwardBackwardRow;
        private TextView forwardBackwardText;
        private Base.Droid.CustomViews.DistanceTextView forwardBackward;
        private Android.Widget.TableRow downUpRow;
        private TextView downUpText;
        private Base.Droid.CustomViews.DistanceTextView downUp;
        /// <summary>
        /// Starts a measurement; during a stakeout it stays visible with the relocate text and runs
        /// the same handler, taking a fresh measurement.
        /// </summary>
        private Android.Widget.Button start;
        private Android.Widget.Button end;
        private Android.Widget.Button endAndSave;
        private Android.Widget.TableRow toleranceRow;

        #endregion

        #region FormData

        private JobPoco jobPoco;
        /// <summary>
        /// Point source filter for every list request; InitConfig removes Calculated from it, so
        /// points this screen saves with SourceType Calculated are not offered again as targets.
        /// </summary>
        private FeatureSourceType filterSource = FeatureSourceType.All;
        /// <summary>
        /// Station setup of the active job; provides the station point, backsight data, instrument
        /// height and scale factor for the guidance maths and for saved points.
        /// </summary>
        private OpticalStation stationSetup;
        private List<PointPoco> pointList;
        /// <summary>
        /// observedPoint is the latest measured prism position (null until a measurement
        /// completes); targetPoint is the pointList entry currently loaded by LoadPoint.
        /// </summary>
        private PointPoco observedPoint, targetPoint;
        /// <summary>
        /// currIndex indexes pointList; currIndexInJob is the same point's position in the job's
        /// filtered list, used as the start for reloads and stored by SaveJob.
        /// </summary>
        private int currIndex, currIndexInJob;
        /// <summary>
        /// Filled by AtomMiscMethods.GetCrs through a ref argument in InitConfig.
        /// </summary>
        private bool isGridCoor;

        private ProgressDialogView progress;
        private ProgressDialogView progressMeasuring;
        private ICrs crs;
        private OpticalSurveySettings opticalSurveySettings;
        /// <summary>
        /// Current telescope face, toggled by ChangeFace when MeasureWithFace asks for a face
        /// change; starts at the enum's default value.
        /// </summary>
        private FaceType faceType;
        /// <summary>
        /// Passed by ref to MeasureWithFace, so that method can keep a first-face result here
        /// between measurement rounds.
        /// </summary>
        private PointPoco f1Point;

        #endregion

        #region DrivedViews

        private Android.Widget.FrameLayout stakeoutPointContainer;
        /// <summary>
        /// Point picker hosted in stakeoutPointContainer; created only when a job exists and the
        /// container is found, hence the null checks in DestroyEvents.
        /// </summary>
        private GetElementFragment stakeoutPointFragment;

        #endregion

        #region BaseMethods

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.job_stakeout_point_optical);
        }
        /// <summary>
        /// Builds the action bar with a settings button wired to ShowSetting and a map button wired
        /// to ShowMap, then runs the base initialisation.
        /// </summary>
        protected override void Initialize()
        {
            if (this.ActionBar != null)
            {
                actions = new List<CustomViewAction>() { new CustomViewAction(Resource.Drawable.settingsButton, ShowSetting), new CustomViewAction(Resource.Drawable.realMapButton, ShowMap) };
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, this.ActionBar, Resource.Layout.layout_custom_actionbar_2_textview, actions);
            }
            base.Initialize();
        }
        /// <summary>
        /// Refreshes the title and re-reads the active job each time the screen returns, so jobPoco
        /// tracks any job change made elsewhere.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            if (this.ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(this.ActionBar, Resources.GetString(Resource.String.opticalpointstakeout_title), PlateauService.jobService.ActiveJob);
            }
            jobPoco = PlateauService.jobService.GetActiveJob();
        }
        /// <summary>
        /// Unsubscribes every handler attached in InitGetElementFragmentStakeoutPoint and
        /// InitViews; each reference is null-checked because setup may have stopped before it was
        /// assigned.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (stakeoutPointFragment != null)
            {
                stakeoutPointFragment.OnLoadPoint -= StakeoutPointFragment_OnLoadPoint;
                stakeoutPointFragment.OnLoadStakeoutPoint -= StakeoutPointFragment_OnLoadStakeoutPoint;
                stakeoutPointFragment.OnLoadPointIndex -= StakeoutPointFragment_OnLoadPointIndex;
                stakeoutPointFragment.OnGetNearestPointParameters -= StakeoutPointFragment_OnGetNearestPointParameters;
                stakeoutPointFragment.OnLoadNearestPoint -= StakeoutPointFragment_OnLoadNearestPoint;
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
        }
        protected override void DestroyObjects()
        {
            if (progress != null) { progress.Dismiss(); }
            if (progressMeasuring != null) { progressMeasuring.Dismiss(); }
        }
        /// <summary>
        /// Besides binding views, sets the idle selection state: guidance rows, navigation graphic
        /// and both end buttons hidden, only start visible.
        /// </summary>
        protected override void FindViews()
        {
            stakeoutNavigation = BaseViewMethods.FindViewById<App.Droid.CustomViews.StakeoutNavigationOptical>(viewList, this, Resource.Id.stakeoutNavigation);
            pointLayout = BaseViewMethods.FindViewById<Android.Widget.TableLayout>(viewList, this, Resource.Id.pointLayout);
            pointNameRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.pointNameRow);
            pointName = BaseViewMethods.FindViewById<Android.Widget.TextView>(viewList, this, Resource.Id.pointName);
            pointCodeRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.pointCodeRow);
            pointCode = BaseViewMethods.FindViewById<Android.Widget.TextView>(viewList, this, Resource.Id.pointCode);
            northRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.northRow);
            north = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.north);
            eastRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.eastRow);
            east = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.east);
            elevationRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.elevationRow);
            elevation = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceEditText>(viewList, this, Resource.Id.elevation);
            toleranceRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.toleranceRow);
            tolerance = BaseViewMethods.FindViewById<Base.Droid.CustomViews.RangeEditText>(viewList, this, Resource.Id.tolerance);
            // Default tolerance; InitConfig replaces it with the job's last saved tolerance when
            // one exists.
            tolerance.RangeText = "3";
            haExpectedRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.haExpectedRow);
            haExpected = BaseViewMethods.FindViewById<Base.Droid.CustomViews.AngleTextView>(viewList, this, Resource.Id.haExpected);
            haOffsetRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.haOffsetRow);
            haOffset = BaseViewMethods.FindViewById<Base.Droid.CustomViews.AngleTextView>(viewList, this, Resource.Id.haOffset);
            leftRightRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.leftRightRow);
            leftRightText = BaseViewMethods.FindViewById<Android.Widget.TextView>(viewList, this, Resource.Id.leftRightText);
            leftRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.leftRight);
            forwardBackwardRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.forwardBackwardRow);
            forwardBackwardText = BaseViewMethods.FindViewById<Android.Widget.TextView>(viewList, this, Resource.Id.forwardBackwardText);
            forwardBackward = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.forwardBackward);
            downUpRow = BaseViewMethods.FindViewById<Android.Widget.TableRow>(viewList, this, Resource.Id.downUpRow);
            downUpText = BaseViewMethods.FindViewById<Android.Widget.TextView>(viewList, this, Resource.Id.downUpText);
            downUp = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.downUp);
            start = BaseViewMethods.FindViewById<Android.Widget.Button>(viewList, this, Resource.Id.start);
            end = BaseViewMethods.FindViewById<Android.Widget.Button>(viewList, this, Resource.Id.end);
            endAndSave = BaseViewMethods.FindViewById<Android.Widget.Button>(viewList, this, Resource.Id.endAndSave);
            haExpectedRow.Visibility = ViewStates.Gone;
            haOffsetRow.Visibility = ViewStates.Gone;
            leftRightRow.Visibility = ViewStates.Gone;
            forwardBackwardRow.Visibility = ViewStates.Gone;
            downUpRow.Visibility = ViewStates.Gone;
            stakeoutNavigation.Visibility = ViewStates.Gone;
            start.Visibility = ViewStates.Visible;
            end.Visibility = ViewStates.Gone;
            endAndSave.Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// pointList starts empty and is filled only by ReloadPoints or Define; the measuring
        /// dialog is built with a callback that asks the instrument to cancel.
        /// </summary>
        protected override void InitFields()
        {
            pointList = new List<PointPoco>();

            progress = new ProgressDialogView(this, Resource.String.GENERIC_LOADING_MESSAGE);
            progressMeasuring = new ProgressDialogView(this, Resource.String.message_measureing, true, false, (o, e) =>
            {
                // The continuation runs on the UI context so the toast can be shown; it appears
                // only when the cancel call completed and reported success.
                PlateauService.totalStationService.CancelMeasureAsync().ContinueWith(x =>
                {
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result.IsSuccess())
                    {
                        this.ToastShow(Resource.String.message_measure_cancel);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
            });
        }
        /// <summary>
        /// Colours the three guidance distances together; StartStakeout picks green inside
        /// tolerance and black otherwise.
        /// </summary>
        private void SetStakeoutDirectionColor(Color color)
        {
            leftRight.SetTextColor(color);
            forwardBackward.SetTextColor(color);
            downUp.SetTextColor(color);
        }
        /// <summary>
        /// Runs the startup sequence: settings first so the navigation perspective is right, then
        /// job, station setup and CRS, and the fragment last so its events only arrive once jobPoco
        /// and stationSetup are set.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                filterSource = FeatureSourceType.All.Remove(FeatureSourceType.Calculated);
                opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                stakeoutNavigation.IsStationPerspective = (opticalSurveySettings.StakeoutPerspective == OpticalStakeoutPerspective.Station);
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    stationSetup = PlateauService.jobService.GetStationSetup(jobPoco);
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor, true, null, stakeoutNavigation);
                    UpdateStakeoutView();
                    // -1 marks a job with no stored stakeout position; otherwise the list resumes
                    // at the index SaveJob last wrote.
                    if (jobPoco.LastPointStakeoutIndex != -1)
                    {
                        ReloadPoints(jobPoco.LastPointStakeoutIndex, true);
                    }
                    if (!string.IsNullOrWhiteSpace(jobPoco.LastTolerenceStakeout))
                    {
                        tolerance.RangeText = jobPoco.LastTolerenceStakeout;
                    }
                    InitGetElementFragmentStakeoutPoint();
                }
                else
                {
                    this.AlertOK(Resource.String.job_geterrstakeoutjob);
                }
            }
            catch (Exception e)
            {
                // Hides the loading dialog in case ReloadPoints showed it before the failure.
                if (progress.IsShowing) { progress.Dismiss(); }
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(e.ToString());
            }
        }
        /// <summary>
        /// Configures the picker for points without a measure button but with near-me, subscribes
        /// to its five events and places it in the container.
        /// </summary>
        private void InitGetElementFragmentStakeoutPoint()
        {
            stakeoutPointContainer = BaseViewMethods.FindViewById<Android.Widget.FrameLayout>(viewList, this, Resource.Id.stakeoutPointContainer);
            if (stakeoutPointContainer != null)
            {
                stakeoutPointFragment = new GetElementFragment();
                stakeoutPointFragment.JobPoco = jobPoco;
                stakeoutPointFragment.ElementType = AtomElementType.Point;
                stakeoutPointFragment.MeasureVisibility = false;
                stakeoutPointFragment.NearMeVisiblity = true;
                stakeoutPointFragment.ViewPointsType = ViewPointsType.ViewFromStakeout;
                stakeoutPointFragment.IsHorizontal = false;
                stakeoutPointFragment.OnLoadPoint += StakeoutPointFragment_OnLoadPoint;
                stakeoutPointFragment.OnLoadStakeoutPoint += StakeoutPointFragment_OnLoadStakeoutPoint;
                stakeoutPointFragment.OnLoadPointIndex += StakeoutPointFragment_OnLoadPointIndex;
                stakeoutPointFragment.OnGetNearestPointParameters += StakeoutPointFragment_OnGetNearestPointParameters;
                stakeoutPointFragment.OnLoadNearestPoint += StakeoutPointFragment_OnLoadNearestPoint;
                FragmentTransaction trans = FragmentManager.BeginTransaction();
                trans.Replace(Resource.Id.stakeoutPointContainer, stakeoutPointFragment);
                trans.Commit();
            }
        }
        /// <summary>
        /// One of three view groups switched together: this one is the target-selection group,
        /// visible while idle and hidden during a stakeout.
        /// </summary>
        private void SetStakeoutTargetVisible(bool visible)
        {
            stakeoutPointContainer.Visibility = visible.GetVisblility();
            northRow.Visibility = visible.GetVisblility();
            eastRow.Visibility = visible.GetVisblility();
            elevationRow.Visibility = visible.GetVisblility();
            toleranceRow.Visibility = visible.GetVisblility();
        }
        /// <summary>
        /// Idle shows the start text and hides both end buttons; in a stakeout the same button
        /// reads relocate and the end buttons appear.
        /// </summary>
        private void SetStakeoutOperVissible(bool visible)
        {
            if (visible)
                start.Text = Resources.GetString(Resource.String.job_startstakeout);
            else
                start.Text = Resources.GetString(Resource.String.job_relocate);
            end.Visibility = (!visible).GetVisblility();
            endAndSave.Visibility = (!visible).GetVisblility();
        }
        /// <summary>
        /// Guidance group: expected and offset angles, the three distances and the navigation
        /// graphic, shown only during a stakeout.
        /// </summary>
        private void SetStakeoutDirectionVisible(bool visible)
        {
            haExpectedRow.Visibility = visible.GetVisblility();
            haOffsetRow.Visibility = visible.GetVisblility();
            forwardBackwardRow.Visibility = visible.GetVisblility();
            leftRightRow.Visibility = visible.GetVisblility();
            downUpRow.Visibility = visible.GetVisblility();
            stakeoutNavigation.Visibility = visible.GetVisblility();
        }
        protected override void InitViews()
        {
            start.Click += stakeoutStart_Click;
            end.Click += stakeoutEnd_Click;
            endAndSave.Click += stakeoutEndAndSave_Click;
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
        /// Requires north, east and elevation to be present and numeric and a tolerance before
        /// measuring; each missing value stops with its own alert.
        /// </summary>
        private void stakeoutStart_Click(object sender, EventArgs e)
        {
            try
            {
                this.HideKeyboard(this.CurrentFocus);
                if (north.DistanceText.IsNullWhiteSpaceOrNaN() || east.DistanceText.IsNullWhiteSpaceOrNaN() || elevation.DistanceText.IsNullWhiteSpaceOrNaN())
                {
                    this.AlertOK(Resource.String.PositionAndElevation_Required_Message);
                    return;
                }
                if (tolerance.RangeText.IsNullWhiteSpaceOrNaN())
                {
                    this.AlertOK(Resource.String.tolerance_required);
                    return;
                }
                Measure();
            }
            catch (Exception ex)
            {
                if (progressMeasuring.IsShowing) { progressMeasuring.Dismiss(); }
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(ex.ToString());
            }
        }
        /// <summary>
        /// The continuation is attached before Show, and because it is posted to the UI context it
        /// cannot run until this method returns, so Dismiss never precedes Show even if the task is
        /// already finished.
        /// </summary>
        private void Measure()
        {
            var task = PlateauService.totalStationService.MeasureAsync(new OpticalMeasureParam { MeasurementType = MeasurementType.Normal });
            task.ContinueWith(x =>
            {
                progressMeasuring.Dismiss();
                // A faulted or cancelled task, including one cancelled from the measuring dialog,
                // gets the same target-not-found alert as a null result.
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                {
                    if (x.Result != null)
                    {
                        MeasureSuccess(x.Result);
                    }
                    else
                    {
                        this.AlertOK(Resource.String.target_notfound_reset);
                    }
                }
                else
                {
                    this.AlertOK(Resource.String.target_notfound_reset);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            progressMeasuring.Show();
        }
        /// <summary>
        /// Hands the raw measurement to MeasureWithFace with Measure as the callback for another
        /// round and StartStakeout as the callback for the final position, plus face order, current
        /// face, prism constant and target height.
        /// </summary>
        private void MeasureSuccess(PointPoco position)
        {
            var target = PlateauService.targetService.GetTarget();
            AtomPositionMethods.MeasureWithFace(this, position, MeasurementType.Normal, Measure, StartStakeout
            , opticalSurveySettings.FaceOrder, faceType, ChangeFace, ref f1Point
            , target.PrismConstant, target.TargetHight, stationSetup);
        }
        /// <summary>
        /// Any face other than Face1 switches back to Face1.
        /// </summary>
        private void ChangeFace()
        {
            if (faceType == FaceType.Face1)
            {
                faceType = FaceType.Face2;
            }
            else
            {
                faceType = FaceType.Face1;
            }
        }
        /// <summary>
        /// Needs targetPoint set by LoadPoint and a valid stationSetup; switches the screen to the
        /// guidance state before filling its values.
        /// </summary>
        private void StartStakeout(PointPoco position)
        {
            observedPoint = position;
            // Writes the edited elevation into the target object itself, which is the shared entry
            // in pointList.
            targetPoint.Elevation = ValueParseMethods.DoubleParse(elevation.DistanceText);
            stakeoutNavigation.CurrentPoint = observedPoint;
            stakeoutNavigation.TargetPoint = targetPoint;
            stakeoutNavigation.StationPoint = stationSetup.station;
            stakeoutNavigation.SetNavigation();
            SetStakeoutTargetVisible(false);
            SetStakeoutOperVissible(false);
            SetStakeoutDirectionVisible(true);
            // Sight line from station to prism; the signed distance of the target from it gives
            // the sideways correction.
            LinePoco stationAngleLine = new LinePoco() { StartPosition = stationSetup.station, EndPosition = observedPoint };
            // Builds a second point 100 units from the observed point, at right angles to the
            // azimuth from station to prism (CalcLineCustomizedOffset turns the azimuth by 90
            // degrees). That is, it lies on the line through the prism perpendicular to the sight
            // line. The perpendicular distance from this line is used below as the forward/back
            // distance.
            double[] stationPoint = PlateauService.cogoService.CalcLineCustomizedOffset(new double[] { observedPoint.East, observedPoint.North }, (Degree)PlateauService.cogoService.CalcAzimuthByTwoPoints(stationAngleLine.StartPosition, stationAngleLine.EndPosition), 100);
            PointPoco stationPointObject = new PointPoco() { East = stationPoint[0], North = stationPoint[1] };
            LinePoco bisectorLine = new LinePoco() { StartPosition = observedPoint, EndPosition = stationPointObject };
            // Signed shortest distance; the sign only chooses which label pair is shown, while the
            // value is shown as an absolute distance.
            double leftRightDistance = PlateauService.stakeoutService.GetShortestDistanceToLine(stationAngleLine, targetPoint);
            if (leftRightDistance > 0)
                leftRightText.SetText(Resource.String.job_leftright);
            else
                leftRightText.SetText(Resource.String.job_rightleft);
            leftRight.DistanceText = Math.Abs(leftRightDistance).ToString(CultureInfo.InvariantCulture);
            stakeoutNavigation.LeftRight = Math.Abs(leftRightDistance);
            // Signed distance from the perpendicular line built above, so it measures how far the
            // target lies along the sight direction from the prism.
            double forwardBackwardDistance = PlateauService.stakeoutService.GetShortestDistanceToLine(bisectorLine, targetPoint);
            if (forwardBackwardDistance > 0)
                forwardBackwardText.SetText(Resource.String.job_forwardbackward);
            else
                forwardBackwardText.SetText(Resource.String.job_backwardforward);
            forwardBackward.DistanceText = Math.Abs(forwardBackwardDistance).ToString(CultureInfo.InvariantCulture);
            stakeoutNavigation.ForwardBackward = Math.Abs(forwardBackwardDistance);
            // Positive means the prism is above the design elevation. For example, observed 12.40
            // and target 12.25 give 0.15 with the down label: the rod is to move down.
            double downUpDistance = observedPoint.Elevation - targetPoint.Elevation;
            if (downUpDistance > 0)
                downUpText.SetText(Resource.String.job_downup);
            else
                downUpText.SetText(Resource.String.job_updown);
            downUp.DistanceText = Math.Abs(downUpDistance).ToString(CultureInfo.InvariantCulture);
            // Expected horizontal circle reading for the target, derived from the
            // station-to-target azimuth, the backsight azimuth and the horizontal angle measured
            // on the backsight.
            var foresightAzimuth = PlateauService.cogoService.CalcAzimuthByTwoPoints(stationSetup.station, targetPoint);
            var foresightHA = PlateauService.opticalAlgorithService.CalcForesightHAByBacksight(foresightAzimuth, stationSetup.BacksightAzimuth, stationSetup.Backsight.BacksightPointMeasured.HA);
            haExpected.AngleText = foresightHA.ToString(CultureInfo.InvariantCulture);
            // Difference between expected and observed horizontal angle; for example expected 45.5
            // and observed 45.2 shows 0.3.
            haOffset.AngleText = (foresightHA - observedPoint.HA).ToString(CultureInfo.InvariantCulture);
            // Horizontal distance against tolerance/100: with tolerance "3" and a 0.02 distance,
            // 0.02 < 0.03, so the values turn green; 0.05 stays black.
            if (Math.Abs(PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(targetPoint, observedPoint)) < ValueParseMethods.DoubleParse(tolerance.RangeText) / 100)
            {
                SetStakeoutDirectionColor(Color.Rgb(102, 153, 0));
            }
            else
            {
                SetStakeoutDirectionColor(Color.Black);
            }
        }
        private void stakeoutEnd_Click(object sender, EventArgs e)
        {
            EndStakeoutHandler();
        }
        private void stakeoutEndAndSave_Click(object sender, EventArgs e)
        {
            EndStakeoutHandler(true);
        }
        /// <summary>
        /// Uses the same tolerance test as StartStakeout: inside it the stakeout ends at once,
        /// outside it the user must confirm first; save is carried through to EndStakeout either
        /// way.
        /// </summary>
        private void EndStakeoutHandler(bool save = false)
        {
            try
            {
                if (Math.Abs(PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(targetPoint, observedPoint)) < ValueParseMethods.DoubleParse(tolerance.RangeText) / 100)
                {
                    EndStakeout(save);
                }
                else
                {
                    this.AlertConfirm(Resource.String.end_title, Resource.String.end_message, () => { EndStakeout(save); return true; });
                }
            }
            catch (Exception e)
            {
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(e.ToString());
            }
        }
        /// <summary>
        /// Returns the screen to selection state and clears the navigation points. isQuit stops
        /// here, so back or home during a stakeout neither saves nor advances.
        /// </summary>
        private void EndStakeout(bool save = false, bool isQuit = false)
        {
            SetStakeoutTargetVisible(true);
            SetStakeoutOperVissible(true);
            SetStakeoutDirectionVisible(false);
            stakeoutNavigation.TargetPoint = null;
            stakeoutNavigation.CurrentPoint = null;
            if (isQuit) return;
            if (save)
            {
                StakeoutSavePoint(observedPoint);
            }
            // Advances to the next point. Example: pointList holds 3 points loaded from job index
            // 10; after the third (currIndex 2, currIndexInJob 12) currIndex becomes 3, which is
            // not below 3, so ReloadPoints(13) fetches from the next job index.
            currIndex++;
            if (currIndex < pointList.Count)
            {
                currIndexInJob++;
                LoadPoint(currIndex);
            }
            else
            {
                ReloadPoints(currIndexInJob + 1);
            }
        }
        /// <summary>
        /// position is observedPoint itself, so the name and code set here change that object; e.g.
        /// point "P12" is offered as "P12_stakeout" with P12's code.
        /// </summary>
        private void StakeoutSavePoint(PointPoco position)
        {
            try
            {
                position.Name = pointName.Text + "_stakeout";
                position.Code = pointCode.Text;
                TableLayout savePointView = (TableLayout)LayoutInflater.Inflate(Resource.Layout.layout_savepoint, null);
                EditText savePtName = savePointView.FindViewById<EditText>(Resource.Id.savePtName);
                EditText savePtCode = savePointView.FindViewById<EditText>(Resource.Id.savePtCode);
                savePtName.Text = position.Name;
                savePtCode.Text = position.Code;

                // The dialog is not modal in the code flow, so EndStakeout continues and loads the
                // next point while it is still open.
                this.AlertCustomView(Resource.String.job_stakeoutpoint_title, savePointView, () =>
                {
                    try
                    {
                        this.HideKeyboard(savePointView.WindowToken);
                        // Edited values are trimmed before saving; the callback returns true
                        // whether saving succeeded or threw.
                        position.Name = savePtName.Text.Trim();
                        position.Code = savePtCode.Text.Trim();
                        DoSavePoint(position);
                        return true;
                    }
                    catch (Exception e)
                    {
                        Log.Logger<StakeoutPointOpticalActivity>(this).Error(e.ToString());
                        return true;
                    }
                    finally
                    {
                        // Releases the inflated dialog views after confirmation, whether saving
                        // succeeded or failed.
                        savePtName.DisposeView();
                        savePtCode.DisposeView();
                        savePointView.DisposeView();
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(ex.ToString());
            }
        }
        /// <summary>
        /// Returns without saving when IsPointNumberExceed reports the job's point limit is
        /// reached.
        /// </summary>
        private void DoSavePoint(PointPoco position)
        {
            try
            {
                if (this.IsPointNumberExceed(jobPoco))
                {
                    return;
                }

                // Offsets are position minus targetPoint per axis; e.g. North 105.30 against
                // 105.25 gives OffsetNorth 0.05.
                position.OffsetNorth = position.North - targetPoint.North;
                position.OffsetEast = position.East - targetPoint.East;
                position.OffsetUp = position.Elevation - targetPoint.Elevation;
                // Calculated source type places the point in the dataset for that type and keeps
                // it out of this screen's own filtered lists.
                position.SourceType = FeatureSourceType.Calculated;
                position.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);
                position.CoordinateType = CoordinateType.Adjusted;
                position.InstrumentHeight = stationSetup.InstrumentHeight;
                position.TargetHeight = PlateauService.targetService.GetTarget().TargetHight;
                position.CombineScaleFactor = stationSetup.CombineScaleFactor;
                // Copies the station's name and coordinates onto the point so it carries its setup
                // context.
                position.StationName = stationSetup.station.Name;
                position.StationNorth = stationSetup.station.North;
                position.StationEast = stationSetup.station.East;
                position.StationElevation = stationSetup.station.Elevation;
                position.TimeStampStart = DateTime.UtcNow;
                position.TimeStampEnd = DateTime.UtcNow;
                position.PointCreationType = PointCreationType.Stakeout;
                position.ConfigTotalStationPositionLinkNames(stationSetup, PlateauService.targetService.GetTarget(), true);

                // Saves with the job CRS and the default CRS; a non-success status only raises an
                // alert, while exceptions are logged.
                if (!PlateauService.dataService.SavePoint(position, crs, PlateauService.coordSysService.DefaultCrs, AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys)).Status.IsSuccess())
                {
                    this.AlertOK(Resource.String.savepoint_save_failed);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(ex.ToString());
            }
        }
        /// <summary>
        /// Reveals the point table and elevation row once InitConfig has found an active job.
        /// </summary>
        private void UpdateStakeoutView()
        {
            pointLayout.Visibility = ViewStates.Visible;
            elevationRow.Visibility = ViewStates.Visible;
        }
        /// <summary>
        /// Inserts the picked point at the current position, shifting the rest back by one, and
        /// loads it as the target; currIndexInJob is left unchanged.
        /// </summary>
        public void Define(PointPoco poco)
        {
            pointList.Insert(currIndex, poco);
            LoadPoint(currIndex);
        }
        /// <summary>
        /// Opens the settings screen flagged as stakeout; its result arrives in OnActivityResult
        /// under the same request code.
        /// </summary>
        private void ShowSetting(object sender, EventArgs e)
        {
            Android.Content.Intent settings = new Android.Content.Intent(this, typeof(OpticalSurveySettingsActivity));
            settings.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new OpticalSurveySettingsParam() { typeActivity = this.GetType(), isStakeout = true }));
            settings.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            this.StartActivityForResult(settings, AtomRequestCode.stakeout_optical_point_setting);
        }
        /// <summary>
        /// Opens the map on observedPoint, which stays null until a measurement completes.
        /// </summary>
        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                MapParam mapParam = new MapParam()
                {
                    centerPoint = observedPoint,
                    operationType = MapOperationType.ViewAll,
                };
                Android.Content.Intent map = new Android.Content.Intent(this, typeof(MapActivity));
                map.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(mapParam));
                map.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                this.StartActivity(map);
            }
            catch (Exception ex)
            {
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(ex.ToString());
            }
        }
        private void StakeoutPointFragment_OnLoadPoint(PointPoco obj)
        {
            Define(obj);
        }
        /// <summary>
        /// Fetches the job's filtered points from index 0 up to ServiceConst.MaxGeoObj to find
        /// where the chosen point sits by Id, then reloads starting at that index.
        /// </summary>
        private void StakeoutPointFragment_OnLoadStakeoutPoint(PointPoco obj)
        {
            System.Threading.Tasks.Task<List<PointPoco>> task = PlateauService.dataService.ListPointsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, sourceTypes: filterSource, start: 0, end: ServiceConst.MaxGeoObj);
            task.ContinueWith(x =>
            {
                progress.Dismiss();
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
                {
                    for (int i = 0; i < x.Result.Count; i++)
                    {
                        if (obj.Id == x.Result[i].Id)
                        {
                            // false because this method already shows the loading dialog;
                            // ReloadPoints' continuation will dismiss it. If no Id matches,
                            // nothing is reloaded.
                            ReloadPoints(i, false);
                            break;
                        }
                    }
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            progress.Show();
        }
        private void StakeoutPointFragment_OnLoadPointIndex(int obj)
        {
            ReloadPoints(obj, true);
        }
        /// <summary>
        /// Answers the fragment's nearest-point request with the station position and the shared
        /// loading dialog.
        /// </summary>
        private Tuple<PointPoco, ProgressDialogView> StakeoutPointFragment_OnGetNearestPointParameters()
        {
            return new Tuple<PointPoco, ProgressDialogView>(stationSetup.station, progress);
        }
        /// <summary>
        /// The fragment reports the nearest point's job index; reloading from it makes that point
        /// the first in pointList.
        /// </summary>
        private void StakeoutPointFragment_OnLoadNearestPoint(int obj)
        {
            currIndexInJob = obj;
            ReloadPoints(currIndexInJob, false);
        }
        /// <summary>
        /// After settings return OK, re-reads the settings so a changed stakeout perspective
        /// applies to the navigation graphic at once.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.stakeout_optical_point_setting && resultCode == Result.Ok)
                {
                    this.opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                    stakeoutNavigation.IsStationPerspective = (opticalSurveySettings.StakeoutPerspective == OpticalStakeoutPerspective.Station);
                }
            }
            catch (Exception e)
            {
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(e.ToString());
            }
        }
        /// <summary>
        /// Indexes past the end are ignored, leaving the fields and targetPoint unchanged;
        /// otherwise the fields and targetPoint come from pointList[index].
        /// </summary>
        private void LoadPoint(int index)
        {
            try
            {
                if (index >= pointList.Count) return;
                currIndex = index;
                pointName.Text = pointList[index].Name;
                pointCode.Text = pointList[index].Code;
                north.DistanceText = pointList[index].North.ToString(CultureInfo.InvariantCulture);
                east.DistanceText = pointList[index].East.ToString(CultureInfo.InvariantCulture);
                elevation.DistanceText = pointList[index].Elevation.ToString(CultureInfo.InvariantCulture);
                targetPoint = pointList[index];
            }
            catch (Exception e)
            {
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(e.ToString());
            }
        }
        /// <summary>
        /// Replaces pointList with points starting at job index index and loads the first of them;
        /// currIndexInJob is set before the request so it matches the new list's first entry.
        /// </summary>
        private void ReloadPoints(int index, bool progressShow = true)
        {
            currIndexInJob = index;
            // The list is emptied at once, before the async result arrives.
            pointList.Clear();
            System.Threading.Tasks.Task<List<PointPoco>> task = PlateauService.dataService.ListPointsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, sourceTypes: filterSource, start: index, end: 200);
            task.ContinueWith(x =>
            {
                progress.Dismiss();
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null)
                {
                    // An empty result leaves pointList empty and LoadPoint(0) returns early, so
                    // the previous target stays displayed.
                    pointList.AddRange(x.Result);
                    LoadPoint(0);// do not check stakeout tolerance
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            if (progressShow) progress.Show();
        }
        /// <summary>
        /// Stores the current job index and, when non-blank, the tolerance, which InitConfig
        /// restores the next time this screen opens for the job.
        /// </summary>
        public void SaveJob()
        {
            if (jobPoco != null)
            {
                jobPoco.LastPointStakeoutIndex = currIndexInJob;
                if (!string.IsNullOrWhiteSpace(tolerance.RangeText))
                {
                    jobPoco.LastTolerenceStakeout = tolerance.RangeText;
                }
                PlateauService.jobService.Save(jobPoco);
            }
        }
        /// <summary>
        /// Home during a stakeout only leaves the stakeout; from the selection state it saves the
        /// job position and then lets the base class navigate.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeout(isQuit: true);
                        return true;
                    }
                    else
                    {
                        SaveJob();
                        return base.OnOptionsItemSelected(item);
                    }
                }
                else return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Back mirrors home; volume down ends a stakeout without saving or starts one; volume up
        /// ends with saving during a stakeout and otherwise falls through to the system.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeout(isQuit: true);
                        return true;
                    }
                    else
                    {
                        SaveJob();
                        return base.OnKeyUp(keyCode, e);
                    }
                }
                else if (keyCode == Keycode.VolumeDown)
                {
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeoutHandler();
                    }
                    else
                    {
                        stakeoutStart_Click(null, null);
                    }
                    return true;
                }
                else if (keyCode == Keycode.VolumeUp)
                {
                    if (stakeoutNavigation.Visibility == ViewStates.Visible)
                    {
                        EndStakeoutHandler(save: true);
                        return true;
                    }
                    return base.OnKeyUp(keyCode, e);
                }
                else return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Log.Logger<StakeoutPointOpticalActivity>(this).Error(ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// Consumes the key-down of each volume key the key-up handler acts on, so the system
        /// volume does not change; volume up is passed through while idle.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.VolumeDown || (keyCode == Keycode.VolumeUp && stakeoutNavigation.Visibility == ViewStates.Visible))
            {
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }
        #endregion
    }
}
