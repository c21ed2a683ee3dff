/*
 * Shows a map of the active job's features, DXF drawings or a road alignment, chosen by the
 * operation mode that arrives as JSON in OnCreateView, and lets the user inspect features or
 * capture derived points. InitConfig loads the layers for that mode into a Map on a worker thread.
 * Only afterwards does LoadMapSettings bind that Map to the map control, hook the pan/select tool
 * and restore centre and zoom. Taps reach PanSelectTool_OnSelected, which either opens a detail
 * dialog for the first hit feature or, while a snap mode in the popup panel is pressed, computes a
 * point (midpoint, end, crossing, tangent meeting point, centre or nearest point) and saves it to
 * a temporary snap dataset. Each toggle button keeps its pressed state as a bool in its Tag, and
 * the select tool's multi-select flag follows those tags. The road, snap and DXF vertex datasets
 * are created during loading and deleted with their features in DestroyObjects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Activities;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using App;
using Trimble.Ems.Base;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Cogo;
using Trimble.Ems.Cross;
using Trimble.Ems.Cross;
using Trimble.Ems.Cross.Mathematic;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Lsi;
using Trimble.Ems.Maps;
using Trimble.Ems.Maps.DataSource;
using Trimble.Ems.Maps.Layers;
using Trimble.Ems.Maps.Renderer.Styles;
using Trimble.Ems.Maps.Tools;
using Trimble.Ems.Misc;
using Trimble.Ems.Units;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;

namespace App.Droid.Fragments
{
    /// <summary>
    /// Implements the global layout listener so that InitViews can register the fragment itself on
    /// the map control's view tree; OnGlobalLayout then runs on layout passes of the map.
    /// </summary>
    public class MapFragment : AtomBaseFragment,
        ViewTreeObserver.IOnGlobalLayoutListener
    {
        #region 变量
        // 地图
        public MapControl mapView;
        /// <summary>
        /// Opens background map management; FindViews hides it in every mode except ViewAll.
        /// </summary>
        private ImageButton layers;
        private ImageButton extends;
        private ImageButton myLocation;
        private ImageButton snapTo;
        /// <summary>
        /// Raises OnShowSurveyConfig; it is hidden together with the measure button when the map
        /// parameters do not ask for survey.
        /// </summary>
        private ImageButton surveyConfig;   //SP平台软件上没有
        /// <summary>
        /// Raises OnMeasure and shows measuring progress as a background animation.
        /// </summary>
        private ImageButton measure;

        /// <summary>
        /// The seven buttons below live in the snap popup and stay null until SnapTo_Click first
        /// builds it, so each use either checks for null or runs only after the panel exists.
        /// </summary>
        private ImageButton lineMiddlePoint;
        private ImageButton lineEndPoint;
        private ImageButton lineCrossPoint;
        private ImageButton lineIntersectionPoint;
        private ImageButton lineCenterPoint;
        private ImageButton lineNearestPoint;
        /// <summary>
        /// Not a snap mode: after confirmation it clears every point from the snap dataset, and
        /// SwitchOtherViewsToDefault never resets it.
        /// </summary>
        private ImageButton lineRemovePoint;

        /// <summary>
        /// Five stylesheets for the job's datasets. LoadGeometryVerctorLayer gives each of the
        /// first four datasets the entry at its own index and gives every later dataset the last
        /// entry.
        /// </summary>
        private StyleSheet[] style;
        /// <summary>
        /// Used for both the DXF feature layers and the DXF vertex layers; InitFields picks its
        /// stroke from whether the mode is PreviewDxf.
        /// </summary>
        private StyleSheet styleDxf;
        private StyleSheet styleRoad;
        private StyleSheet styleRoadPoints;
        /// <summary>
        /// Draws the points created by the snap modes.
        /// </summary>
        private StyleSheet styleSnapTo;

        /// <summary>
        /// Built and filled with layers on a worker thread, then handed to the map control in
        /// LoadMapSettings; DXF reloads add and remove layers on this same instance.
        /// </summary>
        private Map map;
        /// <summary>
        /// Temporary dataset that receives snapped points. It is created only when job geometry is
        /// loaded, so it stays null in the road mode and the pure DXF modes.
        /// </summary>
        private IDataSetMetadata dataSetSnapToLayer;
        /// <summary>
        /// The active job at load time; it is read again when background map management returns OK.
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// Filled by GetCrs together with isGridCoor; both go into every coordinate conversion and
        /// point save in this class.
        /// </summary>
        private ICrs crs;
        /// <summary>
        /// Decides whether GetPointView shows non-grid points as north/east/elevation or as
        /// latitude/longitude/height.
        /// </summary>
        private bool isGridCoor;
        private MapParam mapParam;
        /// <summary>
        /// Every DXF layer added to the map, whether feature or vertex layer, so that RemoveDxf can
        /// close and remove them.
        /// </summary>
        private List<VectorLayer> dxfLayers;
        /// <summary>
        /// Ids of the DXF datasets currently loaded. Views, snapping and the save decision use them
        /// to tell DXF features from job features.
        /// </summary>
        private List<int> dxfDataSetIds;
        /// <summary>
        /// Temporary dataset holding the selectable vertices of DXF features, created only in
        /// SelectDxf mode.
        /// </summary>
        private IDataSetMetadata dataSetDxfSelectLayer;
        /// <summary>
        /// The road line and road station datasets exist only in ViewRoad mode and are deleted on
        /// destroy.
        /// </summary>
        private IDataSetMetadata dataSetRoadLayer;
        private IDataSetMetadata dataSetRoadPointsLayer;
        /// <summary>
        /// Loading dialog shown while LoadMapData runs on the worker thread.
        /// </summary>
        private Base.Droid.CustomViews.ProgressDialogView progress;

        /// <summary>
        /// Raised in the three select modes when the user confirms the detail dialog of a feature.
        /// </summary>
        public event Action<GeometryPoco> OnSelect;
        /// <summary>
        /// Raised by the survey configuration button and carries no data.
        /// </summary>
        public event Action OnShowSurveyConfig;
        /// <summary>
        /// The argument passed is SetMeasureButtonAnimation, so the listener can start the button
        /// animation with true and stop it with false.
        /// </summary>
        public event Action<Action<bool>> OnMeasure;
        #endregion

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The map mode and its options arrive as JSON under NavToKey. Most of the other
            // methods depend on mapParam being set here.
            mapParam = JsonConvert.DeserializeObject<MapParam>(Arguments.GetString(Base.Droid.Utils.ConstValue.NavToKey));
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Unsubscribes every handler that InitViews and SnapTo_Click attached. The null checks
        /// cover the snap buttons, which exist only once the popup has been opened.
        /// </summary>
        protected override void DestroyEvents()
        {
            // Buttons hidden in FindViews were still wired in InitViews, so they are unwired here
            // too.
            if (layers != null) layers.Click -= layers_Click;
            if (extends != null) extends.Click -= extends_Click;
            if (myLocation != null) myLocation.Click -= myLocation_Click;
            if (snapTo != null) snapTo.Click -= SnapTo_Click;
            if (surveyConfig != null) surveyConfig.Click -= MapSurveyConfig_Click;
            if (measure != null) measure.Click -= MapMeasure_Click;

            if (lineMiddlePoint != null) lineMiddlePoint.Click -= LineMiddlePoint_Click;
            if (lineEndPoint != null) lineEndPoint.Click -= LineEndPoint_Click;
            if (lineCrossPoint != null) lineCrossPoint.Click -= LineCrossPoint_Click;
            if (lineIntersectionPoint != null) lineIntersectionPoint.Click -= LineIntersectionPoint_Click;
            if (lineCenterPoint != null) lineCenterPoint.Click -= LineCenterPoint_Click;
            if (lineNearestPoint != null) lineNearestPoint.Click -= LineNearestPoint_Click;
            if (lineRemovePoint != null) lineRemovePoint.Click -= LineRemovePoint_Click;
            // Uses the same cast as LoadMapSettings, which treats the current tool as a
            // PanSelectTool.
            if (mapView != null && mapView.CurrentTool != null) ((PanSelectTool)mapView.CurrentTool).OnSelected -= PanSelectTool_OnSelected;

        }

        /// <summary>
        /// Closes the dialog, writes back the zoom level and deletes each temporary dataset this
        /// fragment created, together with its features.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progress != null) progress.Dismiss();
            // The zoom level is written back only when map settings already exist.
            if (mapView != null) //保存地图设置
            {
                MapSettingsPoco mapSettingsPoco = PlateauService.utilService.GetMapSettings();
                if (mapSettingsPoco != null)
                {
                    // Zoom is the only setting written back from here; auto scroll and the centre
                    // are not stored.
                    mapSettingsPoco.ZoomLevel = mapView.ZoomLevel;
                    PlateauService.utilService.SetMapSettings(mapSettingsPoco);
                }
            }
            // Disposes the snap panel, if it was ever built.
            if (popupWindowSnapTo != null) popupWindowSnapTo.Dispose();

            //删除dxf的测试选点的dataset
            if (dataSetDxfSelectLayer != null)
            {
                // The DXF vertex, road and snap datasets are temporary; only these ids are
                // deleted, and the job's own datasets are left as they are.
                PlateauService.dataService.DeleteDataSetWithFeatures(dataSetDxfSelectLayer.Id);
            }
            if (dataSetRoadLayer != null)
            {
                PlateauService.dataService.DeleteDataSetWithFeatures(dataSetRoadLayer.Id);
            }
            if (dataSetRoadPointsLayer != null)
            {
                PlateauService.dataService.DeleteDataSetWithFeatures(dataSetRoadPointsLayer.Id);
            }
            if (dataSetSnapToLayer != null)
            {
                //删除吸附点图层数据集
                PlateauService.dataService.DeleteDataSetWithFeatures(dataSetSnapToLayer.Id);
            }
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.fragment_map, container, false);
        }

        protected override void FindViews()
        {
            mapView = viewList.FindViewById<MapControl>(view, Resource.Id.mapview);
            layers = viewList.FindViewById<ImageButton>(view, Resource.Id.layers);
            extends = viewList.FindViewById<ImageButton>(view, Resource.Id.extents);
            myLocation = viewList.FindViewById<ImageButton>(view, Resource.Id.myLocation);
            snapTo = viewList.FindViewById<ImageButton>(view, Resource.Id.snapTo);
            surveyConfig = viewList.FindViewById<ImageButton>(view, Resource.Id.mapSurveyConfiguration);
            measure = viewList.FindViewById<ImageButton>(view, Resource.Id.measure);

            // Hidden buttons still receive their click handlers in InitViews; they simply cannot
            // be pressed.
            if (mapParam.operationType != MapOperationType.ViewAll)
            {
                layers.Visibility = ViewStates.Gone;
            }
            if (!mapParam.DoSurvey)
            {
                surveyConfig.Visibility = ViewStates.Gone;
                measure.Visibility = ViewStates.Gone;
            }
        }

        protected override void InitFields()
        {
            // Created here but shown only in InitConfig while data loads; DestroyObjects dismisses
            // it if it is still open.
            progress = new ProgressDialogView(context, Resource.String.prompt_info_loading, true, false, null, false, false, 100, 1, false);
            style = new StyleSheet[]
            {
                new StyleSheet(Color.Black, Color.Argb(111, 128, 128, 128), Color.Red),
                new StyleSheet(-8388480, Color.Argb(111, 128, 128, 128), Color.Red),
                new StyleSheet(-16751616, Color.Argb(111, 128, 128, 128), Color.Red),
                new StyleSheet(-5952982, Color.Argb(111, 128, 128, 128), Color.Red),
                new StyleSheet(Color.Blue, Color.Argb(111, 128, 128, 128), Color.Red)
            };
            // Job layers draw their points as crosses.
            foreach (var item in style) item.PointType = PointType.Cross;
            // In PreviewDxf the DXF layers use the same stroke as the first job style; every other
            // mode gives DXF layers a stroke value of their own.
            if (mapParam.operationType == MapOperationType.PreviewDxf)
            {
                styleDxf = new StyleSheet(Color.Black, Color.Argb(111, 128, 128, 128), Color.Red);
            }
            else
            {
                styleDxf = new StyleSheet(-23296, Color.Argb(111, 128, 128, 128), Color.Red);
            }
            // DXF points and DXF vertex points are drawn as dots.
            styleDxf.PointType = PointType.Dot;
            // The road line uses the same stroke as the first job style; road stations are drawn
            // as dots in their own stroke.
            styleRoad = new StyleSheet(Color.Black, Color.Argb(111, 128, 128, 128), Color.Blue);
            styleRoadPoints = new StyleSheet(Color.Red, Color.Argb(111, 128, 128, 128), Color.Blue);
            styleRoadPoints.PointType = PointType.Dot;
            styleSnapTo = new StyleSheet(Color.Red, Color.Argb(111, 128, 128, 128), Color.Red);
            styleSnapTo.PointType = PointType.Cross;
            // The Map starts with no layers; LoadMapData adds them according to the mode.
            map = new Map();
            map.BackColor = Color.LightGray.ToArgb();
            // Filled by the DXF loaders and read by RemoveDxf.
            dxfLayers = new List<VectorLayer>();
        }

        /// <summary>
        /// Reads the active job and its coordinate system, then starts loading. With no job,
        /// nothing is loaded or bound.
        /// </summary>
        protected override void InitConfig()
        {
            jobPoco = PlateauService.jobService.GetActiveJob();
            if (jobPoco != null)
            {
                // The ref argument fills isGridCoor in the same call that returns the CRS.
                crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);
                // Data loads off the UI thread, and the continuation runs on the UI thread through
                // the captured synchronization context. The map control is only bound to the map
                // after loading.
                LoadMapDataAsync().ContinueWith(x =>
                {
                    // Runs on the UI thread: it closes the dialog first and then binds the loaded
                    // map.
                    progress.Dismiss();
                    LoadMapSettings();
                },
                TaskScheduler.FromCurrentSynchronizationContext());
                // The dialog is shown after the task starts. The continuation can only run once
                // this method returns to the UI loop, so it cannot dismiss the dialog before it is
                // shown.
                progress.Show();
            }
            else
            {
                // Without an active job LoadMapSettings never runs, so the map control gets no Map
                // and the select handler is never attached; only the error alert appears.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                BasePopupMethods.AlertOK(context, Resource.String.prompt_info_error_job_poco_null);
            }
        }

        private Task LoadMapDataAsync()
        {
            // The continuation in InitConfig is attached without a condition, so it runs even if
            // LoadMapData throws. The dialog still closes, and whatever layers were added still
            // get bound.
            return Task.Factory.StartNew(() =>
            {
                LoadMapData();
            });
        }

        /// <summary>
        /// Picks the layers from the operation mode. SelectGeometry loads both job features and
        /// DXF, SelectGeometryForDxfAdjust loads only job features, and the three DXF modes load
        /// only DXF.
        /// </summary>
        private void LoadMapData()
        {
            // Road view shows only the alignment and its stations, never job or DXF data.
            if (mapParam.operationType == MapOperationType.ViewRoad)
            {
                // Road mode returns before the job and DXF loaders, so dataSetSnapToLayer and
                // dxfDataSetIds stay unset in this mode.
                LoadRoad();
                return;
            }
            if (mapParam.operationType == MapOperationType.ViewAll ||
                mapParam.operationType == MapOperationType.ViewGeometry ||
                mapParam.operationType == MapOperationType.SelectGeometry ||
                mapParam.operationType == MapOperationType.SelectGeometryForDxfAdjust)
            {
                LoadGeometryVerctorLayer();
            }
            if (mapParam.operationType == MapOperationType.ViewAll ||
                mapParam.operationType == MapOperationType.ViewDxf ||
                mapParam.operationType == MapOperationType.PreviewDxf ||
                mapParam.operationType == MapOperationType.SelectDxf ||
                mapParam.operationType == MapOperationType.SelectGeometry)
            {
                LoadDxf();
            }
        }

        /// <summary>
        /// Runs on the UI thread after loading has finished. It attaches the loaded Map and the
        /// select handler, so taps are ignored until then.
        /// </summary>
        private void LoadMapSettings()
        {
            // Existing decorations are cleared before the layout and stylesheet are set again.
            mapView.ClearDecorations();
            mapView.BasicDecLayout = BasicDecorationsLayout.BottomRight;
            mapView.DecorationStyleSheet = new StyleSheet(Color.Black, Color.Argb(111, 128, 128, 128), Color.Blue);
            mapView.Map = map;
            // Positions shown by the map control go through rtxTrans first.
            mapView.rtxTrans = rtxTrans;
            ((PanSelectTool)mapView.CurrentTool).SelectMargin = 16;
            ((PanSelectTool)mapView.CurrentTool).OnSelected += PanSelectTool_OnSelected;
            //中心点
            if (mapParam.centerPoint != null && !Defaults.IsDefaultValue(mapParam.centerPoint.Latitude) && !Defaults.IsDefaultValue(mapParam.centerPoint.Longitude))
            {
                // A centre given in the map parameters wins. The envelope of all layers is used
                // only when no centre is passed or either value is a default.
                mapView.Center = new Coordinate(mapParam.centerPoint.Latitude, mapParam.centerPoint.Longitude);
            }
            else
            {
                // When the envelope is null or empty, the control keeps its current centre.
                EnvelopeLL env = MapViewCalc.GetMaxEnvelope(mapView);
                if (env != null && !env.IsEmpty)
                {
                    mapView.Center = env.Center;
                }
            }
            //地图设置
            MapSettingsPoco mapSettingsPoco = PlateauService.utilService.GetMapSettings();
            // Saved zoom and auto scroll are applied after centring; without stored settings the
            // control keeps its defaults. Since DestroyObjects writes the zoom back, it carries
            // over from one visit to the next.
            if (mapSettingsPoco != null)
            {
                mapView.ZoomLevel = mapSettingsPoco.ZoomLevel;
                mapView.AutoScroll = mapSettingsPoco.AutoScroll;
            }
        }

        private CoordinateZ rtxTrans(IGnssPositionReading reading)
        {
            // Raw RTX readings are transformed only when the job's CRS supports it. A default
            // height is replaced by 0 before the transform. All other readings pass through
            // unchanged.
            if (MiscMethods.IsRawRtx(reading.ReferenceSystemReferenceFrame) && crs != null && crs.CanTransformRtx)
            {
                // The epoch goes in by reference and the output epoch lands in epochOut; only the
                // coordinates make it into the result.
                double epoch = reading.ReferenceSystemEpoch;
                double epochOut = 0;
                // Receives latitude, longitude and height in that order, because the target type
                // is LLH.
                double[] coords = new double[3];
                crs.Transform(MiscMethods.GetCoordinateTypeByReferenceFrame(reading.ReferenceSystemReferenceFrame), ref epoch,
                    reading.Latitude, reading.Longitude, Defaults.IsDefaultValue(reading.Height) ? 0 : reading.Height,
                    Trimble.Ems.Lsi.CoordinateTypes.LLH, ref epochOut,
                    ref coords[0], ref coords[1], ref coords[2]);
                return new CoordinateZ(coords[0], coords[1], coords[2]);
            }
            else
            {
                // Readings that are not transformed keep their reported height, even a default
                // one.
                return new CoordinateZ(reading.Latitude, reading.Longitude, reading.Height);
            }
        }

        #region 地图控件事件
        /// <summary>
        /// Receives the tap position as latitude/longitude together with the feature ids the select
        /// tool reports for it.
        /// </summary>
        private void PanSelectTool_OnSelected(Coordinate coordinate, List<int> ids)
        {
            try
            {
                // A tap on empty map does nothing.
                if (ids == null || ids.Count == 0) return;
                // SelectMultiple is true only while one of the snap modes is active, as set in
                // SwitchViewState and SwitchViewStateToDefault. Otherwise a tap opens the details
                // of the first hit.
                if (((PanSelectTool)mapView.CurrentTool).SelectMultiple)
                {
                    // In a snap mode all hits are passed on, because the snap methods rank them by
                    // distance themselves.
                    MultipleSelect(coordinate, ids);
                }
                else
                {
                    // Only the first id of the hit list is shown. Its order comes from the map
                    // tool.
                    SingleSelect(coordinate, ids[0]);
                }
            }
            catch (Exception ex)
            {
                // Any failure in a dialog, a snap computation or a save is logged, and the tap is
                // dropped.
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// 查看数据点时单选查看
        /// </summary>
        private void SingleSelect(Coordinate coordinate, int nearestGeometryId)
        {
            // True in SelectDxf, SelectGeometry and SelectGeometryForDxfAdjust, where the dialog
            // hands the feature back through OnSelect.
            bool isMultipleType = (mapParam.operationType == MapOperationType.SelectDxf || mapParam.operationType == MapOperationType.SelectGeometry || mapParam.operationType == MapOperationType.SelectGeometryForDxfAdjust);

            // Fetched only to read the geometry type; each view builder loads its own typed object
            // for the same id.
            IGeoFeature geo = PlateauService.dataService.GetGeoFeature(nearestGeometryId);
            View view = null;
            GeometryPoco geometryPoco = null;
            // Only points, lines, arcs and transitions have a view. A hit on any other type, such
            // as a circle or polygon, leaves view null and no dialog opens.
            if (geo.Geometry.Type == GeometryType.Point)
            {
                var tuple = GetPointView(nearestGeometryId);
                view = tuple.Item1;
                geometryPoco = tuple.Item2;
            }
            else if (geo.Geometry.Type == GeometryType.LineString)
            {
                var tuple = GetLineView(nearestGeometryId);
                view = tuple.Item1;
                geometryPoco = tuple.Item2;
            }
            else if (geo.Geometry.Type == GeometryType.Arc)
            {
                var tuple = GetArcView(nearestGeometryId);
                view = tuple.Item1;
                geometryPoco = tuple.Item2;
            }
            else if (geo.Geometry.Type == GeometryType.Transition)
            {
                var tuple = GetTransitionView(nearestGeometryId);
                view = tuple.Item1;
                geometryPoco = tuple.Item2;
            }
            if (view != null)
            {
                // Chosen by the same type test as the view above, so it is set whenever a view
                // exists.
                int titleId = 0;
                if (geo.Geometry.Type == GeometryType.Point)
                {
                    titleId = Resource.String.prompt_title_point_view;
                }
                else if (geo.Geometry.Type == GeometryType.LineString)
                {
                    titleId = Resource.String.prompt_title_line_view;
                }
                else if (geo.Geometry.Type == GeometryType.Arc)
                {
                    titleId = Resource.String.prompt_title_arc_view;
                }
                else if (geo.Geometry.Type == GeometryType.Transition)
                {
                    titleId = Resource.String.prompt_title_transition_view;
                }
                // A point can be saved to the job only in two cases: it was generated in the
                // temporary snap layer, or it is a DXF point while in SelectGeometry mode. Job
                // features shown in this dialog are view-only.
                bool isSave = (dataSetSnapToLayer != null && geometryPoco.DataSetId == dataSetSnapToLayer.Id) ||
                (mapParam.operationType == MapOperationType.SelectGeometry && geometryPoco is PointPoco && dxfDataSetIds != null && dxfDataSetIds.Contains(geometryPoco.DataSetId));
                // In the three select modes, confirming the dialog always raises OnSelect. The tag
                // tells the listener whether the point was also copied into the job.
                if (isMultipleType)
                {
                    // In the select modes the confirm button carries the done label, and its
                    // callback always returns true after notifying the listener.
                    BasePopupMethods.AlertCustomView(context, titleId, view
                        , () =>
                        {
                            // The point is copied into the job before the tag and event, so the
                            // listener sees it already saved.
                            if (isSave) SavePoint(geometryPoco);
                            geometryPoco.tag = isSave;
                            OnSelect?.Invoke(geometryPoco);
                            return true;
                        },
                        null, 0, null, true, Resource.String.prompt_button_done, 0, true, true, true, false, false
                    );
                }
                else
                {
                    // Outside the select modes, a savable point gets a confirm button that copies
                    // it into the job; anything else opens as a plain view.
                    if (isSave)
                    {
                        BasePopupMethods.AlertCustomView(context, titleId, view
                            , () =>
                            {
                                SavePoint(geometryPoco);
                                return true;
                            },
                            null, 0, null, true, Resource.String.prompt_select_to_save, 0, true, true, true, false, !isMultipleType
                        );
                    }
                    else
                    {
                        BasePopupMethods.AlertCustomView(context, titleId, view
                            , null, null, 0, null, true, Resource.String.prompt_select_to_save, 0, true, true, false, false, true
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Moves the given point into the job: it becomes a Cogo point with fresh timestamps and is
        /// saved through the data service with the job's CRS.
        /// </summary>
        private void SavePoint(GeometryPoco geometryPoco)
        {
            // This assumes the caller passes a PointPoco. The isSave cases only hold for point
            // datasets, namely the snap layer and the DXF datasets.
            PointPoco pointPoco = geometryPoco as PointPoco;
            pointPoco.SourceType = FeatureSourceType.Cogo;
            // The point is moved out of its temporary dataset and into the job's Cogo dataset.
            // This is why the snap layer cleanup on destroy does not remove saved points.
            pointPoco.DataSetId = PlateauService.dataService.GetDatasetIdBySourceType(pointPoco.SourceType, jobPoco.DataSetList);
            // The update time and both time stamps share one UTC instant.
            pointPoco.UpdateTime = DateTime.UtcNow;
            pointPoco.TimeStampStart = pointPoco.UpdateTime;
            pointPoco.TimeStampEnd = pointPoco.UpdateTime;
            pointPoco.PointCreationType = PointCreationType.PointInformation;
            // Uses the same CRS pair and grid flag as every other save in this class.
            PlateauService.dataService.SavePoint(pointPoco, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
        }
        /// <summary>
        /// 视图设置点时需要多选
        /// </summary>
        private void MultipleSelect(Coordinate coordinate, List<int> ids)
        {
            // At most one snap mode is pressed at a time, because each mode button resets the
            // others first. The if/else chain picks that mode.
            if (IsSnapTo)
            {
                // The remove button is not one of these modes, so it never reaches this chain.
                if (IsLineMiddlePoint) GetLineMiddlePoint(coordinate, ids);
                else if (IsLineEndPoint) GetLineEndPoint(coordinate, ids);
                else if (IsLineCrossPoint) GetLineCrossPoint(coordinate, ids);
                else if (IsLineIntersectionPoint) GetLineIntersectionPoint(coordinate, ids);
                else if (IsLineCenterPoint) GetLineCenterPoint(coordinate, ids);
                else if (IsLineNearestPoint) GetLineNearestPoint(coordinate, ids);
            }
        }

        /// <summary>
        /// Saves the midpoint of the segment nearest the tap, as a grid point, into the snap
        /// dataset.
        /// </summary>
        private void GetLineMiddlePoint(Coordinate coordinate, List<int> ids)
        {
            // The tap in grid coordinates, used only to rank the segments.
            PointPoco pointPoco = GetPointPocoByCoordinate(coordinate);
            LinePoco linePoco = GetNearestLine(pointPoco, ids);
            if (linePoco != null)
            {
                // A new point object, so the line itself is left unchanged.
                PointPoco point = new PointPoco();
                // A random suffix in 0..9999 keeps repeated snaps on the same line from sharing a
                // name. It does not make a name unique.
                point.Name = linePoco.Name + "_mid" + new Random().Next(0, 10000);
                // The midpoint averages each axis. For example, start N 100 / E 200 and end N 110
                // / E 220 give N 105 / E 210.
                point.North = ((linePoco.StartPosition as GeometryPointPoco).North + (linePoco.EndPosition as GeometryPointPoco).North) / 2;
                point.East = ((linePoco.StartPosition as GeometryPointPoco).East + (linePoco.EndPosition as GeometryPointPoco).East) / 2;
                point.Elevation = ((linePoco.StartPosition as GeometryPointPoco).Elevation + (linePoco.EndPosition as GeometryPointPoco).Elevation) / 2;
                point.CoordinateType = CoordinateType.Grid;
                point.SourceType = FeatureSourceType.Cogo;
                point.DataSetId = dataSetSnapToLayer.Id;
                // The save result decides whether the mode switches off.
                var ret = PlateauService.dataService.SavePoint(point, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
                // The snap mode is switched off only after a successful save. On failure the mode
                // stays active, so the user can tap again.
                if (ret.Status.IsSuccess())
                {
                    SwitchViewStateToDefault(lineMiddlePoint, Resource.Drawable.line_middle_point);
                    return;
                }
            }
        }

        /// <summary>
        /// Saves whichever end of the nearest segment lies closer to the tap in plan.
        /// </summary>
        private void GetLineEndPoint(Coordinate coordinate, List<int> ids)
        {
            PointPoco pointPoco = GetPointPocoByCoordinate(coordinate);
            LinePoco linePoco = GetNearestLine(pointPoco, ids);
            if (linePoco != null)
            {
                // Horizontal distances only, so elevation does not affect which end wins.
                double startDistance = PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(pointPoco, linePoco.StartPosition);
                double endDistance = PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(pointPoco, linePoco.EndPosition);
                // When both ends are the same distance away, the end point is taken.
                PointPoco point = startDistance < endDistance ? linePoco.StartPosition : linePoco.EndPosition;
                // The line's own end point object is renamed and reassigned to the snap dataset,
                // instead of being copied.
                point.Name = linePoco.Name + "_end" + new Random().Next(0, 10000);
                point.CoordinateType = CoordinateType.Grid;
                point.SourceType = FeatureSourceType.Cogo;
                point.DataSetId = dataSetSnapToLayer.Id;
                var ret = PlateauService.dataService.SavePoint(point, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
                if (ret.Status.IsSuccess())
                {
                    SwitchViewStateToDefault(lineEndPoint, Resource.Drawable.line_endpoint);
                    return;
                }
            }
        }

        /// <summary>
        /// Only LineString features count. A polyline feature adds one entry for each segment
        /// returned by GetLines, so the nearest segment wins, not the nearest feature. The result
        /// is null when no line was hit.
        /// </summary>
        private LinePoco GetNearestLine(PointPoco currentPoint, List<int> ids)
        {
            // Starting at MaxValue lets the first ranked segment become the initial best.
            double shortestDistance = double.MaxValue;
            double distance = 0;
            LinePoco linePoco = null;
            List<Tuple<double, LinePoco>> shortestDistances = new List<Tuple<double, LinePoco>>();
            // Each hit id is loaded again; features that are not line strings are skipped.
            for (int i = 0; i < ids.Count; i++)
            {
                IGeoFeature geoFeature = PlateauService.dataService.GetGeoFeature(ids[i]);
                if (geoFeature.Geometry.Type == GeometryType.LineString)
                {
                    // The last argument tells GetLines whether the feature comes from a DXF
                    // dataset.
                    var lines = PlateauService.dataService.GetLines(ids[i], crs, PlateauService.coordSysService.DefaultCrs, dxfDataSetIds != null && dxfDataSetIds.Contains(geoFeature.DataSetId));

                    foreach (var line in lines)
                    {
                        PointPoco nearestPoint;
                        // The nearest point on the segment is not needed here; only the distance
                        // ranks the segment.
                        distance = PlateauService.stakeoutService.GetShortestDistanceToLineSegment(line, currentPoint, out nearestPoint);
                        // The service may return a signed distance for the side of the line, so
                        // the absolute value is used for ranking.
                        distance = Math.Abs(distance);
                        shortestDistances.Add(new Tuple<double, LinePoco>(distance, line));
                    }
                }
            }
            // No line string among the hits.
            if (shortestDistances.Count == 0)
            {
                return null;
            }
            // Strict less-than keeps the first of equal distances, so ties go to the earlier hit.
            foreach (var item in shortestDistances)
            {
                if (item.Item1 < shortestDistance)
                {
                    shortestDistance = item.Item1;
                    linePoco = item.Item2;
                }
            }
            return linePoco;
        }

        /// <summary>
        /// Saves the plan crossing of the two segments nearest the tap.
        /// </summary>
        private void GetLineCrossPoint(Coordinate coordinate, List<int> ids)
        {
            PointPoco pointPoco = GetPointPocoByCoordinate(coordinate);
            // Null when fewer than two segments were hit, in which case nothing happens.
            var linePocos = GetTwoLines(pointPoco, ids);
            if (linePocos != null)
            {
                IHasXYZ iHasXYZ;
                LinePoco line1 = linePocos[0];
                LinePoco line2 = linePocos[1];
                // Only north and east are passed, with 0 as the third value, so the crossing is
                // computed in plan. The saved point's height is set to 0.
                if (PlateauService.cogoService.LinesIntersect(CogoManager.CreateXYZ(line1.StartPosition.North, line1.StartPosition.East, 0), CogoManager.CreateXYZ(line1.EndPosition.North, line1.EndPosition.East, 0),
                                                            CogoManager.CreateXYZ(line2.StartPosition.North, line2.StartPosition.East, 0), CogoManager.CreateXYZ(line2.EndPosition.North, line2.EndPosition.East, 0),
                                                            out iHasXYZ))
                {
                    // Even when the lines are reported as intersecting, a null point saves
                    // nothing, and the mode stays pressed.
                    if (iHasXYZ != null)
                    {
                        PointPoco point = new PointPoco();
                        point.Name = line1.Name + "_" + line2.Name + "_cross" + new Random().Next(0, 10000);
                        // The X of the returned point carries north and Y carries east, matching
                        // the order in which the points were built above.
                        point.North = iHasXYZ.X;
                        point.East = iHasXYZ.Y;
                        point.Height = 0;
                        point.CoordinateType = CoordinateType.Grid;
                        point.SourceType = FeatureSourceType.Cogo;
                        point.DataSetId = dataSetSnapToLayer.Id;
                        var ret = PlateauService.dataService.SavePoint(point, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
                        if (ret.Status.IsSuccess())
                        {
                            SwitchViewStateToDefault(lineCrossPoint, Resource.Drawable.line_cross_point);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ranks every segment of every hit line string by its absolute distance to the tap.
        /// </summary>
        private List<LinePoco> GetTwoLines(PointPoco currentPoint, List<int> ids)
        {
            List<Tuple<double, LinePoco>> shortestDistances = new List<Tuple<double, LinePoco>>();
            double distance = 0;
            for (int i = 0; i < ids.Count; i++)
            {
                IGeoFeature geoFeature = PlateauService.dataService.GetGeoFeature(ids[i]);
                if (geoFeature.Geometry.Type == GeometryType.LineString)
                {
                    var lines = PlateauService.dataService.GetLines(ids[i], crs, PlateauService.coordSysService.DefaultCrs, dxfDataSetIds != null && dxfDataSetIds.Contains(geoFeature.DataSetId));

                    foreach (var line in lines)
                    {
                        PointPoco nearestPoint;
                        distance = PlateauService.stakeoutService.GetShortestDistanceToLineSegment(line, currentPoint, out nearestPoint);
                        distance = Math.Abs(distance);
                        shortestDistances.Add(new Tuple<double, LinePoco>(distance, line));
                    }
                }
            }
            // Fewer than two segments means there is nothing to cross. With exactly two, they are
            // returned in hit order without sorting, because both are used anyway.
            if (shortestDistances.Count < 2)
            {
                return null;
            }
            else if (shortestDistances.Count == 2)
            {
                // With exactly two segments these may be two parts of one polyline as well.
                return shortestDistances.Select(x => x.Item2).ToList();
            }
            else
            {
                // With more than two segments, the two closest to the tap are used. These may be
                // two segments of the same polyline.
                shortestDistances.Sort((x, y) => x.Item1.CompareTo(y.Item1));
                return shortestDistances.Take(2).Select(x => x.Item2).ToList();
            }
        }

        /// <summary>
        /// Saves the point where the tangents at the two ends of the nearest arc meet.
        /// </summary>
        private void GetLineIntersectionPoint(Coordinate coordinate, List<int> ids)
        {
            PointPoco pointPoco = GetPointPocoByCoordinate(coordinate);
            Tuple<int, ArcPoco> tuple = GetNearestArc(pointPoco, ids);
            // No arc or circle among the hits.
            if (tuple == null) return;
            ArcPoco arcPoco = tuple.Item2;
            //注：参考软件计算结果不是这样的
            //圆心到原点的一组水平线和切割弧交点
            double arcSpan = arcPoco.EndAngle - arcPoco.StartAngle;
            // For example, start 300 and end 60 give a raw difference of -240, which becomes 120
            // here.
            arcSpan = MathTool.ModPositive(arcSpan, 360);
            // A zero difference gives no arc to work with, and 180 degrees makes the half angle
            // 90, so Math.Cos below would be zero and the distance would have no finite value.
            // Both cases return without saving a point.
            if (arcSpan % 180 == 0) return;
            // The half angle chosen below sets the distance Radius / cos(half angle) from the
            // centre to where the end tangents meet. Radius 10 with half angle 60 gives 20, and
            // Math.Abs keeps the distance positive whatever the sign of the stored radius.
            double angle;
            double startAngle;
            // The half angle is always taken on the side shorter than 180 degrees. Take start 30
            // and end 150: the span is 120 and the half angle is 60. With start 150 and end 30 the
            // span is 240, so the other side is used, with the same half angle of 60, measured
            // from EndAngle.
            if (arcSpan < 180)
            {
                angle = arcSpan / 2;
                startAngle = arcPoco.StartAngle;
            }
            else
            {
                angle = (360 - arcSpan) / 2;
                startAngle = arcPoco.EndAngle;
            }
            //圆心到交点长度
            double distance2 = Math.Abs(arcPoco.Radius / Math.Cos(Degree.ToRadian(angle)));

            // startAngle is converted from the Cartesian convention to the geographic one before
            // the half angle is subtracted. This gives the direction from the centre to the
            // computed point.
            double direction = PlateauService.cogoService.TransformCartesianAngleAndGeographicAngle(startAngle) - angle;
            // CalcPoint gets a vertical component of 0, so the elevation comes only from what
            // CalcPoint returns for the arc centre.
            var pointPoco2 = PlateauService.cogoService.CalcPoint(arcPoco.Center, distance2, 0, direction);

            //交点赋值
            PointPoco intersectionPoint = new PointPoco();
            // The name is built from the arc's name plus a random suffix, as with the other snap
            // modes.
            intersectionPoint.Name = arcPoco.Name + "_inters" + new Random().Next(0, 10000);
            intersectionPoint.North = pointPoco2.North;
            intersectionPoint.East = pointPoco2.East;
            intersectionPoint.Elevation = pointPoco2.Elevation;
            intersectionPoint.CoordinateType = CoordinateType.Grid;
            intersectionPoint.SourceType = FeatureSourceType.Cogo;
            intersectionPoint.DataSetId = dataSetSnapToLayer.Id;
            var ret = PlateauService.dataService.SavePoint(intersectionPoint, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
            if (ret.Status.IsSuccess())
            {
                SwitchViewStateToDefault(lineIntersectionPoint, Resource.Drawable.line_intersection_point);
                return;
            }
        }

        /// <summary>
        /// Returns the hit arc or circle nearest the tap together with its feature id, or null when
        /// there is none.
        /// </summary>
        private Tuple<int, ArcPoco> GetNearestArc(PointPoco currentPoint, List<int> ids)
        {
            List<Tuple<int, double, ArcPoco>> shortestDistances = new List<Tuple<int, double, ArcPoco>>();
            for (int i = 0; i < ids.Count; i++)
            {
                IGeoFeature geoFeature = PlateauService.dataService.GetGeoFeature(ids[i]);
                // Circles are included because GetArc returns them as arcs, so centre and tangent
                // snaps work on both.
                if (geoFeature.Geometry.Type == GeometryType.Arc || geoFeature.Geometry.Type == GeometryType.Circle)
                {
                    //弧线只有GetArc的方法，这个方法可以使Circle转换为Arc
                    ArcPoco arcPoco = PlateauService.dataService.GetArc(ids[i], crs, PlateauService.coordSysService.DefaultCrs, dxfDataSetIds != null && dxfDataSetIds.Contains(geoFeature.DataSetId));
                    // The absolute distance is used for ranking, as with line segments.
                    double distance = PlateauService.stakeoutService.GetShortestDistanceToArc(arcPoco, currentPoint);
                    distance = Math.Abs(distance);
                    shortestDistances.Add(new Tuple<int, double, ArcPoco>(ids[i], distance, arcPoco));
                }
            }
            if (shortestDistances.Count == 0)
            {
                return null;
            }
            else
            {
                // Ascending by absolute distance. List sorting is not stable, so which of two
                // equal distances comes first is not fixed.
                shortestDistances.Sort((x, y) => x.Item2.CompareTo(y.Item2));
                // The single nearest arc is returned together with its feature id.
                return shortestDistances.Take(1).Select(x => new Tuple<int, ArcPoco>(x.Item1, x.Item3)).ElementAt(0);
            }
        }

        /// <summary>
        /// Saves the centre of the nearest arc or circle and keeps the centre's elevation, unlike
        /// the nearest-point mode, which stores 0.
        /// </summary>
        private void GetLineCenterPoint(Coordinate coordinate, List<int> ids)
        {
            PointPoco pointPoco = GetPointPocoByCoordinate(coordinate);
            Tuple<int, ArcPoco> tuple = GetNearestArc(pointPoco, ids);
            if (tuple == null) return;
            ArcPoco arcPoco = tuple.Item2;
            PointPoco point = new PointPoco();
            point.Name = arcPoco.Name + "_center" + new Random().Next(0, 10000);
            // The centre comes from the ArcPoco returned by GetArc in the same CRS pair as the
            // save.
            point.North = arcPoco.Center.North;
            point.East = arcPoco.Center.East;
            point.Elevation = arcPoco.Center.Elevation;
            point.CoordinateType = CoordinateType.Grid;
            point.SourceType = FeatureSourceType.Cogo;
            point.DataSetId = dataSetSnapToLayer.Id;
            var ret = PlateauService.dataService.SavePoint(point, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
            if (ret.Status.IsSuccess())
            {
                SwitchViewStateToDefault(lineCenterPoint, Resource.Drawable.line_center_point);
                return;
            }
        }

        /// <summary>
        /// Saves the point on the nearest line segment, arc or transition that lies closest to the
        /// tap.
        /// </summary>
        private void GetLineNearestPoint(Coordinate coordinate, List<int> ids)
        {
            PointPoco pointPoco = GetPointPocoByCoordinate(coordinate);
            var nearest = GetSelectedLinesDistance(pointPoco, ids);
            // An empty list means the tap hit no line, arc or transition, so nothing is saved.
            if (nearest.Count > 0)
            {
                // Same first-wins ranking as GetNearestLine, now over all three geometry kinds.
                double shortestDistance = double.MaxValue;
                GeometryPoco geoPoco = null;
                foreach (var item in nearest)
                {
                    if (item.Item1 < shortestDistance)
                    {
                        shortestDistance = item.Item1;
                        geoPoco = item.Item2;
                    }
                }
                PointPoco nearestPoint = new PointPoco();
                // Each branch sets Elevation to 0, so nearest points are saved as plan positions.
                if (geoPoco is LinePoco)
                {
                    LinePoco linePoco = geoPoco as LinePoco;
                    PointPoco nearestPoint2d;
                    // Called again only for its out point; the distance was already ranked.
                    PlateauService.stakeoutService.GetShortestDistanceToLineSegment(linePoco, pointPoco, out nearestPoint2d);
                    if (nearestPoint2d == null) return;
                    nearestPoint.Name = linePoco.Name + "_nearest" + new Random().Next(0, 10000);
                    nearestPoint.North = nearestPoint2d.North;
                    nearestPoint.East = nearestPoint2d.East;
                    nearestPoint.Elevation = 0;
                    nearestPoint.CoordinateType = CoordinateType.Grid;
                }
                else if (geoPoco is ArcPoco)
                {
                    ArcPoco arcPoco = geoPoco as ArcPoco;
                    // A null result leaves the mode pressed and saves nothing.
                    PointPoco nearestPoint2d = PlateauService.cogoService.GetNearestPointOnArc(arcPoco, pointPoco);
                    if (nearestPoint2d == null) return;
                    nearestPoint.Name = arcPoco.Name + "_nearest" + new Random().Next(0, 10000);
                    nearestPoint.North = nearestPoint2d.North;
                    nearestPoint.East = nearestPoint2d.East;
                    nearestPoint.Elevation = 0;
                    nearestPoint.CoordinateType = CoordinateType.Grid;
                }
                else if (geoPoco is TransitionPoco)
                {
                    TransitionPoco transitionPoco = geoPoco as TransitionPoco;
                    // The tag holds the nearest point that GetSelectedLinesDistance computed for
                    // this transition. That call must therefore have run first on the same object.
                    if (transitionPoco.tag == null) return;
                    // The tag is typed as object, so it is cast back to the Coordinate stored by
                    // GetSelectedLinesDistance.
                    Coordinate nearestPoint2d = transitionPoco.tag as Coordinate;
                    nearestPoint.Name = transitionPoco.Name + "_nearest" + new Random().Next(0, 10000);
                    // Coordinate X is taken as north and Y as east.
                    nearestPoint.North = nearestPoint2d.X;
                    nearestPoint.East = nearestPoint2d.Y;
                    nearestPoint.Elevation = 0;
                    nearestPoint.CoordinateType = CoordinateType.Grid;
                }
                nearestPoint.SourceType = FeatureSourceType.Cogo;
                nearestPoint.DataSetId = dataSetSnapToLayer.Id;
                var ret = PlateauService.dataService.SavePoint(nearestPoint, crs, PlateauService.coordSysService.DefaultCrs, isGridCoor);
                if (ret.Status.IsSuccess())
                {
                    SwitchViewStateToDefault(lineNearestPoint, Resource.Drawable.line_nearestpoint);
                    return;
                }
            }
        }

        /// <summary>
        /// Builds one distance for each segment, for each arc or circle, and for each transition
        /// among the hits.
        /// </summary>
        private List<Tuple<double, GeometryPoco>> GetSelectedLinesDistance(PointPoco currentPoint, List<int> ids)
        {
            List<Tuple<double, GeometryPoco>> result = new List<Tuple<double, GeometryPoco>>();
            for (int i = 0; i < ids.Count; i++)
            {
                IGeoFeature geoFeature = PlateauService.dataService.GetGeoFeature(ids[i]);
                if (geoFeature.Geometry.Type == GeometryType.LineString)
                {
                    var lines = PlateauService.dataService.GetLines(ids[i], crs, PlateauService.coordSysService.DefaultCrs, dxfDataSetIds != null && dxfDataSetIds.Contains(geoFeature.DataSetId));

                    foreach (var line in lines)
                    {
                        PointPoco nearestPoint;
                        double distance = PlateauService.stakeoutService.GetShortestDistanceToLineSegment(line, currentPoint, out nearestPoint);
                        distance = Math.Abs(distance);
                        result.Add(new Tuple<double, GeometryPoco>(distance, line));
                    }
                }
                else if (geoFeature.Geometry.Type == GeometryType.Arc || geoFeature.Geometry.Type == GeometryType.Circle)
                {
                    //弧线只有GetArc的方法，这个方法可以使Circle转换为Arc
                    ArcPoco arcPoco = PlateauService.dataService.GetArc(ids[i], crs, PlateauService.coordSysService.DefaultCrs, dxfDataSetIds != null && dxfDataSetIds.Contains(geoFeature.DataSetId));
                    double distance = PlateauService.stakeoutService.GetShortestDistanceToArc(arcPoco, currentPoint);
                    distance = Math.Abs(distance);
                    result.Add(new Tuple<double, GeometryPoco>(distance, arcPoco));
                }
                else if (geoFeature.Geometry.Type == GeometryType.Transition)
                {
                    // Transitions are fetched without the DXF flag that lines and arcs receive.
                    TransitionPoco transitionPoco = PlateauService.dataService.GetTransition(ids[i], crs, PlateauService.coordSysService.DefaultCrs);
                    double realDistance;
                    double realStation;
                    Coordinate nearestPoint;
                    double offset;
                    PlateauService.stakeoutService.GetTransitionRealtimeStationAndOffset(transitionPoco, currentPoint, out realDistance, out realStation, out nearestPoint, out offset);
                    transitionPoco.tag = nearestPoint;
                    // For transitions the absolute offset is stored as the ranking distance,
                    // like lines and arcs. The nearest point is kept in the tag for
                    // GetLineNearestPoint.
                    result.Add(new Tuple<double, GeometryPoco>(Math.Abs(offset), transitionPoco));
                }
            }
            return result;
        }

        /// <summary>
        /// Converts a map tap from latitude/longitude to a grid point through the job CRS.
        /// </summary>
        private PointPoco GetPointPocoByCoordinate(Coordinate coordinate)
        {
            // The tap position arrives as latitude/longitude and is converted to grid with height
            // 0. All snap distances are therefore measured in grid plan.
            double[] point = PlateauService.coordSysService.Transform(crs, new double[] { coordinate.Latitude, coordinate.Longitude, 0 }, CoordinateTypes.LLH, CoordinateTypes.Grid);
            return new PointPoco()
            {
                North = point[0],
                East = point[1],
                Elevation = point[2]
            };
        }
        #endregion

        /// <summary>
        /// Loads the point and fills the point detail layout. The returned PointPoco is the one
        /// SingleSelect may save or hand to OnSelect.
        /// </summary>
        private Tuple<View, PointPoco> GetPointView(int id)
        {
            PointPoco pointPoco = PlateauService.dataService.GetPoint(id, crs, PlateauService.coordSysService.DefaultCrs);
            // Inflated without a parent, because it becomes the body of a dialog.
            View view = inflater.Inflate(Resource.Layout.map_point_view, null, false);
            TextView name = view.FindViewById<TextView>(Resource.Id.textView_name);
            CheckBox tickCoordinate = view.FindViewById<CheckBox>(Resource.Id.checkbox_tick_coordinate);
            TextView code = view.FindViewById<TextView>(Resource.Id.textView_code);
            TextView pointType = view.FindViewById<TextView>(Resource.Id.textView_point_type);
            TextView statusText = view.FindViewById<TextView>(Resource.Id.textView_statusText);
            DistanceTextView latitude = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_latitude);
            DistanceTextView longitude = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_longitude);
            DistanceTextView height = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_height);
            AngleTextView x = view.FindViewById<AngleTextView>(Resource.Id.angleTextView_x);
            AngleTextView y = view.FindViewById<AngleTextView>(Resource.Id.angleTextView_y);
            DistanceTextView z = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_z);
            if (dxfDataSetIds != null && dxfDataSetIds.Contains(pointPoco.DataSetId))
            {
                // DXF points are shown and handed on under a name built from their id. The name
                // stored in the DXF is not used.
                name.Text = "DXFPoint" + pointPoco.Id;
                pointPoco.Name = name.Text;
            }
            else
            {
                name.Text = pointPoco.Name;
            }
            // The coordinate tick box is not used in this view.
            tickCoordinate.Visibility = ViewStates.Gone;
            code.Text = pointPoco.Code;
            pointType.Text = AtomTypeParseMethods.GetPointType(pointPoco, context.Resources);
            statusText.Text = pointPoco.IsCtrlPoint(context.Resources);
            // Grid points show north/east/elevation. Points of other types show grid values only
            // when the job uses grid coordinates, and latitude/longitude/height otherwise.
            if (pointPoco.CoordinateType == CoordinateType.Grid)
            {
                // Angle-only points have no usable position, so the coordinate fields are left
                // blank.
                if (pointPoco.IsAngleOnlyPoint(context.Resources))
                {
                    latitude.DistanceText = string.Empty;
                    longitude.DistanceText = string.Empty;
                    height.DistanceText = string.Empty;
                }
                else
                {
                    // The fields named latitude, longitude and height hold north, east and
                    // elevation here, while x, y and z hold latitude, longitude and height.
                    latitude.DistanceText = pointPoco.North.ToString(CultureInfo.InvariantCulture);
                    longitude.DistanceText = pointPoco.East.ToString(CultureInfo.InvariantCulture);
                    height.DistanceText = pointPoco.Elevation.ToString(CultureInfo.InvariantCulture);
                }
                latitude.Parent.Visible(true);
                longitude.Parent.Visible(true);
                height.Parent.Visible(true);
                x.Parent.Visible(false);
                y.Parent.Visible(false);
                z.Parent.Visible(false);
            }
            else
            {
                if (isGridCoor)
                {
                    latitude.Parent.Visible(true);
                    longitude.Parent.Visible(true);
                    height.Parent.Visible(true);
                    x.Parent.Visible(false);
                    y.Parent.Visible(false);
                    z.Parent.Visible(false);
                    latitude.DistanceText = pointPoco.North.ToString(CultureInfo.InvariantCulture);
                    longitude.DistanceText = pointPoco.East.ToString(CultureInfo.InvariantCulture);
                    height.DistanceText = pointPoco.Elevation.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    latitude.Parent.Visible(false);
                    longitude.Parent.Visible(false);
                    height.Parent.Visible(false);
                    x.Parent.Visible(true);
                    y.Parent.Visible(true);
                    z.Parent.Visible(true);
                    // Geographic values are written as raw numbers in invariant culture.
                    x.AngleText = pointPoco.Latitude.ToString(CultureInfo.InvariantCulture);
                    y.AngleText = pointPoco.Longitude.ToString(CultureInfo.InvariantCulture);
                    z.DistanceText = pointPoco.Height.ToString(CultureInfo.InvariantCulture);
                }
            }
            return new Tuple<View, PointPoco>(view, pointPoco);
        }

        /// <summary>
        /// Fills the line detail layout from the line with this id, converted with the job CRS.
        /// </summary>
        private Tuple<View, LinePoco> GetLineView(int id)
        {
            LinePoco linePoco = PlateauService.dataService.GetLine(id, crs, PlateauService.coordSysService.DefaultCrs);
            View view = inflater.Inflate(Resource.Layout.map_line_view, null, false);
            TextView name = view.FindViewById<TextView>(Resource.Id.textView_name);
            TextView startPointName = view.FindViewById<TextView>(Resource.Id.textView_startPoint);
            TextView endPointName = view.FindViewById<TextView>(Resource.Id.textView_endPoint);
            DistanceTextView interval = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_interval);
            DistanceTextView length = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_length);
            AngleTextView azimuth = view.FindViewById<AngleTextView>(Resource.Id.angleTextView_azimuth);
            name.Text = linePoco.Name;
            startPointName.Text = linePoco.StartPosition.Name;
            endPointName.Text = linePoco.EndPosition.Name;
            interval.DistanceText = linePoco.Interval.ToString(CultureInfo.InvariantCulture);
            length.DistanceText = linePoco.Length.ToString(CultureInfo.InvariantCulture);
            azimuth.AngleText = linePoco.Azimuth.Value.ToString(CultureInfo.InvariantCulture);
            return new Tuple<View, LinePoco>(view, linePoco);
        }

        /// <summary>
        /// Fills the arc detail layout. The last argument of GetArc is always false here, while the
        /// snap lookups pass the DXF check.
        /// </summary>
        private Tuple<View, ArcPoco> GetArcView(int id)
        {
            ArcPoco arcPoco = PlateauService.dataService.GetArc(id, crs, PlateauService.coordSysService.DefaultCrs, false);
            View view = inflater.Inflate(Resource.Layout.map_arc_view, null, false);
            TextView name = view.FindViewById<TextView>(Resource.Id.textView_name);
            TextView type = view.FindViewById<TextView>(Resource.Id.textView_type);
            TextView arcDirection = view.FindViewById<TextView>(Resource.Id.textView_arcDirection);
            TextView chord = view.FindViewById<TextView>(Resource.Id.textView_chord);
            TextView arc3PointStart = view.FindViewById<TextView>(Resource.Id.textView_arc3PointStart);
            TextView arc3PointEnd = view.FindViewById<TextView>(Resource.Id.textView_arc3PointEnd);
            TextView arc3PointMid = view.FindViewById<TextView>(Resource.Id.textView_arc3PointMid);
            DistanceTextView interval = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_interval);
            DistanceTextView length = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_length);
            StationTextView startStation = view.FindViewById<StationTextView>(Resource.Id.stationTextView_startStation);
            TextView centerPoint = view.FindViewById<TextView>(Resource.Id.textView_CenterPoint);
            DistanceTextView radius = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_radius);
            AngleTextView startAngle = view.FindViewById<AngleTextView>(Resource.Id.angleTextView_startAngle);
            AngleTextView endAngle = view.FindViewById<AngleTextView>(Resource.Id.angleTextView_endAngle);
            name.Text = arcPoco.Name;
            type.Text = AtomTypeParseMethods.GetArcTypeString(context.Resources, arcPoco.ArcType);
            arcDirection.Text = AtomTypeParseMethods.GetLineDirectionString(context.Resources, arcPoco.Direction);
            chord.Text = AtomTypeParseMethods.GetArcCenterLiesAtChordString(context.Resources, arcPoco.ArcCenterLiesAtChord);
            // The start, end, mid and centre point names are filled only when the arc has those
            // points.
            if (arcPoco.StartPoint != null)
            {
                arc3PointStart.Text = arcPoco.StartPoint.Name;
            }
            if (arcPoco.EndPoint != null)
            {
                arc3PointEnd.Text = (arcPoco.EndPoint as PointPoco).Name;
            }
            if (arcPoco.ArcPoint != null)
            {
                arc3PointMid.Text = (arcPoco.ArcPoint as PointPoco).Name;
            }
            interval.DistanceText = arcPoco.Interval.ToString(CultureInfo.InvariantCulture);
            length.DistanceText = arcPoco.Length.ToString(CultureInfo.InvariantCulture);
            startStation.DistanceText = arcPoco.StartStation.ToString(CultureInfo.InvariantCulture);
            if (arcPoco.CenterPoint != null)
            {
                centerPoint.Text = (arcPoco.CenterPoint as PointPoco).Name;
            }
            radius.DistanceText = arcPoco.Radius.ToString(CultureInfo.InvariantCulture);
            startAngle.AngleText = PlateauService.cogoService.TransformCartesianAngleAndGeographicAngle(arcPoco.EndAngle).ToString(CultureInfo.InvariantCulture);
            endAngle.AngleText = PlateauService.cogoService.TransformCartesianAngleAndGeographicAngle(arcPoco.StartAngle).ToString(CultureInfo.InvariantCulture);
            // Each arc type shows only the fields that define it; any other type keeps the
            // layout's default visibility.
            if (arcPoco.ArcType == ArcType.ByChord)
            {
                arcDirection.Parent.Visible(true);
                chord.Parent.Visible(true);
                centerPoint.Parent.Visible(false);
                arc3PointMid.Parent.Visible(false);
            }
            else if (arcPoco.ArcType == ArcType.ByRadius)
            {
                arcDirection.Parent.Visible(true);
                chord.Parent.Visible(false);
                centerPoint.Parent.Visible(true);
                arc3PointMid.Parent.Visible(false);
            }
            else if (arcPoco.ArcType == ArcType.By3Points)
            {
                arcDirection.Parent.Visible(false);
                chord.Parent.Visible(false);
                centerPoint.Parent.Visible(false);
                arc3PointMid.Parent.Visible(true);
            }
            return new Tuple<View, ArcPoco>(view, arcPoco);
        }

        /// <summary>
        /// Fills the transition detail layout; StartStation goes into the station field.
        /// </summary>
        private Tuple<View, TransitionPoco> GetTransitionView(int id)
        {
            TransitionPoco transitionPoco = PlateauService.dataService.GetTransition(id, crs, PlateauService.coordSysService.DefaultCrs);
            View view = inflater.Inflate(Resource.Layout.map_transition_view, null, false);
            TextView name = view.FindViewById<TextView>(Resource.Id.textView_name);
            TextView type = view.FindViewById<TextView>(Resource.Id.textView_type);
            TextView transitionDirection = view.FindViewById<TextView>(Resource.Id.textView_transitionDirection);
            TextView start = view.FindViewById<TextView>(Resource.Id.textView_start);
            AngleTextView azimuth = view.FindViewById<AngleTextView>(Resource.Id.angleTextView_azimuth);
            DistanceTextView length = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_length);
            DistanceTextView startRadius = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_startRadius);
            DistanceTextView endRadius = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_endRadius);
            DistanceTextView interval = view.FindViewById<DistanceTextView>(Resource.Id.distanceTextView_interval);
            StationTextView station = view.FindViewById<StationTextView>(Resource.Id.stationTextView_station);
            name.Text = transitionPoco.Name;
            type.Text = AtomTypeParseMethods.GetTransitionTypeString(context.Resources, transitionPoco.TransitionType);
            transitionDirection.Text = AtomTypeParseMethods.GetLineDirectionString(context.Resources, transitionPoco.Direction);
            if (transitionPoco.StartPoint != null) start.Text = transitionPoco.StartPoint.Name;
            azimuth.AngleText = transitionPoco.Azimuth.ToString(CultureInfo.InvariantCulture);
            length.DistanceText = transitionPoco.Length.ToString(CultureInfo.InvariantCulture);
            startRadius.DistanceText = transitionPoco.StartRadius.ToString(CultureInfo.InvariantCulture);
            endRadius.DistanceText = transitionPoco.EndRadius.ToString(CultureInfo.InvariantCulture);
            interval.DistanceText = transitionPoco.Interval.ToString(CultureInfo.InvariantCulture);
            station.DistanceText = transitionPoco.StartStation.ToString(CultureInfo.InvariantCulture);
            return new Tuple<View, TransitionPoco>(view, transitionPoco);

        }
        #region 道路
        /// <summary>
        /// Builds the alignment view for ViewRoad from mapParam.elements.
        /// </summary>
        private void LoadRoad()
        {
            // Road, snap and DXF select layers are temporary datasets with random names. They are
            // deleted with their features in DestroyObjects.
            dataSetRoadLayer = PlateauService.dataService.CreateDataSet("road_layer_name_" + new Random().Next(), 0, DataSetType.Free);
            dataSetRoadPointsLayer = PlateauService.dataService.CreateDataSet("road_points_layer_name_" + new Random().Next(), 0, DataSetType.Free);
            // If either dataset could not be created, no road layer is added; DestroyObjects still
            // deletes the one that exists.
            if (dataSetRoadLayer == null || dataSetRoadPointsLayer == null) return;
            LinePoco roadLine = new LinePoco();
            roadLine.DataSetId = dataSetRoadLayer.Id;
            // Samples the horizontal alignment into a chain of line points and a list of station
            // points.
            PlateauService.roadService.CalcRoadHorizontalSamplingPoint(mapParam.elements, out List<PointPoco> points, out List<PointPoco> stationPoints);
            roadLine.Points = points;
            // A polyline needs at least two sampled points. With fewer, neither the line nor the
            // stations are saved, but both empty layers are still added.
            if (roadLine.Points != null && roadLine.Points.Count >= 2)
            {
                for (int i = 0; i < roadLine.Points.Count; i++)
                {
                    // Sampled points are produced in grid and also given
                    // latitude/longitude/height, because the map layer draws from geographic
                    // coordinates.
                    double[] convert = PlateauService.coordSysService.Transform(crs, new double[]{
                        roadLine.Points[i].North,
                        roadLine.Points[i].East,
                        roadLine.Points[i].Elevation
                    }, CoordinateTypes.Grid, CoordinateTypes.LLH);
                    // For LLH output the transform returns latitude, longitude and height in this
                    // order.
                    roadLine.Points[i].Latitude = convert[0];
                    roadLine.Points[i].Longitude = convert[1];
                    roadLine.Points[i].Height = convert[2];
                }
                // Saved as one multi-segment line in the road dataset.
                PlateauService.dataService.SaveMultiLine(roadLine);
                // Stations are saved only when the line itself was saved.
                if (stationPoints != null)
                {
                    for (int i = 0; i < stationPoints.Count; i++)
                    {
                        // Only the first station is renamed. Every station is saved as a grid
                        // point, since the last argument is true.
                        if (i == 0) stationPoints[0].Name = Resources.GetString(Resource.String.attribute_point_name_station_start);
                        stationPoints[i].DataSetId = dataSetRoadPointsLayer.Id;
                        PlateauService.dataService.SavePoint(stationPoints[i], crs, PlateauService.coordSysService.DefaultCrs, true);
                    }
                }
            }
            // Each layer labels a feature with its Name attribute, and shows no label when the
            // feature has none.
            var roadLayer = new VectorLayer(map.Projection,
                new DatasetSourceReadOnly(dataSetRoadLayer.Id),
                styleRoad,
                delegate (IGeoFeature f)
                {
                    if (f.Attributes != null && f.Attributes.ContainsKey("Name")) return f.Attributes["Name"];
                    return null;
                },
                dataSetRoadLayer.Name);
            map.AddLayer(roadLayer);

            var stationLayer = new VectorLayer(map.Projection,
                new DatasetSourceReadOnly(dataSetRoadPointsLayer.Id),
                styleRoadPoints,
                delegate (IGeoFeature f)
                {
                    if (f.Attributes != null && f.Attributes.ContainsKey("Name")) return f.Attributes["Name"];
                    return null;
                },
                dataSetRoadPointsLayer.Name);
            map.AddLayer(stationLayer);
        }
        #endregion

        #region 工程文件地物
        /// <summary>
        /// Adds one layer per job dataset, then the snap layer after them.
        /// </summary>
        private void LoadGeometryVerctorLayer()
        {
            try
            {
                // The dataset's position in the job list also picks its style.
                for (int i = 0; i < jobPoco.DataSetList.Count; i++)
                {
                    var geoDataSet = new DatasetSourceReadOnly(jobPoco.DataSetList[i]);

                    var geoLayer = new VectorLayer(map.Projection, geoDataSet,
                        (i < 4 ? style[i] : style[4]),
                        delegate (IGeoFeature f)
                        {
                            if (f.Attributes != null && f.Attributes.ContainsKey("Name")) return f.Attributes["Name"];
                            return null;
                        },
                        PlateauService.dataService.GetDataSet(jobPoco.DataSetList[i]).Name);
                    map.AddLayer(geoLayer);
                }
                // The snap layer dataset is created once per fragment and reused if loading runs
                // again.
                if (dataSetSnapToLayer == null)
                {
                    dataSetSnapToLayer = PlateauService.dataService.CreateDataSet("snap_to_name_" + new Random().Next(), 0, DataSetType.Free);
                }
                var snapToVectorLayer = new VectorLayer(map.Projection,
                    new DatasetSourceReadOnly(dataSetSnapToLayer.Id),
                    styleSnapTo,
                    delegate (IGeoFeature f)
                    {
                        if (f.Attributes != null && f.Attributes.ContainsKey("Name")) return f.Attributes["Name"];
                        return null;
                    },
                    dataSetSnapToLayer.Name);
                map.AddLayer(snapToVectorLayer);
            }
            catch (Exception ex)
            {
                // An exception is logged, and layers added before it stay on the map.
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }
        #endregion

        #region DXF地物
        /// <summary>
        /// Collects the DXF dataset ids for the mode, then adds their layers.
        /// </summary>
        private void LoadDxf()
        {
            // The list is cleared rather than replaced, so that isSave and the DXF checks keep
            // using the same list after a reload.
            if (dxfDataSetIds == null) dxfDataSetIds = new List<int>();
            else dxfDataSetIds.Clear();
            if (mapParam.operationType == MapOperationType.SelectDxf)
            {
                // SelectDxf always uses the dataset id itself, never the adjusted one.
                dxfDataSetIds.Add(mapParam.dxfConfiguration.dataSetId);
            }
            else if (mapParam.operationType == MapOperationType.PreviewDxf ||
                     mapParam.operationType == MapOperationType.ViewDxf)
            {
                // For an adjusted DXF, the adjusted dataset is shown when one exists, meaning its
                // id is greater than 0. Otherwise the original dataset is shown.
                dxfDataSetIds.Add(mapParam.dxfConfiguration.orientation == DxfOrientation.Vertical && mapParam.dxfConfiguration.dataSetIdAdjust > 0 ? mapParam.dxfConfiguration.dataSetIdAdjust : mapParam.dxfConfiguration.dataSetId);
            }
            else if (mapParam.operationType == MapOperationType.ViewAll ||
                     mapParam.operationType == MapOperationType.SelectGeometry)
            {
                foreach (var dxfConfiguration in jobPoco.DxfConfigurations)
                {
                    // Only DXF configurations marked visible are loaded in the overview and
                    // selection modes.
                    if (dxfConfiguration.visibility)
                    {
                        dxfDataSetIds.Add(dxfConfiguration.orientation == DxfOrientation.Vertical && dxfConfiguration.dataSetIdAdjust > 0 ? dxfConfiguration.dataSetIdAdjust : dxfConfiguration.dataSetId);
                    }
                }
            }
            // Every id gets a feature layer; vertex layers come only in SelectDxf.
            foreach (var item in dxfDataSetIds)
            {
                AddDxfOriginaGeometries(item);
                // Only SelectDxf adds the extra layer of selectable vertices for each DXF dataset.
                if (mapParam.operationType == MapOperationType.SelectDxf)
                {
                    AddDxfSelectGeometries(item);
                }
            }
        }
        //dxf原始输入点
        private void AddDxfOriginaGeometries(int dataSetId)
        {
            // A failure for one dataset is logged, and the remaining datasets still load.
            try
            {
                //点、线、面
                var dxfDataSet = new DatasetSourceReadOnly(dataSetId);
                // DXF features are drawn with styleDxf and labelled by their Name attribute.
                var dxfLayer = new VectorLayer(map.Projection, dxfDataSet, styleDxf,
                    delegate (IGeoFeature f)
                    {
                        if (f.Attributes != null && f.Attributes.ContainsKey("Name")) return f.Attributes["Name"];
                        return null;
                    },
                    PlateauService.dataService.GetDataSet(dataSetId).Name);
                map.AddLayer(dxfLayer);
                // Tracked so that RemoveDxf can take the layer off again.
                dxfLayers.Add(dxfLayer);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }
        //dxf点吸附
        private void AddDxfSelectGeometries(int dataSetId)
        {
            // As with the feature layers, a failure here is logged and loading continues.
            try
            {
                // Each call creates a new temporary dataset, with a random name, for this DXF's
                // vertices.
                dataSetDxfSelectLayer = PlateauService.dataService.CreateDataSet("dxf_select_layer_name_" + new Random().Next(), 0, DataSetType.Free);
                // Vertices are collected and saved as points before the read-only layer is built
                // over the dataset.
                var coordinates = GetSelectCoordinatesFromDxf(dataSetId);
                SaveDxfSelectPoints(coordinates);
                var dxfDataSet = new DatasetSourceReadOnly(dataSetDxfSelectLayer.Id);
                var dxfLayer = new VectorLayer(map.Projection, dxfDataSet, styleDxf,
                    delegate (IGeoFeature f)
                    {
                        if (f.Attributes != null && f.Attributes.ContainsKey("Name")) return f.Attributes["Name"];
                        return null;
                    },
                    dataSetDxfSelectLayer.Name);
                map.AddLayer(dxfLayer);
                dxfLayers.Add(dxfLayer);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Turns collected vertices into points in the vertex dataset, filling the fields that
        /// match each coordinate's type.
        /// </summary>
        private void SaveDxfSelectPoints(List<Coordinate> coordinates)
        {
            List<PointPoco> pointPocos = new List<PointPoco>();
            for (int i = 0; i < coordinates.Count; i++)
            {
                PointPoco pointPoco = new PointPoco();
                // A coordinate of any other type gets only a name and a dataset.
                pointPoco.CoordinateType = coordinates[i].CoordinateType;
                if (pointPoco.CoordinateType == CoordinateType.LLH)
                {
                    // For LLH, X carries latitude and Y carries longitude.
                    pointPoco.Latitude = coordinates[i].X;
                    pointPoco.Longitude = coordinates[i].Y;
                    // 2D coordinates get height 0. The field that is set follows the coordinate
                    // type: LLH, Cartesian or Grid.
                    pointPoco.Height = coordinates[i].Is3D ? (coordinates[i] as CoordinateZ).Z : 0;
                }
                else if (pointPoco.CoordinateType == CoordinateType.Cartesian)
                {
                    pointPoco.X = coordinates[i].X;
                    pointPoco.Y = coordinates[i].Y;
                    pointPoco.Height = coordinates[i].Is3D ? (coordinates[i] as CoordinateZ).Z : 0;
                }
                else if (pointPoco.CoordinateType == CoordinateType.Grid)
                {
                    // For grid, X carries north and Y carries east.
                    pointPoco.North = coordinates[i].X;
                    pointPoco.East = coordinates[i].Y;
                    pointPoco.Elevation = coordinates[i].Is3D ? (coordinates[i] as CoordinateZ).Z : 0;
                }
                // Names restart at DXF_0 for each DXF dataset.
                pointPoco.Name = "DXF_" + i;
                pointPoco.DataSetId = dataSetDxfSelectLayer.Id;
                pointPocos.Add(pointPoco);
            }
            // Saved in one batch, with the grid flag set.
            PlateauService.dataService.SavePoints(pointPocos, crs, PlateauService.coordSysService.DefaultCrs, true);
        }

        /// <summary>
        /// Gathers the snappable vertices of one DXF dataset.
        /// </summary>
        private List<Coordinate> GetSelectCoordinatesFromDxf(int dataSetId)
        {
            List<Coordinate> coordinates = new List<Coordinate>();
            // The upper bound of ServiceConst.MaxGeoObj effectively reads the whole dataset in one page.
            List<IGeoFeature> featureQueryList = PlateauService.dataService.ListGeoFeaturesOfDataSet(dataSetId, AtomMiscMethods.IsDataOrderDesending(), FeatureFlag.All, 0, ServiceConst.MaxGeoObj).ToList();
            foreach (var fs in featureQueryList)
            {
                if (fs.Geometry.Type == GeometryType.Point)
                {
                    //编辑过名称的DXF点作为特征点
                    if (!string.IsNullOrWhiteSpace(ServiceMethod.GetAttribute(fs, PointAttribute.Name)))
                    {
                        // Points with a non-blank Name attribute add no vertex here.
                        continue;
                    }
                    Trimble.Ems.Geometries.Point pointG = ((Trimble.Ems.Geometries.Point)fs.Geometry);
                    coordinates.Add(pointG.Coordinate);
                }
                else if (fs.Geometry.Type == GeometryType.LineString)
                {
                    LineString lineString = ((LineString)fs.Geometry);
                    // Every vertex of a line string counts.
                    coordinates.AddRange(lineString.Coordinates);
                }
                else if (fs.Geometry.Type == GeometryType.Polygon)
                {
                    Polygon polygon = ((Polygon)fs.Geometry);
                    // Only the outer shell of a polygon counts; holes add nothing.
                    coordinates.AddRange(polygon.Shell.Coordinates);
                }
                else if (fs.Geometry.Type == GeometryType.Circle)
                {
                    // A circle contributes its four quarter points from a 36-segment polygon, at
                    // indices 0, n/4, n/2 and 3n/4 of the shell. With n = 36 these are 0, 9, 18
                    // and 27.
                    CoordinateSequence coordinateSequence = (fs.Geometry as Circle).ToPolygon(36).Shell.Coordinates;
                    coordinates.Add(coordinateSequence[0]);
                    coordinates.Add(coordinateSequence[coordinateSequence.Count / 4]);
                    coordinates.Add(coordinateSequence[coordinateSequence.Count / 2]);
                    coordinates.Add(coordinateSequence[3 * coordinateSequence.Count / 4]);
                }
                else if (fs.Geometry.Type == GeometryType.Arc)
                {
                    // An arc contributes only its first and last points after densifying with 5.0.
                    CoordinateSequence coordinateSequence = (fs.Geometry as Arc).ToLineString(5.0).Coordinates;
                    coordinates.Add(coordinateSequence[0]);
                    coordinates.Add(coordinateSequence[coordinateSequence.Count - 1]);
                }
            }
            return coordinates;
        }

        /// <summary>
        /// Closes each tracked DXF layer and removes it from the map.
        /// </summary>
        private void RemoveDxf()
        {
            foreach (var dxf in dxfLayers)
            {
                RemoveLayer(dxf);
            }
        }

        private void RemoveLayer(VectorLayer layer)
        {
            // The layer is closed before it leaves the map.
            layer.Close();
            map.RemoveLayer(layer);
        }
        #endregion
        /// <summary>
        /// Wires the fixed buttons and the layout listener; the snap panel buttons are wired later
        /// in SnapTo_Click.
        /// </summary>
        protected override void InitViews()
        {
            // Registered on the map control's view tree, so OnGlobalLayout follows the map's
            // layout.
            mapView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
            layers.Click += layers_Click;
            extends.Click += extends_Click;
            myLocation.Click += myLocation_Click;
            snapTo.Click += SnapTo_Click;
            surveyConfig.Click += MapSurveyConfig_Click;
            measure.Click += MapMeasure_Click;
        }

        #region 测量
        private void MapMeasure_Click(object sender, EventArgs e)
        {
            // The listener decides when measuring starts and reports its progress through the
            // callback.
            OnMeasure?.Invoke(SetMeasureButtonAnimation);
        }

        private void SetMeasureButtonAnimation(bool animate)
        {
            if (animate)
            {
                // The background is replaced first, so that Background is the animation drawable
                // that is started next.
                measure.SetBackgroundResource(Resource.Drawable.measuring_animation);
                (measure.Background as AnimationDrawable).Start();
            }
            else
            {
                // Setting the static background takes the animation out of view.
                measure.SetBackgroundResource(Resource.Drawable.measuring);
            }
        }

        /// <summary>
        /// Lets the host set the idle or pressed look of the measure button; it replaces any
        /// running animation as well.
        /// </summary>
        public void SetMeasureButtonBackground(bool @default)
        {
            if (@default)
            {
                measure.SetBackgroundResource(Resource.Drawable.measuring);
            }
            else
            {
                measure.SetBackgroundResource(Resource.Drawable.measuring_pressed);
            }
        }
        #endregion

        private void MapSurveyConfig_Click(object sender, EventArgs e)
        {
            // Only forwards the click.
            OnShowSurveyConfig?.Invoke();
        }

        /// <summary>
        /// Guards the single automatic zoom to extents in the DXF modes.
        /// </summary>
        private bool hasFirstExtends = false;
        public void OnGlobalLayout()
        {
            // For the DXF modes the map zooms to extents once, at the first layout pass. Later
            // layout passes leave the user's view alone.
            if (mapParam.operationType == MapOperationType.SelectDxf ||
                mapParam.operationType == MapOperationType.PreviewDxf ||
                mapParam.operationType == MapOperationType.ViewDxf)
            {
                // The flag is set after the first call, so a later layout pass never zooms again.
                if (!hasFirstExtends)
                {
                    StartExtends();
                    hasFirstExtends = true;
                }
            }
        }

        private void extends_Click(object sender, EventArgs e)
        {
            // The button zooms to extents on every press, without the one-shot guard.
            StartExtends();
        }

        /// <summary>
        /// Failures of the map control's zoom to extents are logged and ignored.
        /// </summary>
        private void StartExtends()
        {
            try
            {
                mapView.StartExtents();
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Opens background map management for the job and waits for its result.
        /// </summary>
        private void layers_Click(object sender, EventArgs e)
        {
            try
            {
                // The background map manager opens only when the job has a coordinate system or
                // uses grid scale.
                if (jobPoco == null || (jobPoco != null && !jobPoco.CoordSys.IsCoordSysExist() && !jobPoco.CoordSys.IsGridScale()))
                {
                    // The alert replaces navigation, and nothing else changes.
                    BasePopupMethods.AlertOK(context, Resource.String.prompt_use_grid_or_no_coordinate_system);
                    return;
                }
                ActivityNavParam activityNavParam = new ActivityNavParam();
                // Tells the started activity which type launched it.
                activityNavParam.typeActivity = GetType();
                Intent intentNav = new Intent(context, typeof(BackgroundMapManageActivity));
                // If the activity is already in the task, the ones above it are cleared and that
                // instance receives the intent.
                intentNav.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                // The parameters travel as JSON under the same key that this fragment reads in
                // OnCreateView.
                intentNav.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(activityNavParam));
                // The result comes back in OnActivityResult under this request code.
                StartActivityForResult(intentNav, AtomRequestCode.map_background_map_management);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Centres on the current position; without a position nothing happens.
        /// </summary>
        private void myLocation_Click(object sender, EventArgs e)
        {
            try
            {
                if (mapView.Position != null)
                {
                    // Only the centre moves, and the zoom stays.
                    mapView.Center = new Coordinate(mapView.Position.Latitude, mapView.Position.Longitude);
                }
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        #region 点击到模式
        /// <summary>
        /// Built once by SnapTo_Click and disposed in DestroyObjects.
        /// </summary>
        private PopupWindow popupWindowSnapTo;
        /// <summary>
        /// Opens or closes the snap panel and toggles the snap button's pressed look.
        /// </summary>
        private void SnapTo_Click(object sender, EventArgs e)
        {
            try
            {
                // The panel and its button handlers are created once and reused on later presses.
                if (popupWindowSnapTo == null)
                {
                    View viewPopup = inflater.Inflate(Resource.Layout.layout_map_points_line_view, null);
                    // The constructor sets the popup as focusable, and the property below turns
                    // this off again.
                    popupWindowSnapTo = new PopupWindow(viewPopup, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent, true);
                    popupWindowSnapTo.Touchable = true;
                    // A fully transparent background drawable.
                    popupWindowSnapTo.SetBackgroundDrawable(new ColorDrawable(Color.Argb(0, 0, 0, 0)));
                    popupWindowSnapTo.OutsideTouchable = false;
                    popupWindowSnapTo.Focusable = false;
                    popupWindowSnapTo.AnimationStyle = Resource.Style.PopupWindow;
                    lineMiddlePoint = viewPopup.FindViewById<ImageButton>(Resource.Id.imageButton_line_middle_point);
                    lineEndPoint = viewPopup.FindViewById<ImageButton>(Resource.Id.imageButton_line_end_point);
                    lineCrossPoint = viewPopup.FindViewById<ImageButton>(Resource.Id.imageButton_line_cross_point);
                    lineIntersectionPoint = viewPopup.FindViewById<ImageButton>(Resource.Id.imageButton_line_intersection_point);
                    lineCenterPoint = viewPopup.FindViewById<ImageButton>(Resource.Id.imageButton_line_center_point);
                    lineNearestPoint = viewPopup.FindViewById<ImageButton>(Resource.Id.imageButton_line_nearest_point);
                    lineRemovePoint = viewPopup.FindViewById<ImageButton>(Resource.Id.imageButton_line_remove_point);
                    // Handlers are attached once, matching the single removal in DestroyEvents.
                    lineMiddlePoint.Click += LineMiddlePoint_Click;
                    lineEndPoint.Click += LineEndPoint_Click;
                    lineCrossPoint.Click += LineCrossPoint_Click;
                    lineIntersectionPoint.Click += LineIntersectionPoint_Click;
                    lineCenterPoint.Click += LineCenterPoint_Click;
                    lineNearestPoint.Click += LineNearestPoint_Click;
                    lineRemovePoint.Click += LineRemovePoint_Click;
                }

                // A second press closes the panel.
                if (popupWindowSnapTo.IsShowing)
                {
                    popupWindowSnapTo.Dismiss();
                }
                else
                {
                    int[] location = new int[2];
                    // Window coordinates of the snap button, used to place the panel.
                    snapTo.GetLocationInWindow(location);
                    // The popup opens to the right of the snap button and six button heights above
                    // its top, measured in window coordinates.
                    popupWindowSnapTo.ShowAtLocation(view, GravityFlags.NoGravity, location[0] + snapTo.Width, location[1] - snapTo.Height * 6);
                }

                // The snap button's Tag flips on every press, alongside the panel opening and
                // closing.
                SwitchViewState(snapTo, Resource.Drawable.view_down, Resource.Drawable.view_up);
                // A true tag here means the panel was just toggled on. All snap modes are reset so
                // that none is left active from earlier.
                if (snapTo.Tag != null && (bool)snapTo.Tag)
                {
                    SwitchOtherViewsToDefault(null);
                }
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Toggles a button between its two backgrounds and stores the new state in its Tag; a null
        /// Tag counts as off.
        /// </summary>
        private void SwitchViewState(View view, int defaultState, int activeState)
        {
            if (view.Tag == null || !(bool)view.Tag)
            {
                view.Tag = true;
                view.SetBackgroundResource(activeState);
            }
            else
            {
                view.Tag = false;
                view.SetBackgroundResource(defaultState);
            }
            // The snap button's own toggle does not change multi-select. Only the mode buttons do.
            if (view != snapTo) ((PanSelectTool)mapView.CurrentTool).SelectMultiple = IsSnapTo;
        }

        /// <summary>
        /// Forces a button to its off state; the snap methods call this after a successful save.
        /// </summary>
        private void SwitchViewStateToDefault(View view, int defaultState)
        {
            view.Tag = false;
            view.SetBackgroundResource(defaultState);
            if (view != snapTo) ((PanSelectTool)mapView.CurrentTool).SelectMultiple = IsSnapTo;
        }

        /// <summary>
        /// Turns off every snap mode except the given one; null turns off all six.
        /// </summary>
        private void SwitchOtherViewsToDefault(View view)
        {
            if (view != lineMiddlePoint) SwitchViewStateToDefault(lineMiddlePoint, Resource.Drawable.line_middle_point);
            if (view != lineEndPoint) SwitchViewStateToDefault(lineEndPoint, Resource.Drawable.line_endpoint);
            if (view != lineCrossPoint) SwitchViewStateToDefault(lineCrossPoint, Resource.Drawable.line_cross_point);
            if (view != lineIntersectionPoint) SwitchViewStateToDefault(lineIntersectionPoint, Resource.Drawable.line_intersection_point);
            if (view != lineCenterPoint) SwitchViewStateToDefault(lineCenterPoint, Resource.Drawable.line_center_point);
            if (view != lineNearestPoint) SwitchViewStateToDefault(lineNearestPoint, Resource.Drawable.line_nearestpoint);
        }

        /// <summary>
        /// Pressing a mode resets the others first and then toggles this one, so a second press on
        /// an active mode turns it off.
        /// </summary>
        private void LineMiddlePoint_Click(object sender, EventArgs e)
        {
            try
            {
                SwitchOtherViewsToDefault(lineMiddlePoint);
                SwitchViewState(lineMiddlePoint, Resource.Drawable.line_middle_point, Resource.Drawable.line_middle_point_pressed);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern as the midpoint button, for the end point mode.
        /// </summary>
        private void LineEndPoint_Click(object sender, EventArgs e)
        {
            try
            {
                SwitchOtherViewsToDefault(lineEndPoint);
                SwitchViewState(lineEndPoint, Resource.Drawable.line_endpoint, Resource.Drawable.line_endpoint_pressed);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern, for the crossing mode.
        /// </summary>
        private void LineCrossPoint_Click(object sender, EventArgs e)
        {
            try
            {
                SwitchOtherViewsToDefault(lineCrossPoint);
                SwitchViewState(lineCrossPoint, Resource.Drawable.line_cross_point, Resource.Drawable.line_cross_point_pressed);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern, for the tangent meeting point of an arc.
        /// </summary>
        private void LineIntersectionPoint_Click(object sender, EventArgs e)
        {
            try
            {
                SwitchOtherViewsToDefault(lineIntersectionPoint);
                SwitchViewState(lineIntersectionPoint, Resource.Drawable.line_intersection_point, Resource.Drawable.line_intersection_point_pressed);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern, for the arc centre mode.
        /// </summary>
        private void LineCenterPoint_Click(object sender, EventArgs e)
        {
            try
            {
                SwitchOtherViewsToDefault(lineCenterPoint);
                SwitchViewState(lineCenterPoint, Resource.Drawable.line_center_point, Resource.Drawable.line_center_point_pressed);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern, for the nearest point mode.
        /// </summary>
        private void LineNearestPoint_Click(object sender, EventArgs e)
        {
            try
            {
                SwitchOtherViewsToDefault(lineNearestPoint);
                SwitchViewState(lineNearestPoint, Resource.Drawable.line_nearestpoint, Resource.Drawable.line_nearestpoint_pressed);
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Asks for confirmation before clearing the snap layer.
        /// </summary>
        private void LineRemovePoint_Click(object sender, EventArgs e)
        {
            BasePopupMethods.AlertConfirm(context, Resource.String.prompt_title_data_point_delete, Resource.String.prompt_button_delete, () =>
            {
                // All modes are switched off as well, which ends multi-select.
                SwitchOtherViewsToDefault(null);
                // This clears the snap layer's features but keeps the dataset, so the layer stays
                // bound to the map.
                if (dataSetSnapToLayer != null)
                {
                    PlateauService.dataService.DeleteDataSetAllFeatures(dataSetSnapToLayer.Id);
                }
                return true;
            });
        }
        #endregion
        #region 点击到属性

        /// <summary>
        /// Snap mode counts as active when any mode button's tag is true. Buttons not yet created
        /// count as off.
        /// </summary>
        private bool IsSnapTo
        {
            // Combines the Tag state of the six mode buttons through the properties below.
            get
            {
                return IsLineMiddlePoint || IsLineEndPoint || IsLineCrossPoint || IsLineIntersectionPoint || IsLineCenterPoint || IsLineNearestPoint;
            }
        }
        private bool IsLineMiddlePoint
        {
            // A null button or a null Tag reads as off.
            get { return lineMiddlePoint != null && lineMiddlePoint.Tag != null && (bool)lineMiddlePoint.Tag; }
        }

        private bool IsLineEndPoint
        {
            get { return lineEndPoint != null && lineEndPoint.Tag != null && (bool)lineEndPoint.Tag; }
        }

        private bool IsLineCrossPoint
        {
            get { return lineCrossPoint != null && lineCrossPoint.Tag != null && (bool)lineCrossPoint.Tag; }
        }

        private bool IsLineIntersectionPoint
        {
            get { return lineIntersectionPoint != null && lineIntersectionPoint.Tag != null && (bool)lineIntersectionPoint.Tag; }
        }

        private bool IsLineCenterPoint
        {
            get { return lineCenterPoint != null && lineCenterPoint.Tag != null && (bool)lineCenterPoint.Tag; }
        }

        private bool IsLineNearestPoint
        {
            get { return lineNearestPoint != null && lineNearestPoint.Tag != null && (bool)lineNearestPoint.Tag; }
        }

        #endregion

        #region 回调
        /// <summary>
        /// Reloads the DXF layers when background map management returns OK; any other result
        /// leaves the map unchanged.
        /// </summary>
        public override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.map_background_map_management && resultCode == Android.App.Result.Ok)
                {
                    // The job is read again, so that LoadDxf sees its current DXF configurations.
                    jobPoco = PlateauService.jobService.GetActiveJob();

                    // After background map management the active job is read again, and the DXF
                    // layers are rebuilt from its current configurations.
                    RemoveDxf();
                    LoadDxf();
                    // Asks the map control to redraw with the new layers.
                    mapView.Invalidate();
                }
            }
            catch (Exception ex)
            {
                this.Logger<MapFragment>().Error(ex.ToString());
            }
        }
        #endregion
    }
}
