/*
 * Lets the user define a straight line, an arc or a transition in the active job and save it
 * through the data service. The kind comes from a JSON parameter in the launching intent. That
 * kind decides which table rows are shown, which existing names are loaded for the duplicate-name
 * check and which Define method the add button runs. Four point-picker fragments report chosen
 * points through OnLoadPoint handlers, which store them in the position fields and show their
 * names. After a successful save, the new element is either returned as JSON to the activity named
 * in the parameter, closing this screen, or the name is advanced so another element can be added
 * straight away.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using App.Droid.Fragments;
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
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
	/// <summary>
	/// Because locale, orientation, keyboard and screen-size changes are declared here, Android
	/// does not recreate the activity for them, so the picked positions and loaded name lists held
	/// in fields survive those changes.
	/// </summary>
	[Activity(Label = "DefinePointsActivity", Icon = "@drawable/ic_action_atom",
		ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.LayoutDirection | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
	public class DefineLineActivity : AtomBaseActivity
	{
		private EditText name;

		/// <summary>
		/// Each TableRow wraps the input declared below it; visibility is switched per row, so a
		/// row and its input appear or vanish together.
		/// </summary>
		private TableRow arcTypeRow;
		private Spinner arcType;

		private TableRow transitionTypeRow;
		private Spinner transitionType;

		private TableRow directionRow;
		private Spinner direction;

		private TableRow centerAtChordRow;
		private Spinner centerAtChord;

		private TableRow startPointRow;
		private TextView startPoint;

		private TableRow endPointRow;
		private TextView endPoint;

		private TableRow centerPointRow;
		private TextView centerPoint;

		private TableRow arcPointRow;
		private TextView arcPoint;

		private TableRow arcRadiusRow;
		private DistanceEditText arcRadius;

		private TableRow azimuthRow;
		private AngleEditText azimuth;

		private TableRow lengthRow;
		private DistanceEditText length;

		private TableRow startRadiusRow;
		private DistanceEditText startRadius;
		/// <summary>
		/// When ticked, startRadius holds the text of Constants.infinity and is disabled; the
		/// reversed spiral transition type ticks it automatically.
		/// </summary>
		private CheckBox startRadiusMax;

		private TableRow endRadiusRow;
		private DistanceEditText endRadius;
		/// <summary>
		/// Works like startRadiusMax, for the end radius.
		/// </summary>
		private CheckBox endRadiusMax;

		/// <summary>
		/// Used by all three kinds: every Define method requires a non-zero interval and copies
		/// startStation.Station into the saved element.
		/// </summary>
		private DistanceEditText interval;
		private StationEditText startStation;

		private Button add;

		/// <summary>
		/// Backing lists for the four spinners. InitFields fills each one together with its
		/// adapter, and the Selected*Item setters look values up in them, so a list's order is its
		/// spinner's position order.
		/// </summary>
		private List<string> arcTypeItems = new List<string>();
		private ArrayAdapter<string> arcTypeAdapter;

		private List<string> transitionTypeItems = new List<string>();
		private ArrayAdapter<string> transitionTypeAdapter;

		private List<string> directionItems = new List<string>();
		private ArrayAdapter<string> directionAdapter;

		private List<string> centerAtChordItems = new List<string>();
		private ArrayAdapter<string> centerAtChordAdapter;

		/// <summary>
		/// Read once from the launching intent. lineType picks the kind of element, and a non-null
		/// typeActivity means each saved element is sent back to that activity instead of the
		/// screen staying open.
		/// </summary>
		private DefineLinesParam defineParam;

		/// <summary>
		/// Active job fetched in InitConfig; it is handed to every point fragment, the count checks
		/// and the dataset lookup.
		/// </summary>
		private JobPoco jobPoco;
		/// <summary>
		/// Points chosen through the fragments. Each stays null until its fragment raises
		/// OnLoadPoint, and the Define methods check the matching TextView text rather than these
		/// fields.
		/// </summary>
		private PointPoco startPosition;
		private PointPoco endPosition;
		private PointPoco centerPosition;
		private PointPoco arcPosition;

		private ProgressDialogView progress;
		/// <summary>
		/// Existing elements of the job, used only for their names in the duplicate check. They
		/// start empty in InitFields and are replaced only when the async load returns a non-empty
		/// list, so before the load finishes, or after it fails, the check runs against an empty
		/// list.
		/// </summary>
		private List<LinePoco> lines;
		private List<ArcPoco> arcs;
		private List<TransitionPoco> transitions;

		/// <summary>
		/// Filled together by AtomMiscMethods.GetCrs in InitConfig and passed, along with the
		/// default CRS, to SaveArc and SaveTransition; SaveLine takes neither.
		/// </summary>
		private bool isGridCoor;
		private ICrs crs;

		/// <summary>
		/// Each FrameLayout hosts one point-picker fragment. The fragment field stays null when its
		/// container is absent from the layout, which is why DestroyEvents tests every fragment for
		/// null.
		/// </summary>
		private FrameLayout startPointContainer;
		private GetElementFragment startPointFragment;

		private FrameLayout endPointContainer;
		private GetElementFragment endPointFragment;

		private FrameLayout centerPointContainer;
		private GetElementFragment centerPointFragment;

		private FrameLayout arcPointContainer;
		private GetElementFragment arcPointFragment;

		protected override void SetContentView()
		{
			this.SetContentView(Resource.Layout.DefineLineActivity);
		}

		protected override void Initialize()
		{
			// Deserialised before base.Initialize is called. InitViewVisibility, InitConfig,
			// OnResume and the add handler all branch on defineParam.lineType, so the parameter
			// has to be in place before any of them can run.
			defineParam = JsonConvert.DeserializeObject<DefineLinesParam>(Intent.GetStringExtra(ConstValue.NavToKey));
			base.Initialize();
		}

		protected override void OnResume()
		{
			base.OnResume();

			// The title follows the line kind; a kind other than the three handled here leaves it
			// empty.
			if (ActionBar != null)
			{
				string title = string.Empty;
				if (defineParam.lineType == LineType.StraightLine)
				{
					title = Resources.GetString(Resource.String.textViewLine);
				}
				else if (defineParam.lineType == LineType.Arc)
				{
					title = Resources.GetString(Resource.String.textViewArc);
				}
				else if (defineParam.lineType == LineType.Transition)
				{
					title = Resources.GetString(Resource.String.textViewTransition);
				}
				AtomActionBarMethods.SetTitle(ActionBar, title, PlateauService.jobService.ActiveJob);
			}
		}

		protected override void DestroyEvents()
		{
			// Detaches every handler attached in InitViews and in the InitGetElementFragment
			// methods. Each null test covers a view or fragment that was never found or created,
			// so teardown does not throw on a partly built screen.
			if (startPointFragment != null)
			{
				startPointFragment.OnLoadPoint -= StartPointFragment_OnLoadPoint;
			}

			if (endPointFragment != null)
			{
				endPointFragment.OnLoadPoint -= EndPointFragment_OnLoadPoint;
			}

			if (centerPointFragment != null)
			{
				centerPointFragment.OnLoadPoint -= CenterPointFragment_OnLoadPoint;
			}

			if (arcPointFragment != null)
			{
				arcPointFragment.OnLoadPoint -= ArcPointFragment_OnLoadPoint;
			}

			if (arcType != null)
			{
				arcType.ItemSelected -= ArcType_ItemSelected;
			}

			if (transitionType != null)
			{
				transitionType.ItemSelected -= TransitionType_ItemSelected;
			}

			if (direction != null)
			{
				direction.ItemSelected -= Direction_ItemSelected;
			}

			if (centerAtChord != null)
			{
				centerAtChord.ItemSelected -= CenterAtChord_ItemSelected;
			}

			if (startRadiusMax != null)
			{
				startRadiusMax.CheckedChange -= StartRadiusMax_CheckedChange;
			}

			if (endRadiusMax != null)
			{
				endRadiusMax.CheckedChange -= EndRadiusMax_CheckedChange;
			}

			if (add != null)
			{
				add.Click -= defineLineAdd_Click;
			}
		}

		protected override void DestroyObjects()
		{
			// Dismisses the progress dialog so it does not stay on screen when the activity goes
			// away while a list load is still running.
			if (progress != null)
			{
				progress.Dismiss();
			}
		}

		/// <summary>
		/// Looks up every view and binds each spinner to its item list through an ArrayAdapter.
		/// InitFields adds the items through these adapters, so this method must run before
		/// InitFields or the adapters are still null there.
		/// </summary>
		protected override void FindViews()
		{
			name = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.editTextName);

			arcTypeRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowArcType);
			arcType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.spinnerArcType);
			arcTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerItem, ArcTypeItems);
			arcTypeAdapter.SetDropDownViewResource(Resource.Layout.SpinnerItemCheckable);
			arcType.Adapter = arcTypeAdapter;

			transitionTypeRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowTransitionType);
			transitionType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.spinnerTransitionType);
			transitionTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerItem, TransitionTypeItems);
			transitionTypeAdapter.SetDropDownViewResource(Resource.Layout.SpinnerItemCheckable);
			transitionType.Adapter = transitionTypeAdapter;

			directionRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowDirection);
			direction = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.spinnerDirection);
			directionAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerItem, DirectionItems);
			directionAdapter.SetDropDownViewResource(Resource.Layout.SpinnerItemCheckable);
			direction.Adapter = directionAdapter;

			centerAtChordRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowCenterAtChord);
			centerAtChord = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.spinnerCenterAtChord);
			centerAtChordAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerItem, CenterAtChordItems);
			centerAtChordAdapter.SetDropDownViewResource(Resource.Layout.SpinnerItemCheckable);
			centerAtChord.Adapter = centerAtChordAdapter;

			startPointRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowStartPoint);
			startPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.textViewStartPoint);

			endPointRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowEndPoint);
			endPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.textViewEndPoint);

			centerPointRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowCenterPoint);
			centerPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.textViewCenterPoint);

			arcPointRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowArcPoint);
			arcPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.textViewArcPoint);

			arcRadiusRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowArcRadius);
			arcRadius = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.distanceEditArcRadius);

			azimuthRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowAzimuth);
			azimuth = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.angleEditAzimuth);

			lengthRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowLength);
			length = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.distanceEditLength);

			startRadiusRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowStartRadius);
			startRadius = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.distanceEditStartRadius);
			startRadiusMax = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.checkBoxStartRadiusMax);

			endRadiusRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.tableRowEndRadius);
			endRadius = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.distanceEditEndRadius);
			endRadiusMax = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.checkBoxEndRadiusMax);

			interval = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.distanceEditInterval);
			startStation = BaseViewMethods.FindViewById<StationEditText>(viewList, this, Resource.Id.stationEditStartStation);

			add = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.buttonAdd);

			// Visibility is set as soon as the rows exist; a later arc type selection narrows it
			// further.
			InitViewVisibility();
		}

		/// <summary>
		/// Shows only the rows the chosen kind needs. A straight line needs only start and end
		/// points. An arc adds its type, direction, chord side, centre, arc point and radius rows,
		/// which SelectedArcTypeItem then narrows. A transition swaps the end point for azimuth,
		/// length and both radii, because DefineTransition computes its end. Any other kind leaves
		/// the layout as inflated.
		/// </summary>
		private void InitViewVisibility()
		{
			if (defineParam.lineType == LineType.StraightLine)
			{
				arcTypeRow.Visibility = Android.Views.ViewStates.Gone;
				directionRow.Visibility = Android.Views.ViewStates.Gone;
				centerAtChordRow.Visibility = Android.Views.ViewStates.Gone;
				centerPointRow.Visibility = Android.Views.ViewStates.Gone;
				arcPointRow.Visibility = Android.Views.ViewStates.Gone;
				arcRadiusRow.Visibility = Android.Views.ViewStates.Gone;
				transitionTypeRow.Visibility = Android.Views.ViewStates.Gone;
				azimuthRow.Visibility = Android.Views.ViewStates.Gone;
				lengthRow.Visibility = Android.Views.ViewStates.Gone;
				startRadiusRow.Visibility = Android.Views.ViewStates.Gone;
				endRadiusRow.Visibility = Android.Views.ViewStates.Gone;
				endPointRow.Visibility = Android.Views.ViewStates.Visible;
			}
			else if (defineParam.lineType == LineType.Arc)
			{
				arcTypeRow.Visibility = Android.Views.ViewStates.Visible;
				directionRow.Visibility = Android.Views.ViewStates.Visible;
				centerAtChordRow.Visibility = Android.Views.ViewStates.Visible;
				centerPointRow.Visibility = Android.Views.ViewStates.Visible;
				arcPointRow.Visibility = Android.Views.ViewStates.Visible;
				arcRadiusRow.Visibility = Android.Views.ViewStates.Visible;
				transitionTypeRow.Visibility = Android.Views.ViewStates.Gone;
				azimuthRow.Visibility = Android.Views.ViewStates.Gone;
				lengthRow.Visibility = Android.Views.ViewStates.Gone;
				startRadiusRow.Visibility = Android.Views.ViewStates.Gone;
				endRadiusRow.Visibility = Android.Views.ViewStates.Gone;
				endPointRow.Visibility = Android.Views.ViewStates.Visible;
			}
			else if (defineParam.lineType == LineType.Transition)
			{
				arcTypeRow.Visibility = Android.Views.ViewStates.Gone;
				directionRow.Visibility = Android.Views.ViewStates.Visible;
				centerAtChordRow.Visibility = Android.Views.ViewStates.Gone;
				centerPointRow.Visibility = Android.Views.ViewStates.Gone;
				arcPointRow.Visibility = Android.Views.ViewStates.Gone;
				arcRadiusRow.Visibility = Android.Views.ViewStates.Gone;
				transitionTypeRow.Visibility = Android.Views.ViewStates.Visible;
				azimuthRow.Visibility = Android.Views.ViewStates.Visible;
				lengthRow.Visibility = Android.Views.ViewStates.Visible;
				startRadiusRow.Visibility = Android.Views.ViewStates.Visible;
				endRadiusRow.Visibility = Android.Views.ViewStates.Visible;
				endPointRow.Visibility = Android.Views.ViewStates.Gone;
			}
		}

		protected override void InitFields()
		{
			// Created before InitConfig, which shows this dialog while the name list loads.
			progress = new ProgressDialogView(this, Resource.String.textViewWaiting, true, false, null, false, false);
			// Empty lists let the duplicate checks work before the async load completes, or
			// without it.
			lines = new List<LinePoco>();
			arcs = new List<ArcPoco>();
			transitions = new List<TransitionPoco>();
			// The order of these calls fixes spinner positions: position 0 is the first string
			// added for each spinner.
			BaseCollectionMethods.CollectionViewAdd(ArcTypeItems, arcTypeAdapter, Resources.GetString(Resource.String.textViewArcTypeArc));
			BaseCollectionMethods.CollectionViewAdd(ArcTypeItems, arcTypeAdapter, Resources.GetString(Resource.String.textViewArcTypeCIC));
			BaseCollectionMethods.CollectionViewAdd(ArcTypeItems, arcTypeAdapter, Resources.GetString(Resource.String.textViewArcTypeCAA));
			BaseCollectionMethods.CollectionViewAdd(TransitionTypeItems, transitionTypeAdapter, Resources.GetString(Resource.String.textViewTypeSpiral));
			BaseCollectionMethods.CollectionViewAdd(TransitionTypeItems, transitionTypeAdapter, Resources.GetString(Resource.String.transitionTypeRevsersedSpiral));
			BaseCollectionMethods.CollectionViewAdd(DirectionItems, directionAdapter, Resources.GetString(Resource.String.textViewLineDirectionCW));
			BaseCollectionMethods.CollectionViewAdd(DirectionItems, directionAdapter, Resources.GetString(Resource.String.textViewLineDirectionCCW));
			BaseCollectionMethods.CollectionViewAdd(CenterAtChordItems, centerAtChordAdapter, Resources.GetString(Resource.String.opticalfloodleft));
			BaseCollectionMethods.CollectionViewAdd(CenterAtChordItems, centerAtChordAdapter, Resources.GetString(Resource.String.opticalfloodright));
		}

		protected override void InitConfig()
		{
			try
			{
				// Start station defaults to zero for every kind.
				startStation.Station = 0;
				jobPoco = PlateauService.jobService.GetActiveJob();
				// GetCrs also sets isGridCoor through the ref argument.
				crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);

				// All four pickers are created whatever the kind; rows hidden by
				// InitViewVisibility still hold their fragments.
				InitGetElementFragmentStartPoint();
				InitGetElementFragmentEndPoint();
				InitGetElementFragmentCenterPoint();
				InitGetElementFragmentArcPoint();

				if (defineParam.lineType == LineType.StraightLine)
				{
					// Only the list for the current kind is loaded. The continuation is scheduled
					// on the UI synchronization context, so it can dismiss the dialog and replace
					// the field from the UI thread. A faulted or cancelled task, a null result or
					// an empty list leaves the empty list from InitFields.
					PlateauService.dataService.ListLinesOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, FeatureFlag.All, FeatureSourceType.All, 0, ServiceConst.MaxGeoObj).ContinueWith(x =>
					{
						progress.Dismiss();

						if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
						{
							lines = x.Result;
						}
					}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

					// Shown after the continuation is registered; ContinueWith runs the
					// continuation however the task ends, so the dialog is dismissed in every
					// case.
					progress.Show();
				}
				else if (defineParam.lineType == LineType.Arc)
				{
					PlateauService.dataService.ListArcsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, FeatureFlag.All, FeatureSourceType.All, 0, ServiceConst.MaxGeoObj).ContinueWith(x =>
					{
						progress.Dismiss();

						if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
						{
							arcs = x.Result;
						}
					}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

					progress.Show();
				}
				else if (defineParam.lineType == LineType.Transition)
				{
					PlateauService.dataService.ListTransitionsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, FeatureFlag.All, FeatureSourceType.All, 0, ServiceConst.MaxGeoObj).ContinueWith(x =>
					{
						progress.Dismiss();

						if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
						{
							transitions = x.Result;
						}
					}, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

					progress.Show();
				}
			}
			catch (Exception ex)
			{
				// A failure during setup is only logged; the screen stays open with whatever was
				// configured before the exception.
				Log.Logger<DefineLineActivity>(this).Error(ex.ToString());
			}
		}

		/// <summary>
		/// Creates the start point picker, subscribes to its OnLoadPoint and places it in its
		/// container with a Replace transaction, which swaps out any fragment already in that
		/// container instead of stacking another.
		/// </summary>
		private void InitGetElementFragmentStartPoint()
		{
			startPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.frameLayoutStartPoint);

			if (startPointContainer != null)
			{
				startPointFragment = new GetElementFragment
				{
					JobPoco = jobPoco,
					ElementType = AtomElementType.Point,
					IsHorizontal = false
				};

				startPointFragment.OnLoadPoint += StartPointFragment_OnLoadPoint;

				var transaction = this.FragmentManager.BeginTransaction();
				transaction.Replace(Resource.Id.frameLayoutStartPoint, startPointFragment);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Same pattern as the start picker; the chosen point goes to endPosition.
		/// </summary>
		private void InitGetElementFragmentEndPoint()
		{
			endPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.frameLayoutEndPoint);

			if (endPointContainer != null)
			{
				endPointFragment = new GetElementFragment
				{
					JobPoco = jobPoco,
					ElementType = AtomElementType.Point,
					IsHorizontal = false
				};

				endPointFragment.OnLoadPoint += EndPointFragment_OnLoadPoint;

				var transaction = this.FragmentManager.BeginTransaction();
				transaction.Replace(Resource.Id.frameLayoutEndPoint, endPointFragment);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Same pattern; the chosen point goes to centerPosition, which only the arc path uses.
		/// </summary>
		private void InitGetElementFragmentCenterPoint()
		{
			centerPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.frameLayoutCenterPoint);

			if (centerPointContainer != null)
			{
				centerPointFragment = new GetElementFragment
				{
					JobPoco = jobPoco,
					ElementType = AtomElementType.Point,
					IsHorizontal = false
				};

				centerPointFragment.OnLoadPoint += CenterPointFragment_OnLoadPoint;

				var transaction = this.FragmentManager.BeginTransaction();
				transaction.Replace(Resource.Id.frameLayoutCenterPoint, centerPointFragment);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Same pattern; the chosen point goes to arcPosition, which only the arc path uses.
		/// </summary>
		private void InitGetElementFragmentArcPoint()
		{
			arcPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.frameLayoutArcPoint);

			if (arcPointContainer != null)
			{
				arcPointFragment = new GetElementFragment
				{
					JobPoco = jobPoco,
					ElementType = AtomElementType.Point,
					IsHorizontal = false
				};

				arcPointFragment.OnLoadPoint += ArcPointFragment_OnLoadPoint;

				var transaction = this.FragmentManager.BeginTransaction();
				transaction.Replace(Resource.Id.frameLayoutArcPoint, arcPointFragment);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Each subscription here is mirrored one for one in DestroyEvents, so a handler added here
		/// must also be removed there.
		/// </summary>
		protected override void InitViews()
		{
			arcType.ItemSelected += ArcType_ItemSelected;
			transitionType.ItemSelected += TransitionType_ItemSelected;
			direction.ItemSelected += Direction_ItemSelected;
			centerAtChord.ItemSelected += CenterAtChord_ItemSelected;

			startRadiusMax.CheckedChange += StartRadiusMax_CheckedChange;
			endRadiusMax.CheckedChange += EndRadiusMax_CheckedChange;

			add.Click += defineLineAdd_Click;
		}

		private void ArcType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			// Any exception is logged and the selection is ignored, so the stored value stays as
			// it was.
			try
			{
				//WORKAROUND - Issue with binding on Mono Platform, called multiple times when OnResume and position = 0.
				if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
				{
					// Going through the property rather than the field also moves the spinner and
					// switches the arc rows.
					SelectedArcTypeItem = ArcTypeItems[e.Position];
				}
			}
			catch (Exception ex)
			{
				Log.Logger<DefineLineActivity>(this).Error(ex.ToString());
			}
		}

		private void TransitionType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			try
			{
				//WORKAROUND - Issue with binding on Mono Platform, called multiple times when OnResume and position = 0.
				if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
				{
					// The setter also ticks or clears startRadiusMax and locks or unlocks the
					// start radius row.
					SelectedTransitionTypeItem = TransitionTypeItems[e.Position];
				}
			}
			catch (Exception ex)
			{
				Log.Logger<DefineLineActivity>(this).Error(ex.ToString());
			}
		}

		private void Direction_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			try
			{
				//WORKAROUND - Issue with binding on Mono Platform, called multiple times when OnResume and position = 0.
				if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
				{
					// Only the text is stored here; DefineArc and DefineTransition turn it into a
					// LineDirection when they run.
					SelectedDirectionItem = DirectionItems[e.Position];
				}
			}
			catch (Exception ex)
			{
				Log.Logger<DefineLineActivity>(this).Error(ex.ToString());
			}
		}

		private void CenterAtChord_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			try
			{
				//WORKAROUND - Issue with binding on Mono Platform, called multiple times when OnResume and position = 0.
				if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
				{
					// DefineArc converts this text with GetArcCenterLiesAtChord.
					SelectedCenterAtChordItem = CenterAtChordItems[e.Position];
				}
			}
			catch (Exception ex)
			{
				Log.Logger<DefineLineActivity>(this).Error(ex.ToString());
			}
		}

		private void StartRadiusMax_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			try
			{
				// Ticking writes Constants.infinity, formatted with the invariant culture so the
				// text does not depend on the device locale; DefineTransition later reads this
				// text like a typed radius. Unticking clears the field, so a value has to be typed
				// again.
				if (e.IsChecked)
				{
					startRadius.DistanceText = Constants.infinity.ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					startRadius.DistanceText = string.Empty;
				}
				// The field stays locked while the box is ticked, so the written value cannot be
				// edited.
				startRadius.Enabled = !e.IsChecked;
			}
			catch (Exception ex)
			{
				Log.Logger<DefineLineActivity>(this).Error(ex.ToString());
			}
		}

		private void EndRadiusMax_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
		{
			try
			{
				// Same behaviour as the start radius box, applied to endRadius.
				if (e.IsChecked)
				{
					endRadius.DistanceText = Constants.infinity.ToString(CultureInfo.InvariantCulture);
				}
				else
				{
					endRadius.DistanceText = string.Empty;
				}
				endRadius.Enabled = !e.IsChecked;
			}
			catch (Exception ex)
			{
				Log.Logger<DefineLineActivity>(this).Error(ex.ToString());
			}
		}

		private void defineLineAdd_Click(object sender, EventArgs e)
		{
			// Checks shared by every kind come first: the keyboard is hidden, and the method
			// returns when the name is empty or only spaces. It then hands off to the Define
			// method for the current kind.
			BaseMiscMethods.HideKeyboard(this, CurrentFocus);

			if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, name.Text, Resource.String.textViewName)) return;

			if (defineParam.lineType == LineType.StraightLine)
			{
				DefineStraightLine();
			}
			else if (defineParam.lineType == LineType.Arc)
			{
				DefineArc();
			}
			else if (defineParam.lineType == LineType.Transition)
			{
				DefineTransition();
			}
		}

		private void DefineStraightLine()
		{
			// Stops when AtomTrialMethods reports that the job's line count is exceeded.
			if (AtomTrialMethods.IsLineNumberExceed(this, jobPoco)) return;

			// The name is compared with the names of the loaded lines; a match ends the method.
			if (BaseValidateMethods.isInputExist(this, name.Text, lines.Select(t => t.Name).ToList(), true)) return;

			// Presence and equality of points are judged by the displayed names, which each
			// OnLoadPoint handler sets. Two different points with the same name therefore count as
			// the same point.
			if (string.IsNullOrWhiteSpace(startPoint.Text) || string.IsNullOrWhiteSpace(endPoint.Text))
			{
				BasePopupMethods.AlertOK(this, Resource.String.textViewMustSelectPoint);
				return;
			}

			if (startPoint.Text.Equals(endPoint.Text))
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageLineCreateSameStartEndError);
				return;
			}

			if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, interval.DistanceText, Resource.String.textViewInterval)) return;

			double dblInterval = ValueParseMethods.DoubleParse(interval.DistanceText);
			// Only an exact zero is refused here. The message template gets the field label for
			// StringReplaceX and "0" for StringReplaceY.
			if (dblInterval == 0)
			{
				BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.messageZeroValueNotAllow).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.textViewInterval)).Replace(ConstValue.StringReplaceY, "0"));
				return;
			}

			// The interval may not exceed the plan distance between the points. Points 10 apart
			// with interval 25 are refused; interval 10 passes because the test is strictly
			// less-than.
			if (PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(startPosition, endPosition) < dblInterval)
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageIntervalExceedLength);
				return;
			}

			LinePoco linePoco = new LinePoco();
			linePoco.Name = name.Text;
			// The new line goes into the dataset that GetDatasetIdBySourceType returns for
			// FeatureSourceType.Compute.
			linePoco.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(FeatureSourceType.Compute, jobPoco.DataSetList);
			linePoco.StartPosition = startPosition;
			linePoco.EndPosition = endPosition;
			linePoco.Interval = dblInterval;
			linePoco.StartStation = startStation.Station;
			// On a failed save the input stays on screen, so the user can try again.
			if (!PlateauService.dataService.SaveLine(linePoco).Status.IsSuccess())
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageDefinedLineFail);
				return;
			}

			// With a caller activity the line is returned and the screen closes. Otherwise
			// NextNameWithNumber advances the name so the next line can be added without retyping
			// it.
			if (defineParam != null && defineParam.typeActivity != null)
			{
				SetResult(linePoco);
			}
			else
			{
				name.Text = BaseTextMethods.NextNameWithNumber(name.Text);
				BasePopupMethods.ToastShow(this, Resource.String.messageDefinedLine, ToastLength.Short);
			}
		}

		private void DefineArc()
		{
			// Same count check as for lines, applied to arcs.
			if (AtomTrialMethods.IsArcNumberExceed(this, jobPoco)) return;

			if (BaseValidateMethods.isInputExist(this, name.Text, arcs.Select(t => t.Name).ToList(), true)) return;

			if (string.IsNullOrWhiteSpace(startPoint.Text) || string.IsNullOrWhiteSpace(endPoint.Text))
			{
				BasePopupMethods.AlertOK(this, Resource.String.textViewMustSelectPoint);
				return;
			}

			// Direction and chord side are read from the spinner texts for every arc type; the
			// ArcCutAtArc branch below replaces the direction.
			var dir = AtomTypeParseMethods.GetLineDirection(Resources, selectedDirectionItem);
			var chord = AtomTypeParseMethods.GetArcCenterLiesAtChord(Resources, selectedCenterAtChordItem);
			var selectedArcType = AtomTypeParseMethods.GetArcType(Resources, selectedArcTypeItem);
			// Each arc type needs a different third input: a centre point, a radius, or a point on
			// the arc. Any picked points must differ by name from each other.
			if (selectedArcType == ArcType.CenterInsideChordCenter)
			{
				if (string.IsNullOrWhiteSpace(centerPoint.Text))
				{
					BasePopupMethods.AlertOK(this, Resource.String.textViewMustSelectPoint);
					return;
				}

				if (startPoint.Text.Equals(endPoint.Text) || startPoint.Text.Equals(centerPoint.Text) || endPoint.Text.Equals(centerPoint.Text))
				{
					BasePopupMethods.AlertOK(this, Resource.String.messageArcCreateStartEndCenterSameError);
					return;
				}
			}
			else if (selectedArcType == ArcType.ArcRadius)
			{
				if (startPoint.Text.Equals(endPoint.Text))
				{
					BasePopupMethods.AlertOK(this, Resource.String.messageArcCreateStartEndCenterSameError);
					return;
				}

				if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, arcRadius.DistanceText, Resource.String.textViewArcRadius)) return;

				double dblArcRadius = ValueParseMethods.DoubleParse(arcRadius.DistanceText);
				if (dblArcRadius == 0)
				{
					BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.messageZeroValueNotAllow).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.textViewArcRadius)).Replace(ConstValue.StringReplaceY, "0"));
					return;
				}
			}
			else if (selectedArcType == ArcType.ArcCutAtArc)
			{
				if (string.IsNullOrWhiteSpace(arcPoint.Text))
				{
					BasePopupMethods.AlertOK(this, Resource.String.textViewMustSelectPoint);
					return;
				}

				if (startPoint.Text.Equals(endPoint.Text) || startPoint.Text.Equals(arcPoint.Text) || endPoint.Text.Equals(arcPoint.Text))
				{
					BasePopupMethods.AlertOK(this, Resource.String.messageArcCreateStartEndCenterSameError);
					return;
				}

				// For an arc through three points, the direction comes from the point order: if
				// IsClockwise reports start, end and arc point turning clockwise, the arc is
				// clockwise, whatever the hidden direction spinner holds.
				dir = PlateauService.cogoService.IsClockwise(startPosition, endPosition, arcPosition) ? LineDirection.Clockwise : LineDirection.CounterClockwise;
			}

			if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, interval.DistanceText, Resource.String.textViewInterval)) return;

			double dblInterval = ValueParseMethods.DoubleParse(interval.DistanceText);
			if (dblInterval == 0)
			{
				BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.messageZeroValueNotAllow).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.textViewInterval)).Replace(ConstValue.StringReplaceY, "0"));
				return;
			}

			// All four positions and the radius text go to CalcGeometryArcPoco whatever the type,
			// so positions never picked are passed as null. A null result means no geometry could
			// be built from them.
			var geoPoco = PlateauService.cogoService.CalcGeometryArcPoco(selectedArcType, dir, chord,
									 startPosition,
									 endPosition,
									 centerPosition,
									 arcPosition,
									 ValueParseMethods.DoubleParse(arcRadius.DistanceText));
			if (geoPoco == null)
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageDefinedArcFail);
				return;
			}

			// Angles, centre and radius come from the computed geometry; the picked points, type,
			// direction and chord side are stored beside them.
			ArcPoco arcPoco = new ArcPoco();
			arcPoco.Name = name.Text;
			arcPoco.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(FeatureSourceType.Compute, jobPoco.DataSetList);
			arcPoco.StartAngle = geoPoco.StartAngle;
			arcPoco.EndAngle = geoPoco.EndAngle;
			arcPoco.Center = geoPoco.Center;
			arcPoco.Radius = geoPoco.Radius;
			arcPoco.StartPoint = startPosition;
			arcPoco.EndPoint = endPosition;
			arcPoco.CenterPoint = centerPosition;
			arcPoco.ArcPoint = arcPosition;
			arcPoco.ArcType = selectedArcType;
			arcPoco.Direction = dir;
			arcPoco.ArcCenterLiesAtChord = chord;
			arcPoco.Interval = dblInterval;
			arcPoco.StartStation = startStation.Station;
			// Length is computed from the filled arcPoco, so it has to follow the geometry
			// assignments. The interval test below depends on it.
			arcPoco.Length = PlateauService.cogoService.CalcArcLength(arcPoco);

			if (arcPoco.Length < dblInterval)
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageIntervalExceedLengthArc);
				return;
			}

			// Unlike SaveLine, SaveArc also receives the job CRS, the default CRS and isGridCoor
			// from InitConfig.
			if (!PlateauService.dataService.SaveArc(arcPoco, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor).Status.IsSuccess())
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageDefinedArcFail);
				return;
			}

			if (defineParam != null && defineParam.typeActivity != null)
			{
				SetResult(arcPoco);
			}
			else
			{
				name.Text = BaseTextMethods.NextNameWithNumber(name.Text);
				BasePopupMethods.ToastShow(this, Resource.String.messageDefinedArc, ToastLength.Short);
			}
		}

		private void DefineTransition()
		{
			// Same count check as for lines, applied to transitions.
			if (AtomTrialMethods.IsTransitionNumberExceed(this, jobPoco)) return;

			if (BaseValidateMethods.isInputExist(this, name.Text, transitions.Select(t => t.Name).ToList(), true)) return;

			// Only a start point is required; the end point is computed below.
			if (string.IsNullOrWhiteSpace(startPoint.Text))
			{
				BasePopupMethods.AlertOK(this, Resource.String.textViewMustSelectPoint);
				return;
			}

			if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, azimuth.AngleText, Resource.String.textViewAzimuth)) return;

			if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, length.DistanceText, Resource.String.textViewLength)) return;

			double dblLength = ValueParseMethods.DoubleParse(length.DistanceText);
			if (dblLength == 0)
			{
				BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.messageZeroValueNotAllow).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.textViewLength)).Replace(ConstValue.StringReplaceY, "0"));
				return;
			}

			// When startRadiusMax is ticked, this text is the one written by
			// StartRadiusMax_CheckedChange and goes through the same checks as typed input.
			if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, startRadius.DistanceText, Resource.String.textViewStartRadius)) return;

			double dblStartRadius = ValueParseMethods.DoubleParse(startRadius.DistanceText);
			if (dblStartRadius == 0)
			{
				BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.messageZeroValueNotAllow).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.textViewStartRadius)).Replace(ConstValue.StringReplaceY, "0"));
				return;
			}

			if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, endRadius.DistanceText, Resource.String.textViewEndRadius)) return;

			double dblEndRadius = ValueParseMethods.DoubleParse(endRadius.DistanceText);
			if (dblEndRadius == 0)
			{
				BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.messageZeroValueNotAllow).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.textViewEndRadius)).Replace(ConstValue.StringReplaceY, "0"));
				return;
			}

			if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, interval.DistanceText, Resource.String.textViewInterval)) return;

			double dblInterval = ValueParseMethods.DoubleParse(interval.DistanceText);
			if (dblInterval == 0)
			{
				BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.messageZeroValueNotAllow).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.textViewInterval)).Replace(ConstValue.StringReplaceY, "0"));
				return;
			}

			// Same comparison as for the other kinds, against the typed length: a length of 50
			// with an interval of 60 is refused.
			if (ValueParseMethods.DoubleParse(length.DistanceText) < dblInterval)
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageIntervalExceedLengthTransition);
				return;
			}

			TransitionPoco transitionPoco = new TransitionPoco();
			transitionPoco.Name = name.Text;
			transitionPoco.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(FeatureSourceType.Compute, jobPoco.DataSetList);
			// Type and direction come from the spinner texts through AtomTypeParseMethods;
			// startPosition fills both StartPointGeometry and StartPoint.
			transitionPoco.TransitionType = AtomTypeParseMethods.GetTransitionType(Resources, selectedTransitionTypeItem);
			transitionPoco.Direction = AtomTypeParseMethods.GetLineDirection(Resources, selectedDirectionItem);
			transitionPoco.StartPointGeometry = startPosition;
			transitionPoco.Azimuth = ValueParseMethods.DoubleParse(azimuth.AngleText);
			transitionPoco.Length = ValueParseMethods.DoubleParse(length.DistanceText);
			transitionPoco.StartRadius = ValueParseMethods.DoubleParse(startRadius.DistanceText);
			transitionPoco.EndRadius = ValueParseMethods.DoubleParse(endRadius.DistanceText);
			transitionPoco.StartPoint = startPosition;
			transitionPoco.Interval = dblInterval;
			transitionPoco.StartStation = startStation.Station;

			// Evaluates the transition at station Length, which is its far end. A curved path is
			// longer than its chord, so a straight distance from the start that reaches Length is
			// refused along with a null end point. For example, length 100 with a chord of 99.4
			// passes, but a chord of 100 or more is refused.
			var endPoint = PlateauService.cogoService.CalcTransitionCoordinateByStation(transitionPoco, transitionPoco.Length);
			if (endPoint == null || PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(startPosition, endPoint) >= transitionPoco.Length)
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageDefinedTransitionCalcFailShortLength);
				return;
			}
			// Only an end point that passed this test is stored before the save.
			transitionPoco.EndPointGeometry = endPoint;

			if (!PlateauService.dataService.SaveTransition(transitionPoco, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor).Status.IsSuccess())
			{
				BasePopupMethods.AlertOK(this, Resource.String.messageDefinedTransitionFail);
				return;
			}

			if (defineParam != null && defineParam.typeActivity != null)
			{
				SetResult(transitionPoco);
			}
			else
			{
				name.Text = BaseTextMethods.NextNameWithNumber(name.Text);
				BasePopupMethods.ToastShow(this, Resource.String.messageDefinedTransition, ToastLength.Short);
			}
		}

		/// <summary>
		/// Serialises the saved element to JSON under NavBackKey, sets Result.Ok on an intent aimed
		/// at defineParam.typeActivity, then closes this activity.
		/// </summary>
		private void SetResult(NamePoco line)
		{
			var intent = new Android.Content.Intent(this, defineParam.typeActivity);
			intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(line));
			SetResult(Result.Ok, intent);
			Close();
		}

		/// <summary>
		/// The list the arc type adapter was built on; SelectedArcTypeItem looks its values up
		/// here.
		/// </summary>
		public List<string> ArcTypeItems
		{
			get { return arcTypeItems; }
			set { arcTypeItems = value; }
		}

		private string selectedArcTypeItem;
		/// <summary>
		/// Moves the spinner first, and only when that succeeds records the value and switches
		/// rows. The plain arc type shows direction and centre point, the CIC type shows direction,
		/// chord side and radius, and the CAA type shows only the arc point. A value matching none
		/// of them leaves the rows unchanged.
		/// </summary>
		public string SelectedArcTypeItem
		{
			get { return selectedArcTypeItem; }
			set
			{
				if (BaseViewMethods.SetSpinnerSelection(arcType, ArcTypeItems.GetConstIndex(value)))
				{
					selectedArcTypeItem = value;

					if (selectedArcTypeItem == Resources.GetString(Resource.String.textViewArcTypeArc))
					{
						directionRow.Visibility = Android.Views.ViewStates.Visible;
						centerAtChordRow.Visibility = Android.Views.ViewStates.Gone;
						centerPointRow.Visibility = Android.Views.ViewStates.Visible;
						arcPointRow.Visibility = Android.Views.ViewStates.Gone;
						arcRadiusRow.Visibility = Android.Views.ViewStates.Gone;
					}
					else if (selectedArcTypeItem == Resources.GetString(Resource.String.textViewArcTypeCIC))
					{
						directionRow.Visibility = Android.Views.ViewStates.Visible;
						centerAtChordRow.Visibility = Android.Views.ViewStates.Visible;
						centerPointRow.Visibility = Android.Views.ViewStates.Gone;
						arcPointRow.Visibility = Android.Views.ViewStates.Gone;
						arcRadiusRow.Visibility = Android.Views.ViewStates.Visible;
					}
					else if (selectedArcTypeItem == Resources.GetString(Resource.String.textViewArcTypeCAA))
					{
						directionRow.Visibility = Android.Views.ViewStates.Gone;
						centerAtChordRow.Visibility = Android.Views.ViewStates.Gone;
						centerPointRow.Visibility = Android.Views.ViewStates.Gone;
						arcPointRow.Visibility = Android.Views.ViewStates.Visible;
						arcRadiusRow.Visibility = Android.Views.ViewStates.Gone;
					}
				}
			}
		}

		public List<string> TransitionTypeItems
		{
			get { return transitionTypeItems; }
			set { transitionTypeItems = value; }
		}

		private string selectedTransitionTypeItem;
		/// <summary>
		/// Choosing the reversed spiral ticks startRadiusMax, whose handler writes the infinity
		/// text, and makes the start radius row non-editable. Any other type unticks the box, which
		/// clears the field if it was ticked, and makes the row editable again.
		/// </summary>
		public string SelectedTransitionTypeItem
		{
			get { return selectedTransitionTypeItem; }
			set
			{
				if (BaseViewMethods.SetSpinnerSelection(transitionType, TransitionTypeItems.GetConstIndex(value)))
				{
					selectedTransitionTypeItem = value;

					if (selectedTransitionTypeItem == Resources.GetString(Resource.String.transitionTypeRevsersedSpiral))
					{
						startRadiusMax.Checked = true;
						BaseViewMethods.SetViewGroupEditable(startRadiusRow, false);
					}
					else
					{
						startRadiusMax.Checked = false;
						BaseViewMethods.SetViewGroupEditable(startRadiusRow, true);
					}
				}
			}
		}

		public List<string> DirectionItems
		{
			get { return directionItems; }
			set { directionItems = value; }
		}

		private string selectedDirectionItem;
		/// <summary>
		/// Records the text only when SetSpinnerSelection succeeds; no rows depend on the
		/// direction.
		/// </summary>
		public string SelectedDirectionItem
		{
			get { return selectedDirectionItem; }
			set
			{
				if (BaseViewMethods.SetSpinnerSelection(direction, DirectionItems.GetConstIndex(value)))
				{
					selectedDirectionItem = value;
				}
			}
		}

		public List<string> CenterAtChordItems
		{
			get { return centerAtChordItems; }
			set { centerAtChordItems = value; }
		}

		private string selectedCenterAtChordItem;
		/// <summary>
		/// Records the text only when SetSpinnerSelection succeeds; DefineArc reads it for every
		/// arc type.
		/// </summary>
		public string SelectedCenterAtChordItem
		{
			get { return selectedCenterAtChordItem; }
			set
			{
				if (BaseViewMethods.SetSpinnerSelection(centerAtChord, CenterAtChordItems.GetConstIndex(value)))
				{
					selectedCenterAtChordItem = value;
				}
			}
		}

		/// <summary>
		/// Stores the picked point and converts it in place before showing its name, so the stored
		/// object already carries geographic values when it is saved.
		/// </summary>
		private void StartPointFragment_OnLoadPoint(PointPoco obj)
		{
			startPosition = obj;

			TransformPoint(startPosition);

			startPoint.Text = startPosition.Name;
		}

		/// <summary>
		/// Same steps as the start point handler, for the end point.
		/// </summary>
		private void EndPointFragment_OnLoadPoint(PointPoco obj)
		{
			endPosition = obj;

			TransformPoint(endPosition);

			endPoint.Text = endPosition.Name;
		}

		/// <summary>
		/// Same steps, for the centre point of an arc.
		/// </summary>
		private void CenterPointFragment_OnLoadPoint(PointPoco obj)
		{
			centerPosition = obj;

			TransformPoint(centerPosition);

			centerPoint.Text = centerPosition.Name;
		}

		/// <summary>
		/// Same steps, for the point on the arc.
		/// </summary>
		private void ArcPointFragment_OnLoadPoint(PointPoco obj)
		{
			arcPosition = obj;

			TransformPoint(arcPosition);

			arcPoint.Text = arcPosition.Name;
		}

		/// <summary>
		/// Changes a point only when it is a grid point and AtomValidateMethods reports no
		/// coordinate system for the job. In that case North, East and Elevation are transformed
		/// through the default CRS from grid to lat/long, and the three results, in that order,
		/// become Latitude, Longitude and Height. The point is modified in place, so the caller's
		/// field sees the new values; all other points are left untouched.
		/// </summary>
		private void TransformPoint(PointPoco point)
		{
			if (point.CoordinateType == CoordinateType.Grid && !AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys))
			{
				var geoPos = PlateauService.coordSysService.Transform(PlateauService.coordSysService.DefaultCrs,
									  new double[] { point.North, point.East, point.Elevation },
									  CoordinateTypes.csGrid,
									  CoordinateTypes.csLatLong);
				point.Latitude = geoPos[0];
				point.Longitude = geoPos[1];
				point.Height = geoPos[2];
			}
		}
	}
}
