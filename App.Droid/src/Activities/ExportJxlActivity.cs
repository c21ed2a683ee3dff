/*
 * Lets the user export the active job to a JXL file in a chosen folder. InitConfig puts the file
 * list into export mode, lists the existing JXL files and caches the active job, and InitViews
 * then attaches the two click handlers that DestroyEvents later removes. On export, the handler
 * works out the target file name and rejects a name already in the list. It then gathers job,
 * coordinate system and equipment data and starts the asynchronous export, with CopyRtdFile passed
 * as a callback. A continuation on the UI thread closes the progress dialog, reports the outcome
 * and refreshes the list.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Services.Pcl.Poco;
using Android.Content;
using Services.Pcl.Utils;
using System.Threading.Tasks;
using Base.Droid.CustomViews;
using System.IO;
using Android.Views;
using Android.App;

namespace App.Droid.Activities
{
    //***************************************************
    //Exports JXL file
    //***************************************************
    [Activity(ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection, Icon = "@drawable/ic_action_atom", Label = "ExportJxlActivity", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ExportJxlActivity : AtomBaseActivity
    {
        #region Private Variable

        private EditText fileName;

        private Button startExport;

        private ImageView exportExpand;

        /// <summary>
        /// Holds the current export folder and its listed files; the duplicate-name check and the
        /// output path both read from it, so changing its path redirects later exports.
        /// </summary>
        private ImportExportFileListView fileList;

        /// <summary>
        /// Active job cached by InitConfig; it supplies the default file name and most export
        /// fields.
        /// </summary>
        private JobPoco jobPoco;

        /// <summary>
        /// Created once in InitFields and reused for every export; it is shown when an export
        /// starts and dismissed by the continuation, the error path or DestroyObjects.
        /// </summary>
        private ProgressDialogView progress;

        #endregion

        #region Base Override

        /// <summary>
        /// Set View
        /// </summary>
        protected override void SetContentView()
        {
            this.SetContentView(Resource.Layout.export_jxl);
        }

        /// <summary>
        /// Activity Resume
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            //Load Data
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(
                    ActionBar,
                    Resources.GetString(Resource.String.tab_jxlexp_name),
                    PlateauService.jobService.ActiveJob);
            }
            // The file list is listed again on every resume, so files created elsewhere while the
            // activity was paused appear.
            fileList.ListFiles(FileExt.jxl);
        }

        /// <summary>
        /// Destroy Events
        /// </summary>
        protected override void DestroyEvents()
        {
            // Each handler is removed only if its view was found, so teardown still runs if
            // FindViews never completed.
            if (startExport != null) { startExport.Click -= startExport_Click; }
            if (exportExpand != null) { exportExpand.Click -= ExportExpand_Click; }
        }

        /// <summary>
        /// Destroy Objects
        /// </summary>
        protected override void DestroyObjects()
        {
            if (progress != null) { progress.Dismiss(); }
        }

        #endregion Base Override

        #region Init Method

        /// <summary>
        /// Find Views
        /// </summary>
        protected override void FindViews()
        {
            this.fileName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.exportFileNameInput);
            this.fileName.SetHint(Resource.String.jxl_export_file_name);
            this.startExport = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.exportFileExportBtn);
            this.exportExpand = BaseViewMethods.FindViewById<ImageView>(viewList, this, Resource.Id.exportFileExpand);
            this.fileList = BaseViewMethods.FindViewById<ImportExportFileListView>(viewList, this, Resource.Id.exportFileList);
        }

        /// <summary>
        /// Init Fields
        /// </summary>
        protected override void InitFields()
        {
            progress = new ProgressDialogView(this, Resource.String.being_export, true, false, null, false, false, 100);
        }

        /// <summary>
        /// Init Config
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                // Export mode must be set before the first listing, so the list shows the export
                // context.
                fileList.ImportExportType = ImportExport.Export;
                fileList.ListFiles(FileExt.jxl);
                // Read only here; a job switched elsewhere while this activity lives is not picked
                // up until it is recreated.
                jobPoco = PlateauService.jobService.GetActiveJob();
            }
            catch (Exception e)
            {
                // Failures are logged and setup goes on, so the screen still opens.
                this.Logger().Error(e.ToString());
            }
        }

        /// <summary>
        /// Init Views
        /// </summary>
        protected override void InitViews()
        {
            this.startExport.Click += startExport_Click;
            this.exportExpand.Click += ExportExpand_Click;
        }

        #endregion Init Method


        #region EventHandler

        /// <summary>
        /// Start Export
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void startExport_Click(object sender, EventArgs e)
        {
            try
            {
                this.HideKeyboard(this.CurrentFocus);

                string enterFileName;

                //get export jxl file name
                if (string.IsNullOrWhiteSpace(this.fileName.Text))
                {
                    enterFileName = jobPoco.Name;
                }
                else
                {
                    enterFileName = this.fileName.Text;
                }

                // Existing names are lowercased, and the candidate is lowercased too, so for
                // example "Site.JXL" and "site.jxl" count as the same file.
                var fileNameList = (from w in this.fileList.FileItems select w.Name.ToLowerInvariant()).ToList();

                // The first character of the extension constant is dropped before it is appended
                // to the entered name.
                var currentFileName = enterFileName + FileExt.jxl.Substring(1);

                // When the name is already taken, the export is abandoned before any data is
                // gathered or any progress is shown.
                if (this.isInputExist(currentFileName.ToLowerInvariant(), fileNameList, true))
                {
                    return;
                }
                JxlExportInfo jxlExportInfo = new JxlExportInfo()
                {
                    JobName = this.jobPoco.Name,
                    ProductName = this.PackageManager.GetApplicationLabel(this.PackageManager.GetApplicationInfo(this.ApplicationInfo.PackageName, 0)),
                    ProductVersion = AtomLicenseMethod.GetVersionNameFromPackage(this.PackageManager.GetPackageInfo(this.PackageName, 0).VersionName),
                    TimeZoneName = TimeZone.CurrentTimeZone.StandardName,
                    TimeZoneHoursToUTC = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours,
                    crsId = GetCrsId(),
                    crsDefaultId = PlateauService.coordSysService.DefaultCrs.Id,
                    DatasetIds = jobPoco.DataSetList.ToArray(),
                    IsSouthAzimuthGridOnly = jobPoco.IsSouthAzimuth,
                    CoordinateSystemType = GetCoordinateSystemType(),
                    RtdFileName = jobPoco.BroadcastRtcmInfo == null ? string.Empty : jobPoco.BroadcastRtcmInfo.RtdFileName
                };

                string filePath = Path.Combine(fileList.GetPath(), currentFileName);
                PlateauService.importExportService.ExportJobXMLAsync(filePath
                    , jxlExportInfo
                    , GetDataEnvironment()
                    , this.CopyRtdFile)
                    .ContinueWith((x) =>
                    {
                        progress.Dismiss();
                        // Faulted and cancelled tasks take the failure branch, so x.Result is read
                        // only after a successful run and cannot rethrow the task's exception.
                        if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                        {
                            if (x.Result.IsSuccess())
                            {
                                this.ToastShow(Resource.String.jxl_export_success, ToastLength.Short);
                                AtomMiscMethods.FourceFileVisble(this, new string[] { filePath });
                                // In broadcast RTCM mode, the RTD file is passed to
                                // FourceFileVisble as well, joined to the list's current folder.
                                if(jxlExportInfo.CoordinateSystemType == CoordinateSystemType.BroadcastRtcm)
                                {
                                    AtomMiscMethods.FourceFileVisble(this, new string[] { Path.Combine(fileList.GetPath(), jxlExportInfo.RtdFileName) });
                                }
                            }
                            else
                            {
                                this.AlertOK(Resource.String.jxl_export_fail);
                            }
                        }
                        else
                        {
                            this.AlertOK(Resource.String.jxl_export_fail);
                        }
                        // The list is refreshed on both success and failure, so a partly written
                        // file also becomes visible.
                        fileList.ListFiles(FileExt.jxl);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                progress.Show();
            }
            catch (Exception ex)
            {
                // The dialog may not have been shown yet if the failure came before Show, so it is
                // dismissed only when it is showing.
                if (progress.IsShowing) { progress.Dismiss(); }
                this.Logger().Error(ex.ToString());
                this.AlertOK(Resource.String.jxl_export_fail);
            }

        }

        /// <summary>
        /// Get CRS Id
        /// </summary>
        /// <returns></returns>
        private int GetCrsId()
        {
            // An ID is requested only for an existing or a no-datum-no-projection coordinate
            // system; every other case sends 0.
            if (jobPoco.CoordSys.IsCoordSysExist() || jobPoco.CoordSys.IsNoDatumNoProjection())
            {
                return jobPoco.CoordSys.GetId(PlateauService.coordSysService);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Get Coordinate System Type
        /// </summary>
        /// <returns></returns>
        private CoordinateSystemType GetCoordinateSystemType()
        {
            // The order of the checks matters. An existing coordinate system is classified first,
            // and broadcast RTCM is recognised only inside that branch, so grid scale is tested
            // only when neither of the first two checks matches. Anything left over becomes
            // Coordsystem.
            if (jobPoco.CoordSys.IsCoordSysExist())
            {
                if (jobPoco.CoordSys.IsBroadcastRtcm)
                {
                    return CoordinateSystemType.BroadcastRtcm;
                }
                else
                {
                    return CoordinateSystemType.Get;
                }
            }
            else if (jobPoco.CoordSys.IsNoDatumNoProjection())
            {
                return CoordinateSystemType.NoDatumNoProjection;
            }
            else if (jobPoco.CoordSys.IsGridScale())
            {
                return CoordinateSystemType.Grid;
            }
            else
            {
                return CoordinateSystemType.Coordsystem;
            }
        }

        /// <summary>
        /// Get Data Environment
        /// </summary>
        /// <returns></returns>
        private DataEnvironment GetDataEnvironment()
        {
            // Reference stations, antenna, base antenna, station and target records are listed for
            // this job, while receiver and total station records are fetched without a job
            // argument.
            return new DataEnvironment()
            {
                ReferenceStations = PlateauService.dataEnvironmentService.ListReferenceStation(jobPoco),
                ReceiverRecords = PlateauService.dataEnvironmentService.ListReceiverRecords(),
                AntennaRecords = PlateauService.dataEnvironmentService.ListAntennaRecords(jobPoco),
                BaseAntennaRecords = PlateauService.dataEnvironmentService.ListBaseAntennaRecords(jobPoco),
                TotalStationRecords = PlateauService.dataEnvironmentService.ListTotalStationRecords(),
                StationRecords = PlateauService.dataEnvironmentService.ListStationRecords(jobPoco),
                TargetRecords = PlateauService.dataEnvironmentService.ListTargetRecords(jobPoco)
            };
        }

        /// <summary>
        /// Copy Broadcast Rtcm File
        /// </summary>
        /// <param name="rtdFileName"></param>
        /// <returns></returns>
        private bool CopyRtdFile(string rtdFileName)
        {
            try
            {
                // Copies from the geodata folder into the service's export directory and
                // overwrites any file of the same name there, so repeated exports do not fail on
                // an existing copy.
                File.Copy(Path.Combine(PlateauService.coordSysService.GeodataDirPath, rtdFileName), Path.Combine(PlateauService.importExportService.ExportDirectory, rtdFileName),true);
                return true;
            }
            catch (Exception e)
            {
                // Errors are logged and reported as false rather than thrown, so the export
                // service learns of the failed copy through its return value.
                this.Logger().Error(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Go to Export Folder
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExportExpand_Click(object sender, EventArgs e)
        {
            // The callback gets the chosen folder path; setting it on the list and listing again
            // makes the next export write into that folder, because the output path is built from
            // fileList.GetPath().
            AtomViewMethods.GetImportExportFileSystemInfo(this, this.exportExpand, t =>
            {
                fileList.SetPath(t);
                fileList.ListFiles(FileExt.jxl);
            }, ImportExport.Export);
        }
        #endregion
    }
}
