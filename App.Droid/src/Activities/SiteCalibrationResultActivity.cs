/*
 * Shows the result of a site calibration computation and lets the user save it as a new, named
 * coordinate system for the active job. The result arrives as JSON in the launching intent. Its
 * calculation-type string, compared against localized resource strings, decides which of the three
 * result tables are shown and which adjustments go into the new system. Apply runs a confirm
 * dialog and then a name dialog. It validates the name, builds the new system from the job's
 * current one, saves the job, updates the data set SRID, reprojects the target points and
 * broadcasts CloseSiteCalibration. This activity registers for that same broadcast, so a
 * successful apply also closes this screen.
 */
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using App.Droid.Methods;
using System;
using System.Linq;
using System.Globalization;

using Trimble.Ems.Definition;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;

using Services.Pcl.Poco;

using Newtonsoft.Json;
using Android.App;
using Base.Droid.CustomViews;
using Base.Droid.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// Listing these configuration changes makes the activity handle them itself instead of being
    /// recreated, so a locale or keyboard change does not rerun Initialize and re-deserialize the
    /// intent.
    /// </summary>
    [Activity(Label = "CalculationResultActivity",
        Icon = "@drawable/ic_action_atom",
        ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection
    )]
    public class SiteCalibrationResultActivity : AtomBaseActivity
    {
        /// <summary>
        /// Views for the horizontal plane-translation result: origin, translation, rotation and
        /// scale factor.
        /// </summary>
        private TableLayout planeTransTable;
        private TableRow planeTransRow;
        private DistanceTextView originNorthing;
        private DistanceTextView originEasting;
        private DistanceTextView northingTransform;
        private DistanceTextView eastingTransform;
        private AngleTextView rotation;
        private DecimalTextView planeTransScale;

        /// <summary>
        /// View for the vertical constant-only result.
        /// </summary>
        private TableLayout constantTable;
        private TableRow constantRow;
        private DistanceTextView constant;

        /// <summary>
        /// Views for the vertical inclined-plane result: origin, slopes and constant.
        /// </summary>
        private TableLayout inclinedPlaneTable;
        private TableRow inclinedPlaneRow;
        private DistanceTextView inclinePlaneOriginNorthing;
        private DistanceTextView inclinePlaneOriginEasting;
        private DecimalTextView inclinePlaneSlopeNorth;
        private DecimalTextView inclinePlaneSlopeEast;
        private DistanceTextView inclinePlaneConstant;

        /// <summary>
        /// Clickable row that opens the residual RMS screen.
        /// </summary>
        private TableRow residualRms;
        private Button apply;

        /// <summary>
        /// Active job loaded in InitConfig; apply_Click, GetProjection and UpdateTargetPoints all
        /// read and modify it.
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// Deserialized calculation result; every display and adjustment builder reads calcType and
        /// the horizontalAdjust and verticalAdjust values from it.
        /// </summary>
        public CalcResultParam calcResultParam;

        /// <summary>
        /// Listens for CloseSiteCalibration; it is registered in InitReceiver and unregistered in
        /// DestroyEvents.
        /// </summary>
        ActionReceiver closeReceiver;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.SiteCalibrationResult);
        }

        protected override void Initialize()
        {
            // Deserialized before base.Initialize, so calcResultParam is already set for whatever
            // the base initialization runs.
            calcResultParam = JsonConvert.DeserializeObject<CalcResultParam>(this.Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));
            base.Initialize();
            InitReceiver();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (this.ActionBar != null)
            {
                // Title is set on every resume, with the currently active job passed along.
                this.ActionBar.SetTitle(this.Resources.GetString(Resource.String.site_calibration_result), PlateauService.jobService.ActiveJob ?? null);
            }
        }

        protected override void DestroyEvents()
        {
            // Null guards let teardown run even if the views or receiver were never assigned.
            if (residualRms != null) residualRms.Click -= residualRms_Click;
            if (apply != null) apply.Click -= apply_Click;

            if (closeReceiver != null) this.UnregisterReceiver(closeReceiver);
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            planeTransTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.planeTransTable);
            planeTransRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.planeTransRow);
            originNorthing = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.originNorthing);
            originEasting = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.originEasting);
            northingTransform = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.northingTransform);
            eastingTransform = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.eastingTransform);
            rotation = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.rotation);
            planeTransScale = BaseViewMethods.FindViewById<DecimalTextView>(viewList, this, Resource.Id.planeTransScale);

            constantTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.constantTable);
            constantRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.constantRow);
            constant = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.constant);


            inclinedPlaneTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.inclinedPlaneTable);
            inclinedPlaneRow = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.inclinedPlaneRow);
            inclinePlaneOriginNorthing = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.inclinePlaneOriginNorthing);
            inclinePlaneOriginEasting = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.inclinePlaneOriginEasting);
            inclinePlaneSlopeNorth = BaseViewMethods.FindViewById<DecimalTextView>(viewList, this, Resource.Id.inclinePlaneSlopeNorth);
            inclinePlaneSlopeEast = BaseViewMethods.FindViewById<DecimalTextView>(viewList, this, Resource.Id.inclinePlaneSlopeEast);
            inclinePlaneConstant = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.inclinePlaneConstant);

            residualRms = BaseViewMethods.FindViewById<TableRow>(viewList, this, Resource.Id.residualRms);
            apply = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.apply);
        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {
            try
            {
                // A job whose status is not successful stops configuration here, so no table
                // visibility is changed and nothing is displayed.
                this.jobPoco = PlateauService.jobService.GetActiveJob();
                if (!this.jobPoco.Status.IsSuccess())
                {
                    this.AlertOK(Resource.String.no_active_job_yet);
                    return;
                }

                // calcType is matched against localized resource strings, so it must have been
                // produced from the same strings. Example: a value of "Constant" checked against a
                // resource that now reads differently matches no branch, and every table keeps its
                // layout default.
                if (calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_method))
                {
                    planeTransTable.Visibility = ViewStates.Visible;
                    constantTable.Visibility = ViewStates.Gone;
                    inclinedPlaneTable.Visibility = ViewStates.Gone;
                    DisplayPlanTrans();
                }
                else if (calcResultParam.calcType == this.Resources.GetString(Resource.String.constant_method))
                {
                    planeTransTable.Visibility = ViewStates.Gone;
                    constantTable.Visibility = ViewStates.Visible;
                    inclinedPlaneTable.Visibility = ViewStates.Gone;
                    DisplayConstant();
                }
                else if (calcResultParam.calcType == this.Resources.GetString(Resource.String.inclined_plane_method))
                {
                    planeTransTable.Visibility = ViewStates.Gone;
                    constantTable.Visibility = ViewStates.Gone;
                    inclinedPlaneTable.Visibility = ViewStates.Visible;
                    DisplayInclinedPlane();
                }
                else if (calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_and_constant_method) || calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_and_incline_plane_method))
                {
                    planeTransTable.Visibility = ViewStates.Visible;
                    DisplayPlanTrans();
                    if (calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_and_constant_method))
                    {
                        constantTable.Visibility = ViewStates.Visible;
                        inclinedPlaneTable.Visibility = ViewStates.Gone;
                        DisplayConstant();
                    }
                    else if (calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_and_incline_plane_method))
                    {
                        constantTable.Visibility = ViewStates.Gone;
                        inclinedPlaneTable.Visibility = ViewStates.Visible;
                        DisplayInclinedPlane();
                    }
                }
            }
            catch (Exception e)
            {
                Log.Logger<SiteCalibrationResultActivity>(this).Error(e.ToString()); ;
            }
        }

        private void DisplayPlanTrans()
        {
            // Invariant culture keeps "." as the decimal separator whatever the device locale is,
            // e.g. 1234.5 stays "1234.5" rather than "1234,5".
            originNorthing.DistanceText = calcResultParam.horizontalAdjust.OriginNorth.ToString(CultureInfo.InvariantCulture);
            originEasting.DistanceText = calcResultParam.horizontalAdjust.OriginEast.ToString(CultureInfo.InvariantCulture);
            northingTransform.DistanceText = calcResultParam.horizontalAdjust.TranslationNorth.ToString(CultureInfo.InvariantCulture);
            eastingTransform.DistanceText = calcResultParam.horizontalAdjust.TranslationEast.ToString(CultureInfo.InvariantCulture);
            // Rotation is stored in radians and converted to degrees before TransAngle(360, 0);
            // e.g. π/2 becomes 90 before that call.
            rotation.AngleText = (Radian.ToDegree(calcResultParam.horizontalAdjust.Rotation)).TransAngle(360d, 0d).ToString(CultureInfo.InvariantCulture);
            // "F8" fixes eight decimals, e.g. a scale of 1.0000123 displays as "1.00001230".
            planeTransScale.DecimalText = calcResultParam.horizontalAdjust.ScaleFactor.ToString("F8", CultureInfo.InvariantCulture);
        }

        private void DisplayConstant()
        {
            constant.DistanceText = calcResultParam.verticalAdjust.Constant.ToString(CultureInfo.InvariantCulture);
        }

        private void DisplayInclinedPlane()
        {
            inclinePlaneOriginNorthing.DistanceText = calcResultParam.verticalAdjust.OriginNorth.ToString(CultureInfo.InvariantCulture);
            inclinePlaneOriginEasting.DistanceText = calcResultParam.verticalAdjust.OriginEast.ToString(CultureInfo.InvariantCulture);
            // Slopes are shown multiplied by one million, e.g. 0.0000025 displays as 2.5. Only the
            // display is scaled; GetVerticalAdjustment uses the raw slope.
            inclinePlaneSlopeNorth.DecimalText = (calcResultParam.verticalAdjust.SlopeNorth * 1000000).ToString(CultureInfo.InvariantCulture);
            inclinePlaneSlopeEast.DecimalText = (calcResultParam.verticalAdjust.SlopeEast * 1000000).ToString(CultureInfo.InvariantCulture);
            // The inclined-plane constant comes from the same verticalAdjust.Constant that
            // DisplayConstant shows.
            inclinePlaneConstant.DistanceText = calcResultParam.verticalAdjust.Constant.ToString(CultureInfo.InvariantCulture);
        }

        protected override void InitViews()
        {
            // Subscriptions added here are removed in DestroyEvents.
            residualRms.Click += residualRms_Click;
            apply.Click += apply_Click;
        }

        private void planeTransResidualRms_Click(object sender, EventArgs e)
        {
            try
            {
                if (calcResultParam.ResidualRms.Reziduals == null)
                {
                    this.AlertOK(Resource.String.plane_translation_is_not_calculated);
                    return;
                }
                Intent intent = new Intent(this, typeof(SiteCalibrationResidualRmsActivity));
                intent.SetFlags(ActivityFlags.ClearTop
                    | Android.Content.ActivityFlags.SingleTop);

                ResidualRMSParam residualRMSParam = new ResidualRMSParam();
                residualRMSParam.residualRmsType = ResidualRMSType.PlaneTrans;
                residualRMSParam.residualRms = calcResultParam.ResidualRms;

                intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(residualRMSParam));
                this.StartActivity(intent);
            }
            catch (Exception ex)
            { ex.ToString(); }
        }

        /// <summary>
        /// Opens the residual screen unless the calculation produced no residuals, in which case it
        /// shows an alert instead. residualRmsType is left at its default here.
        /// </summary>
        private void residualRms_Click(object sender, EventArgs e)
        {
            try
            {
                if (calcResultParam.ResidualRms.Reziduals == null)
                {
                    this.AlertOK(Resource.String.constant_is_not_calculated_when_residuals_RMS);
                    return;
                }
                Intent intent = new Intent(this, typeof(SiteCalibrationResidualRmsActivity));
                // ClearTop with SingleTop reuses an existing residual screen in the task: the
                // activities above it are cleared and it receives the new intent instead of a
                // second copy being stacked.
                intent.SetFlags(ActivityFlags.ClearTop
                    | Android.Content.ActivityFlags.SingleTop);

                ResidualRMSParam residualRMSParam = new ResidualRMSParam();
                residualRMSParam.residualRms = calcResultParam.ResidualRms;

                // The residuals travel as JSON under the same NavToKey extra that this activity
                // reads its own input from.
                intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(residualRMSParam));
                this.StartActivity(intent);
            }
            catch (Exception ex)
            { ex.ToString(); }
        }

        private void ShowVerticalAdjustResidualRms(VerticalAdjustmentTypes type)
        {

        }

        /// <summary>
        /// Runs two nested dialogs: a confirmation, then a name entry whose OK callback does all
        /// the saving.
        /// </summary>
        private void apply_Click(object sender, EventArgs e)
        {
            try
            {
                this.AlertConfirm(Resource.String.ok, Resource.String.enter_name_apply_coordinate_system, () =>
                {
                    // A fresh EditText is inflated for each apply; each exit path below disposes
                    // it.
                    EditText constraint = (EditText)this.LayoutInflater.Inflate(Resource.Layout.EditText, null);
                    this.AlertCustomView(Resource.String.add_new_coordinate_system, constraint, () =>
                    {
                        try
                        {
                            this.HideKeyboard(constraint.WindowToken);
                            // Validation failures return false, unlike every other outcome below,
                            // including failed saves, which return true.
                            if (this.IsInputEmptyOrOnlySpacePopup(constraint.Text, Resource.String.coordinate_system)) return false;
                            // The name must not already be a zone name in the customized system.
                            if (this.isInputExist(constraint.Text, PlateauService.coordSysService.GetZoneNamesOfSystem(PlateauService.coordSysService.CustomizedSystem).ToList(), true)) return false;


                            // The new system keeps the current system's datum, geoid and shift
                            // grid; only the projection and the two adjustments are replaced, by
                            // the helpers below.
                            ICrs c = PlateauService.coordSysService.GetCoordSys(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName);
                            ICrs coordSys = PlateauService.coordSysService.CreateCoordSys(constraint.Text, c.Datum, c.Geoid, c.ShiftGrid, GetProjection(c), GetHorizontalAdjustment(c), GetVerticalAdjustment(c));
                            if (coordSys == null)
                            {
                                this.AlertOK(Resource.String.cannot_create_new_coordinate_systeom);
                            }
                            else
                            {
                                // The job is switched to the new system and takes over its update
                                // time before being saved.
                                jobPoco.CoordSys = new CoordSysPoco(coordSys.SystemName, coordSys.Name, PlateauService.coordSysService, false);
                                jobPoco.CoordSys.UpdateTime = coordSys.UpdatedUtc;
                                // If the job save fails, the method returns early, so the SRID
                                // update, the point reprojection and the close broadcast are all
                                // skipped.
                                if (!PlateauService.jobService.Save(jobPoco).Status.IsSuccess())
                                {
                                    this.AlertOK(Resource.String.update_this_job_fail);
                                    constraint.DisposeView();
                                    return true;
                                }

                                // Target points are reprojected and the close broadcast is sent
                                // only after the data set SRID update succeeds.
                                if (jobPoco.UpdateDataSetSrid())
                                {
                                    UpdateTargetPoints(coordSys);

                                    this.ToastShow(Resource.String.save_calculate_data_successful);
                                    var intent = new Intent();
                                    // This broadcast reaches closeReceiver, which closes this
                                    // activity, along with any other receiver registered for
                                    // CloseSiteCalibration.
                                    intent.SetAction(AtomBroadcastCode.CloseSiteCalibration);
                                    this.SendBroadcast(intent);
                                }
                                else
                                {
                                    this.AlertOK(Resource.String.file_save_fail);
                                }
                            }
                            constraint.DisposeView();
                        }
                        catch (Exception ex)
                        {
                            this.AlertOK(Resource.String.file_save_fail);
                            constraint.DisposeView();
                            Log.Logger<SiteCalibrationResultActivity>(this).Error(ex.ToString());
                        }
                        return true;
                    }, null, 0, (sc, ec) =>
                    {
                        this.HideKeyboard(constraint.WindowToken);
                        constraint.DisposeView();
                    });
                    return true;
                });
            }
            catch (Exception ex)
            {
                Log.Logger<SiteCalibrationResultActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// For a job with no datum and no projection, it builds a Local projection from the default
        /// parameters, overriding the first four with the first point pair: the latitude and
        /// longitude of Item1, then the north and east of Item2. With an empty PointPairList the
        /// index throws, and apply_Click's inner catch reports the save as failed. In every other
        /// case the current projection is kept.
        /// </summary>
        private Projection GetProjection(ICrs coordSys)
        {
            if (jobPoco.CoordSys.IsNoDatumNoProjection())
            {
                var paramDescs = PlateauService.coordSysService.GetParamDescsByType(ProjectionTypes.Local);
                var paramDefaults = PlateauService.coordSysService.GetDefaultParamValue(paramDescs);
                paramDefaults[0] = jobPoco.PointPairList[0].Item1.Latitude;
                paramDefaults[1] = jobPoco.PointPairList[0].Item1.Longitude;
                paramDefaults[2] = jobPoco.PointPairList[0].Item2.North;
                paramDefaults[3] = jobPoco.PointPairList[0].Item2.East;
                return new Projection(ProjectionTypes.Local,
                    paramDescs,
                    paramDefaults, null, null);
            }
            else
                return coordSys.Projection;
        }

        /// <summary>
        /// For any of the three plane-translation method types, it builds a new horizontal
        /// adjustment from the result, wrapping the stored radians in Radian. Otherwise, e.g. for
        /// the constant method, the current system's horizontal adjustment is kept unchanged.
        /// </summary>
        private HorizontalAdjustment GetHorizontalAdjustment(ICrs coordSys)
        {
            if (calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_method)
                || calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_and_constant_method)
                || calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_and_incline_plane_method))
                return new HorizontalAdjustment(
                    calcResultParam.horizontalAdjust.OriginNorth,
                    calcResultParam.horizontalAdjust.OriginEast,
                    calcResultParam.horizontalAdjust.TranslationNorth,
                    calcResultParam.horizontalAdjust.TranslationEast,
                    new Radian(calcResultParam.horizontalAdjust.Rotation),
                    calcResultParam.horizontalAdjust.ScaleFactor);
            else
                return coordSys.HorizAdjustment;
        }

        /// <summary>
        /// Constant-only methods use the single-value constructor. Inclined-plane methods pass the
        /// origin, the raw slopes and the constant. Plane translation alone keeps the current
        /// vertical adjustment.
        /// </summary>
        private VerticalAdjustment GetVerticalAdjustment(ICrs coordSys)
        {
            if (calcResultParam.calcType == this.Resources.GetString(Resource.String.constant_method)
                || calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_and_constant_method))
                return new VerticalAdjustment(calcResultParam.verticalAdjust.Constant);
            else if (calcResultParam.calcType == this.Resources.GetString(Resource.String.inclined_plane_method)
                || calcResultParam.calcType == this.Resources.GetString(Resource.String.plane_translation_and_incline_plane_method))
                return new VerticalAdjustment(
                    calcResultParam.verticalAdjust.OriginNorth,
                    calcResultParam.verticalAdjust.OriginEast,
                    calcResultParam.verticalAdjust.SlopeNorth,
                    calcResultParam.verticalAdjust.SlopeEast,
                    calcResultParam.verticalAdjust.Constant);
            else
                return coordSys.VertAdjustment;
        }

        /// <summary>
        /// For each point pair, the target point (Item2) is looked up as a geo feature by its Id.
        /// The point is then transformed between the new system and DefaultCrs, written back into
        /// the feature and persisted. Item1 points are not touched.
        /// </summary>
        private void UpdateTargetPoints(ICrs crs)
        {
            for (int i = 0; i < jobPoco.PointPairList.Count; i++)
            {
                PointPoco point = jobPoco.PointPairList[i].Item2;
                IGeoFeature feature = PlateauService.dataService.GetGeoFeature(point.Id);
                PlateauService.dataService.TransformPointCoordinate(point, crs, PlateauService.coordSysService.DefaultCrs, true);
                PlateauService.dataService.SetGeoFeature(feature, point);
                PlateauService.dataService.UpdateGeoFeature(feature);
            }
        }

        /// <summary>
        /// Registered after base.Initialize and unregistered in DestroyEvents; the filter matches
        /// only the CloseSiteCalibration action that apply_Click sends.
        /// </summary>
        private void InitReceiver()
        {
            closeReceiver = new ActionReceiver((context, intent) => { CloseHandler(context, intent); });
            IntentFilter intentFilter = new IntentFilter(AtomBroadcastCode.CloseSiteCalibration);
            this.RegisterReceiver(closeReceiver, intentFilter);
        }

        /// <summary>
        /// The context and intent are ignored; any matching broadcast closes the screen.
        /// </summary>
        private void CloseHandler(Context context, Intent intent)
        {
            HideAndClose();
        }
    }
}
