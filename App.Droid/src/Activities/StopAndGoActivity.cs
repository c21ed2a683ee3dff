/*
 * Drives a stop-and-go GNSS survey screen: the user starts a logging session on the receiver, then
 * logs one point at a time, each for an optional occupation time, and finally stops the session.
 * Receiver calls return tasks whose continuations run on the UI context and update the views, the
 * progress dialogs and the saved survey report (stopAndGoParamPoco). A one-second timer counts how
 * long the current point has been logged and stops it once the occupation time is reached.
 * Receiver, instrument and antenna events are subscribed in InitConfig and removed in
 * DestroyEvents, and the screen switches between idle and session layouts through SetLogState.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Timers;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Fragments;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Definition;
using Trimble.Ems.Cross;
using Utils.Pcl.Methods;
using Trimble.Ems.Bsi.Sensors;
using App.Droid.Methods;
using App.Droid.Utils;

namespace App.Droid.Activities
{
    /// <summary>
    /// Portrait only; the listed configuration changes are handled by the activity itself, so
    /// Android does not recreate it (and lose the timer and counters) when they occur.
    /// </summary>
    [Activity(Label = "StopAndGoActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.Locale | ConfigChanges.LayoutDirection | ConfigChanges.KeyboardHidden)]
    public class StopAndGoActivity : AtomBaseActivity
    {
        #region Fields

        /// <summary>
        /// Result code from a failed retry of StartStopAndGoSurveyLog that selects the
        /// point-code-exists alert instead of the generic log failure.
        /// </summary>
        private const int PtCodeExistCode = 603;

        private RowCollapseExpand positionRow;
        private FrameLayout positionLayout;

        private TextView logState;
        private TextView logFile;
        private DecimalTextView memoryAvailable;
        private ImageButton clearMemory;
        private EditText pointName;
        private EditText pointCode;
        private Spinner logInterval;
        private TextView path;
        private ImageButton selectPath;
        private RangeEditText occupationTime;
        private TextView elapseTime;
        private Button start;
        private Button stop;
        private Button startLog;

        private ArrayAdapter<double> logIntervalAdapter;

        private PositionReportFragment positionReportFragment;

        private AntennaPoco antennaPoco;

        private StaticParamPoco stopAndGoParamPoco;

        private ProgressDialogView progressStart;
        private ProgressDialogView progressStop;
        private ProgressDialogView progressStartLog;
        private ProgressDialogView progressStopLog;
        private ProgressDialogView progressClear;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so its handler posts every view
        /// change to the UI thread.
        /// </summary>
        private Timer timer;
        /// <summary>
        /// Seconds the current point has been logged; incremented once per timer tick and reset to
        /// zero in StopLog.
        /// </summary>
        private int elapseTimeCount;
        /// <summary>
        /// Tick count at which StopLog is called automatically; int.MaxValue means there is no
        /// limit and the point is only stopped by hand.
        /// </summary>
        private int occupationTimeCount;

        /// <summary>
        /// True while the receiver reports a stop-and-go session with a non-zero logging time; it
        /// routes the Stop button to StopLog instead of stopping the whole session.
        /// </summary>
        private bool isLoggingPoint;
        /// <summary>
        /// Whether the running session is stop-and-go rather than static; it selects the stop
        /// confirmation and the success or failure messages. It starts true and is only reassigned
        /// when SetLogState sees a running session.
        /// </summary>
        private bool isLoggingOfStopAndGo = true;

        /// <summary>
        /// Navigation parameters from the launching screen; its typeActivity is the target of the
        /// results set on exit and after a successful start.
        /// </summary>
        private ActivityNavParam param;
        /// <summary>
        /// Read once in Initialize; it decides whether the file action, the clear-memory button and
        /// the path row are shown.
        /// </summary>
        private PositionInstrumentType instrumentType;

        #endregion

        #region Override Methods
        protected override void SetContentView()
        {
            base.SetContentView(Resource.Layout.StopAndGo);
        }

        protected override void Initialize()
        {
            // Read before the action bar and the views are set up, because those steps branch on
            // it.
            instrumentType = PlateauService.utilService.GetInstrumentType();

            // Deserialized from the launching intent; if the extra is missing the later uses of
            // param in the exit paths have nothing to read.
            param = JsonConvert.DeserializeObject<ActivityNavParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            // The file-manager action is added only when the instrument is not a total station
            // with GNSS.
            if (ActionBar != null && instrumentType != PositionInstrumentType.TotalStationGns)
            {
                actions = new List<CustomViewAction>()
                {
                    new CustomViewAction(Resource.Id.itemIconFile, OpenFileMamanger)
                };

                actionViewList = this.setActionBarCustomView(ActionBar, Resource.Layout.ActionbarRideSkyNavGeConfig, actions);
            }

            InitPositionReport();

            base.Initialize();
        }

        private void OpenFileMamanger(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ReceiverFilesActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
        }

        /// <summary>
        /// On every return to the screen the title shows the active job, a paused fast-static
        /// session is resumed, and the layout is rebuilt from the receiver's current logging state.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (ActionBar != null)
                ActionBar.SetTitle(Resources.GetString(Resource.String.atom_stop_and_go), PlateauService.jobService.ActiveJob);

            if (PlateauService.receiverService.IsContinueFastStatic)
            {
                PlateauService.receiverService.ContinueStaticLogSession();
            }

            SetLogState(PlateauService.receiverService.LoggingState.IsLogging, PlateauService.receiverService.LoggingState.SurveyType);
        }

        /// <summary>
        /// Removes every handler added in InitConfig and InitViews, so service events no longer
        /// reach this destroyed activity.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (positionRow != null)
            {
                positionRow.OnCollapseExpand -= PositionRow_OnCollapseExpand;
            }

            if (PlateauService.receiverService != null)
            {
                PlateauService.receiverService.OnLogInfoUpdate -= instrumentService_OnLogInfoUpdate;
                PlateauService.instrumentService.OnInstrumentStatusChanged -= instrumentService_OnInstrumentStatusChanged;
            }

            if (PlateauService.antennaService != null)
            {
                PlateauService.antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }

            if (positionRow != null)
            {
                positionRow.OnCollapseExpand -= PositionRow_OnCollapseExpand;
            }

            if (clearMemory != null)
            {
                clearMemory.Click -= ClearMemory_Click;
            }

            if (logInterval != null)
            {
                logInterval.ItemSelected -= logInterval_ItemSelected;
            }

            if (selectPath != null)
            {
                selectPath.Click -= SelectPath_Click;
            }

            if (start != null)
            {
                start.Click -= start_Click;
            }

            if (stop != null)
            {
                stop.Click -= stop_Click;
            }

            if (startLog != null)
            {
                startLog.Click -= StartLog_Click;
            }
        }

        /// <summary>
        /// Dismisses every progress dialog that may still be showing, so no dialog stays attached
        /// to the closing window.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progressStart != null)
            {
                progressStart.Dismiss();
            }

            if (progressStop != null)
            {
                progressStop.Dismiss();
            }

            if (progressStartLog != null)
            {
                progressStartLog.Dismiss();
            }

            if (progressStopLog != null)
            {
                progressStopLog.Dismiss();
            }

            if (progressClear != null)
            {
                progressClear.Dismiss();
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Leaving is refused while a point is being logged, because the timer would
                    // keep running with nobody to stop the log.
                    if (!CanExit())
                    {
                        return true;
                    }

                    // Reports Canceled to the launching activity; only a successful start in
                    // CloseActivity reports Ok.
                    if (param.typeActivity != null)
                    {
                        SetResult(Result.Canceled, new Intent(this, param.typeActivity));
                    }

                    return base.OnOptionsItemSelected(item);
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Applies the same exit rules as the Home button to the hardware Back key; an exception is
        /// logged and the key is reported as not handled.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            try
            {
                if (keyCode == Keycode.Back)
                {
                    if (!CanExit())
                    {
                        return true;
                    }

                    if (param.typeActivity != null)
                    {
                        SetResult(Result.Canceled, new Intent(this, param.typeActivity));
                    }

                    return base.OnKeyUp(keyCode, e);
                }

                return base.OnKeyUp(keyCode, e);
            }
            catch (System.Exception ex)
            {
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
                return false;
            }
        }
        #endregion

        #region init
        /// <summary>
        /// The running timer is the only sign used that a point is being logged; while it runs an
        /// alert is shown and false is returned.
        /// </summary>
        private bool CanExit()
        {
            if (timer.Enabled)
            {
                this.AlertOK(Resource.String.atom_stop_and_go_still_running);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Init PositionReport
        /// </summary>
        private void InitPositionReport()
        {
            // The position report fragment is only created when the layout contains its container.
            positionLayout = viewList.FindViewById<FrameLayout>(this, Resource.Id.flPosition);
            if (positionLayout != null)
            {
                positionReportFragment = new PositionReportFragment();
                positionReportFragment.OnClose += PositionReportFragment_OnClose;

                var transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.flPosition, positionReportFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// Closing the position report fragment closes this whole screen.
        /// </summary>
        private void PositionReportFragment_OnClose()
        {
            Close();
        }

        /// <summary>
        /// Find view
        /// </summary>
        protected override void FindViews()
        {
            positionRow = viewList.FindViewById<RowCollapseExpand>(this, Resource.Id.rowPosition);
            positionRow.Text = Resources.GetString(Resource.String.atom_position);

            logState = viewList.FindViewById<TextView>(this, Resource.Id.tv_stopandgo_logstate_value);
            logFile = viewList.FindViewById<TextView>(this, Resource.Id.tv_stopandgo_logfile_value);
            memoryAvailable = viewList.FindViewById<DecimalTextView>(this, Resource.Id.tv_stopandgo_memory_value);
            clearMemory = viewList.FindViewById<ImageButton>(this, Resource.Id.ib_stopandgo_memory_clear);

            //Hide Clear Button for RideonTotalStation
            if (instrumentType == PositionInstrumentType.TotalStationGns)
            {
                (clearMemory.Parent as View).Visibility = ViewStates.Gone;
            }

            pointName = viewList.FindViewById<EditText>(this, Resource.Id.et_stopandgo_pointname_value);
            pointCode = viewList.FindViewById<EditText>(this, Resource.Id.et_stopandgo_pointcode_value);

            logInterval = viewList.FindViewById<Spinner>(this, Resource.Id.spinner_stopandgo_loginterval_value);
            logIntervalAdapter = new ArrayAdapter<double>(this, Resource.Layout.SpinnerItem, LogIntervalItems);
            logIntervalAdapter.SetDropDownViewResource(Resource.Layout.SpinnerItemDropdown);
            logInterval.Adapter = logIntervalAdapter;
            logInterval.DropDownWidth = AtomConst.DropDownListWidth;

            path = viewList.FindViewById<TextView>(this, Resource.Id.tv_stopandgo_path_value);
            // The path starts from the receiver's download directory and can be changed with the
            // path button.
            path.Text = PlateauService.receiverService.DownloadDirectory;

            selectPath = viewList.FindViewById<ImageButton>(this, Resource.Id.ib_stopandgo_path_select);

            (path.Parent as View).Visibility = instrumentType == PositionInstrumentType.TotalStationGns ? ViewStates.Visible : ViewStates.Gone;

            occupationTime = viewList.FindViewById<RangeEditText>(this, Resource.Id.et_stopandgo_occupationtime_value);
            // Restricts the occupation time to digits, so it can be read as a whole number of
            // seconds.
            occupationTime.InputType = InputTypes.ClassNumber;

            elapseTime = viewList.FindViewById<TextView>(this, Resource.Id.tv_stopandgo_elapsetime_value);
            // The elapsed-time row stays hidden until a point starts logging (see
            // SetEnableAndVisibility).
            elapseTime.SetTextColor(Color.Red);
            (elapseTime.Parent as View).Visibility = ViewStates.Gone;

            start = viewList.FindViewById<Button>(this, Resource.Id.btn_stopandgo_start);
            stop = viewList.FindViewById<Button>(this, Resource.Id.btn_stopandgo_stop);
            startLog = viewList.FindViewById<Button>(this, Resource.Id.btn_stopandgo_log);
        }

        /// <summary>
        /// Init fields
        /// </summary>
        protected override void InitFields()
        {
            // The start and stop dialogs for the session and for a single point share the same two
            // messages; they are separate instances so each operation dismisses only its own
            // dialog.
            progressStart = new Base.Droid.CustomViews.ProgressDialogView(this, Resource.String.atom_start_stop_and_go_progress, true, false, null);
            progressStop = new Base.Droid.CustomViews.ProgressDialogView(this, Resource.String.atom_stop_stop_and_go_progress, true, false, null);
            progressStartLog = new Base.Droid.CustomViews.ProgressDialogView(this, Resource.String.atom_start_stop_and_go_progress, true, false, null);
            progressStopLog = new Base.Droid.CustomViews.ProgressDialogView(this, Resource.String.atom_stop_stop_and_go_progress, true, false, null);
            progressClear = new Base.Droid.CustomViews.ProgressDialogView(this, Resource.String.base_delete_progress_message, true, false, null);

            // Fires every 1000 ms until stopped, so elapseTimeCount counts seconds.
            timer = new Timer();
            timer.AutoReset = true;
            timer.Interval = 1000;
            timer.Elapsed += Timer_Elapsed;
        }

        /// <summary>
        /// Init config
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);

                SetLogState(PlateauService.receiverService.LoggingState.IsLogging, PlateauService.receiverService.LoggingState.SurveyType);

                // The saved report holds the previous point name, code, occupation time and
                // interval, so a new point continues from the last one.
                stopAndGoParamPoco = PlateauService.receiverService.GetStaticSurveyReport(false);
                pointName.Text = stopAndGoParamPoco.ptName;
                pointName.SetEditTextCursorEnd();
                pointCode.Text = stopAndGoParamPoco.ptCode;

                // int.MaxValue is the stored form of "no occupation time"; StopLog writes it back
                // when the field is empty, so here it becomes an empty field.
                if (stopAndGoParamPoco.occupationTime == int.MaxValue)
                {
                    occupationTime.RangeText = string.Empty;
                }
                else
                {
                    occupationTime.RangeText = stopAndGoParamPoco.occupationTime.ToString(CultureInfo.InvariantCulture);
                }

                // Goes through the property setter, which only keeps the interval if the spinner
                // could select it.
                SelectedLogIntervalItems = stopAndGoParamPoco.interval;

                PlateauService.receiverService.OnLogInfoUpdate += instrumentService_OnLogInfoUpdate;
                PlateauService.instrumentService.OnInstrumentStatusChanged += instrumentService_OnInstrumentStatusChanged;
                PlateauService.antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;
            }
            catch (Exception ex)
            {
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the service's thread; the antenna is stored on the UI thread, creating the
        /// holder first if no antenna was loaded, so start and log requests use the new height and
        /// measure-to settings.
        /// </summary>
        void antennaService_OnAntennaSettingsChanged(Services.Pcl.Poco.Antenna antenna)
        {
            try
            {
                if (isDisposed)
                {
                    return;
                }

                RunOnUiThread(() =>
                {
                    try
                    {
                        if (antennaPoco == null)
                        {
                            antennaPoco = new AntennaPoco();
                        }

                        antennaPoco.antenna = antenna;
                    }
                    catch (Exception ex)
                    {
                        Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        void instrumentService_OnInstrumentStatusChanged(InstrumentStatus obj)
        {
            if (isDisposed)
            {
                return;
            }

            // Only a shutdown is handled: the state, file and memory texts are cleared because
            // they no longer describe a connected receiver.
            if (obj == InstrumentStatus.Shutdown)
            {
                RunOnUiThread(() =>
                {
                    if (logState != null)
                    {
                        logState.Text = string.Empty;
                        logFile.Text = string.Empty;
                        memoryAvailable.DecimalText = string.Empty;
                    }
                });
            }
        }

        /// <summary>
        /// Each log report from the receiver refreshes the state, file name and size on the UI
        /// thread.
        /// </summary>
        void instrumentService_OnLogInfoUpdate(StaticLogInfo obj)
        {
            if (isDisposed)
            {
                return;
            }

            RunOnUiThread(() =>
            {
                try
                {
                    // Example: a stop-and-go report with LoggingTime 0 gives false (no point in
                    // progress); a non-zero time gives true, and the Stop button then stops only
                    // the point.
                    isLoggingPoint = !obj.LoggingTime.Equals(0) && obj.SurveyType == AtomConst.StopAndGoSurvey;
                    // The running flag comes from the receiver service, while the survey type
                    // comes from this report.
                    SetLogState(PlateauService.receiverService.LoggingState.IsLogging, obj.SurveyType);
                    logFile.Text = obj.FileName;
                    // Bytes is cast to long before ShowSize formats it for display.
                    memoryAvailable.DecimalText = ((long)obj.Bytes).ShowSize();

                    // A new file name is saved into the report only while the log state is
                    // "Active", so the file shown after a restart matches the receiver's current
                    // file.
                    if (logFile.Text != stopAndGoParamPoco.logFile && obj.Logstate == "Active")
                    {
                        stopAndGoParamPoco.logFile = logFile.Text;
                        PlateauService.receiverService.SetStaticSurveyReport(stopAndGoParamPoco, false);
                    }
                }
                catch (Exception ex)
                {
                    Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
                }
            });
        }

        /// <summary>
        /// Set log state 
        /// </summary>
        /// <param name="isLogging">Is log start</param>
        /// <param name="surveyType">Survey type</param>
        private void SetLogState(bool isLogging, string surveyType)
        {
            SetVisibility(isLogging);
            if (isLogging)
            {
                logState.Text = Resources.GetString(Resource.String.atom_start_static_logging_state) + GetLoggingType(surveyType);
                logState.SetTextColor(Color.DarkGreen);

                // Remembered so that stopping later uses the stop-and-go or the static wording.
                isLoggingOfStopAndGo = surveyType == AtomConst.StopAndGoSurvey;
                start.Enabled = false;
                stop.Enabled = true;
                return;
            }
            else
            {
                logState.Text = Resources.GetString(Resource.String.atom_stop_static_logging_state);
                logState.SetTextColor(Color.Red);

                start.Enabled = true;
                stop.Enabled = false;
                logFile.Text = string.Empty;
                memoryAvailable.DecimalText = string.Empty;
                elapseTime.Text = string.Empty;

                // Moves to the value NextNameWithNumber derives from the current name, so the next
                // point does not reuse the last name.
                pointName.Text = pointName.Text.NextNameWithNumber();
                pointName.SetEditTextCursorEnd();

                SetEnableAndVisibility(true);
            }
        }

        /// <summary>
        /// Appends the survey kind in parentheses to the state text; any other survey type adds
        /// nothing.
        /// </summary>
        private string GetLoggingType(string surveyType)
        {
            if (surveyType == AtomConst.StaticSurvey)
            {
                return " (" + Resources.GetString(Resource.String.atom_static) + ")";
            }
            if (surveyType == AtomConst.StopAndGoSurvey)
            {
                return " (" + Resources.GetString(Resource.String.atom_stop_and_go) + ")";
            }
            return string.Empty;
        }

        /// <summary>
        /// true shows the per-point fields and the Log button; false shows the interval picker and
        /// the Start button, and the path row only for a total station with GNSS.
        /// </summary>
        private void SetVisibility(bool isStart)
        {
            if (isStart)
            {
                (pointName.Parent as View).Visibility = ViewStates.Visible;
                (pointCode.Parent as View).Visibility = ViewStates.Visible;
                (occupationTime.Parent as View).Visibility = ViewStates.Visible;
                (logInterval.Parent as View).Visibility = ViewStates.Gone;
                (path.Parent as View).Visibility = ViewStates.Gone;

                start.Visibility = ViewStates.Gone;
                startLog.Visibility = ViewStates.Visible;
            }
            else
            {
                (pointName.Parent as View).Visibility = ViewStates.Gone;
                (pointCode.Parent as View).Visibility = ViewStates.Gone;
                (occupationTime.Parent as View).Visibility = ViewStates.Gone;
                (logInterval.Parent as View).Visibility = ViewStates.Visible;
                (path.Parent as View).Visibility = instrumentType == PositionInstrumentType.TotalStationGns ? ViewStates.Visible : ViewStates.Gone;
                start.Visibility = ViewStates.Visible;
                startLog.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Attaches the view handlers that DestroyEvents later removes, and sets up the position
        /// row.
        /// </summary>
        protected override void InitViews()
        {
            positionRow.OnCollapseExpand += PositionRow_OnCollapseExpand;
            clearMemory.Click += ClearMemory_Click;
            logInterval.ItemSelected += logInterval_ItemSelected;
            selectPath.Click += SelectPath_Click;
            start.Click += start_Click;
            stop.Click += stop_Click;
            startLog.Click += StartLog_Click;
            positionRow.CollapseVisibility = false;
        }

        /// <summary>
        /// The flag passed in is true when the row is collapsed, which hides the position report.
        /// </summary>
        void PositionRow_OnCollapseExpand(bool obj)
        {
            positionLayout.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// After confirmation every file on the receiver is deleted; the progress dialog is shown
        /// after the continuation is attached and dismissed in it, and a failed or faulted task
        /// shows the same failure alert.
        /// </summary>
        private void ClearMemory_Click(object sender, EventArgs e)
        {
            try
            {
                this.AlertConfirm(Resource.String.main_alert_confirmation_title, Resource.String.atom_stop_and_go_clear_all_file_confirm, () =>
                {
                    PlateauService.receiverService.DeleteAllFiles().ContinueWith((t) =>
                    {
                        progressClear.Dismiss();
                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            if (t.Result.IsSuccess())
                            {
                                this.ToastShow(Resource.String.atom_stop_and_go_all_clear_file_success);
                            }
                            else
                            {
                                this.AlertOK(Resource.String.atom_stop_and_go_clear_file_fail);
                            }
                        }
                        else
                        {
                            this.AlertOK(Resource.String.atom_stop_and_go_clear_file_fail);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                    progressClear.Show();
                    return true;
                });
            }
            catch (Exception ex)
            {
                if (progressClear.IsShowing)
                {
                    progressClear.Dismiss();
                }

                this.AlertOK(Resource.String.atom_stop_and_go_clear_file_fail);
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// The spinner's Tag holds a position; a selection that matches it is ignored, and any
        /// other one is stored through SelectedLogIntervalItems.
        /// </summary>
        private void logInterval_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                var spinner = sender as Spinner;

                if (spinner.Tag == null || (int)spinner.Tag != e.Position)
                {
                    // The position indexes a freshly built LogIntervalItems list, the same list
                    // the adapter was created from as long as the instrument has not changed.
                    SelectedLogIntervalItems = LogIntervalItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        private void SelectPath_Click(object sender, EventArgs e)
        {
            try
            {
                // Lets the user pick a folder starting at the download directory; the chosen
                // folder becomes the session's log path.
                this.SelectPath(PlateauService.receiverService.DownloadDirectory, (x) =>
                {
                    path.Text = x;
                });
            }
            catch (Exception ex)
            {
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Starts the session with the chosen interval, the fixed static duration, the antenna
        /// height and measure-to and the path text. On success the post-processing folder, start
        /// time, interval and antenna are saved and the screen closes with Ok; points are logged
        /// once the screen is opened again.
        /// </summary>
        private void start_Click(object sender, EventArgs e)
        {
            try
            {
                // Without antenna settings no height can be sent, so the start is refused.
                if (antennaPoco == null || antennaPoco.antenna == null)
                {
                    this.AlertOK(this.Resources.GetString(Resource.String.atom_antenna_none_avaiable), Resources.GetString(Resource.String.main_alert_confirmation_title), null);
                    return;
                }

                double antennaHeight;
                string measureTo;

                AtomAntennaMethods.GetAntennaHeightAndMesureTo(antennaPoco, instrumentType, out antennaHeight, out measureTo);

                PlateauService.receiverService.StartStopAndGoSurvey(
                    this.SelectedLogIntervalItems,
                    AtomConst.StaticDuration,
                    antennaHeight, measureTo, path.Text, string.Empty, SurveyType.StopAndGoSurvey).ContinueWith((t) =>
                    {
                        progressStart.Dismiss();
                        // A faulted or canceled task and a failed result code both show the start
                        // failure alert.
                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            if (t.Result.IsSuccess())
                            {
                                this.ToastShow(Resource.String.atom_start_stop_and_go_success);
                                PlateauService.utilService.SetPostProcessingDirectory(path.Text);
                                if (stopAndGoParamPoco != null)
                                {
                                    // The start time is saved in UTC with the invariant culture,
                                    // so it reads back the same on any locale.
                                    stopAndGoParamPoco.startTime = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
                                    stopAndGoParamPoco.interval = this.SelectedLogIntervalItems;
                                    stopAndGoParamPoco.antennaModel = antennaPoco.antenna.AntennaModel;
                                    stopAndGoParamPoco.measureMethod = antennaPoco.antenna.MeasureTo;
                                    stopAndGoParamPoco.measureMethodOriginal = antennaPoco.antenna.MeasureMethodOriginal;
                                    stopAndGoParamPoco.antennaHeight = antennaPoco.antenna.AntennaHeight;
                                    PlateauService.receiverService.SetStaticSurveyReport(stopAndGoParamPoco, false);
                                }
                                CloseActivity();
                            }
                            else
                            {
                                this.AlertOK(Resource.String.atom_start_stop_and_go_fail);
                            }
                        }
                        else
                        {
                            this.AlertOK(Resource.String.atom_start_stop_and_go_fail);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                progressStart.Show();
            }
            catch (Exception ex)
            {
                if (progressStart.IsShowing)
                {
                    progressStart.Dismiss();
                }

                this.AlertOK(Resource.String.atom_start_stop_and_go_fail);
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Posted to the UI thread; when there is no caller activity to report to, the screen stays
        /// open.
        /// </summary>
        private void CloseActivity()
        {
            RunOnUiThread(() =>
            {
                if (param.typeActivity != null)
                {
                    this.SetResult(Result.Ok, new Intent(this, param.typeActivity));
                    Close();
                }
            });
        }

        /// <summary>
        /// While a point is logging Stop ends only that point; otherwise it ends the whole session.
        /// </summary>
        private void stop_Click(object sender, EventArgs e)
        {
            if (isLoggingPoint)
            {
                StopLog();
            }
            else
            {
                StopStopAndGo();
            }
        }

        /// <summary>
        /// Stopping the session is refused while the point timer runs. A stop-and-go session asks
        /// for confirmation first; a static session is stopped straight away.
        /// </summary>
        private void StopStopAndGo()
        {
            try
            {
                ((BaseActivity)this).HideKeyboard(CurrentFocus);
                if (timer.Enabled)
                {
                    this.AlertOK(Resource.String.atom_stop_and_go_logging_stopping);
                    return;
                }

                if (isLoggingOfStopAndGo)
                {
                    this.AlertConfirm(Resource.String.atom_hint, Resource.String.atom_stop_and_go_close_popup, () =>
                    {
                        StopHandler();
                        return true;
                    });
                }
                else
                {
                    StopHandler();
                }
            }
            catch (Exception ex)
            {
                if (progressStop.IsShowing)
                {
                    progressStop.Dismiss();
                }

                this.AlertOK(isLoggingOfStopAndGo ? Resource.String.atom_stop_and_go_stop_fail : Resource.String.atom_stop_static_stop_fail);
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Stops the session and, on success, makes the finished log file visible and switches the
        /// screen back to idle.
        /// </summary>
        private void StopHandler()
        {
            PlateauService.receiverService.StopStopAndGoSurvey().ContinueWith((t) =>
            {
                progressStop.Dismiss();
                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                {
                    if (t.Result.IsSuccess())
                    {
                        // This must come before SetLogState(false), which clears logFile.Text;
                        // afterwards the combined path would be only the folder.
                        this.FourceFileVisble(System.IO.Path.Combine(PlateauService.utilService.GetPostProcessingDirectory(), logFile.Text));
                        SetLogState(false, isLoggingOfStopAndGo ? AtomConst.StopAndGoSurvey : AtomConst.StaticSurvey);
                        // Cleared here as well, so OnResume and InitConfig see the stopped state
                        // before the next log report arrives.
                        PlateauService.receiverService.LoggingState.IsLogging = false;
                        this.ToastShow(isLoggingOfStopAndGo ? Resource.String.atom_stop_and_go_stop_success : Resource.String.atom_stop_static_success);
                    }
                    else
                    {
                        this.AlertOK(isLoggingOfStopAndGo ? Resource.String.atom_stop_and_go_stop_fail : Resource.String.atom_stop_static_stop_fail);
                    }
                }
                else
                {
                    this.AlertOK(isLoggingOfStopAndGo ? Resource.String.atom_stop_and_go_stop_fail : Resource.String.atom_stop_static_stop_fail);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());

            progressStop.Show();
        }

        /// <summary>
        /// Starts logging one point. The point name must not be empty or blank, and antenna
        /// settings must exist. Stop stays disabled until the first timer tick after a successful
        /// start, so the point cannot be stopped while the start is still pending.
        /// </summary>
        private void StartLog_Click(object sender, EventArgs e)
        {
            try
            {
                if (isLoggingPoint)
                {
                    this.AlertOK(Resource.String.atom_stop_and_go_already_is_in_logging);
                    return;
                }

                if (this.IsInputEmptyOrOnlySpacePopup(pointName.Text, Resource.String.atom_stop_and_go_pointname_is_required))
                {
                    return;
                }

                if (antennaPoco == null || antennaPoco.antenna == null)
                {
                    this.AlertOK(this.Resources.GetString(Resource.String.atom_antenna_none_avaiable), Resources.GetString(Resource.String.main_alert_confirmation_title), null);
                    return;
                }

                stop.Enabled = false;
                double antennaHeight;
                string measureTo;

                AtomAntennaMethods.GetAntennaHeightAndMesureTo(antennaPoco, instrumentType, out antennaHeight, out measureTo);

                PlateauService.receiverService.StartStopAndGoSurveyLog(pointName.Text, pointCode.Text, antennaHeight, measureTo).ContinueWith((t) =>
                    {
                        progressStartLog.Dismiss();
                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                        {
                            if (t.Result.IsSuccess())
                            {
                                StartLogSuccess();
                            }
                            else
                            {
                                // When the first log request fails with a result code, a
                                // post-processed static session with zero settings is started,
                                // then the same point is requested again.
                                PlateauService.receiverService.StartStopAndGoSurvey(0, 0, 0, string.Empty, string.Empty, string.Empty, Trimble.Ems.Definition.SurveyType.PostProcesStaticSurvey).ContinueWith(x =>
                                {
                                    PlateauService.receiverService.StartStopAndGoSurveyLog(pointName.Text, pointCode.Text, antennaHeight, measureTo).ContinueWith((tt) =>
                                        {
                                            if (tt.IsCompleted && tt.Status == TaskStatus.RanToCompletion)
                                            {
                                                if (tt.Result.IsSuccess())
                                                {
                                                    StartLogSuccess();
                                                }
                                                else
                                                {
                                                    // Only a failed retry is checked for the
                                                    // point-code-exists code; either way Stop is enabled
                                                    // again so the session can still be ended.
                                                    if ((int)tt.Result == PtCodeExistCode)
                                                    {
                                                        this.AlertOK(Resource.String.atom_stop_and_go_stop_ptcode_exist);
                                                    }
                                                    else
                                                    {
                                                        this.AlertOK(Resource.String.atom_start_static_log_fail);
                                                    }
                                                    stop.Enabled = true;
                                                }
                                            }
                                            else
                                            {
                                                stop.Enabled = true;
                                                this.AlertOK(Resource.String.atom_start_static_log_fail);
                                            }
                                        }, TaskScheduler.FromCurrentSynchronizationContext());
                                }, TaskScheduler.FromCurrentSynchronizationContext());
                            }
                        }
                        else
                        {
                            stop.Enabled = true;
                            this.AlertOK(Resource.String.atom_start_static_log_fail);
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                // Shown after the continuation is attached; it is dismissed when the first request
                // finishes, so the retry runs without a dialog.
                progressStartLog.Show();
            }
            catch (Exception ex)
            {
                stop.Enabled = true;
                if (progressStartLog.IsShowing)
                {
                    progressStartLog.Dismiss();
                }

                this.AlertOK(Resource.String.atom_start_static_log_fail);
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Sets the automatic stop limit and starts the tick count. Example: "30" gives 30, so the
        /// point stops after 30 ticks; an empty field or "0" gives int.MaxValue, so the point only
        /// ends when Stop is pressed.
        /// </summary>
        private void StartLogSuccess()
        {
            this.ToastShow(Resource.String.atom_start_static_log_success);

            if (string.IsNullOrWhiteSpace(occupationTime.RangeText) || (!string.IsNullOrWhiteSpace(occupationTime.RangeText) && occupationTime.RangeText.IntParse().Equals(0)))
            {
                occupationTimeCount = int.MaxValue;
            }
            else
            {
                occupationTimeCount = occupationTime.RangeText.IntParse();
            }

            timer.Start();
            // Locks the point inputs and the Log button and shows the elapsed time while the point
            // is logged.
            SetEnableAndVisibility(false);
        }

        /// <summary>
        /// time elapsed
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (isDisposed)
            {
                return;
            }

            elapseTimeCount++;

            RunOnUiThread(() =>
            {
                if (isLoggingPoint)
                {
                    stop.Enabled = true;
                }

                elapseTime.Text = elapseTimeCount.ToString(CultureInfo.InvariantCulture);
                // Example: with a limit of 10 the tenth tick gives 10 >= 10 and stops the point;
                // with int.MaxValue this never happens.
                if (elapseTimeCount >= occupationTimeCount)
                {
                    StopLog();
                }
            });
        }

        /// <summary>
        /// Ends the current point. The timer and both counters are reset first, so no further tick
        /// calls this again, even if the antenna check below returns early.
        /// </summary>
        private void StopLog()
        {
            try
            {
                timer.Stop();
                elapseTimeCount = 0;
                occupationTimeCount = 0;

                if (antennaPoco == null || antennaPoco.antenna == null)
                {
                    this.AlertOK(this.Resources.GetString(Resource.String.atom_antenna_none_avaiable), Resources.GetString(Resource.String.main_alert_confirmation_title), null);
                    return;
                }

                double antennaHeight;
                string measureTo;

                AtomAntennaMethods.GetAntennaHeightAndMesureTo(antennaPoco, instrumentType, out antennaHeight, out measureTo);

                // The stop request sends the same name, code and antenna values that the start
                // request used for this point.
                PlateauService.receiverService.StopStopAndGoSurveyLog(pointName.Text, pointCode.Text, antennaHeight, measureTo).ContinueWith((t) =>
                {
                    progressStopLog.Dismiss();
                    if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                    {
                        if (t.Result.IsSuccess())
                        {
                            this.ToastShow(Resource.String.atom_stop_static_log_success);
                        }
                        else
                        {
                            // When the point cannot be stopped the user is asked whether to stop
                            // the whole session instead; the inputs stay locked and nothing is
                            // saved.
                            this.AlertConfirm(Resource.String.main_alert_confirmation_title, Resource.String.atom_stop_and_go_stop_fail_retry_confirm, () =>
                            {
                                StopStopAndGo();
                                return true;
                            });
                            return;
                        }
                    }
                    else
                    {
                        this.AlertOK(Resource.String.atom_stop_static_log_fail);
                        return;
                    }

                    // Only after a successful stop: the elapsed time is cleared, the name advances
                    // and the inputs unlock for the next point.
                    elapseTime.Text = string.Empty;

                    pointName.Text = pointName.Text.NextNameWithNumber();
                    pointName.SetEditTextCursorEnd();
                    SetEnableAndVisibility(true);

                    // Saves the advanced name, the code and the occupation time (int.MaxValue when
                    // empty) so the next visit starts from them.
                    if (stopAndGoParamPoco != null)
                    {
                        stopAndGoParamPoco.ptName = pointName.Text;
                        stopAndGoParamPoco.ptCode = pointCode.Text;

                        if (string.IsNullOrWhiteSpace(occupationTime.RangeText))
                        {
                            stopAndGoParamPoco.occupationTime = int.MaxValue;
                        }
                        else
                        {
                            stopAndGoParamPoco.occupationTime = occupationTime.RangeText.IntParse();
                        }

                        PlateauService.receiverService.SetStaticSurveyReport(stopAndGoParamPoco, false);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());

                progressStopLog.Show();
            }
            catch (Exception ex)
            {
                if (progressStopLog.IsShowing)
                {
                    progressStopLog.Dismiss();
                }

                this.AlertOK(Resource.String.atom_stop_static_log_fail);
                Log.Logger<StopAndGoActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// true unlocks the point inputs and hides the elapsed time; false locks them and shows it
        /// while a point is being logged.
        /// </summary>
        private void SetEnableAndVisibility(bool isEnable)
        {
            pointName.Enabled = isEnable;
            pointCode.Enabled = isEnable;
            occupationTime.Enabled = isEnable;
            startLog.Enabled = isEnable;

            if (isEnable)
            {
                (elapseTime.Parent as View).Visibility = ViewStates.Gone;
            }
            else
            {
                (elapseTime.Parent as View).Visibility = ViewStates.Visible;
            }
        }

        #endregion

        #region LogInterval
        /// <summary>
        /// Builds a new list on each read, choosing the offered logging intervals in seconds from
        /// the connected series and, for the SMART series, from the model name. The whole-second
        /// values come first and the sub-second values after them, so a spinner position maps to
        /// the same value every time for the same instrument.
        /// </summary>
        public List<double> LogIntervalItems
        {
            get
            {
                if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.SMART)
                {
                    InstrumentProperty property = PlateauService.instrumentService.InstrumentProperties;

                    if (property.Name == AppBaseConst.SP60 || property.Name == AppBaseConst.SMAX || property.Name == AppBaseConst.R4S)
                    {
                        return new List<double> { 1, 2, 5, 10, 15, 30, 60, 0.1, 0.2, 0.5 };
                    }
                    else if (property.Name == AppBaseConst.SP80)
                    {
                        return new List<double> { 1, 2, 5, 10, 15, 30, 60, 0.05, 0.1, 0.2, 0.5 };
                    }
                    else if (property.Name == AppBaseConst.MB2 || property.Name == AppBaseConst.SP20 || property.Name == AppBaseConst.TDC150)
                    {
                        return new List<double> { 1, 2, 5, 10, 15, 30, 60, 0.5 };
                    }
                    else
                    {
                        return new List<double> { 1, 2, 5, 10, 15, 30, 60, 0.1, 0.2, 0.5 };
                    }
                }
                else if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.SPS930 || PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.SPS986)
                {
                    return new List<double> { 1, 2, 5, 10, 15, 30, 60, 0.05, 0.1, 0.2, 0.5 };
                }
                else if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.SPS985)
                {
                    return new List<double> { 1, 2, 5, 10, 15, 30, 60, 0.2, 0.5 };
                }
                else
                {
                    return new List<double> { 1, 2, 5, 10, 15, 30, 60, 0.1, 0.2, 0.5 };
                }
            }
        }

        /// <summary>
        /// The setter keeps the value only if the spinner could select its index in
        /// LogIntervalItems; if not, the previous interval stays in use.
        /// </summary>
        public double SelectedLogIntervalItems
        {
            get { return selectedLogIntervalItems; }
            set
            {
                if (logInterval.SetSpinnerSelection(LogIntervalItems.GetConstIndex(value)))
                {
                    selectedLogIntervalItems = value;
                }
            }
        }

        /// <summary>
        /// Starts at 0 and holds the last interval the spinner accepted; start_Click sends it and
        /// saves it in the report.
        /// </summary>
        private double selectedLogIntervalItems;
        #endregion
    }
}
