/*
 * Static helpers that let Android screens drive the shared services reached through
 * PlateauService. They cover choosing the position source, fetching or copying geodata files and
 * making them visible to the media scanner, and building CSV item parsers from a saved custom
 * template. They also compute list move indexes, prepare and show antenna or target fragments
 * before a survey, apply coordinate systems to jobs and to the position service, read settings
 * flags, load camera calibration XML and stop receiver logging. Dialog-driven work runs inside
 * confirm callbacks. Downloads are chained one file at a time on the UI synchronization context.
 * Many methods catch and log exceptions and return false, null or empty instead of throwing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Media;

using Trimble.Ems.Lsi;
using Trimble.Ems.Cross;
using Trimble.Ems.Cross.Types;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Definition;
using Trimble.Ems.Units;
using static Trimble.Ems.Cross.Log;

using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;

using Utils.Pcl.Methods;

using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Services.Pcl.ImportExport;

using App.Droid.CustomViews;
using App.Droid.Fragments;
using App.Droid.Utils;

namespace App.Droid.Methods
{
    // 方法 雜項
    public static class AtomMiscMethods
    {
        // 衛星來源
        public static void SwitchPositionSource()
        {
            // The instrument becomes the position source when its service reports ready; in every
            // other case the handheld is used.
            if (PlateauService.instrumentService.IsReady)
            {
                PlateauService.positionService.UseInstrumentAsPositionSource();
            }
            else
            {
                PlateauService.positionService.UseHandheldAsPositionSource();
            }
        }

        // 強制檔案可見
        public static void FourceFileVisble(this Context context, params string[] fileAbsPaths)
        {
            try
            {
                // Asks the system media scanner to index the given paths so new files show up to
                // other apps and over USB. The null MIME types let the scanner infer the type, and
                // the null callback means no completion notice. A failure is only logged.
                MediaScannerConnection.ScanFile(context, fileAbsPaths, null, null);
            }
            catch (Exception ex)
            {
                Logger("FourceFileAndFolderVisble").Error(ex.ToString());
            }
        }

        // 下載檔案
        public static void DownloadGeoFiles(Context context, IReadOnlyList<string> files, Action success = null, Action failed = null, bool showDialog = true, Action<DownloadProgress> progressChanged = null)
        {
            // All download work happens in the confirm dialog's positive callback. The negative
            // handler at the end only calls failed, so declining the confirm starts nothing.
            BasePopupMethods.AlertConfirm(context, Resource.String.Downloading, Resource.String.AreYouWantToDoWhat, () =>
            {
                // Network is checked before any dialog or token exists. Without a connection the
                // user gets an alert, failed runs, and nothing is downloaded.
                if (!AtomValidateMethods.IsNetworkConnected(context))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.NoNetwork);

                    if (failed != null)
                    {
                        failed();
                    }

                    return false;
                }

                // One token source serves every file in the batch. Cancelling stops the download
                // in flight, and because the next file is only started from the success branch, no
                // later file starts.
                var ct = new CancellationTokenSource();

                ProgressDialogView progress = null;

                if (showDialog)
                {
                    // 自訂view
                    progress = new ProgressDialogView(context, Resource.String.Downloading, true, false, null, false, false, 100, 1, false);

                    // The Cancel button opens a second confirm. If the user declines it, the
                    // negative handler re-shows the progress dialog when it is no longer showing,
                    // so the user goes back to the running progress view.
                    progress.SetButton(context.GetString(Resource.String.Cancel), (s, e) =>
                    {
                        BasePopupMethods.AlertConfirm(context, Resource.String.Cancel, Resource.String.CancelSureToDoWhat, () =>
                        {
                            if (progress != null)
                            {
                                if (progress.IsShowing)
                                {
                                    progress.Dismiss();
                                }

                                if (failed != null)
                                {
                                    failed();
                                }

                                // The dialog is dismissed before the token is cancelled. When the
                                // cancelled download completes, the failure branch therefore finds
                                // the dialog not showing and stays silent, so failed is not called
                                // a second time.
                                ct.Cancel();
                            }

                            return true;
                        }, null, 0, (ss, ee) =>
                        {
                            if (progress != null && !progress.IsShowing)
                            {
                                progress.Show();
                            }
                        });
                    });
                }

                // Progress<T> captures the SynchronizationContext current at construction, here
                // inside the dialog callback. ProgressChanged handlers are posted back to that
                // context, which is where the dialog is touched.
                Progress<DownloadProgress> progessReporter = new Progress<DownloadProgress>();

                progessReporter.ProgressChanged += (s, e) =>
                {
                    if (progress != null && progress.IsShowing)
                    {
                        // This replaces the "Downloading : name" text. The "p" format multiplies
                        // by 100, so 0.25 shows as 25.00 % (the layout depends on culture),
                        // followed by received and total sizes as formatted by ShowSize.
                        progress.SetMessage(e.PercentComplete.ToString("p") + "    " + UtilsUnitMethods.ShowSize(e.BytesReceived) + " / " + UtilsUnitMethods.ShowSize(e.TotalBytes));
                    }

                    if (progressChanged != null)
                    {
                        progressChanged(e);
                    }
                };

                // Index of the file currently downloading, shared by every run of the
                // continuation. It names the file to scan on success and the file reported on
                // failure.
                int downloadIndex = 0;
                // The delegate is declared as null first so that the lambda can refer to itself
                // when it chains the next file's download.
                Action<Task<ReturnCode>> action = null;
                action = (Task<ReturnCode> x) =>
                {
                    // The continuation runs on the UI context, so the dialog, toasts and alerts
                    // here can be used directly.
                    if (x.Result.IsSuccess())
                    {
                        // The scanned path is built from the external storage root, the package
                        // name and "Geodata". It is not read from the service's GeodataDirPath,
                        // which the other methods in this class use.
                        AtomMiscMethods.FourceFileVisble(context, new[] { Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, context.PackageName, "Geodata", files[downloadIndex]) });

                        // The index is incremented before the check. With 3 files, the first
                        // success makes it 1 and starts files[1]; the third success makes it 3,
                        // which is not below Count, so the dialog closes and success runs once.
                        if (++downloadIndex >= files.Count)
                        {
                            if (progress != null && progress.IsShowing)
                            {
                                progress.Dismiss();
                            }

                            BasePopupMethods.ToastShow(context, Resource.String.DownloadSucceed);

                            if (success != null)
                            {
                                success();
                            }
                        }
                        else
                        {
                            // The next file reuses the same progress reporter, token and
                            // continuation, so downloads stay strictly sequential.
                            PlateauService.coordSysService.DownloadGeodataAsync(files[downloadIndex], progessReporter, ct.Token).ContinueWith(action, TaskScheduler.FromCurrentSynchronizationContext());
                        }
                    }
                    else
                    {
                        // The failure branch reports and calls failed when no dialog is used or
                        // while the dialog is showing. After a cancel has already dismissed it, a
                        // failed result is silent here.
                        if (progress == null || progress.IsShowing)
                        {
                            if (progress != null)
                            {
                                progress.Dismiss();
                            }

                            // For this return code the alert is skipped, but the dialog is still
                            // dismissed and failed still runs.
                            if (x.Result != ReturnCode.DownloadGeoidModelFileFailure) // 下載ESRI去取代會得到這個,但不顯示錯誤訊息
                            {
                                // The file name is substituted for the placeholder in the
                                // localized failure text.
                                BasePopupMethods.AlertOK(context, context.GetString(Resource.String.DownloadFailX).Replace(ConstValue.StringReplaceX, files[downloadIndex]));
                            }

                            if (failed != null)
                            {
                                failed();
                            }
                        }
                    }
                };

                // The first download starts before the dialog is shown. Its continuation is bound
                // to the current UI context.
                PlateauService.coordSysService.DownloadGeodataAsync(files[downloadIndex], progessReporter, ct.Token).ContinueWith(action, TaskScheduler.FromCurrentSynchronizationContext());

                if (progress != null)
                {
                    // The initial message names the first file. Later progress events overwrite it
                    // with percent and size text.
                    progress.SetMessage(context.GetString(Resource.String.Downloading) + " : " + files[downloadIndex]);
                }

                if (progress != null)
                {
                    progress.Show();
                }

                return true;
            }, null, 0, (sender, args) =>
            {
                if (failed != null)
                {
                    failed();
                }
            });
        }

        // 載入檔案
        public static void LoadGeoFiles(Context context, Action<string> callback)
        {
            try
            {
                // 已存在檔案
                var existGeoFiles = new DirectoryInfo(PlateauService.coordSysService.GeodataDirPath).GetFileSystemInfos().Select(x => x.Name);

                // View
                LinearLayout view = (LinearLayout)((LayoutInflater)context.GetSystemService("layout_inflater")).Inflate(Resource.Layout.view_filemanager, null);
                FileManagerView fileManagerView = view.FindViewById<FileManagerView>(Resource.Id.fileManager);
                EditText fileName = view.FindViewById<EditText>(Resource.Id.textFileName);

                FileSystemInfo selectedFileInfo = null;

                // Picking an entry stores it and fills the name box. The user may edit that name,
                // and the edited text becomes the destination file name.
                fileManagerView.OnSelectPath += (FileSystemInfo fileInfo) =>
                {
                    selectedFileInfo = fileInfo;

                    if (fileInfo != null)
                    {
                        fileName.Text = fileInfo.Name;
                    }
                    else
                    {
                        fileName.Text = string.Empty;
                    }
                };

                BasePopupMethods.AlertCustomView(context, Resource.String.FileManager, view, () =>
                    {
                        try
                        {
                            // A selected entry and a non-blank name are both required. Returning
                            // false here is the path taken for this input.
                            if (selectedFileInfo == null || string.IsNullOrWhiteSpace(fileName.Text))
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.NoFileSelected);

                                return false;
                            }

                            // This is an exact, case-sensitive comparison with the existing names.
                            if (existGeoFiles.Contains(fileName.Text))
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.FileExisted);

                                return false;
                            }

                            ProgressDialogView progress = new ProgressDialogView(context, Resource.String.CopyingFiles, true, false, null, false, false, 100, 1, false);

                            // The copy runs on the thread pool. File.Copy without overwrite throws
                            // if the destination already exists, and that failure is reported as
                            // CopiedErr by the continuation.
                            Task.Factory.StartNew(() =>
                            {
                                System.IO.File.Copy(selectedFileInfo.FullName, Path.Combine(PlateauService.coordSysService.GeodataDirPath, fileName.Text));

                            }).ContinueWith(t =>
                            {
                                // The continuation runs on the UI context and closes the dialog
                                // whatever the outcome.
                                if (progress.IsShowing)
                                {
                                    progress.Dismiss();
                                }

                                // Suncceed
                                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                                {
                                    BasePopupMethods.ToastShow(context, Resource.String.Copied);

                                    FourceFileVisble(context, new[] { Path.Combine(PlateauService.coordSysService.GeodataDirPath, fileName.Text) }); // need it or you can't see it

                                    if (callback != null)
                                    {
                                        // The callback receives the name without its extension,
                                        // for example "grid.bin" gives "grid".
                                        callback(Path.GetFileNameWithoutExtension(fileName.Text));
                                    }
                                }
                                else
                                {
                                    BasePopupMethods.AlertOK(context, Resource.String.CopiedErr);
                                }

                            }, TaskScheduler.FromCurrentSynchronizationContext());

                            progress.Show();

                            return true;
                        }
                        catch (Exception ex)
                        {
                            // Exceptions while validating or starting the copy are logged, and
                            // false is returned to the dialog.
                            Logger("LoadGeoFiles").Error(ex.ToString());

                            return false;
                        }
                    });
            }
            catch (Exception ex)
            {
                Logger("LoadGeoFiles").Error(ex.ToString());
            }
        }

        // 取得 自訂 CSV格式
        public static List<ItemParser> GetImportExportCustomTemplate(ref string delimiter, bool isImport, bool isOptical)
        {
            // 回傳結果
            var parseList = new List<ItemParser>();

            // 取得自訂格式
            ImportExportCustomizePoco customTemplatePoco = PlateauService.importExportService.GetCustomizeTemplate(isImport, isOptical);

            // 分隔字元
            delimiter = customTemplatePoco.Delimiter;

            // Item parser要用到的參數
            var parameter = new ParameterPack();

            // 依照格式產生需要的 item parser
            foreach (string colName in customTemplatePoco.ImportExportColNameList)
            {
                // GPS格式
                if (colName == ImportExportColName.Name)
                {
                    // The delimiter is written back through the ref argument. Each column name, in
                    // the template's own order, appends one parser to parseList through the
                    // factory, and all of them share one ParameterPack. A name matching none of
                    // the branches adds nothing, so the parser order follows the template's column
                    // order.
                    ItemParserFactory.Instance.AddName(parameter, parseList);
                }
                else if (colName == ImportExportColName.Code)
                {
                    ItemParserFactory.Instance.AddCode(parameter, parseList);
                }
                else if (colName == ImportExportColName.North)
                {
                    ItemParserFactory.Instance.AddNorth(parameter, parseList, true);
                }
                else if (colName == ImportExportColName.East)
                {
                    ItemParserFactory.Instance.AddEast(parameter, parseList, true);
                }
                else if (colName == ImportExportColName.Elevation)
                {
                    ItemParserFactory.Instance.AddElevation(parameter, parseList, true);
                }
                else if (colName == ImportExportColName.Latitude)
                {
                    ItemParserFactory.Instance.AddLatitude(parameter, parseList, true);
                }
                else if (colName == ImportExportColName.Longitude)
                {
                    ItemParserFactory.Instance.AddLongitude(parameter, parseList, true);
                }
                else if (colName == ImportExportColName.Height)
                {
                    ItemParserFactory.Instance.AddHeight(parameter, parseList, true);
                }
                else if (colName == ImportExportColName.DateTime)
                {
                    ItemParserFactory.Instance.AddDateTime(parameter, parseList, true);
                }
                else if (colName == ImportExportColNameGnss.H_Precision)
                {
                    // The GNSS precision, PDOP and solution columns are added without the extra
                    // boolean argument that the coordinate and date columns pass.
                    ItemParserFactory.Instance.AddHPrecision(parameter, parseList);
                }
                else if (colName == ImportExportColNameGnss.V_Precision)
                {
                    ItemParserFactory.Instance.AddVPrecision(parameter, parseList);
                }
                else if (colName == ImportExportColNameGnss.PDOP)
                {
                    ItemParserFactory.Instance.AddPDOP(parameter, parseList);
                }
                else if (colName == ImportExportColNameGnss.Solution)
                {
                    ItemParserFactory.Instance.AddSolution(parameter, parseList);
                }

                // TPS格式
                else if (colName == ImportExportColNameOptical.HA)
                {
                    // Optical columns (angles, slope distance, heights, scale factor) come from
                    // the same loop. A template can mix them with the GNSS columns, and each is
                    // matched independently.
                    ItemParserFactory.Instance.AddHA(parameter, parseList, true);
                }
                else if (colName == ImportExportColNameOptical.VA)
                {
                    ItemParserFactory.Instance.AddVA(parameter, parseList, true);
                }
                else if (colName == ImportExportColNameOptical.SD)
                {
                    ItemParserFactory.Instance.AddSD(parameter, parseList, true);
                }
                else if (colName == ImportExportColNameOptical.InstrumentHeight)
                {
                    ItemParserFactory.Instance.AddInstrumentHeight(parameter, parseList, true);
                }
                else if (colName == ImportExportColNameOptical.TargetHeight)
                {
                    ItemParserFactory.Instance.AddTargetHeight(parameter, parseList, true);
                }
                else if (colName == ImportExportColNameOptical.ScaleFactor)
                {
                    ItemParserFactory.Instance.AddScaleFactor(parameter, parseList, true);
                }
            }

            // 確認或回傳結果
            return parseList;
        }

        // 取得衛星遮罩參數名稱
        public static string GetSatelliteMaskParameterType(this string type)
        {
            // Returns the first enum name, in GetNames order, that contains the argument ignoring
            // case. For example, "mask" matches any name containing "MASK". FirstOrDefault gives
            // null when no name matches.
            return Enum.GetNames(typeof(Trimble.Ssi.Interfaces.Gnss.Satellites.SatelliteMaskParameterType)).FirstOrDefault(x => x.ToUpperInvariant().Contains(type.ToUpperInvariant()));
        }

        // 取得插入位置
        public static int GetInsertIndex(int count, int index, int offset)
        {
            // The result is where to insert a copy of the moved item while the original is still
            // in the list. Moving up from index 1 with offset -3 gives 3-1=2>0, so the index is
            // clamped to 0. Index 3 with offset -2 gives 1.
            if (offset < 0) // 往上
            {
                if (-offset - index > 0) // 超過範圍
                {
                    return 0;
                }

                return index + offset;
            }
            else // 往下
            {
                // Moving down inserts one past the target because the original still sits above
                // it. With count 5, index 1 and offset 2, 3 < 4 gives 4. With index 2 and offset
                // 2, 4 >= 4 gives 5, which appends.
                if (index + offset >= count - 1) // 超過範圍
                {
                    return count;
                }

                return index + offset + 1;
            }
        }

        // 取得移除位置
        public static int GetRemoveIndex(int index, int offset)
        {
            // This pairs with GetInsertIndex and applies after the insert. After a downward insert
            // the original stays at index. After an upward insert it shifts down one. For
            // [A,B,C,D,E], moving D up 2 inserts at 1 and removes at 4, giving [A,D,B,C,E].
            if (offset >= 0) // 往下
            {
                return index;
            }

            return index + 1;
        }
    
        // 初始化section View的信息顯示
        public static void InitFragmentBeforeSurvey(Context context, PositionInstrumentType instrumentType, out AntennaFragment antennaFragment, out TargetFragment targetFragment, Action<int> TargetFragment_OnClose, Action<int> AntennaFragment_OnClose)
        {
            // Exactly one fragment is created: Optical gets a target fragment, and any other type
            // gets an antenna fragment. The other out value is null. The close handler is
            // subscribed once here, and the caller keeps both fragments for ConfirmBeforeSurvey.
            try
            {
                if (instrumentType == PositionInstrumentType.Optical)
                {
                    targetFragment = new TargetFragment();
                    targetFragment.OnClose += TargetFragment_OnClose;
                    antennaFragment = null;
                }
                else
                {
                    antennaFragment = new AntennaFragment();
                    antennaFragment.OnClose += AntennaFragment_OnClose;
                    targetFragment = null;
                }
            }
            catch (Exception ex)
            {
                // Out parameters must be assigned on every path, so both are cleared before the
                // error is logged.
                antennaFragment = null;
                targetFragment = null;

                Logger(context).Error(ex.ToString());
            }
        }

        // 彈出fragment
        public static void ConfirmBeforeSurvey(Activity activity, PositionInstrumentType instrumentType, AntennaFragment antennaFragment, TargetFragment targetFragment, int requestCode)
        {
            try
            {
                if (instrumentType == PositionInstrumentType.Optical)
                {
                    // The instrument type must match the one given to InitFragmentBeforeSurvey,
                    // because the fragment of the other kind is null. closeId is refreshed on each
                    // call, so the close handler receives this request code.
                    targetFragment.closeId = requestCode;

                    // The IsAdded check keeps a fragment that is already on screen from being
                    // added a second time.
                    if (!targetFragment.IsAdded)
                        targetFragment.Show(activity.FragmentManager, AtomConst.TargetFragmentTag);
                }
                else
                {
                    antennaFragment.closeId = requestCode;

                    if (!antennaFragment.IsAdded)
                        antennaFragment.Show(activity.FragmentManager, AtomConst.AntennaFragmentTag);
                }
            }
            catch (Exception ex)
            {
                Logger(activity).Error(ex.ToString());
            }
        }

        // 使用rtcm,先更新CCS info在呼叫這
        public static bool BroadcastRtcmUpdate(Context context, JobPoco jobPoco, string rtdFileName)
        {
            try
            {
                // Both the job and its broadcast info are required. Otherwise false is returned
                // and nothing changes.
                if (jobPoco != null && jobPoco.BroadcastRtcmInfo != null)
                {
                    // 用來方便存取資訊
                    var oldCrs = PlateauService.coordSysService.GetCoordSys(jobPoco.CoordSys.SystemNameBroadcastRtcm, jobPoco.CoordSys.ZoneNameBroadcastRtcm);

                    // The base CRS comes from the broadcast system and zone names. If it is
                    // missing, the method returns before anything is created or saved.
                    if (oldCrs == null)
                    {
                        return false;
                    }

                    // 更新coordsys
                    var newDatum = new Datum(string.Empty, oldCrs.Datum.Ellipsoid, rtdFileName);

                    // 使用customcoordsys要使用原坐標系的
                    var geoid = jobPoco.CoordSys.SystemNameBroadcastRtcm == PlateauService.coordSysService.CustomizedSystem ? oldCrs.Geoid : jobPoco.BroadcastRtcmInfo.Geoid;

                    // When the broadcast system is the customized system, geoid, shift grid and
                    // both adjustments come from the base CRS. Otherwise geoid and shift grid come
                    // from the broadcast info and both adjustments are reset to None. The datum
                    // always keeps the base ellipsoid and carries rtdFileName.
                    var shiftGrid = jobPoco.CoordSys.SystemNameBroadcastRtcm == PlateauService.coordSysService.CustomizedSystem ? oldCrs.ShiftGrid : jobPoco.BroadcastRtcmInfo.ShiftGrid;

                    var horizAdjustment = jobPoco.CoordSys.SystemNameBroadcastRtcm == PlateauService.coordSysService.CustomizedSystem ? oldCrs.HorizAdjustment : HorizontalAdjustment.None;

                    var vertAdjustment = jobPoco.CoordSys.SystemNameBroadcastRtcm == PlateauService.coordSysService.CustomizedSystem ? oldCrs.VertAdjustment : VerticalAdjustment.None;

                    // 更新group
                    string customCoordSysName = "Broadcast RTCM_" + jobPoco.Name;

                    // Each job has its own name, for example job "Site1" gives "Broadcast
                    // RTCM_Site1". The first call creates that CRS and later calls update it.
                    var customCoordSys = PlateauService.coordSysService.GetCoordSys(PlateauService.coordSysService.CustomizedSystem, customCoordSysName);

                    if (customCoordSys == null) // 沒有customize就new
                    {
                        customCoordSys = PlateauService.coordSysService.CreateCoordSys(customCoordSysName, newDatum, geoid, shiftGrid, oldCrs.Projection, horizAdjustment, vertAdjustment);
                    }
                    else //有就update
                    {
                        customCoordSys = PlateauService.coordSysService.UpdateCoordSys(customCoordSysName, newDatum, geoid, shiftGrid, oldCrs.Projection, horizAdjustment, vertAdjustment);
                    }

                    // A failed create or update returns false before the job is modified.
                    if (customCoordSys == null)
                    {
                        return false;
                    }

                    // 用jobService update
                    jobPoco.BroadcastRtcmInfo.RtdFileName = rtdFileName; // 更新用

                    // The job is switched to the per-job customized CRS. Its UpdateTime is copied
                    // from the CRS so the two match.
                    jobPoco.CoordSys.SystemName = PlateauService.coordSysService.CustomizedSystem;
                    jobPoco.CoordSys.ZoneName = customCoordSysName;
                    jobPoco.CoordSys.UpdateTime = customCoordSys.UpdatedUtc; // 放在最後

                    PlateauService.jobService.Save(jobPoco);

                    // This runs after the job is saved with its new system and zone.
                    AtomDataMethods.UpdateDataSetSrid(jobPoco);

                    // 需要刷新一下檔案
                    FourceFileVisble(context, new string[] { Path.Combine(PlateauService.coordSysService.GeodataDirPath, rtdFileName) });

                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                Logger("BroadcastRtcmUpdate").Error(e.ToString());

                return false;
            }
        }

        // 取得座標系統
        public static ICrs GetCrs(this JobPoco jobPoco, ref bool isGridCoor, bool isStakeout = false, StakeoutNavigation stakeoutNavigation = null, StakeoutNavigationOptical stakeoutNavigationOptical = null)
        {
            try
            {
                ICrs crs = null;

                // The ref flag is overwritten first. If a later step throws, the caller still sees
                // this value while the method returns null.
                isGridCoor = AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys);

                if (isGridCoor)
                {
                    crs = PlateauService.coordSysService.GetCoordSys(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName);

                    // In grid mode the looked-up CRS is handed to the position service with the
                    // grid flag.
                    PlateauService.positionService.SetSpatialReference(crs, isGridCoor);

                    // stakeout時需要注意校正
                    if (isStakeout && crs.HorizAdjustment != HorizontalAdjustment.None)
                    {
                        // gps旋轉角度設定
                        if (stakeoutNavigation != null)
                        {
                            // The rotation is stored in radians and converted for navigation, so
                            // π/2 becomes 90 degrees. When the horizontal adjustment is None,
                            // RotateAngle is left unchanged.
                            stakeoutNavigation.RotateAngle = Radian.ToDegree(crs.HorizAdjustment.Rotation.Value);
                        }

                        if (stakeoutNavigationOptical != null)
                        {
                            stakeoutNavigationOptical.RotateAngle = Radian.ToDegree(crs.HorizAdjustment.Rotation.Value);
                        }
                    }
                }
                else
                {
                    // Without a coordinate system the caller still gets the default CRS, while the
                    // position service is cleared to no spatial reference.
                    crs = PlateauService.coordSysService.DefaultCrs;

                    PlateauService.positionService.SetSpatialReference(null, false);
                }

                return crs;
            }
            catch (Exception ex)
            {
                Logger("InitCrs").Error(ex.ToString());

                return null;
            }
        }

        // 讀取job後會設定spatialReference,是要讓儀器取得經緯度,其他情況用NoSpatialReference
        public static void SetSpatialReferenceWhenLoadJob(JobPoco jobPoco)
        {
            // Unlike GetCrs, this also sets a reference for the no-datum, no-projection case. The
            // looked-up CRS is passed with the flag set to true.
            if (AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys) || AtomValidateMethods.IsNoDatumNoProjection(jobPoco.CoordSys))
            {
                PlateauService.positionService.SetSpatialReference(PlateauService.coordSysService.GetCoordSys(jobPoco.CoordSys.SystemName, jobPoco.CoordSys.ZoneName), true);
            }
            else
            {
                PlateauService.positionService.SetSpatialReference(null, false);
            }
        }

        // 是否遞減,共用setting
        public static bool IsDataOrderDesending()
        {
            // Settings are opened twice. A missing Miscellaneous section counts as false.
            if (PlateauService.systemSettingService.Open().Miscellaneous != null && PlateauService.systemSettingService.Open().Miscellaneous.DataOrderDesending)
            {
                return true;
            }

            return false;
        }

        // 使用camera的設定
        public static bool UserCamera()
        {
            // Same rule as IsDataOrderDesending, read from UseCamera instead.
            if (PlateauService.systemSettingService.Open().Miscellaneous != null && PlateauService.systemSettingService.Open().Miscellaneous.UseCamera)
            {
                return true;
            }

            return false;
        }

        // 取得 Instrument Model
        public static string GetInstrumentModel(this string model)
        {
            try
            {
                // Only the MB2 model is rewritten: the build display string is cut at its first
                // dot, so "X1.2.3" gives "X1". With no dot the whole string is returned, and any
                // other model is returned unchanged.
                if (model == AppBaseConst.MB2)
                {
                    if (Android.OS.Build.Display != null)
                    {
                        var vs = Android.OS.Build.Display;

                        if (Android.OS.Build.Display.Contains("."))
                        {
                            return vs.Substring(0, Android.OS.Build.Display.IndexOf("."));
                        }

                        return vs;
                    }

                    return string.Empty;
                }

                return model;
            }
            catch (Exception ex)
            {
                Logger("GetInstrumentModel").Error(ex.ToString());

                return string.Empty;
            }
        }

        // 取得校正參數
        public static bool Calibrate(string path)
        {
            try
            {
                // A missing or malformed file throws here, and the catch turns that into false.
                XElement cEmsFileElement = XElement.Load(path);

                if (cEmsFileElement == null)
                {
                    return false;
                }

                bool ret = false;

                // Elements are scanned in document order, and the first whose active text equals
                // "true" ignoring case wins. A calibration without an active element throws and
                // yields false. If none is active, the result stays false and no parameters are
                // set.
                foreach (XElement calibration in cEmsFileElement.Elements("calibration"))
                {
                    if (calibration.Element("active").Value.ToUpperInvariant() == ("true").ToUpperInvariant())
                    {
                        CameraViewParameter mCameraViewParameters = new CameraViewParameter();

                        // The file's values have dot decimals, so they are parsed with the
                        // invariant culture whatever the device locale is. Missing elements throw;
                        // that is logged and returns false.
                        mCameraViewParameters.Ax = float.Parse(calibration.Element("ax").Value, CultureInfo.InvariantCulture);
                        mCameraViewParameters.Ay = float.Parse(calibration.Element("ay").Value, CultureInfo.InvariantCulture);
                        mCameraViewParameters.Bx = float.Parse(calibration.Element("bx").Value, CultureInfo.InvariantCulture);
                        mCameraViewParameters.By = float.Parse(calibration.Element("by").Value, CultureInfo.InvariantCulture);

                        PlateauService.utilService.SetCameraViewParameters(mCameraViewParameters);

                        ret = true;

                        break;
                    }
                }

                return ret;
            }
            catch (Exception ex)
            {
                Logger("Calibrate").Error(ex.ToString());

                return false;
            }
        }

        // 使用receiver做靜態測量時需要正確關閉
        public static void StopDataLogging()
        {
            // Nothing happens unless logging is on. Only the static and stop-and-go survey types
            // have a stop call, but the flag is cleared for every type, after the stop call.
            if (PlateauService.receiverService.LoggingState.IsLogging)
            {
                if (PlateauService.receiverService.LoggingState.SurveyType == AtomConst.StaticSurvey)
                {
                    PlateauService.receiverService.StopStaticSurvey();
                }
                else if (PlateauService.receiverService.LoggingState.SurveyType == AtomConst.StopAndGoSurvey)
                {
                    PlateauService.receiverService.StopStopAndGoSurvey();
                }

                PlateauService.receiverService.LoggingState.IsLogging = false;
            }
        }
    }
}
