/*
 * Runs an optical total-station survey screen in one of the three survey types it branches on:
 * single topo points, offset points, or repeated rounds of backsight and foresight readings. The
 * type is read from JSON in the start intent. Setup follows the base-activity hooks: views are
 * found, lists filled, settings read and handlers attached. A measure press that passes validation
 * starts an asynchronous instrument measurement, and its continuation runs on the UI context and
 * hands the reading to the save path for the current mode. Angle offsets take two shots, holding
 * the first as a reference until the second arrives. Rounds mode keeps round index, foresight
 * index, face and point type in fields that a state machine advances after each accepted reading,
 * storing readings in per-round slots.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Android.Widget;
using Services.Pcl.Utils;
using Trimble.Ems.Definition;
using Base.Droid.Methods;
using Base.Droid.CustomViews;
using Android.Content;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;
using App.Droid.Methods;
using Android.Text;
using System.Linq;
using App.Droid.Utils;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Trimble.Ems.Cross.Mathematic;
using System.Threading.Tasks;
using System.Globalization;
using Services.Pcl;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Activities
{
    /// <summary>
    /// Portrait only. The listed configuration changes are handled by the activity itself instead
    /// of recreating it, so the measurement state held in fields (pending offset reference, round
    /// counters, face) survives keyboard, locale, size and layout-direction changes.
    /// </summary>
    [Activity(Label = "SurveyOpticalActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Locale | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class SurveyOpticalActivity : AtomBaseActivity
    {
        /// <summary>
        /// Result display. The coordinate rows are filled by ShowPosition only for full
        /// measurements or offset points, and FindViews hides them completely in rounds mode.
        /// </summary>
        DistanceTextView north, east, elevation;
        AngleTextView ha, va;
        DistanceTextView sd;
        /// <summary>
        /// ShowPosition fills these precision views, but FindViews hides their rows in every mode,
        /// so their values are never visible on this screen.
        /// </summary>
        AngleTextView haPrecision, vaPrecision;
        DistanceTextView sdPrecision;

        /// <summary>
        /// Offset controls. The type row is shown only in offset mode, and the three distance rows
        /// only while the location type is selected.
        /// </summary>
        TableRow offsetTypeRow;
        Spinner offsetSurveyType;
        TableRow leftRightOffsetRow;
        DistanceEditText leftRightOffset;
        TableRow backwardForwardOffsetRow;
        DistanceEditText backwardForwardOffset;
        TableRow downUpOffsetRow;
        DistanceEditText downUpOffset;
        TableRow pointNameRow;
        EditText pointName;
        TableRow pointCodeRow;
        AutoCompleteTextView pointCode;
        /// <summary>
        /// Backing list for the offset-type spinner. The class compares the selection against
        /// localized resource strings, not indexes, so these four strings are the keys that pick
        /// the offset formula, creation type and button labels.
        /// </summary>
        List<string> offsetSurveyTypeItems = new List<string>();
        DistanceEditText targetHeight;

        /// <summary>
        /// Backing list for the code suggestions. It is filled from the job's code list in
        /// InitConfig and grows when SavePointCode records a new code.
        /// </summary>
        List<PointCode> pointCodeItems = new List<PointCode>();

        /// <summary>
        /// Display strings for the instrument's supported measurement types. They are converted
        /// back to MeasurementType with AtomTypeParseMethods when a measurement starts.
        /// </summary>
        List<string> measureMethodItems = new List<string>();
        Spinner measureMethod;

        /// <summary>
        /// Rows for point type, face and round number, shown only in rounds mode.
        /// </summary>
        TableRow pointTypeRow;
        TextView pointType;
        TableRow faceRow;
        TextView face;
        TableRow roundRow;
        TextView round;

        /// <summary>
        /// cancel, endFace and viewResult start hidden. cancel appears while an angle-offset
        /// reference is pending, endFace during round 0 of rounds mode, and viewResult once the
        /// whole set of rounds is completed.
        /// </summary>
        Button cancel;
        Button endFace;
        Button viewResult;
        Button measure;

        /// <summary>
        /// Adapters tied to the three backing lists. Items are added through BaseCollectionMethods
        /// so that list and adapter change together, and DestroyObjects disposes them.
        /// </summary>
        ArrayAdapter<string> offsetSurveyTypeAdapter;
        ArrayAdapter<string> measureMethodAdapter;
        ArrayAdapter<PointCode> pointCodeAdapter;

        /// <summary>
        /// Parameter from the start intent. surveyType chooses the mode for the activity's whole
        /// life, and purpose decides whether the first saved point is returned to the caller.
        /// </summary>
        SurveyOpticalParam surveyParam;
        /// <summary>
        /// Active job. It provides the point-code history, the dataset list used on save and the
        /// last point name, and SaveJob writes it back.
        /// </summary>
        JobPoco jobPoco;
        /// <summary>
        /// Station setup of the active job. It supplies the station coordinates, instrument height,
        /// combined scale factor and backsight orientation used by every computation and saved
        /// point. It stays null when there is no active job.
        /// </summary>
        OpticalStation stationSetup;

        /// <summary>
        /// Filled by reference together with crs, then passed to the data service with each save.
        /// </summary>
        bool isGridCoor;

        /// <summary>
        /// Modal progress dialog shown while the instrument measures. Its cancel callback asks the
        /// instrument to stop.
        /// </summary>
        ProgressDialogView progressMeasuring;

        /// <summary>
        /// Coordinate system of the active job, given to the data service on each save.
        /// </summary>
        Trimble.Ems.Lsi.ICrs crs;
        /// <summary>
        /// Rounds configuration: face order, observation order, backsight inclusion, round count
        /// and TwoCDiscrepancy tolerance. NumberOfRounds is also raised in place when the result
        /// screen asks for another round.
        /// </summary>
        MeasureRoundsSettings measureRoundsSettings;
        /// <summary>
        /// Face order for topo and offset surveys. It is read at start and again after the settings
        /// screen returns OK, and stays null in rounds mode.
        /// </summary>
        OpticalSurveySettings opticalSurveySettings;
        /// <summary>
        /// Becomes true on the first accepted rounds reading and is not cleared here. It is sent to
        /// the rounds settings screen as IsOn.
        /// </summary>
        bool isMeasuringRounds;
        /// <summary>
        /// Zero-based index into measureRoundsDatas of the round being measured. After the last
        /// round completes, it sits one past the last round.
        /// </summary>
        int currentRoundIndex;
        /// <summary>
        /// Position in round 0's ForesightsF1 list of the foresight that the next reading belongs
        /// to. Depending on face and observation order it counts up or down.
        /// </summary>
        int currentForesightIndex;
        /// <summary>
        /// Face the next rounds reading must be on. A reading whose VA gives the other face is
        /// refused before it is stored.
        /// </summary>
        FaceType faceType = FaceType.Face1;
        /// <summary>
        /// One slot per round, created empty in InitializeMeasureRounds. Round 0's entries define
        /// the names, codes and methods that later rounds copy.
        /// </summary>
        List<MeasureRoundsData> measureRoundsDatas;

        /// <summary>
        /// Face-1 reading held by reference across MeasureWithFace calls until its face-2 partner
        /// is measured.
        /// </summary>
        PointPoco f1Point;
        /// <summary>
        /// First shot of an angle offset. It is set by MeasureRefPointAngleOffset and read when the
        /// second shot is computed and saved.
        /// </summary>
        PointPoco offsetRefPoint;
        /// <summary>
        /// Location offsets, with left/right and in/out already multiplied by the combined scale
        /// factor. They are set on the measure press and used later in SavePoint, after the
        /// asynchronous measurement returns.
        /// </summary>
        double offsetLR;
        double offsetIO;
        double offsetDU;
        /// <summary>
        /// Method of the shot in flight. ShowPosition, the FIXED flag in SavePoint and
        /// GetFinalPoint read it after the result returns, so it must be set before MeasureAsync is
        /// called.
        /// </summary>
        MeasurementType measurementType;
        /// <summary>
        /// True once every round is measured. Exit uses it to pick the closing message, and the
        /// result screen can reset it.
        /// </summary>
        bool isCompleted;

        protected override void SetContentView()
        {
            this.SetContentView(Resource.Layout.survey_optical);
        }

        /// <summary>
        /// surveyParam is deserialized before anything else because the title, the action list and
        /// the action-bar layout depend on the survey type. It is also set before base.Initialize
        /// is called, and FindViews and InitConfig in this class read it.
        /// </summary>
        protected override void Initialize()
        {
            // The caller passes the parameter as JSON under NavToKey. Its surveyType and purpose
            // are read throughout the activity.
            surveyParam = JsonConvert.DeserializeObject<SurveyOpticalParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));

            if (this.ActionBar != null)
            {
                // Each of the three survey types gets its own title, with the active job passed
                // along for the action bar.
                if (this.surveyParam.surveyType == SurveyOpticalType.TopoPoint)
                {
                    AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.actionbar_title_survey_topo_point), PlateauService.jobService.ActiveJob);
                }
                else if (this.surveyParam.surveyType == SurveyOpticalType.Offset)
                {
                    AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.actionbar_title_optical_survey_offset), PlateauService.jobService.ActiveJob);
                }
                else if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds)
                {
                    AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.actionbar_title_survey_measure_rounds), PlateauService.jobService.ActiveJob);
                }

                this.actions = new List<CustomViewAction>();
                // Offset surveys have no settings action, because they use the optical survey
                // settings read at start.
                if (this.surveyParam.surveyType != SurveyOpticalType.Offset)
                {
                    this.actions.Add(new CustomViewAction(Resource.Mipmap.Setting, ShowSetting));
                }
                this.actions.Add(new CustomViewAction(Resource.Mipmap.Eye, ShowPreview));
                this.actions.Add(new CustomViewAction(Resource.Mipmap.Map, ShowMap));
                // Offset mode uses a different action-bar layout from the other two modes.
                this.actionViewList = BaseActionBarMethods.setActionBarCustomView(this, this.ActionBar, this.surveyParam.surveyType == SurveyOpticalType.Offset ? Resource.Layout.actionbar_optical_count : Resource.Layout.actionbar_optical, this.actions);
            }

            base.Initialize();
        }

        /// <summary>
        /// The station setup and crs are not read again here, only the job object.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            // The job is re-read on resume, because other screens may have replaced it.
            jobPoco = PlateauService.jobService.GetActiveJob();
        }

        /// <summary>
        /// Removes the handlers attached in InitViews and InitConfig. The target-service handler is
        /// removed in every mode; removing a delegate that was never added to a C# event does
        /// nothing.
        /// </summary>
        protected override void DestroyEvents()
        {
            PlateauService.targetService.OnTargetChanged -= new Action<OpticalTarget>(TargetService_OnTargetChanged);
            if (offsetSurveyType != null)
            {
                this.offsetSurveyType.ItemSelected -= new EventHandler<AdapterView.ItemSelectedEventArgs>(offsetSurveyType_ItemSelected);
            }

            if (pointCode != null)
            {
                this.pointCode.TextChanged -= new EventHandler<TextChangedEventArgs>(surveyPointCode_TextChanged);
                this.pointCode.ItemClick -= new EventHandler<AdapterView.ItemClickEventArgs>(surveyPointCode_ItemClick);
                this.pointCode.Click -= new EventHandler(surveyPointCode_Click);
                this.pointCode.LongClick -= new EventHandler<View.LongClickEventArgs>(surveyPointCode_LongClick);
            }
            if (this.measureMethod != null)
            {
                this.measureMethod.ItemSelected -= new EventHandler<AdapterView.ItemSelectedEventArgs>(MeasureMethod_ItemSelected);
            }
            if (this.measure != null)
            {
                this.measure.Click -= new EventHandler(surveyMeasure_Click);
            }
            if (this.cancel != null)
            {
                this.cancel.Click -= new EventHandler(Cancel_Click);
            }
            if (this.endFace != null)
            {
                this.endFace.Click -= new EventHandler(EndFace_Click);
            }
        }

        /// <summary>
        /// Releases the adapters created in FindViews.
        /// </summary>
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(offsetSurveyTypeAdapter);
            BaseDisposeMethods.DisposeAdapter(measureMethodAdapter);
            BaseDisposeMethods.DisposeAdapter(pointCodeAdapter);

            // Dismissed so the dialog does not outlive the activity.
            if (progressMeasuring != null) progressMeasuring.Dismiss();
        }

        /// <summary>
        /// Looks up every view and binds the spinner and autocomplete adapters to their backing
        /// lists. The lists are still empty here and are filled in InitFields and InitConfig
        /// through the adapter helpers.
        /// </summary>
        protected override void FindViews()
        {
            north = this.viewList.FindViewById<DistanceTextView>(this, Resource.Id.optical_north);
            east = this.viewList.FindViewById<DistanceTextView>(this, Resource.Id.optical_east);
            elevation = this.viewList.FindViewById<DistanceTextView>(this, Resource.Id.optical_elevation);
            // Rounds mode records raw angle readings for later reduction, so the coordinate rows
            // are hidden.
            if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds)
            {
                (north.Parent as View).Visibility = ViewStates.Gone;
                (east.Parent as View).Visibility = ViewStates.Gone;
                (elevation.Parent as View).Visibility = ViewStates.Gone;
            }
            ha = this.viewList.FindViewById<AngleTextView>(this, Resource.Id.optical_ha);
            va = this.viewList.FindViewById<AngleTextView>(this, Resource.Id.optical_va);
            sd = this.viewList.FindViewById<DistanceTextView>(this, Resource.Id.optical_sd);
            // The precision views are looked up so ShowPosition can write to them, but their rows
            // are hidden right after.
            haPrecision = this.viewList.FindViewById<AngleTextView>(this, Resource.Id.optical_ha_precision);
            vaPrecision = this.viewList.FindViewById<AngleTextView>(this, Resource.Id.optical_va_precision);
            sdPrecision = this.viewList.FindViewById<DistanceTextView>(this, Resource.Id.optical_sd_precision);
            (haPrecision.Parent as View).Visibility = ViewStates.Gone;
            (vaPrecision.Parent as View).Visibility = ViewStates.Gone;
            (sdPrecision.Parent as View).Visibility = ViewStates.Gone;


            // The offset-type spinner gets its adapter here, while its four entries are added in
            // InitFields.
            offsetTypeRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_offset_type_row);
            offsetSurveyType = this.viewList.FindViewById<Spinner>(this, Resource.Id.optical_offset_type);
            offsetSurveyTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.Listitem_Spinner, OffsetSurveyTypeItems);
            offsetSurveyTypeAdapter.SetDropDownViewResource(Resource.Layout.Listitem_Spinner_Dropdown);
            offsetSurveyType.Adapter = offsetSurveyTypeAdapter;
            leftRightOffsetRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_lr_offset_row);
            leftRightOffset = this.viewList.FindViewById<DistanceEditText>(this, Resource.Id.optical_lr_offset);
            backwardForwardOffsetRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_bf_offset_row);
            backwardForwardOffset = this.viewList.FindViewById<DistanceEditText>(this, Resource.Id.optical_bf_offset);
            downUpOffsetRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_du_offset_row);
            downUpOffset = this.viewList.FindViewById<DistanceEditText>(this, Resource.Id.optical_du_offset);

            pointNameRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_pointName_row);
            pointName = this.viewList.FindViewById<EditText>(this, Resource.Id.optical_survey_ptName);
            // Focus starts on the point name, the field most often edited before a shot.
            pointName.RequestFocus();
            pointCodeRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_pointCode_row);
            this.pointCode = this.viewList.FindViewById<AutoCompleteTextView>(this, Resource.Id.optical_survey_ptCode);
            // Suggestions use the platform's one-line drop-down layout, and the display text of
            // each item comes from PointCode's string form.
            pointCodeAdapter = new ArrayAdapter<PointCode>(this, global::Android.Resource.Layout.SimpleDropDownItem1Line, this.PointCodeItems);
            this.pointCode.Adapter = pointCodeAdapter;
            targetHeight = this.viewList.FindViewById<DistanceEditText>(this, Resource.Id.optical_survey_targetHeight);

            measureMethod = this.viewList.FindViewById<Spinner>(this, Resource.Id.optical_survey_method);
            measureMethodAdapter = new ArrayAdapter<string>(this, Resource.Layout.Listitem_Spinner, MeasureMethodItems);
            measureMethodAdapter.SetDropDownViewResource(Resource.Layout.Listitem_Spinner_Dropdown);
            measureMethod.Adapter = measureMethodAdapter;

            pointTypeRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_survey_ptType_row);
            pointType = this.viewList.FindViewById<TextView>(this, Resource.Id.optical_survey_ptType);
            faceRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_survey_face_row);
            face = this.viewList.FindViewById<TextView>(this, Resource.Id.optical_survey_face);
            roundRow = this.viewList.FindViewById<TableRow>(this, Resource.Id.optical_survey_round_row);
            round = this.viewList.FindViewById<TextView>(this, Resource.Id.optical_survey_round);
            cancel = this.viewList.FindViewById<Button>(this, Resource.Id.optical_survey_cancel);
            // Buttons that belong to a particular state start hidden and are shown by the code
            // that enters that state.
            cancel.Visibility = ViewStates.Gone;
            endFace = this.viewList.FindViewById<Button>(this, Resource.Id.optical_survey_end_face);
            endFace.Visibility = ViewStates.Gone;
            viewResult = this.viewList.FindViewById<Button>(this, Resource.Id.optical_survey_view_result);
            viewResult.Visibility = ViewStates.Gone;
            measure = this.viewList.FindViewById<Button>(this, Resource.Id.optical_survey_measure);
        }

        /// <summary>
        /// Creates the progress dialog and fills the offset-type list. Both are needed before
        /// InitConfig and the first measurement.
        /// </summary>
        protected override void InitFields()
        {
            progressMeasuring = new ProgressDialogView(this, Resource.String.status_measure, true, false, (o, e) =>
            {
                // Cancelling from the dialog asks the instrument to stop. Success is toasted on
                // the UI context, while failure is silent.
                PlateauService.totalStationService.CancelMeasureAsync().ContinueWith(x =>
                {
                    // Only a task that ran to completion with a successful result shows the toast.
                    // A faulted or cancelled task, or an unsuccessful result, gives no feedback.
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result.IsSuccess())
                    {
                        this.ToastShow(Resource.String.msg_cancel_measure_success, ToastLength.Short);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());

            });

            // The four types are added in a fixed order: distance, horizontal angle, vertical
            // angle, location. Nothing here selects one, so SelectedOffsetSurveyTypeItem stays
            // null until its setter runs from an ItemSelected event.
            BaseCollectionMethods.CollectionViewClear(OffsetSurveyTypeItems, offsetSurveyTypeAdapter);
            BaseCollectionMethods.CollectionViewAdd(OffsetSurveyTypeItems, offsetSurveyTypeAdapter, this.Resources.GetString(Resource.String.page_survey_optical_offset_type_distance));
            BaseCollectionMethods.CollectionViewAdd(OffsetSurveyTypeItems, offsetSurveyTypeAdapter, this.Resources.GetString(Resource.String.page_survey_optical_offset_type_horizontal_angle));
            BaseCollectionMethods.CollectionViewAdd(OffsetSurveyTypeItems, offsetSurveyTypeAdapter, this.Resources.GetString(Resource.String.page_survey_optical_offset_type_vertical_angle));
            BaseCollectionMethods.CollectionViewAdd(OffsetSurveyTypeItems, offsetSurveyTypeAdapter, this.Resources.GetString(Resource.String.page_survey_optical_offset_type_location));
        }

        /// <summary>
        /// Applies the per-mode visibility and settings, fills the measurement methods, then loads
        /// the job-dependent state. Everything runs in one try block, so an exception part way
        /// leaves the later steps undone and is only logged.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                if (this.surveyParam.surveyType == SurveyOpticalType.TopoPoint)
                {
                    SetOffsetSurveyVisiblity(false);
                    this.pointTypeRow.Visibility = ViewStates.Gone;
                    this.faceRow.Visibility = ViewStates.Gone;
                    this.roundRow.Visibility = ViewStates.Gone;
                    (this.targetHeight.Parent as View).Visibility = ViewStates.Gone;
                    // Topo and offset modes read the optical survey settings. Rounds mode reads
                    // the rounds settings instead, so opticalSurveySettings stays null there.
                    this.opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                }
                else if (this.surveyParam.surveyType == SurveyOpticalType.Offset)
                {
                    SetOffsetSurveyVisiblity(true);
                    this.pointTypeRow.Visibility = ViewStates.Gone;
                    this.faceRow.Visibility = ViewStates.Gone;
                    this.roundRow.Visibility = ViewStates.Gone;
                    (this.targetHeight.Parent as View).Visibility = ViewStates.Gone;
                    this.opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                }
                else if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds)
                {
                    // Only rounds mode follows target changes. DestroyEvents unsubscribes in every
                    // mode.
                    PlateauService.targetService.OnTargetChanged += TargetService_OnTargetChanged;
                    // Rounds mode hides the offset rows and shows the point-type, face, round and
                    // target-height rows, which the other modes hide.
                    SetOffsetSurveyVisiblity(false);
                    this.pointTypeRow.Visibility = ViewStates.Visible;
                    this.faceRow.Visibility = ViewStates.Visible;
                    this.roundRow.Visibility = ViewStates.Visible;
                    (this.targetHeight.Parent as View).Visibility = ViewStates.Visible;
                    // The list is created empty here and filled with one slot per round by
                    // InitializeMeasureRounds below.
                    measureRoundsDatas = new List<MeasureRoundsData>();
                    this.measureRoundsSettings = PlateauService.surveyService.GetMeasureRoundsSettings();
                    // Invariant culture keeps the decimal point as the view's parser expects.
                    this.targetHeight.DistanceText = PlateauService.targetService.GetTarget().TargetHight.ToString(CultureInfo.InvariantCulture);
                }

                // Methods come from the connected instrument, so the spinner only offers types
                // that instrument reports.
                var list = PlateauService.totalStationService.ListSupportedMeasurementTypes();
                // The list is cleared before filling, so a second call does not duplicate entries.
                BaseCollectionMethods.CollectionViewClear(MeasureMethodItems, measureMethodAdapter);
                BaseCollectionMethods.CollectionViewAddRange(MeasureMethodItems, measureMethodAdapter, list.Select(x => AtomTypeParseMethods.GetOpticalMeasureMethodString(this.Resources, (MeasurementType)x)).ToList());
                // Defaults to the second supported measurement type. The instrument must report at
                // least two.
                SelectedMeasureMethodItem = MeasureMethodItems[1];
                // The job is read here as well as in OnResume, so the code below has it on first
                // start.
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    // Read before InitializeMeasureRounds, which needs the station's backsight
                    // point to prefill the first target.
                    stationSetup = PlateauService.jobService.GetStationSetup(jobPoco);
                    if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds)
                    {
                        // Needs both measureRoundsSettings and stationSetup, which are set above
                        // in this order.
                        InitializeMeasureRounds();
                    }

                    // isGridCoor is set by the call, and SavePoint later needs it together with
                    // crs.
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);
                    // Topo and offset modes start from the job's last name and code. Rounds mode
                    // leaves the fields to InitializeMeasureRounds.
                    if (this.surveyParam.surveyType != SurveyOpticalType.MeasureRounds)
                    {
                        // Starts from the last name surveyed in the job. After each save
                        // DoAfterSavePoint prepares the next name from it.
                        pointName.Text = jobPoco.LastPointNameSurvey;
                        pointName.SetEditTextCursorEnd();
                        // Codes are listed most used first, so they are sorted in descending
                        // UsedTimes order.
                        jobPoco.PtCodeList.Sort(delegate (PointCode i1, PointCode i2) { return i2.UsedTimes.CompareTo(i1.UsedTimes); });
                        // The sort works in place on the job's own list, so the job keeps the new
                        // order and not just the suggestion list.
                        BaseCollectionMethods.CollectionViewAddRange(PointCodeItems, pointCodeAdapter, jobPoco.PtCodeList);
                        // Restores the job's current code, if it has one, as the default for the
                        // next point.
                        if (jobPoco.PtCode != null)
                            pointCode.Text = jobPoco.PtCode.Name;
                    }
                }
                else
                {
                    // Without an active job, stationSetup and crs stay unset and the user only
                    // sees this alert.
                    BasePopupMethods.AlertOK(this, Resource.String.error_no_active_job);
                }
            }
            catch (System.Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Keeps the target-height field in step when the active target changes elsewhere. It is
        /// subscribed only in rounds mode, and invariant culture gives the decimal point the view
        /// parses.
        /// </summary>
        private void TargetService_OnTargetChanged(OpticalTarget obj)
        {
            targetHeight.DistanceText = obj.TargetHight.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Attaches the UI handlers once the views and lists are ready. DestroyEvents removes them
        /// again.
        /// </summary>
        protected override void InitViews()
        {
            offsetSurveyType.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(offsetSurveyType_ItemSelected);

            pointCode.TextChanged += new EventHandler<TextChangedEventArgs>(surveyPointCode_TextChanged);
            pointCode.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(surveyPointCode_ItemClick);
            pointCode.Click += new EventHandler(surveyPointCode_Click);
            pointCode.LongClick += new EventHandler<View.LongClickEventArgs>(surveyPointCode_LongClick);
            measureMethod.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(MeasureMethod_ItemSelected);
            measure.Click += new EventHandler(surveyMeasure_Click);
            cancel.Click += new EventHandler(Cancel_Click);
            endFace.Click += new EventHandler(EndFace_Click);
            // viewResult is wired here, but DestroyEvents does not list it among the handlers it
            // removes.
            viewResult.Click += new EventHandler(ViewResult_Click);
        }

        /// <summary>
        /// Opens the rounds result screen. Any exception is logged and the screen stays where it
        /// is.
        /// </summary>
        private void ViewResult_Click(object sender, EventArgs e)
        {
            try
            {
                ViewMeaureRoundsResult();
            }
            catch(Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Sends the whole rounds list to the result screen as JSON. The reply (add a round, cancel
        /// with deletions, or completed) comes back in OnActivityResult under the same request
        /// code.
        /// </summary>
        private void ViewMeaureRoundsResult()
        {
            MeasureRoundsResultParam param = new MeasureRoundsResultParam();
            param.MeasureRoundsDatas = measureRoundsDatas;
            param.ViewMeasureRoundsResultType = ViewMeasureRoundsResultType.None;
            // The result screen receives this activity's type, which it can use to navigate back
            // here.
            param.typeActivity = this.GetType();
            Intent intent = new Intent(this, typeof(MeasureRoundsResultActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            // ClearTop with SingleTop reuses an existing result screen instead of stacking another
            // copy.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivityForResult(intent, AtomRequestCode.survey_optical_measure_rounds_result);
        }

        /// <summary>
        /// Closes the open-ended first face of round 0. The number of foresights taken so far
        /// becomes fixed, the next target is filled from round 0's data, the fields are locked, and
        /// the state moves on according to the face order.
        /// </summary>
        private void EndFace_Click(object sender, EventArgs e)
        {
            try
            {
                // Under this order, face 2 opens every round, so ending the face is refused until
                // at least one round has been measured.
                if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2 && faceType == FaceType.Face2)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.msg_must_measure_at_least_1_round);
                    return;
                }

                // Fills the name, code and method from round 0 for the point that will be sighted
                // next, and locks them. Later rounds must reuse the point set defined in round 0.
                if(measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace && measureRoundsSettings.ObervationOrder == ObervationOrder.ForesightsThenBacksight)
                {
                    // Starts the reverse walk at the last foresight taken in round 0, because the
                    // foresights-then-backsight order measures face 2 from the end back to the
                    // first.
                    currentForesightIndex = measureRoundsDatas[0].ForesightsF1.Count - 1;
                    this.pointName.Text = measureRoundsDatas[0].ForesightsF1[currentForesightIndex].Name;
                    this.pointCode.Text = measureRoundsDatas[0].ForesightsF1[currentForesightIndex].Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, measureRoundsDatas[0].ForesightsF1[currentForesightIndex].MeasurementType);
                }
                else if (measureRoundsSettings.BacksightIncluded)
                {
                    // With a backsight included, every other order goes back to round 0's
                    // backsight as the next target.
                    OpticalPointType = OpticalPointType.Backsight;
                    this.pointName.Text = measureRoundsDatas[0].BacksightF1.Name;
                    this.pointCode.Text = measureRoundsDatas[0].BacksightF1.Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, measureRoundsDatas[0].BacksightF1.MeasurementType);
                }
                else
                {
                    // With no backsight, the next target is round 0's first foresight.
                    this.pointName.Text = measureRoundsDatas[0].ForesightsF1[0].Name;
                    this.pointCode.Text = measureRoundsDatas[0].ForesightsF1[0].Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, measureRoundsDatas[0].ForesightsF1[0].MeasurementType);
                }

                // Once the face is ended, the set of points is fixed, so name, code and method can
                // no longer be edited.
                this.pointName.Enabled = false;
                this.pointCode.Enabled = false;
                this.measureMethod.Enabled = false;
                if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1)
                {
                    // AlwaysStartOnF1 closes round 0 here and begins round 1 from the first
                    // foresight on face 1.
                    currentForesightIndex = 0;
                    // RoundNext finishes round 0. Its handler advances the round and may also load
                    // the first target again.
                    RoundNext();
                }
                else if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace)
                {
                    // With backsight-then-foresights order, face 2 walks the foresights from the
                    // start, so the index is reset. Foresights-then-backsight already set the
                    // index to the last foresight above.
                    if (measureRoundsSettings.ObervationOrder == ObervationOrder.BacksightThenForesights)
                    {
                        currentForesightIndex = 0;
                    }
                    // For opposite faces, ending the face switches to the other face inside the
                    // same round rather than starting a new round.
                    ChangeFace();
                }
                else if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2)
                {
                    currentForesightIndex = 0;
                    // As under AlwaysStartOnF1, ending the face closes round 0 and the next round
                    // starts from foresight 0.
                    RoundNext();
                }
                // The end-face button is only for closing the open-ended first round; it is hidden
                // until SurveySavePointMeasureRound shows it again.
                this.endFace.Visibility = ViewStates.Gone;
            }
            catch(Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // Drops a pending angle-offset reference. Returning the button label to measure is
            // what makes the next press a new reference shot. offsetRefPoint stays set until the
            // next reference replaces it.
            this.cancel.Visibility = ViewStates.Gone;
            this.measure.Text = this.Resources.GetString(Resource.String.button_measure);
            this.offsetSurveyType.Enabled = true;
        }

        /// <summary>
        /// Sends a user pick through the SelectedMeasureMethodItem setter, so the stored string and
        /// the spinner selection stay in step.
        /// </summary>
        private void MeasureMethod_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The setter is called only when the picked position differs from the index held
                // in the spinner's Tag.
                if ((int)(sender as Spinner).Tag != e.Position || (object)(sender as Spinner).Tag == null)
                {
                    SelectedMeasureMethodItem = MeasureMethodItems[e.Position];
                }
            }
            catch(Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern as the method spinner: the pick goes through SelectedOffsetSurveyTypeItem,
        /// whose setter also toggles the three distance rows.
        /// </summary>
        private void offsetSurveyType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (object)(sender as Spinner).Tag == null)
                {
                    SelectedOffsetSurveyTypeItem = OffsetSurveyTypeItems[e.Position];
                }
            }
            catch(Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Long-pressing the code field offers to delete the typed code from the suggestions, from
        /// the job's code list and as the job's current code. The change reaches storage only when
        /// SaveJob runs later.
        /// </summary>
        private void surveyPointCode_LongClick(object sender, View.LongClickEventArgs e)
        {
            BasePopupMethods.AlertConfirm(this, Resource.String.confirm_title_tip, Resource.String.msg_delete_point_code_history, () =>
            {
                try
                {
                    // Looks the code up by the exact text in the field, not by a selected list
                    // position.
                    var item = PointCodeItems.GetPocobyName(pointCode.Text);
                    // Nothing is removed when the typed text matches no stored code.
                    if (item.IsNullNamePoco()) return true;
                    BaseCollectionMethods.CollectionViewRemove(PointCodeItems, pointCodeAdapter, item);
                    // Only the first entry with a matching name is removed from the job's list.
                    for (int i = 0; i < jobPoco.PtCodeList.Count; i++)
                    {
                        if (pointCode.Text == jobPoco.PtCodeList[i].Name)
                        {
                            jobPoco.PtCodeList.RemoveAt(i);
                            break;
                        }
                    }
                    // Deleting the current code also clears it as the job's current code, so it is
                    // not restored next time.
                    if (jobPoco.PtCode != null && jobPoco.PtCode.Name == pointCode.Text) jobPoco.PtCode = null;
                    // Clearing the field afterwards means the deleted code is not saved with the
                    // next point.
                    pointCode.Text = string.Empty;
                }
                catch (Exception ex)
                {
                    Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
                }
                return true;
            });
        }

        private void surveyPointCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (isDisposed) return;

                RunOnUiThread(() =>
                {
                    foreach (var item in PointCodeItems)
                    {
                        if (e.Text.ToString() == item.Name) return;
                    }
                });
            }
            catch (Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Tapping the field opens the full suggestion list, so a stored code can be picked without
        /// typing.
        /// </summary>
        private void surveyPointCode_Click(object sender, EventArgs e)
        {
            try
            {
                (sender as AutoCompleteTextView).ShowDropDown();
            }
            catch (Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// A picked suggestion is looked up by its displayed text and kept as
        /// SelectedPointCodeItems.
        /// </summary>
        private void surveyPointCode_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                if ((int)(sender as AutoCompleteTextView).Tag != e.Position || (object)(sender as AutoCompleteTextView).Tag == null)
                    SelectedPointCodeItems = PointCodeItems.GetPocobyName((e.View as TextView).Text);
            }
            catch (Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Shared entry point for the measure button and the volume-down key. It either takes the
        /// second shot of a pending angle offset, or validates inputs and starts a new measurement.
        /// Any exception shows the measure-failed popup and is logged.
        /// </summary>
        private void surveyMeasure_Click(object sender, EventArgs e)
        {
            try
            {
                // The keyboard is hidden first so the progress dialog and result popups are not
                // covered.
                this.HideKeyboard(this.CurrentFocus);
                // The button label doubles as state. Any label other than "measure" means the
                // reference point is already held, so this press takes the second, angle-only
                // shot.
                if (this.measure.Text != this.Resources.GetString(Resource.String.button_measure))
                {
                    MeasureOffset();
                    return;
                }
                else
                {
                    // The name is only validated while editable. Locked names come from round 0 or
                    // the backsight.
                    if (this.pointName.Enabled && BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, this.pointName.Text, Resource.String.msg_point_name_empty)) return;
                    // Rounds need a target height, because it is written back to the active target
                    // before each save.
                    if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds && BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, this.targetHeight.DistanceText, Resource.String.msg_target_height_empty)) return;
                    // Only offset mode has extra validation, and only for the location type, which
                    // needs the three typed distances.
                    if (this.surveyParam.surveyType == SurveyOpticalType.Offset)
                    {
                        if (selectedOffsetSurveyTypeItem == this.Resources.GetString(Resource.String.page_survey_optical_offset_type_location))
                        {
                            // All three offsets are required, so a zero offset has to be typed as
                            // 0 rather than left blank.
                            if (leftRightOffset.DistanceText.IsNullWhiteSpaceOrNaN() || backwardForwardOffset.DistanceText.IsNullWhiteSpaceOrNaN() || downUpOffset.DistanceText.IsNullWhiteSpaceOrNaN())
                            {
                                BasePopupMethods.AlertOK(this, Resource.String.msg_enter_all_offset_values);
                                return;
                            }

                            // Horizontal offsets are scaled by the combined scale factor so they
                            // match grid distances. For example, 10 m × 0.9996 = 9.996 m.
                            offsetLR = leftRightOffset.DistanceText.DoubleParse() * this.stationSetup.CombineScaleFactor;
                            // In/out is a horizontal distance too, so it gets the same scale
                            // factor as left/right.
                            offsetIO = backwardForwardOffset.DistanceText.DoubleParse() * this.stationSetup.CombineScaleFactor;
                            // The vertical offset is left unscaled because the combined factor
                            // only applies to horizontal distance.
                            offsetDU = downUpOffset.DistanceText.DoubleParse();
                        }
                    }

                    // Reached in every mode once validation passes. The reading comes back through
                    // SurveySavePoint.
                    Measure();
                }
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(this, Resource.String.msg_measure_failed);
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Takes the second shot of an angle offset. The instruction text depends on the offset
        /// type, and the instrument is triggered only after the user confirms it.
        /// </summary>
        private void MeasureOffset()
        {
            int id = 0;

            // The offset spinner is disabled while a reference is pending, so the type here is the
            // one the reference was taken with.
            if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_distance))
            {
                id = Resource.String.msg_distance_offset_instruction;
            }
            else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_horizontal_angle))
            {
                id = Resource.String.msg_horizontal_angle_offset_instruction;
            }
            else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_vertical_angle))
            {
                id = Resource.String.msg_vertical_angle_offset_instruction;
            }

            BasePopupMethods.AlertConfirm(this, Resource.String.confirm_title_tip, id, () =>
            {
                OpticalMeasureParam param = new OpticalMeasureParam();
                // The second offset shot uses TBC no matter which method is selected.
                param.MeasurementType = MeasurementType.TBC;

                // The reading goes to SurveySavePointOffset. A null result or a failed task shows
                // measure-failed and leaves the button label unchanged, so the next press tries
                // the second shot again.
                PlateauService.totalStationService.MeasureAsync(param).ContinueWith(x =>
                {
                    // Continuations run on the UI sync context, so the dialog and popups can be
                    // touched here.
                    progressMeasuring.Dismiss();
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                    {
                        if (x.Result != null)
                        {
                            SurveySavePointOffset(x.Result);
                            return;
                        }
                        BasePopupMethods.AlertOK(this, Resource.String.msg_measure_failed);
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.msg_measure_failed);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
                // The dialog is shown right after the continuation is attached, and that
                // continuation dismisses it first.
                progressMeasuring.Show();
                return true;
            });
        }

        /// <summary>
        /// Checks that the angle meant to stay fixed between the two shots did stay fixed, then
        /// computes and saves. Distance offsets skip the check.
        /// </summary>
        private void SurveySavePointOffset(PointPoco position)
        {
            if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_horizontal_angle))
            {
                // For a horizontal-angle offset the VA should not change between the shots. A
                // difference beyond the tolerance of 1 passed to AngleEqual asks the user before
                // saving. The difference is shown with the system's angle decimal count.
                if (!MathTool.AngleEqual(position.VA, offsetRefPoint.VA, 1))
                {
                    // Confirming saves anyway. The cancel button leaves the reference pending, so
                    // the second shot can be taken again.
                    BasePopupMethods.AlertConfirm(this, GetString(Resource.String.confirm_title_note), Resources.GetString(Resource.String.msg_vertical_angle_diff_instruction).Replace(ConstValue.StringReplaceX, Math.Abs(position.VA - offsetRefPoint.VA).ToString("F" + Setting.systemSetting.DecimalCount.Angle)), () =>
                    {
                        SurveySavePointOffsetHandler(position);
                        return true;
                    }, null, null, null, true, Resources.GetString(Resource.String.button_cancel));
                    // Returning here means saving happens only through the confirm callback.
                    return;
                }
            }
            else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_vertical_angle))
            {
                // For a vertical-angle offset the HA should stay fixed. The same confirm applies
                // to a HA difference.
                if (!MathTool.AngleEqual(position.HA, offsetRefPoint.HA, 1))
                {
                    BasePopupMethods.AlertConfirm(this, GetString(Resource.String.confirm_title_note), Resources.GetString(Resource.String.msg_horizontal_angle_diff_instruction).Replace(ConstValue.StringReplaceX, Math.Abs(position.HA - offsetRefPoint.HA).ToString("F" + Setting.systemSetting.DecimalCount.Angle)), () =>
                    {
                        SurveySavePointOffsetHandler(position);
                        return true;
                    }, null, null, null, true, Resources.GetString(Resource.String.button_cancel));
                    return;
                }
            }
            // Reached when the fixed angle agrees within tolerance, or for distance offsets.
            SurveySavePointOffsetHandler(position);
        }

        /// <summary>
        /// Turns the reference shot and the second, angle-only shot into coordinates for the target
        /// point, replaces the reading's coordinates and SD, and saves it through SavePoint.
        /// </summary>
        private void SurveySavePointOffsetHandler(PointPoco position)
        {
            // Marks the point as coming from an angle-only shot. SavePoint still leaves its flags
            // at None because the survey is an offset.
            measurementType = MeasurementType.TBC;
            // Converts the reference point's horizontal distance back to a slope distance along
            // the new sight line. VA is taken in degrees from the zenith. For example, HD 10 m at
            // VA 90° gives SD 10 m, and at VA 60° it gives 10 / 0.866 = 11.547 m.
            double refSD = offsetRefPoint.HD / Math.Sin(UnitMethods.DegreeToRadian(position.VA));
            // The instrument height is passed through and the target height is 0, so the corrected
            // vertical angle aims at the ground point rather than a prism.
            double target_vAngle = PlateauService.opticalAlgorithService.CalcVaByInstrumentAndTargetHeight(position.VA, refSD, stationSetup.InstrumentHeight, 0);

            // The zero defaults are overwritten by whichever branch runs. Location offsets never
            // reach this handler, because their shot is saved directly.
            double computeNorth = 0, computeEast = 0, computeElevation = 0;
            // The distance offset keeps the reference's slope distance and vertical angle and
            // swings to the second shot's HA, oriented through the backsight azimuth and the
            // measured backsight HA.
            if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_distance))
            {
                // The distance offset takes the reference point's final SD and VA and the new HA,
                // and orients them through the backsight azimuth and the measured backsight HA.
                PlateauService.opticalAlgorithService.CalcPointByAngleOffset(stationSetup.station,
                    offsetRefPoint.SDFinal, offsetRefPoint.VAFinal, position.HA,
                    target_vAngle,
                    stationSetup.BacksightAzimuth, stationSetup.Backsight.BacksightPointMeasured.HA,
                    stationSetup.CombineScaleFactor,
                    out computeNorth, out computeEast, out computeElevation);
            }
            else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_horizontal_angle))
            {
                // The horizontal-angle offset keeps the reference elevation, VA and SD and turns
                // to the new HA, using the same orientation and scale inputs.
                PlateauService.opticalAlgorithService.CalcPointByHorizontalAngleOffset(stationSetup.station,
                    offsetRefPoint.Elevation, offsetRefPoint.VAFinal, offsetRefPoint.SDFinal, position.HA,
                    stationSetup.BacksightAzimuth, stationSetup.Backsight.BacksightPointMeasured.HA,
                    stationSetup.CombineScaleFactor,
                    out computeNorth, out computeEast, out computeElevation);
            }
            else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_vertical_angle))
            {
                // The vertical-angle offset starts from the reference point itself and needs no
                // station orientation. Only the corrected VA of the second shot changes.
                PlateauService.opticalAlgorithService.CalcPointByVerticalAngleOffset(offsetRefPoint,
                    offsetRefPoint.SDFinal, offsetRefPoint.VAFinal,
                    target_vAngle,
                    out computeNorth, out computeEast, out computeElevation);
            }

            // The computed coordinates replace the instrument's values, and SD is replaced by the
            // derived slope distance.
            position.North = computeNorth;
            // If position.VA is 0° or 180°, its sine is 0 and refSD becomes infinite.
            position.East = computeEast;
            position.Elevation = computeElevation;
            position.SD = refSD;
            // SavePoint then adds the offset metadata and restores the offset controls to idle.
            SavePoint(position);
        }


        /// <summary>
        /// Starts one instrument measurement and sends the reading to SurveySavePoint. It is also
        /// passed to MeasureWithFace as the callback that takes another shot.
        /// </summary>
        private void Measure()
        {
            // A location offset always takes a full measurement, because the offsets need a
            // distance; the method spinner is hidden for offsets.
            if (this.surveyParam.surveyType == SurveyOpticalType.Offset && SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_location))
            {
                // Full measurements return a distance, which the location formula needs together
                // with the typed offsets.
                measurementType = MeasurementType.Measurement;
            }
            else
            {
                // In offset mode the method row is hidden, so angle offsets take the default set
                // in InitConfig unless something changed it.
                measurementType = AtomTypeParseMethods.GetOpticalMeasureMethodType(Resources, SelectedMeasureMethodItem);
            }

            // measurementType is set before the call, because the continuation and the save path
            // read it after the asynchronous result returns.
            OpticalMeasureParam param = new OpticalMeasureParam();
            param.MeasurementType = measurementType;
            PlateauService.totalStationService.MeasureAsync(param).ContinueWith(x =>
            {
                // The dialog is dismissed on every outcome before the result is checked.
                progressMeasuring.Dismiss();

                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                {
                    if (x.Result != null)
                    {
                        SurveySavePoint(x.Result);
                        return;
                    }
                    // A completed task with a null reading is treated like a failure.
                    BasePopupMethods.AlertOK(this, Resource.String.msg_measure_failed);
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.msg_measure_failed);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            // The dialog is shown after the continuation is attached. The continuation dismisses
            // it on both success and failure.
            progressMeasuring.Show();

        }

        /// <summary>
        /// Sends an instrument reading to the handler for the current mode. Topo and offset
        /// readings go through MeasureWithFace with SavePoint, or the reference handler, as the
        /// callback for the finished point. Rounds readings go to the rounds path.
        /// </summary>
        private void SurveySavePoint(PointPoco position)
        {
            try
            {
                // Stops before any saving when the point limit of the current licence is reached.
                if (AtomTrialMethods.IsPointNumberExceed(this, jobPoco)) return;

                // The current target supplies the prism constant and target height that
                // MeasureWithFace and GetFinalPoint apply.
                OpticalTarget target = PlateauService.targetService.GetTarget();

                if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds) 
                {
                    // In rounds mode the typed target height becomes the active target and is
                    // recorded, so later saves and GetFinalPoint see it.
                    target.TargetHight = targetHeight.DistanceText.DoubleParse();
                    // The height is written to the service before the save path runs, so the
                    // TargetHight read again later in the round matches the typed value.
                    PlateauService.targetService.SetTarget(target);
                    AtomDataMethods.SaveTargetRecord(target);
                }

                // Topo mode follows the face order from the optical survey settings and the
                // current faceType.
                if (this.surveyParam.surveyType == SurveyOpticalType.TopoPoint)
                {
                    // Face handling is delegated. f1Point is passed by ref so a face-1 reading
                    // survives until its face-2 partner is measured, and Measure or ChangeFace may
                    // be called back to get it.
                    AtomPositionMethods.MeasureWithFace(this, position, measurementType, Measure, SavePoint, opticalSurveySettings.FaceOrder, faceType, ChangeFace, ref f1Point, target.PrismConstant, target.TargetHight, stationSetup);
                } 
                else if (this.surveyParam.surveyType == SurveyOpticalType.Offset)
                {
                    // Location offsets are saved straight through SavePoint, which applies the
                    // typed offsets.
                    if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_location))
                    {
                        // Location offsets are forced to a single face-1 shot, whatever the survey
                        // face settings say.
                        AtomPositionMethods.MeasureWithFace(this, position, measurementType, Measure, SavePoint, FaceOrderSurvey.OppositeEachRound, Trimble.Ems.Definition.FaceType.Face1, ChangeFace, ref f1Point, target.PrismConstant, target.TargetHight, stationSetup);
                    }
                    else 
                    {
                        // Angle offsets route the first shot to MeasureRefPointAngleOffset instead
                        // of saving it. That shot becomes the reference point.
                        AtomPositionMethods.MeasureWithFace(this, position, measurementType, Measure, MeasureRefPointAngleOffset, FaceOrderSurvey.OppositeEachRound, Trimble.Ems.Definition.FaceType.Face1, ChangeFace, ref f1Point, target.PrismConstant, target.TargetHight, stationSetup);
                    }
                }
                else if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds)
                {
                    // Rounds mode has its own face check and storage instead of MeasureWithFace.
                    SurveySavePointMeasureRound(position, target);
                }
            }
            catch (Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Holds the first angle-offset shot. It shows cancel, gives the measure button the
        /// second-shot label for the type and displays the reference. surveyMeasure_Click checks
        /// that label change to take the second shot.
        /// </summary>
        private void MeasureRefPointAngleOffset(PointPoco position)
        {
            this.cancel.Visibility = ViewStates.Visible;
            if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_distance))
            {
                this.measure.Text = this.Resources.GetString(Resource.String.button_measure_rf);
            }
            else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_horizontal_angle))
            {
                this.measure.Text = this.Resources.GetString(Resource.String.button_measure_r_va);
            }
            else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_vertical_angle))
            {
                this.measure.Text = this.Resources.GetString(Resource.String.button_measure_r_ha);
            }
            // The offset type is locked while a reference point is pending, so the second shot
            // uses the same formula.
            this.offsetSurveyType.Enabled = false;
            offsetRefPoint = position;
            // The reference is displayed at once so the user can check it before the second shot.
            ShowPosition(position);
        }

        /// <summary>
        /// Accepts one rounds reading. A reading on the wrong face is refused; otherwise it is
        /// corrected and given metadata, then stored in the slot chosen by point type and face.
        /// Face-2 readings pass a tolerance check first. Each store path fills in the next target
        /// and then advances the state machine.
        /// </summary>
        private void SurveySavePointMeasureRound(PointPoco position, OpticalTarget target)
        {
            // The face is derived from the measured VA. A reading on the wrong face is rejected
            // before anything is stored, so the round data never mixes faces.
            if (PlateauService.opticalAlgorithService.GetFace(position.VA) != faceType)
            {
                BasePopupMethods.AlertOK(this, Resource.String.msg_face_not_matched_mr);
                return;
            }

            // Applies the prism constant and target height before storing. Backsight shots are
            // flagged so GetFinalPoint can treat them differently.
            position = AtomPositionMethods.GetFinalPoint(measurementType, OpticalPointType == OpticalPointType.Backsight, position, target.PrismConstant, target.TargetHight, stationSetup);
            // Stored readings are tagged Face1 under AlwaysStartOnF1 and Both under the other
            // orders, whichever face they were taken on.
            if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1)
            {
                position.FaceType = Trimble.Ems.Definition.FaceType.Face1;
            }
            else
            {
                position.FaceType = Trimble.Ems.Definition.FaceType.Both;
            }

            // Marks rounds as underway for the settings screen, even if the tolerance check later
            // refuses this reading.
            isMeasuringRounds = true;

            // The end-face button only appears once at least one foresight of round 0 has been
            // taken on the face the round starts with. For example, under AlwaysStartAndEndFace2
            // this is face 2.
            if ((measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1 || measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace) && faceType == FaceType.Face1 || measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2 && faceType == FaceType.Face2)
            {
                if(currentRoundIndex== 0 && this.OpticalPointType == OpticalPointType.Foresight)
                    this.endFace.Visibility = ViewStates.Visible;
            }

            // The reading is shown before the name and code are attached, and before the tolerance
            // check can refuse it.
            ShowPosition(position);
            // At this point the fields hold either the user's input (round 0) or the locked values
            // copied from round 0 for later rounds.
            position.Name = pointName.Text;
            position.Code = pointCode.Text;
            position.InstrumentHeight = stationSetup.InstrumentHeight;
            // Read back from the target service, which SurveySavePoint has just updated with the
            // typed height.
            position.TargetHeight = PlateauService.targetService.GetTarget().TargetHight;
            position.CombineScaleFactor = stationSetup.CombineScaleFactor;

            // The backsight slot is a single point per round, while foresights are lists indexed
            // by currentForesightIndex.
            if (OpticalPointType == OpticalPointType.Backsight)
            {
                if (faceType == Trimble.Ems.Definition.FaceType.Face1)
                {
                    SurveySavePointMeasureRoundBacksightF1(position);
                }
                else
                {
                    // The current round's face-1 backsight is the partner for the new face-2
                    // reading. Earlier rounds' pairs go to the tolerance check as well.
                    List<Tuple<PointPoco, PointPoco>> earlierRoundPairs = new List<Tuple<PointPoco, PointPoco>>();
                    // Only rounds before the current one are handed to the tolerance check, so the
                    // new face-2 reading is compared against completed pairs, not against itself.
                    for (int i = 0; i < currentRoundIndex; i++)
                    {
                        earlierRoundPairs.Add(new Tuple<PointPoco, PointPoco>(measureRoundsDatas[i].BacksightF1, measureRoundsDatas[i].BacksightF2));
                    }
                    // The face-2 backsight is stored only through the continuation, and only after
                    // the F1/F2 tolerance check lets it through.
                    this.MeasureRoundsF2TolerenceExceed(measureRoundsSettings, measureRoundsDatas[currentRoundIndex].BacksightF1, position, earlierRoundPairs, () =>
                    {
                        SurveySavePointMeasureRoundBacksightF2(position);
                    });
                }
            }
            else
            {
                if (faceType == Trimble.Ems.Definition.FaceType.Face1)
                {
                    SurveySavePointMeasureRoundForesightF1(position);
                }
                else
                {
                    List<Tuple<PointPoco, PointPoco>> earlierRoundPairs = new List<Tuple<PointPoco, PointPoco>>();
                    // For round 0, currentRoundIndex is 0, so no earlier pairs are passed and only
                    // the round's own face-1 partner is compared.
                    for (int i = 0; i < currentRoundIndex; i++)
                    {
                        // currentForesightIndex must already point at the same foresight in every
                        // earlier round. It indexes both ForesightsF1 and ForesightsF2 of those
                        // rounds.
                        earlierRoundPairs.Add(new Tuple<PointPoco, PointPoco>(measureRoundsDatas[i].ForesightsF1[currentForesightIndex], measureRoundsDatas[i].ForesightsF2[currentForesightIndex]));
                    }
                    this.MeasureRoundsF2TolerenceExceed(measureRoundsSettings, measureRoundsDatas[currentRoundIndex].ForesightsF1[currentForesightIndex], position, earlierRoundPairs, () =>
                    {
                        SurveySavePointMeasureRoundForesightF2(position);
                    });
                }
            }
        }

        /// <summary>
        /// Stores the face-1 backsight, fills in the next target and hands over to the state
        /// machine. Round 0 may start new foresight names here, while later rounds copy round 0.
        /// </summary>
        private void SurveySavePointMeasureRoundBacksightF1(PointPoco position)
        {
            // The method is recorded on the stored reading so later rounds can restore the same
            // method for this point.
            position.MeasurementType = measurementType;
            // The backsight slot holds a single point per round. A repeat measurement overwrites
            // it, while foresights are appended.
            measureRoundsDatas[currentRoundIndex].BacksightF1 = position;
            if (currentRoundIndex == 0)
            {
                // Under AlwaysStartAndEndFace2 the fields are left unchanged, because the next
                // shot under that order is the same backsight on face 2.
                if(measureRoundsSettings.FaceOrder != FaceOrderMeasureRounds.AlwaysStartAndEndFace2)
                {
                    // In round 0 the next point is new, so the name is advanced and the fields are
                    // unlocked for the first foresight.
                    this.pointName.Text = this.pointName.Text.NextNameWithNumber();
                    this.pointCode.Text = string.Empty;
                    this.pointName.Enabled = true;
                    this.pointCode.Enabled = true;
                }
            }
            else
            {
                if(this.measureRoundsSettings.FaceOrder != FaceOrderMeasureRounds.AlwaysStartAndEndFace2)
                {
                    // From round 1 on, the next target is the foresight at currentForesightIndex
                    // as defined in round 0.
                    this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex].Name;
                    this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex].Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex].MeasurementType);
                }
                // Later rounds can only repeat round 0's points, so the fields are locked.
                this.pointName.Enabled = false;
                this.pointCode.Enabled = false;
            }
            MeasureRoundChangeIndexAndFace();
        }

        /// <summary>
        /// Stores the face-2 backsight that passed the tolerance check. It then fills in the next
        /// target (the backsight again, a new round-0 name, or the current foresight), sets the
        /// lock state and advances the state machine.
        /// </summary>
        private void SurveySavePointMeasureRoundBacksightF2(PointPoco position)
        {
            measureRoundsDatas[currentRoundIndex].BacksightF2 = position;
            // Under opposite faces with foresights first, the face-2 backsight closes the round,
            // and the next round opens on that same backsight.
            if (this.measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace && this.measureRoundsSettings.ObervationOrder == ObervationOrder.ForesightsThenBacksight)
            {
                this.pointName.Text = this.measureRoundsDatas[0].BacksightF1.Name;
                this.pointCode.Text = this.measureRoundsDatas[0].BacksightF1.Code;
                this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].BacksightF1.MeasurementType);
            }
            else if (this.measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2 && currentRoundIndex == 0)
            {
                // In round 0 under AlwaysStartAndEndFace2 the foresights come after both backsight
                // faces, so a new name is prepared and the code is cleared.
                this.pointName.Text = this.pointName.Text.NextNameWithNumber();
                this.pointCode.Text = string.Empty;
            }
            else
            {
                this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex].Name;
                this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex].Code;
                this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex].MeasurementType);
            }

            // Fields stay editable only while round 0 under AlwaysStartAndEndFace2 is still
            // defining new points.
            if(this.measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2 && currentRoundIndex == 0)
            {
                this.pointName.Enabled = true;
                this.pointCode.Enabled = true;
            }
            else
            {
                this.pointName.Enabled = false;
                this.pointCode.Enabled = false;
            }
            MeasureRoundChangeIndexAndFace();
        }

        /// <summary>
        /// Stores a face-1 foresight and fills in the next target. In round 0 new names are
        /// generated; later rounds walk round 0's list.
        /// </summary>
        private void SurveySavePointMeasureRoundForesightF1(PointPoco position)
        {
            position.MeasurementType = measurementType;
            // Round 0 defines the foresight list. Its length becomes the count that later rounds
            // walk through.
            measureRoundsDatas[currentRoundIndex].ForesightsF1.Add(position);

            if (currentRoundIndex == 0)
            {
                // Under the other orders the next face-1 shot in round 0 is a new point, so a new
                // name is prepared and editing is allowed.
                if (this.measureRoundsSettings.FaceOrder != FaceOrderMeasureRounds.AlwaysStartAndEndFace2)
                {
                    this.pointName.Text = this.pointName.Text.NextNameWithNumber();
                    this.pointCode.Text = string.Empty;
                    this.pointName.Enabled = true;
                    this.pointCode.Enabled = true;
                }
                else
                {
                    // Under AlwaysStartAndEndFace2 the same point is shot next on face 2, so the
                    // name and code stay and are locked.
                    this.pointName.Enabled = false;
                    this.pointCode.Enabled = false;
                }
            }
            else
            {
                // Reaching the last round-0 foresight means the next target wraps back to the
                // backsight, or to the first foresight when no backsight is included.
                if (currentForesightIndex + 1 == measureRoundsDatas[0].ForesightsF1.Count)
                {
                    // The other orders shoot this last foresight again on face 2 next, so the
                    // fields keep its name. Only these two orders leave it after face 1.
                    if ((measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace && measureRoundsSettings.ObervationOrder == ObervationOrder.BacksightThenForesights) || measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1)
                    {
                        if (measureRoundsSettings.BacksightIncluded)
                        {
                            this.pointName.Text = this.measureRoundsDatas[0].BacksightF1.Name;
                            this.pointCode.Text = this.measureRoundsDatas[0].BacksightF1.Code;
                            this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].BacksightF1.MeasurementType);
                        }
                        else
                        {
                            this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[0].Name;
                            this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[0].Code;
                            this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].ForesightsF1[0].MeasurementType);
                        }
                    }
                }
                else
                {
                    // AlwaysStartAndEndFace2 is left out because its next shot is the same
                    // foresight on face 2.
                    if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace || measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1)
                    {
                        this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex + 1].Name;
                        this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex + 1].Code;
                        this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex + 1].MeasurementType);
                    }
                }
                this.pointName.Enabled = false;
                this.pointCode.Enabled = false;
            }

            // The state machine runs after the fields are set. It must choose the same target the
            // fields now name.
            MeasureRoundChangeIndexAndFace();
        }

        /// <summary>
        /// Stores a face-2 foresight that passed the tolerance check, keeping ForesightsF2
        /// index-aligned with ForesightsF1, then fills in the next target for the face-2 walk.
        /// </summary>
        private void SurveySavePointMeasureRoundForesightF2(PointPoco position)
        {
            // AlwaysStartOnF1 never reaches this method, because under that order faceType is
            // never switched away from face 1.
            if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace)
            {
                if (measureRoundsSettings.ObervationOrder == ObervationOrder.BacksightThenForesights)
                {
                    // In backsight-then-foresights order, face 2 is measured in the same order as
                    // face 1, so appending keeps the indexes aligned with ForesightsF1.
                    measureRoundsDatas[currentRoundIndex].ForesightsF2.Add(position);
                }
                else if (measureRoundsSettings.ObervationOrder == ObervationOrder.ForesightsThenBacksight)
                {
                    // In foresights-then-backsight order, face 2 walks the foresights backwards.
                    // Inserting at the front keeps ForesightsF2 in the same order as ForesightsF1.
                    // For example, F1 is A,B,C; F2 is measured C,B,A and stored as A,B,C.
                    measureRoundsDatas[currentRoundIndex].ForesightsF2.Insert(0, position);
                }
            }
            else if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2)
            {
                // Under AlwaysStartAndEndFace2 the face-2 readings arrive in the same foresight
                // order as face 1, so appending keeps the lists aligned.
                measureRoundsDatas[currentRoundIndex].ForesightsF2.Add(position);
            }

            // This order walks face 2 downward, so the next target is the previous foresight, and
            // after index 0 it is the backsight.
            if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace && measureRoundsSettings.ObervationOrder == ObervationOrder.ForesightsThenBacksight)
            {
                // Walking down, the previous foresight is next while the index is above 0.
                if (currentForesightIndex > 0)
                {
                    this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex - 1].Name;
                    this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex - 1].Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex - 1].MeasurementType);
                }
                else if (measureRoundsSettings.BacksightIncluded)
                {
                    this.pointName.Text = this.measureRoundsDatas[0].BacksightF1.Name;
                    this.pointCode.Text = this.measureRoundsDatas[0].BacksightF1.Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].BacksightF1.MeasurementType);
                }
                else
                {
                    this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[0].Name;
                    this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[0].Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].ForesightsF1[0].MeasurementType);
                }
            }
            else if (this.measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2 && currentRoundIndex == 0)
            {
                // In round 0 under AlwaysStartAndEndFace2 the next foresight is a new point, so a
                // new name is prepared and the code cleared.
                this.pointName.Text = this.pointName.Text.NextNameWithNumber();
                this.pointCode.Text = string.Empty;
            }
            else
            {
                // The remaining cases walk upward. After the last foresight the next target is the
                // backsight, or foresight 0 when there is no backsight; otherwise it is the next
                // foresight.
                if (currentForesightIndex + 1 == measureRoundsDatas[0].ForesightsF1.Count)
                {
                    if (measureRoundsSettings.BacksightIncluded)
                    {
                        this.pointName.Text = this.measureRoundsDatas[0].BacksightF1.Name;
                        this.pointCode.Text = this.measureRoundsDatas[0].BacksightF1.Code;
                        this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].BacksightF1.MeasurementType);
                    }
                    else
                    {
                        this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[0].Name;
                        this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[0].Code;
                        this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].ForesightsF1[0].MeasurementType);
                    }
                }
                else
                {
                    this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex + 1].Name;
                    this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex + 1].Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, this.measureRoundsDatas[0].ForesightsF1[currentForesightIndex + 1].MeasurementType);
                }
            }

            // As in the other save paths, editing stays open only while round 0 under
            // AlwaysStartAndEndFace2 is defining points.
            if (this.measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2 && currentRoundIndex == 0)
            {
                this.pointName.Enabled = true;
                this.pointCode.Enabled = true;
            }
            else
            {
                this.pointName.Enabled = false;
                this.pointCode.Enabled = false;
            }
            MeasureRoundChangeIndexAndFace();
        }

        /// <summary>
        /// This is the state machine for rounds. It decides, from the face order, observation
        /// order, point type and face, which index, face and round come next. The text fields
        /// filled by the callers must match the target it selects.
        /// </summary>
        private void MeasureRoundChangeIndexAndFace()
        {
            // A backsight was just stored. This decides whether the foresights start now or the
            // backsight is repeated on the other face.
            if (OpticalPointType == OpticalPointType.Backsight)
            {
                // Under AlwaysStartOnF1 the face never changes, so the foresights start right
                // after the single backsight.
                if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1)
                {
                    currentForesightIndex = 0;
                    OpticalPointType = OpticalPointType.Foresight;
                }
                else if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace)
                {
                    // With backsight-then-foresights order the foresights follow the backsight on
                    // either face, and the face is not changed here.
                    if (measureRoundsSettings.ObervationOrder == ObervationOrder.BacksightThenForesights)
                    {
                        currentForesightIndex = 0;
                        OpticalPointType = OpticalPointType.Foresight;
                    }
                    else
                    {
                        // In foresights-then-backsight order the backsight closes face 2. After
                        // it, the round ends; on face 1 the foresights begin.
                        if (faceType == FaceType.Face1)
                        {
                            currentForesightIndex = 0;
                            OpticalPointType = OpticalPointType.Foresight;
                        }
                        else
                        {
                            // RoundNext runs before the face flips back, so the round is checked
                            // with the face-2 backsight included.
                            RoundNext();
                            ChangeFace();
                        }
                    }
                }
                else if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2)
                {
                    // Under AlwaysStartAndEndFace2 the backsight is shot on both faces. Foresights
                    // start only after the face-2 shot, and the face flips after every backsight.
                    if (faceType == FaceType.Face2)
                    {
                        currentForesightIndex = 0;
                        OpticalPointType = OpticalPointType.Foresight;
                    }
                    ChangeFace();
                }
            }
            else
            {
                // A foresight was just stored. This moves the index, and the round or face when
                // the walk reaches its end.
                if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1)
                {
                    // In round 0 the number of foresights is open-ended, so the index only grows
                    // until the face is ended.
                    if (currentRoundIndex == 0)
                    {
                        currentForesightIndex++;
                    }
                    else
                    {
                        // In later rounds the round ends after the last foresight that round 0
                        // defined.
                        if (currentForesightIndex == measureRoundsDatas[0].ForesightsF1.Count - 1)
                        {
                            // The index is reset before RoundNext, so either the next round or a
                            // rejected round measured again starts from foresight 0.
                            currentForesightIndex = 0;
                            RoundNext();
                            if (measureRoundsSettings.BacksightIncluded)
                            {
                                OpticalPointType = OpticalPointType.Backsight;
                            }
                        }
                        else
                        {
                            currentForesightIndex++;
                        }
                    }
                }
                else if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.OppositeEachFace)
                {
                    if (measureRoundsSettings.ObervationOrder == ObervationOrder.BacksightThenForesights)
                    {
                        // Round 0 needs its own branch because its foresight count is not fixed
                        // until EndFace_Click.
                        if (currentRoundIndex == 0)
                        {
                            // Round 0 here ends only after face 2 has reached the last foresight.
                            // Face 1 of round 0 is open-ended until EndFace_Click.
                            if (faceType == FaceType.Face2 && currentForesightIndex == measureRoundsDatas[0].ForesightsF1.Count - 1)
                            {
                                currentForesightIndex = 0;
                                RoundNext();
                                ChangeFace();
                                if (measureRoundsSettings.BacksightIncluded)
                                {
                                    OpticalPointType = OpticalPointType.Backsight;
                                }
                            }
                            else
                            {
                                currentForesightIndex++;
                            }
                        }
                        else
                        {
                            // In later rounds the count comes from round 0. Reaching the last
                            // foresight ends the face, and after face 2 it ends the round.
                            if (currentForesightIndex == measureRoundsDatas[0].ForesightsF1.Count - 1)
                            {
                                currentForesightIndex = 0;
                                // On face 1 the round continues on face 2. Only finishing face 2
                                // moves on to the next round.
                                if (faceType == FaceType.Face2)
                                {
                                    RoundNext();
                                }
                                ChangeFace();
                                if (measureRoundsSettings.BacksightIncluded)
                                {
                                    OpticalPointType = OpticalPointType.Backsight;
                                }
                            }
                            else
                            {
                                currentForesightIndex++;
                            }
                        }
                    }
                    else
                    {
                        // Foresights-then-backsight: face 1 counts up and face 2 counts down from
                        // the last foresight.
                        if (currentRoundIndex == 0)
                        {
                            if (faceType == FaceType.Face2)
                            {
                                // Face 2 counts down. Index 0 is the last foresight, after which
                                // the backsight is taken or the round closes.
                                if (currentForesightIndex == 0)
                                {
                                    if(measureRoundsSettings.BacksightIncluded)
                                    {
                                        OpticalPointType = OpticalPointType.Backsight;
                                    }
                                    else
                                    {
                                        RoundNext();
                                        ChangeFace();
                                    }
                                }
                                else
                                {
                                    currentForesightIndex--;
                                }
                            }
                            else
                            {
                                currentForesightIndex++;
                            }
                        }
                        else
                        {
                            // Later rounds with foresights first count up on face 1 to the last
                            // foresight, then count down on face 2.
                            if (faceType == FaceType.Face1)
                            {
                                // The last face-1 foresight is followed by the same point on face
                                // 2, so only the face changes and the index stays.
                                if (currentForesightIndex == measureRoundsDatas[0].ForesightsF1.Count - 1)
                                {
                                    ChangeFace();
                                }
                                else
                                {
                                    currentForesightIndex++;
                                }
                            }
                            else
                            {
                                // On face 2, index 0 is the last foresight of the downward walk.
                                // The backsight follows if there is one; otherwise the round
                                // closes and the face returns to face 1.
                                if (currentForesightIndex == 0)
                                {
                                    if (measureRoundsSettings.BacksightIncluded)
                                    {
                                        OpticalPointType = OpticalPointType.Backsight;
                                    }
                                    else
                                    {
                                        RoundNext();
                                        ChangeFace();
                                    }
                                }
                                else
                                {
                                    currentForesightIndex--;
                                }
                            }
                        }
                    }
                }
                else if (measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2)
                {
                    // In round 0 under this order, face 2 opens the face pair, so the index grows
                    // while new points are defined.
                    if (currentRoundIndex == 0 && faceType == FaceType.Face2)
                    {
                        currentForesightIndex++;
                    }
                    else
                    {
                        // Under AlwaysStartAndEndFace2 the index and round move only after a
                        // face-2 reading. A face-1 reading only flips the face below.
                        if (currentForesightIndex == measureRoundsDatas[0].ForesightsF1.Count - 1 && faceType == FaceType.Face2)
                        {
                            currentForesightIndex = 0;
                            RoundNext();
                            if (measureRoundsSettings.BacksightIncluded)
                            {
                                OpticalPointType = OpticalPointType.Backsight;
                            }
                        }
                        else
                        {
                            if (faceType == FaceType.Face2)
                            {
                                currentForesightIndex++;
                            }
                        }
                    }
                    // Every foresight flips the face under this order, so each foresight is taken
                    // as an F2 then F1 pair before the index advances.
                    ChangeFace();
                }
            }
        }

        /// <summary>
        /// Toggles between face 1 and face 2 and updates the label. Any face value other than Face1
        /// becomes Face1.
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
            this.face.Text = AtomTypeParseMethods.GetFaceString(Resources, faceType);
        }

        /// <summary>
        /// Ends the current round. Under AlwaysStartOnF1 it goes straight to RoundNextHandler;
        /// otherwise the round's data and the TwoCDiscrepancy tolerance go to a check that calls
        /// either RoundNextHandler or RoundNextCancelHandler.
        /// </summary>
        private void RoundNext()
        {
            if (this.measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1)
            {
                RoundNextHandler();
            }
            else
            {
                // Except under AlwaysStartOnF1, a round is checked for 2C discrepancy against the
                // configured tolerance before it counts. Rejecting the round runs
                // RoundNextCancelHandler.
                this.TwoCDiscrepancyExceedTolerance(measureRoundsDatas[currentRoundIndex], measureRoundsSettings.TwoCDiscrepancy, () =>
                {
                    RoundNextHandler();
                },()=> 
                {
                    RoundNextCancelHandler();
                });
            }
        }

        /// <summary>
        /// Either finishes the whole set or moves to the next round. IsMeasureRoundCompleted is
        /// checked before the index is incremented.
        /// </summary>
        private void RoundNextHandler()
        {
            if (IsMeasureRoundCompleted())
            {
                // isCompleted changes the exit confirmation and is reset when the result screen
                // adds a round or deletes rounds.
                isCompleted = true;

                viewResult.Visibility = ViewStates.Visible;
                // On completion the index moves one past the last round. OnActivityResult relies
                // on currentRoundIndex > NumberOfRounds − 1 to keep the result button visible.
                currentRoundIndex++;
                this.ToastShow(Resource.String.msg_total_round_completed, ToastLength.Short);
                // The result screen opens automatically at completion, and its answer comes back
                // in OnActivityResult.
                ViewMeaureRoundsResult();
            }
            else
            {
                // The toast names the just-finished round in one-based form, so index 0 is shown
                // as round 1.
                this.ToastShow(this.Resources.GetString(Resource.String.msg_current_round_completed).Replace(ConstValue.StringReplaceX, (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture)), ToastLength.Short);
                currentRoundIndex++;
                // The label is one-based: after index 0 finishes, the index becomes 1 and the
                // label shows 2.
                round.Text = (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture);
                // The next round opens on round 0's backsight, or on its first foresight when
                // there is no backsight.
                if (measureRoundsSettings.BacksightIncluded)
                {
                    OpticalPointType = OpticalPointType.Backsight;
                    pointName.Text = measureRoundsDatas[0].BacksightF1.Name;
                    this.pointCode.Text = measureRoundsDatas[0].BacksightF1.Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, measureRoundsDatas[0].BacksightF1.MeasurementType);
                }
                else
                {
                    pointName.Text = measureRoundsDatas[0].ForesightsF1[0].Name;
                    this.pointCode.Text = measureRoundsDatas[0].ForesightsF1[0].Code;
                    this.SelectedMeasureMethodItem = AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, measureRoundsDatas[0].ForesightsF1[0].MeasurementType);
                }
            }
        }

        /// <summary>
        /// Runs when the round-end check rejects a round. The round is measured again from its
        /// first target with the same index and face.
        /// </summary>
        private void RoundNextCancelHandler()
        {
            // Rejecting a round clears only its foresights. The backsight slot stays and is
            // overwritten when it is measured again.
            measureRoundsDatas[currentRoundIndex].ForesightsF1.Clear();
            measureRoundsDatas[currentRoundIndex].ForesightsF2.Clear();

            // With a backsight, the retry starts on the backsight and the fields are locked.
            if (measureRoundsSettings.BacksightIncluded)
            {
                OpticalPointType = OpticalPointType.Backsight;
                this.pointName.Enabled = false;
                this.pointCode.Enabled = false;
                // In round 0 there is no earlier round to copy from, so the name comes from the
                // station setup's backsight point, or blank when none is set.
                if (currentRoundIndex == 0)
                {
                    if (this.stationSetup.Backsight.BacksightPoint == null)
                    {
                        this.pointName.Text = string.Empty;
                        this.pointCode.Text = string.Empty;
                    }
                    else
                    {
                        this.pointName.Text = this.stationSetup.Backsight.BacksightPoint.Name;
                        this.pointCode.Text = this.stationSetup.Backsight.BacksightPoint.Code;
                    }
                }
                else
                {
                    this.pointName.Text = this.measureRoundsDatas[0].BacksightF1.Name;
                    this.pointCode.Text = this.measureRoundsDatas[0].BacksightF1.Code;
                }
            }
            else
            {
                if (currentRoundIndex == 0)
                {
                    // With no backsight and a rejected round 0, the foresight set is defined again
                    // from scratch, so the fields are cleared and unlocked.
                    this.pointName.Text = string.Empty;
                    this.pointCode.Text = string.Empty;
                    this.pointName.Enabled = true;
                    this.pointCode.Enabled = true;
                }
                else
                {
                    this.pointName.Text = this.measureRoundsDatas[0].ForesightsF1[0].Name;
                    this.pointCode.Text = this.measureRoundsDatas[0].ForesightsF1[0].Code;
                    this.pointName.Enabled = false;
                    this.pointCode.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Compared before RoundNextHandler increments the index. For example, with NumberOfRounds
        /// 3, finishing index 2 completes the set.
        /// </summary>
        private bool IsMeasureRoundCompleted()
        {
            // The last round is the one at index NumberOfRounds − 1. For example, with 3 rounds,
            // index 2 completes the set.
            return currentRoundIndex == measureRoundsSettings.NumberOfRounds - 1;
        }

        /// <summary>
        /// Final save for topo and offset points, reached through MeasureWithFace or the
        /// angle-offset handler. Offset data is filled in first, then the common metadata and link
        /// names, and then the data service saves the point.
        /// </summary>
        private void SavePoint(PointPoco position)
        {
            //offset
            if (this.surveyParam.surveyType == SurveyOpticalType.Offset)
            {
                // Location offsets recompute the coordinates here from the measured point and the
                // typed offsets stored on the measure press.
                if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_location))
                {
                    double north = 0, east = 0, elevation = 0;
                    // Left/right, in/out and down/up offsets are applied relative to the station
                    // and the measured point. The stored offsets are the already-scaled horizontal
                    // values.
                    PlateauService.opticalAlgorithService.CalcPointByDistanceOffset(stationSetup.station, position, offsetLR, offsetIO, offsetDU, out north, out east, out elevation);

                    position.North = north;
                    position.East = east;
                    position.Elevation = elevation;

                    // The offsets are kept on the point, so the stored coordinates can be traced
                    // back to them.
                    position.LeftRightOffset = offsetLR;
                    position.InOutOffset = offsetIO;
                    position.DownUpOffset = offsetDU;
                }
                else
                {
                    // Angle offsets store both shots: the reference as first and the current as
                    // second, both marked face 1.
                    position.SecondHA = position.HA;
                    position.SecondVA = position.VA;

                    // The reference shot's angles and SD become the first observation of the
                    // point.
                    position.FirstHA = offsetRefPoint.HA;
                    position.FirstVA = offsetRefPoint.VA;
                    position.FirstSD = offsetRefPoint.SD;
                }
                // Both offset face fields are Face1 for every offset type.
                position.FirstFaceType = Trimble.Ems.Definition.FaceType.Face1;
                position.SecondFaceType = Trimble.Ems.Definition.FaceType.Face1;
                // Returns the offset controls to the idle state so the next press starts a new
                // reference shot.
                cancel.Visibility = ViewStates.Gone;
                // Returning the label to measure is what surveyMeasure_Click checks, so the next
                // press starts a new reference shot.
                this.measure.Text = this.Resources.GetString(Resource.String.button_measure);
                this.offsetSurveyType.Enabled = true;
            }
            // Name and code come from the fields as they are at save time.
            position.Name = pointName.Text;
            position.Code = pointCode.Text;
            position.SourceType = FeatureSourceType.TS;
            // TBC shots are flagged FIXED only outside offset surveys. Offset points computed from
            // TBC shots stay unflagged.
            position.Flags = measurementType == MeasurementType.TBC && this.surveyParam.surveyType != SurveyOpticalType.Offset ? FeatureFlag.FIXED : FeatureFlag.None;
            // The dataset is chosen from the job's dataset list by source type, so total-station
            // points go to the dataset for that source.
            position.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);
            position.CoordinateType = CoordinateType.Adjusted;
            // The station values are copied onto the point, so the saved record carries its setup
            // alongside the measurement.
            position.InstrumentHeight = this.stationSetup.InstrumentHeight;
            position.TargetHeight = PlateauService.targetService.GetTarget().TargetHight;
            position.CombineScaleFactor = this.stationSetup.CombineScaleFactor;
            position.StationName = this.stationSetup.station.Name;
            position.StationNorth = this.stationSetup.station.North;
            position.StationEast = this.stationSetup.station.East;
            position.StationElevation = this.stationSetup.station.Elevation;
            // Start and end stamps are the same because the point is saved in one step.
            position.TimeStampStart = DateTime.UtcNow;
            position.TimeStampEnd = DateTime.UtcNow;
            // The creation type follows the survey and offset type, as mapped in
            // GetPointCreationType.
            position.PointCreationType = GetPointCreationType();

            // Called after the target height and station fields are set, just before the save.
            AtomPositionMethods.ConfigTotalStationPositionLinkNames(position, stationSetup, PlateauService.targetService.GetTarget(), true);

            // On failure the name is not advanced and the code is not recorded, so the user can
            // retry with the same values.
            if (PlateauService.dataService.SavePoint(position, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor).Status.IsSuccess())
            {
                // The name is advanced only after a successful save.
                DoAfterSavePoint(position);
                AudioMethods.PlaySuccess(ApplicationContext);
            }
            else
            {
                BasePopupMethods.AlertOK(this, Resource.String.msg_save_point_failed);
            }

        }

        /// <summary>
        /// Maps the offset type string to a creation type. Anything else, including topo mode, is a
        /// plain optical measurement.
        /// </summary>
        private PointCreationType GetPointCreationType()
        {
            if (this.surveyParam.surveyType == SurveyOpticalType.Offset)
            {
                if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_location))
                {
                    return PointCreationType.OpticalOffsetPolar;
                }
                else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_distance))
                {
                    return PointCreationType.OpticalOffsetDistance;
                }
                else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_horizontal_angle))
                {
                    return PointCreationType.OpticalOffsetHorizontalAngle;
                }
                else if (SelectedOffsetSurveyTypeItem == Resources.GetString(Resource.String.page_survey_optical_offset_type_vertical_angle))
                {
                    return PointCreationType.OpticalOffsetVerticalAngle;
                }
            }
            // Also reached in offset mode when no offset type has been selected yet.
            return PointCreationType.OpticalMeasurement;
        }

        /// <summary>
        /// Runs after a successful save. It shows the point, prepares the next name, records the
        /// code and, when the screen was opened to pick a point, returns it to the caller.
        /// </summary>
        private void DoAfterSavePoint(PointPoco position)
        {
            ShowPosition(position);
            // The next name is derived from the one just saved, and the cursor is put at its end
            // for quick editing.
            pointName.Text = pointName.Text.NextNameWithNumber();
            pointName.SetEditTextCursorEnd();
            // The code is counted against the point that was just saved, using the code field's
            // current text.
            SavePointCode();
            // When opened to pick a point, the first saved point is returned to the caller as
            // JSON, the job is saved and the screen closes.
            if (surveyParam.purpose == SurveyPurpose.Select || surveyParam.purpose == SurveyPurpose.SelectOverlapSurvey)
            {
                Intent intent = new Intent(this, surveyParam.typeActivity);
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(position));
                SetResult(Result.Ok, intent);
                // SaveJob stores the already advanced name as LastPointNameSurvey before the
                // screen closes.
                SaveJob();
                Close();
            }
        }

        /// <summary>
        /// Shows a reading or computed point. Angles are always shown; coordinates, SD and
        /// precisions are shown only for full measurements, and offsets also show their computed
        /// coordinates.
        /// </summary>
        private void ShowPosition(PointPoco position)
        {
            // Clears everything first so fields from a previous measurement type are never left on
            // screen.
            north.DistanceText = string.Empty;
            east.DistanceText = string.Empty;
            elevation.DistanceText = string.Empty;
            ha.AngleText = string.Empty;
            va.AngleText = string.Empty;
            sd.DistanceText = string.Empty;
            haPrecision.AngleText = string.Empty;
            vaPrecision.AngleText = string.Empty;
            sdPrecision.DistanceText = string.Empty;

            // Invariant culture produces the decimal point that the angle and distance views
            // parse.
            ha.AngleText = position.HA.ToString(CultureInfo.InvariantCulture);
            va.AngleText = position.VA.ToString(CultureInfo.InvariantCulture);

            // Coordinates, SD and precisions are only shown for full measurements. Other methods
            // show just the angles, except offsets, whose coordinates are computed.
            if (measurementType == MeasurementType.Measurement)
            {
                north.DistanceText = position.North.ToString(CultureInfo.InvariantCulture);
                east.DistanceText = position.East.ToString(CultureInfo.InvariantCulture);
                elevation.DistanceText = position.Elevation.ToString(CultureInfo.InvariantCulture);
                sd.DistanceText = position.SD.ToString(CultureInfo.InvariantCulture);
                haPrecision.AngleText = position.HAPrecision.ToString(CultureInfo.InvariantCulture);
                vaPrecision.AngleText = position.VAPrecision.ToString(CultureInfo.InvariantCulture);
                sdPrecision.DistanceText = position.SDPrecision.ToString(CultureInfo.InvariantCulture);
            }
            if (this.surveyParam.surveyType == SurveyOpticalType.Offset)
            {
                // Offset points show their computed coordinates whatever the shot method, because
                // the coordinates come from the offset formula.
                north.DistanceText = position.North.ToString(CultureInfo.InvariantCulture);
                east.DistanceText = position.East.ToString(CultureInfo.InvariantCulture);
                elevation.DistanceText = position.Elevation.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Records the code of the saved point in the job's history and makes it the job's current
        /// code.
        /// </summary>
        private void SavePointCode()
        {
            // Blank codes are not recorded. An existing code counts one more use and becomes the
            // job's current code.
            if (!string.IsNullOrWhiteSpace(pointCode.Text))
            {
                int idx;
                // idx is declared outside the loop so it can tell afterwards whether a match was
                // found.
                for (idx = 0; idx < jobPoco.PtCodeList.Count; idx++)
                {
                    if (jobPoco.PtCodeList[idx].Name == this.pointCode.Text)
                    {
                        jobPoco.PtCodeList[idx].UsedTimes++;
                        jobPoco.PtCode = jobPoco.PtCodeList[idx];
                        break;
                    }
                }
                // idx equals Count only when the loop ended without a break, meaning no existing
                // code matched.
                if (idx >= jobPoco.PtCodeList.Count)
                {
                    // A new code starts at 0 uses and is added to the suggestions at once.
                    var newItem = new PointCode { Name = this.pointCode.Text, UsedTimes = 0 };
                    jobPoco.PtCode = newItem;
                    jobPoco.PtCodeList.Add(newItem);
                    BaseCollectionMethods.CollectionViewAdd(this.PointCodeItems, this.pointCodeAdapter, newItem);
                }
            }
        }

        /// <summary>
        /// Shows the offset-type row and hides the method row in offset mode, and does the reverse
        /// otherwise.
        /// </summary>
        private void SetOffsetSurveyVisiblity(bool visible)
        {
            // All three offset rows start hidden. Choosing the location type reveals them, while
            // the method row is shown only outside offset mode.
            this.offsetTypeRow.Visibility = visible.GetVisblility();
            this.leftRightOffsetRow.Visibility = false.GetVisblility();
            this.backwardForwardOffsetRow.Visibility = false.GetVisblility();
            this.downUpOffsetRow.Visibility = false.GetVisblility();
            (this.measureMethod.Parent as View).Visibility = (!visible).GetVisblility();
        }

        /// <summary>
        /// Backing list for the offset-type spinner. The setter replaces the list object without
        /// rebinding the adapter created in FindViews.
        /// </summary>
        public List<string> OffsetSurveyTypeItems
        {
            get { return offsetSurveyTypeItems; }
            set
            {
                offsetSurveyTypeItems = value;
            }
        }

        string selectedOffsetSurveyTypeItem;
        /// <summary>
        /// Selected offset type as its localized string. Every offset decision in the class
        /// compares against this value.
        /// </summary>
        public string SelectedOffsetSurveyTypeItem
        {
            get { return selectedOffsetSurveyTypeItem; }
            set
            {
                // The value is stored only if the spinner accepted its index. Unknown strings
                // leave the previous selection.
                if (this.offsetSurveyType.SetSpinnerSelection(OffsetSurveyTypeItems.GetConstIndex(value)))
                {
                    // The field changes only after the spinner accepted the index, so the stored
                    // string always has a matching spinner position.
                    selectedOffsetSurveyTypeItem = value;
                    // Only location offsets need the three distance fields.
                    if (SelectedOffsetSurveyTypeItem == this.Resources.GetString(Resource.String.page_survey_optical_offset_type_location))
                    {
                        SetOffsetSurveyTypeVisiblity(true);
                        return;
                    }
                    // Any type other than location hides the three distance rows.
                    SetOffsetSurveyTypeVisiblity(false);
                }
            }
        }

        private void SetOffsetSurveyTypeVisiblity(bool visible)
        {
            this.leftRightOffsetRow.Visibility = visible.GetVisblility();
            this.backwardForwardOffsetRow.Visibility = visible.GetVisblility();
            this.downUpOffsetRow.Visibility = visible.GetVisblility();
        }

        /// <summary>
        /// Suggestion list shared with pointCodeAdapter. SurveyOpticalActivity adds and removes
        /// items through the collection helpers so the adapter stays in sync.
        /// </summary>
        public List<PointCode> PointCodeItems
        {
            get { return pointCodeItems; }
            set
            {
                pointCodeItems = value;
            }
        }
        PointCode selectedPointCodeItems;
        public PointCode SelectedPointCodeItems
        {
            get { return selectedPointCodeItems; }
            set
            {
                selectedPointCodeItems = value;
            }
        }

        /// <summary>
        /// Backing list for the method spinner, filled in InitConfig from the instrument's
        /// supported types.
        /// </summary>
        public List<string> MeasureMethodItems
        {
            get { return measureMethodItems; }
            set
            {
                measureMethodItems = value;
            }
        }

        string selectedMeasureMethodItem;
        /// <summary>
        /// Current method as its display string. Measure converts it back to a MeasurementType.
        /// </summary>
        public string SelectedMeasureMethodItem
        {
            get { return selectedMeasureMethodItem; }
            set
            {
                // As with offset type, an unmatched string leaves the previous method in place.
                if (this.measureMethod.SetSpinnerSelection(MeasureMethodItems.GetConstIndex(value)))
                {
                    selectedMeasureMethodItem = value;
                }
            }
        }

        OpticalPointType opticalPointType;
        /// <summary>
        /// Whether the next rounds reading is a backsight or a foresight. It decides which slot the
        /// reading goes into and which branch the state machine takes.
        /// </summary>
        public OpticalPointType OpticalPointType
        {
            get { return opticalPointType; }
            // Setting the point type also updates its label. This is why the state machine assigns
            // the property instead of the field.
            set
            {
                opticalPointType = value;
                // Values other than Backsight and Foresight leave the label unchanged.
                if (opticalPointType == OpticalPointType.Backsight)
                {
                    pointType.Text = this.Resources.GetString(Resource.String.status_measure_backsight);
                }
                else if (opticalPointType == OpticalPointType.Foresight)
                {
                    pointType.Text = this.Resources.GetString(Resource.String.status_measure_foresight);
                }
            }
        }

        #region events

        /// <summary>
        /// Opens the settings screen that matches the mode. Accepted changes are applied in
        /// OnActivityResult under the same request code.
        /// </summary>
        private void ShowSetting(object sender, EventArgs e)
        {
            Intent intent;
            if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds)
            {
                MeasureRoundsSettingsParam param = new MeasureRoundsSettingsParam();
                // The settings screen is told whether rounds are underway.
                param.IsOn = this.isMeasuringRounds;
                // Both settings screens receive this activity's type, which they can use to return
                // here.
                param.typeActivity = this.GetType();
                intent = new Intent(this, typeof(MeasureRoundsSettingsActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            }
            else
            {
                OpticalSurveySettingsParam param = new OpticalSurveySettingsParam();
                param.typeActivity = this.GetType();
                // The optical settings screen is opened in survey mode, not stake-out mode.
                param.isStakeout = false;
                intent = new Intent(this, typeof(OpticalSurveySettingsActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            }
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivityForResult(intent, AtomRequestCode.survey_optical_settings);
        }

        /// <summary>
        /// Opens the points list of the active job only, without leaving this screen.
        /// </summary>
        private void ShowPreview(object sender, EventArgs e)
        {
            AtomNavMethods.StartDataPointsActivity(this, new ViewPointsParam
            {
                typeActivity = this.GetType(),
                viewPointsType = ViewPointsType.ViewOnlyActiveJob
            }, AtomRequestCode.survey_optical_preview);
        }

        /// <summary>
        /// Opens the map centred on the station. Without a station setup the exception is logged
        /// and nothing opens.
        /// </summary>
        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                MapParam param = new MapParam();
                param.centerPoint = this.stationSetup.station;
                param.operationType = MapOperationType.ViewAll;
                param.typeActivity = this.GetType();
                Intent intent = new Intent(this, typeof(MapActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                this.StartActivity(intent);
            }
            catch (System.Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Resets all rounds state for the current settings: the first target (the station's
        /// backsight point, or an empty new foresight), face, counters, end-face label and empty
        /// per-round slots. It runs from InitConfig and again whenever rounds settings are
        /// accepted.
        /// </summary>
        private void InitializeMeasureRounds()
        {
            if (measureRoundsSettings.BacksightIncluded)
            {
                // A setup without a backsight point leaves the locked fields blank.
                if (this.stationSetup.Backsight.BacksightPoint == null)
                {
                    this.pointName.Text = string.Empty;
                    this.pointCode.Text = string.Empty;
                }
                else
                {
                    this.pointName.Text = this.stationSetup.Backsight.BacksightPoint.Name;
                    this.pointCode.Text = this.stationSetup.Backsight.BacksightPoint.Code;
                }

                // The backsight comes from the station setup, so its name and code cannot be
                // edited.
                this.pointName.Enabled = false;
                this.pointCode.Enabled = false;
                OpticalPointType = OpticalPointType.Backsight;
            }
            else
            {
                // Without a backsight, round 0 starts by defining new foresights, so the fields
                // are blank and editable.
                this.pointName.Text = string.Empty;
                this.pointCode.Text = string.Empty;
                this.pointName.Enabled = true;
                this.pointCode.Enabled = true;
                OpticalPointType = OpticalPointType.Foresight;
            }

            // Resetting always restarts at face 1, round index 0 and foresight 0, whatever face
            // order is set.
            this.faceType = FaceType.Face1;
            this.face.Text = AtomTypeParseMethods.GetFaceString(Resources, faceType);
            this.currentRoundIndex = 0;
            // The round label is one-based, so index 0 shows 1.
            this.round.Text = (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture);
            this.currentForesightIndex = 0;
            // The end-face label names the face that ends the open-ended first set: face 2 for the
            // two start-on-a-fixed-face orders, face 1 otherwise.
            if(this.measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartOnF1 || this.measureRoundsSettings.FaceOrder == FaceOrderMeasureRounds.AlwaysStartAndEndFace2)
            {
                this.endFace.Text = this.Resources.GetString(Resource.String.button_end_face_2);
            }
            else
            {
                this.endFace.Text = this.Resources.GetString(Resource.String.button_end_face_1);
            }

            // Pre-allocates one empty data slot per round. The rest of the flow indexes
            // measureRoundsDatas by currentRoundIndex without bounds growth.
            measureRoundsDatas.Clear();
            // With NumberOfRounds 3, this creates slots 0, 1 and 2, each with empty foresight
            // lists ready for Add and Insert.
            for(int i =0 ;i< measureRoundsSettings.NumberOfRounds; i++)
            {
                measureRoundsDatas.Add(new MeasureRoundsData()
                {
                    BacksightIncluded = measureRoundsSettings.BacksightIncluded,
                    ForesightsF1 = new List<PointPoco>(),
                    ForesightsF2 = new List<PointPoco>()
                }); 
            }
        }

        /// <summary>
        /// Handles replies from the settings screen and the rounds result screen. Any exception is
        /// logged.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.survey_optical_settings)
                {
                    if (resultCode == Result.Ok)
                    {
                        // Rounds settings are read again from the service rather than from the
                        // reply intent.
                        if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds)
                        {
                            this.measureRoundsSettings = PlateauService.surveyService.GetMeasureRoundsSettings();
                            // Accepting new round settings re-runs the initialisation, which
                            // discards every round measured so far.
                            InitializeMeasureRounds();
                        }
                        else
                        {
                            // Other modes only read the survey settings again; no measurement
                            // state is reset.
                            this.opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                        }
                    }
                }
                else if(requestCode == AtomRequestCode.survey_optical_measure_rounds_result)
                {
                    if(resultCode == Result.Ok)
                    {
                        // The result screen sends its feedback as JSON under NavBackKey.
                        MRResultFeedback feedback = JsonConvert.DeserializeObject<MRResultFeedback>(data.GetStringExtra(ConstValue.NavBackKey));
                        
                        if(feedback !=null)
                        {
                            // AddRound removes the listed rounds, steps the index back by the
                            // number deleted and appends one extra round. With 3 rounds done and
                            // none deleted, the index stays 3 and the new fourth slot at index 3
                            // is measured next.
                            if(feedback.MRResultOprType == MRResultOprationType.AddRound)
                            {
                                isCompleted = false;
                                RemoveRound(feedback.DeleteIndexes);
                                // Each deleted round moves the current round back by one, so with
                                // 3 rounds done and 2 deleted, measuring resumes at index 1 and
                                // the screen shows round 2.
                                currentRoundIndex -=feedback.DeleteIndexes.Count;
                                this.round.Text = (currentRoundIndex+1).ToString(CultureInfo.InvariantCulture);
                                // The result button is hidden again until the enlarged set is
                                // completed.
                                this.viewResult.Visibility = ViewStates.Gone;
                                // Logging another round adds both a round and an empty data slot,
                                // so measureRoundsDatas.Count stays equal to NumberOfRounds.
                                this.measureRoundsSettings.NumberOfRounds = this.measureRoundsSettings.NumberOfRounds + 1;
                                measureRoundsDatas.Add(new MeasureRoundsData()
                                {
                                    BacksightIncluded = measureRoundsSettings.BacksightIncluded,
                                    ForesightsF1 = new List<PointPoco>(),
                                    ForesightsF2 = new List<PointPoco>()
                                });                                
                            }
                            else if(feedback.MRResultOprType == MRResultOprationType.Cancle)
                            {
                                // Cancelling only marks the set incomplete when rounds were
                                // actually deleted.
                                if(feedback.DeleteIndexes.Count>0)
                                {
                                    isCompleted = false;
                                }
                                // Deleted rounds are removed, the index steps back by the deletion
                                // count, and the round label is updated the same way as for
                                // AddRound.
                                RemoveRound(feedback.DeleteIndexes);
                                currentRoundIndex -= feedback.DeleteIndexes.Count;
                                this.round.Text = (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture);
                                // The result button stays visible only while the index is past the
                                // last round, which is the state RoundNextHandler leaves after
                                // completion.
                                if (currentRoundIndex > measureRoundsSettings.NumberOfRounds - 1)
                                {
                                    this.viewResult.Visibility = ViewStates.Visible;
                                }
                                else
                                {
                                    this.viewResult.Visibility = ViewStates.Gone;
                                }
                            }
                            else if(feedback.MRResultOprType == MRResultOprationType.RoundsCompleted)
                            {
                                // A completed set ends the screen directly.
                                this.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Keeps measureRoundsDatas the same length: every removed round is matched by an empty
        /// slot appended at the end.
        /// </summary>
        private void RemoveRound(List<int> indexes)
        {
            // An empty list removes nothing, and the loop below then appends nothing.
            if (indexes.Count != 0)
            {
                // Each RemoveAt shifts the later entries down, so each index applies to the list
                // as it stands after the earlier removals.
                indexes.ForEach(x =>
                {
                    measureRoundsDatas.RemoveAt(x);
                });
            }
            // Appends one empty slot per removed round, so the rounds still to be measured have
            // empty slots at the end of the list.
            for (int i = 0; i < indexes.Count; i++)
            {
                measureRoundsDatas.Add(new MeasureRoundsData()
                {
                    BacksightIncluded = measureRoundsSettings.BacksightIncluded,
                    ForesightsF1 = new List<PointPoco>(),
                    ForesightsF2 = new List<PointPoco>()
                });
            }
        }

        /// <summary>
        /// Stores the job with the current point name as its last surveyed name. Without an active
        /// job nothing is saved.
        /// </summary>
        private void SaveJob()
        {
            if (jobPoco != null)
            {
                // A blank name does not overwrite the stored last point name.
                if (!string.IsNullOrWhiteSpace(pointName.Text)) jobPoco.LastPointNameSurvey = pointName.Text;
                // Also saves the job's code history and current code as changed by SavePointCode
                // or the long-press delete.
                PlateauService.jobService.Save(jobPoco);
            }
        }

        /// <summary>
        /// The action-bar home button goes through the same Exit path as the back key.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    Exit();
                    return true;
                }
                // Other menu items are left to the base activity.
                return base.OnOptionsItemSelected(item);
            }
            catch (System.Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Back and volume-down are handled on key up. Back goes through Exit's confirmations, and
        /// volume-down acts as the measure button.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    Exit();
                    return true;
                }
                else if (keyCode == Keycode.VolumeDown)
                {
                    // Null sender and args are fine because surveyMeasure_Click uses neither.
                    surveyMeasure_Click(null, null);
                    return true;
                }
                else return base.OnKeyUp(keyCode, e);
            }
            catch (System.Exception ex)
            {
                Logger<SurveyOpticalActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Volume-down is consumed on key down, so the measure action fires once, on key up.
            if (keyCode == Keycode.VolumeDown) return true;
            else return base.OnKeyDown(keyCode, e);
        }

        /// <summary>
        /// Leaves the screen. Rounds mode always asks first, with a message that depends on whether
        /// the set is complete.
        /// </summary>
        private void Exit()
        {
            // Rounds mode confirms before leaving and does not save the job. Other modes save the
            // last point name first.
            if (this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds && !this.isCompleted)
            {
                // Confirming closes without saving the job. Declining keeps the screen and its
                // rounds state.
                BasePopupMethods.AlertConfirm(this, Resource.String.confirm_title_note, Resource.String.msg_end_mr_not_completed, () =>
                {
                    this.Close();
                    return true;
                });
            }
            else if(this.surveyParam.surveyType == SurveyOpticalType.MeasureRounds && this.isCompleted)
            {
                // Even a completed set asks for confirmation before closing.
                BasePopupMethods.AlertConfirm(this, Resource.String.confirm_title_note, Resource.String.msg_end_mr_completed, () =>
                {
                    this.Close();
                    return true;
                });
            }
            else
            {
                // SaveJob runs before closing, so the next visit starts from the current point
                // name.
                SaveJob();
                this.Close();
            }
        }
    }
}
