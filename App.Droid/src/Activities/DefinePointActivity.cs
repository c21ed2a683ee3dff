/*
 * Lets the user enter a survey point as grid north/east/elevation, latitude/longitude/height or
 * ECEF X/Y/Z, then saves it as a new point or writes it back over an existing one. A JSON
 * parameter in the launching intent picks the mode. In edit mode the point is transformed and its
 * stored geo feature is updated. Otherwise a new point is saved, kept in a list for this screen,
 * and either returned to the caller or followed by a fresh blank entry. The coordinate-type
 * spinner drives which of three input tables is shown, which fields are validated and which
 * coordinates are copied onto the point. A review screen can remove points from the session list.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Content;
using System.Collections.Generic;
using Base.Droid.Utils;
using Base.Droid.CustomViews;
using Services.Pcl.Poco;
using Android.Views;
using Trimble.Ems.Lsi;
using System;
using App.Droid.Utils;
using App.Droid.Methods;
using Services.Pcl.Utils;
using System.Globalization;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// Define point Activity
    /// </summary>
    [Activity(Label = "DefineActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.LayoutDirection | ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Locale))]
    public class DefinePointActivity : AtomBaseActivity
    {
        #region Variable.

        /// <summary>
        /// Spinner listing the three coordinate types; its selection is routed through
        /// SelectedCoorTypeItem, which also switches the visible input table.
        /// </summary>
        private Spinner coorType;
        private EditText pointName;
        private EditText pointCode;
        private CheckBox ctrlPoint;

        /// <summary>
        /// Input fields for the three coordinate forms. Only the trio matching the selected type is
        /// validated and copied onto a point; the others are ignored.
        /// </summary>
        private DistanceEditText north;
        private DistanceEditText east;
        private DistanceEditText elevation;
        private DistanceEditText x;
        private DistanceEditText y;
        private DistanceEditText z;
        private AngleEditText longitude;
        private AngleEditText latitude;
        private DistanceEditText height;

        private TableRow pointNameRow;
        private TableRow pointCodeRow;
        private TableRow ctrlPointRow;

        /// <summary>
        /// One table per coordinate form; the SelectedCoorTypeItem setter keeps exactly one of them
        /// visible.
        /// </summary>
        private TableLayout nehTable;
        private TableLayout xyzTable;
        private TableLayout blhTable;

        private Button add;

        /// <summary>
        /// Backing list shared by reference with coorTypeAdapter, so items added in InitConfig
        /// appear in the spinner without rebuilding the adapter.
        /// </summary>
        private List<string> coorTypeItems = new List<string>();
        private ArrayAdapter<string> coorTypeAdapter;

        /// <summary>
        /// Result of GetActiveJob; supplies the coordinate system, the dataset list for new points
        /// and the trial point-count check.
        /// </summary>
        private JobPoco activeJob;
        /// <summary>
        /// Points successfully saved since this activity opened; handed to the review screen and
        /// pruned by DeletePoints.
        /// </summary>
        private List<PointPoco> definedPoints;
        /// <summary>
        /// Navigation parameter parsed from the intent: the operation type, the point being edited,
        /// and the caller activity type that receives the result.
        /// </summary>
        private DefineParam defineParam;

        /// <summary>
        /// Source coordinate system for transforms into the default CRS. It stays null unless the
        /// job has a coordinate system or the no-datum-no-projection case applies.
        /// </summary>
        private Trimble.Ems.Lsi.ICrs crs;
        private bool isGridCoor;

        #endregion

        #region Life cycle

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.activity_define_point);
        }

        protected override void Initialize()
        {
            // defineParam is set before base.Initialize because FindViews and InitConfig
            // dereference defineParam.type and must find it assigned.
            defineParam = Newtonsoft.Json.JsonConvert.DeserializeObject<DefineParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            if (ActionBar != null)
            {
                actions = new List<CustomViewAction> { 
                   new CustomViewAction(Resource.Id.atom_review, Review) 
                };
                // The review action is only added when no caller type was supplied, i.e. the
                // screen is used for standalone entry rather than to return a single point.
                if ((defineParam == null) || (defineParam != null && defineParam.typeActivity == null)) { actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.atom_action_review, actions); }
            }
            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null) { AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.title_define_point), PlateauService.jobService.ActiveJob); }
        }

        protected override void DestroyEvents()
        {
            // Detaches the handlers attached in InitViews; the null checks cover teardown after
            // views were never found.
            if (coorType != null) { coorType.ItemSelected -= coorType_ItemSelected; }
            if (add != null) { add.Click -= add_Click; }
        }

        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(coorTypeAdapter);
        }

        protected override void FindViews()
        {
            this.pointName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.atom_define_point_name);
            // Focus starts on the name field, since a name is required for a new point.
            this.pointName.RequestFocus();
            this.pointCode = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.atom_define_point_code);
            this.ctrlPoint = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.atom_define_point_ctrl);

            this.coorType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.atom_define_point_coor_type);
            // The adapter must exist before InitConfig runs, because InitConfig adds items through
            // it.
            coorTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.layout_spinner_title_item_theme, CoorTypeItems);
            coorTypeAdapter.SetDropDownViewResource(Resource.Layout.layout_spinner_item_theme);
            this.coorType.Adapter = coorTypeAdapter;

            this.north = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.atom_define_point_coor_north);
            this.east = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.atom_define_point_coor_east);
            this.elevation = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.atom_define_point_coor_elevation);
            this.x = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.atom_define_point_coor_x);
            this.y = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.atom_define_point_coor_y);
            this.z = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.atom_define_point_coor_z);
            this.longitude = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.atom_define_point_coor_longitude);
            this.latitude = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.atom_define_point_coor_latitude);
            this.height = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.atom_define_point_coor_height);

            this.pointNameRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.atom_define_point_row_name);
            this.pointCodeRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.atom_define_point_row_code);
            this.ctrlPointRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.atom_define_point_row_ctrl);

            this.nehTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.atom_define_point_neh);
            this.xyzTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.atom_define_point_xyz);
            this.blhTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.atom_define_point_blh);

            this.add = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.atom_define_point_add);
            // When editing, the name identifies the existing point and is locked, and the button
            // confirms instead of adding.
            if (defineParam.type == OperationType.Edit)
            {
                this.add.Text = Resources.GetString(Resource.String.atom_common__ok);
                this.pointName.Enabled = false;
            }
        }

        protected override void InitFields()
        {
            definedPoints = new List<PointPoco>();
        }

        /// <summary>
        /// Config something before init views.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                activeJob = PlateauService.jobService.GetActiveJob();
                // The items and crs are only built on the first pass, so a repeated call does not
                // duplicate the three entries.
                if (CoorTypeItems.Count == 0)
                {
                    isGridCoor = AtomValidateMethods.IsCoordSysExist(activeJob.CoordSys);
                    // crs is fetched only for a job that has a coordinate system or has no datum
                    // and no projection; in every other case it stays null and is passed that way
                    // to the save and transform calls.
                    if (activeJob != null) { if (isGridCoor || AtomValidateMethods.IsNoDatumNoProjection(activeJob.CoordSys)) { crs = PlateauService.coordSysService.GetCoordSys(activeJob.CoordSys.SystemName, activeJob.CoordSys.ZoneName); } }
                    // Item order fixes the indices: 0 = north/east/height, 1 = lat/lon/height, 2 =
                    // X/Y/Z.
                    CoorTypeItems.CollectionViewAdd(coorTypeAdapter, Resources.GetString(Resource.String.atom_common_north__e_n_h));
                    CoorTypeItems.CollectionViewAdd(coorTypeAdapter, Resources.GetString(Resource.String.atom_common_lat__lon__height));
                    CoorTypeItems.CollectionViewAdd(coorTypeAdapter, Resources.GetString(Resource.String.atom_common_x__y__z));
                }
                // Grid entry is the default; edit mode below may override it with the stored
                // point's coordinate type.
                SelectedCoorTypeItem = CoorTypeItems[0];
                if (defineParam.type == OperationType.Edit && defineParam != null)
                {
                    this.pointName.Text = defineParam.point.Name;
                    this.pointCode.Text = defineParam.point.Code;
                    // Flags is cast to FeatureFlag, and only the Controlled bit is reflected in
                    // the checkbox.
                    this.ctrlPoint.Checked = ((FeatureFlag)defineParam.point.Flags).HasFlag(FeatureFlag.Controlled);
                    if (defineParam.point.CoordinateType == Trimble.Ems.Definition.CoordinateType.LatLon)
                    {
                        SelectedCoorTypeItem = Resources.GetString(Resource.String.atom_common_lat__lon__height);
                        // Stored values are written with the invariant culture so the text uses
                        // '.' as the decimal separator whatever the device locale.
                        this.latitude.AngleText = defineParam.point.Latitude.ToString(CultureInfo.InvariantCulture);
                        this.longitude.AngleText = defineParam.point.Longitude.ToString(CultureInfo.InvariantCulture);
                        this.height.DistanceText = defineParam.point.Height.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (defineParam.point.CoordinateType == Trimble.Ems.Definition.CoordinateType.Grid)
                    {
                        SelectedCoorTypeItem = Resources.GetString(Resource.String.atom_common_north__e_n_h);
                        this.north.DistanceText = defineParam.point.North.ToString(CultureInfo.InvariantCulture);
                        this.east.DistanceText = defineParam.point.East.ToString(CultureInfo.InvariantCulture);
                        this.elevation.DistanceText = defineParam.point.Elevation.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (defineParam.point.CoordinateType == Trimble.Ems.Definition.CoordinateType.Ecef)
                    {
                        SelectedCoorTypeItem = Resources.GetString(Resource.String.atom_common_x__y__z);
                        this.x.DistanceText = defineParam.point.X.ToString(CultureInfo.InvariantCulture);
                        this.y.DistanceText = defineParam.point.Y.ToString(CultureInfo.InvariantCulture);
                        this.z.DistanceText = defineParam.point.Z.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure here is only logged, so the screen can open with an empty spinner or
                // an unselected type.
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            this.coorType.ItemSelected += coorType_ItemSelected;
            this.ctrlPointRow.Click += ctrlPointRow_Click;
            this.add.Click += add_Click;
        }

        #endregion

        #region Events

        private void coorType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The setter is only re-run when the spinner's Tag differs from the chosen
                // position. The setter then stores the item and switches the visible table.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null) { SelectedCoorTypeItem = CoorTypeItems[e.Position]; }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void ClearPointInfo()
        {
            // Only the coordinate inputs are cleared; name, code and the control checkbox keep
            // their values for the next entry.
            this.north.DistanceText = string.Empty;
            this.east.DistanceText = string.Empty;
            this.elevation.DistanceText = string.Empty;
            this.x.DistanceText = string.Empty;
            this.y.DistanceText = string.Empty;
            this.z.DistanceText = string.Empty;
            this.longitude.AngleText = string.Empty;
            this.latitude.AngleText = string.Empty;
            this.height.DistanceText = string.Empty;
        }

        private void ctrlPointRow_Click(object sender, EventArgs e)
        {
            // Tapping anywhere on the row toggles the checkbox, giving the control option a larger
            // touch target.
            try { this.ctrlPoint.Checked = !this.ctrlPoint.Checked; }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void add_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(this, CurrentFocus);
                if (defineParam.type != OperationType.Edit)
                {
                    // The trial point-count limit and the non-empty name rule apply only to new
                    // points; an edited point keeps its existing name.
                    if (AtomTrialMethods.IsPointNumberExceed(this, activeJob)) { return; }
                    if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, pointName.Text, Resource.String.title_name)) { return; }
                }

                // Only the three inputs of the selected type must be filled. Each check rejects
                // null, blank or NaN text with the same incomplete-definition alert.
                if (SelectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_lat__lon__height))
                {
                    if (this.longitude.AngleText.IsNullWhiteSpaceOrNaN()
                        || this.latitude.AngleText.IsNullWhiteSpaceOrNaN()
                        || this.height.DistanceText.IsNullWhiteSpaceOrNaN())
                    {
                        this.AlertOK(Resource.String.atom_error_define_not_whole);
                        return;
                    }
                }
                else if (SelectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_north__e_n_h))
                {
                    if (this.north.DistanceText.IsNullWhiteSpaceOrNaN()
                        || this.east.DistanceText.IsNullWhiteSpaceOrNaN()
                        || this.elevation.DistanceText.IsNullWhiteSpaceOrNaN())
                    {
                        this.AlertOK(Resource.String.atom_error_define_not_whole);
                        return;
                    }
                }
                else if (SelectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_x__y__z))
                {
                    if (this.x.DistanceText.IsNullWhiteSpaceOrNaN()
                        || this.y.DistanceText.IsNullWhiteSpaceOrNaN()
                        || this.z.DistanceText.IsNullWhiteSpaceOrNaN())
                    {
                        this.AlertOK(Resource.String.atom_error_define_not_whole);
                        return;
                    }
                }

                if (defineParam.type == OperationType.Edit)
                {
                    defineParam.point.Code = this.pointCode.Text;
                    // Flags are replaced with either Controlled or None, so any other bit
                    // previously set on the point is not kept.
                    defineParam.point.Flags = this.ctrlPoint.Checked ? FeatureFlag.Controlled : FeatureFlag.None;
                    defineParam.point.CoordinateType = AtomTypeParseMethods.GetCoordinateTypeByString(Resources, SelectedCoorTypeItem);
                    SetPointCoordinate(defineParam.point);
                    // The point is transformed from the job's crs into the default CRS before the
                    // stored feature is updated. isGridCoor is passed along with the two systems.
                    PlateauService.dataService.TransformPointCoordinate(defineParam.point, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
                    // The stored feature is looked up by the point's Id, filled from the edited
                    // point, then persisted. A failure in either step shows the save-error alert
                    // and leaves the screen open.
                    IGeoFeature geoFeature = PlateauService.dataService.GetGeoFeature(defineParam.point.Id);
                    if (!PlateauService.dataService.SetGeoFeature(geoFeature, defineParam.point))
                    {
                        this.AlertOK(Resource.String.atom_define_save_exception);
                        return;
                    }
                    if (!PlateauService.dataService.UpdateGeoFeature(geoFeature).IsSuccess())
                    {
                        this.AlertOK(Resource.String.atom_define_save_exception);
                        return;
                    }
                    SetResult(defineParam.point);
                }
                else
                {
                    // getCurrentPoint returns null if building the point threw; that null is
                    // passed straight to SavePoint.
                    var point = getCurrentPoint();
                    var result = PlateauService.dataService.SavePoint(point, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
                    if (result.Status.IsSuccess())
                    {
                        this.definedPoints.Add(point);
                        // When a caller type was supplied, the saved point is returned and the
                        // activity closes. Otherwise the user stays for the next entry.
                        if (defineParam != null && defineParam.typeActivity != null)
                        {
                            SetResult(point);
                        }
                        else
                        {
                            // The name is advanced from the one just used, ready for the next
                            // point.
                            this.pointName.Text = BaseTextMethods.NextNameWithNumber(pointName.Text);
                            this.ToastShow(Resource.String.atom_define_save_succeed, ToastLength.Short);
                            ClearPointInfo();
                        }
                    }
                    else
                    {
                        this.AlertOK(Resource.String.atom_define_save_exception);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in validation, edit or save ends in the same save-error alert and
                // is also logged.
                this.AlertOK(Resource.String.atom_define_save_exception);
                this.Logger().Error(ex.ToString());
            }
        }

        #endregion

        #region proeprty

        /// <summary>
        /// CoorDinate type items
        /// </summary>
        public List<string> CoorTypeItems
        {
            get
            {
                return coorTypeItems;
            }

            set
            {
                coorTypeItems = value;
            }
        }

        /// <summary>
        /// Selected coor type items
        /// </summary>
        public string SelectedCoorTypeItem
        {
            get
            {
                return selectedCoorTypeItem;
            }

            set
            {
                // The value is stored and the tables switched only when SetSpinnerSelection
                // returns true for the value's index. Otherwise the previous selection stays in
                // force.
                if (this.coorType.SetSpinnerSelection(CoorTypeItems.GetConstIndex(value)))
                {
                    selectedCoorTypeItem = value;
                    // Items are matched against the localized resource strings, so these
                    // comparisons rely on the same strings that InitConfig added to the list.
                    if (selectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_lat__lon__height))
                    {
                        this.blhTable.Visibility = ViewStates.Visible;
                        this.nehTable.Visibility = ViewStates.Gone;
                        this.xyzTable.Visibility = ViewStates.Gone;
                        return;
                    }
                    if (selectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_north__e_n_h))
                    {
                        this.blhTable.Visibility = ViewStates.Gone;
                        this.nehTable.Visibility = ViewStates.Visible;
                        this.xyzTable.Visibility = ViewStates.Gone;
                        return;
                    }
                    if (selectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_x__y__z))
                    {
                        this.blhTable.Visibility = ViewStates.Gone;
                        this.nehTable.Visibility = ViewStates.Gone;
                        this.xyzTable.Visibility = ViewStates.Visible;
                        return;
                    }
                }

            }
        }

        private string selectedCoorTypeItem;

        /// <summary>
        /// Builds a new defined point from the form. Name, code, control flag, dataset and
        /// coordinate type come from the inputs, and the three timestamps share one UtcNow value.
        /// Any exception is logged and yields null.
        /// </summary>
        private PointPoco getCurrentPoint()
        {
            try
            {
                var point = new PointPoco();
                point.Name = this.pointName.Text;
                point.Code = this.pointCode.Text;
                point.SourceType = FeatureSourceType.Define;
                point.Flags = this.ctrlPoint.Checked ? FeatureFlag.Controlled : FeatureFlag.None;
                // The dataset is chosen by source type from the active job's dataset list, so a
                // new Define point lands in that job's matching dataset.
                point.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(point.SourceType, activeJob.DataSetList);
                point.CoordinateType = AtomTypeParseMethods.GetCoordinateTypeByString(Resources, SelectedCoorTypeItem);
                point.UpdateTime = DateTime.UtcNow;
                point.TimeStampStart = point.UpdateTime;
                point.TimeStampEnd = point.UpdateTime;
                point.PointCreationType = PointCreationType.Defined;
                SetPointCoordinate(point);
                return point;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Copies only the coordinate trio matching SelectedCoorTypeItem onto the point.
        /// Coordinates of the other two forms are left unchanged, which in edit mode keeps the
        /// previously stored values.
        /// </summary>
        private void SetPointCoordinate(PointPoco point)
        {
            if (SelectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_lat__lon__height))
            {
                point.Latitude = this.latitude.AngleText.DoubleParse();
                point.Longitude = this.longitude.AngleText.DoubleParse();
                point.Height = this.height.DistanceText.DoubleParse();
            }
            else if (SelectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_north__e_n_h))
            {
                point.North = this.north.DistanceText.DoubleParse();
                point.East = this.east.DistanceText.DoubleParse();
                point.Elevation = this.elevation.DistanceText.DoubleParse();
            }
            else if (SelectedCoorTypeItem == Resources.GetString(Resource.String.atom_common_x__y__z))
            {
                point.X = this.x.DistanceText.DoubleParse();
                point.Y = this.y.DistanceText.DoubleParse();
                point.Z = this.z.DistanceText.DoubleParse();
            }
        }

        #endregion

        #region review

        /// <summary>
        /// review 
        /// </summary>
        public void Review(object sender, EventArgs e)
        {
            try
            {
                ViewDefinePointsParam param = new ViewDefinePointsParam();
                param.points = this.definedPoints;
                param.localCoor = activeJob.CoordSys;
                param.typeActivity = this.GetType();
                var intent = new Intent(this, typeof(DefinePointReviewActivity));
                // SingleTop with ClearTop reuses an existing review activity at the top of the
                // task instead of stacking another instance.
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                intent.PutExtra(ConstValue.NavToKey, Newtonsoft.Json.JsonConvert.SerializeObject(param));
                StartActivityForResult(intent, AtomRequestCode.define_points_review);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Only an Ok result from the review screen is handled; its payload is the list of
                // points deleted there.
                if (requestCode == AtomRequestCode.define_points_review && resultCode == Result.Ok)
                {
                    var deletedPoints = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PointPoco>>(data.GetStringExtra(ConstValue.NavBackKey));
                    DeletePoints(deletedPoints);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Removes each deleted point from the session list by matching both Name and Id, dropping
        /// at most one entry per deleted point. Example: with definedPoints [A id 1, B id 2] and
        /// deleted [B id 2], index 1 is removed and A remains. An entry that matches no point is
        /// skipped.
        /// </summary>
        private void DeletePoints(List<PointPoco> pocos)
        {
            foreach (var poco in pocos)
            {
                for (int i = 0; i < this.definedPoints.Count; i++)
                {
                    if (poco.Name == this.definedPoints[i].Name && poco.Id == this.definedPoints[i].Id)
                    {
                        this.definedPoints.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        private void SetResult(PointPoco point)
        {
            // The intent is built for the caller's activity type from defineParam. The point goes
            // back as JSON under NavBackKey with an Ok result, and the activity then closes.
            var intent = new Intent(this, defineParam.typeActivity);
            intent.PutExtra(ConstValue.NavBackKey, Newtonsoft.Json.JsonConvert.SerializeObject(point));
            SetResult(Result.Ok, intent);
            Close();
        }

        #endregion

    }
}
