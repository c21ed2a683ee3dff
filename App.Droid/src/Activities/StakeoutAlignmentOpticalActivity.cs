namespace App.Droid.Activities
{
	using Android.App;
	using Services.Pcl.Poco;
	using App.Droid.Utils;
	using Android.Content.PM;
	using Android.Content;
	using Android.Views;
	using Android.OS;
	using System.Collections.Generic;
	using Android.Content.Res;
	using App.Droid.CustomViews;
	using Android.Widget;
	using System;
	using Base.Droid.CustomViews;
	using App.Droid.Methods;
	using System.Globalization;
	using Services.Pcl.Roads;
	using Trimble.Ems.Lsi;
	using Services.Pcl.Utils;
	using Base.Droid.Utils;
	using Trimble.Ems.Definition;
	using global::Utils.Pcl.Methods;
	using Base.Droid.Methods;
	using Android.Graphics;
	using Android.Text;
	using System.Threading.Tasks;
	using Newtonsoft.Json;
	using static Trimble.Ems.Cross.Log;

	[Activity(Label = "StakeoutAlignmentOpticalActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
	public partial class StakeoutAlignmentOpticalActivity : AtomBaseActivity
	{
		/// <summary>
		/// Backing list of the stakeout-type spinner; SelectedStakeoutTypeItem finds entries by
		/// their localized text, so the adapter and this list must stay in step.
		/// </summary>
		private List<string> stakeoutTypeItems = new List<string>();

		/// <summary>
		/// Draws the guidance and is visible only while a stakeout is running, which the key and
		/// menu handlers rely on.
		/// </summary>
		private StakeoutNavigationOptical stakeoutNavigation;

		private TableRow nameRow;
		private TextView name;

		private ImageButton select;
		private ImageButton define;

		/// <summary>
		/// Current station; its Min, Max and interval come from the loaded road or alignment, and
		/// its left and right buttons step it.
		/// </summary>
		private StationEditText station;
		private ImageButton stationLeft;
		private ImageButton stationRight;

		private TableRow offsetRow;
		private TextView offsetText;
		/// <summary>
		/// Alignment-only offset from the centre line; a blank or NaN value means the target stays
		/// on the centre line.
		/// </summary>
		private DistanceEditText offset;

		private TableRow stakeoutTypeRow;
		private Spinner stakeoutType;

		private TableRow crossSectionOffsetRow;
		/// <summary>
		/// Road cross-section offset; used only when the stakeout type is cross section, where 0 or
		/// NaN keeps the centre point.
		/// </summary>
		private DistanceEditText crossSectionOffset;

		private TableRow designElevationRow;
		/// <summary>
		/// Holds the target elevation written by the target calculation; ShowMoveFigures and
		/// DoSavePoint read it back as the design elevation.
		/// </summary>
		private DistanceEditText designElevation;

		private TableRow northRow;
		private DistanceTextView north;

		private TableRow eastRow;
		private DistanceTextView east;

		private TableRow toleranceRow;
		/// <summary>
		/// Stakeout tolerance text; EndStakeoutHandler divides it by 100 before comparing it with a
		/// horizontal distance.
		/// </summary>
		private RangeEditText tolerance;

		private TableRow toCurrentStationRow;

		private TableRow toAlignmentOffsetRow;
		private StationTextView toAlignmentStation;
		private TextView toAlignmentOffsetText;
		private DistanceTextView toAlignmentOffset;

		private TableRow toTargetOffsetRow;
		private TextView toTargetOffsetText;
		private DistanceTextView toTargetOffset;

		private TableRow haExpectedRow;
		private AngleTextView haExpected;

		private TableRow haOffsetRow;
		private AngleTextView haOffset;

		private TableRow leftRightRow;
		private TextView leftRightText;
		private DistanceTextView leftRight;

		private TableRow forwardBackwardRow;
		private TextView forwardBackwardText;
		private DistanceTextView forwardBackward;

		private TableRow downUpRow;
		private TextView downUpText;
		private DistanceTextView downUp;

		private Button start;
		private Button end;
		private Button endAndSave;

		private ArrayAdapter<string> stakeoutTypeAdapter;

		/// <summary>
		/// Active job, refreshed in InitConfig and OnResume; it supplies the last-used line and
		/// tolerance and receives them again in SaveJob.
		/// </summary>
		private JobPoco jobPoco;
		/// <summary>
		/// Instrument station setup, giving the station point, backsight data, heights and scale
		/// factor used by guidance and saving.
		/// </summary>
		private OpticalStation stationSetup;
		/// <summary>
		/// Last measured position, set by StartStakeout and read by guidance, tolerance check,
		/// saving and the map.
		/// </summary>
		private PointPoco observedPoint;
		/// <summary>
		/// Target of the current stakeout. The target calculations store a north/east-only copy
		/// here; StartStakeout then replaces it with the full point they return.
		/// </summary>
		private PointPoco targetPoint;
		/// <summary>
		/// Filled through ref by AtomMiscMethods.GetCrs in InitConfig.
		/// </summary>
		private bool isGridCoor;

		private AlignmentHorizontal alignmentPoco;
		private RoadPoco roadPoco;

		/// <summary>
		/// Measuring dialog; its cancel callback asks the instrument to cancel the running
		/// measurement.
		/// </summary>
		private ProgressDialogView progressMeasuring;

		/// <summary>
		/// Coordinate system from GetCrs, passed to SavePoint with the default one.
		/// </summary>
		private ICrs crs;
		/// <summary>
		/// Current telescope face, flipped by ChangeFace when the face-aware measuring helper asks
		/// for it.
		/// </summary>
		private FaceType faceType;
		/// <summary>
		/// Passed by ref into MeasureWithFace on each measurement.
		/// </summary>
		private PointPoco f1Point;
		private OpticalSurveySettings opticalSurveySettings;

		/// <summary>
		/// Navigation parameter read from the intent; isRoad selects road or alignment mode for the
		/// whole screen.
		/// </summary>
		private AlignmentStakeoutParam param;

		protected override void SetContentView()
		{
			SetContentView(Resource.Layout.activity_stakeout_optical);
		}

		/// <summary>
		/// The navigation parameter is deserialized first, before base.Initialize runs, because the
		/// action bar here and most later handlers branch on param.isRoad; road mode adds a
		/// cross-section survey action to the settings and map actions.
		/// </summary>
		protected override void Initialize()
		{
			param = JsonConvert.DeserializeObject<AlignmentStakeoutParam>(this.Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));

			if (ActionBar != null)
			{
				string title = string.Empty;

				if (param.isRoad)
				{
					title = this.Resources.GetString(Resource.String.stakeoutRoad);
					this.actions = new List<CustomViewAction>() 
					{
						new CustomViewAction(Resource.Id.im_settings, ShowStakeoutSettings),
						new CustomViewAction(Resource.Id.im_map, ShowMap),
						new CustomViewAction(Resource.Id.im_crossSectionSurvey, ShowCrossSectionSurvey),
					};
					this.actionViewList = BaseActionBarMethods.setActionBarCustomView(this, this.ActionBar,
					Resource.Layout.actionbar_viewsettingsmapcrosssection_style, actions);
				}
				else
				{
					title = this.Resources.GetString(Resource.String.stakeoutAlignment);
					this.actions = new List<CustomViewAction>() 
					{
						new CustomViewAction(Resource.Id.im_settings, ShowStakeoutSettings),
						new CustomViewAction(Resource.Id.im_map, ShowMap),
					};
					this.actionViewList = BaseActionBarMethods.setActionBarCustomView(this, this.ActionBar,
					Resource.Layout.actionbar_viewsettingsmap_style, actions);
				}

				// The title is set together with the active job by the shared action-bar helper.
				AtomActionBarMethods.SetTitle(ActionBar, title, PlateauService.jobService.ActiveJob);
			}
			base.Initialize();
		}

		protected override void OnResume()
		{
			base.OnResume();

			// Reloads the active job when returning, so LoadLastSaved and SaveJob work on the
			// current job object.
			jobPoco = PlateauService.jobService.GetActiveJob();
		}

		/// <summary>
		/// Removes each handler attached in InitViews; the null checks skip views that were never
		/// assigned.
		/// </summary>
		protected override void DestroyEvents()
		{
			if (select != null)
			{
				select.Click -= new EventHandler(Select_Click);
			}

			if (define != null)
			{
				define.Click -= new EventHandler(define_Click);
			}

			if (stationLeft != null)
			{
				stationLeft.Click -= new EventHandler(stakeoutLineStationLeft_Click);
			}

			if (stationRight != null)
			{
				stationRight.Click -= new EventHandler(stakeoutLineStationRight_Click);
			}

			if (station != null)
			{
				station.AfterTextChanged -= new EventHandler<AfterTextChangedEventArgs>(Station_AfterTextChanged);
			}

			if (offset != null)
			{
				offset.AfterTextChanged -= new EventHandler<AfterTextChangedEventArgs>(Offset_AfterTextChanged);
			}

			if (crossSectionOffset != null)
			{
				crossSectionOffset.AfterTextChanged -= new EventHandler<AfterTextChangedEventArgs>(CrossSectionOffset_AfterTextChanged);
			}

			if (stakeoutType != null)
			{
				stakeoutType.ItemSelected -= new EventHandler<AdapterView.ItemSelectedEventArgs>(StakeoutType_ItemSelected);
			}

			if (start != null)
			{
				start.Click -= new EventHandler(stakeoutStart_Click);
			}

			if (end != null)
			{
				end.Click -= new EventHandler(stakeoutEnd_Click);
			}

			if (endAndSave != null)
			{
				endAndSave.Click -= new EventHandler(stakeoutEndAndSave_Click);
			}
		}

		/// <summary>
		/// Disposes the spinner adapter and dismisses the measuring dialog so it does not outlive
		/// the activity.
		/// </summary>
		protected override void DestroyObjects()
		{
			BaseDisposeMethods.DisposeAdapter(stakeoutTypeAdapter);

			if (progressMeasuring != null)
			{
				progressMeasuring.Dismiss();
			}
		}

		/// <summary>
		/// Looks up every view, wires the stakeout-type spinner to its adapter and sets the
		/// starting layout: guidance rows, navigation view and end buttons hidden, only Start
		/// shown.
		/// </summary>
		protected override void FindViews()
		{
			stakeoutNavigation = BaseViewMethods.FindViewById<StakeoutNavigationOptical>(viewList, this, Resource.Id.stakeoutNavigation);

			nameRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.nameRow);
			name = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.stakeoutAlignmentName);

			station = BaseViewMethods.FindViewById<StationEditText>(viewList, this, Resource.Id.et_station);
			stationLeft = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.ib_stationLeft);
			stationRight = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.ib_stationRight);

			offsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.offsetRow);
			offset = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.et_Offset);
			offsetText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_offsetText);
			// The offset label joins the base-offset string with the expected-HA unit string in
			// parentheses.
			offsetText.Text = $"{GetString(Resource.String.stakeout_baseOffset)}({GetString(Resource.String.stakeout_expectedHaUnit)})";

			stakeoutTypeRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.stakeoutTypeRow);
			stakeoutType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.s_stakeoutType);
			stakeoutTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.style_spinner, StakeoutTypeItems);
			stakeoutTypeAdapter.SetDropDownViewResource(Resource.Layout.style_spinner_dropdown);
			stakeoutType.Adapter = stakeoutTypeAdapter;

			crossSectionOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.crossSectionOffsetRow);
			crossSectionOffset = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.et_crossSectionOffset);

			designElevationRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.designElevationRow);
			designElevation = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.et_designElevation);

			select = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.ib_select);
			define = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.ib_define);

			northRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.northRow);
			north = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.north);

			eastRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.eastRow);
			east = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.east);

			toleranceRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toleranceRow);
			tolerance = BaseViewMethods.FindViewById<RangeEditText>(viewList, this, Resource.Id.et_tolerance);
			// Default tolerance of "3"; LoadLastSaved replaces it when the job holds a saved
			// tolerance.
			tolerance.RangeText = "3";

			toCurrentStationRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toCurrentStationRow);

			toAlignmentOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toAlignmentOffsetRow);
			toAlignmentStation = BaseViewMethods.FindViewById<StationTextView>(viewList, this, Resource.Id.toAlignmentStation);
			toAlignmentOffsetText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_toAlignmentOffsetText);
			toAlignmentOffset = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.toAlignmentOffset);

			toTargetOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.toTargetOffsetRow);
			toTargetOffsetText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_toTargetOffsetText);
			toTargetOffset = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.toTargetOffset);

			haExpectedRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.haExpectedRow);
			haExpected = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.haExpected);

			haOffsetRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.haOffsetRow);
			haOffset = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.haOffset);

			leftRightRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.leftRightRow);
			leftRightText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_leftRightText);
			leftRight = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.leftRight);

			forwardBackwardRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.forwardBackwardRow);
			forwardBackwardText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_forwardBackwardText);
			forwardBackward = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.forwardBackward);

			downUpRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.downUpRow);
			downUpText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_downUpText);
			downUp = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.downUp);

			start = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.stakeoutStart);
			end = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.stakeoutEnd);
			endAndSave = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.stakeoutEndAndSave);

			haExpectedRow.Visibility = ViewStates.Gone;
			haOffsetRow.Visibility = ViewStates.Gone;
			leftRightRow.Visibility = ViewStates.Gone;
			forwardBackwardRow.Visibility = ViewStates.Gone;
			downUpRow.Visibility = ViewStates.Gone;
			stakeoutNavigation.Visibility = ViewStates.Gone;
			toCurrentStationRow.Visibility = ViewStates.Gone;
			toAlignmentOffsetRow.Visibility = ViewStates.Gone;
			toTargetOffsetRow.Visibility = ViewStates.Gone;

			start.Visibility = ViewStates.Visible;
			end.Visibility = ViewStates.Gone;
			endAndSave.Visibility = ViewStates.Gone;

			// Road mode hides the plain offset and shows stakeout type and cross-section offset;
			// alignment mode does the reverse.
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
		/// Builds the measuring dialog and fills the stakeout-type list in a fixed order: plan,
		/// left edge, right edge, cross section.
		/// </summary>
		protected override void InitFields()
		{
			progressMeasuring = new ProgressDialogView(this, Resource.String.measuring, true, false, (o, e) =>
			{
				// Cancel asks the instrument to stop; the continuation runs on the UI context so
				// the toast can be shown, and only a completed, successful cancel shows it.
				PlateauService.totalStationService.CancelMeasureAsync().ContinueWith((x) =>
				{
					if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
					{
						if (x.Result.IsSuccess())
						{
							BasePopupMethods.ToastShow(this, Resource.String.canceled);
						}
					}
				}, TaskScheduler.FromCurrentSynchronizationContext());
			});
			
			// The list is cleared first so the four types are never added twice to the same
			// adapter.
			BaseCollectionMethods.CollectionViewClear(StakeoutTypeItems, stakeoutTypeAdapter);
			BaseCollectionMethods.CollectionViewAdd(StakeoutTypeItems, stakeoutTypeAdapter, this.Resources.GetString(Resource.String.stakeoutPlan));
			BaseCollectionMethods.CollectionViewAdd(StakeoutTypeItems, stakeoutTypeAdapter, this.Resources.GetString(Resource.String.stakeoutEdgeLeft));
			BaseCollectionMethods.CollectionViewAdd(StakeoutTypeItems, stakeoutTypeAdapter, this.Resources.GetString(Resource.String.stakeoutEdgeRight));
			BaseCollectionMethods.CollectionViewAdd(StakeoutTypeItems, stakeoutTypeAdapter, this.Resources.GetString(Resource.String.stakeoutCrossSection));
			// Choosing plan skips the cross-section check in the setter, so it does not read
			// roadPoco.
			SelectedStakeoutTypeItem = this.Resources.GetString(Resource.String.stakeoutPlan);

			alignmentPoco = new AlignmentHorizontal();
			roadPoco = new RoadPoco();
		}

		/// <summary>
		/// Colours the three movement distances together.
		/// </summary>
		private void SetStakeoutDirectionColor(Color color)
		{
			leftRight.SetTextColor(color);
			forwardBackward.SetTextColor(color);
			downUp.SetTextColor(color);
		}

		/// <summary>
		/// Loads optical settings, the active job, its station setup and coordinate system, then
		/// resets the input fields; any exception is only logged.
		/// </summary>
		protected override void InitConfig()
		{
			try
			{
				opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
				// InstrumentStation perspective makes the navigation view draw from the
				// instrument's point of view; OnActivityResult repeats this after settings change.
				stakeoutNavigation.IsStationPerspective = opticalSurveySettings.StakeoutPerspective == OpticalStakeoutPerspective.InstrumentStation;
				jobPoco = PlateauService.jobService.GetActiveJob();

				if (jobPoco != null)
				{
					stationSetup = PlateauService.jobService.GetStationSetup(jobPoco);
					// GetCrs also fills isGridCoor through ref and receives the navigation view.
					crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor, true, null, stakeoutNavigation);
					UpdateStakeoutView();
				}
				else
				{
					// Without an active job nothing is loaded and the user is told there is no
					// job.
					BasePopupMethods.AlertOK(this, Resource.String.noJob);
				}
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Restores the last road or alignment and its station saved on the job, then the saved
		/// tolerance when it is not blank.
		/// </summary>
		private void LoadLastSaved()
		{
			if (param.isRoad)
			{
				if (jobPoco.LastStakeoutRoad.NamePoco != null)
				{
					// LoadRoad sets the station to the road's start, so the saved station must be
					// applied after it.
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

			if (!string.IsNullOrWhiteSpace(jobPoco.LastTolerenceStakeout))
			{
				tolerance.RangeText = jobPoco.LastTolerenceStakeout;
			}
		}

		/// <summary>
		/// Shows or hides the setup rows: name, station arrows, design elevation, north, east and
		/// tolerance.
		/// </summary>
		private void SetStakeoutTargetVisible(bool visible)
		{
			nameRow.Visibility = visible.GetVisblility();
			stationLeft.Visibility = visible.GetVisblility();
			stationRight.Visibility = visible.GetVisblility();
			designElevationRow.Visibility = visible.GetVisblility();
			northRow.Visibility = visible.GetVisblility();
			eastRow.Visibility = visible.GetVisblility();
			toleranceRow.Visibility = visible.GetVisblility();
		}

		/// <summary>
		/// true is the idle state, with Start labelled as start and End / End and Save hidden;
		/// false relabels it as next point and shows both end buttons.
		/// </summary>
		private void SetStakeoutOperVissible(bool visible)
		{
			if (visible)
			{
				start.Text = this.Resources.GetString(Resource.String.stakeoutStart);
			}
			else
			{
				start.Text = this.Resources.GetString(Resource.String.stakeoutNextPoint);
			}
			end.Visibility = (!visible).GetVisblility();
			endAndSave.Visibility = (!visible).GetVisblility();
		}

		/// <summary>
		/// Shows or hides every guidance row and the navigation view together.
		/// </summary>
		private void SetStakeoutDirectionVisible(bool visible)
		{
			haExpectedRow.Visibility = visible.GetVisblility();
			haOffsetRow.Visibility = visible.GetVisblility();
			forwardBackwardRow.Visibility = visible.GetVisblility();
			leftRightRow.Visibility = visible.GetVisblility();
			downUpRow.Visibility = visible.GetVisblility();
			toCurrentStationRow.Visibility = visible.GetVisblility();
			toAlignmentOffsetRow.Visibility = visible.GetVisblility();
			toTargetOffsetRow.Visibility = visible.GetVisblility();
			stakeoutNavigation.Visibility = visible.GetVisblility();

			if (param.isRoad)
			{
				// For roads the cross-section row is shown during guidance whatever the type;
				// after guidance it stays shown only when the type is cross section. For example,
				// ending a left-edge stakeout hides it, ending a cross-section one keeps it.
				if (SelectedStakeoutTypeItem == this.Resources.GetString(Resource.String.stakeoutCrossSection) && !visible)
				{
					crossSectionOffsetRow.Visibility = (!visible).GetVisblility();
				}
				else
				{
					crossSectionOffsetRow.Visibility = (visible).GetVisblility();
				}
			}
		}

		/// <summary>
		/// Enables or disables the editable inputs and swaps their padding and background to match;
		/// the spinner uses its own background and icon colour.
		/// </summary>
		private void SetStakeoutEnable(bool enable)
		{
			station.Enabled = enable;
			offset.Enabled = enable;
			stakeoutType.Enabled = enable;
			crossSectionOffset.Enabled = enable;

			station.SwitchViewPaddingAndBackground(enable);
			offset.SwitchViewPaddingAndBackground(enable);
			stakeoutType.SwitchViewPaddingAndBackground(enable, Resource.Drawable.custom_edittext_noline_background_true, Resource.Color.spinner_icon);
			crossSectionOffset.SwitchViewPaddingAndBackground(enable);
		}

		/// <summary>
		/// Attaches the handlers removed in DestroyEvents, then restores the job's last line,
		/// station and tolerance.
		/// </summary>
		protected override void InitViews()
		{
			select.Click += new EventHandler(Select_Click);
			define.Click += new EventHandler(define_Click);
			stationLeft.Click += new EventHandler(stakeoutLineStationLeft_Click);
			stationRight.Click += new EventHandler(stakeoutLineStationRight_Click);

			station.AfterTextChanged += new EventHandler<AfterTextChangedEventArgs>(Station_AfterTextChanged);
			offset.AfterTextChanged += new EventHandler<AfterTextChangedEventArgs>(Offset_AfterTextChanged);
			crossSectionOffset.AfterTextChanged += new EventHandler<AfterTextChangedEventArgs>(CrossSectionOffset_AfterTextChanged);

			stakeoutType.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(StakeoutType_ItemSelected);
			start.Click += new EventHandler(stakeoutStart_Click);
			end.Click += new EventHandler(stakeoutEnd_Click);
			endAndSave.Click += new EventHandler(stakeoutEndAndSave_Click);

			LoadLastSaved();
		}

		/// <summary>
		/// Opens the road or alignment list in view-and-select mode; the choice comes back through
		/// OnActivityResult with the matching request code.
		/// </summary>
		private void Select_Click(object sender, EventArgs e)
		{
			if (param.isRoad)
			{
				AtomNavMethods.StartDataRoadsActivity(this, new ViewRoadsParam()
				{
					typeActivity = this.GetType(),
					viewRoadsType = ViewRoadsType.ViewAndSelect
				}, AtomRequestCode.stakeout_road_optical_select);
			}
			else
			{
				AtomNavMethods.StartDataAlignmentsActivity(this, new ViewAlignmentsParam()
				{
					typeActivity = this.GetType(),
					viewAlignmentsType = ViewAlignmentsType.ViewAndSelect,
					jobPoco = jobPoco
				}, AtomRequestCode.stakeout_alignment_optical_select);
			}
		}

		private void stakeoutLineStationRight_Click(object sender, EventArgs e)
		{
			// Steps the station by one interval within the loaded line's range.
			station.Add();
		}

		private void stakeoutLineStationLeft_Click(object sender, EventArgs e)
		{
			station.Sub();
		}

		/// <summary>
		/// Station, offset and cross-section offset edits all recompute the target through one
		/// dispatcher.
		/// </summary>
		private void Station_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			ChangeTargePointCoordinate();
		}

		private void Offset_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			ChangeTargePointCoordinate();
		}

		private void CrossSectionOffset_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
		{
			ChangeTargePointCoordinate();
		}

		/// <summary>
		/// Routes to the road or alignment target calculation and copies its result into north,
		/// east and design elevation.
		/// </summary>
		private void ChangeTargePointCoordinate()
		{
			if (param.isRoad)
			{
				ChangeRoadTargetPointCoordinate();
			}
			else
			{
				ChangeAlignmentTargetPointCoordinate();
			}
		}

		/// <summary>
		/// A null target, for example no road loaded or a station the road cannot evaluate, leaves
		/// the displayed values unchanged; exceptions are logged.
		/// </summary>
		private void ChangeRoadTargetPointCoordinate()
		{
			try
			{
				var targetPoint = CalcRoadTargetPoint();
				if (targetPoint == null)
				{
					return;
				}
				
				north.DistanceText = targetPoint.North.ToString(CultureInfo.InvariantCulture);
				east.DistanceText = targetPoint.East.ToString(CultureInfo.InvariantCulture);
				designElevation.DistanceText = targetPoint.Elevation.ToString(CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Same as the road version but for alignments, without a try/catch of its own.
		/// </summary>
		private void ChangeAlignmentTargetPointCoordinate()
		{
			var targetPoint = CalcAlignmentTargetPoint();
			if (targetPoint == null)
			{
				return;
			}

			north.DistanceText = targetPoint.North.ToString(CultureInfo.InvariantCulture);
			east.DistanceText = targetPoint.East.ToString(CultureInfo.InvariantCulture);
			designElevation.DistanceText = targetPoint.Elevation.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Builds the road target from the centre-line point at the current station, whose array is
		/// north, east, elevation, azimuth, then shifts it sideways by the chosen stakeout type.
		/// </summary>
		private PointPoco CalcRoadTargetPoint()
		{
			if (roadPoco == null)
			{
				return null;
			}

			double[] point;
			double offset = 0;

			var targetPoint = new PointPoco();

			var centralPillar = PlateauService.roadService.CalcRoadStationCentralPillar(roadPoco, station.Station);
			if (centralPillar == null)
			{
				return null;
			}

			targetPoint.North = centralPillar[0];
			targetPoint.East = centralPillar[1];
			targetPoint.Elevation = centralPillar[2];
			targetPoint.Azimuth = centralPillar[3];

			// Plan stakeout keeps the centre point; every other type computes a signed offset
			// first.
			if (SelectedStakeoutTypeItem != this.Resources.GetString(Resource.String.stakeoutPlan))
			{
				// The offset calculation is told whether the centre point has a real elevation.
				bool hasElevation = !double.IsNaN(centralPillar[2]);
				if (SelectedStakeoutTypeItem.Equals(this.Resources.GetString(Resource.String.stakeoutEdgeLeft)))
				{
					// The left edge uses the negated left road width: a width of 5.25 gives an
					// offset of -5.25, the right edge gives +5.25.
					offset = -1 * PlateauService.roadService.GetRoadWidth(roadPoco, true);
				}
				else if (SelectedStakeoutTypeItem.Equals(this.Resources.GetString(Resource.String.stakeoutEdgeRight)))
				{
					offset = PlateauService.roadService.GetRoadWidth(roadPoco, false);
				}
				else if (SelectedStakeoutTypeItem.Equals(this.Resources.GetString(Resource.String.stakeoutCrossSection)))
				{
					// A cross-section offset that is blank, NaN or 0 returns the centre point
					// without calling the offset calculation.
					offset = this.crossSectionOffset.DistanceText.DoubleParse();
					if (double.IsNaN(offset) || offset == 0)
					{
						// The field copy keeps north and east only. DoSavePoint takes the
						// vertical offset from the design elevation shown on screen.
						this.targetPoint = new PointPoco()
						{
							North = targetPoint.North,
							East = targetPoint.East
						};
						return targetPoint;
					}
				}

				// The offset calculation returns north, east and elevation, replacing all three;
				// the azimuth keeps the centre value.
				point = PlateauService.roadService.CalcRoadOffsetPillar(roadPoco, targetPoint, offset, hasElevation);
				targetPoint.North = point[0];
				targetPoint.East = point[1];
				targetPoint.Elevation = point[2];
			}

			// Only north and east are copied into the field; the full point is what callers
			// receive.
			this.targetPoint = new PointPoco()
			{
				North = targetPoint.North,
				East = targetPoint.East
			};

			return targetPoint;
		}

		/// <summary>
		/// Builds the alignment target from the centre-line point at the current station and, when
		/// an offset is entered, shifts it perpendicular by that offset.
		/// </summary>
		private PointPoco CalcAlignmentTargetPoint()
		{
			if (alignmentPoco == null)
			{
				return null;
			}

			double[] point;
			double offset = 0;

			var targetPoint = new PointPoco();

			var centralPillar = PlateauService.roadService.CalcAlignmentStationCentralPillar(alignmentPoco, station.Station);
			if (centralPillar == null)
			{
				return null;
			}

			targetPoint.North = centralPillar[0];
			targetPoint.East = centralPillar[1];
			targetPoint.Elevation = centralPillar[2];
			targetPoint.Azimuth = centralPillar[3];

			if (!this.offset.DistanceText.IsNullWhiteSpaceOrNaN())
			{
				offset = this.offset.DistanceText.DoubleParse();
				// Only north and east change; the elevation stays the centre-line value, which
				// then becomes the displayed design elevation.
				point = PlateauService.roadService.CalcAlignmentOffsetPillar(targetPoint, offset);
				targetPoint.North = point[0];
				targetPoint.East = point[1];
			}

			this.targetPoint = new PointPoco()
			{
				North = targetPoint.North,
				East = targetPoint.East
			};

			return targetPoint;
		}

		/// <summary>
		/// Road mode opens the road editor directly; alignment mode first asks whether to define by
		/// intersections or by length and bearing, and both open the alignment editor in add mode.
		/// The new line comes back through OnActivityResult.
		/// </summary>
		private void define_Click(object sender, EventArgs e)
		{
			if (param.isRoad)
			{
				Intent intent = new Intent(this, typeof(RoadActivity));
				intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
				intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey,
					JsonConvert.SerializeObject(new ActivityNavParam() { typeActivity = this.GetType() }));
				this.StartActivityForResult(intent, AtomRequestCode.stakeout_road_optical_define);
			}
			else
			{
				List<string> actionItems = new List<string>();

				actionItems.Add(this.Resources.GetString(Resource.String.defineThroughIntersections));
				actionItems.Add(this.Resources.GetString(Resource.String.defineByLengthAndBearing));

				List<Action> theActions = new List<Action>();

				theActions.Add(new Action(() =>
				{
					Intent intent = new Intent(this, typeof(AlignmentHorizontalActivity));
					intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
					intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey,
						JsonConvert.SerializeObject(new AlignmentDefineParam()
						{
							method = AlignmentHorizontalDefineMethod.Intersections,
							type = OperationType.Add,
							typeActivity = this.GetType()
						}));
					this.StartActivityForResult(intent, AtomRequestCode.stakeout_alignment_optical_define);
				}));

				theActions.Add(new Action(() =>
				{
					Intent intent = new Intent(this, typeof(AlignmentHorizontalActivity));
					intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
					intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey,
						JsonConvert.SerializeObject(new AlignmentDefineParam()
						{
							method = AlignmentHorizontalDefineMethod.LengthAndBearing,
							type = OperationType.Add,
							typeActivity = this.GetType()
						}));
					this.StartActivityForResult(intent, AtomRequestCode.stakeout_alignment_optical_define);
				}));

				// Each entry in actionItems runs the action at the same index in theActions.
				BasePopupMethods.AlertSelect(this, actionItems, theActions);
			}
		}

		/// <summary>
		/// Empties only north and east; the design elevation and offsets are reset in
		/// UpdateStakeoutView.
		/// </summary>
		private void ClearStakeoutPointInfo()
		{
			north.DistanceText = string.Empty;
			east.DistanceText = string.Empty;
		}

		private void StakeoutType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			try
			{
				// A selection whose position equals the spinner's Tag is ignored; otherwise the
				// setter runs, and may refuse and reset the spinner.
				if ((int)(sender as Spinner).Tag != e.Position
					|| (sender as Spinner).Tag == null)
				{
					SelectedStakeoutTypeItem = StakeoutTypeItems[e.Position];
				}
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Validates in order and stops at the first failure with an alert: trial station limit,
		/// station present, alignment offset present, target coordinates present, tolerance
		/// present; only then measures.
		/// </summary>
		private void stakeoutStart_Click(object sender, EventArgs e)
		{
			try
			{
				BaseMiscMethods.HideKeyboard(this, this.CurrentFocus);

				if (param.isRoad)
				{
					// The count given to the trial check is the number of intervals from the start
					// station: start 0, station 100, interval 20 gives 5.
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

				if (double.IsNaN(station.Station))
				{
					BasePopupMethods.AlertOK(this, Resource.String.stakeoutAlignmentNo_null);
					return;
				}

				if (!param.isRoad && offset.DistanceText.IsNullWhiteSpaceOrNaN())
				{
					BasePopupMethods.AlertOK(this, Resource.String.stakeoutBaseOffset_null);
					return;
				}

				// These stay blank when the last target calculation returned null, since the
				// fields were emptied and not refilled.
				if (north.DistanceText.IsNullWhiteSpaceOrNaN()
					|| east.DistanceText.IsNullWhiteSpaceOrNaN()
					|| designElevation.DistanceText.IsNullWhiteSpaceOrNaN())
				{
					BasePopupMethods.AlertOK(this, Resource.String.stakeoutTargetXyz_null);
					return;
				}

				if (tolerance.RangeText.IsNullWhiteSpaceOrNaN())
				{
					BasePopupMethods.AlertOK(this, Resource.String.nullTolerance);
					return;
				}

				Measure();
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Starts one instrument measurement and shows the measuring dialog until it finishes.
		/// </summary>
		private void Measure()
		{
			// This local param hides the activity's param field inside this method.
			var param = new OpticalMeasureParam()
			{
				MeasurementType = MeasurementType.Measure,
			};
			// The continuation runs on the UI context, dismisses the dialog, and passes a non-null
			// result on; a null result, fault or cancellation shows a retry alert.
			PlateauService.totalStationService.MeasureAsync(param).ContinueWith((task) =>
			{
				progressMeasuring.Dismiss();
				if (task.IsCompleted && task.Status == TaskStatus.RanToCompletion)
				{
					if (task.Result != null)
					{
						MeasureSuccess(task.Result);
					}
					else
					{
						BasePopupMethods.AlertOK(this, Resource.String.measureFailedRetry);
					}
				}
				else
				{
					BasePopupMethods.AlertOK(this, Resource.String.measureFailedRetry);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
			// Because the continuation is scheduled on the UI synchronization context, when called
			// on the UI thread it cannot run before this method returns, so Show comes before
			// Dismiss.
			progressMeasuring.Show();
		}

		/// <summary>
		/// Hands the measurement, with the current target's prism constant and height, to the
		/// face-aware helper; it gets Measure, StartStakeout and ChangeFace as callbacks along with
		/// the face order, current face and f1Point by ref.
		/// </summary>
		private void MeasureSuccess(PointPoco position)
		{
			OpticalTarget target = PlateauService.targetService.GetTarget();
			        AtomPositionMethods.MeasureWithFace(this, position, MeasurementType.Measure, Measure, StartStakeout,
				opticalSurveySettings.FaceOrder, faceType, ChangeFace,
				ref f1Point, target.PrismConstant, target.TargetHight, stationSetup);
		}

		/// <summary>
		/// The measured position becomes the observed point, and navigation guides from it to the
		/// target point of the current station and offset.
		/// </summary>
		private void StartStakeout(PointPoco position)
		{
			observedPoint = position;
			// The calculation first writes its north/east copy to the field; this assignment then
			// replaces it with the full returned point, elevation included.
			targetPoint = param.isRoad ? CalcRoadTargetPoint() : CalcAlignmentTargetPoint();
			stakeoutNavigation.CurrentPoint = observedPoint;
			stakeoutNavigation.TargetPoint = targetPoint;
			// The station point lets the navigation view draw the instrument position as well.
			stakeoutNavigation.StationPoint = stationSetup.station;
			stakeoutNavigation.SetNavigation();
			// Switches into guidance: setup rows hidden, Start relabelled with end buttons shown,
			// guidance rows and navigation shown, figures filled.
			SetStakeoutTargetVisible(false);
			SetStakeoutOperVissible(false);
			SetStakeoutDirectionVisible(true);
			ShowMoveFigures();
		}

		/// <summary>
		/// Fills the guidance rows as the point stakeout does: left/right of the sight line, forward/back along it,
		/// down/up to the design elevation, the expected horizontal angle; and the observed point's station and
		/// offset on the road or alignment, with its station less the target station.
		/// </summary>
		private void ShowMoveFigures()
		{
			// The sight line runs from the instrument station to the observed point; the
			// left/right figure is the target's distance from it.
			LinePoco sightLine = new LinePoco() { StartPosition = stationSetup.station, EndPosition = observedPoint };
			// A second point is taken from the observed point along the station-to-observation
			// azimuth with 100 as the distance argument; the result is read as east, north.
			double[] beyond = PlateauService.cogoService.CalcLineCustomizedOffset(new double[] { observedPoint.East, observedPoint.North }, (Trimble.Ems.Units.Degree)PlateauService.cogoService.CalcAzimuthByTwoPoints(stationSetup.station, observedPoint), 100);
			double leftRightDistance = PlateauService.stakeoutService.GetShortestDistanceToLine(sightLine, targetPoint);
			double forwardBackwardDistance = PlateauService.stakeoutService.GetShortestDistanceToLine(new LinePoco() { StartPosition = observedPoint, EndPosition = new PointPoco() { East = beyond[0], North = beyond[1] } }, targetPoint);
			// Positive means the observation is above the design: 12.35 observed and 12.00 design
			// give 0.35 with the job_downup label.
			double downUpDistance = observedPoint.Elevation - designElevation.DistanceText.DoubleParse();
			// The sign of each distance only picks the label; the value shown and given to the
			// navigation view is the absolute distance.
			leftRightText.SetText(leftRightDistance > 0 ? Resource.String.job_leftright : Resource.String.job_rightleft);
			leftRight.DistanceText = Math.Abs(leftRightDistance).ToString(CultureInfo.InvariantCulture);
			stakeoutNavigation.LeftRight = Math.Abs(leftRightDistance);
			forwardBackwardText.SetText(forwardBackwardDistance > 0 ? Resource.String.job_forwardbackward : Resource.String.job_backwardforward);
			forwardBackward.DistanceText = Math.Abs(forwardBackwardDistance).ToString(CultureInfo.InvariantCulture);
			stakeoutNavigation.ForwardBackward = Math.Abs(forwardBackwardDistance);
			downUpText.SetText(downUpDistance > 0 ? Resource.String.job_downup : Resource.String.job_updown);
			downUp.DistanceText = Math.Abs(downUpDistance).ToString(CultureInfo.InvariantCulture);
			// Expected horizontal angle comes from the station-to-target azimuth, the backsight
			// azimuth and the measured backsight HA; the HA offset is that expected angle minus
			// the observed HA.
			var foresightHA = PlateauService.opticalAlgorithService.CalcForesightHAByBacksight(PlateauService.cogoService.CalcAzimuthByTwoPoints(stationSetup.station, targetPoint), stationSetup.BacksightAzimuth, stationSetup.Backsight.BacksightPointMeasured.HA);
			haExpected.AngleText = foresightHA.ToString(CultureInfo.InvariantCulture);
			haOffset.AngleText = (foresightHA - observedPoint.HA).ToString(CultureInfo.InvariantCulture);

			// Station and offset stay NaN when the road lookup fails.
			double liveStation = double.NaN;
			double liveOffset = double.NaN;
			double[] stationOffset;
			if (!param.isRoad)
			{
				// The alignment lookup is given the centre-line calculation as a delegate to
				// evaluate stations.
				PlateauService.stakeoutService.GetAlignmentRealtimeStationAndOffset(alignmentPoco, observedPoint, PlateauService.roadService.CalcAlignmentStationCentralPillar, out liveStation, out liveOffset);
			}
			else if (PlateauService.roadService.GetStationAndOffsetByPoint(roadPoco, new[] { observedPoint.North, observedPoint.East }, out stationOffset))
			{
				liveStation = stationOffset[0];
				liveOffset = stationOffset[1];
			}
			toAlignmentStation.Station = liveStation;
			toAlignmentOffset.DistanceText = liveOffset.ToString(CultureInfo.InvariantCulture);
			// Observed station minus the entered station: 123.4 observed against 120 gives 3.4.
			toTargetOffset.DistanceText = (liveStation - station.Station).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Alternates Face1 and Face2 each time the measuring helper calls it.
		/// </summary>
		private void ChangeFace()
		{
			if (faceType == FaceType.Face1)
				faceType = FaceType.Face2;
			else
				faceType = FaceType.Face1;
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
		/// Ends guidance directly when the observation is within tolerance, otherwise only after
		/// the user confirms; exceptions are logged.
		/// </summary>
		private void EndStakeoutHandler(bool save = false)
		{
			try
			{
				// With RangeText "3" the limit is 3 / 100 = 0.03: a horizontal distance of 0.025
				// ends at once, 0.04 asks first, and declining leaves guidance running.
				var distanceTolerance = PlateauService.cogoService
					.CalcHorizontalDistanceByTwoPoints(targetPoint, observedPoint);

				// 注：当前功能下，rangeText为厘米
				if (Math.Abs(distanceTolerance) < tolerance.RangeText.DoubleParse() / 100)
				{
					EndStakeout(save);
				}
				else
				{
					BasePopupMethods.AlertConfirm(this, Resource.String.title_beyondTolerance, Resource.String.whetherContinue,
						() =>
						{
							EndStakeout(save);
							return true;
						}, null);
				}


			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Restores the setup layout and clears the navigation points; isQuit stops there, without
		/// saving or moving the station.
		/// </summary>
		private void EndStakeout(bool save = false, bool isQuit = false)
		{
			SetStakeoutTargetVisible(true);
			SetStakeoutOperVissible(true);
			SetStakeoutDirectionVisible(false);
			SetStakeoutEnable(true);
			stakeoutNavigation.TargetPoint = null;
			stakeoutNavigation.CurrentPoint = null;

			if (isQuit)
			{
				return;
			}

			if (save)
			{
				// Saving opens the point dialog after the layout has already returned to setup
				// mode.
				StakeoutSavePoint(observedPoint);
			}

			if (!param.isRoad)
			{
				// Alignment stakeout moves on to the next station; road stakeout keeps the current
				// one.
				station.Add();
			}
		}

		/// <summary>
		/// Proposes a point name and opens a dialog for name and code; confirming stores the
		/// trimmed values and saves the point.
		/// </summary>
		private void StakeoutSavePoint(PointPoco position)
		{
			try
			{
				string default_name = string.Empty;
				if (param.isRoad)
				{
					default_name = roadPoco.Name;
				}
				else
				{
					default_name = alignmentPoco.Name;
				}
				// The name joins line name, station, local time as HHmmss and a suffix, for
				// example a line "L1" at station 120 at 14:30:05 gives "L1_120_143005_stakeout".
				position.Name = default_name + "_" + station.Station + "_" + DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture) + "_stakeout";

				var view = (TableLayout)LayoutInflater.Inflate(Resource.Layout.surveyguidedialog, null);
				var savePtName = view.FindViewById<EditText>(Resource.Id.et_surveyGuideName);
				var savePtCode = view.FindViewById<EditText>(Resource.Id.et_surveyGuideCode);
				savePtName.Text = position.Name;
				savePtCode.Text = position.Code;

				BasePopupMethods.AlertCustomView(this, Resource.String.pointStore, view,
					() =>
					{
						try
						{
							BaseMiscMethods.HideKeyboard(this, view.WindowToken);

							position.Name = savePtName.Text.Trim();
							position.Code = savePtCode.Text.Trim();

							DoSavePoint(position);
							// The callback returns true whether saving succeeded or threw, and the
							// dialog views are disposed in either case.
							return true;
						}
						catch (Exception ex)
						{
							Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
							return true;
						}
						finally
						{
							savePtName.DisposeView();
							savePtCode.DisposeView();
							view.DisposeView();
						}
					});
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Fills the measured point with stakeout offsets, source, station setup and target data,
		/// then saves it in the job's coordinate system; the trial point limit can stop it first.
		/// </summary>
		private void DoSavePoint(PointPoco position)
		{
			try
			{
				if (AtomTrialMethods.IsPointNumberExceed(this, jobPoco))
				{
					return;
				}

				// The offsets are the observed point minus the target, per axis, using the target
				// stored in the field and the design elevation shown on screen.
				position.OffsetNorth = position.North - targetPoint.North;
				// Observed north 1000.120 against target 1000.100 gives OffsetNorth 0.020.
				position.OffsetEast = position.East - targetPoint.East;
				position.OffsetUp = position.Elevation - designElevation.DistanceText.DoubleParse();

				position.SourceType = FeatureSourceType.TotalStation; //测量类型为外业采集
				// The data set is picked by the total-station source type from the job's data
				// sets.
				position.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(position.SourceType, jobPoco.DataSetList);

				position.CoordinateType = CoordinateType.Adjusted;
				position.InstrumentHeight = stationSetup.InstrumentHeight;
				position.TargetHeight = PlateauService.targetService.GetTarget().TargetHight;
				position.CombineScaleFactor = stationSetup.CombineScaleFactor;
				position.StationName = stationSetup.station.Name;
				position.StationNorth = stationSetup.station.North;
				position.StationEast = stationSetup.station.East;
				position.StationElevation = stationSetup.station.Elevation;

				// Start and end time stamps are both the save time in UTC.
				position.TimeStampStart = DateTime.UtcNow;
				position.TimeStampEnd = DateTime.UtcNow;

				position.PointCreationType = PointCreationType.MeasuredPoint;
				AtomPositionMethods.ConfigTotalStationPositionLinkNames(position, stationSetup, PlateauService.targetService.GetTarget(), true);
				// SavePoint gets the job coordinate system, the default one and whether the job's
				// coordinate system exists; a failed status shows an alert.
				if (!PlateauService.dataService.SavePoint(position, crs, PlateauService.coordSysService.DefaultCrs,
					AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys)).Status.IsSuccess())
				{
					BasePopupMethods.AlertOK(this, Resource.String.saveFailed);
				}
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Opens the GNSS point survey in select mode with this activity's type as the caller.
		/// </summary>
		private void Measure_Click(object sender, EventArgs e)
		{
			AtomNavMethods.StartSurveyGnssActivity(this, new SurveyGnssParam()
			{
				surveyType = SurveyGnssType.Point,
				purpose = SurveyPurpose.Select,
				typeActivity = this.GetType()
			});
		}

		/// <summary>
		/// Empties north and east and sets offset and design elevation to 0.000 and cross-section
		/// offset to 0, so a cross-section target starts on the centre line.
		/// </summary>
		private void UpdateStakeoutView()
		{
			ClearStakeoutPointInfo();
			offset.DistanceText = "0.000";
			designElevation.DistanceText = "0.000";
			crossSectionOffset.DistanceText = "0";
		}

		/// <summary>
		/// Opens the road and sets its name, station range, interval and start station; a null
		/// result leaves the view as it was but roadPoco becomes null.
		/// </summary>
		private void LoadRoad(NamePoco poco)
		{
			roadPoco = PlateauService.roadService.OpenRoad(poco);
			if (roadPoco != null)
			{
				name.Text = roadPoco.Name;
				station.Min = roadPoco.StartStation;
				station.Max = roadPoco.EndStation;
				station.Station = roadPoco.StartStation;
				station.Inteval = roadPoco.Interval;
			}
		}

		/// <summary>
		/// Same as LoadRoad for an alignment opened within the active job.
		/// </summary>
		private void LoadAlignment(NamePoco poco)
		{
			alignmentPoco = PlateauService.roadService.OpenAlignment(poco, jobPoco);
			if (alignmentPoco != null)
			{
				name.Text = alignmentPoco.Name;
				station.Min = alignmentPoco.StartStation;
				station.Max = alignmentPoco.EndStation;
				station.Station = alignmentPoco.StartStation;
				station.Inteval = alignmentPoco.Interval;
			}
		}

		/// <summary>
		/// Opens optical survey settings in stakeout mode; a positive result reloads the
		/// perspective in OnActivityResult.
		/// </summary>
		public void ShowStakeoutSettings(object sender, EventArgs e)
		{
			try
			{
				Intent intent = new Intent(this, typeof(OpticalSurveySettingsActivity));
				intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey,
					JsonConvert.SerializeObject(new OpticalSurveySettingsParam()
					{
						typeActivity = this.GetType(),
						isStakeout = true,
					}));
				intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
				this.StartActivityForResult(intent, AtomRequestCode.stakeout_alignment_optical_settings);
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Opens the map in view-all mode centred on the last observed point.
		/// </summary>
		public void ShowMap(object sender, EventArgs e)
		{
			try
			{
				MapParam param = new MapParam();
				param.centerPoint = observedPoint;
				param.operationType = MapOperationType.ViewAll;

				Intent intent = new Intent(this, typeof(MapActivity));
				intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey,
					JsonConvert.SerializeObject(param));
				intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
				this.StartActivity(intent);
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Opens the cross-section survey for the loaded road at the current station in optical
		/// mode.
		/// </summary>
		private void ShowCrossSectionSurvey(object sender, EventArgs e)
		{
			try
			{
				var param = new CrossSectionSurveyParam();
				param.roadPoco = roadPoco;
				param.station = station.Station;
				param.isGnss = false;

				Intent intent = new Intent(this, typeof(SurveyCrossSectionActivity));
				intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey,
					JsonConvert.SerializeObject(param));
				intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
				this.StartActivity(intent);
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		public List<string> StakeoutTypeItems
		{
			get { return stakeoutTypeItems; }
			set { stakeoutTypeItems = value; }
		}

		private string selectedStakeoutTypeItem;

		/// <summary>
		/// Selecting a type updates the spinner, the cross-section row and the road target
		/// together.
		/// </summary>
		public string SelectedStakeoutTypeItem
		{
			get { return selectedStakeoutTypeItem; }
			set
			{
				// Any type other than plan needs both left and right cross-section lists with at
				// least one entry; otherwise the spinner goes back to the current item, an alert
				// is shown and the value is not kept.
				if (!value.Equals(this.Resources.GetString(Resource.String.stakeoutPlan)))
				{
					if (roadPoco.alignmentCrossSectionLefts == null
						|| roadPoco.alignmentCrossSectionLefts.Count == 0
						|| roadPoco.alignmentCrossSectionRights == null
						|| roadPoco.alignmentCrossSectionRights.Count == 0)
					{
						BaseViewMethods.SetSpinnerSelection(stakeoutType, BaseCollectionMethods.GetConstIndex(StakeoutTypeItems, SelectedStakeoutTypeItem));
						BasePopupMethods.AlertOK(this, Resource.String.crossSectionNo_null);
						return;
					}
				}

				// The value is kept only if the spinner accepted its index in StakeoutTypeItems.
				bool result = BaseViewMethods.SetSpinnerSelection(stakeoutType, BaseCollectionMethods.GetConstIndex(StakeoutTypeItems, value));

				if (result)
				{
					selectedStakeoutTypeItem = value;
					if (selectedStakeoutTypeItem.Equals(this.Resources.GetString(Resource.String.stakeoutCrossSection)))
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

		/// <summary>
		/// Alignment and road results carry a NamePoco under NavBackKey and load that line; the
		/// settings result reloads the perspective; results other than Ok are ignored.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			try
			{
				if (requestCode == AtomRequestCode.stakeout_alignment_optical_define
					|| requestCode == AtomRequestCode.stakeout_alignment_optical_select)
				{
					if (resultCode == Result.Ok)
					{
						NamePoco namePoco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(Base.Droid.Utils.ConstValue.NavBackKey));
						LoadAlignment(namePoco);
					}
				}
				else if (requestCode == AtomRequestCode.stakeout_road_optical_define
					|| requestCode == AtomRequestCode.stakeout_road_optical_select)
				{
					if (resultCode == Result.Ok)
					{
						NamePoco namePoco = JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(Base.Droid.Utils.ConstValue.NavBackKey));
						LoadRoad(namePoco);
					}
				}
				else if (requestCode == AtomRequestCode.stakeout_alignment_optical_settings)
				{
					if (resultCode == Result.Ok)
					{
						opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
						stakeoutNavigation.IsStationPerspective = opticalSurveySettings.StakeoutPerspective == OpticalStakeoutPerspective.InstrumentStation;
					}
				}
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Stores the tolerance when it is not blank, then the current road or alignment with its
		/// station, and saves the job; LoadLastSaved reads these back.
		/// </summary>
		public void SaveJob()
		{
			if (jobPoco != null)
			{
				if (!string.IsNullOrWhiteSpace(tolerance.RangeText))
				{
					jobPoco.LastTolerenceStakeout = tolerance.RangeText;
				}
                // Road mode stores the road slot only when the road has a name.
                if (param.isRoad && !string.IsNullOrWhiteSpace(roadPoco.Name))
                {
                    jobPoco.LastStakeoutRoad.NamePoco = roadPoco;
                    jobPoco.LastStakeoutRoad.Station = station.Station;
                }
                else
                {
                    jobPoco.LastStakeoutAlignment.NamePoco = alignmentPoco;
                    jobPoco.LastStakeoutAlignment.Station = station.Station;
                }
				PlateauService.jobService.Save(jobPoco);
			}
		}

		/// <summary>
		/// Home during guidance only quits the stakeout without saving; otherwise the job is saved
		/// before normal navigation.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			try
			{
				if (item.ItemId == Android.Resource.Id.Home)
				{
					if (stakeoutNavigation.Visibility == ViewStates.Visible)
					{
						EndStakeout(false, true);
						return true;
					}
                    else
                    {
                        SaveJob();
                        return base.OnOptionsItemSelected(item);
                    }
				}
				return base.OnOptionsItemSelected(item);
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Back behaves like Home; volume down ends without saving during guidance or starts
		/// otherwise; volume up ends and saves during guidance and is passed on otherwise.
		/// </summary>
		public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			try
			{
				if (keyCode == Keycode.Back)
				{
					if (stakeoutNavigation.Visibility == ViewStates.Visible)
					{
						EndStakeout(false, true);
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
						EndStakeoutHandler(false);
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
					if (stakeoutNavigation.Visibility == ViewStates.Visible)
					{
						EndStakeoutHandler(true);
						return true;
					}
					else
					{
						return base.OnKeyUp(keyCode, e);
					}
				}
				else
				{
					return base.OnKeyUp(keyCode, e);
				}
			}
			catch (Exception ex)
			{
				Logger<StakeoutAlignmentOpticalActivity>(this).Error(ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Consumes the key-down of volume down always and of volume up during guidance, so these
		/// presses drive the stakeout in OnKeyUp instead of changing the volume.
		/// </summary>
		public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.VolumeDown
				|| (keyCode == Keycode.VolumeUp && stakeoutNavigation.Visibility == ViewStates.Visible))
			{
				return true;
			}
			return base.OnKeyDown(keyCode, e);
		}
	}
}
