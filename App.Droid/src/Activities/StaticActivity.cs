/*
 * Runs the screen that starts, watches and stops receiver data logging for a static survey, and
 * edits the point name, point code and logging interval for it. FindViews looks up the views,
 * InitViews wires their events, and InitConfig fills them from the stored static survey report and
 * then subscribes to receiver, instrument and antenna events; DestroyEvents and DestroyObjects
 * remove those subscriptions and dismiss the dialogs. Service events may arrive off the UI thread,
 * so they are marshalled with RunOnUiThread. The start, stop and clear tasks continue on the
 * captured UI synchronization context, where they dismiss their progress dialog before showing a
 * toast or an alert.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Android.App;
using Android.Content;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Fragments;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Android.Views;
using System.Threading.Tasks;
using Utils.Pcl.Methods;
using Services.Pcl.Utils;
using static Trimble.Ems.Cross.Log;

namespace App.Droid.Activities
{
    /// <summary>
    /// Portrait is fixed, and orientation and screen-size changes are declared as handled here, so
    /// Android does not recreate the activity and lose its state when the device rotates.
    /// </summary>
    [Activity(Label = "StaticActivity", ConfigurationChanges = (Android.Content.PM.ConfigChanges.Orientation)
              | (Android.Content.PM.ConfigChanges.ScreenSize), Icon = "@drawable/ic_action_atom", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]

    public class StaticActivity : AtomBaseActivity
    {
        #region Fields
        RowCollapseExpand positionRow;
        FrameLayout positionLayout;
        TextView logState, logFile;
        DecimalTextView memoryAvailable;
        ImageButton clearMemory;
        EditText pointName, pointCode, logDuration;
        Spinner logInterval;
        TextView path;
        ImageButton selectPath;
        Button start, stop;
        ArrayAdapter<double> logIntervalAdapter;
        PositionReportFragment positionReportFragment;

        /// <summary>
        /// Starts as true and is rewritten only by the logging branch of SetLogState. While it is
        /// false, a stop asks for confirmation first, and its toasts and errors use the stop-and-go
        /// strings.
        /// </summary>
        private bool isLoggingOfStatic = true;

        /// <summary>
        /// Loaded in InitConfig and saved back through SetStaticSurveyReport whenever a new active
        /// log file appears or a start succeeds. If InitConfig threw before loading it, it stays
        /// null: start then skips saving, and log updates fail inside their own try block.
        /// </summary>
        StaticParamPoco staticParamPoco;
        /// <summary>
        /// Null until InitConfig or an antenna-settings event fills it. start_Click refuses to
        /// start while it or its antenna is null.
        /// </summary>
        AntennaPoco antennaPoco;
        PositionInstrumentType instrumentType;

        /// <summary>
        /// Created in InitFields, and each one is owned by one task: start, stop or delete-all.
        /// Every task continuation dismisses its own dialog.
        /// </summary>
        ProgressDialogView progressStart, progressStop, progressClear;
        #endregion

        #region Activity Methods
        protected override void SetContentView()
        {
            //Set main view
            SetContentView(Resource.Layout.StaticActivity);
        }

        /// <summary>
        /// For every instrument type except DE310, adds an action-bar button that opens the
        /// receiver files screen. It then places the position report fragment before the base
        /// initialization runs.
        /// </summary>
        protected override void Initialize()
        {
            instrumentType = PlateauService.utilService.GetInstrumentType();
            if (ActionBar != null && instrumentType != PositionInstrumentType.DE310)
            {
                var temp = this;
                temp.actions = new List<Base.Droid.Utils.CustomViewAction>
                {
                    new Base.Droid.Utils.CustomViewAction(Resource.Drawable.ic_action_file, OpenFileMamanger)
                };
                this.actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar,
                                                                  Resource.Layout.MenuActionBarCustomView, this.actions);
            }

            InitPositionReport();

            base.Initialize();
        }

        private void OpenFileMamanger(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(ReceiverFilesActivity));
            // ClearTop together with SingleTop reuses an existing ReceiverFilesActivity in the
            // task and drops any activities above it, instead of stacking a new copy.
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            StartActivity(intent);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, GetString(Resource.String.Static_Report_Title), PlateauService.jobService.ActiveJob);
            }

            // Re-reads the service's logging state on every resume, so a start or stop that
            // happened while this screen was in the background shows up in the labels and buttons.
            SetLogState(PlateauService.receiverService.LoggingState.IsLogging, PlateauService.receiverService.LoggingState.SurveyType);
        }
        #endregion

        #region Initializes

        /// <summary>
        /// The null check on receiverService also guards the instrumentService unsubscription. The
        /// antenna subscription is removed separately, in DestroyObjects.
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
        }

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

            if (progressClear != null)
            {
                progressClear.Dismiss();
            }

            if (PlateauService.antennaService != null)
            {
                PlateauService.antennaService.OnAntennaSettingsChanged -= antennaService_OnAntennaSettingsChanged;
            }
        }

        /// <summary>
        /// Does nothing when the layout has no position_layout container. When the fragment raises
        /// OnClose, the whole activity closes, not just the fragment.
        /// </summary>
        private void InitPositionReport()
        {
            positionLayout = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.position_layout);
            if (positionLayout != null)
            {
                positionReportFragment = new PositionReportFragment();
                positionReportFragment.OnClose += PositionReportFragment_OnClose;

                var transaction = this.FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.position_layout, positionReportFragment);
                transaction.Commit();
            }
        }

        private void PositionReportFragment_OnClose()
        {
            this.Close();
        }

        /// <summary>
        /// Must run before InitConfig and InitViews, which use these views without null checks. For
        /// DE310 the clear-memory row is hidden, and only for DE310 is the path row shown and
        /// filled with the download directory; other types keep an empty path.
        /// </summary>
        protected override void FindViews()
        {
            positionRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, this, Resource.Id.position_row);
            positionRow.Text = this.Resources.GetString(Resource.String.Static_Position_Report);

            logState = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.log_state);
            logFile = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.log_file);
            memoryAvailable = BaseViewMethods.FindViewById<DecimalTextView>(viewList, this, Resource.Id.memory_avaliable);
            clearMemory = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.clear_memory);
            if (instrumentType == PositionInstrumentType.DE310)
            {
                (clearMemory.Parent as View).Visibility = ViewStates.Gone;
            }

            pointName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.point_name);
            pointCode = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.point_code);
            // The duration row is always hidden, because start_Click always passes the fixed
            // AtomConst.StaticDuration.
            logDuration = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.log_duration);
            (logDuration.Parent as View).Visibility = ViewStates.Gone;
            logInterval = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.log_interval);
            // The adapter is built from the interval list for the instrument connected at this
            // moment. logInterval_ItemSelected later indexes a freshly built list by spinner
            // position, so the two agree only while the instrument series and model stay the same.
            logIntervalAdapter = new ArrayAdapter<double>(this, Resource.Layout.SpinnerLayout, LogIntervalItems);
            logIntervalAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropDownLayout);
            logInterval.Adapter = logIntervalAdapter;
            logInterval.DropDownWidth = AtomConst.DropDownListWidth;

            path = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.path);
            path.Text = (instrumentType == PositionInstrumentType.DE310) ? PlateauService.receiverService.DownloadDirectory : string.Empty;
            selectPath = BaseViewMethods.FindViewById<ImageButton>(viewList, this, Resource.Id.select_path);
            (path.Parent as View).Visibility = (instrumentType == PositionInstrumentType.DE310) ? ViewStates.Visible : ViewStates.Gone;

            start = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.start);
            stop = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.stop);
        }

        protected override void InitFields()
        {
            progressStart = new ProgressDialogView(this, Resource.String.Progress_Title_StartLogging);
            progressStop = new ProgressDialogView(this, Resource.String.Progress_Title_StopLogging);
            progressClear = new ProgressDialogView(this, Resource.String.Progress_Title_ClearLogging);
        }

        /// <summary>
        /// Everything runs in one try block. If reading the antenna or the report throws, the later
        /// lines are skipped and the error is only logged, including the three event subscriptions,
        /// so the screen then gets no live updates.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                antennaPoco = PlateauService.antennaService.GetAntenna(PlateauService.instrumentService.CurrentInstrumentSerie);

                SetLogState(PlateauService.receiverService.LoggingState.IsLogging, PlateauService.receiverService.LoggingState.SurveyType);
                staticParamPoco = PlateauService.receiverService.GetStaticSurveyReport(true);
                pointName.Text = staticParamPoco.ptName;
                pointCode.Text = staticParamPoco.ptCode;
                // Going through the property moves the spinner too. The backing field changes only
                // if the spinner accepts the matching index.
                SelectedLogIntervalItems = staticParamPoco.interval;

                PlateauService.receiverService.OnLogInfoUpdate += instrumentService_OnLogInfoUpdate;
                PlateauService.instrumentService.OnInstrumentStatusChanged += instrumentService_OnInstrumentStatusChanged;
                PlateauService.antennaService.OnAntennaSettingsChanged += antennaService_OnAntennaSettingsChanged;
            }
            catch (Exception ex)
            {
                Logger<StaticActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Replaces only the antenna member, on the UI thread, so start_Click reads it from the
        /// thread it runs on. A new holder is created when InitConfig left none. The outer catch
        /// covers failures in posting to the UI thread.
        /// </summary>
        private void antennaService_OnAntennaSettingsChanged(Antenna antenna)
        {
            try
            {
                if (isDisposed) return;

                RunOnUiThread(() =>
                {
                    try
                    {
                        //init antenna poco
                        if (antennaPoco == null)
                        {
                            antennaPoco = new AntennaPoco();
                        }

                        antennaPoco.antenna = antenna;
                    }
                    catch (Exception ex)
                    {
                        Logger<StaticActivity>(this).Error(ex.ToString());
                    }
                });
            }
            catch (Exception ex)
            {
                Logger<StaticActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Only a disconnect is handled. It blanks the state, file and memory texts but leaves the
        /// start and stop buttons as they were.
        /// </summary>
        private void instrumentService_OnInstrumentStatusChanged(InstrumentStatus obj)
        {
            if (isDisposed) return;

            if (obj == InstrumentStatus.Disconnected)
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
        /// Each update refreshes the state from the service's IsLogging flag and the event's survey
        /// type, then shows the file name and the byte count formatted by ShowSize.
        /// </summary>
        private void instrumentService_OnLogInfoUpdate(StaticLogInfo obj)
        {
            if (isDisposed) return;

            RunOnUiThread(() =>
            {
                try
                {
                    SetLogState(PlateauService.receiverService.LoggingState.IsLogging, obj.SurveyType);

                    logFile.Text = obj.FileName;
                    memoryAvailable.DecimalText = UtilsUnitMethods.ShowSize((long)obj.Bytes);

                    // The report is saved only when the file name differs from the stored one and
                    // the state is "Active", so a run of updates for files A, A, B saves at most
                    // twice: at the first A and at B.
                    if ((logFile.Text != staticParamPoco.logFile) && obj.Logstate == "Active")
                    {
                        staticParamPoco.logFile = logFile.Text;
                        PlateauService.receiverService.SetStaticSurveyReport(staticParamPoco, true);
                    }
                }
                catch (Exception ex)
                {
                    Logger<StaticActivity>(this).Error(ex.ToString());
                }
            });
        }

        /// <summary>
        /// While logging, the label gets a type suffix, turns dark green, and only stop is enabled;
        /// isLoggingOfStatic becomes true only for AtomConst.StaticSurvey. While not logging, the
        /// label turns red, only start is enabled, and the file and memory texts are cleared, but
        /// isLoggingOfStatic keeps its last value.
        /// </summary>
        private void SetLogState(bool isLogging, string surveyType)
        {
            if (isLogging)
            {
                logState.Text = this.Resources.GetString(Resource.String.Static_Logging) + GetLoggingType(surveyType);
                logState.SetTextColor(Android.Graphics.Color.DarkGreen);
                isLoggingOfStatic = (surveyType == AtomConst.StaticSurvey) ? true : false;
                start.Enabled = false;
                stop.Enabled = true;
            }
            else
            {
                logState.Text = this.Resources.GetString(Resource.String.Static_Not_Logging);
                logState.SetTextColor(Android.Graphics.Color.Red);
                start.Enabled = true;
                stop.Enabled = false;
                logFile.Text = string.Empty;
                memoryAvailable.DecimalText = string.Empty;
            }
        }

        /// <summary>
        /// Gives " (" + label + ")" for the static and stop-and-go survey types. Any other type,
        /// null included, gives an empty string, so the state text is just the logging label.
        /// </summary>
        private string GetLoggingType(string surveyType)
        {
            if (surveyType == AtomConst.StaticSurvey)
            {
                return " (" + this.Resources.GetString(Resource.String.Static_Logging_Static) + ")";
            }
            else if (surveyType == AtomConst.StopAndGoSurvey)
            {
                return " (" + this.Resources.GetString(Resource.String.Static_Gol_Short) + ")";
            }

            return string.Empty;
        }

        /// <summary>
        /// Wires the handlers and sets the position row's collapse visibility to false.
        /// </summary>
        protected override void InitViews()
        {
            positionRow.OnCollapseExpand += PositionRow_OnCollapseExpand;
            clearMemory.Click += ClearMemory_Click;
            logInterval.ItemSelected += logInterval_ItemSelected;
            selectPath.Click += SelectPath_Click;
            start.Click += start_Click;
            stop.Click += stop_Click;
          
            positionRow.CollapseVisibility = false;
        }
        #endregion

        #region View events
        /// <summary>
        /// A true argument means the row was collapsed, so the report container is hidden; false
        /// shows it again.
        /// </summary>
        private void PositionRow_OnCollapseExpand(bool obj)
        {
            positionLayout.Visibility = (obj) ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Nothing happens until the user confirms. The callback then starts DeleteAllFiles,
        /// attaches the UI-thread continuation, shows the progress dialog and returns true.
        /// </summary>
        private void ClearMemory_Click(object sender, EventArgs e)
        {
            try
            {
                BasePopupMethods.AlertConfirm(this, Resource.String.App_Clear, Resource.String.Static_Clear_Logging_Msg,
                    new Func<bool>(() =>
                    {
                        PlateauService.receiverService.DeleteAllFiles().ContinueWith((t) =>
                        {
                            progressClear.Dismiss();

                            // IsCompleted is also true for faulted and cancelled tasks; the
                            // RanToCompletion check is what makes reading t.Result valid. A fault,
                            // a cancellation and an unsuccessful result all show the same
                            // delete-failed alert.
                            if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                            {
                                if (t.Result.IsSuccess())
                                {
                                    BasePopupMethods.ToastShow(this, Resource.String.Static_Clear_Logging_Success, ToastLength.Short);
                                }
                                else
                                {
                                    BasePopupMethods.AlertOK(this, Resource.String.Static_Error_DeleteFail);
                                }
                            }
                            else
                            {
                                BasePopupMethods.AlertOK(this, Resource.String.Static_Error_DeleteFail);
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());

                        // The continuation is posted to the UI synchronization context, so it
                        // cannot run before this callback returns. Show therefore always comes
                        // before Dismiss, even when the task has already finished.
                        progressClear.Show();
                        return true;
                    }));
            }
            catch (Exception ex)
            {
                if (progressClear.IsShowing)
                {
                    progressClear.Dismiss();
                }

                BasePopupMethods.AlertOK(this, Resource.String.Static_Error_DeleteFail);
                Logger<StaticActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// The spinner position indexes a newly built LogIntervalItems, and the property setter
        /// then selects that same index on the spinner.
        /// </summary>
        private void logInterval_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The null test on Tag runs before the cast to int, so the cast is reached only
                // when a tag is set; when Tag matches the position the selection is treated as
                // unchanged and the stored interval is not rewritten.
                if (((sender as Spinner).Tag == null) || ((int)(sender as Spinner).Tag != e.Position))
                {
                    SelectedLogIntervalItems = LogIntervalItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Logger<StaticActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Opens a folder picker that starts at the receiver's download directory. The chosen
        /// folder only updates the path text, which start_Click later passes to the survey and
        /// stores as the post-processing directory.
        /// </summary>
        private void SelectPath_Click(object sender, EventArgs e)
        {
            try
            {
                AtomViewMethods.SelectPath(this, PlateauService.receiverService.DownloadDirectory, (selectedPath) =>
                {
                    path.Text = selectedPath;
                });
            }
            catch (Exception ex)
            {
                Logger<StaticActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// A blank or space-only point name stops here with the validator's popup. A missing
        /// antenna stops with an error alert. Height and measure type come from
        /// GetAntennaHeightAndMesureTo for the current instrument type.
        /// </summary>
        private void start_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(this, this.CurrentFocus);

                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, pointName.Text, Resource.String.PointName))
                {
                    return;
                }
                else if (antennaPoco == null || antennaPoco.antenna == null)
                {
                    BasePopupMethods.AlertOK(this, GetString(Resource.String.Receiver_Antenna_Not_Settings), GetString(Resource.String.App_Error));
                    return;
                }

                double antennaHeight; string measureType;
                AtomAntennaMethods.GetAntennaHeightAndMesureTo(antennaPoco, instrumentType, out antennaHeight, out measureType);

                // Starts a StaticPost survey with the chosen interval, the fixed duration and the
                // path text. The buttons and state label are not changed here; they follow the
                // next log update or the next resume.
                PlateauService.receiverService.StartStaticSurvey(pointName.Text, pointCode.Text, SelectedLogIntervalItems, AtomConst.StaticDuration, antennaHeight, measureType, path.Text, string.Empty, SurveyType.StaticPost).ContinueWith((t) =>
                {
                    progressStart.Dismiss();

                    if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                    {
                        if (t.Result.IsSuccess())
                        {
                            BasePopupMethods.ToastShow(this, Resource.String.Static_Start_Success, ToastLength.Short);

                            // Runs only after a successful start. It records the path text as the
                            // post-processing directory, which StopHandler later combines with the
                            // log file name.
                            PlateauService.utilService.SetPostProcessingDirectory(path.Text);

                            if (staticParamPoco != null)
                            {
                                staticParamPoco.ptName = pointName.Text;
                                staticParamPoco.ptCode = pointCode.Text;
                                // The start time is UTC text formatted with the invariant culture,
                                // so the stored string does not depend on the device locale. The
                                // report stores the antenna's own model, measure and height
                                // fields, not the height and measure type derived above.
                                staticParamPoco.startTime = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
                                staticParamPoco.interval = SelectedLogIntervalItems;
                                staticParamPoco.antennaModel = antennaPoco.antenna.AntennaModel;
                                staticParamPoco.measureMethod = antennaPoco.antenna.MeasureTo;
                                staticParamPoco.measureMethodOriginal = antennaPoco.antenna.MeasureMethodOriginal;
                                staticParamPoco.antennaHeight = antennaPoco.antenna.AntennaHeight;
                                PlateauService.receiverService.SetStaticSurveyReport(staticParamPoco, true);
                            }
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(this, Resource.String.Static_Error_StartFail);
                        }
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.Static_Error_StartFail);
                    }

                }, TaskScheduler.FromCurrentSynchronizationContext());

                // As with clear, the dialog is shown after the continuation is attached, and the
                // continuation cannot dismiss it before this handler returns.
                progressStart.Show();
            }
            catch (Exception ex)
            {
                if (progressStart.IsShowing)
                {
                    progressStart.Dismiss();
                }

                BasePopupMethods.AlertOK(this, Resource.String.Static_Error_StartFail);
                Logger<StaticActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// A stop-and-go session, where isLoggingOfStatic is false, needs confirmation before
        /// StopHandler runs. A static session stops at once.
        /// </summary>
        private void stop_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(this, this.CurrentFocus);

                if (!isLoggingOfStatic)
                {
                    BasePopupMethods.AlertConfirm(this, Resource.String.Static_GoL_StopMessage, Resource.String.Static_Stop, new Func<bool>(() =>
                    {
                        StopHandler();
                        return true;
                    }));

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

                // Picks the static or stop-and-go failure text from the same flag that chose
                // whether to confirm.
                BasePopupMethods.AlertOK(this, (isLoggingOfStatic) ? Resource.String.Static_Error_StopFail : Resource.String.Static_Error_Gol_StopFail);
                Logger<StaticActivity>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// On success, the file is made visible before SetLogState runs. That order matters:
        /// SetLogState clears logFile.Text, and the path is built from the post-processing
        /// directory plus that text.
        /// </summary>
        private void StopHandler()
        {
            PlateauService.receiverService.StopStaticSurvey().ContinueWith((t) =>
            {
                progressStop.Dismiss();

                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                {
                    if (t.Result.IsSuccess())
                    {
                        AtomMiscMethods.FourceFileVisble(this, new string[] { Path.Combine(PlateauService.utilService.GetPostProcessingDirectory(), logFile.Text) });

                        SetLogState(false, (isLoggingOfStatic) ? AtomConst.StaticSurvey : AtomConst.StopAndGoSurvey);

                        // Sets the service's shared IsLogging flag to false, so OnResume and later
                        // log updates show the stopped state without waiting for the receiver.
                        PlateauService.receiverService.LoggingState.IsLogging = false;

                        BasePopupMethods.ToastShow(this, (isLoggingOfStatic) ? Resource.String.Static_Stop_Success : Resource.String.Static_Gol_StopSuccess, ToastLength.Short);
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, (isLoggingOfStatic) ? Resource.String.Static_Error_StopFail : Resource.String.Static_Error_Gol_StopFail);
                    }
                }
                else
                {
                    BasePopupMethods.AlertOK(this, (isLoggingOfStatic) ? Resource.String.Static_Error_StopFail : Resource.String.Static_Error_Gol_StopFail);
                }

            }, TaskScheduler.FromCurrentSynchronizationContext());

            progressStop.Show();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Builds a new list on every read. The first seven entries are always 1, 2, 5, 10, 15, 30
        /// and 60, followed by finer values that depend on the series and, for Sps9xx, the model.
        /// For example, SP80 gives 11 entries, with 0.05 at index 7; Spectra and Sputnik give the
        /// same list, and MobileStation gives 9 entries ending 0.2, 0.5.
        /// </summary>
        public List<double> LogIntervalItems
        {
            get
            {
                // InstrumentProperties is read on every call, though its Name is used only in the
                // Sps9xx branch.
                var instrumentModel = PlateauService.instrumentService.InstrumentProperties;
                if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Sps9xx)
                {
                    if (instrumentModel.Name == AppBaseConst.SP60 || instrumentModel.Name == AppBaseConst.SMAX || instrumentModel.Name == AppBaseConst.R4S)
                    {
                        return new List<double>() { 1, 2, 5, 10, 15, 30, 60, 0.1, 0.2, 0.5 };
                    }
                    else if (instrumentModel.Name == AppBaseConst.SP80)
                    {
                        return new List<double>() { 1, 2, 5, 10, 15, 30, 60, 0.05, 0.1, 0.2, 0.5 };
                    }
                    else if (instrumentModel.Name == AppBaseConst.MB2 || instrumentModel.Name == AppBaseConst.SP20 || instrumentModel.Name == AppBaseConst.TDC150)
                    {
                        return new List<double>() { 1, 2, 5, 10, 15, 30, 60, 0.5 };
                    }
                    else
                    {
                        return new List<double>() { 1, 2, 5, 10, 15, 30, 60, 0.1, 0.2, 0.5 };
                    }
                }
                else if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Spectra || PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.Sputnik)
                {
                    return new List<double>() { 1, 2, 5, 10, 15, 30, 60, 0.05, 0.1, 0.2, 0.5 };
                }
                else if (PlateauService.instrumentService.CurrentInstrumentSerie == InstrumentSeries.MobileStation)
                {
                    return new List<double>() { 1, 2, 5, 10, 15, 30, 60, 0.2, 0.5 };
                }
                else
                {
                    return new List<double>() { 1, 2, 5, 10, 15, 30, 60, 0.1, 0.2, 0.5 };
                }
            }
        }

        /// <summary>
        /// Stays 0 until a selection has been accepted by the spinner.
        /// </summary>
        private double selectedLogIntervalItems;
        public double SelectedLogIntervalItems
        {
            get
            {
                return selectedLogIntervalItems;
            }
            set
            {
                // The value is matched to an index in the current list, and the field is updated
                // only when SetSpinnerSelection returns true; otherwise the previous value is
                // kept. The setter uses logInterval, so it needs FindViews to have run.
                if (logInterval.SetSpinnerSelection(LogIntervalItems.GetConstIndex(value)))
                {
                    selectedLogIntervalItems = value;
                }
            }
        }
        #endregion
    }
}
