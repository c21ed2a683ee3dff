/*
 * Runs the app's home screen, a grid whose tiles start the job, manage, survey, application, tools
 * and about screens through six actions matched to tiles by position. Initialize subscribes to
 * receiver-service events, stores the current instrument type, sets up the action bar and grid,
 * and reopens the last job. It then sets up the tpsdk license, which can end in an automatic jump
 * to the receiver screen. Broadcast receivers for locale changes, and for battery changes on the
 * SputnikAndroidSensor type, trigger a reload or power-status updates. DestroyEvents detaches all
 * of these subscriptions and receivers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Base.Droid.Activities;
using Base.Droid.Adapter;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ssi;
using Android.Net;
using Trimble.Ems.Cross;
using Services.Pcl;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Utils.Pcl.Common;
using App.Droid.License;
using App.Droid.Methods;
using App.Droid.Utils;
using Trimble.Ssi.Interfaces.Gnss;
using Trimble.Ems;
using Trimble.Ems.Bsi.Sensors;
using Android.OS;

namespace App.Droid.Activities
{
    /// <summary>
    /// The screen is locked to portrait, and orientation, keyboard and screen-size changes are
    /// listed as handled, so Android does not recreate the activity for them and the grid, panel
    /// and receivers survive.
    /// </summary>
    [Activity(Label = "MainActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize))]
    public class MainActivity : MainBaseActivity
    {
        // 裝置面板
        // 清楚時要使用，因此先宣告在這裡
        private App.Droid.Utils.InstrumentPanelBase instrumentPanel = null;


        /// <summary>
        /// Tile data for the grid adapter; its order must match actionsMain, because a click at
        /// position N runs actionsMain[N].
        /// </summary>
        private List<Base.Droid.Utils.GridItem> items;
        /// <summary>
        /// Click handlers indexed by grid position; built by InitActions before the adapter is
        /// attached.
        /// </summary>
        private List<Action> actionsMain;
        private GridView gridView;
        /// <summary>
        /// Created in InitFields and used by InitTpsdkLicense to show license download and setup
        /// progress.
        /// </summary>
        private ProgressDialogView progress;
        // 機種型號
        private PositionInstrumentType instrumentType = PositionInstrumentType.None;

        /// <summary>
        /// Kept as fields so DestroyEvents can unregister exactly the receivers that were
        /// registered; powerStatusReceiver stays null unless the instrument is
        /// SputnikAndroidSensor.
        /// </summary>
        private ActionReceiver changeLocaleReceiver;
        private ActionReceiver powerStatusReceiver;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.activity_main);
        }

        /// <summary>
        /// The whole setup runs in one try block, so an exception at any step skips every later
        /// step and is only logged.
        /// </summary>
        protected override void Initialize()
        {
            try
            {
                // These handlers are attached to the shared service and must be removed in
                // DestroyEvents; otherwise the service keeps this activity alive and calls into it
                // after it is gone.
                PlateauService.receiverService.OnDatumRtcmUpdate += ReceiverService_OnDatumRtcmChanged;
                PlateauService.receiverService.OnReferenceStationStatusChanged += ReceiverService_OnReferenceStationStatusChanged;

                // 各個產品初始化的方法
                instrumentType = PlateauService.utilService.GetInstrumentType();
                // The type is read once here and kept in the field; InitReceiver, AutoConnect and
                // InitHandeldCalibration all use this stored value, not a fresh read.
                PlateauService.instrumentService.InstrumentType = instrumentType;

                if (this.ActionBar is not null)
                {
                    // The home button is enabled only in trial mode, where OnOptionsItemSelected
                    // sends it to the license screen.
                    this.ActionBar.SetHomeButtonEnabled(LicenseManager.Instance().IsTrialMode);
                    this.ActionBar.SetDisplayHomeAsUpEnabled(false);
                    UpdateTitle(this.ActionBar);

                    base.SetActionBarViews(this.ActionBar);

                    // Records this activity's type as the app's home activity.
                    AppBaseConst.HomeActivity = this.GetType();
                }

                // The grid is built before base.Initialize so gridView already exists when
                // GetSwitchParentView is asked for it.
                InitializeGrid();
                base.Initialize();

                LoadJobLastOpened();

                // With no instrument series chosen, the user is asked to pick one; the license
                // setup runs only once a series is known.
                if (GetInstrumentSerie() == InstrumentSeries.None)
                    UserSelectInstrumentSeries();
                else
                    InitTpsdkLicense();

                InitReceiver();
                AppSpecialMethods.SetLanguage(this, AtomConst.DebugSwitchOn);

                CheckLicenseOnline();

                InitHandeldCalibration();
            }
            catch (Exception e)
            {
                Trimble.Ems.Cross.Log.Logger<MainActivity>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// The title is built from the active job, and the subtitle shows a trial notice only in
        /// trial mode; a null subtitle clears it.
        /// </summary>
        private void UpdateTitle(ActionBar actionBar)
        {
            if (actionBar is not null && PlateauService.jobService is not null)
            {
                AtomActionBarMethods.SetTitle(actionBar, Resources.GetString(Resource.String.activity_main_title), PlateauService.jobService.ActiveJob ?? null);
                AtomActionBarMethods.SetSubTitle(actionBar, LicenseManager.Instance().IsTrialMode ? Resources.GetString(Resource.String.license_activity_subtitle_is_trial) : null);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Refreshed on every resume because the active job or trial state may have changed on
            // another screen.
            UpdateTitle(this.ActionBar);
        }

        /// <summary>
        /// Detaches every handler and receiver attached in Initialize, InitializeGrid and
        /// InitReceiver; each is null-checked because Initialize can stop partway.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (gridView is not null)
            {
                gridView.ItemClick -= gridView_ItemClick;
            }
            if (PlateauService.receiverService is not null)
            {
                PlateauService.receiverService.OnDatumRtcmUpdate -= ReceiverService_OnDatumRtcmChanged;
                PlateauService.receiverService.OnReferenceStationStatusChanged -= ReceiverService_OnReferenceStationStatusChanged;
            }

            if (changeLocaleReceiver is not null)
            {
                this.UnregisterReceiver(changeLocaleReceiver);
            }
            if (powerStatusReceiver is not null)
            {
                this.UnregisterReceiver(powerStatusReceiver);
            }
        }

        // The instrument panel is built in the action bar's menu, as Android makes the menu.
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // The panel is rebuilt every time Android creates the menu, using the current
            // instrument type. It receives Finish as a callback and the locale's decimal separator
            // for number display.
            instrumentPanel = AtomActionBarMethods.GetInstrumentPanel(PlateauService.utilService.GetInstrumentType(), MenuInflater, menu, this, Finish, ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void DestroyObjects()
        {
            // 清除裝置面板事件
            if (instrumentPanel is not null)
                instrumentPanel.Dispose();
            // Disposing the panel first stops its events before the shared base cleanup runs.
            base.DestroyObjectsHandler();
        }

        #region FindViews, InitFields, InitConfig, InitViews

        // this.gridView用AdapterView.OnItemClickListener取代
        // 原因是設置OnClickListener在Android 4.0 以上手機會當機
        private void InitializeGrid()
        {
            try
            {
                // Actions must exist before the tiles and adapter, because clicks index into
                // actionsMain.
                InitActions();
                InitGridItem();
                gridView = BaseViewMethods.FindViewById<GridView>(viewList, this, Resource.Id.gridview);
                gridView.Adapter = new GridViewAdapter(this, items);
                gridView.ItemClick += gridView_ItemClick;
            }
            catch (Exception e)
            {
                Trimble.Ems.Cross.Log.Logger<MainActivity>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// Returns the grid as the view the base class uses when it presents instrument switching.
        /// </summary>
        protected override View GetSwitchParentView()
        {
            return this.gridView;
        }

        /// <summary>
        /// Switching disconnects an instrument that is Connected or Ready, then saves the new type
        /// both in settings and on the instrument service. It then restarts this activity so
        /// Initialize runs again with the new type.
        /// </summary>
        protected override void SwitchHandler(PositionInstrumentType instrumentType)
        {
            if (PlateauService.instrumentService.InstrumentStatus == Trimble.Ems.Definition.InstrumentStatus.Connected || PlateauService.instrumentService.InstrumentStatus == Trimble.Ems.Definition.InstrumentStatus.Ready)
                PlateauService.instrumentService.Disconnect(DisconnectMode.Hard.ToString());
            PlateauService.utilService.SetInstrumentType(instrumentType);
            PlateauService.instrumentService.InstrumentType = instrumentType;
            // TrimbleSPSReceiver and SputnikAndroidSensor both use AllEGSDevices; only
            // SputnikAndroidSensor also turns on autoConnect, so AutoConnect later opens the
            // receiver screen. Other types keep their current series.
            if (instrumentType == PositionInstrumentType.TrimbleSPSReceiver)
                PlateauService.instrumentService.SetInstrumentSerie(InstrumentSeries.AllEGSDevices);
            else if (instrumentType == PositionInstrumentType.SputnikAndroidSensor)
            {
                PlateauService.instrumentService.SetInstrumentSerie(InstrumentSeries.AllEGSDevices);
                AtomConst.autoConnect = true;
            }
            else if (instrumentType == PositionInstrumentType.Mockup)
                // 在Demo模式下，InstrumentSeries會被強制設為看問題記錄單判斷
                PlateauService.instrumentService.SetInstrumentSerie(InstrumentSeries.MMGIS);
            // ClearTop removes screens stacked above, and Finish ends this instance, so the
            // rebuilt activity starts fresh with the new type.
            Intent intent = new Intent(this, this.GetType());
            intent.SetFlags(ActivityFlags.ClearTop);
            this.StartActivity(intent);
            this.Finish();
        }

        protected override void FindViews()
        {
            
        }

        protected override void InitFields()
        {
            // The dialog uses a horizontal style with a maximum of 100.
            progress = new ProgressDialogView(this, Resource.String.tpsdk_fetch_and_setup_license_processing, true, false, null, false, false, 100, ProgressDialog.StyleHorizontal, false);
        }

        protected override void InitConfig()
        {
            
        }

        protected override void InitViews()
        {
            
        }

        #endregion // FindViews, InitFields, InitConfig, InitViews

        // 初始化佈局資料
        private void InitGridItem()
        {
            // Index 2 is the third tile, the one whose click runs ShowSurvey; its icon depends on
            // the stored instrument type.
            items = GetGridItem();
            ChangeOpticalSurveyIcon(instrumentType, items[2]);
        }

        // MainActivity的6個動作List
        private void InitActions()
        {
            // The order here defines the click mapping: position 0 runs ShowJob and position 5
            // runs ShowAbout. Reordering the list without reordering GetGridItem opens the wrong
            // screens.
            actionsMain = new List<Action>();
            actionsMain.Add(new Action(ShowJob));
            actionsMain.Add(new Action(ShowManage));
            actionsMain.Add(new Action(ShowSurvey));
            actionsMain.Add(new Action(ShowApplication));
            actionsMain.Add(new Action(ShowTools));
            actionsMain.Add(new Action(this.ShowAbout));

            // The list is also handed to the base class's ActionHandler.
            ActionHandler(actionsMain);
        }

        // GridView用點擊來產生動作，使用動作List
        private void gridView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // A position with no matching action throws ArgumentOutOfRangeException, which is
                // caught and logged, so the click does nothing.
                actionsMain[e.Position]();
            }
            catch (Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<MainActivity>(this).Error(ex.ToString());
            }
        }

        // 點擊第1個Grid Item的動作(DoShowJob)
        // Job選單
        void ShowJob()
        {
            // SingleTop with ClearTop reuses an existing instance of the target screen and closes
            // any screens above it, so repeated taps do not stack duplicates. All the menu
            // launches below use the same pattern.
            Intent intent = new Intent(this, typeof(JobManageActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            this.StartActivity(intent);
        }

        // 點擊第2個Grid Item的動作(DoShowManege)
        // 管理選單
        void ShowManage()
        {
            Intent intent = new Intent(this, typeof(ManageActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            this.StartActivity(intent);
        }

        // 點擊第3個Grid Item的動作(DoShowSurvey)
        // Survey選單
        void ShowSurvey()
        {
            Intent intent = new Intent(this, typeof(SurveyManageActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            this.StartActivity(intent);
        }

        // 點擊第4個Grid Item的動作(DoShowStakeOut)
        // 應用選單
        void ShowApplication()
        {
            Intent intent = new Intent(this, typeof(ApplicationActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            this.StartActivity(intent);
        }

        // 點擊第5個Grid Item的動作(DoShowTools)
        // 工具選單
        void ShowTools()
        {
            Intent intent = new Intent(this, typeof(ToolsActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            this.StartActivity(intent);
        }

        // 點擊第6個Grid Item的動作(DoShowAbout)
        protected override void ShowAbout()
        {
            Intent intent = new Intent(this, typeof(AboutActivity));
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            this.StartActivity(intent);
        }

        // 上次開啟Job後，重新進入程式時，自動開啟
        private void LoadJobLastOpened()
        {
            // The job is reopened only when a name was saved and its info can still be loaded;
            // otherwise the app starts with no active job.
            try
            {
                var namePoco = PlateauService.jobService.GetJobLastOpened();
                if (!AtomPocoMethods.IsNullNamePoco(namePoco) && PlateauService.jobService.GetJobInfo(namePoco) is not null)
                {
                    var crs = PlateauService.jobService.GetJobInfo(namePoco).CoordSys;
                    // A coordinate system with Id 0 or one that can already transform opens the
                    // job directly. Otherwise the missing geo files are checked first.
                    if (crs is not null && crs.Id != 0 && !PlateauService.coordSysService.CheckCrsCanTransform(crs.Id))
                    {
                        var lost = PlateauService.coordSysService.CustomizedGeoFileLostList(crs.Id);

                        // Files listed by CustomizedGeoFileLostList cannot be downloaded; the user
                        // is told about the first one and the job is not opened.
                        if (lost.Count > 0)
                        {
                            BasePopupMethods.AlertOK(this, GetString(Resource.String.import_crs_missing_addon_file).Replace(ConstValue.StringReplaceX, lost[0]));
                        }
                        else
                        {
                            // When the download list is empty the job is not opened either. When
                            // files are downloaded, the job opens only if the transformer is then
                            // rebuilt successfully.
                            var url = PlateauService.coordSysService.GeoFileDowloadListByCrs(crs.Id);
                            if (url.Count > 0)
                            {
                                AtomMiscMethods.DownloadGeoFiles(this, url, () =>
                                {
                                    if (PlateauService.coordSysService.GetCrsInfoById(crs.Id).RecreateTransformer())
                                    {
                                        AtomMiscMethods.SetSpatialReferenceWhenLoadJob(PlateauService.jobService.Open(namePoco));
                                        // The title is refreshed here because this callback runs
                                        // after the download, when the active job has just
                                        // changed.
                                        UpdateTitle(this.ActionBar);
                                    }
                                }, null, true, null);
                            }
                        }
                    }
                    else
                        AtomMiscMethods.SetSpatialReferenceWhenLoadJob(PlateauService.jobService.Open(namePoco));
                }
            }
            catch (Exception e)
            {
                Trimble.Ems.Cross.Log.Logger<MainActivity>(this).Error(e.ToString());
            }
        }

        // 攔截返回鍵
        // follow official sample use KeyCode and KeyEvent
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            // Returning true consumes Back so the activity is not closed by default; it closes
            // only through exit when the user confirms.
            if (keyCode == Keycode.Back)
            {
                BasePopupMethods.AlertConfirm(this, Resource.String.main_close, Resource.String.main_close_msg, () =>
                {
                    exit();
                    return true;
                });
                return true;
            }
            return base.OnKeyUp(keyCode, e);
        }

        // 處理工具列動作，actionBar的左上ActionBar
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // The home item always returns true, so outside trial mode a tap is swallowed
                // without action.
                if (item.ItemId == Android.Resource.Id.Home)
                {
                    // tool bar home於試用模式時被點擊，將到LicenseActivity
                    if (LicenseManager.Instance().IsTrialMode)
                    {
                        Intent intent = new Intent(this, typeof(LicenseActivity));
                        intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                        this.StartActivity(intent);
                    }
                    return true;
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception e)
            {
                Trimble.Ems.Cross.Log.Logger<MainActivity>(this).Error(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Panel events, audio, license state and the platform are cleared before Finish, so the
        /// next start begins from a reset state.
        /// </summary>
        private void exit()
        {
            if (instrumentPanel is not null)
            {
                instrumentPanel.ClearEvent();
            }
            AudioMethods.Clean();
            LicenseManager.Instance().Clear();
            Trimble.Ems.PlatBase.Reset();
            this.Finish();
        }

        // 檢查是否有 tpsdk license
        // 沒有就去抓檔
        protected override void InitTpsdkLicense()
        {
            // Outcomes: an existing license goes straight to the driver setup; no license and no
            // network shows a failure and exits. Otherwise the license is downloaded, then the
            // driver is set up.
            try
            {
                if (!LicenseManager.Instance().HasTpSdkLicense)
                {
                    if (!AtomValidateMethods.IsNetworkConnected(this))
                    {
                        BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.tpsdk_show_fail), Resources.GetString(Resource.String.program), () =>
                        {
                            exit();
                            return true;
                        });
                    }
                    else
                    {
                        // Both continuations run on the UI context, so the dialog calls below are
                        // on the UI thread. progress.Show runs first, because it follows
                        // synchronously on this thread, before the continuation can be scheduled.
                        LicenseManager.Instance().RequestDlAndSetupTpsdkLicense().ContinueWith(x =>
                        {
                            if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                            {
                                // Setup goes on only when the download reports true and the
                                // license file now exists; a false result shows the failure and
                                // exits the app.
                                if (x.Result && LicenseManager.Instance().HasLicenseFile)
                                {
                                    // 設定授權
                                    PlateauService.instrumentService.SetInstrumentSeriesDriver(PlateauService.instrumentService.CurrentInstrumentSerie, LicenseConst.TpsdkProductName, LicenseConst.TpsdkProductId).ContinueWith(t =>
                                    {
                                        if (progress.IsShowing) progress.Dismiss();
                                        if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion && t.Result)
                                        {
                                            BasePopupMethods.ToastShow(this, Resource.String.tpsdk_show_success, ToastLength.Short);
                                            AutoConnect();
                                        }
                                        else
                                            BasePopupMethods.AlertOK(this, Resource.String.tpsdk_show_fail);
                                    }, TaskScheduler.FromCurrentSynchronizationContext());
                                }
                                else
                                {
                                    if (progress.IsShowing) progress.Dismiss();
                                    BasePopupMethods.AlertOK(this, Resources.GetString(Resource.String.tpsdk_show_fail), Resources.GetString(Resource.String.program), () =>
                                    {
                                        exit();
                                        return true;
                                    });
                                }
                            }
                            else
                            {
                                // A faulted or cancelled download only closes the dialog; no
                                // message is shown and the app stays open.
                                if (progress.IsShowing) progress.Dismiss();
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                        progress.Show();
                    }
                }
                else
                {
                    // A license is already present, so the stored series driver is set up with it
                    // directly; success toasts and may auto-connect, and failure shows an alert
                    // but keeps the app open.
                    PlateauService.instrumentService.SetInstrumentSeriesDriver(PlateauService.instrumentService.CurrentInstrumentSerie
                        , LicenseConst.TpsdkProductName, LicenseConst.TpsdkProductId).ContinueWith(t =>
                        {
                            if (progress.IsShowing) 
                                progress.Dismiss();
                            if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion && t.Result)
                            {
                                BasePopupMethods.ToastShow(this, Resource.String.tpsdk_show_success, ToastLength.Short);
                                AutoConnect();
                            }
                            else
                                BasePopupMethods.AlertOK(this, Resource.String.tpsdk_show_fail);
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                    progress.Show();
                }
            }
            catch (Exception e)
            {
                Trimble.Ems.Cross.Log.Logger<MainActivity>(this).Error(e.ToString());
            }
        }

        // 自動到Receiver連線
        private void AutoConnect()
        {
            // 只有手持裝置從StartupActivity進入mainActivity才是true
            if (AtomConst.mainFromStartup)
            {
                if (instrumentType == PositionInstrumentType.SputnikAndroidSensor)
                {
                    AtomConst.autoConnect = true;
                }
            }
            if (AtomConst.autoConnect)
            {
                Intent intent = new Intent(this, typeof(ReceiverActivity));
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                this.StartActivity(intent);
            }
        }

        // 接收到更新語系的Broadcast
        private void InitReceiver()
        {
            // Any locale-change broadcast brings this activity back to the top through
            // ClearAllAndReloadMainActivity.
            changeLocaleReceiver = new ActionReceiver(ClearAllAndReloadMainActivity);
            IntentFilter filter = new IntentFilter(Intent.ActionLocaleChanged);
            RegisterReceiver(changeLocaleReceiver, filter);

            // Battery broadcasts are followed only for SputnikAndroidSensor; ActionBatteryChanged
            // is sticky, so registering also delivers the current battery state right away.
            if (instrumentType == PositionInstrumentType.SputnikAndroidSensor)
            {
                powerStatusReceiver = new ActionReceiver(SetPowerStatus);
                IntentFilter powerFilter = new IntentFilter(Intent.ActionBatteryChanged);
                RegisterReceiver(powerStatusReceiver, powerFilter);
            }
        }

        private void ClearAllAndReloadMainActivity(Context context, Intent intent)
        {
            // ClearTop without SingleTop makes Android close and recreate an existing
            // MainActivity, so it rebuilds with the new language.
            Intent mainIntent = new Intent(this, typeof(MainActivity));
            mainIntent.SetFlags(ActivityFlags.ClearTop);
            this.StartActivity(mainIntent);
        }

        // 待機到內建設備電池狀態改變時，依電量切割成四種電源圖示狀態
        private void SetPowerStatus(Context context, Intent intent)
        {
            // A battery status of Charging or Full counts as charging and sets the power source to
            // Ac; any other status, including the -1 default, means Battery.
            var statu = intent.GetIntExtra("status", -1);
            bool isCharging = (statu == (int)BatteryStatus.Charging || statu == (int)BatteryStatus.Full);
            int level = intent.GetIntExtra(BatteryManager.ExtraLevel, -1);
            int scale = intent.GetIntExtra(BatteryManager.ExtraScale, -1); //總電量 ex: [level :1-80], [scale : 80]
            var powerStatus = new Trimble.Ems.Definition.PowerStatus();
            powerStatus.IsCharging = isCharging;
            powerStatus.PowerPercent = level;
            powerStatus.PowerSource = isCharging ? Trimble.Ems.Definition.PowerSourceType.Ac : Trimble.Ems.Definition.PowerSourceType.Battery;
            // The state is stored as the enum's name string.
            powerStatus.State = GetPowerState(statu, level).ToString();
            powerStatus.IsInternalProGnss = true;
            // Forwards the status as if the instrument manager had reported it, marked as
            // internal.
            PlateauService.instrumentService.instrumentManager_OnPowerStatusChanged(powerStatus);
        }

        /// <summary>
        /// Mapping example: level 60 gives FullyRadio, 30 gives RadioBattery, 10 or a missing level
        /// of -1 gives LowBattery. A level above 100, or an Unknown status at any level, gives
        /// Charging.
        /// </summary>
        private Trimble.Ems.Definition.BatteryState GetPowerState(int status, int level)
        {
            if (status == (int)BatteryStatus.Unknown)
            {
                return Trimble.Ems.Definition.BatteryState.Charging;
            }
            else
            {
                if (level > 50 && level <= 100)
                {
                    return Trimble.Ems.Definition.BatteryState.FullyRadio;
                }
                else if (level > 15 && level <= 50)
                {
                    return Trimble.Ems.Definition.BatteryState.RadioBattery;
                }
                else if (level <= 15)
                {
                    return Trimble.Ems.Definition.BatteryState.LowBattery;
                }
                return Trimble.Ems.Definition.BatteryState.Charging;
            }
        }

        private void CheckLicenseOnline()
        {
            // Skipped when offline, in trial mode, or when POPN equals LicenseConst.SuperKey.
            if (!AtomValidateMethods.IsNetworkConnected(this) || LicenseManager.Instance().IsTrialMode || LicenseManager.Instance().POPN == LicenseConst.SuperKey)
                return;

            // The online check runs on a background task; UI changes are sent back through
            // RunOnUiThread.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // TimeSpan.Days counts whole days, so a check 8 days and 1 hour ago passes (8
                    // > 7), while 7 days and 23 hours does not.
                    var licenseCheckDate = PlateauService.utilService.GetLicenseOnlineCheckDate();
                    //有檢查過license，再過7天還是要檢查
                    if ((DateTime.Now.Subtract(licenseCheckDate).Days > 7))
                    {
                        // The date is saved before the check runs, so a check that throws is not
                        // retried until the next window.
                        PlateauService.utilService.SetLicenseOnlineCheckDate(DateTime.Now);
                        var features = AtomLicenseMethod.GetIdCombinedVersionNumber(this, AtomConst.VersionName);
                        var result = LicenseManager.Instance().CheckPopnLicense(LicenseManager.Instance().POPN, features);
                        // Only a result of 1 triggers the downgrade; the alert, the switch to
                        // trial and the title refresh run on the UI thread.
                        if (result == 1)
                        {
                            RunOnUiThread(() =>
                            {
                                BasePopupMethods.AlertOK(this, Resource.String.license_show_message_warning_downgradeToTrial);
                                AtomLicenseMethod.SwitchToTrialVersion(this);
                                UpdateTitle(this.ActionBar);
                            });
                        }
                    }
                }
                catch (Exception e)
                {
                    Trimble.Ems.Cross.Log.Logger<MainActivity>(this).Error(e.ToString());
                }
            });
        }

        /// <summary>
        /// Runs only for SputnikAndroidSensor.
        /// </summary>
        private void InitHandeldCalibration()
        {
            if (instrumentType == PositionInstrumentType.SputnikAndroidSensor)
            {
                try
                {
                    // Looks in the calibration folder on external storage. The first entry named
                    // calibration.xml, matched case-insensitively, that calibrates successfully
                    // ends the method.
                    DirectoryInfo dir = new DirectoryInfo(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, AtomConst.CalibrationFolderName));
                    if (dir != null && dir.Exists)
                    {
                        foreach (FileSystemInfo files in dir.GetFileSystemInfos())
                        {
                            if (files.Name.ToUpperInvariant().Equals("calibration.xml".ToUpperInvariant()) && AtomMiscMethods.Calibrate(files.FullName))
                                return;
                        }
                    }
                    // Reached when there is no folder, no matching file, or no calibration that
                    // succeeded; the generic camera parameters are applied then, and also after
                    // any exception.
                    PlateauService.utilService.SetCameraViewParameters(PlateauService.utilService.GetCameraViewGenericParameters());
                }
                catch (Exception e)
                {
                    Trimble.Ems.Cross.Log.Logger<MainActivity>(this).Error(e.ToString());
                    PlateauService.utilService.SetCameraViewParameters(PlateauService.utilService.GetCameraViewGenericParameters());
                }
            }
        }

        // 收到Datum資料更新
        private void ReceiverService_OnDatumRtcmChanged(int recreate, string rtdFileName, bool firstRcv, Action<bool> actionUpdateRtdFile)
        {
            // The event can arrive off the UI thread, so all work, including the dialogs, is sent
            // to it.
            RunOnUiThread(() =>
            {
                // On the first reception the update file is accepted and the datum is applied
                // without asking.
                if (firstRcv)
                {
                    actionUpdateRtdFile(true);
                    UpdateDatum(rtdFileName);
                }
                else
                {
                    BasePopupMethods.AlertConfirm(this, Resource.String.receiver_rcv_rtcm_storage_message, Resource.String.receiver_rcv_rtcm_storage_title, () =>
                    {
                        actionUpdateRtdFile(true);
                        // After the user confirms, the file is always accepted, but the datum is
                        // applied only when recreate equals 2; dismissing the dialog rejects the
                        // file.
                        if (recreate == 2)
                        {
                            UpdateDatum(rtdFileName);
                        }
                        return true;
                    }, null, 0, (o, e) =>
                    {
                        actionUpdateRtdFile(false);
                    });
                }
                // MainActivity is relaunched in both branches, bringing this screen to the top.
                Intent intent = new Intent(this, typeof(MainActivity));
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                this.StartActivity(intent);
            });
        }

        private void UpdateDatum(string rtdFileName)
        {
            // Applies the update to the active job; success shows a toast and failure shows an
            // alert.
            if (AtomMiscMethods.BroadcastRtcmUpdate(this, PlateauService.jobService.GetActiveJob(), rtdFileName))
            {
                BasePopupMethods.ToastShow(this, Resource.String.receiver_rcv_rtcm_change_ok, ToastLength.Short);
            }
            else
            {
                BasePopupMethods.AlertOK(this, Resource.String.receiver_rcv_rtcm_change_failed);
            }
        }

        // 收到基地台資料更新
        private void ReceiverService_OnReferenceStationStatusChanged(Trimble.Ems.Definition.ReferenceStation obj)
        {
            //目前該專案還沒有RefStation才加一個
            if (PlateauService.jobService.ActiveJob is not null && PlateauService.dataEnvironmentService.GetReferenceStation(obj, PlateauService.jobService.ActiveJob) is null)
            {
                PlateauService.dataEnvironmentService.AddReferenceStation(obj, PlateauService.jobService.ActiveJob);
                AddBaseAntennaRecord(obj);
            }
        }

        private void AddBaseAntennaRecord(Trimble.Ems.Definition.ReferenceStation obj)
        {
            // Only antennas with a positive ID are recorded. The duplicate check looks up a name
            // built from an empty serial, the ID as an invariant string and the height, the same
            // three values the new record stores.
            if (obj.AntennaID > 0 && PlateauService.dataEnvironmentService.GetBaseAntennaRecord(ServiceMethod.GetAntennaRecordName(string.Empty, obj.AntennaID.ToInvariantString(), obj.AntennaHeight), PlateauService.jobService.ActiveJob) is null)
            {
                var baseAnt = new AntennaRecord();
                baseAnt.ReceiverSerialNumber = string.Empty;
                baseAnt.AntennaNumber = obj.AntennaID.ToInvariantString();
                baseAnt.ReducedHeight = obj.AntennaHeight;
                PlateauService.dataEnvironmentService.AddBaseAntennaRecord(baseAnt, PlateauService.jobService.ActiveJob);
            }
        }
    }
}
