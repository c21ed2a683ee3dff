/*
 * Computes a new point from a source point by one of three methods, chosen by the parameter that
 * arrives as JSON in the launching intent: an azimuth with horizontal and vertical offsets, a
 * turned angle measured from a reference point, or the intersection of two distances from two
 * points. At setup the activity reads that parameter, binds the views and shows only the rows the
 * method needs. It then loads the active job and its coordinate system and embeds two
 * point-picking fragments, whose OnLoadPoint events fill the source and reference coordinate
 * fields. Calculate validates the text fields, calls the cogo service and caches the results in
 * pocoA, pocoB and the offset fields. Save stores whichever target box is checked under a name the
 * user types, using those cached values. Paired CheckedChange handlers keep the two target check
 * boxes opposite to each other.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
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
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "CogoCalculatePointActivity", Icon = "@drawable/ic_action_atom",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class CogoCalculatePointActivity : AtomBaseActivity
    {
        private TextView sourcePointRowText;
        private TextView sourcePointText;
        private TextView sourcePoint;
        private DistanceTextView sourcePointNorth;
        private DistanceTextView sourcePointEast;
        private DistanceTextView sourcePointElevation;
        private TextView horizontalDistanceText;
        private DistanceEditText horizontalDistance;
        private TextView verticalDistanceText;
        private DistanceEditText verticalDistance;
        private TableRow azimuthRow;
        private AngleEditText azimuth;
        private TableRow turnedAngleRow;
        private AngleEditText turnedAngle;
        private TableLayout refPointTable;
        private TextView refPointRowText;
        private TextView refPointText;
        private TextView refPoint;
        private DistanceTextView refPointNorth;
        private DistanceTextView refPointEast;
        private DistanceTextView refPointElevation;

        private TableLayout targetPointTable;
        private TableRow targetPointTextRow;
        private TextView targetPointText;
        private CheckBox targetPointCheck;
        private DistanceTextView targetPointNorth;
        private DistanceTextView targetPointEast;
        private DistanceTextView targetPointElevation;

        private TableLayout targetPointBTable;
        private TableRow targetPointBTextRow;
        private TextView targetPointBText;
        private CheckBox targetPointBCheck;
        private DistanceTextView targetPointBNorth;
        private DistanceTextView targetPointBEast;
        private DistanceTextView targetPointBElevation;
        private Button save;
        private Button calculate;

        /// <summary>
        /// Its calcPointType drives every mode-dependent step: which rows InitVisible shows, which
        /// branch calculate_Click validates and runs, the creation type stored on save, and whether
        /// the offsets are saved.
        /// </summary>
        private CogoCalcPointParam cogoCalcPtParam;
        private JobPoco jobPoco;
        private ICrs crs;
        /// <summary>
        /// Results of the last successful calculation, null until then; Save_Click passes these
        /// very objects to Save, not copies.
        /// </summary>
        private PointPoco pocoA;
        private PointPoco pocoB;

        private FrameLayout sourcePointContainer;
        private GetElementFragment sourcePointFragment;

        private FrameLayout refPointContainer;
        private GetElementFragment refPointFragment;

        /// <summary>
        /// Set only by the Azimuth and TurnedAngle branches of calculate_Click and written onto the
        /// saved point in those modes, so Save uses the values from the last calculation even if
        /// the input fields were edited afterwards.
        /// </summary>
        private double offsetAzimuth;
        private double offsetHDistance;
        private double offsetVDistance;

        #region Lifecycle Methods
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.activity_cogo_calculate_point);
        }
        protected override void Initialize()
        {
            // The parameter has to be set before FindViews runs, because InitVisible reads
            // calcPointType.
            cogoCalcPtParam = JsonConvert.DeserializeObject<CogoCalcPointParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            base.Initialize();
        }
        protected override void OnResume()
        {
            base.OnResume();

            // Runs on every resume, so the title follows whatever job is active at that moment.
            if (ActionBar != null)
                AtomActionBarMethods.SetTitle(ActionBar,
                    Resources.GetString(Resource.String.calculate_point),
                    PlateauService.jobService.ActiveJob ?? null);
        }
        /// <summary>
        /// Each target is null-checked because the fragments exist only when their container was
        /// found, and the views only once FindViews has run.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (sourcePointFragment != null)
                sourcePointFragment.OnLoadPoint -= SourcePointFragment_OnLoadPoint;
            if (refPointFragment != null)
                refPointFragment.OnLoadPoint -= RefPointFragment_OnLoadPoint;

            if (targetPointTextRow != null)
                targetPointTextRow.Click -= TargetPointTextRow_Click;
            if (targetPointBTextRow != null)
                targetPointBTextRow.Click -= TargetPointBTextRow_Click;

            if (calculate != null)
                calculate.Click -= calculate_Click;
            if (save != null)
                save.Click -= Save_Click;
        }
        protected override void DestroyObjects()
        {
        }
        #endregion

        #region Override Methods
        /// <summary>
        /// Every lookup goes through viewList; InitVisible is called last because it needs all the
        /// tables, rows and labels bound.
        /// </summary>
        protected override void FindViews()
        {
            sourcePointRowText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.sourcePointRowText);
            sourcePointText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.sourcePointText);
            sourcePoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.sourcePoint);
            sourcePointNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.sourcePointNorth);
            sourcePointNorth.RequestFocus();
            sourcePointEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.sourcePointEast);
            sourcePointElevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.sourcePointElevation);

            horizontalDistanceText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.horizontalDistanceText);
            horizontalDistance = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.horizontalDistance);
            verticalDistanceText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.verticalDistanceText);
            verticalDistance = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.verticalDistance);

            azimuthRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.azimuthRow);
            azimuth = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.azimuth);

            turnedAngleRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.turnedAngleRow);
            turnedAngle = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.turnedAngle);

            refPointTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.refPointTable);
            refPointRowText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.refPointRowText);
            refPointText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.refPointText);
            refPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.refPoint);
            refPointNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.refPointNorth);
            refPointEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.refPointEast);
            refPointElevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.refPointElevation);

            targetPointTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.targetPointTable);
            targetPointTextRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.targetPointTextRow);
            targetPointText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.targetPointText);
            targetPointCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.targetPointCheck);
            // Target A starts selected, so in the Azimuth and TurnedAngle modes, where this box is
            // hidden, Save_Click always takes the A branch; B's box keeps its layout default here,
            // since the pairing only applies once InitViews attaches the handlers.
            targetPointCheck.Checked = true;
            targetPointNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.targetPointNorth);
            targetPointEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.targetPointEast);
            targetPointElevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.targetPointElevation);

            targetPointBTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.targetPointBTable);
            targetPointBTextRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.targetPointBTextRow);
            targetPointBText = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.targetPointBText);
            targetPointBCheck = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.targetPointBCheck);
            targetPointBNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.targetPointBNorth);
            targetPointBEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.targetPointBEast);
            targetPointBElevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.targetPointBElevation);

            save = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.save);
            calculate = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.calculate);

            InitVisible();
        }
        protected override void InitFields()
        {
        }
        /// <summary>
        /// A failure here is only logged, which leaves jobPoco or crs null; later steps that read
        /// jobPoco.DataSetList or crs run inside their own try blocks.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();

                bool IsCoordSysEmpty = true;
                // crs is kept for SavePoint; the flag filled through ref is not read afterwards.
                crs = AtomMiscMethods.GetCrs(jobPoco, ref IsCoordSysEmpty);

                InitGetElementFragmentSourcePoint();
                InitGetElementFragmentRefPoint();
            }
            catch (Exception ex)
            {
                Log.Logger<CogoCalculatePointActivity>(this).Error(ex.ToString());
            }
        }
        /// <summary>
        /// The fragment replaces whatever is in the container and reports the point the user picks
        /// through OnLoadPoint, which LoadPoint turns into the source name and coordinates.
        /// </summary>
        private void InitGetElementFragmentSourcePoint()
        {
            sourcePointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.sourcePointContainer);
            if (sourcePointContainer != null)
            {
                sourcePointFragment = new GetElementFragment();
                sourcePointFragment.JobPoco = jobPoco;
                sourcePointFragment.ElementType = AtomElementType.Point;
                sourcePointFragment.IsHorizontal = false;
                sourcePointFragment.OnLoadPoint += SourcePointFragment_OnLoadPoint;

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.sourcePointContainer, sourcePointFragment);
                ft.Commit();
            }
        }
        /// <summary>
        /// Same setup as the source fragment, but its picks fill the reference fields, which the
        /// TurnedAngle and DistanceDistance modes need.
        /// </summary>
        private void InitGetElementFragmentRefPoint()
        {
            refPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.refPointContainer);
            if (refPointContainer != null)
            {
                refPointFragment = new GetElementFragment();
                refPointFragment.JobPoco = jobPoco;
                refPointFragment.ElementType = AtomElementType.Point;
                refPointFragment.IsHorizontal = false;
                refPointFragment.OnLoadPoint += RefPointFragment_OnLoadPoint;

                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.refPointContainer, refPointFragment);
                ft.Commit();
            }
        }
        protected override void InitViews()
        {
            targetPointTextRow.Click += TargetPointTextRow_Click;
            targetPointBTextRow.Click += TargetPointBTextRow_Click;
            targetPointCheck.CheckedChange += TargetPointCheck_CheckedChange;
            targetPointBCheck.CheckedChange += TargetPointBCheck_CheckedChange;
            calculate.Click += calculate_Click;
            save.Click += Save_Click;
        }
        #endregion

        #region Method
        /// <summary>
        /// Azimuth hides the reference table and the turned-angle row; TurnedAngle shows the
        /// reference table and the turned-angle row. DistanceDistance shows the reference table and
        /// relabels the fields: the source becomes line point A, the reference becomes B, and the
        /// horizontal and vertical distance fields become the offset distances from A and from B.
        /// Any other type changes nothing except the last step.
        /// </summary>
        private void InitVisible()
        {
            if (cogoCalcPtParam.calcPointType == CalcPointType.Azimuth)
            {
                refPointTable.Visibility = ViewStates.Gone;
                azimuthRow.Visibility = ViewStates.Visible;
                turnedAngleRow.Visibility = ViewStates.Gone;
                targetPointCheck.Visibility = ViewStates.Gone;
            }
            else if (cogoCalcPtParam.calcPointType == CalcPointType.TurnedAngle)
            {
                refPointTable.Visibility = ViewStates.Visible;
                azimuthRow.Visibility = ViewStates.Gone;
                turnedAngleRow.Visibility = ViewStates.Visible;
                targetPointCheck.Visibility = ViewStates.Gone;
            }
            else if (cogoCalcPtParam.calcPointType == CalcPointType.DistanceDistance)
            {
                refPointTable.Visibility = ViewStates.Visible;
                azimuthRow.Visibility = ViewStates.Gone;
                turnedAngleRow.Visibility = ViewStates.Gone;

                sourcePointRowText.Text = Resources.GetString(Resource.String.line_point) + " A";
                sourcePointText.Text = Resources.GetString(Resource.String.line_point);
                refPointRowText.Text = Resources.GetString(Resource.String.line_point) + " B";
                refPointText.Text = Resources.GetString(Resource.String.line_point);
                horizontalDistanceText.Text = Resources.GetString(Resource.String.line_offsetDistance) + " A";
                verticalDistanceText.Text = Resources.GetString(Resource.String.line_offsetDistance) + " B";
                targetPointText.Text = Resources.GetString(Resource.String.textview_targetPoint) + " A";
                targetPointBText.Text = Resources.GetString(Resource.String.textview_targetPoint) + " B";
            }

            // In every mode the B result table starts hidden; only a DistanceDistance calculation
            // that finds a second intersection shows it.
            targetPointBTable.Visibility = ViewStates.Gone;
        }

        #endregion

        #region Event Handler
        /// <summary>
        /// While B is shown, tapping the label row toggles the box, which also flips B through the
        /// paired handler.
        /// </summary>
        private void TargetPointTextRow_Click(object sender, EventArgs e)
        {
            try
            {
                if (targetPointBTable.Visibility == ViewStates.Visible)
                    targetPointCheck.Checked = !targetPointCheck.Checked;
            }
            catch (Exception ex)
            {
                Log.Logger<CogoCalculatePointActivity>(this).Error(ex.ToString());
            }
        }
        private void TargetPointBTextRow_Click(object sender, EventArgs e)
        {
            try
            {
                // Unlike the A row, this toggles without checking visibility; the change then
                // flips A through the paired handler.
                targetPointBCheck.Checked = !targetPointBCheck.Checked;
            }
            catch (Exception ex)
            {
                Log.Logger<CogoCalculatePointActivity>(this).Error(ex.ToString());
            }
        }
        /// <summary>
        /// Android raises CheckedChange only when the state actually changes, so the chain stops:
        /// checking A unchecks B, and B's handler then sets A to true again, which is no change and
        /// fires nothing.
        /// </summary>
        private void TargetPointCheck_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            targetPointBCheck.Checked = !e.IsChecked;
        }
        private void TargetPointBCheck_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            targetPointCheck.Checked = !e.IsChecked;
        }
        /// <summary>
        /// Validates inputs for the current mode, runs the matching cogo calculation and shows the
        /// result in the target table through CalcPointA and CalcPointB; any exception is only
        /// logged, with no alert.
        /// </summary>
        private void calculate_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(this, CurrentFocus);

                // These five fields are needed in every mode; in DistanceDistance the horizontal
                // and vertical fields carry the distances from A and from B.
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(sourcePointNorth.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(sourcePointEast.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(sourcePointElevation.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(horizontalDistance.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(verticalDistance.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.toast_empty);
                    return;
                }

                GeometryPointPoco sourceGeometry = null;
                GeometryPointPoco refGeometry = null;
                GeometryPointPoco targetGeometryA = null;
                GeometryPointPoco targetGeometryB = null;

                if (cogoCalcPtParam.calcPointType == CalcPointType.Azimuth)
                {
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(azimuth.AngleText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.toast_empty);
                        return;
                    }

                    // The source can be typed or filled by LoadPoint; either way it is read back
                    // from the text fields, not from the picked point object.
                    sourceGeometry = new GeometryPointPoco
                    {
                        North = ValueParseMethods.DoubleParse(sourcePointNorth.DistanceText),
                        East = ValueParseMethods.DoubleParse(sourcePointEast.DistanceText),
                        Elevation = ValueParseMethods.DoubleParse(sourcePointElevation.DistanceText)
                    };

                    offsetAzimuth = ValueParseMethods.DoubleParse(azimuth.AngleText);
                    offsetHDistance = ValueParseMethods.DoubleParse(horizontalDistance.DistanceText);
                    offsetVDistance = ValueParseMethods.DoubleParse(verticalDistance.DistanceText);

                    // Horizontal distance, vertical distance and azimuth go to the service, which
                    // returns the new coordinates.
                    targetGeometryA = PlateauService.cogoService.CalcPoint(sourceGeometry, offsetHDistance, offsetVDistance, offsetAzimuth);
                    CalcPointA(targetGeometryA);
                }
                else if (cogoCalcPtParam.calcPointType == CalcPointType.TurnedAngle)
                {
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(refPointNorth.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(refPointEast.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(refPointElevation.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(turnedAngle.AngleText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.toast_empty);
                        return;
                    }

                    // A PointPoco is built here and held in the GeometryPointPoco variable, so the
                    // overloads below receive it as geometry.
                    sourceGeometry = new PointPoco
                    {
                        North = ValueParseMethods.DoubleParse(sourcePointNorth.DistanceText),
                        East = ValueParseMethods.DoubleParse(sourcePointEast.DistanceText),
                        Elevation = ValueParseMethods.DoubleParse(sourcePointElevation.DistanceText)
                    };

                    refGeometry = new PointPoco
                    {
                        North = ValueParseMethods.DoubleParse(refPointNorth.DistanceText),
                        East = ValueParseMethods.DoubleParse(refPointEast.DistanceText),
                        Elevation = ValueParseMethods.DoubleParse(refPointElevation.DistanceText)
                    };

                    double angle = ValueParseMethods.DoubleParse(turnedAngle.AngleText);
                    // The stored azimuth is the bearing from source to reference plus the turned
                    // angle, e.g. a bearing of 45 plus an angle of 90 gives 135; no wrapping is
                    // applied here, so 300 plus 90 is stored as 390.
                    offsetAzimuth = PlateauService.cogoService.CalcAzimuthByTwoPoints(sourceGeometry, refGeometry) + angle;

                    offsetHDistance = ValueParseMethods.DoubleParse(horizontalDistance.DistanceText);
                    offsetVDistance = ValueParseMethods.DoubleParse(verticalDistance.DistanceText);

                    // This overload takes both points and the raw turned angle, and works out the
                    // direction from them itself.
                    targetGeometryA = PlateauService.cogoService.CalcPoint(sourceGeometry, refGeometry, offsetHDistance, offsetVDistance, angle);
                    CalcPointA(targetGeometryA);
                }
                else if (cogoCalcPtParam.calcPointType == CalcPointType.DistanceDistance)
                {
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(refPointNorth.DistanceText)
                        || BaseValidateMethods.IsNullWhiteSpaceOrNaN(refPointEast.DistanceText)
                        || BaseValidateMethods.IsNullWhiteSpaceOrNaN(refPointElevation.DistanceText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.toast_empty);
                        return;
                    }

                    sourceGeometry = new PointPoco
                    {
                        North = ValueParseMethods.DoubleParse(sourcePointNorth.DistanceText),
                        East = ValueParseMethods.DoubleParse(sourcePointEast.DistanceText),
                        Elevation = ValueParseMethods.DoubleParse(sourcePointElevation.DistanceText)
                    };

                    refGeometry = new PointPoco
                    {
                        North = ValueParseMethods.DoubleParse(refPointNorth.DistanceText),
                        East = ValueParseMethods.DoubleParse(refPointEast.DistanceText),
                        Elevation = ValueParseMethods.DoubleParse(refPointElevation.DistanceText)
                    };

                    // Intersects a circle of the first distance around A with one of the second
                    // distance around B; false means the circles do not meet, and then pocoA,
                    // pocoB and the target fields keep the values of the previous calculation.
                    bool isSuccess = PlateauService.cogoService.CalcPoint
                        (sourceGeometry,
                        ValueParseMethods.DoubleParse(horizontalDistance.DistanceText),
                        refGeometry,
                        ValueParseMethods.DoubleParse(verticalDistance.DistanceText),
                        out targetGeometryA,
                        out targetGeometryB);

                    if (isSuccess)
                    {
                        CalcPointA(targetGeometryA);
                        // A null B means the service found a single intersection.
                        if (targetGeometryB != null)
                        {
                            targetPointBTable.Visibility = ViewStates.Visible;
                            // With the handlers attached these two lines end with A checked:
                            // unchecking A checks B, and unchecking B then checks A again, which
                            // unchecks B without firing further.
                            targetPointCheck.Checked = false;
                            targetPointBCheck.Checked = false;

                            CalcPointB(targetGeometryB);
                        }
                        else // Only one point existing.
                        {
                            targetPointBTable.Visibility = ViewStates.Gone;
                            // Checking A also unchecks B through the paired handler, so the hidden
                            // B cannot be chosen.
                            targetPointCheck.Checked = true;
                        }
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.toast_no_intersect);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Logger<CogoCalculatePointActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Replaces pocoA with a new cogo-sourced point whose dataset id is looked up from the
        /// active job's dataset list for that source type, then shows its coordinates. Invariant
        /// culture keeps '.' as the decimal separator whatever the locale, e.g. 1234.5 is written
        /// as "1234.5".
        /// </summary>
        private void CalcPointA(GeometryPointPoco pocoGeometry)
        {
            pocoA = new PointPoco();
            pocoA.North = pocoGeometry.North;
            pocoA.East = pocoGeometry.East;
            pocoA.Elevation = pocoGeometry.Elevation;
            pocoA.SourceType = FeatureSourceType.EMS_SOURCE_TYPE_COGO;
            pocoA.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(pocoA.SourceType, jobPoco.DataSetList);

            targetPointNorth.DistanceText = pocoA.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
            targetPointEast.DistanceText = pocoA.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
            targetPointElevation.DistanceText = pocoA.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Mirror of CalcPointA for the second intersection, filling pocoB and the B fields.
        /// </summary>
        private void CalcPointB(GeometryPointPoco pocoGeometry)
        {
            pocoB = new PointPoco();
            pocoB.North = pocoGeometry.North;
            pocoB.East = pocoGeometry.East;
            pocoB.Elevation = pocoGeometry.Elevation;
            pocoB.SourceType = FeatureSourceType.EMS_SOURCE_TYPE_COGO;
            pocoB.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(pocoB.SourceType, jobPoco.DataSetList);

            targetPointBNorth.DistanceText = pocoB.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
            targetPointBEast.DistanceText = pocoB.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
            targetPointBElevation.DistanceText = pocoB.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A is tested first, so if both boxes are somehow checked A wins; the check is on the
        /// displayed text fields, while the object saved is the cached pocoA or pocoB.
        /// </summary>
        private void Save_Click(object sender, EventArgs e)
        {
            if (targetPointCheck.Checked)
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetPointNorth.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetPointEast.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetPointElevation.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.toast_target_point_empty);
                    return;
                }
                Save(pocoA);
            }
            else if (targetPointBCheck.Checked)
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetPointBNorth.DistanceText)
                  || BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetPointBEast.DistanceText)
                  || BaseValidateMethods.IsNullWhiteSpaceOrNaN(targetPointBElevation.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.toast_target_point_empty);
                    return;
                }
                Save(pocoB);
            }
            else
            {
                // Reached when neither box is checked, which is possible only after B has been
                // shown and both have been cleared.
                BasePopupMethods.AlertOK(this, Resource.String.toast_select_target_point);
                return;
            }
        }

        /// <summary>
        /// Asks for a point name in a custom popup and saves position in its confirm callback; that
        /// callback returns false when the name is empty or the trial point limit is reached, and
        /// true after a save attempt, whether it succeeded or not. The last callback disposes the
        /// same three popup views.
        /// </summary>
        private void Save(PointPoco position)
        {
            LinearLayout nameLayout = (LinearLayout)LayoutInflater.Inflate(Resource.Layout.pop_up_point_name, null);
            TextView pointName = nameLayout.FindViewById<TextView>(Resource.Id.popup_pointName);
            EditText pointNameVaue = nameLayout.FindViewById<EditText>(Resource.Id.et_popupPointName);
            BasePopupMethods.AlertCustomView(this, Resource.String.text_point_name, nameLayout, () =>
            {
                try
                {
                    BaseMiscMethods.HideKeyboard(this, nameLayout.WindowToken);

                    if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, pointNameVaue.Text, Resource.String.toast_point_name_empty))
                        return false;

                    if (AtomTrialMethods.IsPointNumberExceed(this, jobPoco))
                        return false;

                    // The name is written onto the cached object itself, so saving the same result
                    // twice sends the same object again under the new name.
                    position.Name = pointNameVaue.Text;
                    position.Code = string.Empty;
                    position.CoordinateType = Trimble.Ems.Definition.CoordinateType.CoordinateEasting;

                    // The update time and both timestamps share one UtcNow reading, so all three
                    // are exactly equal.
                    position.UpdateTime = DateTime.UtcNow;
                    position.TimeStampStart = position.UpdateTime;
                    position.TimeStampEnd = position.UpdateTime;

                    position.PointCreationType = GetPointCreationType();

                    // Offsets are saved only for the two modes that set them. sourcePoint.Text is
                    // written only by LoadPoint, so it holds the name of the last point picked in
                    // the source fragment.
                    if (cogoCalcPtParam.calcPointType == CalcPointType.Azimuth || cogoCalcPtParam.calcPointType == CalcPointType.TurnedAngle)
                    {
                        position.SourcePoint = sourcePoint.Text;
                        position.OffsetAzimuth = offsetAzimuth;
                        position.OffsetHD = offsetHDistance;
                        position.OffsetVD = offsetVDistance;
                    }

                    NamePoco nameReturn = PlateauService.dataService.SavePoint(position, crs, PlateauService.coordSysService.DefaultCrs, AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys), 0);

                    // Success needs both a returned NamePoco and a successful status; a null
                    // return counts as a failure.
                    bool isSaved = nameReturn != null && nameReturn.Status.IsSuccess();
                    if (!isSaved)
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.toast_save_failed);
                    }

                    BaseDisposeMethods.DisposeView(nameLayout);
                    BaseDisposeMethods.DisposeView(pointName);
                    BaseDisposeMethods.DisposeView(pointNameVaue);

                    if (isSaved)
                        BasePopupMethods.ToastShow(this, Resource.String.toast_save_success, ToastLength.Short);

                    return true;
                }
                catch (Exception ex)
                {
                    Log.Logger<CogoCalculatePointActivity>(this).Error(ex.ToString());
                    BasePopupMethods.AlertOK(this, Resource.String.toast_save_failed);

                    return true;
                }
            }, null, 0, (sc, ec) =>
          {
              BaseDisposeMethods.DisposeView(nameLayout);
              BaseDisposeMethods.DisposeView(pointName);
              BaseDisposeMethods.DisposeView(pointNameVaue);
          });
        }

        /// <summary>
        /// Maps the current mode to the creation type stored on the point; any type outside the
        /// three modes gives NoTypeDefined.
        /// </summary>
        private PointCreationType GetPointCreationType()
        {
            if (cogoCalcPtParam.calcPointType == CalcPointType.Azimuth)
            { return PointCreationType.LocalTerrestrial3DAngleScaledDistanceOrheight; }
            else if (cogoCalcPtParam.calcPointType == CalcPointType.TurnedAngle)
            { return PointCreationType.OccupiedPointBackSightTypeAppliedAngleAppliedDistanceOrHeight; }
            else if (cogoCalcPtParam.calcPointType == CalcPointType.DistanceDistance)
            { return PointCreationType.IntersectionOfDistances; }
            else { return PointCreationType.NoTypeDefined; }
        }
        #endregion

        #region Event Handler
        private void SourcePointFragment_OnLoadPoint(PointPoco obj)
        {
            LoadPoint(obj, true);
        }

        private void RefPointFragment_OnLoadPoint(PointPoco obj)
        {
            LoadPoint(obj, false);
        }

        /// <summary>
        /// Writes the picked point's name and coordinates into the source or reference fields,
        /// formatted in invariant culture; earlier results are not cleared, so Calculate has to be
        /// pressed again. A failure, such as a null point, is only logged.
        /// </summary>
        private void LoadPoint(PointPoco pointLoad, bool isSourcePoint)
        {
            try
            {
                if (isSourcePoint)
                {
                    sourcePoint.Text = pointLoad.Name;
                    sourcePointNorth.DistanceText = pointLoad.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    sourcePointEast.DistanceText = pointLoad.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    sourcePointElevation.DistanceText = pointLoad.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    refPoint.Text = pointLoad.Name;
                    refPointNorth.DistanceText = pointLoad.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    refPointEast.DistanceText = pointLoad.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    refPointElevation.DistanceText = pointLoad.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<CogoCalculatePointActivity>(this).Error(ex.ToString());
            }
        }
        #endregion
    }
}
