/*
 * Measures survey points and files each one into a road cross section, using either a GNSS
 * receiver or an optical total station as chosen by the deserialized navigation parameter. The
 * overridden setup hooks find the views, fill the cross-section type list and create the progress
 * dialogs and timers. They then load the antenna, active job, coordinate system and stored cross
 * sections, attach handlers and restore the last road or section. Measure validates the inputs,
 * takes a GNSS fix (single or averaged over epochs) or an optical F1F2 reading, saves the point
 * and adds it to the named cross section as station, left or right breakline point. After a GNSS
 * save the measure button is frozen until a one-second timer counts freezeCount up to the
 * threshold. The host subscribes to the three events and calls SaveJob to keep the last point name
 * and cross section in the job.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Timers;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;
using Trimble.Ems.Definition;
using Android.Text;
using System;
using Trimble.Ems.Droid;
using System.Linq;
using System.Threading.Tasks;
using Base.Droid.CustomViews;
using Base.Droid.Activities;
using Base.Droid.Methods;

namespace App.Droid.Fragments
{
    public class SurveyCrossSectionOperationFragment : AtomBaseFragment
    {
        #region controls
        /// <summary>
        /// Table of optical readouts (north, east, elevation, angles, slope distance); FindViews
        /// hides it in GNSS mode, and only ShowPosition fills it after an optical save.
        /// </summary>
        private TableLayout opticalLayout;
        private Base.Droid.CustomViews.DistanceTextView north;
        private Base.Droid.CustomViews.DistanceTextView east;
        private Base.Droid.CustomViews.DistanceTextView elevation;
        private Base.Droid.CustomViews.AngleTextView ha;
        private Base.Droid.CustomViews.AngleTextView va;
        private Base.Droid.CustomViews.DistanceTextView sd;

        /// <summary>
        /// Cross-section name, derived by ChangeCrossSectionName from road name and station; it is
        /// also the key used to find an existing cross section to update.
        /// </summary>
        private TextView name;
        private ImageButton select;

        private EditText roadName;
        private ImageButton roadSelect;
        private ImageButton roadDefine;
        /// <summary>
        /// Station along the road; LoadRoad sets its Min, Max, Inteval and a start value, and the
        /// left/right buttons step it.
        /// </summary>
        private StationEditText station;
        private ImageButton stationLeft;
        private ImageButton stationRight;
        private Spinner crossSectionType;
        private EditText pointName;
        private EditText pointCode;
        /// <summary>
        /// Epoch count for GNSS averaging; its row is hidden in optical mode, and an empty value or
        /// 0 means a single fix.
        /// </summary>
        private RangeEditText epoches;
        private Button measure;
        #endregion

        /// <summary>
        /// Bound to the same list instance as CrossSectionTypeItems, so entries added through
        /// CollectionViewAdd show in the spinner.
        /// </summary>
        private ArrayAdapter<string> crossSectionTypeAdapter;
        #region member variables
        /// <summary>
        /// Starts above the threshold so the show timer's equality test cannot fire before
        /// FreezeSurvey resets it to 0. If the threshold were 3: ticks take it 0→1→2→3, and on the
        /// fourth tick it equals 3, so measure is re-enabled about four seconds after the freeze.
        /// </summary>
        private int freezeCount = AtomConst.FreezeThreshold + 1;
        /// <summary>
        /// Set in OnCreateView; isGnss picks the measurement path, and roadPoco/station carry
        /// values handed over from road stakeout.
        /// </summary>
        private CrossSectionSurveyParam param;

        private JobPoco jobPoco;
        private RoadPoco roadPoco;
        /// <summary>
        /// Cross sections loaded in InitConfig; SaveCrossSection appends newly created ones so a
        /// later point with the same name updates instead of creating again.
        /// </summary>
        private IEnumerable<CrossSectionPoco> crossSections;
        /// <summary>
        /// Last cross section loaded or saved; SaveJob stores it as the job's last cross section.
        /// </summary>
        private CrossSectionPoco crossSectionPoco;
        /// <summary>
        /// Supplies antenna height and the height offset for GNSS fixes; replaced in place when
        /// antenna settings change.
        /// </summary>
        private AntennaPoco antennaPoco;
        /// <summary>
        /// Filled through the ref argument of GetCrs and passed to every point request and save.
        /// </summary>
        private bool isGridCoor;

        /// <summary>
        /// In GNSS mode runs for the fragment's whole life and drives the unfreeze countdown.
        /// </summary>
        private System.Timers.Timer measurePointShowTimer;
        /// <summary>
        /// Runs only while an epoch measurement is pending, advancing the epoch progress once a
        /// second.
        /// </summary>
        private System.Timers.Timer measureWithEpochsTimer;
        /// <summary>
        /// Created anew for each epoch measurement; cancelled from the progress dialog or on
        /// teardown.
        /// </summary>
        private CancellationTokenSource cancelTokenSrcCtrlPt;
        private ProgressDialogView progressEpoches;
        private ProgressDialogView progressStop;
        private ProgressDialogView progressMeasuring;

        private ICrs crs;

        /// <summary>
        /// Passed by ref to MeasureWithFace so face-one data survives between its calls.
        /// </summary>
        private PointPoco f1Point;
        /// <summary>
        /// Loaded only in optical mode; SavePoint reads instrument height, scale factor and station
        /// coordinates from it.
        /// </summary>
        private OpticalStation stationSetup;
        /// <summary>
        /// Holds the localized type text; SaveCrossSection compares it with the resource strings to
        /// choose the station, left or right slot.
        /// </summary>
        private string selectedCrossSectionTypeItem;
        private List<string> crossSectionTypeItems = new List<string>();
        #endregion

        /// <summary>
        /// Raised on the UI thread when the post-save freeze period ends.
        /// </summary>
        public event Action OnUnFreezePosition;

        /// <summary>
        /// Raised after a GNSS point is saved, with the point and whether the survey is being
        /// frozen.
        /// </summary>
        public event Action<PointPoco, bool> OnDoAfterSavePointForPosition;

        /// <summary>
        /// The host answers whether positions are being reported; Measure asks before any GNSS
        /// measurement.
        /// </summary>
        public event Func<bool> OnIsPosReporting;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Arguments must carry the parameter JSON under NavToKey; it is read before the base
            // creates the view because the setup hooks use param.
            param = JsonConvert.DeserializeObject<CrossSectionSurveyParam>(Arguments.GetString(ConstValue.NavToKey));
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        #region public method

        #region combined method

        #region override

        public override void OnResume()
        {
            // Refreshes jobPoco on each resume so later saves and SaveJob work on the currently
            // active job.
            jobPoco = PlateauService.jobService.GetActiveJob();
            base.OnResume();
        }

        /// <summary>
        /// Detaches every handler attached in InitConfig, InitFields and InitViews; the null checks
        /// cover setup that did not finish and the timers, which exist only in GNSS mode.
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
                // Stopping after unhooking keeps ticks from reaching a fragment that is being torn
                // down.
                measurePointShowTimer.Stop();
            }
            if (measureWithEpochsTimer != null)
            {
                measureWithEpochsTimer.Elapsed -= measureWithEpochsTimer_Elapsed;
                measureWithEpochsTimer.Stop();
            }
            if (select != null)
            {
                select.Click -= Select_Click;
            }
            if (roadName != null)
            {
                roadName.AfterTextChanged -= RoadName_AfterTextChanged;
            }
            if (roadSelect != null)
            {
                roadSelect.Click -= RoadSelect_Click;
            }
            if (roadDefine != null)
            {
                roadDefine.Click -= RoadDefine_Click;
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
            if (crossSectionType != null)
            {
                crossSectionType.ItemSelected -= CrossSectionType_ItemSelected;
            }
            if (measure != null)
            {
                measure.Click -= surveyMeasure_Click;
            }
        }

        /// <summary>
        /// Dismisses any open dialog and cancels a pending epoch measurement, whose token was
        /// handed to GetPoint.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progressEpoches != null)
            {
                progressEpoches.Dismiss();
            }
            if (progressMeasuring != null)
            {
                progressMeasuring.Dismiss();
            }
            if (progressStop != null)
            {
                progressStop.Dismiss();
            }
            if (cancelTokenSrcCtrlPt != null)
            {
                cancelTokenSrcCtrlPt.Cancel();
            }
            // The adapter created in FindViews is released here.
            crossSectionTypeAdapter.DisposeAdapter();
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.dlg_survey_cross_section, container, false);
        }

        protected override void FindViews()
        {
            opticalLayout = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.opticalLayout);
            // GNSS mode hides the optical readouts; the epoch row is hidden in the opposite case
            // further down.
            if (param.isGnss)
            {
                opticalLayout.Visibility = ViewStates.Gone;
            }
            north = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.north);
            east = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.east);
            elevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.elevation);
            ha = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.ha);
            va = BaseViewMethods.FindViewById<AngleTextView>(viewList, view, Resource.Id.va);
            sd = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.sd);

            name = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.name);
            name.Hint = Resources.GetString(Resource.String.layout_NameHint);
            select = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.select);

            roadName = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.road_name);
            roadSelect = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.road_select);
            roadDefine = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.road_define);
            station = BaseViewMethods.FindViewById<StationEditText>(viewList, view, Resource.Id.station);
            stationLeft = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.stationLeft);
            stationRight = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.stationRight);
            crossSectionType = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.crossSectionType);
            // The spinner shows CrossSectionTypeItems, which stays empty until InitFields fills
            // it.
            crossSectionTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.ui_spinner_selected_text_origin_size, CrossSectionTypeItems);
            crossSectionTypeAdapter.SetDropDownViewResource(Resource.Layout.ui_spinner_dropdown);
            crossSectionType.Adapter = crossSectionTypeAdapter;

            pointName = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.pointName);
            pointName.RequestFocus();
            pointCode = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.pointCode);
            epoches = BaseViewMethods.FindViewById<RangeEditText>(viewList, view, Resource.Id.epoches);
            if (!param.isGnss)
            {
                ((View)(epoches.Parent)).Visibility = ViewStates.Gone;
            }
            measure = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.measure);
        }

        protected override void InitFields()
        {
            // Rebuilds three entries in a fixed order, so spinner positions 0, 1 and 2 mean
            // station point, left breakline and right breakline.
            CrossSectionTypeItems.CollectionViewClear(crossSectionTypeAdapter);
            CrossSectionTypeItems.CollectionViewAdd(crossSectionTypeAdapter, Resources.GetString(Resource.String.view_cross_section_type_stationpoint));
            CrossSectionTypeItems.CollectionViewAdd(crossSectionTypeAdapter, Resources.GetString(Resource.String.view_cross_section_type_breaklinepoint_left));
            CrossSectionTypeItems.CollectionViewAdd(crossSectionTypeAdapter, Resources.GetString(Resource.String.view_cross_section_type_breaklinepoint_right));
            // The setter also selects the spinner item and copies the type text into pointCode.
            SelectedCrossSectionTypeItem = Resources.GetString(Resource.String.view_cross_section_type_stationpoint);

            // Shown while an optical measurement runs, and dismissed in Measure's error path in
            // optical mode.
            progressMeasuring = new ProgressDialogView(context, Resource.String.nav_measuring);
            #region gnss's progress
            if (param.isGnss)
            {
                // Epoch progress dialog; its cancel action is CancelMeasureCtrlPoint.
                progressEpoches = new ProgressDialogView(context, 0, false, true, CancelMeasureCtrlPoint, false, true);
                progressStop = new ProgressDialogView(context, Resource.String.layout_stopping);
                // Started immediately with 1000 ms auto-reset ticks, so the freeze countdown is
                // live before the first measurement.
                measurePointShowTimer = new System.Timers.Timer();
                measurePointShowTimer.Interval = 1000;
                measurePointShowTimer.AutoReset = true;
                measurePointShowTimer.Elapsed += measurePointShowTimer_Elapsed;
                measurePointShowTimer.Start();
                // Created but not started; MeasureWithEpoches starts it once the request is under
                // way.
                measureWithEpochsTimer = new System.Timers.Timer();
                measureWithEpochsTimer.Interval = 1000;
                measureWithEpochsTimer.AutoReset = true;
                measureWithEpochsTimer.Elapsed += measureWithEpochsTimer_Elapsed;
            }
            #endregion
        }

        /// <summary>
        /// System.Timers ticks arrive off the UI thread, so view and counter work is posted with
        /// RunOnUiThread; the isDisposed check stops posting after teardown.
        /// </summary>
        private void measurePointShowTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }
                Activity.RunOnUiThread(() =>
                {
                    // Equality rather than a range test makes the unfreeze happen once per freeze,
                    // while freezeCount keeps growing afterwards.
                    if (freezeCount == AtomConst.FreezeThreshold)
                    {
                        if (OnUnFreezePosition != null)
                        {
                            OnUnFreezePosition();
                        }
                        measure.Enabled = true;
                    }
                    freezeCount++;
                });
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Each tick adds one to the progress, whose Max was set to the epoch count, so the bar
        /// shows elapsed seconds against that count.
        /// </summary>
        private void measureWithEpochsTimer_Elapsed(object sender, ElapsedEventArgs e)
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
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Loads the antenna for the current instrument series and subscribes to changes. With no
        /// active job it only warns, leaving stationSetup, crs and crossSections unset.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                //--instruemnt--
                antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);
                PlateauService.antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;
                //--job--
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    if (!param.isGnss)
                    {
                        // Only the optical path uses a station setup.
                        stationSetup = PlateauService.jobService.GetStationSetup(jobPoco);
                    }
                    // GetCrs also sets isGridCoor through its ref parameter.
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);
                    // The sort order follows the data-order setting; only the names are used here.
                    crossSections = PlateauService.roadService.ListCrossSection(AtomMiscMethods.IsDataOrderDesending());
                }
                else
                {
                    BasePopupMethods.AlertOK(context, Resource.String.erSetJobFirstly);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Posts the update to the UI thread, the same thread that reads antennaPoco when a
        /// measurement starts.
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
                        // Creates a holder when no antenna was loaded in InitConfig, so the new
                        // settings are not lost.
                        if (antennaPoco == null)
                        {
                            antennaPoco = new AntennaPoco();
                        }
                        antennaPoco.antenna = antenna;
                    }
                    catch (Exception ex)
                    {
                        Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Values passed from road stakeout take priority. Otherwise the job's last cross section,
        /// last point name and code are restored when a job is active.
        /// </summary>
        private void LoadLastSavedOrFromRoadStakeout()
        {
            if (param.roadPoco != null)
            {
                //from road stakeout
                LoadRoad(param.roadPoco);
                // Set after LoadRoad because LoadRoad resets the station to the road's start
                // station.
                station.Station = param.station;
            }
            else if (jobPoco != null)
            {
                if (jobPoco.LastCrossSection != null)
                {
                    // LoadCrossSection fills name, road and station; the text-change handlers then
                    // derive the name again from road and station.
                    LoadCrossSection(jobPoco.LastCrossSection);
                }
                pointName.Text = jobPoco.LastPointNameSurvey;
                if (jobPoco.PtCode != null)
                {
                    pointCode.Text = jobPoco.PtCode.Name;
                }
            }
        }

        /// <summary>
        /// Handlers are attached before the restore so that restored road and station text fires
        /// AfterTextChanged and recomputes the cross-section name.
        /// </summary>
        protected override void InitViews()
        {
            select.Click += Select_Click;
            roadName.AfterTextChanged += RoadName_AfterTextChanged;
            roadSelect.Click += RoadSelect_Click;
            roadDefine.Click += RoadDefine_Click;
            stationLeft.Click += stakeoutLineStationLeft_Click;
            stationRight.Click += stakeoutLineStationRight_Click;
            station.AfterTextChanged += Station_AfterTextChanged;
            crossSectionType.ItemSelected += CrossSectionType_ItemSelected;
            measure.Click += surveyMeasure_Click;
            LoadLastSavedOrFromRoadStakeout();
        }

        #endregion
        #region event listener

        #region for load entity
        /// <summary>
        /// Opens the cross-section list in select mode; the choice returns through OnActivityResult
        /// under cross_section_survey_select.
        /// </summary>
        private void Select_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(context, typeof(Activities.DataCrossSectionsActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewCrossSectionsParam() { typeActivity = GetType(), viewCrossSectionsType = ViewCrossSectionsType.ViewAndSelect }));
            StartActivityForResult(intent, AtomRequestCode.cross_section_survey_select);
        }

        private void RoadName_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            ChangeCrossSectionName();
        }

        private void Station_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            ChangeCrossSectionName();
        }

        /// <summary>
        /// Name is road name + "_" + station in invariant culture, e.g. road "R1" at station 120.5
        /// gives "R1_120.5". A blank road clears the name, so Measure stops at the road-name check.
        /// </summary>
        private void ChangeCrossSectionName()
        {
            if (string.IsNullOrWhiteSpace(roadName.Text))
            {
                name.Text = string.Empty;
            }
            else
            {
                name.Text = roadName.Text + "_" + station.Station.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// The picked road comes back through OnActivityResult and is loaded with LoadRoad.
        /// </summary>
        private void RoadSelect_Click(object sender, EventArgs e)
        {
            AtomNavMethods.StartDataRoadsActivity(this, new ViewRoadsParam() { typeActivity = GetType(), viewRoadsType = ViewRoadsType.ViewAndSelect }, AtomRequestCode.cross_section_survey_road_select);
        }

        /// <summary>
        /// A newly defined road returns through OnActivityResult and is loaded the same way as a
        /// selected one.
        /// </summary>
        private void RoadDefine_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(context, typeof(App.Droid.Activities.RoadActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam() { typeActivity = GetType() }));
            StartActivityForResult(intent, AtomRequestCode.cross_section_survey_road_define);
        }

        /// <summary>
        /// The station control steps itself; its range and step come from LoadRoad.
        /// </summary>
        private void stakeoutLineStationRight_Click(object sender, EventArgs e)
        {
            this.station.Add();
        }

        private void stakeoutLineStationLeft_Click(object sender, EventArgs e)
        {
            this.station.Sub();
        }

        /// <summary>
        /// The position indexes CrossSectionTypeItems: 0 station point, 1 left breakline, 2 right
        /// breakline; the setter then syncs spinner and code.
        /// </summary>
        private void CrossSectionType_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedCrossSectionTypeItem = CrossSectionTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }
        #endregion
        #region measure

        private void surveyMeasure_Click(object sender, EventArgs e)
        {
            Measure();
        }

        /// <summary>
        /// Public so the face-measurement retry can call it again. Checks run in order: GNSS
        /// readiness, road name, cross-section name, point name, cross-section limit, and finally
        /// overriding an existing station point. Any exception reports a survey failure and closes
        /// the mode's progress dialog.
        /// </summary>
        public void Measure()
        {
            try
            {
                this.context.HideKeyboard(Activity.CurrentFocus);
                if (param.isGnss)
                {
                    // Asks the host through the event; GNSS measuring stops when it answers false.
                    bool? isPosReporting = OnIsPosReporting?.Invoke();
                    if (isPosReporting.Value == false)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.erPointNotReady);
                        return;
                    }
                }
                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(context, roadName.Text, Resource.String.layout_RoadName))
                {
                    return;
                }
                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(context, name.Text, Resource.String.CrossSectionName))
                {
                    return;
                }
                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(context, pointName.Text, Resource.String.Navigator_Alert_Point_Name))
                {
                    return;
                }
                // Stops when the trial limit on cross sections would be exceeded by this name.
                if (AtomTrialMethods.IsCrossSectionNumberExceed(context, jobPoco, name.Text))
                {
                    return;
                }
                // A cross section holds one station point and SaveCrossSection replaces it, so
                // re-measuring one needs confirmation; the confirm callback measures and returns
                // true.
                if (SelectedCrossSectionTypeItem == Resources.GetString(Resource.String.view_cross_section_type_stationpoint) && IsStationMeasured())
                {
                    BasePopupMethods.AlertConfirm(context, Resource.String.imSurveyStationOverridden, Resource.String.msgTitleConfirmation, () =>
                    {
                        if (param.isGnss)
                        {
                            MeasureGnss();
                        }
                        else
                        {
                            MeasureOptical();
                        }
                        return true;
                    });
                    return;
                }
                if (param.isGnss)
                {
                    MeasureGnss();
                }
                else
                {
                    MeasureOptical();
                }
            }
            catch (Exception ex)
            {
                // Reports failure, then closes whichever progress dialog the current mode may have
                // left open.
                BasePopupMethods.AlertOK(context, Resource.String.erSurveyFailure);
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
                if (param.isGnss)
                {
                    if (progressEpoches.IsShowing)
                    {
                        progressEpoches.Dismiss();
                    }
                }
                else
                {
                    if (progressMeasuring.IsShowing)
                    {
                        progressMeasuring.Dismiss();
                    }
                }
            }
        }

        /// <summary>
        /// Checks the in-memory name list first and opens the stored record only when the name is
        /// known, returning true when it already has a station point.
        /// </summary>
        private bool IsStationMeasured()
        {
            if (crossSections.Select(x => x.Name).Contains(name.Text))
            {
                CrossSectionPoco openCrossSectionPoco = PlateauService.roadService.OpenCrossSection(new NamePoco() { Name = name.Text });
                if (openCrossSectionPoco.StationPoint != null)
                {
                    return true;
                }
            }
            return false;
        }

        #region gnss

        /// <summary>
        /// A single fix is taken when the epoch field is blank or 0; otherwise the position is
        /// averaged over the epochs. Both paths freeze after saving.
        /// </summary>
        private void MeasureGnss()
        {
            if (IsWithoutEpoches())
            {
                MeasureWithoutEpoches(true);
            }
            else
            {
                MeasureWithEpoches();
            }
        }

        /// <summary>
        /// Blank text gives true; otherwise the parsed value decides, e.g. "0" gives true and "5"
        /// gives false.
        /// </summary>
        private bool IsWithoutEpoches()
        {
            if (!string.IsNullOrWhiteSpace(epoches.RangeText))
            {
                if (!string.IsNullOrWhiteSpace(epoches.RangeText))
                {
                    return ValueParseMethods.IntParse(epoches.RangeText).Equals(0);
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts an asynchronous fix over count epochs, passing the antenna height and the negated
        /// height offset. The callback stops the timer, closes the dialog and posts the result to
        /// the UI thread. The dialog is shown with Max = count and progress 0 only after the
        /// request has been issued.
        /// </summary>
        private void MeasureWithEpoches()
        {
            if (epoches.Text.IsNullWhiteSpaceOrNaN())
            {
                BasePopupMethods.AlertOK(context, Resource.String.er_CP_Epoches_Empty);
                return;
            }
            cancelTokenSrcCtrlPt = new CancellationTokenSource();
            int count = ValueParseMethods.IntParse(epoches.Text);
            PlateauService.surveyService.GetPoint(antennaPoco.antenna.AntennaHeight, -PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco), PlateauService.receiverService.ReferenceStation, count, t =>
            {
                measureWithEpochsTimer.Stop();
                progressEpoches.Dismiss();
                Activity.RunOnUiThread(() =>
                {
                    GetPositionResult(t, true);
                });
            }, cancelTokenSrcCtrlPt.Token, isGridCoor, crs, jobPoco.SinglePointOffset, AtomPositionMethods.TransPositionPoco, false);
            progressEpoches.Max = count;
            progressEpoches.Show();
            progressEpoches.Progress = 0;
            measureWithEpochsTimer.Start();
        }

        /// <summary>
        /// Synchronous single fix; a null result is reported as a survey failure, otherwise it goes
        /// through the same result handling as epoch fixes.
        /// </summary>
        private void MeasureWithoutEpoches(bool freeze)
        {
            PointPoco t = PlateauService.surveyService.GetPoint(antennaPoco.antenna.AntennaHeight, -PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco), PlateauService.receiverService.ReferenceStation, isGridCoor, crs, jobPoco.SinglePointOffset, AtomPositionMethods.TransPositionPoco);
            if (t != null)
            {
                GetPositionResult(t, freeze);
            }
            else
            {
                BasePopupMethods.AlertOK(context, Resource.String.erSurveyFailure);
            }
        }

        /// <summary>
        /// Cancel action of the epoch dialog: cancels the pending request and stops the progress
        /// ticks, doing nothing once disposed.
        /// </summary>
        private void CancelMeasureCtrlPoint(Object o, EventArgs e)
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
                }
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// On success, a point taken while the instrument is not ready is marked as internal GPS.
        /// The tolerance check then chooses between saving through SurveySavePointGnss and just
        /// freezing through FreezeSurvey.
        /// </summary>
        public void GetPositionResult(PointPoco position, bool freeze = true)
        {
            if (position.Status.IsSuccess())
            {
                if (!PlateauService.instrumentService.IsReady)
                {
                    // get external gps solution type
                    position.SolutionType = SolutionTypeStr.internalGPS;
                }
                AtomViewMethods.TolerenceExceedJudgeGnss(context, Resources, position, freeze, SurveySavePointGnss, FreezeSurvey);
            }
            else
            {
                BasePopupMethods.AlertOK(context, Resource.String.erSurveyFailure);
            }
        }

        /// <summary>
        /// Fills in the point's metadata; SuiteName ties it to the cross-section name. A failed
        /// link-name setup aborts before saving. On a successful save the point is added to the
        /// cross section, the host is notified and a success sound plays.
        /// </summary>
        private void SurveySavePointGnss(PointPoco position, bool freeze)
        {
            try
            {
                if (AtomTrialMethods.IsPointNumberExceed(context, jobPoco))
                {
                    return;
                }
                position.SuiteName = name.Text;
                position.Name = pointName.Text;
                position.Code = pointCode.Text;
                position.SourceType = FeatureSourceType.OFFICE;
                position.Flags = 0;
                // The dataset is chosen by the OFFICE source type from the job's dataset list.
                position.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);
                position.PointCreationType = PlateauService.instrumentService.IsReady ? PointCreationType.GPS : PointCreationType.INTERNAL;
                if (!AtomPositionMethods.ConfigGpsPositionLinkNames(context, position, antennaPoco))
                {
                    return;
                }

				// The height offset is negated here in the same way as when the fix was requested.
				if (PlateauService.dataService.SavePoint(position, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor, -PlateauService.antennaService.GetAntennaHeightOffset(antennaPoco)).Status.IsSuccess())
                {
                    SaveCrossSection(position);
                    DoAfterSavePointGnss(position, freeze);
                    AudioMethods.PlaySuccess(Activity.ApplicationContext);
                }
                else
                {
                    BasePopupMethods.AlertOK(context, Resource.String.erSavePointFailure);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }
        #endregion
        #region cross section
        /// <summary>
        /// An existing name opens the stored cross section and updates it; otherwise a new one is
        /// built from the current name, station and road. The type replaces StationPoint or appends
        /// to LeftPoints/RightPoints. Errors are only logged, and the already saved point stays
        /// saved.
        /// </summary>
        private void SaveCrossSection(PointPoco position)
        {
            try
            {
                bool update = false;
                if (crossSections.Select(x => x.Name).Contains(name.Text))
                {
                    crossSectionPoco = PlateauService.roadService.OpenCrossSection(new NamePoco() { Name = name.Text });
                    update = true;
                }
                else
                {
                    crossSectionPoco = new CrossSectionPoco();
                    crossSectionPoco.Name = name.Text;
                    crossSectionPoco.Station = station.Station;
                    crossSectionPoco.RoadName = roadName.Text;
                    update = false;
                }
                if (SelectedCrossSectionTypeItem == Resources.GetString(Resource.String.view_cross_section_type_stationpoint))
                {
                    crossSectionPoco.StationPoint = position;
                }
                else if (SelectedCrossSectionTypeItem == Resources.GetString(Resource.String.view_cross_section_type_breaklinepoint_left))
                {
                    crossSectionPoco.LeftPoints.Add(position);
                }
                else if (SelectedCrossSectionTypeItem == Resources.GetString(Resource.String.view_cross_section_type_breaklinepoint_right))
                {
                    crossSectionPoco.RightPoints.Add(position);
                }
                if (update)
                {
                    PlateauService.roadService.UpdateCrossSection(crossSectionPoco);
                }
                else
                {
                    PlateauService.roadService.CreateCrossSection(crossSectionPoco);
                    // Append returns a new sequence, so it is assigned back for later name
                    // lookups.
                    crossSections = crossSections.Append(crossSectionPoco);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Notifies the host, advances the point name for the next shot and freezes only when asked
        /// to.
        /// </summary>
        private void DoAfterSavePointGnss(PointPoco position, bool freeze)
        {
            if (OnDoAfterSavePointForPosition != null)
            {
                OnDoAfterSavePointForPosition(position, freeze);
            }
            pointName.Text = BaseTextMethods.NextNameWithNumber(pointName.Text);
            this.pointName.SetEditTextCursorEnd();
            if (freeze)
            {
                FreezeSurvey();
            }
        }

        /// <summary>
        /// Disables measure and restarts the countdown that the show timer uses to re-enable it.
        /// </summary>
        private void FreezeSurvey()
        {
            try
            {
                measure.Enabled = false;
                freezeCount = 0;
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }

        #region optical
        /// <summary>
        /// Requests an F1F2 measurement. The continuation runs on the synchronization context
        /// captured here, so it can close the dialog and show alerts directly. Faulted, cancelled
        /// or null results all report survey failure.
        /// </summary>
        private void MeasureOptical()
        {
            PlateauService.totalStationService.MeasureAsync(new OpticalMeasureParam() { MeasurementType = MeasurementType.F1F2 }).ContinueWith(x =>
            {
                progressMeasuring.Dismiss();
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                {
                    if (x.Result != null)
                    {
                        //success
                        SurveySavePointOptical(x.Result);
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.erSurveyFailure);
                    }
                }
                else
                {
                    BasePopupMethods.AlertOK(context, Resource.String.erSurveyFailure);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // Shown after the continuation is registered; the continuation only runs once the
            // measurement task ends.
            progressMeasuring.Show();
        }

        private void SurveySavePointOptical(PointPoco position)
        {
            if (AtomTrialMethods.IsPointNumberExceed(context, jobPoco))
            {
                return;
            }
            OpticalTarget target = PlateauService.targetService.GetTarget();
            // Hands the reading to the face workflow with Measure as the retry action and
            // SavePoint as the save action, starting at face one. It passes f1Point by ref and the
            // current prism constant and target height.
            AtomPositionMethods.MeasureWithFace(context, position, MeasurementType.F1F2, () => Measure(), SavePoint, 0/*first face*/, FaceType.Face1, null, ref f1Point, target.PrismConstant, target.TargetHight, stationSetup);
        }

        /// <summary>
        /// Fills optical metadata from the station setup and current target, stamps both start and
        /// end with the current UTC time and marks the point CALCULATED. It then saves and files
        /// the point into the cross section.
        /// </summary>
        private void SavePoint(PointPoco position)
        {
            position.SuiteName = name.Text;
            position.Name = pointName.Text;
            position.Code = pointCode.Text;
            position.SourceType = FeatureSourceType.OFFICE;
            position.Flags = 0;
            position.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);
            position.CoordinateType = CoordinateType.Undefined;
            position.InstrumentHeight = stationSetup.InstrumentHeight;
            position.TargetHeight = PlateauService.targetService.GetTarget().TargetHight;
            position.CombineScaleFactor = stationSetup.CombineScaleFactor;
            position.StationName = stationSetup.station.Name;
            position.StationNorth = stationSetup.station.North;
            position.StationEast = stationSetup.station.East;
            position.StationElevation = stationSetup.station.Elevation;
            position.TimeStampStart = DateTime.UtcNow;
            position.TimeStampEnd = DateTime.UtcNow;
            position.PointCreationType = PointCreationType.CALCULATED;
            AtomPositionMethods.ConfigTotalStationPositionLinkNames(position, stationSetup, PlateauService.targetService.GetTarget());
			// The antenna offset argument is 0 because no GNSS antenna is involved.
			if (PlateauService.dataService.SavePoint(position, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor, 0).Status.IsSuccess())
 			{
                SaveCrossSection(position);
                DoAfterSavePointOptical(position);
                AudioMethods.PlaySuccess(Activity.ApplicationContext);
            }
            else
            {
                BasePopupMethods.AlertOK(context, Resource.String.erSavePointFailure);
            }
        }

        /// <summary>
        /// Optical saves show the readouts and advance the point name but do not freeze the measure
        /// button.
        /// </summary>
        private void DoAfterSavePointOptical(PointPoco position)
        {
            ShowPosition(position);
            pointName.Text = BaseTextMethods.NextNameWithNumber(pointName.Text);
            this.pointName.SetEditTextCursorEnd();
        }

        private void ShowPosition(PointPoco position)
        {
            // All readouts are cleared first, then each is written from the point in invariant
            // culture.
            north.DistanceText = string.Empty;
            east.DistanceText = string.Empty;
            elevation.DistanceText = string.Empty;
            ha.AngleText = string.Empty;
            va.AngleText = string.Empty;
            sd.DistanceText = string.Empty;

            ha.AngleText = position.HA.ToString(CultureInfo.InvariantCulture);
            va.AngleText = position.VA.ToString(CultureInfo.InvariantCulture);
            north.DistanceText = position.North.ToString(CultureInfo.InvariantCulture);
            east.DistanceText = position.East.ToString(CultureInfo.InvariantCulture);
            elevation.DistanceText = position.Elevation.ToString(CultureInfo.InvariantCulture);
            sd.DistanceText = position.SD.ToString(CultureInfo.InvariantCulture);
        }

        #endregion

        

        #endregion

        #region related with owner | nav
        public List<string> CrossSectionTypeItems
        {
            get
            {
                return crossSectionTypeItems;
            }
            set
            {
                this.crossSectionTypeItems = value;
            }
        }
        /// <summary>
        /// The value is stored only when the spinner accepts its index, and a stored selection also
        /// overwrites the point code with the type text.
        /// </summary>
        public string SelectedCrossSectionTypeItem
        {
            get
            {
                return selectedCrossSectionTypeItem;
            }
            set
            {
                if (crossSectionType.SetSpinnerSelection(CrossSectionTypeItems.GetConstIndex (value)))
                {
                    selectedCrossSectionTypeItem = value;
                    pointCode.Text = SelectedCrossSectionTypeItem;
                }
            }
        }
        #endregion
        #region override from Android.App.Fragment

        #region OnActivityResult
        /// <summary>
        /// Both road requests load the returned road by name, and the cross-section request loads
        /// the returned section; non-OK results and other codes are ignored.
        /// </summary>
        public override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.cross_section_survey_road_define || requestCode == AtomRequestCode.cross_section_survey_road_select)
                {
                    if (resultCode == Result.Ok)
                    {
                        NamePoco poco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
                        LoadRoad(poco);
                    }
                }

                else if (requestCode == AtomRequestCode.cross_section_survey_select)
				{
					if (resultCode == Result.Ok)
					{
						NamePoco poco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey));
						LoadCrossSection(poco);
					}
				}
            }
            catch (Exception ex)
            {
                Log.Logger<SurveyCrossSectionOperationFragment>(this).Error(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// A null result leaves the fields unchanged; otherwise the station control takes the
        /// road's range and step and moves to the start station.
        /// </summary>
        private void LoadRoad(NamePoco poco)
        {
            this.roadPoco = PlateauService.roadService.OpenRoad(poco);
            if (roadPoco != null)
            {
                roadName.Text = roadPoco.Name;
                station.Min = roadPoco.StartStation;
                station.Max = roadPoco.EndStation;
                station.Station = roadPoco.StartStation;
                station.Inteval = roadPoco.Interval;
            }
        }

        /// <summary>
        /// Road text and LoadRoad come first because LoadRoad moves the station to the road start;
        /// the section's own station is applied last.
        /// </summary>
        private void LoadCrossSection(NamePoco poco)
        {
            this.crossSectionPoco = PlateauService.roadService.OpenCrossSection(poco);
            if (crossSectionPoco != null)
            {
                name.Text = crossSectionPoco.Name;
                roadName.Text = crossSectionPoco.RoadName;
                if (!string.IsNullOrWhiteSpace(crossSectionPoco.RoadName))
                {
                    LoadRoad(new NamePoco() { Name = crossSectionPoco.RoadName });
                }
                else
                {
                    // Clears the road when the section has none, so no stale road stays attached.
                    roadPoco = null;
                }
                station.Station = crossSectionPoco.Station;
            }
        }
        #endregion

        #endregion

        #region save
        /// <summary>
        /// Called by the host; a blank point name keeps the job's previous one, and
        /// LastCrossSection is written even when it is null.
        /// </summary>
        public void SaveJob()
        {
            if (jobPoco != null)
            {
                if (!string.IsNullOrWhiteSpace(pointName.Text))
                {
                    jobPoco.LastPointNameSurvey = pointName.Text;
                }
                jobPoco.LastCrossSection = crossSectionPoco;
                PlateauService.jobService.Save(jobPoco);
            }
        }

        #endregion
        #endregion
        #endregion
    }
}
