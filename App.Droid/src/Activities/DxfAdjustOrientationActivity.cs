/*
 * Lets the user match survey points to DXF drawing points and, from those matches, rotate and
 * shift a DXF layer's geometry into a separate adjust layer. Two GetElementFragment panels feed
 * LoadPoint: the left panel picks survey points and the right panel picks DXF points. Add_Click
 * collects left/right pairs into pointPairs. Once two or more pairs exist it derives azimuth,
 * north and east offsets from the first two pairs into the shared dxfConfiguration. It then runs
 * AdjustOrientation on a background task, which rewrites every supported feature through
 * CalcAdjustPoint. The result is either returned to the calling activity or opened in MapActivity
 * for preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.Utils;
using Base.Droid.Methods;
using App.Droid.Methods;
using Trimble.Ems.Cross;
using Services.Pcl.Services;
using Trimble.Ems.Geometries;
using Services.Pcl.Utils;
using Services.Pcl.Poco;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Base.Droid.CustomViews;
using Newtonsoft.Json;
using Android.Graphics.Drawables;
using Android.Graphics;
using App.Droid.Fragments;
using Utils.Pcl;
using App.Droid.Adapters;

namespace App.Droid.Activities
{
    /// <summary>
    /// Because the listed configuration changes are handled by the activity itself, Android does
    /// not restart it on keyboard, orientation or screen-size changes, so the in-memory point pairs
    /// and edit state survive them.
    /// </summary>
    [Activity(Label = "DxfAdjustOrientationActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenLayout | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.SmallestScreenSize)]
    public class DxfAdjustOrientationActivity : AtomBaseActivity
    {
        /// <summary>
        /// Read-only display of the currently loaded left (survey-side) point; Add_Click validates
        /// these text fields rather than the point objects.
        /// </summary>
        TextView pointNameLeft;
        DistanceTextView northLeft;
        DistanceTextView eastLeft;
        DistanceTextView elevationLeft;

        /// <summary>
        /// Display of the currently loaded right (DXF-side) point, filled by LoadPoint with isLeft
        /// false.
        /// </summary>
        TextView pointNameRight;
        DistanceTextView northRight;
        DistanceTextView eastRight;
        DistanceTextView elevationRight;

        /// <summary>
        /// The button's text doubles as the screen mode: Add collects pairs, while Edit either
        /// saves an edited pair or starts the adjustment.
        /// </summary>
        Button add;

        ListView pointPairList;
        ListViewDxfPointPairListAdapter pointPairTableAdapter;

        JobPoco jobPoco;
        ICrs crs;
        /// <summary>
        /// These hold the objects most recently passed to LoadPoint, not copies, so a stored pair
        /// shares its points with the fragment that supplied them.
        /// </summary>
        PointPoco pointLeft;
        PointPoco pointRight;
        /// <summary>
        /// Position of the pair last long-clicked; Add_Click overwrites this entry when IsEditMode
        /// is true.
        /// </summary>
        int indexSelected;

        /// <summary>
        /// Each tuple is (survey point, DXF point); the list object is shared with the adapter, so
        /// it is mutated in place and followed by NotifyDataSetChanged.
        /// </summary>
        List<Tuple<PointPoco, PointPoco>> pointPairs;
        /// <summary>
        /// Carries the DXF configuration in and out; its dxfConfiguration is filled with the
        /// adjustment values and serialized back to the caller or to MapActivity.
        /// </summary>
        DxfAdjustOrientationParam dxfAdjustOrientationParam;

        ProgressDialogView progress;

        /// <summary>
        /// Set on the background task by AdjustOrientation and read afterwards on the UI-side
        /// continuation and in Close.
        /// </summary>
        IDataSetMetadata adjustLayer;

        FrameLayout leftPointContainer;
        GetElementFragment leftPointFragment;

        FrameLayout rightPointContainer;
        GetElementFragment rightPointFragment;

        /// <summary>
        /// Backing field for IsEditMode; always set through the property so the left fragment's
        /// IsDefineEdit stays in step.
        /// </summary>
        bool isEditMode;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.DxfAdjustOrientation);
        }

        protected override void Initialize()
        {
            // The parameter must be deserialized here because InitGetElementFragmentEndPoint reads
            // dxfAdjustOrientationParam.dxfConfiguration when it builds the right fragment.
            dxfAdjustOrientationParam = JsonConvert.DeserializeObject<DxfAdjustOrientationParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (ActionBar != null)
            {
                // The title is set on every resume, using the active job passed alongside the
                // title string.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.txtDxfOrientationTitle), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            // Handlers are detached only for objects that were created, since a failure in
            // InitConfig leaves the fragments null.
            if (leftPointFragment != null)
            {
                leftPointFragment.OnLoadPoint -= LeftPointFragment_OnLoadPoint;
                leftPointFragment.OnGetEditPoint -= LeftPointFragment_OnGetEditPoint;
            }

            if (rightPointFragment != null)
            {
                rightPointFragment.OnLoadPoint -= RightPointFragment_OnLoadPoint;
            }

            if (add != null)
            {
                add.Click -= Add_Click;
            }

            if (pointPairList != null)
            {
                pointPairList.ItemLongClick -= PointPairList_ItemLongClick;
            }
        }

        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                // The progress dialog is dismissed so it does not outlive the activity if a
                // background adjustment is still running.
                progress.Dismiss();
            }
        }

        protected override void FindViews()
        {
            pointNameLeft = FindViewById<TextView>(viewList, this, Resource.Id.tvStartPointName);
            northLeft = FindViewById<DistanceTextView>(viewList, this, Resource.Id.etStartPointNorth);
            eastLeft = FindViewById<DistanceTextView>(viewList, this, Resource.Id.etStartPointEast);
            elevationLeft = FindViewById<DistanceTextView>(viewList, this, Resource.Id.etStartPointElevation);

            pointNameRight = FindViewById<TextView>(viewList, this, Resource.Id.tvEndPointName);
            northRight = FindViewById<DistanceTextView>(viewList, this, Resource.Id.etEndPointNorth);
            eastRight = FindViewById<DistanceTextView>(viewList, this, Resource.Id.etEndPointEast);
            elevationRight = FindViewById<DistanceTextView>(viewList, this, Resource.Id.etEndPointElevation);

            add = FindViewById<Button>(viewList, this, Resource.Id.add);

            pointPairList = FindViewById<ListView>(viewList, this, Resource.Id.pointPairList);
        }

        protected override void InitFields()
        {
            // One dialog instance is reused for every adjustment run, shown after the task is
            // started and dismissed in its continuation.
            progress = new ProgressDialogView(this, Resource.String.txtPleaseWait, true, false, null, false, false,100,1,false);
            pointLeft = new PointPoco();
            pointRight = new PointPoco();
            pointPairs = new List<Tuple<PointPoco, PointPoco>>();
            pointPairTableAdapter = new ListViewDxfPointPairListAdapter(this, pointPairs);
            // The adapter shares the same pointPairs list, so later Add and Remove calls only need
            // NotifyDataSetChanged.
            pointPairList.Adapter = pointPairTableAdapter;
        }

        protected override void InitConfig()
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                bool useGeodetic = true;
                // GetCrs takes useGeodetic by reference; the value it leaves there is not read
                // afterwards, and only the returned CRS is kept for geometry conversion.
                crs = AtomMiscMethods.GetCrs(jobPoco, ref useGeodetic);

                // If GetActiveJob or GetCrs throws, neither fragment is created and the exception
                // is only logged.
                InitGetElementFragmentStartPoint();
                InitGetElementFragmentEndPoint();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the survey-side picker: it selects points for overlap survey and exposes the
        /// current left point through OnGetEditPoint so the fragment can edit it.
        /// </summary>
        private void InitGetElementFragmentStartPoint()
        {
            leftPointContainer = FindViewById<FrameLayout>(viewList, this, Resource.Id.getStartPointGetElementFragmentContainer);
            if (leftPointContainer != null)
            {
                leftPointFragment = new GetElementFragment();
                leftPointFragment.JobPoco = jobPoco;
                leftPointFragment.SurveyPurpose = SurveyPurpose.SelectOverlapSurvey;
                leftPointFragment.ElementType = AtomElementType.Point;
                leftPointFragment.OnLoadPoint += LeftPointFragment_OnLoadPoint;
                leftPointFragment.OnGetEditPoint += LeftPointFragment_OnGetEditPoint;
                // This map mode lets the map return a point picked for the DXF adjustment into
                // this left fragment.
                leftPointFragment.MapOperationType = MapOperationType.SelectGeometryForDxfAdjust;

                FragmentTransaction trans = FragmentManager.BeginTransaction();
                trans.Replace(Resource.Id.getStartPointGetElementFragmentContainer, leftPointFragment);
                trans.Commit();
            }
        }

        /// <summary>
        /// Builds the DXF-side picker: Define and Measure are hidden and the map shows the DXF
        /// configured in the parameter, so points can only be chosen from the drawing.
        /// </summary>
        private void InitGetElementFragmentEndPoint()
        {
            rightPointContainer = FindViewById<FrameLayout>(viewList, this, Resource.Id.getEndPointGetElementFragmentContainer);
            if (rightPointContainer != null)
            {
                rightPointFragment = new GetElementFragment();
                rightPointFragment.JobPoco = jobPoco;
                rightPointFragment.SurveyPurpose = SurveyPurpose.SelectOverlapSurvey;
                rightPointFragment.ElementType = AtomElementType.Point;
                rightPointFragment.OnLoadPoint += RightPointFragment_OnLoadPoint;
                rightPointFragment.DefineVisibility = false;
                rightPointFragment.MeasureVisibility = false;
                rightPointFragment.MapOperationType = MapOperationType.SelectDxf;
                rightPointFragment.ViewPointsType = ViewPointsType.ViewAndSelectDxf;
                rightPointFragment.DxfConfiguration = dxfAdjustOrientationParam.dxfConfiguration;

                FragmentTransaction trans = FragmentManager.BeginTransaction();
                trans.Replace(Resource.Id.getEndPointGetElementFragmentContainer, rightPointFragment);
                trans.Commit();
            }
        }

        protected override void InitViews()
        {
            add.Click += Add_Click;
            pointPairList.ItemLongClick += PointPairList_ItemLongClick;
        }

        /// <summary>
        /// Implements both modes of the shared button; all exceptions are logged and swallowed, so
        /// a failure leaves the screen unchanged.
        /// </summary>
        private void Add_Click(object sender, EventArgs e)
        {
            try
            {
                // The mode is decided by comparing the button text with localized resource
                // strings, so every text change elsewhere in this class effectively changes mode.
                if(add.Text == Resources.GetString(Resource.String.txtOverlapAdd))
                {
                    // All six coordinates must be present and numeric; the left and right fields
                    // are only filled by LoadPoint, so this check ensures both sides were loaded
                    // after the last ClearPoint.
                    if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(northLeft.DistanceText) || BaseValidateMethods.IsNullWhiteSpaceOrNaN(eastLeft.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(elevationLeft.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(northRight.DistanceText) || BaseValidateMethods.IsNullWhiteSpaceOrNaN(eastRight.DistanceText)
                    || BaseValidateMethods.IsNullWhiteSpaceOrNaN(elevationRight.DistanceText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.txtMissingPointLocationWarning);
                        return;
                    }

                    // The pair stores references to pointLeft and pointRight; ClearPoint only
                    // empties the text fields, and the next LoadPoint replaces the references
                    // rather than changing these objects.
                    pointPairs.Add(new Tuple<PointPoco, PointPoco>(pointLeft, pointRight));
                    pointPairTableAdapter.NotifyDataSetChanged();
                    BasePopupMethods.ToastShow(this, Resource.String.addOverlappingSuccess, ToastLength.Short);

                    ClearPoint();

                    // Two pairs are the minimum needed to compute an azimuth on each side, so the
                    // button switches to Edit (run adjustment) from that point on.
                    if(pointPairs.Count >= 2)
                    {
                        add.Text = Resources.GetString(Resource.String.txtEdit);
                    }
                }
                else if(add.Text == Resources.GetString(Resource.String.txtEdit))
                {
                    if (IsEditMode)
                    {
                        // Replaces the long-clicked pair with whatever is now loaded in the two
                        // panels, then returns the button text to the mode matching the pair
                        // count.
                        pointPairs[indexSelected] = new Tuple<PointPoco, PointPoco>(pointLeft, pointRight);
                        pointPairTableAdapter.NotifyDataSetChanged();

                        if (pointPairs.Count >= 2)
                        {
                            add.Text = Resources.GetString(Resource.String.txtEdit);
                        }
                        else
                        {
                            add.Text = Resources.GetString(Resource.String.txtOverlapAdd);
                        }

                        IsEditMode = false;
                    }
                    else
                    {
                        // Only the first two pairs are used. The survey-side azimuth from pair 0
                        // to pair 1 minus the DXF-side azimuth gives the rotation. For example,
                        // azimuths of 90 and 80 give an azimuthAdjust of 10, in whatever angle
                        // unit CalcAzimuthByTwoPoints returns.
                        double azimuthLeft = PlateauService.cogoService.CalcAzimuthByTwoPoints(pointPairs[0].Item1, pointPairs[1].Item1);
                        double azimuthRight = PlateauService.cogoService.CalcAzimuthByTwoPoints(pointPairs[0].Item2, pointPairs[1].Item2);
                        dxfAdjustOrientationParam.dxfConfiguration.azimuthAdjust = azimuthLeft - azimuthRight;
                        // The shift is taken from pair 0 alone. If the survey point is N 1000, E
                        // 500 and the DXF point is N 200, E 100, then northAdjust is 800 and
                        // eastAdjust is 400.
                        dxfAdjustOrientationParam.dxfConfiguration.northAdjust = pointPairs[0].Item1.North - pointPairs[0].Item2.North;
                        dxfAdjustOrientationParam.dxfConfiguration.eastAdjust = pointPairs[0].Item1.East - pointPairs[0].Item2.East;
                        // The DXF point of pair 0 becomes the pivot that CalcAdjustPoint measures
                        // every feature from.
                        dxfAdjustOrientationParam.dxfConfiguration.pointAdjust = pointPairs[0].Item2;
                        dxfAdjustOrientationParam.dxfConfiguration.orientation = DxfOrientation.Adjusted;

                        // Both confirm callbacks run the same background adjustment. The first
                        // returns the configuration to the calling activity. The second, paired
                        // with the preview string, opens MapActivity and keeps this screen open.
                        BasePopupMethods.AlertConfirm(this, Resource.String.adjustLocationQuestion, Resource.String.adjusted_orientation_success
                            , () =>
                            {
                                // The adjustment reads and writes whole datasets, so it runs on a
                                // thread-pool task while the progress dialog is shown.
                                System.Threading.Tasks.Task.Factory.StartNew(() =>
                                {
                                    AdjustOrientation();
                                })
                                    .ContinueWith((x) =>
                                    {
                                        progress.Dismiss();

                                        // IsCompleted is also true for faulted tasks, so the
                                        // status check is what separates success. Errors caught
                                        // inside SaveGeometriesToAdjustLayer still count as
                                        // RanToCompletion.
                                        if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                                        {
                                            if (adjustLayer != null)
                                            {
                                                // Recording the layer id here matters for Close: a
                                                // non-zero dataSetIdAdjust keeps the adjust layer
                                                // instead of deleting it.
                                                dxfAdjustOrientationParam.dxfConfiguration.dataSetIdAdjust = adjustLayer.Id;
                                            }

                                            Intent returnOrientationIntent = new Intent(this, dxfAdjustOrientationParam.typeActivity);
                                            returnOrientationIntent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(dxfAdjustOrientationParam.dxfConfiguration));
                                            SetResult(Result.Ok, returnOrientationIntent);
                                            Close();
                                        }
                                        else
                                        {
                                            BasePopupMethods.AlertOK(this, Resource.String.txtNoAdjustLocation);
                                        }
                                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

                                progress.Show();

                                return true;
                            }, () =>
                            {
                                System.Threading.Tasks.Task.Factory.StartNew(() =>
                                {
                                    AdjustOrientation();
                                })
                                .ContinueWith((x) =>
                                {
                                    progress.Dismiss();

                                    if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                                    {
                                        if (adjustLayer != null)
                                        {
                                            dxfAdjustOrientationParam.dxfConfiguration.dataSetIdAdjust = adjustLayer.Id;
                                        }

                                        // The preview passes the updated configuration, including
                                        // dataSetIdAdjust, to MapActivity in ViewDxf mode.
                                        MapParam mapParam = new MapParam();
                                        mapParam.operationType = MapOperationType.ViewDxf;
                                        mapParam.dxfConfiguration = dxfAdjustOrientationParam.dxfConfiguration;

                                        Intent geometryMapIntent = new Intent(this, typeof(MapActivity));
                                        geometryMapIntent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(mapParam));
                                        StartActivity(geometryMapIntent);
                                    }
                                    else
                                    {
                                        BasePopupMethods.AlertOK(this, Resource.String.txtNoAdjustLocation);
                                    }
                                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

                                progress.Show();

                                return false;
                            }, Resource.String.preview, null, true, 0, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Ensures an adjust layer exists and fills it with transformed copies of the DXF features.
        /// This runs on the background task, so UI work must be posted with RunOnUiThread.
        /// </summary>
        private void AdjustOrientation()
        {
            // A previous run, such as a preview, leaves dataSetIdAdjust set, so the same layer is
            // found again and reused.
            adjustLayer = PlateauService.dataService.GetDataSet(dxfAdjustOrientationParam.dxfConfiguration.dataSetIdAdjust);
            if (adjustLayer == null)
            {
                // I created a new layer for adjusting
                adjustLayer = PlateauService.dataService.CreateDataSet(
                        jobPoco.Name + ConfigTags.ConfigSeparator + FeatureSourceType.DXF.ToString() + "_" + dxfAdjustOrientationParam.dxfConfiguration.name.Substring(0, dxfAdjustOrientationParam.dxfConfiguration.name.LastIndexOf(".")) + "Adjust" + new Random().NextDouble(),
                        jobPoco.CoordSys.GetId(PlateauService.coordSysService),
                        Trimble.Ems.Definition.DataSetType.GeodeticEngineering
                        );

                if (adjustLayer == null)
                {
                    // The alert is posted to the UI thread because this code runs on the
                    // background task.
                    RunOnUiThread(() =>
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.txtAdjustLayertNotExist);
                    });
                }

                SaveGeometriesToAdjustLayer(dxfAdjustOrientationParam.dxfConfiguration.dataSetId, adjustLayer.Id);
            }
            else
            {
                // An existing layer is emptied before it is refilled, so repeated previews replace
                // the earlier result instead of adding duplicates.
                DeleteGeometriesInAdjustLayer(adjustLayer.Id);
                SaveGeometriesToAdjustLayer(dxfAdjustOrientationParam.dxfConfiguration.dataSetId, adjustLayer.Id);
            }
        }

        /// <summary>
        /// Clears every feature from the given layer; a failure is logged and the save that follows
        /// still runs.
        /// </summary>
        private void DeleteGeometriesInAdjustLayer(int adjustLayerId)
        {
            try
            {
                PlateauService.dataService.DeleteDataSetAllFeatures(adjustLayerId);
            }
            catch(Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Copies each point, line, polygon, circle and arc feature of the DXF layer into the
        /// adjust layer with transformed coordinates. Features of other types are skipped.
        /// Everything is saved in one call at the end, so an exception drops the whole batch and is
        /// only logged.
        /// </summary>
        private void SaveGeometriesToAdjustLayer(int dxfLayerId, int adjustLayerId)
        {
            try
            {
                // The read is limited to ServiceConst.MaxGeoObj features. The flag -1 is cast to FeatureFlag,
                // which sets every bit.
                IEnumerable<IGeoFeature> dxfLayerGeometries = PlateauService.dataService.ListGeoFeaturesOfDataSet(dxfLayerId, AtomMiscMethods.IsDataOrderDesending()
                    , unchecked((FeatureFlag)(-1))
                    , 0, ServiceConst.MaxGeoObj);

                List<GeometryPoco> geometries = new List<GeometryPoco>();
                foreach (IGeoFeature geometry in dxfLayerGeometries)
                {
                    // Each feature is first converted to a poco in the job CRS, so CalcAdjustPoint
                    // works in the same north/east space as the picked point pairs.
                    if (geometry.Geometry.Type == GeometryType.Point)
                    {
                        GeometryPointPoco pointPoco = ServiceMethod.PointToGeometryPointPoco(geometry, crs, PlateauService.coordSysService.DefaultCrs);
                        GeometryPointPoco adjustPoint = CalcAdjustPoint(pointPoco);
                        adjustPoint.DataSetId = adjustLayerId;
                        adjustPoint.Name = pointPoco.Name;
                        geometries.Add(adjustPoint);
                    }
                    else if (geometry.Geometry.Type == GeometryType.Line)
                    {
                        GeometryLinePoco linePoco = ServiceMethod.LineToGeometryLinePoco(geometry, crs, PlateauService.coordSysService.DefaultCrs);
                        GeometryLinePoco adjustLine = new GeometryLinePoco();
                        adjustLine.DataSetId = adjustLayerId;
                        adjustLine.Name = linePoco.Name;
                        adjustLine.Points = new List<GeometryPointPoco>();
                        // Every vertex is moved with the same rotation and shift, which keeps the
                        // line's shape and only re-places it.
                        foreach (GeometryPointPoco point in linePoco.Points)
                        {
                            GeometryPointPoco adjustPoint = CalcAdjustPoint(point);
                            adjustLine.Points.Add(adjustPoint);
                        }
                        geometries.Add(adjustLine);
                    }
                    else if (geometry.Geometry.Type == GeometryType.Polygon)
                    {
                        GeometryPolygonPoco polygonPoco = ServiceMethod.PolygonToGeometryPolygonPoco(geometry, crs, PlateauService.coordSysService.DefaultCrs);
                        GeometryPolygonPoco adjustPolygon = new GeometryPolygonPoco();
                        adjustPolygon.DataSetId = adjustLayerId;
                        adjustPolygon.Name = polygonPoco.Name;
                        adjustPolygon.Points = new List<GeometryPointPoco>();
                        foreach (GeometryPointPoco point in polygonPoco.Points)
                        {
                            GeometryPointPoco adjustPoint = CalcAdjustPoint(point);
                            adjustPolygon.Points.Add(adjustPoint);
                        }
                        geometries.Add(adjustPolygon);
                    }
                    else if (geometry.Geometry.Type == GeometryType.Circle)
                    {
                        GeometryCirclePoco circlePoco = ServiceMethod.CircleToGeometryCirclePoco(geometry, crs, PlateauService.coordSysService.DefaultCrs);
                        GeometryCirclePoco adjustCircle = new GeometryCirclePoco();
                        // A rotation plus a shift keeps distances unchanged, so only the center is
                        // transformed and the radius is copied as is.
                        adjustCircle.Center = CalcAdjustPoint(circlePoco.Center);
                        adjustCircle.DataSetId = adjustLayerId;
                        adjustCircle.Name = circlePoco.Name;
                        adjustCircle.Radius = circlePoco.Radius;
                        geometries.Add(adjustCircle);
                    }
                    else if (geometry.Geometry.Type == GeometryType.Arc)
                    {
                        GeometryArcPoco arcPoco = ServiceMethod.ArcToGeometryArcPoco(geometry, crs, PlateauService.coordSysService.DefaultCrs);
                        GeometryArcPoco adjustArc = new GeometryArcPoco();
                        adjustArc.Center = CalcAdjustPoint(arcPoco.Center);
                        adjustArc.DataSetId = adjustLayerId;
                        adjustArc.Name = arcPoco.Name;
                        adjustArc.Radius = arcPoco.Radius;
                        // The center is moved with CalcAdjustPoint, and both arc angles are offset
                        // by the same azimuthAdjust, which keeps the arc's sweep unchanged.
                        adjustArc.StartAngle = arcPoco.StartAngle - dxfAdjustOrientationParam.dxfConfiguration.azimuthAdjust;
                        adjustArc.EndAngle = arcPoco.EndAngle - dxfAdjustOrientationParam.dxfConfiguration.azimuthAdjust;
                        geometries.Add(adjustArc);
                    }
                }

                // The pocos are saved together in a single call, passing the job CRS and the
                // default CRS.
                PlateauService.dataService.SaveGeometryPocos(geometries, crs, PlateauService.coordSysService.DefaultCrs, true);
            }
            catch(Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Applies the pair-derived transform to one point. It measures distance and azimuths from
        /// the pivot (the DXF point of pair 0) to the target. It then rebuilds the point from the
        /// pivot shifted by northAdjust and eastAdjust, with azimuth2 rotated by azimuthAdjust.
        /// </summary>
        private GeometryPointPoco CalcAdjustPoint(GeometryPointPoco targetPoint)
        {
            double distance;
            double azimuth1;
            double azimuth2;
            PlateauService.cogoService.CalcDistanceAndAzimuth(dxfAdjustOrientationParam.dxfConfiguration.pointAdjust, targetPoint, out distance, out azimuth1, out azimuth2);

            // With the earlier numbers, the start point is N 200 + 800 and E 100 + 400, which is N
            // 1000, E 500, the survey point of pair 0. The pivot therefore lands exactly on its
            // matched survey point, and other points keep their distance from it.
            return PlateauService.cogoService.CalcPoint(new GeometryPointPoco { North = dxfAdjustOrientationParam.dxfConfiguration.pointAdjust.North + dxfAdjustOrientationParam.dxfConfiguration.northAdjust,
                East = dxfAdjustOrientationParam.dxfConfiguration.pointAdjust.East + dxfAdjustOrientationParam.dxfConfiguration.eastAdjust}, distance, azimuth1, azimuth2 + dxfAdjustOrientationParam.dxfConfiguration.azimuthAdjust);
        }

        /// <summary>
        /// Only the text fields are cleared; pointLeft and pointRight keep their objects until the
        /// next LoadPoint replaces them.
        /// </summary>
        private void ClearPoint()
        {
            pointNameLeft.Text = string.Empty;
            northLeft.DistanceText = string.Empty;
            eastLeft.DistanceText = string.Empty;
            elevationLeft.DistanceText = string.Empty;

            pointNameRight.Text = string.Empty;
            northRight.DistanceText = string.Empty;
            eastRight.DistanceText = string.Empty;
            elevationRight.DistanceText = string.Empty;
        }

        /// <summary>
        /// Offers Edit and Remove for the long-clicked pair; the two action lambdas are matched to
        /// the two texts by order.
        /// </summary>
        private void PointPairList_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                indexSelected = e.Position;

                List<string> texts = new List<string>();
                texts.Add(Resources.GetString(Resource.String.txtEditPointPoint));
                texts.Add(Resources.GetString(Resource.String.tbRemoveDeleteOverlap));

                List<Action> actions = new List<Action>();
                actions.Add(() =>
                {
                    // Entering edit mode loads both sides of the pair into the panels and sets
                    // IsDefineEdit on the left fragment through the property; the next Add_Click
                    // then saves back to indexSelected.
                    IsEditMode = true;
                    add.Text = Resources.GetString(Resource.String.txtEdit);
                    LoadPoint(pointPairs[e.Position].Item1, true);
                    LoadPoint(pointPairs[e.Position].Item2, false);
                });
                actions.Add(() =>
                {
                    pointPairs.RemoveAt(e.Position);
                    pointPairTableAdapter.NotifyDataSetChanged();

                    // Below two pairs the adjustment can no longer run, so the button returns to
                    // Add mode.
                    if (pointPairs.Count < 2)
                    {
                        add.Text = Resources.GetString(Resource.String.txtOverlapAdd);
                    }
                });

                BasePopupMethods.AlertSelect(this, texts, actions, "", null);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// The setter also passes the flag to the left fragment as IsDefineEdit, so the fragment
        /// knows the loaded point is being edited.
        /// </summary>
        bool IsEditMode
        {
            get { return isEditMode; }
            set
            {
                isEditMode = value;
                leftPointFragment.IsDefineEdit = isEditMode;
            }
        }

        private void LeftPointFragment_OnLoadPoint(PointPoco obj)
        {
            LoadPoint(obj, true);
        }

        /// <summary>
        /// Gives the left fragment the point currently loaded on the survey side.
        /// </summary>
        private PointPoco LeftPointFragment_OnGetEditPoint()
        {
            return pointLeft;
        }

        private void RightPointFragment_OnLoadPoint(PointPoco obj)
        {
            LoadPoint(obj, false);
        }

        /// <summary>
        /// Shows a picked point on one side and keeps it as that side's current point. Coordinates
        /// are formatted with the invariant culture, so the decimal separator is a dot on every
        /// device locale.
        /// </summary>
        private void LoadPoint(PointPoco pointLoad, bool isLeft)
        {
            try
            {
                if(isLeft)
                {
                    pointNameLeft.Text = pointLoad.Name;
                    northLeft.DistanceText = pointLoad.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    eastLeft.DistanceText = pointLoad.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    elevationLeft.DistanceText = pointLoad.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    pointLeft = pointLoad;
                    // The CoordinateType change is made on the object passed in, so the caller's
                    // point instance is changed too.
                    pointLeft.CoordinateType = CoordinateType.Adjusted;
                }
                else
                {
                    pointNameRight.Text = pointLoad.Name;
                    northRight.DistanceText = pointLoad.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    eastRight.DistanceText = pointLoad.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    elevationRight.DistanceText = pointLoad.Elevation.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    pointRight = pointLoad;
                    pointRight.CoordinateType = CoordinateType.Adjusted;
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        public override void Close()
        {
            // A dataSetIdAdjust of 0 means no adjustment result was recorded in this session, so a
            // layer created by AdjustOrientation is deleted with its features before the activity
            // closes.
            if(dxfAdjustOrientationParam.dxfConfiguration.dataSetIdAdjust == 0 && adjustLayer!=null)
            {
                // Delete newly created layer
                PlateauService.dataService.DeleteDataSetWithFeatures(adjustLayer.Id);
            }
            base.Close();
        }
    }
}
