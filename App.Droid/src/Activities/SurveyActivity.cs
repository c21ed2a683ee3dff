/*
 * Runs a survey screen that places three fragments in frame layouts (a position report, a camera
 * with a bubble level, and survey operation controls) and passes data between them through their
 * events. The survey settings arrive as JSON in the launching intent and choose the title, the
 * continuous-survey rules and the activity that receives a measured point. The operation fragment
 * asks this activity for the last points, to freeze or unfreeze the report, to watch distance, or
 * to open the camera; each request is forwarded to the position report or camera fragment. Every
 * way out (Home, Back, or choosing a point) goes through Exit, which saves the job and asks for
 * confirmation while a continuous survey is running.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;

using AtomDroidMethods = App.Droid.Methods.AtomValidateMethods;
using AtomBaseMethods = Base.Droid.Methods.BaseViewMethods;
using AtomBasePopupMethods = Base.Droid.Methods.BasePopupMethods;
using BaseActionBarMethods = Base.Droid.Methods.BaseActionBarMethods;

namespace App.Droid.Activities
{
    [Activity(Label = "SurveyActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class SurveyActivity : AtomBaseActivity
    {
        FrameLayout positionLayout;
        Fragments.PositionReportFragment positionReportFragment;

        /// <summary>
        /// Holds both the camera fragment and the bubble level; it starts hidden and is swapped
        /// with the operation layout while the camera is in use.
        /// </summary>
        FrameLayout cameraBubbleLevelingLayout;
        FrameLayout cameraLayout;
        Fragments.CameraFragment cameraFragment;
        CustomViews.BubbleLeveling bubbleLeveling;

        FrameLayout operationLaout;
        Fragments.SurveyOperationFragment surveyOperationFragment;

        /// <summary>
        /// Read from the NavToKey extra in Initialize; later methods read it with no null check, so
        /// the extra must be present.
        /// </summary>
        SurveyGnssParam surveyParam;

        PositionInstrumentType instrumentType;
        AntennaPoco antennaPoco;
        bool isTrotterWorkflow;
        /// <summary>
        /// True only in the trotter workflow when AtomMiscMethods.UserCamera() also returns true;
        /// it decides whether a camera fragment exists and whether the volume key measures.
        /// </summary>
        bool useCamera;

        protected override void OnCreate(Bundle bundle)
        {
            // These values are set before base.OnCreate because Initialize and its helpers read
            // useCamera and antennaPoco.
            instrumentType = PlateauService.utilService.GetInstrumentType();
            antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);
            isTrotterWorkflow = AtomDroidMethods.IsTrotterWorkflow(instrumentType, antennaPoco);
            useCamera = isTrotterWorkflow && AtomMiscMethods.UserCamera();

            base.OnCreate(bundle);
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.surveyMain);
        }

        protected override void Initialize()
        {
            // The same extras are later passed whole to the fragments as their Arguments.
            surveyParam = JsonConvert.DeserializeObject<SurveyGnssParam>(Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));

            if (ActionBar != null)
            {
                // The search icon opens the point list and the map icon opens the map.
                actions = new List<CustomViewAction>()
                {
                    new CustomViewAction(Resource.Drawable.search, Preview),
                    new CustomViewAction(Resource.Drawable.map, ShowMap),
                };

                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.surveyActionBar, actions);
            }

            // Each helper attaches one fragment to its container and wires its events before
            // base.Initialize runs.
            InitPositionReport();
            InitCameraAndBubbleLeveling();
            InitSurveyOperation();

            base.Initialize();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (ActionBar != null)
            {
                // The title follows the survey type; a type not listed here leaves the title
                // unchanged.
                if (surveyParam.surveyType == SurveyGnssType.Point)
                {
                    AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.survey_point), PlateauService.jobService.ActiveJob);
                }
                else if (surveyParam.surveyType == SurveyGnssType.CtrlPoint)
                {
                    AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.survey_ctrl_point), PlateauService.jobService.ActiveJob);
                }
                else if (surveyParam.surveyType == SurveyGnssType.Offset)
                {
                    AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.survey_offset_point), PlateauService.jobService.ActiveJob);
                }
                else if (surveyParam.surveyType == SurveyGnssType.Continuous)
                {
                    AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.continuous_survey), PlateauService.jobService.ActiveJob);
                }
            }
        }

        /// <summary>
        /// Undoes every subscription made in the Init methods and by the distance monitor, so the
        /// fragments and the antenna service stop calling into this activity; the service's event
        /// would otherwise keep a reference to it.
        /// </summary>
        protected override void DestroyEvents()
        {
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
                surveyOperationFragment.OnMeasureAndSelectPoint -= SurveyOperationFragment_OnMeasureAndSelectPoint;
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

            if (PlateauService.antennaService != null)
            {
                PlateauService.antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }
        }

        protected override void DestroyObjects()
        {

        }

        void InitPositionReport()
        {
            positionLayout = AtomBaseMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.surveyMainPositionReportLayout);
            if (positionLayout != null)
            {
                // Only OnClose is wired here; OnCalculateDistance is added only while a continuous
                // distance monitor runs.
                positionReportFragment = new Fragments.PositionReportFragment();
                positionReportFragment.OnClose += PositionReportFragment_OnClose;
                positionReportFragment.Arguments = Intent.Extras;

                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.surveyMainPositionReportLayout, positionReportFragment);
                transaction.Commit();
            }
        }

        void InitCameraAndBubbleLeveling()
        {
            cameraBubbleLevelingLayout = AtomBaseMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.surveyMainCameraBubbleLevelinglayout);
            // Hidden at start; only SurveyOperationFragment_OnInvokeCamera makes it visible.
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;

            bubbleLeveling = AtomBaseMethods.FindViewById<CustomViews.BubbleLeveling>(viewList, this, Resource.Id.surveyMainBubbleLeveling);

            cameraLayout = AtomBaseMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.surveyMainCameraLayout);
            // Without a camera layout or without useCamera, cameraFragment stays null and the
            // bubble level's antenna height is not set here.
            if (cameraLayout != null && useCamera)
            {
                bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);

                cameraFragment = new Fragments.CameraFragment();
                cameraFragment.OnCancel += CameraFragment_OnCancel;
                cameraFragment.OnOK += CameraFragment_OnOK;
                cameraFragment.OnCalibrate += CameraFragment_OnCalibrate;

                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.surveyMainCameraLayout, cameraFragment);
                transaction.Commit();
            }

            // Subscribed whether or not the camera is used, and removed again in DestroyEvents.
            PlateauService.antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;
        }

        void CameraFragment_OnCalibrate()
        {
            if (bubbleLeveling != null)
            {
                bubbleLeveling.Calibrate();
            }
        }

        /// <summary>
        /// With multiple epochs the camera stays open and QuitCamera is handed to MeasureHandler as
        /// its callback; otherwise the camera closes first and then a continuous survey stops
        /// measuring while a single survey measures once with no callback.
        /// </summary>
        void CameraFragment_OnOK(bool isContinuousSurvey, bool isMultipleEpochs)
        {
            if (isMultipleEpochs)
            {
                surveyOperationFragment.MeasureHandler(QuitCamera);
            }
            else
            {
                QuitCamera();
                if (isContinuousSurvey)
                    surveyOperationFragment.StopMeasureHandler();
                else
                    surveyOperationFragment.MeasureHandler(null);
            }
        }

        /// <summary>
        /// Reverses SurveyOperationFragment_OnInvokeCamera step by step: shows the operation panel,
        /// stops the camera and returns the position report to its full layout.
        /// </summary>
        void QuitCamera()
        {
            cameraBubbleLevelingLayout.Visibility = ViewStates.Gone;
            operationLaout.Visibility = ViewStates.Visible;
            cameraFragment.StopCamera();
            positionReportFragment.IsLiteLayout = false;
            positionReportFragment.UseCamera = false;
        }

        void CameraFragment_OnCancel()
        {
            QuitCamera();
        }

        /// <summary>
        /// The event is handled on the UI thread through RunOnUiThread, and nothing is done once
        /// the activity is disposed; errors are logged on both sides of the thread hop so none
        /// escape.
        /// </summary>
        void antennaService_OnAntennaSettingsChanged(Antenna antenna)
        {
            try
            {
                if (isDisposed) return;

                RunOnUiThread(() =>
                {
                    try
                    {
                        // Creates an empty AntennaPoco when none was loaded, so the new antenna
                        // still produces a bubble-level height.
                        if (antennaPoco == null)
                        {
                            antennaPoco = new AntennaPoco();
                        }
                        antennaPoco.antenna = antenna;
                        bubbleLeveling.AntennaHeight = bubbleLeveling.GetAntennaHeightByAntennaPoco(antennaPoco);
                    }
                    catch (Exception ex)
                    {
                        this.Logger().Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        void PositionReportFragment_OnClose()
        {
            Close();
        }

        void InitSurveyOperation()
        {
            operationLaout = AtomBaseMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.surveyMainOperationLayout);
            if (operationLaout != null)
            {
                surveyOperationFragment = new Fragments.SurveyOperationFragment();
                surveyOperationFragment.UserCamera = useCamera;
                surveyOperationFragment.OnGetLastContinuousPoint += SurveyOperationFragment_OnGetLastContinuousPoint;
                surveyOperationFragment.OnSetLastContinuousPoint += SurveyOperationFragment_OnSetLastContinuousPoint;
                surveyOperationFragment.OnGetLastPoint += SurveyOperationFragment_OnGetLastPoint;
                surveyOperationFragment.OnUnFreezePosition += SurveyOperationFragment_OnUnFreezePosition;
                surveyOperationFragment.OnDoAfterSavePointForPosition += SurveyOperationFragment_OnDoAfterSavePointForPosition;
                surveyOperationFragment.OnMeasureAndSelectPoint += SurveyOperationFragment_OnMeasureAndSelectPoint;
                surveyOperationFragment.OnIsPosReporting += SurveyOperationFragment_OnIsPosReporting;
                surveyOperationFragment.OnStartContinuousDistanceMonitor += SurveyOperationFragment_OnStartContinuousDistanceMonitor;
                surveyOperationFragment.OnStopContinuousDistanceMonitor += SurveyOperationFragment_OnStopContinuousDistanceMonitor;
                surveyOperationFragment.OnInvokeCamera += SurveyOperationFragment_OnInvokeCamera;

                surveyOperationFragment.Arguments = Intent.Extras;

                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.surveyMainOperationLayout, surveyOperationFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// This handler and the two below only pass values through; the position report fragment
        /// owns the last point and the last continuous point.
        /// </summary>
        PointPoco SurveyOperationFragment_OnGetLastContinuousPoint()
        {
            return positionReportFragment.LastContinuousPoint;
        }

        void SurveyOperationFragment_OnSetLastContinuousPoint(PointPoco point)
        {
            positionReportFragment.LastContinuousPoint = point;
        }

        PointPoco SurveyOperationFragment_OnGetLastPoint()
        {
            return positionReportFragment.LastPoint;
        }

        /// <summary>
        /// When the report is released, black shows that the instrument is ready and red that it is
        /// not.
        /// </summary>
        void SurveyOperationFragment_OnUnFreezePosition()
        {
            positionReportFragment.IsFreezeReport = false;
            if (PlateauService.instrumentService.IsReady)
            {
                positionReportFragment.SetPostionColor(Android.Graphics.Color.Black);
            }
            else
            {
                positionReportFragment.SetPostionColor(Android.Graphics.Color.Red);
            }
        }

        /// <summary>
        /// After a save the report shows the saved position; with freeze it also stops updating and
        /// turns blue until OnUnFreezePosition.
        /// </summary>
        void SurveyOperationFragment_OnDoAfterSavePointForPosition(PointPoco position, bool freeze)
        {
            positionReportFragment.ShowPositionInfoAfterSave(position);
            if (freeze)
            {
                positionReportFragment.IsFreezeReport = true;
                positionReportFragment.SetPostionColor(Android.Graphics.Color.Blue);
            }
        }

        /// <summary>
        /// Sends the measured point back as JSON under NavBackKey to the activity type named in
        /// surveyParam; the result is set before Exit, so it also holds when the confirm dialog
        /// closes the screen later.
        /// </summary>
        void SurveyOperationFragment_OnMeasureAndSelectPoint(PointPoco position)
        {
            Intent resultIntent = new Intent(this, surveyParam.typeActivity);
            resultIntent.PutExtra(Base.Droid.Utils.ConstValue.NavBackKey, JsonConvert.SerializeObject(position));
            SetResult(Result.Ok, resultIntent);
            if (Exit())
            {
                Close();
            }
        }

        bool SurveyOperationFragment_OnIsPosReporting()
        {
            return positionReportFragment.IsPosReporting;
        }

        /// <summary>
        /// Distance monitoring is only this subscription; the matching stop handler removes it, so
        /// each start should be paired with one stop.
        /// </summary>
        void SurveyOperationFragment_OnStartContinuousDistanceMonitor()
        {
            positionReportFragment.OnCalculateDistance += PositionReportFragment_OnCalculateDistance;
        }

        void SurveyOperationFragment_OnStopContinuousDistanceMonitor()
        {
            if (positionReportFragment != null)
            {
                positionReportFragment.OnCalculateDistance -= PositionReportFragment_OnCalculateDistance;
            }
        }

        /// <summary>
        /// Passes the survey mode to the camera fragment so its OK handler knows whether to stop,
        /// measure once, or measure over several epochs.
        /// </summary>
        void SurveyOperationFragment_OnInvokeCamera(bool isContinuousSurvey, bool isMultipleEpochs)
        {
            cameraBubbleLevelingLayout.Visibility = ViewStates.Visible;
            operationLaout.Visibility = ViewStates.Gone;
            cameraFragment.IsContinuousSurvey = isContinuousSurvey;
            cameraFragment.IsMultipleEpochs = isMultipleEpochs;
            cameraFragment.StartCamera();
            positionReportFragment.IsLiteLayout = true;
            positionReportFragment.UseCamera = true;
        }

        /// <summary>
        /// Posted to the UI thread and skipped after disposal. With ContinuousDistance 5, a point
        /// 6.2 from the anchor adds 6.2 to Elapsed, becomes the new anchor and is recorded; a point
        /// 3.0 away is ignored and the anchor stays, so later points are still measured from it.
        /// </summary>
        void PositionReportFragment_OnCalculateDistance(PointPoco currPoint)
        {
            if (isDisposed) return;

            RunOnUiThread(() =>
            {
                try
                {
                    var tempDist = PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(positionReportFragment.LastContinuousPoint, currPoint);
                    if (tempDist >= surveyOperationFragment.ContinuousDistance)
                    {
                        surveyOperationFragment.Elapsed += tempDist;
                        positionReportFragment.LastContinuousPoint = currPoint;
                        surveyOperationFragment.GetPositionResult(currPoint, 0, 0, 0, false, false);
                    }
                }
                catch (Exception ex)
                {
                    this.Logger().Error(ex.ToString());
                }
            });
        }

        /// <summary>
        /// These setup hooks from the base class are left empty; all the work is done in
        /// Initialize.
        /// </summary>
        protected override void FindViews()
        {

        }

        protected override void InitFields()
        {
        }

        protected override void InitConfig()
        {

        }

        protected override void InitViews()
        {
        }

        /// <summary>
        /// Opens the point list for the active job only, under a request code that OnActivityResult
        /// does not handle.
        /// </summary>
        void Preview(object sender, EventArgs e)
        {
            AtomNavMethods.StartDataPointsActivity(this, new ViewPointsParam { typeActivity = GetType(), viewPointsType = ViewPointsType.ViewOnlyActiveJob }, AtomRequestCode.survey_preview_point_list);
        }

        /// <summary>
        /// Copies the current point name, code, epochs and interval settings into the map request,
        /// so the map can measure with the same settings; any edits come back through
        /// OnActivityResult.
        /// </summary>
        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                MapParam ntkParam = new MapParam();
                ntkParam.centerPoint = positionReportFragment.LastPoint;
                ntkParam.operationType = MapOperationType.ViewAll;
                ntkParam.measureConfig = new MapMeasureConfig();
                ntkParam.measureConfig.ptName = surveyOperationFragment.PointName;
                ntkParam.measureConfig.ptCode = surveyOperationFragment.PointCode;
                ntkParam.measureConfig.epoches = surveyOperationFragment.Epoches;
                ntkParam.measureConfig.timeInterval = surveyOperationFragment.TimeInterval;
                ntkParam.measureConfig.distanceInterval = surveyOperationFragment.DistanceInterval;
                ntkParam.measureConfig.isContinuousTime = surveyOperationFragment.IsContinuousTime;
                ntkParam.surveyGnssParam = surveyParam;
                ntkParam.DoSurvey = true;
                ntkParam.typeActivity = GetType();

                Intent mapActivityIntent = new Intent(this, typeof(MapActivity));
                mapActivityIntent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(ntkParam));
                // With ClearTop, a MapActivity already in the task is brought forward and the
                // activities above it are cleared, and with SingleTop it is reused if it is
                // already on top.
                mapActivityIntent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                StartActivityForResult(mapActivityIntent, AtomRequestCode.survey_measure_in_map);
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
                // Only a successful return from the map is read; name, code and epochs are always
                // copied back, and the time or distance interval settings only for a continuous
                // survey.
                if (requestCode == AtomRequestCode.survey_measure_in_map && resultCode == Result.Ok)
                {
                    var mapMeasureConfig = JsonConvert.DeserializeObject<MapMeasureConfig>(data.GetStringExtra(Base.Droid.Utils.ConstValue.NavBackKey));
                    if (mapMeasureConfig != null)
                    {
                        surveyOperationFragment.PointName = mapMeasureConfig.ptName;
                        surveyOperationFragment.PointCode = mapMeasureConfig.ptCode;
                        surveyOperationFragment.Epoches = mapMeasureConfig.epoches;
                        if (surveyParam.surveyType == SurveyGnssType.Continuous)
                        {
                            surveyOperationFragment.TimeInterval = mapMeasureConfig.timeInterval;
                            surveyOperationFragment.DistanceInterval = mapMeasureConfig.distanceInterval;
                            surveyOperationFragment.IsContinuousTime = mapMeasureConfig.isContinuousTime;
                        }
                    }           
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Returns true after saving when the caller may leave. While a continuous survey is
        /// running it returns false and shows a dialog, whose confirm action saves the job and
        /// closes the screen itself.
        /// </summary>
        bool Exit()
        {
            if (surveyParam.surveyType == SurveyGnssType.Continuous && surveyOperationFragment.IsContinuousWorking)
            {
                AtomBasePopupMethods.AlertConfirm(this, Resource.String.title_info, Resource.String.msg_tip_save_valid_job, () =>
                {
                    surveyOperationFragment.SaveJob();
                    Close();
                    return true;
                });
                return false;
            }
            else
            {
                surveyOperationFragment.SaveJob();
                return true;
            }
        }

        /// <summary>
        /// Home is always reported as handled; the base navigation runs only when Exit allows
        /// leaving at once.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    if (Exit())
                    {
                        base.OnOptionsItemSelected(item);
                    }
                    return true;
                }
                else
                {
                    return base.OnOptionsItemSelected(item);
                }

            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Back follows the same Exit rule as Home. Volume down measures a point when there is no
        /// camera workflow; with the camera it is consumed and does nothing.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    if (Exit())
                    {
                        base.OnKeyUp(keyCode, e);
                    }
                    return true;
                }
                else if (keyCode == Keycode.VolumeDown)
                {
                    if (useCamera)
                    {
                        return true;
                    }
                    surveyOperationFragment.Measure(null);
                    return true;
                }
                else
                {
                    return base.OnKeyUp(keyCode, e);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Consuming volume down on key press stops the system volume change, so the key only acts
        /// through OnKeyUp.
        /// </summary>
        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.VolumeDown)
            {
                return true;
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }
        }
    }
}
