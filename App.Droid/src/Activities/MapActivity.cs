/*
 * Hosts a map screen that can also record survey points. Navigation parameters decide its mode:
 * viewing or selecting DXF geometry, viewing an alignment, or surveying. It places a map fragment,
 * a position report fragment, an optional camera fragment with a bubble level, and, in survey
 * mode, a survey operation fragment. The activity relays events between these fragments. The
 * position report fragment holds the shared last point and last continuous point, and the activity
 * answers the survey fragment's requests from them. Results go back to the caller under
 * NavBackKey: a selected geometry, or the edited measure configuration.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;

namespace App.Droid.Activities
{
    [Activity(Label = "MapActivity"
           , Icon = "@drawable/ic_action_atom"
           , ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
           , ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation
           | Android.Content.PM.ConfigChanges.ScreenSize
           | Android.Content.PM.ConfigChanges.KeyboardHidden
           | Android.Content.PM.ConfigChanges.Locale
           | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class MapActivity : AtomBaseActivity
    {
        /// <summary>
        /// Container of the map fragment; its fragment raises select, measure and survey-config
        /// toggle events, and its mapView is used for popup placement, redraws and auto-scroll.
        /// </summary>
        private FrameLayout mapLayout;
        private MapFragment mapFragment;
        private FrameLayout positionLayout;
        private PositionReportFragment positionReportFragment;
        /// <summary>
        /// Container of the survey panel; it only exists when InitSurveyOperation has run, that is
        /// in survey mode.
        /// </summary>
        private FrameLayout operationLaout;
        private SurveyOperationFragment surveyOperationFragment;
        /// <summary>
        /// Overlay holding the camera and bubble level, shown only between OnInvokeCamera and
        /// QuitCamera.
        /// </summary>
        private FrameLayout cameraBubbleLayout;
        private FrameLayout cameraLayout;
        private CameraFragment cameraFragment;
        private BubbleLeveling bubbleLeveling;
        /// <summary>
        /// Navigation parameters from the NavToKey extra, read in Initialize; operationType,
        /// DoSurvey, measureConfig, surveyGnssParam and typeActivity drive the rest of the class.
        /// </summary>
        private MapParam mapParam;
        /// <summary>
        /// Geometry color popup, built in InitFields and toggled by the action bar color button.
        /// </summary>
        private PopupWindow popupWindow;
        private JobPoco jobPoco;
        private bool isGridCoor;
        private ICrs crs;

        private PositionInstrumentType instrumentType;
        private AntennaPoco antennaPoco;
        /// <summary>
        /// True when the instrument type and antenna call for the trotter workflow; useCamera
        /// requires it.
        /// </summary>
        private bool isTrotterWorkflow;
        /// <summary>
        /// Camera use needs both the trotter workflow and the camera option, for example trotter
        /// true but option false gives false.
        /// </summary>
        private bool useCamera;

        protected override void OnCreate(Bundle bundle)
        {
            // These values are computed before base.OnCreate so they are ready for any setup it
            // triggers; useCamera is read by the camera, survey and measure code below.
            instrumentType = PlateauService.utilService.GetInstrumentType();
            antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);
            isTrotterWorkflow = AtomValidateMethods.IsTrotterWorkflow(instrumentType, antennaPoco);
            useCamera = isTrotterWorkflow && AtomMiscMethods.UserCamera();
            base.OnCreate(bundle);
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.Atom_Map);
        }

        protected override void Initialize()
        {
            // Later steps assume mapParam is present, since they read it without a null check.
            mapParam = JsonConvert.DeserializeObject<MapParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            if (ActionBar != null)
            {
                // DXF select and view modes get only the settings button on the one-button layout;
                // every other mode also gets the geometry color button on a different layout.
                if (mapParam.operationType == MapOperationType.SelectDxf || mapParam.operationType == MapOperationType.ViewDxf)

                {
                    actions = new List<CustomViewAction>
                    {
                        new CustomViewAction(Resource.Id.map_settings,new EventHandler(ShowMapSettings))
                    };
                    actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.Base_ActionBar_Custom_1, actions);
                }
                else
                {
                    actions = new List<CustomViewAction>
                    {
                        new CustomViewAction(Resource.Id.map_settings,new EventHandler(ShowMapSettings)),
                        new CustomViewAction(Resource.Id.map_color,new EventHandler(ShowGeometryColor)),
                    };
                    actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.Base_ActionBar_Custom_3, actions);
                }
            }

            // The map, position and camera fragments are always set up; the survey panel is added
            // only when DoSurvey is set, so surveyOperationFragment stays null otherwise.
            InitMap();
            InitPositionReport();
            InitCameraAndBubbleLeveling();

            if (mapParam.DoSurvey)
            {
                InitSurveyOperation();
            }
            base.Initialize();
        }

        protected override void OnResume()
        {
            if (ActionBar != null)
            {
                int tmpResId;
                // The title follows the mode: ViewRoad shows the alignment title, the three DXF
                // modes share the DXF title, and any other mode gets the plain map title.
                if (mapParam.operationType == MapOperationType.ViewRoad)
                {
                    tmpResId = Resource.String.map_view_alignment;
                }
                else if (mapParam.operationType == MapOperationType.PreviewDxf
                    || mapParam.operationType == MapOperationType.SelectDxf
                    || mapParam.operationType == MapOperationType.ViewDxf)
                {
                    tmpResId = Resource.String.map_view_dxf;
                }
                else
                {
                    tmpResId = Resource.String.page_title_map;
                }
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(tmpResId), PlateauService.jobService.ActiveJob);
            }
            base.OnResume();
        }

        private void ShowMapSettings(object sender, EventArgs e)
        {
            try
            {
                ActivityNavParam param = new ActivityNavParam();
                // The settings screen receives this activity's type so its result intent targets
                // the map; OnActivityResult picks it up under the map_settings request code.
                param.typeActivity = GetType();
                Intent intent = new Intent(this, typeof(MapSettingsActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                StartActivityForResult(intent, AtomRequestCode.map_settings);
            }
            catch (Exception ex)
            {
                Log.Logger<MapActivity>(this).Error(ex.ToString());
            }
        }

        private void ShowGeometryColor(object sender, EventArgs e)
        {
            try
            {
                // A second tap on the color button closes the open popup instead of showing it
                // again.
                if (popupWindow.IsShowing)
                {
                    popupWindow.Dismiss();
                }
                else
                {
                    int[] location = new int[2];
                    mapFragment.mapView.GetLocationOnScreen(location);
                    // Aligns the popup's right edge with the map's right edge at the map's top;
                    // for example, a map at x 0 and 1080 wide with a 300-wide popup puts it at x
                    // 780.
                    popupWindow.ShowAtLocation(mapFragment.mapView, GravityFlags.NoGravity
                        , location[0] + mapFragment.mapView.MeasuredWidth - popupWindow.Width
                        , location[1]);
                }
            }
            catch (Exception ex)
            {
                Log.Logger<MapActivity>(this).Error(ex.ToString());
            }
        }

        protected override void DestroyEvents()
        {
            // Each handler attached in the Init methods and the distance monitor is detached here;
            // the null checks cover fragments that were never created in the current mode.
            if (mapFragment != null)
            {
                mapFragment.OnSelect -= MapFragment_OnSelect;
                mapFragment.OnMeasure -= MapFragment_OnMeasure;
                mapFragment.OnShowSurveyConfig -= MapFragment_OnShowSurveyConfig;
            }

            if (positionReportFragment != null)
            {
                positionReportFragment.OnClose -= PositionReportFragment_OnClose;
                positionReportFragment.OnCalculateDistance -= PositionReportFragment_OnCalculateDistance;
            }

            if (surveyOperationFragment != null)
            {
                surveyOperationFragment.OnGetLastContinuousPoint -= SurveyOperationFragment_OnGetLastContinuousPoint;
                surveyOperationFragment.OnSetLastContinuousPoint -= SurveyOperationFragment_OnSetLastContinuousPoint;
                surveyOperationFragment.OnGetLastPoint -= SurveyOperationFragment_OnGetLastPoint;
                surveyOperationFragment.OnUnFreezePosition -= SurveyOperationFragment_OnUnFreezePosition;
                surveyOperationFragment.OnDoAfterSavePointForPosition -= SurveyOperationFragment_OnDoAfterSavePointForPosition;
                surveyOperationFragment.OnIsPosReporting -= SurveyOperationFragment_OnIsPosReporting;
                surveyOperationFragment.OnStartContinuousDistanceMonitor -= SurveyOperationFragment_OnStartContinuousDistanceMonitor;
                surveyOperationFragment.OnStopContinuousDistanceMonitor -= SurveyOperationFragment_OnStopContinuousDistanceMonitor;
                surveyOperationFragment.OnInvokeCamera -= SurveyOperationFragment_OnInvokeCamera;
            }

            if (cameraFragment != null)
            {
                cameraFragment.OnCancel -= CameraFragment_OnCancel;
                cameraFragment.OnOK -= CameraFragment_OnOK;
                cameraFragment.OnCalibrate -= CameraFragment_OnCalibrate;
            }

            // The antenna handler is attached in every mode by InitCameraAndBubbleLeveling, so it
            // is detached whenever the service exists.
            if (PlateauService.antennaService != null)
            {
                PlateauService.antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }
        }

        protected override void DestroyObjects()
        {
            if (popupWindow != null)
            {
                popupWindow.Dismiss();
            }
        }

        private void InitMap()
        {
            mapLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.map);

            if (mapLayout != null)
            {
                mapFragment = new MapFragment();
                mapFragment.OnSelect += MapFragment_OnSelect;
                mapFragment.OnMeasure += MapFragment_OnMeasure;
                mapFragment.OnShowSurveyConfig += MapFragment_OnShowSurveyConfig;
                // The map fragment receives the activity's own extras, so it reads the same
                // navigation parameters.
                mapFragment.Arguments = Intent.Extras;
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.map, mapFragment);
                ft.Commit();
            }
        }

        private void MapFragment_OnShowSurveyConfig()
        {
            // Toggles the survey panel between shown and gone each time the map asks for the
            // survey configuration.
            operationLaout.Visibility = operationLaout.Visibility == ViewStates.Visible ? ViewStates.Gone : ViewStates.Visible;
        }

        private void MapFragment_OnMeasure(Action<bool> action)
        {
            try
            {
                // With the camera in a non-continuous survey, the panel is hidden and Measure gets
                // no callback, so the map's action is never called. Otherwise the map's action
                // receives the continuous-working flag that Measure reports.
                if (useCamera
                    && mapParam.surveyGnssParam.surveyType != SurveyGnssType.Continuous)
                {
                    operationLaout.Visibility = ViewStates.Gone;
                    surveyOperationFragment.Measure(null);
                }
                else
                {
                    surveyOperationFragment.Measure((isContinuousWorking) =>
                    {
                        action(isContinuousWorking);
                    });
                }
            }
            catch (Exception ex)
            {
                Log.Logger<MapActivity>(this).Error(ex.ToString());
            }
        }

        private void MapFragment_OnSelect(GeometryPoco obj)
        {
            // Returns the picked geometry, serialized under NavBackKey, to the activity type named
            // in mapParam, then closes.
            Intent intent = new Intent(this, mapParam.typeActivity);
            intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(obj));
            SetResult(Result.Ok, intent);
            Close();
        }

        private void InitPositionReport()
        {
            positionLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.position);

            if (positionLayout != null)
            {
                // Outside survey mode the report stays hidden, but the fragment is still created
                // because the survey and camera handlers read and write its state.
                if (!mapParam.DoSurvey)
                {
                    positionLayout.Visibility = ViewStates.Gone;
                }
                positionReportFragment = new PositionReportFragment();
                positionReportFragment.OnClose += PositionReportFragment_OnClose;
                positionReportFragment.IsLiteLayout = true;
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.position, positionReportFragment);
                ft.Commit();
            }
        }

        private void PositionReportFragment_OnClose()
        {
            Close();
        }

        private void InitCameraAndBubbleLeveling()
        {
            cameraBubbleLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.camera_bubble);
            // The camera overlay starts hidden and is shown by
            // SurveyOperationFragment_OnInvokeCamera.
            cameraBubbleLayout.Visibility = ViewStates.Gone;
            bubbleLeveling = BaseViewMethods.FindViewById<BubbleLeveling>(viewList, this, Resource.Id.map_bubbleleveling);
            cameraLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.map_camera);

            // The camera fragment and bubble antenna height are set only when the camera is used;
            // the antenna subscription below is made in every mode.
            if (cameraLayout != null && useCamera)
            {
                bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);
                cameraFragment = new CameraFragment();
                cameraFragment.OnCancel += CameraFragment_OnCancel;
                cameraFragment.OnOK += CameraFragment_OnOK;
                cameraFragment.OnCalibrate += CameraFragment_OnCalibrate;
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.map_camera, cameraFragment);
                ft.Commit();
            }
            PlateauService.antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;
        }

        private void CameraFragment_OnCalibrate()
        {
            if (bubbleLeveling != null)
            {
                bubbleLeveling.Calibrate();
            }
        }

        private void CameraFragment_OnOK(bool isContinuousSurvey, bool isMultipleEpochs)
        {
            // Multi-epoch measuring keeps the camera open and passes QuitCamera as the callback,
            // so it closes only after the epochs finish. A single-epoch OK closes the camera at
            // once, then stops a continuous survey or takes one measurement.
            if (isMultipleEpochs)
            {
                surveyOperationFragment.MeasureHandler(QuitCamera);
            }
            else
            {
                QuitCamera();
                if (isContinuousSurvey)
                {
                    surveyOperationFragment.StopMeasureHandler();
                }
                else
                {
                    surveyOperationFragment.MeasureHandler(null);
                }
            }
        }

        private void QuitCamera()
        {
            // Undoes SurveyOperationFragment_OnInvokeCamera: hides the overlay, stops the camera
            // and clears the report's camera flag.
            cameraBubbleLayout.Visibility = ViewStates.Gone;
            cameraFragment.StopCamera();
            positionReportFragment.UseCamera = false;
        }

        private void CameraFragment_OnCancel()
        {
            QuitCamera();
        }

        private void antennaService_OnAntennaSettingsChanged(Antenna antenna)
        {
            try
            {
                // Skips the update once the activity is disposed, so no work is queued against
                // torn-down views.
                if (isDisposed)
                {
                    return;
                }
                // The update touches the bubble level view, so it runs on the UI thread.
                RunOnUiThread(() =>
                  {
                      try
                      {
                          // An AntennaPoco is created when none was found at startup, so the new
                          // antenna can still give a height.
                          if (antennaPoco == null)
                          {
                              antennaPoco = new AntennaPoco();
                          }
                          antennaPoco.antenna = antenna;
                          bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);
                      }
                      catch (Exception ex)
                      {
                          Log.Logger<MapActivity>(this).Error(ex.ToString());
                      }
                  });
            }
            catch (Exception ex)
            {
                Log.Logger<MapActivity>(this).Error(ex.ToString());
            }
        }

        private void InitSurveyOperation()
        {
            operationLaout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.map_operation);
            if (operationLaout != null)
            {
                // The panel starts hidden and is toggled by MapFragment_OnShowSurveyConfig.
                operationLaout.Visibility = ViewStates.Gone;
                surveyOperationFragment = new SurveyOperationFragment();
                surveyOperationFragment.UserCamera = useCamera;
                surveyOperationFragment.OnMap = true;
                // The fragment is seeded from the caller's measure configuration; ReturnToSurvey
                // reads the same six properties back, so edits made here reach the caller.
                surveyOperationFragment.PointName = mapParam.measureConfig.ptName;
                surveyOperationFragment.PointCode = mapParam.measureConfig.ptCode;
                surveyOperationFragment.Epoches = mapParam.measureConfig.epoches;
                surveyOperationFragment.TimeInterval = mapParam.measureConfig.timeInterval;
                surveyOperationFragment.DistanceInterval = mapParam.measureConfig.distanceInterval;
                surveyOperationFragment.IsContinuousTime = mapParam.measureConfig.isContinuousTime;
                surveyOperationFragment.OnGetLastContinuousPoint += SurveyOperationFragment_OnGetLastContinuousPoint;
                surveyOperationFragment.OnSetLastContinuousPoint += SurveyOperationFragment_OnSetLastContinuousPoint;
                surveyOperationFragment.OnGetLastPoint += SurveyOperationFragment_OnGetLastPoint;
                surveyOperationFragment.OnUnFreezePosition += SurveyOperationFragment_OnUnFreezePosition;
                surveyOperationFragment.OnDoAfterSavePointForPosition += SurveyOperationFragment_OnDoAfterSavePointForPosition;
                surveyOperationFragment.OnIsPosReporting += SurveyOperationFragment_OnIsPosReporting;
                surveyOperationFragment.OnStartContinuousDistanceMonitor += SurveyOperationFragment_OnStartContinuousDistanceMonitor;
                surveyOperationFragment.OnStopContinuousDistanceMonitor += SurveyOperationFragment_OnStopContinuousDistanceMonitor;
                surveyOperationFragment.OnInvokeCamera += SurveyOperationFragment_OnInvokeCamera;
                // The GNSS survey parameters are wrapped in a new intent's extras under NavToKey,
                // so the fragment gets them as arguments in the same form as the map's own
                // parameters.
                Intent intent = new Intent();
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(mapParam.surveyGnssParam));
                surveyOperationFragment.Arguments = intent.Extras;
                var ft = FragmentManager.BeginTransaction();
                ft.Replace(Resource.Id.map_operation, surveyOperationFragment);
                ft.Commit();
            }
        }

        /// <summary>
        /// The last continuous point lives in the position report fragment; the survey fragment
        /// reads and writes it through these two handlers.
        /// </summary>
        private PointPoco SurveyOperationFragment_OnGetLastContinuousPoint()
        {
            return positionReportFragment.LastContinuousPoint;
        }

        private void SurveyOperationFragment_OnSetLastContinuousPoint(PointPoco point)
        {
            positionReportFragment.LastContinuousPoint = point;
        }

        private PointPoco SurveyOperationFragment_OnGetLastPoint()
        {
            return positionReportFragment.LastPoint;
        }

        private void SurveyOperationFragment_OnUnFreezePosition()
        {
            // Unfreezing picks the position color from instrument state: ready with camera gives
            // the camera color, ready without camera gives black, and not ready gives red.
            positionReportFragment.IsFreezeReport = false;
            if (PlateauService.instrumentService.IsReady)
            {
                if (useCamera)
                {
                    positionReportFragment.SetPostionColor(AtomConst.CameraColor);
                }
                else
                {
                    positionReportFragment.SetPostionColor(Color.Black);
                }
            }
            else
            {
                positionReportFragment.SetPostionColor(Color.Red);
            }
        }

        private void SurveyOperationFragment_OnDoAfterSavePointForPosition(PointPoco position, bool freeze)
        {
            positionReportFragment.ShowPositionInfoAfterSave(position);
            // A frozen report is marked in blue until SurveyOperationFragment_OnUnFreezePosition
            // clears it.
            if (freeze)
            {
                positionReportFragment.IsFreezeReport = true;
                positionReportFragment.SetPostionColor(Color.Blue);
            }
        }

        private bool SurveyOperationFragment_OnIsPosReporting()
        {
            return positionReportFragment.IsPosReporting;
        }

        private void SurveyOperationFragment_OnStartContinuousDistanceMonitor()
        {
            // Distance-based continuous surveying works by listening to each position the report
            // fragment computes until the stop handler detaches.
            positionReportFragment.OnCalculateDistance += PositionReportFragment_OnCalculateDistance;
        }

        private void SurveyOperationFragment_OnStopContinuousDistanceMonitor()
        {
            if (positionReportFragment != null)
            {
                positionReportFragment.OnCalculateDistance -= PositionReportFragment_OnCalculateDistance;
            }
        }

        private void SurveyOperationFragment_OnInvokeCamera(bool isContinuousSurvey, bool isMultipleEpochs)
        {
            cameraBubbleLayout.Visibility = ViewStates.Visible;
            cameraFragment.IsContinuousSurvey = isContinuousSurvey;
            cameraFragment.IsMultipleEpochs = isMultipleEpochs;
            cameraFragment.StartCamera();
            positionReportFragment.UseCamera = true;
        }

        private void PositionReportFragment_OnCalculateDistance(PointPoco currPoint)
        {
            if (isDisposed)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                try
                {
                    // The horizontal distance is taken from the last recorded continuous point,
                    // not the previous fix. With ContinuousDistance 5, a fix 3.2 away is ignored
                    // and the reference stays put. A later fix 5.4 away is recorded, adds 5.4 to
                    // Elapsed and becomes the new reference.
                    double distance = PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(positionReportFragment.LastContinuousPoint, currPoint);

                    if (distance >= surveyOperationFragment.ContinuousDistance)
                    {
                        surveyOperationFragment.Elapsed += distance;
                        positionReportFragment.LastContinuousPoint = currPoint;
                        surveyOperationFragment.GetPositionResult(currPoint, 0, 0, 0, false, false);
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger<MapActivity>(this).Error(ex.ToString());
                }
            });
        }

        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
            try
            {
                if (hasFocus)
                {
                    // Regaining focus queues a map redraw, unless the map view has already been
                    // disposed.
                    if (mapFragment.mapView != null
                        && !mapFragment.mapView.IsDisposed)
                    {
                        mapFragment.mapView.QueueInvalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Logger<MapActivity>(this).Error(ex.ToString());
            }
        }

        protected override void FindViews()
        {
        }

        protected override void InitFields()
        {
            View view = LayoutInflater.From(this).Inflate(Resource.Layout.Atom_GeometryPoco_Color, null);
            // Measuring with zero specs, meaning unspecified size, gives the layout's natural
            // size, which becomes the popup size and feeds the right-edge placement in
            // ShowGeometryColor.
            view.Measure(0, 0);
            popupWindow = new PopupWindow(view, view.MeasuredWidth, view.MeasuredHeight, true);
            popupWindow.Touchable = true;
            popupWindow.SetBackgroundDrawable(new ColorDrawable(Color.White));
            // Touches outside the popup are passed to it, together with the background set above
            // and focusability, so it can close when tapped outside.
            popupWindow.OutsideTouchable = true;
            popupWindow.AnimationStyle = Resource.Style.AtomConfirmAnimStyle;
        }

        protected override void InitConfig()
        {
            jobPoco = PlateauService.jobService.GetActiveJob();
            // Loads the active job and resolves its CRS; isGridCoor is filled through the ref
            // argument.
            crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);
        }

        protected override void InitViews()
        {
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            try
            {
                if (requestCode == AtomRequestCode.map_settings)
                {
                    if (resultCode == Result.Ok)
                    {
                        // The settings screen returns no data, so the stored settings are reread
                        // and only AutoScroll is applied to the map.
                        MapSettingsPoco settings = PlateauService.utilService.GetMapSettings();
                        if (settings != null)
                        {
                            mapFragment.mapView.AutoScroll = settings.AutoScroll;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Logger<MapActivity>(this).Error(ex.ToString());
            }
        }

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    // In survey mode the measure configuration is set as the result before the
                    // base handler runs.
                    if (mapParam.DoSurvey)
                    {
                        ReturnToSurvey();
                    }
                }
                else if (keyCode == Keycode.VolumeDown)
                {
                    // In survey mode, releasing volume down takes a measurement and the key is
                    // consumed; outside survey mode it goes to the base handler.
                    if (mapParam.DoSurvey)
                    {
                        surveyOperationFragment.Measure(null);
                        return true;
                    }
                }
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Log.Logger<MapActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        public override bool OnKeyDown([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            // Volume down presses are always consumed, so the system volume does not change; the
            // action happens on key up.
            if (keyCode == Keycode.VolumeDown)
            {
                return true;
            }
            return base.OnKeyDown(keyCode, e);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    // The action bar home button returns the measure configuration the same way
                    // the back key does.
                    if (mapParam.DoSurvey)
                    {
                        ReturnToSurvey();
                    }
                }

                return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                Log.Logger<MapActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        private void ReturnToSurvey()
        {
            // Returns the survey panel's current point name, code, epochs, intervals and
            // continuous-time flag under NavBackKey. It only sets the result; closing is left to
            // the key or menu handling that called it.
            MapMeasureConfig mapMeasureConfig = new MapMeasureConfig();
            mapMeasureConfig.ptName = surveyOperationFragment.PointName;
            mapMeasureConfig.ptCode = surveyOperationFragment.PointCode;
            mapMeasureConfig.epoches = surveyOperationFragment.Epoches;
            mapMeasureConfig.timeInterval = surveyOperationFragment.TimeInterval;
            mapMeasureConfig.distanceInterval = surveyOperationFragment.DistanceInterval;
            mapMeasureConfig.isContinuousTime = surveyOperationFragment.IsContinuousTime;
            Intent intent = new Intent(this, mapParam.typeActivity);
            intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(mapMeasureConfig));
            SetResult(Result.Ok, intent);
        }
    }
}
