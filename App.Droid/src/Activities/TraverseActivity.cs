/*
 * Runs one station setup of a traverse survey: it loads the active job and the traverse named in
 * the incoming parameter, picks the station and backsight, then walks the user through rounds of
 * backsight and foresight shots on face left and face right. Each Measure press asks the
 * instrument for a single measurement, corrects it, and stores it in the slot for the current
 * round, point type and face. MeasureRoundChangeIndexAndFace then moves to the next shot according
 * to the face order and observation order in the traverse settings. The fields opticalStation,
 * traversePoint, measureRoundsDatas, currentRoundIndex and faceType carry that state between
 * clicks. When every round is done, the rounds go to MeasureRoundsResultActivity, whose reply can
 * delete or add rounds or return a finished TraversePoint, which is written back into the traverse
 * and saved.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Services.Pcl;
using Base.Droid.Utils;
using Base.Droid.CustomViews;
using Services.Pcl.Poco;
using System.Linq;
using Trimble.Ems.Definition;
using App.Droid.Utils;
using Utils.Pcl;
using Utils.Pcl.Methods;
using Services.Pcl.Utils;
using Newtonsoft.Json;
using Trimble.Ems.Cross;
using Trimble.Ems.Units;
using System.Globalization;
using Trimble.Ems.Lsi;
using Base.Droid.Methods;
using App.Droid.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// The screen stays in portrait, and the listed configuration changes are handled by the
    /// activity itself, so Android does not recreate it. The measured rounds, the current face and
    /// the round index held in fields therefore survive rotation, keyboard and locale changes.
    /// </summary>
    [Activity(Label = "TraverseActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
    ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class TraverseActivity : AtomBaseActivity
    {
        /// <summary>
        /// Traverse名称
        /// </summary>
        private TextView traverseName;
        /// <summary>
        /// 仪器站名称
        /// </summary>
        private EditText stationName;
        /// <summary>
        /// 仪器站代码
        /// </summary>
        private EditText stationCode;
        /// <summary>
        /// 仪器高
        /// </summary>
        private DistanceEditText instrumentHeight;
        /// <summary>
        /// 棱镜高
        /// </summary>
        private DistanceEditText targetHeight;
        /// <summary>
        /// 水平角
        /// </summary>
        private AngleTextView ha;
        /// <summary>
        /// 垂直角
        /// </summary>
        private AngleTextView va;
        /// <summary>
        /// 斜距
        /// </summary>
        private DistanceTextView sd;
        /// <summary>
        /// 点名
        /// </summary>
        private EditText pointName;
        /// <summary>
        /// 点代码
        /// </summary>
        private EditText pointCode;
        /// <summary>
        /// 方位角
        /// </summary>
        private AngleTextView azimuth;
        /// <summary>
        /// 点类型
        /// </summary>
        private TextView pointType;
        /// <summary>
        /// 盘位
        /// </summary>
        private TextView face;
        /// <summary>
        /// 测回
        /// </summary>
        private TextView round;
        /// <summary>
        /// 将Foresight作为新的仪器站布局window
        /// </summary>
        private TableRow lastStationRow;
        /// <summary>
        /// 将Foresight作为新的仪器站布局window
        /// </summary>
        private CheckBox lastStationCheck;
        /// <summary>
        /// 查看测回详情
        /// </summary>
        private Button viewResult;
        /// <summary>
        /// 测量
        /// </summary>
        private Button measure;
        /// <summary>
        /// 当前Job
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// 地图坐标系
        /// </summary>
        private bool isGridCoor;
        /// <summary>
        /// 测量进度对话框
        /// </summary>
        private ProgressDialogView progressMeasuring;
        /// <summary>
        /// 坐标系
        /// </summary>
        private ICrs crs;

        /// <summary>
        /// 导线测量是否已经开始
        /// </summary>
        private bool isTraversing;

        /// <summary>
        /// 设置参数
        /// </summary>
        private TraverseSettings traverseSettings;
        /// <summary>
        /// 当前测回序号
        /// </summary>
        private int currentRoundIndex;
        /// <summary>
        /// 盘位
        /// </summary>
        private FaceType faceType;
        /// <summary>
        /// Traverse参数
        /// </summary>
        private TraverseParam param;
        /// <summary>
        /// 传入进来的Traverse
        /// </summary>
        private TraversePoco traversePoco;
        /// <summary>
        /// 每个测回信息的集合
        /// </summary>
        private List<TraverseMeasureRoundsData> measureRoundsDatas;

        /// <summary>
        /// Every traverse of the active job, in the order chosen by the data-order setting. When
        /// the rounds are finished, the edited traverse is swapped back into this list by name
        /// before it is saved.
        /// </summary>
        private List<TraversePoco> traverseList;
        /// <summary>
        /// 仪器站信息
        /// </summary>
        private OpticalStation opticalStation;
        /// <summary>
        /// 测回法后视盘左测量值
        /// </summary>
        private PointPoco backsightMeasured;
        /// <summary>
        /// 仪器站后视信息
        /// </summary>
        private TraversePoint traversePoint;
        /// <summary>
        /// 所有测回信息全部完成后记录状态
        /// </summary>
        private bool isCompleted;

        /// <summary>
        /// The current prism target. Its prism constant and height feed the measurement correction
        /// and the station and target record names. It is replaced whenever the target service
        /// raises OnTargetChanged.
        /// </summary>
        private OpticalTarget target;

        protected override void SetContentView()
        {
            // Inflates the traverse layout; FindViews looks up all its widgets afterwards.
            SetContentView(Resource.Layout.TraverseView);
        }

        protected override void Initialize()
        {
            // The action bar gets three buttons: settings, a preview of the job's points, and the
            // map.
            if (ActionBar != null)
            {
                ActionBar.SetTitle(Resources.GetString(Resource.String.titleTraverse), PlateauService.jobService.ActiveJob);
                actions = new List<CustomViewAction>()
                {
                    new CustomViewAction(Resource.Drawable.ic_action_setting,new EventHandler(ShowSettings)),
                    new CustomViewAction(Resource.Drawable.ic_action_eye,new EventHandler(ShowPreview)),
                    new CustomViewAction(Resource.Drawable.ic_map_light,new EventHandler(ShowMap)),
                };
                actionViewList = this.setActionBarCustomView(ActionBar, Resource.Layout.CustomMenuLayout, actions);
            }
            // param is deserialized before base.Initialize is called. InitConfig matches the
            // traverse by param.poco.Name, and InitializeTraverse compares param.index with the
            // point count to tell a new station from a re-measured one.
            param = JsonConvert.DeserializeObject<TraverseParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
             // Detaches the handler added in InitConfig, so target changes no longer reach this
             // activity after it is torn down.
             PlateauService.targetService.OnTargetChanged -= TargetService_OnTargetChanged;
            if (measure != null)
            {
                measure.Click -= surveyMeasure_Click;
            }
        }

        protected override void DestroyObjects()
        {
            if (progressMeasuring != null)
            {
                // Closes the measuring dialog if the activity is torn down while a measurement is
                // still pending.
                progressMeasuring.Dismiss();
            }
        }

        protected override void FindViews()
        {
            traverseName = FindViewById<TextView>(viewList, this, Resource.Id.tvTraverseName);
            stationName = FindViewById<EditText>(viewList, this, Resource.Id.tvSurveyStationName);
            stationCode = FindViewById<EditText>(viewList, this, Resource.Id.tvSurveyStationCode);
            azimuth = FindViewById<AngleTextView>(viewList, this, Resource.Id.surveyAzimuth);
            instrumentHeight = FindViewById<DistanceEditText>(viewList, this, Resource.Id.edtiSurveyInstrumentHeight);
            targetHeight = FindViewById<DistanceEditText>(viewList, this, Resource.Id.edtiSurveyTargetHeight);
            ha = FindViewById<AngleTextView>(viewList, this, Resource.Id.surveyHA);
            va = FindViewById<AngleTextView>(viewList, this, Resource.Id.surveyVA);
            sd = FindViewById<DistanceTextView>(viewList, this, Resource.Id.surveySD);
            pointName = FindViewById<EditText>(viewList, this, Resource.Id.edtiSurveyPointName);
            pointCode = FindViewById<EditText>(viewList, this, Resource.Id.edtiSurveyPointCode);
            pointType = FindViewById<TextView>(viewList, this, Resource.Id.tvSurveyPointType);
            face = FindViewById<TextView>(viewList, this, Resource.Id.tvSurveyPointFace);
            round = FindViewById<TextView>(viewList, this, Resource.Id.tvSurveyPointRounds);
            lastStationRow = FindViewById<TableRow>(viewList, this, Resource.Id.lastStationRow);
            lastStationCheck = FindViewById<CheckBox>(viewList, this, Resource.Id.lastStationCheck);
            measure = FindViewById<Button>(viewList, this, Resource.Id.btnSurveyMeasure);
            viewResult = FindViewById<Button>(viewList, this, Resource.Id.btnViewResult);
            // The round-result button stays hidden until RoundNextHandler finds that every round
            // is measured, or until a result page reply says the rounds are complete.
            viewResult.Visibility = ViewStates.Gone;
        }

        protected override void InitFields()
        {
            // traversePoint starts empty. InitializeTraverse fills its station and backsight, and
            // the record names are added just before the results page opens.
            traversePoint = new TraversePoint();
            progressMeasuring = new ProgressDialogView(this, Resource.String.stationMeasure, true, false,
                (o, e) =>
                {
                    // The dialog's cancel action asks the instrument to stop the running
                    // measurement. The continuation runs on the UI synchronization context, so the
                    // toast is raised on the UI thread.
                    PlateauService.totalStationService.CancelMeasureAsync()
                    .ContinueWith(x =>
                    {
                        // The toast appears only when the cancel task ran to completion and its
                        // result reports success. A faulted or unsuccessful cancel shows nothing.
                        if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                        {
                            if (x.Result.IsSuccess())
                            {
                                BasePopupMethods.ToastShow(this, Resource.String.cancelMeasureSuccess, ToastLength.Short);
                            }
                        }
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                });
        }

        protected override void InitConfig()
        {
            // This method uses lastStationRow and pointName from FindViews, and it must finish
            // before InitializeTraverse can run, because that method needs traverseSettings, crs
            // and target.
            try
            {
                // Reads the current target first so that InitializeTraverse can show its height.
                // After that, the subscription keeps target and the height box in step with later
                // changes.
                target = PlateauService.targetService.GetTarget();
                PlateauService.targetService.OnTargetChanged += TargetService_OnTargetChanged;
                measureRoundsDatas = new List<TraverseMeasureRoundsData>();
                traverseSettings = PlateauService.surveyService.GetTraverseSettings();
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    // ToList makes a concrete list so that entries can be replaced by index once
                    // the rounds are finished.
                    traverseList = PlateauService.jobService.ListTraverses(jobPoco, AtomMiscMethods.IsDataOrderDesending()).ToList();
                    // Takes the first traverse whose Name equals the one passed in. If no name
                    // matches, ElementAt throws and the catch below only logs the error.
                    traversePoco = traverseList.Where(x => x.Name == param.poco.Name).ElementAt(0);
                    // A traverse that already holds points counts as started. The settings page
                    // receives this flag as IsOn.
                    isTraversing = traversePoco.Points.Count > 0;
                    if (!isTraversing)
                    {
                        // Only a traverse with no points takes the turn-angle type from the
                        // current settings. A started traverse keeps the type it was measured
                        // with.
                        traversePoco.TurnAngleType = traverseSettings.TurnAngleType;
                    }
                    // Marks this traverse as the job's last one and saves the job straight away.
                    jobPoco.LastTraverse = traversePoco;
                    PlateauService.jobService.Save(jobPoco);
                    // Only the closed traverse types offer the option to set up on the closing
                    // point, so an open traverse hides that row.
                    if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.OpenTraverse)
                    {
                        lastStationRow.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        lastStationRow.Visibility = ViewStates.Visible;
                    }
                    // GetCrs runs before InitializeTraverse, so the scale factor is worked out
                    // with the job's coordinate system.
                    crs = jobPoco.GetCrs(ref isGridCoor);
                    // Sets the station, backsight, scale factor, face, round and one empty slot
                    // per round.
                    InitializeTraverse();
                    // Puts the cursor after the prefilled point name.
                    pointName.SetEditTextCursorEnd();
                }
                else
                {
                    this.AlertOK(Resource.String.noActivedJob);
                }
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        private void TargetService_OnTargetChanged(OpticalTarget obj)
        {
            // Keeps the field and the height box in step with the target chosen elsewhere. The
            // invariant culture writes the height with a '.' decimal point in every locale.
            target = obj;
            targetHeight.DistanceText = obj.TargetHight.ToString(CultureInfo.InvariantCulture);
        }

        protected override void InitViews()
        {
            // The row's click handler guards and confirms the change. Only then does it toggle the
            // checkbox, whose CheckedChange handler moves the station.
            measure.Click += surveyMeasure_Click;
            viewResult.Click += ViewResult_Click;
            lastStationRow.Click += LastStationRow_Click;
            lastStationCheck.CheckedChange += LastStationCheck_CheckedChange;
        }

        private void LastStationCheck_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                // When checked, the station becomes the closing point: EndPoint for CloseTo,
                // StartPoint for CloseToTwoPoints. For any other type, the station is left
                // unchanged. In every case the backsight becomes the station of the last stored
                // point.
                if (e.IsChecked)
                {
                    if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.CloseTo)
                    {
                        stationName.Text = traversePoco.EndPoint.Name;
                        stationCode.Text = traversePoco.EndPoint.Code;
                        traversePoint.Station = traversePoco.EndPoint;
                    }
                    else if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.CloseToTwoPoints)
                    {
                        stationName.Text = traversePoco.StartPoint.Name;
                        stationCode.Text = traversePoco.StartPoint.Code;
                        traversePoint.Station = traversePoco.StartPoint;
                    }
                    // For example, if the last stored point has station P3 and foresight P4,
                    // checking the box sets up on the closing point with P3 as backsight.
                    traversePoint.Backsight = traversePoco.Points[traversePoco.Points.Count - 1].Station;
                    pointName.Text = traversePoco.Points[traversePoco.Points.Count - 1].Station.Name;
                    pointCode.Text = traversePoco.Points[traversePoco.Points.Count - 1].Station.Code;
                }
                else
                {
                    // When unchecked, the default setup comes back, the same one
                    // InitializeTraverse picks for a new station: the last point's foresight is
                    // the station (P4 in the example) and its station is the backsight (P3).
                    stationName.Text = traversePoco.Points[traversePoco.Points.Count - 1].Foresight.Name;
                    stationCode.Text = traversePoco.Points[traversePoco.Points.Count - 1].Foresight.Code;
                    pointName.Text = traversePoco.Points[traversePoco.Points.Count - 1].Station.Name;
                    pointCode.Text = traversePoco.Points[traversePoco.Points.Count - 1].Station.Code;
                    traversePoint.Station = traversePoco.Points[traversePoco.Points.Count - 1].Foresight;
                    traversePoint.Backsight = traversePoco.Points[traversePoco.Points.Count - 1].Station;
                }
                // The station has changed, so the backsight azimuth and the scale factor are
                // worked out again from the new station.
                opticalStation.BacksightAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoint.Station, traversePoint.Backsight);
                opticalStation.CombineScaleFactor = CalcCombinedScaleFactor(traversePoint.Station);
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        private void LastStationRow_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting up on the closing point needs at least two stored points for CloseTo and
                // three for CloseToTwoPoints. With fewer points, only an alert is shown.
                if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.CloseTo)
                {
                    if (traversePoco.Points.Count < 2)
                    {
                        this.AlertOK(Resource.String.traverseNeedTwoPoint);
                        return;
                    }
                }
                else if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.CloseToTwoPoints)
                {
                    if (traversePoco.Points.Count < 3)
                    {
                        this.AlertOK(Resource.String.traverseNeedThreePoint);
                        return;
                    }
                }
                // The switch is allowed only before anything is measured at this setup, that is,
                // on the first backsight shot, face left, round 0.
                if (OpticalPointType != OpticalPointType.Backsight || faceType != FaceType.FaceLeft || currentRoundIndex != 0)
                {
                    this.AlertOK(Resource.String.switchStationNeedBacksightFaceLeft);
                    return;
                }

                // The checkbox flips only after the user confirms, because moving the station
                // discards what was set up for the current one.
                this.AlertConfirm(Resource.String.titleAlert, Resource.String.changeNewStationOrWillLose, () =>
                {
                    lastStationCheck.Checked = !lastStationCheck.Checked;
                    return true;
                });
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        private void ViewResult_Click(object sender, EventArgs e)
        {
            try
            {
                // Exceptions from building the result page are logged and do not crash the
                // activity.
                ViewMeaureRoundsResult();
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        private void ViewMeaureRoundsResult()
        {
            // The instrument, station and target record names are written onto traversePoint,
            // which is sent along to the result page and can come back inside the feedback.
            traversePoint.TotalStationRecordName = PlateauService.instrumentService.UsedDevice.GetTotalStationRecordName();
            // This needs backsightMeasured, which is set by the first face-left backsight shot, so
            // the results page can only open after that shot.
            StationRecord station = SaveStationRecord();
            traversePoint.StationRecordName = station.GetStationRecordName();
            traversePoint.TargetRecordName = PlateauService.instrumentService.InstrumentProperties.SerialNumber.GetTargetRecordName(target.PrismConstant, target.TargetHight);
            MeasureRoundsResultParam viewParam = new MeasureRoundsResultParam()
            {
                MeasureRoundsDatas = measureRoundsDatas.Select(x => new MeasureRoundsData()
                {
                    BacksightIncluded = x.BacksightIncluded,
                    BacksightF1 = x.BacksightF1,
                    BacksightF2 = x.BacksightF2,
                    ForesightsF1 = new List<PointPoco>() { x.ForesightF1 },
                    ForesightsF2 = x.ForesightF2 != null ? new List<PointPoco>() { x.ForesightF2 } : new List<PointPoco>(),
                    Deleted = x.Deleted,
                }).ToList(),
                TraversePoint = traversePoint,
                ViewMeasureRoundsResultType = ViewMeasureRoundsResultType.TraverseResult,
                typeActivity = this.GetType()
            };
            // The reply arrives in OnActivityResult under traverse_measure_rounds_result. It can
            // delete rounds, add a round, or return the finished point.
            var intent = new Intent(this, typeof(MeasureRoundsResultActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(viewParam));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivityForResult(intent, AtomRequestCode.traverse_measure_rounds_result);
        }

        private StationRecord SaveStationRecord()
        {
            // The record is looked up by a name built from the station name and the backsight
            // azimuth. A new record is created and added to the job only when none exists, so
            // opening the results again reuses the same record.
            var station = PlateauService.dataEnvironmentService.GetStationRecord(((NamePoco)traversePoint.Station).Name.GetStationRecordName(opticalStation.BacksightAzimuth), jobPoco);
            if (station == null)
            {
                // The record stores the keyed-in station with its corrections: pressure is
                // converted from pascals to millimetres of mercury, and the combined factor is
                // stored as a fixed scale. The face-left backsight reading fills the circle
                // readings and slope distance.
                station = new StationRecord()
                {
                    TotalStationSerialNumber = PlateauService.instrumentService.InstrumentProperties.SerialNumber,
                    StationName = ((NamePoco)traversePoint.Station).Name,
                    StationCode = ((GeometryPoco)traversePoint.Station).Code,
                    TheodoliteHeight = opticalStation.InstrumentHeight,
                    Pressure = opticalStation.StationCorrections.Pressure.PascalToMillimeterMercury(),
                    Temperature = opticalStation.StationCorrections.Temperature,
                    PPM = opticalStation.StationCorrections.PPM,
                    ApplyEarthCurvatureCorrection = opticalStation.StationCorrections.UseCurvature,
                    ApplyRefractionCorrection = opticalStation.StationCorrections.UseRefraction,
                    RefractionCoefficient = opticalStation.StationCorrections.Refraction,
                    PressureInputMethod = "KeyedIn",
                    ApplyPPMToRawDistances = false,
                    NumberOfBacksightMeasurements = 1,//测回数量
                    NumberOfBacksightPoints = 1,
                    ScaleFactor = opticalStation.CombineScaleFactor,
                    ScaleType = "Fixed",
                    ScaleFactorStandardError = 0,
                    StationType = string.Empty,
                    BacksightName = traversePoint.Backsight == null ? string.Empty : ((NamePoco)traversePoint.Backsight).Name,
                    BacksightCode = traversePoint.Backsight == null ? string.Empty : ((GeometryPoco)traversePoint.Backsight).Code,
                    Method = PointCreationType.InstrumentPointCreation.ToString(),
                    SurveyMethod = "KeyedIn",
                    Azimuth = opticalStation.BacksightAzimuth,
                    AzimuthType = "Grid",
                    Face1HorizontalCircle = backsightMeasured.HA,
                    StationSetupType = StationSetupType.Fixed,
                    TargetRecordName = PlateauService.instrumentService.InstrumentProperties.SerialNumber.GetTargetRecordName(target.PrismConstant, target.TargetHight),
                    HorizontalCircle = backsightMeasured.HA,
                    VerticalCircle = backsightMeasured.VA,
                    SlopDistance = backsightMeasured.SD,
                    FaceType = FaceType.FaceLeft,
                    StationRecordResectionPoints = null
                };
                PlateauService.dataEnvironmentService.AddStationRecord(station, jobPoco);
            }
            return station;
        }

        private void surveyMeasure_Click(object sender, EventArgs e)
        {
            try
            {
                // Validation runs in this order: point name, then instrument height, then target
                // height. The first failure shows its popup and stops the click before anything is
                // sent to the instrument.
                this.HideKeyboard(this.CurrentFocus);
                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, pointName.Text, Resource.String.PointNameNoEmpty))
                {
                    return;
                }
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, instrumentHeight.DistanceText, Resource.String.InstrumentHeight))
                {
                    return;
                }
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, targetHeight.DistanceText, Resource.String.CurrentTargetHeight))
                {
                    return;
                }
                // Starts a single measurement. The dialog is shown after the call starts, and the
                // continuation, which runs on the UI context, dismisses it in every outcome.
                PlateauService.totalStationService.MeasureAsync(new OpticalMeasureParam()
                {
                    MeasurementType = MeasurementType.SingleMeasurement,
                }).ContinueWith(x =>
                {
                    progressMeasuring.Dismiss();
                    if (x.IsCompleted && x.Status == System.Threading.Tasks.TaskStatus.RanToCompletion)
                    {
                        // A completed task with a null result counts as a failed measurement, just
                        // like a faulted or cancelled task below.
                        if (x.Result != null)
                        {
                            SurveySavePoint(x.Result);
                        }
                        else
                        {
                            this.AlertOK(Resource.String.measureFail);
                        }
                    }
                    else
                    {
                        this.AlertOK(Resource.String.measureFail);
                    }

                }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());

                progressMeasuring.Show();
            }
            catch (Exception exc)
            {
                // An exception thrown while starting the measurement shows the same failure alert
                // and is logged.
                this.AlertOK(Resource.String.measureFail);
                this.Logger().Error(exc.ToString());
            }
        }

        private void ShowPosition(PointPoco position)
        {
            // The raw angles and distance are shown as invariant-culture text so that the custom
            // views parse them the same way in every locale.
            ha.AngleText = position.HA.ToString(CultureInfo.InvariantCulture);
            va.AngleText = position.VA.ToString(CultureInfo.InvariantCulture);
            sd.DistanceText = position.SD.ToString(CultureInfo.InvariantCulture);
            // For a backsight shot, the azimuth shown runs from the backsight to the station, the
            // reverse of the stored backsight azimuth. For a foresight, it runs from the station
            // to the measured point.
            if (OpticalPointType == OpticalPointType.Backsight)
            {
                azimuth.AngleText = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoint.Backsight, traversePoint.Station).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                azimuth.AngleText = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoint.Station, position).ToString(CultureInfo.InvariantCulture);
            }

        }

        private void SurveySavePoint(PointPoco position)
        {
            try
            {
                // Stops when the job has reached its allowed number of points; the called method
                // handles any message.
                if (this.IsPointNumberExceed(jobPoco))
                {
                    return;
                }

                // The face is derived from the vertical angle and must match the face the sequence
                // expects. For example, a face-right reading while face left is expected only
                // raises an alert, and nothing is stored.
                if (PlateauService.opticalAlgorithService.GetFace(position.VA) != faceType)
                {
                    this.AlertOK(Resource.String.exceedHalfCircle);
                    return;
                }

                // The first foresight of round 0 attaches the stored face-left backsight to the
                // station before GetFinalPoint below uses opticalStation.
                if (currentRoundIndex == 0 && OpticalPointType == OpticalPointType.Foresight)
                {
                    opticalStation.Backsight.BacksightPointMeasured = backsightMeasured;
                }

                // The heights typed in are used for this shot. The target height is also pushed to
                // the target service and recorded, so later setups start from it.
                opticalStation.InstrumentHeight = instrumentHeight.DistanceText.DoubleParse();
                target.TargetHight = targetHeight.DistanceText.DoubleParse();
                PlateauService.targetService.SetTarget(target);
                AtomDataMethods.SaveTargetRecord(target);
                // The raw reading is turned into a final point using the prism constant, the
                // target height and the station's corrections and scale. A flag marks whether the
                // shot is a backsight.
                position = AtomPositionMethods.GetFinalPoint(MeasurementType.SingleMeasurement,
                    OpticalPointType == OpticalPointType.Backsight, position, target.PrismConstant, target.TargetHight, opticalStation);
                // The stored point is tagged FaceLeft only when the order is LeftFaceFirst, where
                // every shot is face left. All other orders tag it Unknown.
                if (traverseSettings != null && traverseSettings.MeasRoundsSettings != null && traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.LeftFaceFirst)
                {
                    position.FaceType = FaceType.FaceLeft;
                }
                else
                {
                    position.FaceType = FaceType.Unknown;
                }
                // Once any shot is accepted, the traverse counts as started for the settings page.
                isTraversing = true;
                // Displays the corrected values and the azimuth before the point is named and
                // stored.
                ShowPosition(position);
                position.Name = pointName.Text;
                position.Code = pointCode.Text;
                // Each point keeps the combined scale factor of the station it was measured from.
                position.CombineScaleFactor = opticalStation.CombineScaleFactor;
                position.MeasurementType = MeasurementType.SingleMeasurement;
                // Face-left shots are stored directly. Face-right shots are first checked against
                // the face-left shot of the same round.
                if (OpticalPointType == OpticalPointType.Backsight)
                {
                    if (faceType == Trimble.Ems.Definition.FaceType.FaceLeft)
                    {
                        SurveySavePointMeasureRoundBacksightF1(position);
                    }
                    else
                    {
                        // The face-left and face-right backsight pairs of all earlier rounds are
                        // gathered for the tolerance check. For example, at currentRoundIndex 2
                        // the pairs from rounds 0 and 1 are passed. The store runs as the callback
                        // of that check.
                        List<Tuple<PointPoco, PointPoco>> tupleList = new List<Tuple<PointPoco, PointPoco>>();
                        for (int i = 0; i < currentRoundIndex; i++)
                        {
                            tupleList.Add(new Tuple<PointPoco, PointPoco>(measureRoundsDatas[i].BacksightF1, measureRoundsDatas[i].BacksightF2));
                        }
                        this.MeasureRoundsF2TolerenceExceed(traverseSettings.MeasRoundsSettings, measureRoundsDatas[currentRoundIndex].BacksightF1, position, tupleList,
                            () => { SurveySavePointMeasureRoundBacksightF2(position); });
                    }
                }
                else
                {
                    if (faceType == Trimble.Ems.Definition.FaceType.FaceLeft)
                    {
                        SurveySavePointMeasureRoundForesightF1(position);
                    }
                    else
                    {
                        // Same as the backsight case, but with the foresight pairs of the earlier
                        // rounds and this round's face-left foresight.
                        List<Tuple<PointPoco, PointPoco>> tupleList = new List<Tuple<PointPoco, PointPoco>>();
                        for (int i = 0; i < currentRoundIndex; i++)
                        {
                            tupleList.Add(new Tuple<PointPoco, PointPoco>(measureRoundsDatas[i].ForesightF1, measureRoundsDatas[i].ForesightF2));
                        }
                        this.MeasureRoundsF2TolerenceExceed(traverseSettings.MeasRoundsSettings, measureRoundsDatas[currentRoundIndex].ForesightF1, position, tupleList,
                            () => { SurveySavePointMeasureRoundForesightF2(position); });
                    }
                }
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        private void SurveySavePointMeasureRoundBacksightF1(PointPoco position)
        {
            // The face-left backsight is also kept in backsightMeasured. SaveStationRecord and the
            // first foresight of round 0 read it from there.
            measureRoundsDatas[currentRoundIndex].BacksightF1 = position;
            backsightMeasured = position;
            // In round 0, unless the order is FaceLeftAndRight, the next shot is the round's first
            // foresight, so the name boxes are prefilled for it. With FaceLeftAndRight, the next
            // shot is the same backsight on face right, so the names stay.
            if (currentRoundIndex == 0)
            {
                if (traverseSettings.MeasRoundsSettings.FaceOrder != FaceOrderMeasureRounds.FaceLeftAndRight)
                {
                    // On the closing point, the foresight is fixed: EndPointForesight for CloseTo,
                    // the first point's foresight for CloseToTwoPoints. The boxes are locked.
                    if (lastStationCheck.Checked)
                    {
                        if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.CloseTo)
                        {
                            pointName.Text = traversePoco.EndPointForesight.Name;
                            pointCode.Text = traversePoco.EndPointForesight.Code;
                        }
                        else if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.CloseToTwoPoints)
                        {
                            pointName.Text = traversePoco.Points[0].Foresight.Name;
                            pointCode.Text = traversePoco.Points[0].Foresight.Code;
                        }
                        pointName.Enabled = false;
                        pointCode.Enabled = false;
                    }
                    else
                    {
                        // A new station starts with empty, editable name boxes. A re-measured
                        // station gets its stored foresight name, locked, so the point keeps its
                        // identity.
                        if (isMeasure)
                        {
                            pointName.Text = string.Empty;
                            pointCode.Text = string.Empty;
                            pointName.Enabled = true;
                            pointCode.Enabled = true;
                        }
                        else
                        {
                            pointName.Text = traversePoco.Points[param.index].Foresight.Name;
                            pointCode.Text = traversePoco.Points[param.index].Foresight.Code;
                            pointName.Enabled = false;
                            pointCode.Enabled = false;
                        }
                    }
                }
            }
            else
            {
                // From round 1 on, the foresight of round 0 is prefilled and the boxes stay
                // locked, so every round measures the same points. With FaceLeftAndRight, the
                // backsight name stays, because that order measures the backsight on face right
                // next.
                if (traverseSettings.MeasRoundsSettings.FaceOrder != FaceOrderMeasureRounds.FaceLeftAndRight)
                {
                    pointName.Text = measureRoundsDatas[0].ForesightF1.Name;
                    pointCode.Text = measureRoundsDatas[0].ForesightF1.Code;
                }
                pointName.Enabled = false;
                pointCode.Enabled = false;
            }
            // The face, point type and round move on only after the shot is stored.
            MeasureRoundChangeIndexAndFace();
        }

        private void SurveySavePointMeasureRoundBacksightF2(PointPoco position)
        {
            measureRoundsDatas[currentRoundIndex].BacksightF2 = position;
            // In FaceRightFirst with increasing order, the face-right backsight closes the round,
            // so the next shot is the next round's backsight and its name comes from round 0.
            if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceRightFirst &&
                traverseSettings.MeasRoundsSettings.ObervationOrder == ObervationOrder.IncreasingOrder)
            {
                pointName.Text = measureRoundsDatas[0].BacksightF1.Name;
                pointCode.Text = measureRoundsDatas[0].BacksightF1.Code;
            }
            else if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceLeftAndRight && currentRoundIndex == 0)
            {
                if (lastStationCheck.Checked)
                {
                    if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.CloseTo)
                    {
                        pointName.Text = traversePoco.EndPointForesight.Name;
                        pointCode.Text = traversePoco.EndPointForesight.Code;
                    }
                    else if (traversePoco.TraverseType == Services.Pcl.Utils.TraverseType.CloseToTwoPoints)
                    {
                        pointName.Text = traversePoco.Points[0].Foresight.Name;
                        pointCode.Text = traversePoco.Points[0].Foresight.Code;
                    }
                }
                else
                {
                    if (isMeasure)
                    {
                        pointName.Text = string.Empty;
                        pointCode.Text = string.Empty;
                    }
                    else
                    {
                        pointName.Text = traversePoco.Points[param.index].Foresight.Name;
                        pointCode.Text = traversePoco.Points[param.index].Foresight.Code;
                    }
                }
            }
            else
            {
                // In all other cases, the next shot is the foresight measured in round 0.
                pointName.Text = measureRoundsDatas[0].ForesightF1.Name;
                pointCode.Text = measureRoundsDatas[0].ForesightF1.Code;
            }
            // The boxes unlock only in FaceLeftAndRight round 0 for a new station that is not on
            // the closing point, because that is where the user names the new foresight.
            // Everywhere else they stay locked.
            if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceLeftAndRight && currentRoundIndex == 0)
            {
                if (lastStationCheck.Checked || !isMeasure)
                {
                    pointName.Enabled = false;
                    pointCode.Enabled = false;
                }
                else
                {
                    pointName.Enabled = true;
                    pointCode.Enabled = true;
                }
            }
            else
            {
                pointName.Enabled = false;
                pointCode.Enabled = false;
            }
            MeasureRoundChangeIndexAndFace();
        }

        private void SurveySavePointMeasureRoundForesightF1(PointPoco position)
        {
            measureRoundsDatas[currentRoundIndex].ForesightF1 = position;
            // After a face-left foresight, the next shot is a backsight (or the round-0 foresight
            // when backsights are excluded) in two cases: FaceRightFirst with decreasing order,
            // and LeftFaceFirst. In the other orders the name stays, since the same foresight is
            // measured on face right next.
            if ((traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceRightFirst &&
                traverseSettings.MeasRoundsSettings.ObervationOrder == ObervationOrder.DescreasingOrder) ||
                traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.LeftFaceFirst)
            {
                if (traverseSettings.MeasRoundsSettings.BacksightIncluded)
                {
                    pointName.Text = measureRoundsDatas[0].BacksightF1.Name;
                    pointCode.Text = measureRoundsDatas[0].BacksightF1.Code;
                }
                else
                {
                    pointName.Text = measureRoundsDatas[0].ForesightF1.Name;
                    pointCode.Text = measureRoundsDatas[0].ForesightF1.Code;
                }
            }
            pointName.Enabled = false;
            pointCode.Enabled = false;
            MeasureRoundChangeIndexAndFace();
        }

        private void SurveySavePointMeasureRoundForesightF2(PointPoco position)
        {
            measureRoundsDatas[currentRoundIndex].ForesightF2 = position;
            // After a face-right foresight, the next round begins, so the boxes show the round-0
            // backsight, or the round-0 foresight when backsights are excluded from the rounds.
            if (traverseSettings.MeasRoundsSettings.BacksightIncluded)
            {
                pointName.Text = measureRoundsDatas[0].BacksightF1.Name;
                pointCode.Text = measureRoundsDatas[0].BacksightF1.Code;
            }
            else
            {
                pointName.Text = measureRoundsDatas[0].ForesightF1.Name;
                pointCode.Text = measureRoundsDatas[0].ForesightF1.Code;
            }
            // Only in FaceLeftAndRight round 0 are the boxes left editable after this shot; in all
            // other cases they are locked.
            if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceLeftAndRight && currentRoundIndex == 0)
            {
                pointName.Enabled = true;
                pointCode.Enabled = true;
            }
            else
            {
                pointName.Enabled = false;
                pointCode.Enabled = false;
            }
            MeasureRoundChangeIndexAndFace();
        }

        private void MeasureRoundChangeIndexAndFace()
        {
            // Traced from face left, round 0. LeftFaceFirst: BS L, FS L, next round.
            // FaceRightFirst increasing: BS L, FS L, FS R, BS R. FaceRightFirst decreasing: BS L,
            // FS L, BS R, FS R. FaceLeftAndRight: BS L, BS R, FS L, FS R. When backsights are
            // excluded, the steps that would switch back to Backsight keep Foresight.
            if (OpticalPointType == OpticalPointType.Backsight)//从后视点切换至前视点
            {
                if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.LeftFaceFirst)//始终盘左
                {
                    OpticalPointType = OpticalPointType.Foresight;
                    return;
                }
                else if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceRightFirst)
                {
                    if (traverseSettings.MeasRoundsSettings.ObervationOrder == ObervationOrder.DescreasingOrder)//递进
                    {
                        OpticalPointType = OpticalPointType.Foresight;
                        return;
                    }
                    else//顺序
                    {
                        if (faceType == FaceType.FaceLeft)//盘左
                        {
                            OpticalPointType = OpticalPointType.Foresight;
                            return;
                        }
                        else//盘右
                        {
                            // The face-right backsight closes the round in increasing order. The
                            // round advances first, then the face returns to left.
                            RoundNext();
                            ChangeFace();
                            return;
                        }

                    }
                }
                else if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceLeftAndRight)
                {
                    // The backsight is measured on both faces first; only after face right does
                    // the point type switch to foresight. The face flips in both cases.
                    if (faceType == FaceType.FaceRight)
                    {
                        OpticalPointType = OpticalPointType.Foresight;
                    }
                    ChangeFace();
                    return;
                }
            }
            else//从前视点切换至下一个点
            {
                if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.LeftFaceFirst)//始终盘左
                {
                    // LeftFaceFirst never uses face right, so a round ends with its face-left
                    // foresight.
                    RoundNext();
                    if (traverseSettings.MeasRoundsSettings.BacksightIncluded)
                    {
                        OpticalPointType = OpticalPointType.Backsight;
                        return;
                    }
                }
                else if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceRightFirst)
                {
                    if (traverseSettings.MeasRoundsSettings.ObervationOrder == ObervationOrder.DescreasingOrder)//递进
                    {
                        // In decreasing order the face flips after each foresight, and a new round
                        // begins only after the face-right foresight.
                        if (faceType == FaceType.FaceRight)
                        {
                            RoundNext();
                        }
                        ChangeFace();
                        if (traverseSettings.MeasRoundsSettings.BacksightIncluded)
                        {
                            OpticalPointType = OpticalPointType.Backsight;
                            return;
                        }
                    }
                    else//顺序
                    {
                        // In increasing order, the face-left foresight is followed by the same
                        // foresight on face right. After face right, the backsight is measured
                        // again, or the round ends when backsights are excluded.
                        if (faceType == FaceType.FaceLeft)
                        {
                            ChangeFace();
                            return;
                        }
                        else
                        {
                            if (traverseSettings.MeasRoundsSettings.BacksightIncluded)
                            {
                                OpticalPointType = OpticalPointType.Backsight;
                                return;
                            }
                            RoundNext();
                            ChangeFace();
                            return;
                        }
                    }
                }
                else if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.FaceLeftAndRight)
                {
                    // The face-right foresight ends the round. The face-left foresight only flips
                    // the face to measure it again on face right.
                    if (faceType == FaceType.FaceRight)
                    {
                        RoundNext();
                        if (traverseSettings.MeasRoundsSettings.BacksightIncluded)
                        {
                            OpticalPointType = OpticalPointType.Backsight;
                        }
                    }
                    ChangeFace();
                }
            }
        }

        private void ChangeFace()
        {
            // Any face other than FaceLeft, including Unknown, flips to FaceLeft. The label is
            // refreshed from the new value.
            if (faceType == FaceType.FaceLeft)
            {
                faceType = FaceType.FaceRight;
            }
            else
            {
                faceType = FaceType.FaceLeft;
            }
            face.Text = AtomTypeParseMethods.GetFaceString(Resources, faceType);
        }

        private void RoundNext()
        {
            // LeftFaceFirst has no face-right readings to compare, so the round moves on directly.
            // All other orders first check the round's 2C discrepancy against the tolerance, then
            // either move on or run the cancel handler.
            if (traverseSettings.MeasRoundsSettings.FaceOrder == FaceOrderMeasureRounds.LeftFaceFirst)
            {
                RoundNextHandler();
            }
            else
            {
                this.TwoCDiscrepancyExceedTolerance(measureRoundsDatas[currentRoundIndex], traverseSettings.MeasRoundsSettings.TwoCDiscrepancy,
                        () =>
                        {
                            RoundNextHandler();
                        },
                        () =>
                        {
                            RoundNextCancelHandler();
                        });
            }
        }

        private void RoundNextHandler()
        {
            // On completion, the index still moves past the last round, so afterwards it equals
            // NumberOfRounds. OnActivityResult compares against this when it decides whether to
            // show the result button.
            if (IsMeasureRoundCompleted())
            {
                isCompleted = true;
                viewResult.Visibility = ViewStates.Visible;
                BasePopupMethods.ToastShow(this, Resource.String.measureRoundCompleted, ToastLength.Short);
                currentRoundIndex++;
                ViewMeaureRoundsResult();
            }
            else //继续下一个测回
            {
                // The toast names the round just finished, as a 1-based number taken before the
                // increment. For example, at index 0 it reports round 1, and the label then shows
                // 2.
                BasePopupMethods.ToastShow(this, Resources.GetString(Resource.String.measureRoundCurrent).Replace(ConstValue.StringReplaceX, (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture)), ToastLength.Short);
                currentRoundIndex++;
                round.Text = (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture);
                // The next round starts on the backsight when backsights are included, with the
                // names taken from round 0.
                if (traverseSettings.MeasRoundsSettings.BacksightIncluded)
                {
                    OpticalPointType = OpticalPointType.Backsight;
                    pointName.Text = measureRoundsDatas[0].BacksightF1.Name;
                    pointCode.Text = measureRoundsDatas[0].BacksightF1.Code;
                }
                else
                {
                    pointName.Text = measureRoundsDatas[0].ForesightF1.Name;
                    pointCode.Text = measureRoundsDatas[0].ForesightF1.Code;
                }
            }
        }

        private void RoundNextCancelHandler()
        {
            // The round index is left as it is, so the next shots are stored again in the same
            // round's slots. The names go back to the round's first target: the setup backsight in
            // round 0, or the round-0 names later.
            if (traverseSettings.MeasRoundsSettings.BacksightIncluded)
            {
                OpticalPointType = OpticalPointType.Backsight;
                pointName.Enabled = false;
                pointCode.Enabled = false;
                if (currentRoundIndex == 0)
                {
                    pointName.Text = traversePoint.Backsight.Name;
                    pointCode.Text = traversePoint.Backsight.Code;
                }
                else
                {
                    pointName.Text = measureRoundsDatas[0].BacksightF1.Name;
                    pointCode.Text = measureRoundsDatas[0].BacksightF1.Code;
                }
            }
            else
            {
                // Without backsights, round 0 goes back to an empty, editable foresight name,
                // while later rounds reuse the round-0 foresight, locked.
                if (currentRoundIndex == 0)
                {
                    pointName.Text = string.Empty;
                    pointCode.Text = string.Empty;
                    pointName.Enabled = true;
                    pointCode.Enabled = true;
                }
                else
                {
                    pointName.Text = measureRoundsDatas[0].ForesightF1.Name;
                    pointCode.Text = measureRoundsDatas[0].ForesightF1.Code;
                    pointName.Enabled = false;
                    pointCode.Enabled = false;
                }
            }
        }

        private bool IsMeasureRoundCompleted()
        {
            // currentRoundIndex is zero-based. With NumberOfRounds 3, the last round is reached at
            // index 2.
            return currentRoundIndex == traverseSettings.MeasRoundsSettings.NumberOfRounds - 1;
        }

        /// <summary>
        /// The point type that the next shot will be stored as; set only through the property, so
        /// the label stays in step.
        /// </summary>
        private OpticalPointType opticalPointType;
        public OpticalPointType OpticalPointType
        {
            get { return opticalPointType; }
            // Setting the type also changes the label. A value other than Backsight or Foresight
            // leaves the label unchanged.
            set
            {
                opticalPointType = value;
                if (opticalPointType == OpticalPointType.Backsight)
                {
                    pointType.Text = Resources.GetString(Resource.String.backsight);
                }
                else if (opticalPointType == OpticalPointType.Foresight)
                {
                    pointType.Text = Resources.GetString(Resource.String.foresight);
                }
            }
        }

        private void ShowSettings(object sender, EventArgs e)
        {
            try
            {
                // IsOn tells the settings page whether the traverse already holds measurements.
                // When it returns Ok, OnActivityResult reloads the settings and restarts this
                // station setup.
                TraverseSettingsParam param = new TraverseSettingsParam
                {
                    IsOn = isTraversing,
                    typeActivity = this.GetType()
                };
                var intent = new Intent(this, typeof(TraverseSettingsActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivityForResult(intent, AtomRequestCode.traverse_settings);
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        private void ShowPreview(object sender, EventArgs e)
        {
            // Opens the point list limited to the active job.
            this.StartDataPointsActivity(new ViewPointsParam
            {
                typeActivity = this.GetType(),
                viewPointsType = ViewPointsType.ViewOnlyActiveJob
            }, AtomRequestCode.survey_optical_preview);
        }

        public void ShowMap(object sender, EventArgs e)
        {
            try
            {
                // The map is centered on the current station.
                MapParam param = new MapParam()
                {
                    centerPoint = traversePoint.Station,
                    operationType = MapOperationType.ViewAll,
                    typeActivity = this.GetType()
                };
                var intent = new Intent(this, typeof(MapActivity));
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                StartActivity(intent);
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        /// <summary>
        /// True when a new station is being measured and appended to the traverse. False when the
        /// point at param.index is measured again and replaced.
        /// </summary>
        bool isMeasure = true;
        private void InitializeTraverse()
        {
            // Resets the whole setup. It runs at start and again after the settings change, so any
            // rounds already measured are discarded.
            traverseName.Text = traversePoco.Name;
            // A new station is chosen only when param.index is above the point count. For example,
            // with 3 stored points, index 4 measures a new station, while index 1 measures stored
            // point 1 again.
            isMeasure = param.index > traversePoco.Points.Count;
            if (isMeasure)
            {
                // The first station of a traverse is its start point with its start backsight, and
                // the station boxes are locked.
                if (traversePoco.Points.Count == 0)
                {
                    stationName.Text = traversePoco.StartPoint.Name;
                    stationCode.Text = traversePoco.StartPoint.Code;
                    stationName.Enabled = false;
                    stationCode.Enabled = false;
                    pointName.Text = traversePoco.StartPointBacksight.Name;
                    pointCode.Text = traversePoco.StartPointBacksight.Code;
                    traversePoint.Station = traversePoco.StartPoint;
                    traversePoint.Backsight = traversePoco.StartPointBacksight;

                }
                else
                {
                    // A later station continues from the last stored point: its foresight becomes
                    // the station (editable) and its station becomes the backsight.
                    stationName.Text = traversePoco.Points[traversePoco.Points.Count - 1].Foresight.Name;
                    stationCode.Text = traversePoco.Points[traversePoco.Points.Count - 1].Foresight.Code;
                    stationName.Enabled = true;
                    stationCode.Enabled = true;
                    pointName.Text = traversePoco.Points[traversePoco.Points.Count - 1].Station.Name;
                    pointCode.Text = traversePoco.Points[traversePoco.Points.Count - 1].Station.Code;
                    traversePoint.Station = traversePoco.Points[traversePoco.Points.Count - 1].Foresight;
                    traversePoint.Backsight = traversePoco.Points[traversePoco.Points.Count - 1].Station;
                }
            }
            else
            {
                // When a stored point is measured again, its own station and backsight are used.
                // The option to set up on the closing point is hidden.
                stationName.Text = traversePoco.Points[param.index].Station.Name;
                stationCode.Text = traversePoco.Points[param.index].Station.Code;
                stationName.Enabled = false;
                stationCode.Enabled = false;
                pointName.Text = traversePoco.Points[param.index].Backsight.Name;
                pointCode.Text = traversePoco.Points[param.index].Backsight.Code;
                traversePoint.Station = traversePoco.Points[param.index].Station;
                traversePoint.Backsight = traversePoco.Points[param.index].Backsight;
                lastStationRow.Visibility = ViewStates.Gone;
            }
            // A fresh station object takes the traverse's corrections, an azimuth from station to
            // backsight, and a scale factor at the station.
            opticalStation = new OpticalStation();
            opticalStation.StationCorrections = traversePoco.StationCorrections;
            opticalStation.BacksightAzimuth = PlateauService.opticalAlgorithService.CalcAzimuthByTwoPoints(traversePoint.Station, traversePoint.Backsight);
            opticalStation.CombineScaleFactor = CalcCombinedScaleFactor(traversePoint.Station);
            // Every setup starts with locked name boxes on the face-left backsight of round 1.
            pointName.Enabled = false;
            pointCode.Enabled = false;
            OpticalPointType = OpticalPointType.Backsight;
            faceType = FaceType.FaceLeft;
            face.Text = AtomTypeParseMethods.GetFaceString(Resources, faceType);
            currentRoundIndex = 0;
            round.Text = (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture);
            // One empty slot is created per configured round. For example, with 3 rounds there are
            // slots 0 to 2. These first slots are marked as including the backsight, while slots
            // added later take the setting.
            measureRoundsDatas.Clear();
            for (int i = 0; i < traverseSettings.MeasRoundsSettings.NumberOfRounds; i++)
            {
                measureRoundsDatas.Add(new TraverseMeasureRoundsData() { BacksightIncluded = true });
            }
            // The target height box shows the target read in InitConfig, or the latest one set by
            // the target service.
            targetHeight.DistanceText = target.TargetHight.ToString(CultureInfo.InvariantCulture);
        }

        private double CalcCombinedScaleFactor(PointPoco pointLoad)
        {
            // This relies on crs and isGridCoor, which InitConfig sets from the job. Grid north,
            // east and elevation are moved to local coordinates, and the combined factor is read
            // at that local point.
            if (isGridCoor)
            {
                var pointGridPoco = PlateauService.coordSysService.Transform(crs, new double[] { pointLoad.North, pointLoad.East, pointLoad.Elevation }, CoordinateTypes.Grid,
                    CoordinateTypes.Local);
                return PlateauService.coordSysService.GetCombinedFactor(crs, CoordinateTypes.Local,
                   pointGridPoco[0], pointGridPoco[1], pointGridPoco[2]);
            }
            // Without grid coordinates, distances are not scaled.
            return 1;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Saved settings can change the rounds and face order, so the turn-angle type is
                // reapplied and the setup restarts from the first backsight.
                if (requestCode == AtomRequestCode.traverse_settings)
                {
                    if (resultCode == Result.Ok)
                    {
                        traverseSettings = PlateauService.surveyService.GetTraverseSettings();
                        traversePoco.TurnAngleType = traverseSettings.TurnAngleType;
                        InitializeTraverse();
                    }
                }
                else if (requestCode==AtomRequestCode.traverse_measure_rounds_result)
                {
                    if (resultCode == Result.Ok)
                    {
                        var feedback = JsonConvert.DeserializeObject<MRResultFeedback>(data.GetStringExtra(ConstValue.NavBackKey));
                        if (feedback != null)
                        {
                            // Adding a round first drops the deleted rounds and moves the index
                            // back by their count, then adds one round. For example, after 3
                            // finished rounds (index 3) with round 1 deleted, the index becomes 2,
                            // there are 4 slots, and the label shows 3.
                            if (feedback.MRResultOprType == MRResultOprationType.AddRound)
                            {
                                isCompleted = false;
                                RemoveRound(feedback.DeleteIndexes);
                                currentRoundIndex -= feedback.DeleteIndexes.Count;
                                round.Text = (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture);
                                viewResult.Visibility = ViewStates.Gone;
                                traverseSettings.MeasRoundsSettings.NumberOfRounds += 1;
                                measureRoundsDatas.Add(new TraverseMeasureRoundsData()
                                {
                                    BacksightIncluded = traverseSettings.MeasRoundsSettings.BacksightIncluded,
                                });
                                round.Text = (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture);
                            }
                            else if (feedback.MRResultOprType == MRResultOprationType.Cancle)
                            {
                                // Deleting rounds reopens the measurement. The button stays
                                // visible only if the index is still past the last round; for
                                // example, index 3 with 3 rounds and nothing deleted.
                                if(feedback.DeleteIndexes.Count>0)
                                {
                                    isCompleted = false;
                                }
                                RemoveRound(feedback.DeleteIndexes);
                                currentRoundIndex -= feedback.DeleteIndexes.Count;
                                round.Text = (currentRoundIndex + 1).ToString(CultureInfo.InvariantCulture);
                                if (currentRoundIndex <= traverseSettings.MeasRoundsSettings.NumberOfRounds - 1)
                                {
                                    viewResult.Visibility = ViewStates.Gone;
                                }
                                else
                                {
                                    viewResult.Visibility = ViewStates.Visible;
                                }
                            }
                            else if (feedback.MRResultOprType ==  MRResultOprationType.RoundsCompleted)
                            {
                                // The finished point returned by the result page is appended for a
                                // new station or replaces the stored point at param.index.
                                traversePoint = feedback.TraversePoint;
                                if (isMeasure)
                                {
                                    traversePoco.Points.Add(traversePoint);
                                }
                                else
                                {
                                    traversePoco.Points[param.index] = traversePoint;
                                }

                                // The edited traverse replaces the list entry with the same name
                                // and is saved into the job. The activity then opens the
                                // traverse's point list and closes itself.
                                for (int i = 0; i < traverseList.Count; i++)
                                {
                                    if (traversePoco.Name == traverseList[i].Name)
                                    {
                                        traverseList[i] = traversePoco;
                                        PlateauService.jobService.UpdateTraverse(traverseList[i], jobPoco);
                                        var intent = new Intent(this, typeof(TraversePointsActivity));
                                        intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                        intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam
                                        {
                                            poco = traversePoco,
                                            typeActivity = this.GetType()
                                        }));
                                        StartActivity(intent);
                                        Close();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        private void RemoveRound(List<int> indexes)
        {
            // Each index given is removed from the list in turn, and the same number of fresh
            // slots is added at the end. The slot count does not change.
            if (indexes.Count != 0)
            {
                indexes.ForEach(x =>
                {
                    measureRoundsDatas.RemoveAt(x); 
                });
            }
            for (int i = 0; i < indexes.Count; i++)
            {
                measureRoundsDatas.Add(new TraverseMeasureRoundsData()
                {
                    BacksightIncluded = traverseSettings.MeasRoundsSettings.BacksightIncluded,
                });
            }
        }

        /// <summary>
        /// 导航栏返回时判断是否需要给出提示
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The action bar's up button goes through the same confirmation as the back key.
            try
            {
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    Exit();
                    return true;
                }
                else
                {
                    return base.OnOptionsItemSelected(item);
                }
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
                // A failure is logged and the item is reported as not handled.
                return false;
            }
        }

        /// <summary>
        /// 实体按钮
        /// </summary>
        /// <param name="keyCode"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                // Back always asks before closing. The volume-up key release triggers a
                // measurement, the same as the Measure button.
                if (keyCode == Keycode.Back)
                {
                    Exit();
                    return true;
                }
                else if (keyCode == Keycode.VolumeUp)
                {
                    //测量
                    surveyMeasure_Click(null, null);
                    return true;
                }
                else
                {
                    return base.OnKeyUp(keyCode, e);
                }
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
                return false;
            }
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Volume-up presses are consumed so that the system volume does not change. The
            // measurement itself starts on key release in OnKeyUp.
            if (keyCode == Keycode.VolumeUp)
            {
                return true;
            }
            else
            {
                return base.OnKeyDown(keyCode, e);
            }
        }

        private void Exit()
        {
            // Closing always needs confirmation. The message depends on whether all rounds were
            // completed and not yet returned as a finished point.
            if (isCompleted)
            {
                this.AlertConfirm(Resource.String.titleAlert, Resource.String.exitHintMeasureRoundsExist, () =>
                {
                    Close();
                    return true;
                });
            }
            else
            {
                this.AlertConfirm(Resource.String.titleAlert, Resource.String.exitHintTraverseOn, () =>
                {
                    Close();
                    return true;
                });
            }
        }
    }
}
