/*
 * Shows the active job's calibration point pairs in a list, lets the user edit or delete a pair,
 * and runs a site calibration over them. InitConfig loads the job into jobPoco and its coordinate
 * system into crs, and fills Datas from the job's pair list, which the list adapter displays. A
 * long click offers edit, which opens another screen and reloads everything when that screen
 * returns OK. It also offers delete, which removes the pair from both the job and Datas at the
 * same index. The calculate button needs at least two pairs; it rewrites each source point's
 * north, east and elevation from its latitude, longitude and height through a working coordinate
 * system, sends the pairs to the calculator and passes the result to the result screen as JSON. A
 * broadcast receiver registered at initialization closes the screen on request and is unregistered
 * with the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using Newtonsoft.Json;
using Trimble.Ssi.Tiger.Portable.Model;
using Services.Pcl.Poco;
using Trimble.Ems.Lsi;
using Trimble.Ssi.Interfaces.Common.Portable.Dal;
using Trimble.Ssi.Core.Portable.Utils.Exception;
using Base.Droid.Activities;
using Java.Lang;
using Trimble.Ems.Calculation;

using App.Droid.Adapters;
using App.Droid.Methods;
using App.Droid.Utils;

namespace App.Droid.Activities
{
    /// <summary>
    /// The screen is locked to portrait, and the listed configuration changes are handled without
    /// Android recreating the activity, so the loaded job, crs and list survive a rotation or
    /// locale change.
    /// </summary>
    [Activity(Label = "CalculationPointPairActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Locale | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize | global::Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class SiteCalibrationPointPairActivity : AtomBaseActivity
    {
        /// <summary>
        /// Rows shown by the list. They are filled from jobPoco.PointPairList with AddRange, so
        /// they hold the same tuple and point objects in the same order. Delete relies on that to
        /// remove by one shared index.
        /// </summary>
        private List<Tuple<PointPoco, PointPoco>> datas = new List<Tuple<PointPoco, PointPoco>>();
        private ListView pointPairTable;
        private ListViewPointPairListAdapter pointPairTableAdapter;
        private Button calc;

        private JobPoco jobPoco;
        /// <summary>
        /// Working coordinate system. It is resolved in InitConfig and may be replaced by a derived
        /// system in TransformPointPairList before each calculation.
        /// </summary>
        private Trimble.Ems.Lsi.ICrs crs;

        /// <summary>
        /// Navigation parameter read from the intent. Its calcType string decides the ControlRange
        /// given to every pair in ConvertToCalibrationPointPair.
        /// </summary>
        public CalcPointPairParam calcPointPairParam;

        /// <summary>
        /// Listens for the close-site-calibration broadcast. It is created and registered in
        /// InitReceiver and unregistered in DestroyEvents.
        /// </summary>
        private ActionReceiver closeReceiver;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.CalcPointPairActivity);
        }

        protected override void Initialize()
        {
            // The caller passes the parameter as JSON under NavToKey, and it is parsed before base
            // initialization runs.
            calcPointPairParam = JsonConvert.DeserializeObject<CalcPointPairParam>(Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));

            base.Initialize();

            InitReceiver();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (base.ActionBar != null)
            {
                // Refreshed on every resume so the title reflects the job that is active at that
                // moment.
                AtomActionBarMethods.SetTitle(base.ActionBar, Resources.GetString(Resource.String.site_calibration_status_bar_title), PlateauService.jobService.ActiveJob ?? null);
            }
        }

        protected override void DestroyEvents()
        {
            // Each handler is detached only if its view was found, and the receiver is
            // unregistered only if it was created, so teardown tolerates a partly initialized
            // screen.
            if (pointPairTable != null)
            {
                pointPairTable.ItemLongClick -= pointPairTable_ItemLongClick;
            }
            if (calc != null)
            {
                calc.Click -= calc_Click;
            }
            if (closeReceiver != null)
            {
                UnregisterReceiver(closeReceiver);
            }
        }

        protected override void DestroyObjects()
        {
            return;
        }

        protected override void FindViews()
        {
            pointPairTable = Base.Droid.Methods.BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.flvs_4);
            // The adapter is built over the Datas list itself. Later changes to that list become
            // visible after NotifyDataSetChanged.
            pointPairTableAdapter = new ListViewPointPairListAdapter(this, this.Datas);
            pointPairTable.Adapter = pointPairTableAdapter;

            calc = Base.Droid.Methods.BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.est_2);
        }

        protected override void InitFields()
        {

        }

        protected override void InitConfig()
        {
            // crs is looked up only when the job's coordinate system exists or has neither datum
            // nor projection; otherwise it stays unset.
            jobPoco = PlateauService.jobService.GetActiveJob();
            if (jobPoco != null && (AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys) || AtomValidateMethods.IsNoDatumNoProjection(jobPoco.CoordSys)))
            {
                this.crs = PlateauService.coordSysService.GetCoordSys(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName);
            }
            if (jobPoco != null)
            {
                this.Datas.AddRange(jobPoco.PointPairList);
            }
            // Uses the adapter created in FindViews, so this needs FindViews to have run first.
            this.pointPairTableAdapter.NotifyDataSetChanged();
        }

        protected override void InitViews()
        {
            pointPairTable.ItemLongClick += pointPairTable_ItemLongClick;
            calc.Click += calc_Click;
        }

        private void pointPairTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            var context = this;
            var actionNames = new List<string>() { Resources.GetString(Resource.String.edit), Resources.GetString(Resource.String.delete) };
            var actions = new List<Action>()
			{
				()=>{
				    try
				    {
                        // Edit opens the pair editor with the clicked row index. The reply arrives
                        // in OnActivityResult under site_calibration_pair_modify, which reloads
                        // the list.
                        var intent = new Intent(this, typeof(SiteCalibrationActivity));
                        intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new SiteCalibrationParam() { typeActivity = this.GetType(), type = Base.Droid.Utils.OperationType.Edit, index = e.Position }));
                        StartActivityForResult(intent, AtomRequestCode.site_calibration_pair_modify);
                    }
                    catch (System.Exception ex)
                    {
                        Trimble.Ems.Cross.Log.Logger<SiteCalibrationPointPairActivity>(this).Error(ex.ToString());
                    }
				},
				()=>{
				    try
				    {
				        // The job's list is changed and saved before the displayed list, and both
				        // are cut at e.Position. This keeps them aligned because Datas was filled
				        // from the same list in the same order.
				        jobPoco.PointPairList.RemoveAt(e.Position);
                        PlateauService.jobService.Save(jobPoco);
                        this.Datas.RemoveAt(e.Position);
                        this.pointPairTableAdapter.NotifyDataSetChanged();
                    }
                    catch (System.Exception ex)
                    {
                        Trimble.Ems.Cross.Log.Logger<SiteCalibrationPointPairActivity>(this).Error(ex.ToString());
                    }
				}
			};
            // Shows both choices in one dialog; the action at the same index as the tapped name is
            // run.
            Base.Droid.Methods.BasePopupMethods.AlertSelect(context, actionNames, actions, base.Resources.GetString(Resource.String.status_bar_tip), null);
        }

        private void calc_Click(object sender, EventArgs e)
        {
            try
            {
                // One pair is not enough for a calibration. Stopping here also makes sure
                // PointPairList[0] exists for TransformPointPairList.
                if (jobPoco.PointPairList.Count < 2)
                {
                    Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.site_calibration_min_pairs_num_promp);
                    return;
                }

                // TransformPointPairList has already shown its own alert when it returns false, so
                // this just stops.
                if (!this.TransformPointPairList())
                {
                    return;
                }

                // Pairs go to the calculator only after their source points have been rewritten
                // into local north, east and elevation by the step above.
                var result = PlateauService.calculateService.CalibratorCalculate(this.ConvertToCalibrationPointPair());
                if (result == null)
                {
                    Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.site_calibration_result_calc_failed_promp);
                    return;
                }

                var param = new CalcResultParam();
                param.horizontalAdjust = new HorizontalAdjustmentNav();
                param.horizontalAdjust.OriginNorth = result.HorOriginNorth;
                param.horizontalAdjust.OriginEast = result.HorOriginEast;
                param.horizontalAdjust.Rotation = result.Rotation;
                param.horizontalAdjust.ScaleFactor = result.Scale;
                param.horizontalAdjust.TranslationNorth = result.TransNorth;
                param.horizontalAdjust.TranslationEast = result.TransEast;
                param.verticalAdjust = new VerticalAdjustmentNav();
                param.verticalAdjust.OriginNorth = result.VertOriginNorth;
                param.verticalAdjust.OriginEast = result.VertOriginEast;
                param.verticalAdjust.SlopeNorth = result.SlopeNorth;
                param.verticalAdjust.SlopeEast = result.SlopeEast;
                param.verticalAdjust.Constant = result.ConstantAdjustment;
                param.ResidualRms = new NavResidualRms();
                // Keeps only the residual values, in the order the calculator returned them.
                param.ResidualRms.Reziduals = result.Residuals.Select(x => x.Residual).ToList();
                param.ResidualRms.RMS = result.RMS;

                // The result screen reads the method the calculator used: plane translation with a
                // constant height shift for fewer than three pairs, with an inclined plane otherwise.
                param.calcType = this.Resources.GetString(jobPoco.PointPairList.Count < 3 ? Resource.String.plane_translation_and_constant_method : Resource.String.plane_translation_and_incline_plane_method);

                param.typeActivity = this.GetType();

                var intent = new Intent(this, typeof(SiteCalibrationResultActivity));
                // With ClearTop and SingleTop, an existing result screen in the back stack is
                // brought forward, and the screens above it are removed rather than a second copy
                // being stacked.
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                this.StartActivity(intent);
            }
            catch (System.Exception ex)
            {
                // Any exception in the steps above is logged and reported to the user with the
                // same message as a null result.
                Trimble.Ems.Cross.Log.Logger<SiteCalibrationPointPairActivity>(this).Error(ex.ToString());
                Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.site_calibration_result_calc_failed_promp);
            }
        }

        private List<CalibrationPointPair> ConvertToCalibrationPointPair()
        {
            var controlRange = ControlRange.Both;
            // Maps the chosen method string to ControlRange. hairvertical gives Horizontal.
            // helixtonly or auto gives Vertical. sixparm or threeparm gives Both. Any other string
            // keeps the initial Both.
            if (this.calcPointPairParam.calcType == this.Resources.GetString(Resource.String.hairvertical))
            {
                controlRange = ControlRange.Horizontal;
            }
            else if (this.calcPointPairParam.calcType == this.Resources.GetString(Resource.String.helixtonly) || this.calcPointPairParam.calcType == this.Resources.GetString(Resource.String.auto))
            {
                controlRange = ControlRange.Vertical;
            }
            else if (this.calcPointPairParam.calcType == this.Resources.GetString(Resource.String.sixparm) || this.calcPointPairParam.calcType == this.Resources.GetString(Resource.String.threeparm))
            {
                controlRange = ControlRange.Both;
            }

            // Builds one CalibrationPointPair per job pair, in the same order. Item1 is the source
            // and Item2 the target; each carries both its geodetic and its local values. Every
            // pair is marked in use and shares the one ControlRange.
            return jobPoco.PointPairList.Select(x => new CalibrationPointPair()
            {
                PointSource = new CalibrationPoint()
                {
                    Lat = x.Item1.Latitude,
                    Lon = x.Item1.Longitude,
                    Height = x.Item1.Height,
                    North = x.Item1.North,
                    East = x.Item1.East,
                    Elev = x.Item1.Elevation
                },
                PointTarget = new CalibrationPoint()
                {
                    Lat = x.Item2.Latitude,
                    Lon = x.Item2.Longitude,
                    Height = x.Item2.Height,
                    North = x.Item2.North,
                    East = x.Item2.East,
                    Elev = x.Item2.Elevation
                },
                ControlRange = controlRange,
                IsInUse = true
            }).ToList();
        }


        /// <summary>
        /// 如果当前Job的使用的坐标系只有椭球和大地基准，需要补充出一对点使用该Job中的点（由组件完成三维投影）。
        /// 将点对列表中的点从LLH坐标系TransformPointPair到北东坐标系
        /// </summary>
        private bool TransformPointPairList()
        {
            // With no datum and no projection there is no grid to project through. A transverse
            // Mercator projection is built instead: its first four default parameter values are
            // overwritten with the first pair's source latitude and longitude and its target north
            // and east. The datum, geoid, shift grid and adjustments are taken over from the
            // current crs.
            if (AtomValidateMethods.IsNoDatumNoProjection(jobPoco.CoordSys))
            {
                var desc = PlateauService.coordSysService.GetParamDescsByType(ProjectionTypes.TransverseMercator);
                var value = PlateauService.coordSysService.GetDefaultParamValue(desc);
                value[0] = jobPoco.PointPairList[0].Item1.Latitude;
                value[1] = jobPoco.PointPairList[0].Item1.Longitude;
                value[2] = jobPoco.PointPairList[0].Item2.North;
                value[3] = jobPoco.PointPairList[0].Item2.East;
                crs = PlateauService.coordSysService.CreateCoordSysOnly(
                     new Random().Next().ToString(System.Globalization.CultureInfo.InvariantCulture)
                    , crs.Datum
                    , crs.Geoid
                    , crs.ShiftGrid
                    , new Trimble.Ems.Lsi.Projection(ProjectionTypes.TransverseMercator, desc, value, null, null)
                    , crs.HorizAdjustment
                    , crs.VertAdjustment);
                // If creating the system fails, the alert is shown and false is returned, and no
                // point is rewritten.
                if (crs == null)
                {
                    Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.tiger_check_point_failed_create_crs);
                    return false;
                }

            }
            else if (crs.HorizAdjustment != Trimble.Ems.Lsi.HorizontalAdjustment.None || crs.VertAdjustment != Trimble.Ems.Lsi.VerticalAdjustment.None)
            {
                crs = PlateauService.coordSysService.CreateCoordSysOnly(
                         new Random().Next().ToString(System.Globalization.CultureInfo.InvariantCulture)
                        , crs.Datum
                        , crs.Geoid
                        , crs.ShiftGrid
                        , crs.Projection
                        , Trimble.Ems.Lsi.HorizontalAdjustment.None
                        , Trimble.Ems.Lsi.VerticalAdjustment.None);

                if (crs == null)
                {
                    Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.tiger_check_point_failed_create_crs);
                    return false;
                }
            }



            // Only each pair's source point is rewritten here. The change is made in place on the
            // job's objects, which Datas also holds, and the job is not saved.
            for (int i = 0; i < jobPoco.PointPairList.Count; i++)
            {
                TransformPointPairLLH2NEE(jobPoco.PointPairList[i].Item1);
            }
            return true;
        }

        private void TransformPointPairLLH2NEE(PointPoco point)
        {
            // Input order is latitude, longitude and height in degrees. Output order is north,
            // east and elevation, as the assignments below read it.
            var neeArray = PlateauService.coordSysService.Transform(crs, new double[] { point.Latitude, point.Longitude, point.Height }, CoordinateTypes.LatLongDegrees, CoordinateTypes.Local);
            point.North = neeArray[0];
            point.East = neeArray[1];
            point.Elevation = neeArray[2];
        }

        /// <summary>
        /// Returns a new list in which both points of each pair are re-expressed as NorthEast
        /// points in the local system of coor, and the input points are left unchanged. NorthEast
        /// points are first taken from local to latitude and longitude through crs. LatLon points
        /// go straight through coor. Grid points go through DefaultCrs for the first point and crs
        /// for the second. Any other coordinate type keeps its zero-filled array, giving a point at
        /// 0, 0, 0.
        /// </summary>
        List<Tuple<PointPoco, PointPoco>> GetNEEListByCoor(List<Tuple<PointPoco, PointPoco>> list, ICrs coor)
        {
            try
            {
                var listAfterTransform = new List<Tuple<PointPoco, PointPoco>>();
                foreach (var item in list)
                {
                    double[] firstTxyz = new double[3];
                    double[] lastTxyz = new double[3];
                    if (item.Item1.CoordinateType == Trimble.Ems.Definition.CoordinateType.NorthEast)
                    {
                        double[] array0 = PlateauService.coordSysService.Transform(crs, new double[] { item.Item1.North, item.Item1.East, item.Item1.Elevation }, Trimble.Ems.Lsi.CoordinateTypes.Local, CoordinateTypes.LatLongDegrees);
                        firstTxyz = PlateauService.coordSysService.Transform(coor, new double[] { array0[0], array0[1], array0[2] }, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees, Trimble.Ems.Lsi.CoordinateTypes.Local);
                    }
                    else if (item.Item1.CoordinateType == Trimble.Ems.Definition.CoordinateType.LatLon)
                    {
                        firstTxyz = PlateauService.coordSysService.Transform(coor, new double[] { item.Item1.Latitude, item.Item1.Longitude, item.Item1.Height }, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees, Trimble.Ems.Lsi.CoordinateTypes.Local);
                    }
                    else if (item.Item1.CoordinateType == Trimble.Ems.Definition.CoordinateType.Grid)
                    {
                        double[] array0 = PlateauService.coordSysService.Transform(PlateauService.coordSysService.DefaultCrs, new double[] { item.Item1.X, item.Item1.Y, item.Item1.Z }, Trimble.Ems.Lsi.CoordinateTypes.Grid, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees);
                        firstTxyz = PlateauService.coordSysService.Transform(coor, new double[] { array0[0], array0[1], array0[2] }, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees, Trimble.Ems.Lsi.CoordinateTypes.Local);
                    }

                    if (item.Item2.CoordinateType == Trimble.Ems.Definition.CoordinateType.NorthEast)
                    {
                        double[] array0 = PlateauService.coordSysService.Transform(crs, new double[] { item.Item2.North, item.Item2.East, item.Item2.Elevation }, Trimble.Ems.Lsi.CoordinateTypes.Local, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees);
                        lastTxyz = PlateauService.coordSysService.Transform(coor, new double[] { array0[0], array0[1], array0[2] }, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees, Trimble.Ems.Lsi.CoordinateTypes.Local);
                    }
                    else if (item.Item2.CoordinateType == Trimble.Ems.Definition.CoordinateType.LatLon)
                    {
                        lastTxyz = PlateauService.coordSysService.Transform(coor, new double[] { item.Item2.Latitude, item.Item2.Longitude, item.Item2.Height }, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees, Trimble.Ems.Lsi.CoordinateTypes.Local);
                    }
                    else if (item.Item2.CoordinateType == Trimble.Ems.Definition.CoordinateType.Grid)
                    {
                        double[] array0 = PlateauService.coordSysService.Transform(crs, new double[] { item.Item2.X, item.Item2.Y, item.Item2.Z }, Trimble.Ems.Lsi.CoordinateTypes.Grid, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees);
                        lastTxyz = PlateauService.coordSysService.Transform(coor, new double[] { array0[0], array0[1], array0[2] }, Trimble.Ems.Lsi.CoordinateTypes.LatLongDegrees, Trimble.Ems.Lsi.CoordinateTypes.Local);
                    }
                    listAfterTransform.Add(new Tuple<PointPoco, PointPoco>(
                        new PointPoco()
                        {
                            North = firstTxyz[0],
                            East = firstTxyz[1],
                            Elevation = firstTxyz[2],
                            CoordinateType = Trimble.Ems.Definition.CoordinateType.NorthEast
                        },
                        new PointPoco()
                        {
                            North = lastTxyz[0],
                            East = lastTxyz[1],
                            Elevation = lastTxyz[2],
                            CoordinateType = Trimble.Ems.Definition.CoordinateType.NorthEast
                        }));
                }
                return listAfterTransform;
            }
            catch(System.Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<SiteCalibrationPointPairActivity>(this).Error(ex.ToString());
                // On any failure the error is logged and null is returned instead of a partial
                // list.
                return null;
            }
        }

        public List<Tuple<PointPoco, PointPoco>> Datas
        {
            set
            {
                // Replaces only the field. The adapter still refers to the list it was given in
                // FindViews.
                datas = value;
            }
            get
            {
                return datas;
            }
        }

        private void InitReceiver()
        {
            closeReceiver = new ActionReceiver(CloseHandler);
            // Registered in Initialize and unregistered in DestroyEvents, so the broadcast can
            // close this screen while it is active.
            IntentFilter filter = new IntentFilter(AtomBroadcastCode.CloseSiteCalibration);
            this.RegisterReceiver(closeReceiver, filter);
        }

        private void CloseHandler(Context context, Intent intent)
        {
            HideAndClose();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Only a successful return from the pair editor triggers a reload. The active job
                // is fetched again and Datas is cleared and refilled, so the list matches what the
                // editor saved.
                if (requestCode == AtomRequestCode.site_calibration_pair_modify && resultCode == Android.App.Result.Ok)
                {
                    jobPoco = PlateauService.jobService.GetActiveJob();
                    this.Datas.Clear();
                    this.Datas.AddRange(jobPoco.PointPairList);
                    this.pointPairTableAdapter.NotifyDataSetChanged();
                }
            }
            catch (System.Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<SiteCalibrationPointPairActivity>(this).Error(ex.ToString());
            }
        }
    }
}
