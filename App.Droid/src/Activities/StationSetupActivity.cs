using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Speech;
using Android.Views;
using Android.Widget;
using App.Droid.Adapters;
using App.Droid.Utils;
using App.Droid.CustomViews;
using App.Droid.Fragments;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Trimble.Ems.Algorithms.Optical;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using App.Droid.Methods;
using OpticalMeasureParam = Trimble.Ems.Definition.OpticalMeasureParam;

namespace App.Droid.Activities
{
    /// <summary>
    /// Because the locale, keyboard, orientation, screen size and layout direction changes are
    /// declared as handled by the activity, Android does not recreate it for them, so the measured
    /// lists and loaded points held in fields survive these changes.
    /// </summary>
    [Activity (Label = "StationSetupActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]		
    public class StationSetupActivity : OpticalCorrectionActivity
	{
		/// <summary>
		/// Supplies the layout that the base class inflates; every view found in FindViews, and the
		/// correction views used from the base class, must exist in it.
		/// </summary>
		protected override void SetContentView ()
		{
			SetContentView (Resource.Layout.StationSetupLayout);
		}

        /// <summary>
        /// Sets the title from the active job and installs a custom action bar view whose single
        /// Accept button runs Accept. The navigation parameter is deserialized from the intent
        /// before the base method runs, because ConfigStationAndBacksight and Accept read
        /// param.isNew to tell editing from creating a setup.
        /// </summary>
        protected override void Initialize()
        {
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.ab_title_station_setup), App.Droid.Utils.PlateauService.jobService.ActiveJob);
                actions = new List<CustomViewAction>
                {
                    new CustomViewAction(Resource.Id.Accept, Accept),
                };
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.AcceptLayout, actions);
            }
            // The extra is stored under ConstValue.NavToKey as JSON by the caller and must
            // deserialize to a StationSetupParam.
            param = JsonConvert.DeserializeObject<StationSetupParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

		/// <summary>
		/// Removes every handler added in InitConfig, InitViews and the fragment setup. The target
		/// service subscription is removed without a check because InitConfig always adds it first;
		/// the others are null-checked because the fragments are only created when a job exists and
		/// the container is found.
		/// </summary>
		protected override void DestroyEvents ()
		{
            PlateauService.targetService.OnTargetChanged -= TargetService_OnTargetChanged;
            if (stationPointFragment != null)
            {
                stationPointFragment.OnLoadPoint -= StationPointFragment_OnLoadPoint;
            }
            if (backsightFragment != null)
            {
                backsightFragment.OnLoadPoint -= backsightFragment_OnLoadPoint;
            }
            if (correctionsRow != null)
            {
                correctionsRow.OnCollapseExpand -= CorrectionsRow_OnCollapseExpand;
            }
            if (stationRow != null)
            {
                stationRow.OnCollapseExpand -= StationRow_OnCollapseExpand;
            }
            if (backsightRow != null)
            {
                backsightRow.OnCollapseExpand -= BacksightRow_OnCollapseExpand;
            }
            if (setupType != null)
            {
                setupType.ItemSelected -= SetupType_ItemSelected;
            }
            if (measureMethod != null)
            {
                measureMethod.ItemSelected -= MeasureMethod_ItemSelected;
            }
            if (calc != null)
            {
                calc.Click -= Calc_Click;
            }
            if (measure != null)
            {
                measure.Click -= Measure_Click;
            }
            if (backsights != null)
            {
                backsights.ItemLongClick -= Backsights_ItemLongClick;
            }
            base.DestroyEvents();
		}

        /// <summary>
        /// Disposes the two spinner adapters and dismisses the progress dialog, so a dialog left
        /// open by a measurement in progress is closed with the activity.
        /// </summary>
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(setupTypeAdapter);
            BaseDisposeMethods.DisposeAdapter(measureMethodAdapter);
            if (progressMeasuring != null)
            {
                progressMeasuring.Dismiss();
            }
            base.DestroyObjects();
        }

        /// <summary>
        /// Looks up the views through BaseViewMethods and binds each adapter to its backing list
        /// field. The adapters are created here while the lists are still empty; InitFields,
        /// InitConfig and the measurement handlers later add to those same lists and call
        /// NotifyDataSetChanged to refresh the spinners and the backsight list.
        /// </summary>
        protected override void FindViews()
        {
            base.FindViews();
            setupType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.setupType);
            setupTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerTextLayout, SetupTypeItems);
            setupTypeAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropdownTextLayout);
            setupType.Adapter = setupTypeAdapter;
            correctionsRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, this, Resource.Id.correctionsRow);
            stationRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, this, Resource.Id.stationRow);
            stationTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.stationTable);
            stationPointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.stationPointName);
            stationPointNameEditable = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.stationPointNameEditable);
            stationPointCodeLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.stationPointCodeLayout);
            stationPointCode = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.stationPointCode);
            stationPointCodeEditable = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.stationPointCodeEditable);
            instrumentHeight = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.instrumentHeight);
            stationNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stationNorth);
            stationEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stationEast);
            stationElevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stationElevation);
            stationNorthError = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stationNorthError);
            stationEastError = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stationEastError);
            stationElevationError = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.stationElevationError);
            stationOrientationError = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.stationOrientationError);
            backsightRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, this, Resource.Id.backsightRow);
            backsightTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.backsightTable);
            backsightPointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.backsightPointName);
            backsightPointNameEditable = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.backsightPointNameEditable);
            backsightPointCodeLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, this, Resource.Id.backsightPointCodeLayout);
            backsightPointCode = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.backsightPointCode);
            backsightPointCodeEditable = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.backsightPointCodeEditable);
            targetHeight = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.targetHeight);
            backsightAzimuth = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.backsightAzimuth);
            measureMethod = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.measureMethod);
            measureMethodAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerTextLayout, MeasureMethodItems);
            measureMethodAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropdownTextLayout);
            measureMethod.Adapter = measureMethodAdapter;
            backsights = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.backsights);
            // The backsight list shows backsightPointsMeasured, so every add, replace or remove on
            // that list must be followed by backsightsAdapter.NotifyDataSetChanged.
            backsightsAdapter = new ListViewBacksightPointListAdapter(this, backsightPointsMeasured);
            backsights.Adapter = backsightsAdapter;
            calc = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.calc);
            measure = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.measure);
        }

        protected override void InitFields ()
		{
            // The progress dialog's button handler asks the instrument to cancel the running
            // measurement. Its continuation runs on the UI context and shows the cancel toast only
            // when the cancel task ran to completion and reported success; a failed or faulted
            // cancel shows nothing.
            progressMeasuring = new ProgressDialogView(this, Resource.String.ah_bfm_3, true, false, (object o, EventArgs e) =>
            {
                PlateauService.totalStationService.CancelMeasureAsync().ContinueWith(x =>
                {
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result.IsSuccess())
                    {
                        BasePopupMethods.ToastShow(this, Resource.String.ah_bfm_2, ToastLength.Short);
                    }
                 }, TaskScheduler.FromCurrentSynchronizationContext());
            }, false, false, 100, 1, false);
            // The list is cleared first so that running InitFields again does not duplicate the
            // items. The order here sets the spinner positions: 0 for ah_ssc_2 (AtKnown), 1 for
            // ah_ssc_3 (OnKnown), 2 for ah_ssc_4 (Resection).
            BaseCollectionMethods.CollectionViewClear(SetupTypeItems, setupTypeAdapter);
            BaseCollectionMethods.CollectionViewAdd(SetupTypeItems, setupTypeAdapter, Resources.GetString(Resource.String.ah_ssc_2));
            BaseCollectionMethods.CollectionViewAdd(SetupTypeItems, setupTypeAdapter, Resources.GetString(Resource.String.ah_ssc_3));
            BaseCollectionMethods.CollectionViewAdd(SetupTypeItems, setupTypeAdapter, Resources.GetString(Resource.String.ah_ssc_4));
            // Holds the known coordinates of each resection backsight; entry i belongs to
            // BacksightPointsMeasured[i], and AcceptHandler pairs them by that index.
            backsightPointsResection = new List<PointPoco>();
		}

		/// <summary>
		/// Loads the current target and follows its changes, reads the optical survey settings,
		/// fills the measure-method spinner from the types the instrument supports, and, when a job
		/// is active, restores its station setup and creates the point pickers. Any exception stops
		/// the remaining steps, shows the load-failure alert and is logged.
		/// </summary>
		protected override void InitConfig ()
		{
            try
            {
                target = PlateauService.targetService.GetTarget();
                PlateauService.targetService.OnTargetChanged += TargetService_OnTargetChanged;
                opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                var items = PlateauService.totalStationService.ListSupportedMeasurementTypes();
                if (items != null)
                {
                    BaseCollectionMethods.CollectionViewClear(MeasureMethodItems, measureMethodAdapter);
                    // Each supported type is cast to MeasurementType and turned into its display
                    // string; Measure_Click converts the selected string back with
                    // GetOpticalMeasureMethodType.
                    BaseCollectionMethods.CollectionViewAddRange(MeasureMethodItems, measureMethodAdapter, items.Select(x => AtomTypeParseMethods.GetOpticalMeasureMethodString(Resources, (MeasurementType)x)).ToList());
                    // Index 1 is the default choice, so the instrument must report at least two
                    // types; with fewer the indexer throws and the catch shows the load-failure
                    // alert.
                    SelectedMeasureMethodItem = MeasureMethodItems[1];
                }
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    // The saved setup is read and pushed to the screen before the coordinate
                    // system and the fragments are set up.
                    stationSetup = PlateauService.jobService.GetStationSetup(jobPoco);
                    ConfigStationSetup();
                    // GetCrs returns the job's coordinate system and sets isGridCoor through the
                    // ref argument; CalcCombinedScaleFactor only computes a factor when isGridCoor
                    // is true.
                    crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor, false);
                    InitGetElementFragmentStationPoint();
                    InitGetElementFragmentBacksight();
                }
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(this, Resource.String.err_msg_load_data_failed);
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
		}

        /// <summary>
        /// Creates a point picker for the station in stationPointContainer, with its measure
        /// control hidden, and routes the chosen point to StationPointFragment_OnLoadPoint. Nothing
        /// is created when the container is missing from the layout, which is why DestroyEvents
        /// null-checks the fragment.
        /// </summary>
        private void InitGetElementFragmentStationPoint()
        {
            stationPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.stationPointContainer);
            if (stationPointContainer != null)
            {
                stationPointFragment = new GetElementFragment();
                stationPointFragment.JobPoco = jobPoco;
                stationPointFragment.ElementType = AtomElementType.Point;
                stationPointFragment.IsHorizontal = false;
                stationPointFragment.MeasureVisibility = false;
                stationPointFragment.OnLoadPoint += StationPointFragment_OnLoadPoint;
                FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.stationPointContainer, stationPointFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Creates the backsight point picker the same way as the station picker; the picked point
        /// goes to backsightFragment_OnLoadPoint.
        /// </summary>
        private void InitGetElementFragmentBacksight()
        {
            backsightContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.backsightContainer);
            if (backsightContainer != null)
            {
                backsightFragment = new GetElementFragment();
                backsightFragment.JobPoco = jobPoco;
                backsightFragment.ElementType = AtomElementType.Point;
                backsightFragment.IsHorizontal = false;
                backsightFragment.MeasureVisibility = false;
                backsightFragment.OnLoadPoint += backsightFragment_OnLoadPoint;
                FragmentTransaction transaction = this.FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.backsightContainer, backsightFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Keeps the target used for measurements and target records in step with the target
        /// service and shows the new height in invariant-culture form, so the text parses
        /// regardless of the device locale.
        /// </summary>
        private void TargetService_OnTargetChanged(OpticalTarget obj)
        {
            target = obj;
            targetHeight.DistanceText = obj.TargetHight.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads the instrument's carrier wavelength and refractive index into fields, which
        /// GetCarrierWaveLength, GetReflectiveIndex and GetStationSetupForBacksight expose, then
        /// sets up the correction views, restores the station and backsight, and finally shows the
        /// current target's height.
        /// </summary>
        private void ConfigStationSetup()
        {
            PlateauService.totalStationService.GetPpmCorrectionParameter(out carrierWaveLength, out reflectiveIndex);
            ConfigCorrections();
            ConfigStationAndBacksight();
            targetHeight.DistanceText = target.TargetHight.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Restores a saved setup only when editing (param.isNew false) and the stored setup is not
        /// the default one; otherwise the screen starts empty. The setup type is selected first
        /// because LoadStationPoint chooses the editable or read-only station fields from it.
        /// </summary>
        private void ConfigStationAndBacksight()
        {
            if (!param.isNew && !stationSetup.IsDefault)
            {
                if (stationSetup.StationSetupType == StationSetupType.AtKnown)
                {
                    SelectedSetupTypeItem = Resources.GetString(Resource.String.ah_ssc_2);
                }
                else if (stationSetup.StationSetupType == StationSetupType.OnKnown)
                {
                    SelectedSetupTypeItem = Resources.GetString(Resource.String.ah_ssc_3);
                }
                else if (stationSetup.StationSetupType == StationSetupType.Resection)
                {
                    SelectedSetupTypeItem = Resources.GetString(Resource.String.ah_ssc_4);
                }
                stationPoint = stationSetup.station;
                LoadStationPoint(stationPoint);
                instrumentHeight.DistanceText = stationSetup.InstrumentHeight.ToString(CultureInfo.InvariantCulture);
                // An OnKnown setup has no known backsight, so its backsight point is not loaded.
                if (stationSetup.StationSetupType != StationSetupType.OnKnown)
                {
                    backsightPoint = stationSetup.Backsight.BacksightPoint;
                    LoadBacksightPoint(backsightPoint);
                }
                if (stationSetup.StationSetupType == StationSetupType.Resection)
                {
                    targetHeight.DistanceText = stationSetup.Backsight.BacksightHeight.ToString(CultureInfo.InvariantCulture);
                }
                backsightAzimuth.AngleText = stationSetup.BacksightAzimuth.ToString(CultureInfo.InvariantCulture);
                // The stored scale factor is restored directly; LoadStationPoint above may already
                // have recomputed it from the station point.
                combinedScaleFactor = stationSetup.CombineScaleFactor;
                if (stationSetup.StationSetupType == StationSetupType.Resection)
                {
                    // Both lists are filled from stationSetup.Backsights in the same order, so
                    // entry i of the known list matches entry i of the measured list, as
                    // AcceptHandler and the delete handler expect.
                    backsightPointsResection.AddRange(stationSetup.Backsights.Select(x => x.BacksightPoint));
                    backsightPointsMeasured.AddRange(stationSetup.Backsights.Select(x => new StationSetupPoint
                    {
                        Backsight = x.BacksightPointMeasured,
                        BacksightHeight = x.BacksightHeight,
                        MeasurementType = x.MeasurementType,
                        HasError = x.HasError,
                        HDError = x.HDError,
                        VDError = x.VDError,
                        DeltaNorth = x.DeltaNorth,
                        DeltaEast = x.DeltaEast,
                        CoordinateDistanceError = x.CoordinateDistanceError,
                        TargetRecordName = x.TargetRecordName
                    }));
                    ((View)backsightAzimuth.Parent).Visibility = ViewStates.Visible;
                }
                else
                {
                    // Non-resection setups store a single backsight, restored as the only entry of
                    // the measured list; AcceptHandler reads it back from index 0.
                    backsightPointsMeasured.Add(new StationSetupPoint
                    {
                        Backsight = stationSetup.Backsight.BacksightPointMeasured,
                        BacksightHeight = stationSetup.Backsight.BacksightHeight,
                        MeasurementType = stationSetup.Backsight.MeasurementType,
                        HasError = stationSetup.Backsight.HasError,
                        HDError = stationSetup.Backsight.HDError,
                        VDError = stationSetup.Backsight.VDError,
                        DeltaNorth = stationSetup.Backsight.DeltaNorth,
                        DeltaEast = stationSetup.Backsight.DeltaEast,
                        CoordinateDistanceError = stationSetup.Backsight.CoordinateDistanceError,
                        TargetRecordName = stationSetup.Backsight.TargetRecordName
                    });
                }
                backsightsAdapter.NotifyDataSetChanged();
                // Rebuilding the snapshot here lets Accept pass its null check for a loaded setup
                // without a new measurement.
                stationSetupMeasureBacksight = GetStationSetupForBacksight();
            }
        }

        /// <summary>
        /// Hands the working setup to the base class, which uses it together with the wavelength
        /// and refractive index below.
        /// </summary>
        protected override OpticalStation GetStationSetup()
        {
            return stationSetup;
        }

        protected override double GetCarrierWaveLength()
        {
            return carrierWaveLength;
        }

        protected override double GetReflectiveIndex()
        {
            return reflectiveIndex;
        }

        /// <summary>
        /// Subscribes the view handlers that DestroyEvents removes and sets CollapseVisibility on
        /// all three rows; SurveySavePoint and Calc_Click change it on the station and corrections
        /// rows later.
        /// </summary>
        protected override void InitViews ()
		{
			correctionsRow.OnCollapseExpand += CorrectionsRow_OnCollapseExpand;
            stationRow.OnCollapseExpand += StationRow_OnCollapseExpand;
            backsightRow.OnCollapseExpand += BacksightRow_OnCollapseExpand;
            correctionsRow.CollapseVisibility = true;
            stationRow.CollapseVisibility = true;
            backsightRow.CollapseVisibility = true;
			setupType.ItemSelected += SetupType_ItemSelected;
            measureMethod.ItemSelected += MeasureMethod_ItemSelected;
            calc.Click += Calc_Click;
            measure.Click += Measure_Click;
			backsights.ItemLongClick += Backsights_ItemLongClick;
			base.InitViews ();
		}

        /// <summary>
        /// Offers a single delete action for the long-pressed backsight. The measured entry at that
        /// position is removed and the list refreshed; the known point at the same index is removed
        /// only if that index exists. For example, with two entries and position 1, Count 2 ≥ 2 so
        /// both lists lose index 1, while in non-resection modes the known list is empty and is
        /// left alone.
        /// </summary>
        private void Backsights_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                BasePopupMethods.AlertSelect(this, new List<string> { Resources.GetString(Resource.String.ac_action_delete) }, new List<Action> {
                    new Action(() => {
                        BacksightPointsMeasured.RemoveAt(e.Position);
                        backsightsAdapter.NotifyDataSetChanged();
                        if (backsightPointsResection != null && backsightPointsResection.Count >= e.Position + 1)
                        {
                            backsightPointsResection.RemoveAt(e.Position);
                        }
                    })
                });
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Selection reports whose position equals the spinner's Tag leave the chosen method alone;
        /// any other position selects that item, and any exception is only logged.
        /// </summary>
        private void MeasureMethod_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedMeasureMethodItem = MeasureMethodItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Computes the station position by resection. It requires a station name and two or three
        /// measured backsights, sends their measured points to the resection service, and treats a
        /// null result as a failed calculation.
        /// </summary>
        private void Calc_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(stationPointNameEditable.Text))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_6);
                    return;
                }
                // For example, one or four measured backsights are rejected; only two or three
                // reach the calculation.
                if (BacksightPointsMeasured.Count < 2 || BacksightPointsMeasured.Count > 3)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_7);
                    return;
                }
                var result = PlateauService.opticalAlgorithService.CalcOccupiedPointByResection(BacksightPointsMeasured.Select(x => x.Backsight).ToList());
                if (result == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_8);
                    return;
                }
                // The result becomes a new computed grid point: its standard errors go into the
                // offset fields and the orientation error into HAPrecision, all three timestamps
                // are the current UTC time, and its dataset is the job's dataset for computed
                // features.
                pointResection = new PointPoco();
                pointResection.Name = stationPointNameEditable.Text;
                pointResection.Code = stationPointCodeEditable.Text;
                pointResection.North = result.north;
                pointResection.East = result.east;
                pointResection.Elevation = result.elevation;
                pointResection.OffsetNorth = result.northStdErr;
                pointResection.OffsetEast = result.eastStdErr;
                pointResection.OffsetUp = result.elevationStdErr;
                pointResection.HAPrecision = result.F1OrientationStdErr;
                pointResection.SourceType = FeatureSourceType.ComputedFeature;
                pointResection.Flags = FeatureFlag.None;
                pointResection.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(pointResection.SourceType, jobPoco.DataSetList);
                pointResection.CoordinateType = CoordinateType.Grid;
                pointResection.UpdateTime = DateTime.UtcNow;
                pointResection.TimeStampStart = DateTime.UtcNow;
                pointResection.TimeStampEnd = DateTime.UtcNow;
                pointResection.PointCreationType = PointCreationType.StationSetupByResection;
                // stationPoint now refers to the resected point, which Accept requires, while
                // pointResection is kept so AcceptHandler can save it as a new point.
                stationPoint = pointResection;
                stationNorth.DistanceText = stationPoint.North.ToString(CultureInfo.InvariantCulture);
                stationEast.DistanceText = stationPoint.East.ToString(CultureInfo.InvariantCulture);
                stationElevation.DistanceText = stationPoint.Elevation.ToString(CultureInfo.InvariantCulture);
                stationNorthError.DistanceText = stationPoint.OffsetNorth.ToString(CultureInfo.InvariantCulture);
                stationEastError.DistanceText = stationPoint.OffsetEast.ToString(CultureInfo.InvariantCulture);
                stationElevationError.DistanceText = stationPoint.OffsetUp.ToString(CultureInfo.InvariantCulture);
                stationOrientationError.AngleText = stationPoint.HAPrecision.ToString(CultureInfo.InvariantCulture);
                // The backsight azimuth is computed from the new station to the last known
                // backsight in backsightPointsResection, so that list must not be empty here.
                backsightAzimuth.AngleText = PlateauService.cogoService.CalcAzimuthByTwoPoints(stationPoint, backsightPointsResection[backsightPointsResection.Count - 1]).ToString(CultureInfo.InvariantCulture);
                ((View)backsightAzimuth.Parent).Visibility = ViewStates.Visible;
                // The scale factor is recomputed at the new station position and later stored with
                // the setup.
                CalcCombinedScaleFactor(pointResection);
                stationRow.CollapseVisibility = true;
                BasePopupMethods.ToastShow(this, Resource.String.ah_ssc_36, ToastLength.Short);
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Chooses the measurement type from the setup type: Resection always measures Distance,
        /// OnKnown always measures Angle, and AtKnown uses the method chosen in the spinner. It
        /// then checks the inputs in order, each failure showing its own message, before starting a
        /// measurement.
        /// </summary>
        private void Measure_Click(object sender, EventArgs e)
        {
            try
            {
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
                {
                    measurementType = MeasurementType.Distance;
                }
                else if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_3))
                {
                    measurementType = MeasurementType.Angle;
                }
                else
                {
                    measurementType = AtomTypeParseMethods.GetOpticalMeasureMethodType(Resources, SelectedMeasureMethodItem);
                }
                // A false result stops the measurement here without a popup of its own.
                if (!IsCorrectionParameterCompleted())
                {
                    return;
                }
                // A resection station is computed later, so only the other two modes need a
                // station name before measuring.
                if (SelectedSetupTypeItem != Resources.GetString(Resource.String.ah_ssc_4) && BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, stationPointName.Text, Resource.String.ah_gt_8))
                {
                    return;
                }
                // A distance measurement outside resection is compared against the known station
                // in SurveySavePoint, so a station point must be loaded.
                if (measurementType == MeasurementType.Distance && SelectedSetupTypeItem != Resources.GetString(Resource.String.ah_ssc_4) && stationPoint == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_10);
                    return;
                }
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, instrumentHeight.DistanceText, Resource.String.ah_ssc_16))
                {
                    return;
                }
                // An OnKnown setup has no backsight name to check.
                if (SelectedSetupTypeItem != Resources.GetString(Resource.String.ah_ssc_3) && BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, backsightPointName.Text, Resource.String.ah_ssc_33))
                {
                    return;
                }
                // A resection uses at most three backsights: with three already measured, only a
                // point already in the known list may be measured again, replacing its entry.
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4) && BacksightPointsMeasured.Count == 3 && !backsightPointsResection.Exists(x => x.Name == backsightPoint.Name))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_38);
                    return;
                }
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4) && BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, targetHeight.DistanceText, Resource.String.ah_ssc_9))
                {
                    return;
                }
                // In resection mode the earlier measurements are kept so that several backsights
                // can be collected. If no known resection point exists, the measured list is
                // cleared, which drops entries left by another setup type that never recorded
                // known points.
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
                {
                    if (backsightPointsResection.Count == 0)
                    {
                        BacksightPointsMeasured.Clear();
                        backsightsAdapter.NotifyDataSetChanged();
                    }
                    // Measuring a point already in the list asks for confirmation, with its name
                    // substituted into the message, and measures only if the user confirms;
                    // SurveySavePoint then replaces the old entry.
                    if (backsightPointsResection.Exists(x => x.Name == backsightPoint.Name))
                    {
                        BasePopupMethods.AlertConfirm(this, Resources.GetString(Resource.String.ac_action_confirm), Resources.GetString(Resource.String.ad_pt_4).Replace(ConstValue.StringReplaceX, backsightPoint.Name), () =>
                        {
                            Measure();
                            return true;
                        }
                        );
                        return;
                    }
                    // A new point is recorded only when its measurement is saved, in
                    // SurveySavePoint, so a measurement that fails leaves both lists unchanged.
                }
                else
                {
                    // The other setup types keep a single backsight, so both lists are emptied
                    // before each new measurement.
                    backsightPointsResection.Clear();
                    BacksightPointsMeasured.Clear();
                    backsightsAdapter.NotifyDataSetChanged();
                }
                Measure();
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Starts an asynchronous measurement of the chosen type and shows the progress dialog. The
        /// continuation runs on the UI context, dismisses the dialog and passes a non-null result
        /// to MeasureSuccess; a faulted or cancelled task, or a null result, shows the
        /// measurement-failed alert.
        /// </summary>
        private void Measure()
        {
            // This local param, not the navigation parameter field, is what reaches MeasureAsync.
            var param = new OpticalMeasureParam
            {
                MeasurementType = measurementType
            };
            PlateauService.totalStationService.MeasureAsync(param).ContinueWith(x =>
            {
                progressMeasuring.Dismiss();
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                {
                    if (x.Result != null)
                    {
                        MeasureSuccess(x.Result);
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.ah_bm_9);
                    }
                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.ah_bm_9);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            progressMeasuring.Show();
        }

        /// <summary>
        /// In resection mode the typed target height is written into the target, the target service
        /// and a saved target record before the point is processed. The correction snapshot is
        /// rebuilt from the screen, then MeasureWithFace receives Measure, SurveySavePoint and
        /// ChangeFace as callbacks, f1Point by reference, and the target's prism constant and
        /// height.
        /// </summary>
        private void MeasureSuccess(PointPoco position)
        {
            if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
            {
                target.TargetHight = ValueParseMethods.DoubleParse(targetHeight.DistanceText);
                PlateauService.targetService.SetTarget(target);
                AtomDataMethods.SaveTargetRecord(target);
            }
            stationSetupMeasureBacksight = GetStationSetupForBacksight();
            AtomPositionMethods.MeasureWithFace(this, position, measurementType, Measure, SurveySavePoint, FaceOrderSurvey.FaceNormal, faceType, ChangeFace,
                ref f1Point, target.PrismConstant, target.TargetHight, stationSetupMeasureBacksight, true);
        }

        /// <summary>
        /// Builds a detached OpticalStation from the current screen: instrument height,
        /// temperature, pressure, refraction and curvature switches, the instrument's wavelength
        /// and refractive index, and the scale factor. The refraction value is only set when
        /// refraction is checked and the text is a number. AcceptHandler saves these snapshot
        /// values, so what is stored is the state at the last measurement or load.
        /// </summary>
        private OpticalStation GetStationSetupForBacksight()
        {
            OpticalStation stationSetup = new OpticalStation();
            stationSetup.InstrumentHeight = ValueParseMethods.DoubleParse(instrumentHeight.DistanceText);
            stationSetup.StationCorrections.Temperature = ValueParseMethods.DoubleParse(temperature.TemperatureText);
            stationSetup.StationCorrections.Pressure = ValueParseMethods.DoubleParse(pressure.PressureText);
            stationSetup.StationCorrections.UseRefraction = refractionCheck.Checked;
            if (refractionCheck.Checked && !BaseValidateMethods.IsNullWhiteSpaceOrNaN(refractionValue.RangeText))
            {
                stationSetup.StationCorrections.Refraction = ValueParseMethods.DoubleParse(refractionValue.RangeText);
            }
            stationSetup.StationCorrections.UseCurvature = curvatureCheck.Checked;
            stationSetup.StationCorrections.ReflectiveIndex = reflectiveIndex;
            stationSetup.StationCorrections.CarrierWaveLength = carrierWaveLength;
            stationSetup.CombineScaleFactor = combinedScaleFactor;
            return stationSetup;
        }

        /// <summary>
        /// Toggles faceType between Normal and Reverse; it is passed to MeasureWithFace as a
        /// callback and faceType is read at the next MeasureSuccess.
        /// </summary>
        private void ChangeFace ()
		{
			if (faceType == FaceType.Normal)
            {
				faceType = FaceType.Reverse;
			} 
			else 
			{
				faceType = FaceType.Normal;
			}
		}

		/// <summary>
		/// Stores one measured backsight. The measured point takes the backsight name and code and,
		/// if a known backsight is loaded, its known grid coordinates, while keeping the angles and
		/// distance read by CalcBacksightErrors and the station record. Then the list is refreshed,
		/// the corrections and station rows are changed, and a success sound plays; any exception
		/// is only logged.
		/// </summary>
		private void SurveySavePoint(PointPoco position)
		{
            try
            {
                position.Name = backsightPointName.Text;
                position.Code = backsightPointCode.Text;
                if (backsightPoint != null)
                {
                    position.North = backsightPoint.North;
                    position.East = backsightPoint.East;
                    position.Elevation = backsightPoint.Elevation;
                }
                if (measurementType == MeasurementType.Distance)
                {
                    if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
                    {
                        // In resection mode, a backsight with the same name as the current point
                        // replaces the existing entry, so its index in the list stays the same;
                        // otherwise the new measurement and its known point are appended at the
                        // end of both lists.
                        int i = 0;
                        // For example, with measured names A and B, measuring B again stops the
                        // loop at i = 1 and replaces that entry, while measuring C leaves i = 2,
                        // equal to Count, so C is appended to both lists below.
                        for (; i < BacksightPointsMeasured.Count; i++)
                        {
                            if (BacksightPointsMeasured[i].Backsight.Name == backsightPoint.Name)
                            {
                                BacksightPointsMeasured[i] = new StationSetupPoint
                                {
                                    MeasurementType = measurementType,
                                    Backsight = position,
                                    BacksightHeight = target.TargetHight,
                                    HasError = false,
                                    TargetRecordName = ServiceMethod.GetTargetRecordName(PlateauService.instrumentService.InstrumentProperties.SerialNumber, target.PrismConstant, target.TargetHight)
                                };
                                break;
                            }
                        }
                        if (i >= BacksightPointsMeasured.Count)
                        {
                            backsightPointsResection.Add(backsightPoint);
                            BacksightPointsMeasured.Add(new StationSetupPoint
                            {
                                MeasurementType = measurementType,
                                Backsight = position,
                                BacksightHeight = target.TargetHight,
                                HasError = false,
                                TargetRecordName = ServiceMethod.GetTargetRecordName(PlateauService.instrumentService.InstrumentProperties.SerialNumber, target.PrismConstant, target.TargetHight)
                            });
                        }
                    }
                    else 
                    {
                        double hdError;
                        double vdError;
                        double deltaNorth;
                        double deltaEast;
                        double coordinateDistError;
                        // Outside resection a distance measurement is checked against the known
                        // station and backsight, and the differences are stored with HasError set.
                        CalcBacksightErrors(stationPoint, backsightPoint, position, out hdError, out vdError, out deltaNorth, out deltaEast, out coordinateDistError);
                        BacksightPointsMeasured.Add(new StationSetupPoint
                        {
                            MeasurementType = measurementType,
                            Backsight = position,
                            BacksightHeight = target.TargetHight,
                            HDError = hdError,
                            VDError = vdError,
                            DeltaNorth = deltaNorth,
                            DeltaEast = deltaEast,
                            CoordinateDistanceError = coordinateDistError,
                            HasError = true,
                            TargetRecordName = ServiceMethod.GetTargetRecordName(PlateauService.instrumentService.InstrumentProperties.SerialNumber, target.PrismConstant, target.TargetHight)
                        });
                    }
                }
                else
                {
                    // Angle measurements carry no distance, so no errors are computed and HasError
                    // stays false.
                    BacksightPointsMeasured.Add(new StationSetupPoint
                    {
                        MeasurementType = measurementType,
                        Backsight = position,
                        BacksightHeight = target.TargetHight,
                        HasError = false,
                        TargetRecordName = ServiceMethod.GetTargetRecordName(PlateauService.instrumentService.InstrumentProperties.SerialNumber, target.PrismConstant, target.TargetHight)
                    });
                }
                backsightsAdapter.NotifyDataSetChanged();
                correctionsRow.CollapseVisibility = false;
                stationRow.CollapseVisibility = false;
                AudioMethods.PlaySuccess(this.ApplicationContext);
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Compares a measured backsight with its known position. It takes the grid distance,
        /// height difference and azimuth between the known station and backsight, reduces the
        /// measured vertical angle and slope distance for instrument and target heights, and scales
        /// the horizontal distance by combinedScaleFactor. The computed point is placed on the
        /// known azimuth, so the north and east deltas come from distance differences only. For
        /// example, a known 100.000 against a reduced and scaled 100.012 gives hdError 0.012.
        /// </summary>
        private void CalcBacksightErrors(PointPoco station, PointPoco backsight, PointPoco backsightMeasured, 
            out double hdError, out double vdError, out double deltaNorth, out double deltaEast, out double coordinateDistError)
        {
            double distance;
            double deltaZ;
            double azimuth;
            PlateauService.cogoService.CalcDistanceAndAzimuth(station, backsight, out distance, out deltaZ, out azimuth);
            double va = PlateauService.opticalAlgorithService.CalcVaByInstrumentAndTargetHeight(backsightMeasured.VA, backsightMeasured.SD, stationSetupMeasureBacksight.InstrumentHeight, target.TargetHight);
            double sd = PlateauService.opticalAlgorithService.CalcSDByInstrumentAndTargetHeight(backsightMeasured.VA, backsightMeasured.SD, stationSetupMeasureBacksight.InstrumentHeight, target.TargetHight);
            double hd = PlateauService.opticalAlgorithService.CalcHorizontalDistance(sd, va) * combinedScaleFactor;
            double vd = PlateauService.opticalAlgorithService.CalcVerticalDistance(sd, va);
            var backsightCalc = PlateauService.cogoService.CalcPoint(station, hd, vd, azimuth);
            hdError = hd - distance;
            vdError = vd - deltaZ;
            deltaNorth = backsightCalc.North - backsight.North;
            deltaEast = backsightCalc.East - backsight.East;
            // The coordinate error is the slope distance between the known backsight and the point
            // computed from the measurement.
            coordinateDistError = PlateauService.cogoService.CalcSlopDistance(backsight, backsightCalc);
        }

        public List<string> SetupTypeItems
        {
            get { return setupTypeItems; }
            set { setupTypeItems = value; }
        }

        /// <summary>
        /// Same handling as MeasureMethod_ItemSelected: a report at the spinner's Tag position
        /// keeps the current setup type, and any other position selects that item.
        /// </summary>
        private void SetupType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedSetupTypeItem = SetupTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Holds the chosen setup type as its display string; the whole activity decides its mode
        /// by comparing this value with the ah_ssc_2, ah_ssc_3 and ah_ssc_4 resource strings. The
        /// backing field changes only when SetSpinnerSelection returns true for the item's index.
        /// </summary>
        public string SelectedSetupTypeItem
        {
            get { return selectedSetupTypeItem; }
            set
            {
                // As for the measure method, the spinner shows the type set in code, e.g. that of
                // a loaded setup, so its first selection report does not replace it.
                if (BaseViewMethods.SetSpinnerSelection(setupType, BaseCollectionMethods.GetConstIndex(SetupTypeItems, value)))
                {
                    selectedSetupTypeItem = value;
                }
            }
        }

        /// <summary>
        /// The measured backsights shown in the list and saved by AcceptHandler; in resection mode
        /// entry i pairs with backsightPointsResection[i].
        /// </summary>
        public List<StationSetupPoint> BacksightPointsMeasured
        {
            get { return backsightPointsMeasured; }
            set { backsightPointsMeasured = value; }
        }

        /// <summary>
        /// Collapsing the backsight row (true) hides the table, the measure button and the calc
        /// button. Expanding shows the table and measure button, and the calc button only in
        /// resection mode.
        /// </summary>
        private void BacksightRow_OnCollapseExpand(bool obj)
        {
            backsightTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
            measure.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
            if (obj)
            {
                calc.Visibility = ViewStates.Gone;
            }
            else
            {
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
                {
                    calc.Visibility = ViewStates.Visible;
                }
            }
        }

        public List<string> MeasureMethodItems
        {
            get { return measureMethodItems; }
            set { measureMethodItems = value; }
        }

        /// <summary>
        /// Updated only when the spinner selection is applied; Measure_Click reads it only for
        /// AtKnown setups.
        /// </summary>
        public string SelectedMeasureMethodItem
        {
            get { return selectedMeasureMethodItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(measureMethod, BaseCollectionMethods.GetConstIndex(MeasureMethodItems, value)))
                {
                    selectedMeasureMethodItem = value;
                }
            }
        }

        private void StationRow_OnCollapseExpand(bool obj)
        {
            stationTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// correctionTable is a view from the base class.
        /// </summary>
        private void CorrectionsRow_OnCollapseExpand(bool obj)
        {
            correctionTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Opens the optical survey settings screen for this activity type, not in stakeout mode,
        /// with ClearTop and SingleTop flags; OnActivityResult reloads the settings when that
        /// screen returns Ok.
        /// </summary>
        private void ShowSetting(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(OpticalSurveySettingsActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new OpticalSurveySettingsParam() { typeActivity = this.GetType(), isStakeout = false }));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivityForResult(intent, AtomRequestCode.station_setup_survey_setting);
        }

        /// <summary>
        /// Validates before saving. A resection needs an editable station name, coordinates and a
        /// station point from Calc_Click or a loaded setup; other types need the read-only station
        /// name, coordinates and a loaded point. A null snapshot means nothing was measured or
        /// loaded. Editing an existing setup asks for confirmation first; a new one is saved
        /// directly.
        /// </summary>
        private void Accept(object sender, EventArgs e)
        {
            try
            {
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
                {
                    if (string.IsNullOrWhiteSpace(stationPointNameEditable.Text))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_6);
                        return;
                    }
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(stationNorth.DistanceText) || BaseValidateMethods.IsNullWhiteSpaceOrNaN(stationEast.DistanceText)
                        || BaseValidateMethods.IsNullWhiteSpaceOrNaN(stationElevation.DistanceText) ||
                        stationPoint == null)
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_11);
                        return;
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(stationPointName.Text) || BaseValidateMethods.IsNullWhiteSpaceOrNaN(stationNorth.DistanceText) || BaseValidateMethods.IsNullWhiteSpaceOrNaN(stationEast.DistanceText)
                        || BaseValidateMethods.IsNullWhiteSpaceOrNaN(stationElevation.DistanceText) ||
                        stationPoint == null)
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_10);
                        return;
                    }
                }
                if (stationSetupMeasureBacksight == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.ah_ssc_28);
                    return;
                }
                if (!param.isNew)
                {
                    BasePopupMethods.AlertConfirm(this, Resource.String.ac_action_confirm, Resource.String.ah_ssc_47, () => {
                        AcceptHandler();
                        return true;
                    });
                }
                else
                {
                    AcceptHandler();
                }
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(this, Resource.String.err_save_failed);
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the screen state into stationSetup: the type from the selected item, corrections
        /// from the measurement snapshot plus the base class's PPM, the station, instrument height
        /// and scale factor. It then rebuilds the backsights, parses the azimuth, updates the job,
        /// adds a station record if none matches, saves a newly computed resection point and
        /// closes. Any exception shows the save-failed alert.
        /// </summary>
        private void AcceptHandler()
        {
            try
            {
                stationSetup.IsDefault = false;
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
                {
                    stationSetup.StationSetupType = StationSetupType.Resection;
                }
                else if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_2))
                {
                    stationSetup.StationSetupType = StationSetupType.AtKnown;
                }
                else if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_3))
                {
                    stationSetup.StationSetupType = StationSetupType.OnKnown;
                }
                stationSetup.StationCorrections.Temperature = stationSetupMeasureBacksight.StationCorrections.Temperature;
                stationSetup.StationCorrections.Pressure = stationSetupMeasureBacksight.StationCorrections.Pressure;
                stationSetup.StationCorrections.UseRefraction = stationSetupMeasureBacksight.StationCorrections.UseRefraction;
                stationSetup.StationCorrections.Refraction = stationSetupMeasureBacksight.StationCorrections.Refraction;
                stationSetup.StationCorrections.UseCurvature = stationSetupMeasureBacksight.StationCorrections.UseCurvature;
                stationSetup.StationCorrections.ReflectiveIndex = stationSetupMeasureBacksight.StationCorrections.ReflectiveIndex;
                stationSetup.StationCorrections.CarrierWaveLength = stationSetupMeasureBacksight.StationCorrections.CarrierWaveLength;
                stationSetup.StationCorrections.PPM = ppmValue;
                stationSetup.station = stationPoint;
                stationSetup.InstrumentHeight = stationSetupMeasureBacksight.InstrumentHeight;
                stationSetup.CombineScaleFactor = combinedScaleFactor;
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
                {
                    // Every measured backsight becomes a stored Backsight paired by index with its
                    // known point, so backsightPointsResection must hold at least as many entries
                    // as the measured list. The last pair also becomes the primary backsight.
                    stationSetup.Backsights.Clear();
                    for (int i = 0; i < backsightPointsMeasured.Count; i++)
                    {
                        Backsight backsight = new Backsight();
                        backsight.BacksightPoint = backsightPointsResection[i];
                        backsight.BacksightPointMeasured = backsightPointsMeasured[i].Backsight;
                        backsight.BacksightHeight = backsightPointsMeasured[i].BacksightHeight;
                        backsight.MeasurementType = backsightPointsMeasured[i].MeasurementType;
                        backsight.HasError = backsightPointsMeasured[i].HasError;
                        backsight.HDError = backsightPointsMeasured[i].HDError;
                        backsight.VDError = backsightPointsMeasured[i].VDError;
                        backsight.DeltaNorth = backsightPointsMeasured[i].DeltaNorth;
                        backsight.DeltaEast = backsightPointsMeasured[i].DeltaEast;
                        backsight.CoordinateDistanceError = backsightPointsMeasured[i].CoordinateDistanceError;
                        backsight.TargetRecordName = backsightPointsMeasured[i].TargetRecordName;
                        stationSetup.Backsights.Add(backsight);
                    }
                    stationSetup.Backsight.BacksightPoint = backsightPointsResection[backsightPointsResection.Count - 1];
                    stationSetup.Backsight.BacksightPointMeasured = BacksightPointsMeasured[BacksightPointsMeasured.Count - 1].Backsight;
                    stationSetup.Backsight.BacksightHeight = BacksightPointsMeasured[BacksightPointsMeasured.Count - 1].BacksightHeight;
                }
                else
                {
                    // An OnKnown setup stores no known backsight point. Both branches take the
                    // single measured entry at index 0, so at least one measurement must exist or
                    // the catch shows the save-failed alert.
                    if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_3))
                    {
                        stationSetup.Backsight.BacksightPoint = null;
                    }
                    else
                    {
                        stationSetup.Backsight.BacksightPoint = backsightPoint;
                    }
                    stationSetup.Backsight.BacksightHeight = backsightPointsMeasured[0].BacksightHeight;
                    stationSetup.Backsight.BacksightPointMeasured = backsightPointsMeasured[0].Backsight;
                    stationSetup.Backsight.MeasurementType = backsightPointsMeasured[0].MeasurementType;
                    stationSetup.Backsight.HasError = backsightPointsMeasured[0].HasError;
                    stationSetup.Backsight.HDError = backsightPointsMeasured[0].HDError;
                    stationSetup.Backsight.VDError = backsightPointsMeasured[0].VDError;
                    stationSetup.Backsight.DeltaNorth = backsightPointsMeasured[0].DeltaNorth;
                    stationSetup.Backsight.DeltaEast = backsightPointsMeasured[0].DeltaEast;
                    stationSetup.Backsight.CoordinateDistanceError = backsightPointsMeasured[0].CoordinateDistanceError;
                }
                stationSetup.BacksightAzimuth = ValueParseMethods.DoubleParse(backsightAzimuth.AngleText);
                PlateauService.jobService.UpdateStationSetup(stationSetup, jobPoco);
                BasePopupMethods.ToastShow(this, Resource.String.conf_saved, ToastLength.Short);
                // The record name is built from the station name and azimuth; accepting again with
                // the same name and azimuth finds the existing record and adds none.
                var stationRecord = PlateauService.dataEnvironmentService.GetStationRecord(ServiceMethod.GetStationRecordName(stationSetup.station.Name, stationSetup.BacksightAzimuth), jobPoco);
                if (stationRecord == null)
                {
                    stationRecord = new StationRecord
                    {
                        TotalStationSerialNumber = PlateauService.instrumentService.InstrumentProperties.SerialNumber,
                        StationName = stationSetup.station.Name,
                        StationCode = stationSetup.station.Code,
                        TheodoliteHeight = stationSetup.InstrumentHeight,
                        Pressure = stationSetup.StationCorrections.Pressure.PascalToMillimeterMercury(),
                        Temperature = stationSetup.StationCorrections.Temperature,
                        PPM = stationSetup.StationCorrections.PPM,
                        ApplyEarthCurvatureCorrection = stationSetup.StationCorrections.UseCurvature,
                        ApplyRefractionCorrection = stationSetup.StationCorrections.UseRefraction,
                        RefractionCoefficient = stationSetup.StationCorrections.Refraction,
                        PressureInputMethod = "KeyedIn",
                        ApplyPPMToRawDistances = false,
                        NumberOfBacksightMeasurements = BacksightPointsMeasured.Count(),
                        NumberOfBacksightPoints = BacksightPointsMeasured.Count(),
                        ScaleFactor = combinedScaleFactor,
                        ScaleType = "Fixed",
                        ScaleFactorStandardError = 0.0,
                        StationType = string.Empty,
                        BacksightName = stationSetup.Backsight.BacksightPoint == null ? string.Empty : stationSetup.Backsight.BacksightPoint.Name,
                        BacksightCode = stationSetup.Backsight.BacksightPoint == null ? string.Empty : stationSetup.Backsight.BacksightPoint.Code,
                        Method = GetStationRecordMethod(),
                        SurveyMethod = "KeyedIn",
                        Azimuth = stationSetup.BacksightAzimuth,
                        AzimuthType = "Grid",
                        Face1HorizontalCircle = stationSetup.Backsight.BacksightPointMeasured.HA,
                        StationSetupType = stationSetup.StationSetupType,
                        TargetRecordName = ServiceMethod.GetTargetRecordName(PlateauService.instrumentService.InstrumentProperties.SerialNumber, target.PrismConstant, target.TargetHight),
                        HorizontalCircle = stationSetup.Backsight.BacksightPointMeasured.HA,
                        VerticalCircle = stationSetup.Backsight.BacksightPointMeasured.VA,
                        SlopDistance = stationSetup.Backsight.BacksightPointMeasured.SD,
                        FaceType = FaceType.Normal,
                        StationRecordResectionPoints = GetStationRecordResectionPoints()
                    };
                    PlateauService.dataEnvironmentService.AddStationRecord(stationRecord, jobPoco);
                }
                // Only a resection calculated on this screen creates a new station point; the
                // other setup types, and a loaded resection not calculated again, reuse an
                // existing point.
                if (stationSetup.StationSetupType == StationSetupType.Resection && pointResection != null)
                {
                    // A resection point exists only after Calc_Click; its link names are set
                    // against the saved setup and target before it is saved with the job's
                    // coordinate system and grid flag.
                    AtomPositionMethods.ConfigTotalStationPositionLinkNames(pointResection, stationSetup, target, true);
                    PlateauService.dataService.SavePoint(pointResection, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor, 0.0);
                }
                Close();
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(this, Resource.String.err_save_failed);
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Reads stationSetup.Backsights, so it must run after AcceptHandler has rebuilt that list.
        /// For a resection it returns one entry per stored backsight with its measured HA, VA and
        /// SD; for the other types it returns null.
        /// </summary>
        private List<StationRecordResectionPoint> GetStationRecordResectionPoints()
        {
            if (stationSetup.StationSetupType == StationSetupType.Resection)
            {
                var resectionPoints = new List<StationRecordResectionPoint>();
                foreach (var backsight in stationSetup.Backsights)
                {
                    resectionPoints.Add(new StationRecordResectionPoint
                    {
                        BacksightName = backsight.BacksightPoint.Name,
                        BacksightCode = backsight.BacksightPoint.Code,
                        SurveyMethod = "Fix",
                        HorizontalCircle = backsight.BacksightPointMeasured.HA,
                        VerticalCircle = backsight.BacksightPointMeasured.VA,
                        SlopDistance = backsight.BacksightPointMeasured.SD,
                        TargetRecordName = backsight.TargetRecordName
                    });
                }
                return resectionPoints;
            }
            return null;
        }

        /// <summary>
        /// Maps the setup type to the station record method: Resection and OnKnown have their own
        /// creation types, and AtKnown falls to StationSetupKeyedIn.
        /// </summary>
        private string GetStationRecordMethod()
        {
            if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
            {
                return PointCreationType.StationSetupByResection.ToString();
            }
            else if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_3))
            {
                return PointCreationType.StationSetupOnPoint.ToString();
            }
            else
            {
                return PointCreationType.StationSetupKeyedIn.ToString();
            }
        }

		/// <summary>
		/// Called by the station picker; the point is kept for measurement checks and Accept and
		/// then shown on screen.
		/// </summary>
		private void StationPointFragment_OnLoadPoint (PointPoco obj)
		{
            stationPoint = obj;
            LoadStationPoint(stationPoint);
		}

		private void backsightFragment_OnLoadPoint (PointPoco obj)
		{
            backsightPoint = obj;
            LoadBacksightPoint(backsightPoint);
		}

        /// <summary>
        /// Reloads the optical survey settings only when the settings screen opened by ShowSetting
        /// returns Ok; other results leave them unchanged.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.station_setup_survey_setting)
                {
                    if (resultCode == Result.Ok)
                    {
                        opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                    }
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Shows a loaded station. In resection mode it fills the editable name and code and the
        /// four standard-error fields; otherwise it fills the read-only name and code. Coordinates
        /// are always shown, the backsight azimuth is recomputed once both points are known, and
        /// the scale factor is recomputed at this point.
        /// </summary>
        private void LoadStationPoint(PointPoco pointLoad)
        {
            try
            {
                if (SelectedSetupTypeItem == Resources.GetString(Resource.String.ah_ssc_4))
                {
                    stationPointNameEditable.Text = pointLoad.Name;
                    stationPointCodeEditable.Text = pointLoad.Code;
                    stationNorthError.DistanceText = pointLoad.OffsetNorth.ToString(CultureInfo.InvariantCulture);
                    stationEastError.DistanceText = pointLoad.OffsetEast.ToString(CultureInfo.InvariantCulture);
                    stationElevationError.DistanceText = pointLoad.OffsetUp.ToString(CultureInfo.InvariantCulture);
                    stationOrientationError.AngleText = pointLoad.HAPrecision.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    stationPointName.Text = pointLoad.Name;
                    stationPointCode.Text = pointLoad.Code;
                }
                stationNorth.DistanceText = pointLoad.North.ToString(CultureInfo.InvariantCulture);
                stationEast.DistanceText = pointLoad.East.ToString(CultureInfo.InvariantCulture);
                stationElevation.DistanceText = pointLoad.Elevation.ToString(CultureInfo.InvariantCulture);
                if (stationPoint != null && backsightPoint != null)
                {
                    backsightAzimuth.AngleText = PlateauService.cogoService.CalcAzimuthByTwoPoints(stationPoint, backsightPoint).ToString(CultureInfo.InvariantCulture);
                }
                CalcCombinedScaleFactor(pointLoad);
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Only for grid coordinates: the point is transformed from the NEEGridFloat to the NEEGrid
        /// system and the combined factor is read at the result. Otherwise the previous factor
        /// stays, starting at 1.0.
        /// </summary>
        private void CalcCombinedScaleFactor(PointPoco pointLoad)
        {
            if (isGridCoor)
            {
                var point = PlateauService.coordSysService.Transform(crs, new double[] { pointLoad.North, pointLoad.East, pointLoad.Elevation }, CoordinateTypes.NEEGridFloat, CoordinateTypes.NEEGrid);
                combinedScaleFactor = PlateauService.coordSysService.GetCombinedFactor(crs, CoordinateTypes.NEEGrid, point[0], point[1], point[2]);
            }
        }

        /// <summary>
        /// Shows the backsight name and code and, once a station is also loaded, recomputes the
        /// azimuth from station to backsight.
        /// </summary>
        private void LoadBacksightPoint(PointPoco pointLoad)
        {
            try
            {
                backsightPointName.Text = pointLoad.Name;
                backsightPointCode.Text = pointLoad.Code;
                if (stationPoint != null && backsightPoint != null)
                {
                    backsightAzimuth.AngleText = PlateauService.cogoService.CalcAzimuthByTwoPoints(stationPoint, backsightPoint).ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // The action bar's up button goes through the same exit confirmation as the back
                // key.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    Exit();
                    return true;
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        // Exit the current activity by making use of system pre-defined key code
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                // Returning true without calling the base method keeps the default back handling
                // from closing the screen before the user confirms.
                if (keyCode == Keycode.Back)
                {
                    Exit();
                    return true;
                }
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<StationSetupActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Closes the screen only when the user confirms the ah_ssc_48 message; cancelling keeps
        /// all unsaved measurements.
        /// </summary>
        private void Exit()
        {
            BasePopupMethods.AlertConfirm(this, Resource.String.ac_action_confirm, Resource.String.ah_ssc_48, () =>
            {
                Close();
                return true;
            }, null, 0, null, true, 0, 0);
        }

        /// <summary>
        /// Starts at 1.0 so distances are unscaled until a grid station sets a real factor.
        /// </summary>
        private double combinedScaleFactor = 1.0;
        private List<string> setupTypeItems = new List<string>();
        private string selectedSetupTypeItem;
        private List<StationSetupPoint> backsightPointsMeasured = new List<StationSetupPoint>();
        private List<string> measureMethodItems = new List<string>();
        private string selectedMeasureMethodItem;

        private Spinner setupType;
        private RowCollapseExpand correctionsRow;
        private RowCollapseExpand stationRow;
        private TableLayout stationTable;
        private TextView stationPointName;
        private EditText stationPointNameEditable;
        private LinearLayout stationPointCodeLayout;
        private TextView stationPointCode;
        private EditText stationPointCodeEditable;
        private DistanceEditText instrumentHeight;
        private DistanceTextView stationNorth;
        private DistanceTextView stationEast;
        private DistanceTextView stationElevation;
        private DistanceTextView stationNorthError;
        private DistanceTextView stationEastError;
        private DistanceTextView stationElevationError;        
        private AngleTextView stationOrientationError;
        private RowCollapseExpand backsightRow;
        private TableLayout backsightTable;
        private TextView backsightPointName;
        private EditText backsightPointNameEditable;
        private LinearLayout backsightPointCodeLayout;
        private TextView backsightPointCode;
        private EditText backsightPointCodeEditable;
        private DistanceEditText targetHeight;
        private AngleEditText backsightAzimuth;
        private Spinner measureMethod;
        private Button calc;
        private Button measure;
        private ListView backsights;

        private ArrayAdapter<string> setupTypeAdapter;
        private ArrayAdapter<string> measureMethodAdapter;
        private ListViewBacksightPointListAdapter backsightsAdapter;
        /// <summary>
        /// The known station used by the backsight checks, the azimuth and Accept; Calc_Click
        /// replaces it with the resected point.
        /// </summary>
        private PointPoco stationPoint;
        /// <summary>
        /// The known backsight picked in the fragment; SurveySavePoint copies its coordinates and
        /// Measure_Click compares its name against the resection list.
        /// </summary>
        private PointPoco backsightPoint;
        private ProgressDialogView progressMeasuring;
        private JobPoco jobPoco;
        private OpticalStation stationSetup;
        private bool isGridCoor;
        private ICrs crs;
        private OpticalSurveySettings opticalSurveySettings;
        /// <summary>
        /// Face passed to MeasureWithFace and toggled by ChangeFace.
        /// </summary>
        private FaceType faceType;
        private PointPoco f1Point;
        private PointPoco pointResection;
        private double carrierWaveLength;
        private double reflectiveIndex;
        /// <summary>
        /// Snapshot of instrument height and corrections taken at the last measurement or load;
        /// AcceptHandler saves from it, and Accept refuses to save while it is null.
        /// </summary>
        private OpticalStation stationSetupMeasureBacksight;
        private List<PointPoco> backsightPointsResection;
        /// <summary>
        /// Set in Measure_Click and read by Measure, MeasureSuccess and SurveySavePoint.
        /// </summary>
        private MeasurementType measurementType;

        private FrameLayout stationPointContainer;
        private GetElementFragment stationPointFragment;
        private FrameLayout backsightContainer;
        private GetElementFragment backsightFragment;
        private StationSetupParam param;
        private OpticalTarget target;
    }
}
