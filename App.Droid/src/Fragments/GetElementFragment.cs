/*
 * Lets the user pick a point for the host screen, either from a list, from the map, by defining
 * one, by measuring one, or by finding the job point nearest to a current position. Each button
 * handler either starts another activity with a request code, or computes a point directly and
 * raises an event. OnActivityResult then deserializes the returned point and routes it to one of
 * the load events. In portrait the buttons live in a lazily built popup, which every handler
 * dismisses after acting. The host supplies input through the Func events (edit point, base
 * parameters, nearest-point parameters) and receives results through the Action events.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace App.Droid.Fragments
{
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Support.V4.View;
    using Android.Views;
    using Android.Widget;
    using System.Threading;

    using App.Droid.Methods;
    using App.Droid.Utils;

    using Base.Droid;
    using Base.Droid.CustomViews;
    using Base.Droid.Methods;
    using Base.Droid.Utils;
    using Services.Pcl.Locales;
    using Services.Pcl.Poco;
    using Services.Pcl.Utils;

    using Trimble.Ems.Bsi.Sensors;
    using Trimble.Ems.Cross;
    using Trimble.Ems.Definition;
    using Trimble.Ems.Survey;
    using Trimble.Ssi.Core;

    using JsonConvert = Newtonsoft.Json.JsonConvert;
    using Path = System.IO.Path;
    using Handler = Android.OS.Handler;
    using Toolbar = Android.Support.V7.Widget.Toolbar;
    using Trimble.Ssi.Ntrip;

    /// <summary>
    ///     选择项的 Fragment列表界面【选择位置 或 选择天线】
    /// </summary>
    internal partial class GetElementFragment : AtomBaseFragment
    {
        
        #region 用于 VS 自动生成
        /// <summary>
        /// In landscape FindViews fills these fields from the toolbar. In portrait DownList_Click
        /// fills them from the popup, and downList is the only one set there.
        /// </summary>
        private ImageButton selectFromList;
        private ImageButton selectFromMap;
        private ImageButton define;
        private ImageButton measure;
        private ImageButton nearMe;
        private ImageButton downList;
        #endregion
        
        /// <summary>
        /// The antenna and target helpers are set through out arguments in InitConfig, and stay
        /// null unless the element is a point and the measure button is visible.
        /// </summary>
        private AntennaFragment antennaFragment;
        private TargetFragment targetFragment;
        private PositionInstrumentType instrumentType;
        
        /// <summary>
        ///     Gets or sets a value indicating whether near me visiblity.
        /// </summary>
        public bool NearMeVisiblity { get; set; }

        /// <summary>
        /// When true, measure_Click computes the point immediately from the current receiver state
        /// instead of starting the confirm-and-survey flow.
        /// </summary>
        public bool MeasureInstant { get; set; }

        /// <summary>
        /// When true, Define_Click edits the point returned by OnGetEditPoint instead of defining a
        /// new one.
        /// </summary>
        public bool IsDefineEdit { get; set; }

        /// <summary>
        /// Only read when MeasureInstant is true; it chooses between measuring a base site and
        /// measuring an ordinary point.
        /// </summary>
        public bool IsMeasureBase { get; set; }

        /// <summary>
        /// The job supplies the coordinate system, the single point offset and the point list for
        /// the near-me search, and is passed on to the optical survey.
        /// </summary>
        public JobPoco JobPoco { get; set; }

        /// <summary>
        /// Every handler acts only for AtomElementType.Point; for other types the clicks just
        /// dismiss the popup.
        /// </summary>
        public AtomElementType ElementType { get; set; }

        #region ---------------------------------------------------------------
        /// <summary>
        ///     选中某个Element时
        /// </summary>
        public event Action<PointPoco> OnLoadPoint;

        /// <summary>
        ///     选中一个放样点时
        /// </summary>
        public event Action<PointPoco> OnLoadStakeoutPoint;

        /// <summary>
        ///     重载 LoadPoint 事件函数
        ///     选中点库中的某个Element时调用（与 OnLoadPoint 区别在于传点的Index）
        /// </summary>
        public event Action<int> OnLoadPointIndex;

        /// <summary>
        ///     获取编辑点坐标时
        /// </summary>
        public event Func<PointPoco> OnGetEditPoint;

        #endregion

        #region ---------------------------------------------------------------
        /// <summary>
        ///     Occurs when on measure base.
        /// </summary>
        public event Func<Tuple<double, double, bool, JobPoco>> OnBeforeMeasureBase;

        /// <summary>
        ///     Occurs when on load measured base site.
        /// </summary>
        public event Action<PointPoco, double> OnLoadMeasuredBaseSite;
        #endregion

        /// <summary>
        ///     界面样式是在 Landscape下还是 Portrait下
        ///     It will always be inflated in Landscape sub view.(横屏是显示于主界面右下 Layout_XXX 显示区)
        /// </summary>
        public bool IsHorizontal { get; set; } = true;

        /// <summary>
        /// Visibility flags are applied both in FindViews and when the popup is built;
        /// MeasureVisibility also decides whether the measure handler is attached at all.
        /// </summary>
        public bool SelectFromListVisibility { get; set; } = true;

        public bool SelectFromMapVisibility { get; set; } = true;

        public bool DefineVisibility { get; set; } = true;

        public bool MeasureVisibility { get; set; } = true;
        
        /// <summary>
        /// Passed unchanged to both the list activity and the map activity.
        /// </summary>
        public DxfConfiguration DxfConfiguration { get; set; }

        /// <summary>
        ///     GetElementFragment 使用目的：选中位置不try的作为【路线】，还有【查看】
        /// </summary>
        public SurveyPurpose SurveyPurpose { get; set; } = SurveyPurpose.Select;

        public MapOperationType MapOperationType { get; set; } = MapOperationType.SelectGeometry;

        /// <summary>
        /// Passed to the list activity. In OnActivityResult, ViewFromStakeout makes a list result
        /// an index for OnLoadPointIndex and sends a map result to OnLoadStakeoutPoint.
        /// </summary>
        public ViewPointsType ViewPointsType { get; set; } = ViewPointsType.ViewAndSelect;

        /// <summary>
        ///     平面目录项中，近我点的事件
        /// </summary>
        public event Func<Tuple<PointPoco, ProgressDialogView>> OnGetNearestPointParameters;

        /// <summary>
        /// Receives the position, within the job point list fetched by NearMe_Click, of the point
        /// nearest to the current point.
        /// </summary>
        public event Action<int> OnLoadNearestPoint;

        /// <summary>
        /// The measure check repeats the condition used when attaching, so the handler is removed
        /// under the same rule by which it was added.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (antennaFragment != null)
            {
                antennaFragment.OnClose -= this.AntennaFragment_OnClose;
            }
            if (targetFragment != null)
            {
                targetFragment.OnClose -= this.TargetFragment_OnClose;
            }
            if (selectFromList != null)
            {
                selectFromList.Click -= SelectFromList_Click;
            }
            if (define != null)
            {
                define.Click -= Define_Click;
            }
            if (measure != null)
            {
                if (this.ElementType == AtomElementType.Point && MeasureVisibility) measure.Click -= measure_Click;
            }
            if (nearMe != null)
            {
                nearMe.Click -= NearMe_Click;
            }
            if (downList != null)
            {
                downList.Click -= DownList_Click;
            }
        }

        protected override void DestroyObjects()
        {
            if (popupWindow != null)
            {
                popupWindow.Dispose();
            }
        }

        /// <summary>
        /// Created once, on the first drop-down click in portrait, and reused afterwards; it is
        /// disposed in DestroyObjects.
        /// </summary>
        private PopupWindow popupWindow;

        /// <summary>
        /// Opens the point list; the chosen point comes back in OnActivityResult under
        /// get_point_select_from_list.
        /// </summary>
        private void SelectFromList_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ElementType == AtomElementType.Point)
                {
                    AtomNavMethods.StartDataPointsActivity(this,
                        new ViewPointsParam() { typeActivity = GetType(), viewPointsType = ViewPointsType, dxfConfiguration = DxfConfiguration },
                        AtomRequestCode.get_point_select_from_list);

                    if (popupWindow != null && popupWindow.IsShowing) popupWindow.Dismiss();
                }

            }
            catch (System.Exception exception)
            {
                this.Logger().Error(exception.ToString());
            }
        }
        
        private void SelectFromMap_Click(object sender, EventArgs e)
        {
            try
            {
                // The map parameters travel as JSON under NavToKey. The intent is built for every
                // element type, but it is started only for points.
                var intent = new Intent(context, typeof(Activities.MapActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new MapParam()
                {
                    typeActivity = GetType(),
                    operationType = MapOperationType,
                    dxfConfiguration = DxfConfiguration
                }));
                if (this.ElementType == AtomElementType.Point)
                    StartActivityForResult(intent, AtomRequestCode.get_point_select_from_map);

                if (popupWindow != null && popupWindow.IsShowing) popupWindow.Dismiss();
            }
            catch (System.Exception exception)
            {
                this.Logger().Error(exception.ToString());
            }
        }

        /// <summary>
        /// For a point, this either edits the point supplied by the host or opens an empty
        /// definition; the result returns under get_point_define.
        /// </summary>
        private void Define_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.ElementType == AtomElementType.Point)
                {
                    if (IsDefineEdit)
                    {
                        #region 编辑点 点位
                        var editPoint = this.OnGetEditPoint?.Invoke();
                        // Only points that were themselves defined by hand may be edited; any
                        // other source shows an alert and leaves the popup open.
                        if(editPoint.SourceType != FeatureSourceType.DefinedPoint)
                        {
                            BasePopupMethods.AlertOK(context, ResourceValue.ThisPositionCannotBeEdited);
                            return;
                        }
                        #endregion

                        AtomNavMethods.StartDefinePointActivity(
                            fromFragment: this,
                            param: new DefineParam()
                            {
                                typeActivity = GetType(),
                                type = OperationType.Edit,
                                point = editPoint
                            },
                            requestCode: AtomRequestCode.get_point_define);
                    }
                    else
                    {
                        AtomNavMethods.StartDefinePointActivity(
                            fromFragment: this,
                            param: new DefineParam() { typeActivity = GetType() },
                            requestCode: AtomRequestCode.get_point_define);
                    }
                }

                if (popupWindow != null && popupWindow.IsShowing) popupWindow.Dismiss();
            }
            catch (System.Exception exception)
            {
                this.Logger().Error(exception.ToString());
            }
        }

        /// <summary>
        /// Always starts a new definition, even when IsDefineEdit is set, so a long press creates a
        /// point instead of editing one.
        /// </summary>
        private void Define_LongClick(object sender, View.LongClickEventArgs e)
        {
            try
            {
                if (this.ElementType == AtomElementType.Point)
                    AtomNavMethods.StartDefinePointActivity(
                        fromFragment: this,
                        param: new DefineParam() { typeActivity = GetType() },
                        requestCode: AtomRequestCode.get_point_define);

                if (popupWindow != null && popupWindow.IsShowing) popupWindow.Dismiss();
            }
            catch (System.Exception exception)
            {
                this.Logger().Error(exception.ToString());
            }
        }
        
        /// <summary>
        /// Instant mode computes a base site or a point at once from the receiver; otherwise the
        /// user confirms before a full survey, whose result arrives in OnActivityResult under
        /// get_point_measure.
        /// </summary>
        private void measure_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.MeasureInstant)
                {
                    //measure base
                    if (IsMeasureBase)
                    {
                        // The host supplies the base parameters. Item1 and Item2 are the first two
                        // inputs to GetPoint, and Item1 is also passed on with the result. When
                        // Item3 is true, the coordinate system is resolved from Item4's system and
                        // zone names; otherwise none is given. A null tuple skips the measurement.
                        var obj = this.OnBeforeMeasureBase?.Invoke();
                        if (obj != null)
                        {
                            var point = PlateauService.surveyService.GetPoint(obj.Item1, obj.Item2,
                                PlateauService.receiverService.ReferenceStation,
                                obj.Item3, obj.Item3 ? PlateauService.coordSysService.GetCoordSys(obj.Item4.CoordSys.SystemName, obj.Item4.CoordSys.ZoneName)
                                    : null, obj.Item4?.SinglePointOffset, AtomPositionMethods.TransPositionPoco);

                            this.OnLoadMeasuredBaseSite?.Invoke(point, obj.Item1);
                        }
                    }
                    //measure point
                    else
                    {
                        bool over = false;
                        // GetCrs fills over through its ref argument, and both that flag and the
                        // CRS are passed into GetPoint.
                        var crs = AtomMiscMethods.GetCrs(JobPoco, ref over, isStakeout: false);
                        var target = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);
                        // The current instrument's antenna gives the height, and the offset from
                        // GetAntennaHeightOffset is negated before being passed.
                        var point = PlateauService.surveyService.GetPoint(target.antenna.AntennaHeight,
                                -PlateauService.antennaService.GetAntennaHeightOffset(target),
                                PlateauService.receiverService.ReferenceStation, over, crs, JobPoco.SinglePointOffset, AtomPositionMethods.TransPositionPoco);
                    
                        this.OnLoadPoint?.Invoke(point);
                    }
                }
                else
                {
                    // Uses the helper fragments and instrument type prepared in InitConfig; when
                    // they close, TargetFragment_OnClose or AntennaFragment_OnClose starts the
                    // survey.
                    AtomMiscMethods.ConfirmBeforeSurvey(Activity, this.instrumentType, this.antennaFragment, this.targetFragment,
                        AtomRequestCode.get_point_measure);
                }

                if (popupWindow != null && popupWindow.IsShowing) popupWindow.Dismiss();
            }
            catch (System.Exception exception)
            {
                this.Logger().Error(exception.ToString());
            }
        }
        /// <summary>
        /// The id passed to this close callback is forwarded as the request code of the optical
        /// topo point survey.
        /// </summary>
        private void TargetFragment_OnClose(int id)
        {
            AtomNavMethods.StartSurveyOpticalActivity(JobPoco, this,
                new SurveyOpticalParam()
                {
                    surveyType = SurveyOpticalType.TopoPoint,
                    purpose = SurveyPurpose,
                    typeActivity = GetType()
                },
                id);
        }
        /// <summary>
        /// Same pattern for GNSS: the closing fragment's id becomes the request code of the point
        /// survey activity.
        /// </summary>
        private void AntennaFragment_OnClose(int id)
        {
            AtomNavMethods.StartSurveyGnssActivity(
                fromFragment: this,
                param: new SurveyGnssParam() { surveyType = SurveyGnssType.Point, purpose = SurveyPurpose, typeActivity = GetType() },
                requestCode: id);
        }

        /// <summary>
        /// The host supplies the current point and a progress dialog. All job points are then
        /// loaded asynchronously, and the index of the nearest one is raised through
        /// OnLoadNearestPoint.
        /// </summary>
        private void NearMe_Click(object sender, EventArgs e)
        {
            try
            {
                #region Near me
                Tuple<PointPoco, ProgressDialogView> tuple = this.OnGetNearestPointParameters?.Invoke();
                PointPoco currentPoint = tuple.Item1;
                ProgressDialogView progress = tuple.Item2;

                try
                {
                    var over = AtomMiscMethods.IsDataOrderDesending();
                    var crs = PlateauService.coordSysService.DefaultCrs;
                    // Points from CRD dataset files are left out of the search; all other source
                    // types are included.
                    var st = AtomTypeParseMethods.GetAllSourceTypeExcept(FeatureSourceType.CrdDatasetFile);

                    // Start 0 to end ServiceConst.MaxGeoObj loads every point of the job in one list.
                    PlateauService.dataService
                      .ListPointsOfJobAsync(
                          JobPoco,
                          over: over,
                          crs: crs,
                          sourceTypes: st,
                          optsFlag: FeatureFlag.All,
                          start: 0,
                          end: ServiceConst.MaxGeoObj,
                          solution: SolutionType.All)
                      .ContinueWith(x =>
                      {
                          // The continuation runs on the synchronization context captured here. On
                          // success with points, this method leaves the dialog as it is; only the
                          // empty and failed paths dismiss it.
                          if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                          {
                              #region 点库表 回调函数 UI Thread
                              if (x.Result != null && x.Result.Count > 0)
                              {
                                  #region Get nearest point & Load nearest point
                                  int index = AtomPositionMethods.GetNearestPoint(x.Result, currentPoint);
                                  this.OnLoadNearestPoint?.Invoke(index);
                                  #endregion
                              }
                              else
                              {
                                  progress.Dismiss();
                              }

                              #endregion
                          }
                          else
                          {
                              progress.Dismiss();
                          }
                      }, TaskScheduler.FromCurrentSynchronizationContext());

                    // Show is called after the continuation is scheduled. Because the continuation
                    // is posted to this same context, it cannot run, and so cannot dismiss, before
                    // this handler returns.
                    progress.Show();
                }
                catch (Exception ex)
                {
                    // A synchronous failure while starting the query must not leave the dialog on
                    // screen.
                    if (progress.IsShowing) progress.Dismiss();

                    this.Logger().Error(ex.ToString());
                }
                #endregion

                if (popupWindow != null && popupWindow.IsShowing) popupWindow.Dismiss();
            }
            catch (System.Exception exception)
            {
                this.Logger().Error(exception.ToString());
            }
        }

        /// <summary>
        /// The first click builds the popup and rewires the button fields to its widgets; later
        /// clicks reuse it. It is shown only when hidden, just below the drop-down button. For
        /// example, a button at window position (40, 300) with height 96 opens the popup at (40,
        /// 396).
        /// </summary>
        private void DownList_Click(object sender, EventArgs e)
        {
            try
            {
                #region popup window
                if (popupWindow == null)
                {
                    var popupWindowView = inflater.Inflate(Resource.Layout.layout_element_item_down, null);

                    // The final true makes the popup focusable; together with OutsideTouchable, a
                    // tap outside it can dismiss it.
                    popupWindow = new PopupWindow(popupWindowView, WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent, true);
                    popupWindow.Touchable = true;
                    popupWindow.SetBackgroundDrawable(new ColorDrawable(Color.White));
                    popupWindow.OutsideTouchable = true;
                    popupWindow.AnimationStyle = Resource.Style.PopupDownAnimation;

                    #region popup widgets
                    selectFromList = popupWindowView.FindViewById<ImageButton>(Resource.Id.btn_select_from_list);
                    selectFromMap = popupWindowView.FindViewById<ImageButton>(Resource.Id.btn_select_site_from_map);
                    define = popupWindowView.FindViewById<ImageButton>(Resource.Id.btn_point_define);
                    measure = popupWindowView.FindViewById<ImageButton>(Resource.Id.btn_measure);
                    nearMe = popupWindowView.FindViewById<ImageButton>(Resource.Id.btn_point_nearme);

                    selectFromList.Visibility = this.SelectFromListVisibility ? ViewStates.Visible : ViewStates.Gone;
                    selectFromMap.Visibility = this.SelectFromMapVisibility ? ViewStates.Visible : ViewStates.Gone;
                    define.Visibility = this.DefineVisibility ? ViewStates.Visible : ViewStates.Gone;
                    measure.Visibility = this.MeasureVisibility ? ViewStates.Visible : ViewStates.Gone;
                    nearMe.Visibility = this.NearMeVisiblity ? ViewStates.Visible : ViewStates.Gone;
                    #endregion

                    #region popup widgets: add event handler
                    selectFromList.Click += SelectFromList_Click;

                    selectFromMap.Click += SelectFromMap_Click;

                    define.Click += this.Define_Click;

                    define.LongClick += this.Define_LongClick;

                    // Same gating as in InitViews, so DestroyEvents can detach the measure handler
                    // under the same condition.
                    if (this.ElementType == AtomElementType.Point && MeasureVisibility)
                    {
                        measure.Click += this.measure_Click;
                    }

                    nearMe.Click += this.NearMe_Click;
                    #endregion
                }

                if (popupWindow.IsShowing == false)
                {
                    int[] location = new int[2];

                    this.downList.GetLocationInWindow(location);

                    popupWindow.ShowAtLocation(view, GravityFlags.NoGravity, location[0], location[1] + this.downList.Height);
                } 
                #endregion
                
            }
            catch (System.Exception exception)
            {
                this.Logger().Error(exception.ToString());
            }
        }

        /// <summary>
        /// Every result carries its payload as JSON under NavBackKey. A result whose code is not Ok
        /// is ignored, and the popup is dismissed whichever request returns.
        /// </summary>
        public override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (popupWindow != null && popupWindow.IsShowing) popupWindow.Dismiss();

                if (requestCode == AtomRequestCode.get_point_select_from_list)
                {
                    if (resultCode == Result.Ok)
                    {
                        // In stakeout viewing the list returns an integer index instead of a full
                        // point, so it is routed to OnLoadPointIndex.
                        if (ViewPointsType == ViewPointsType.ViewFromStakeout)
                        {
                            int index = JsonConvert.DeserializeObject<int>(data.GetStringExtra(ConstValue.NavBackKey));

                            OnLoadPointIndex?.Invoke(index);
                        }
                        else
                        {
                            PointPoco point = JsonConvert.DeserializeObject<PointPoco>(data.GetStringExtra(ConstValue.NavBackKey));

                            OnLoadPoint?.Invoke(point);
                        }

                    }
                }
                else if (requestCode == AtomRequestCode.get_point_select_from_map)
                {
                    if (resultCode == Result.Ok)
                    {
                        PointPoco point = JsonConvert.DeserializeObject<PointPoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        // A map pick during stakeout goes to OnLoadStakeoutPoint; any other mode
                        // treats it as an ordinary loaded point.
                        if (ViewPointsType == ViewPointsType.ViewFromStakeout)
                        {
                            OnLoadStakeoutPoint?.Invoke(point);
                        }
                        else
                        {
                            OnLoadPoint?.Invoke(point);
                        }
                    }
                }
                else if (requestCode == AtomRequestCode.get_point_define)
                {
                    // Both new and edited definitions return under this code and are handled the
                    // same way.
                    if (resultCode == Result.Ok)
                    {
                        PointPoco point = JsonConvert.DeserializeObject<PointPoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        OnLoadPoint?.Invoke(point);
                    }
                }
                else if (requestCode == AtomRequestCode.get_point_measure)
                {
                    // The result of the survey started from the helper fragments' close callbacks.
                    if (resultCode == Result.Ok)
                    {
                        PointPoco point = JsonConvert.DeserializeObject<PointPoco>(data.GetStringExtra(ConstValue.NavBackKey));

                        OnLoadPoint?.Invoke(point);
                    }
                }
            }
            catch (System.Exception exception)
            {
                this.Logger().Error(exception.ToString());
            }
        }
    }
}
