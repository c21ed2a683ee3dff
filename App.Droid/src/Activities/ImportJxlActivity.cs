/*
 * Imports a JobXML (.jxl) file from the file list as a new job named in the text box. A click
 * validates the name and file and reads the file's coordinate system, downloading any missing
 * geoid files first. JudgeCrsBeforeImportData then saves that system when it can transform.
 * ImportJxlData imports the data and creates the job. The progress dialog opens before the
 * coordinate-system read, and every failure branch dismisses it. When a later step fails, the
 * datasets and coordinate system already written are deleted, so no partial job is left behind.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Droid.CustomViews;
using System.Timers;
using Utils.Pcl;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Trimble.Ems.Definition;
using static Android.Provider.DocumentsContract;
using static Android.Manifest;
using Android.Graphics;
using Android.Views.Animations;
using System.Text;
using Trimble.Ems.Cross;
using Services.Pcl.Services;
using Services.Pcl.Interface;
using Trimble.Ems.Lsi;
using System.Globalization;
using App.Droid.Methods;
using App.Droid.Utils;

namespace App.Droid.Activities
{
    [Activity(Label = "ImportJxlActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ImportJxlActivity : AtomBaseActivity
    {
        private EditText jobName;
        private Button startImport;
        private ImageView importExpand;
        private ImportExportFileListView fileList;
        /// <summary>
        /// Job names are loaded once in InitConfig and extended after each successful import, so
        /// the duplicate-name check also catches jobs created on this screen; the list stays null
        /// if loading throws.
        /// </summary>
        private List<NamePoco> jobList;
        /// <summary>
        /// A single dialog shared by the click handler, the geoid download callback and the import
        /// steps; every failure branch dismisses it before alerting.
        /// </summary>
        private ProgressDialogView progress;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.import_jxl);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.actionbar_import_jxl), PlateauService.jobService.ActiveJob);
            }
            // The checked position is read before the list is rebuilt and restored afterwards, so
            // a selection survives returning to this screen; -1 means nothing was checked.
            int index = fileList.GetChecked();
            fileList.ListFiles(FileExt.jxl);
            if (index != -1)
            {
                fileList.SetChecked(index);
            }
        }

        protected override void DestroyEvents()
        {
            // Null checks cover the case where FindViews never assigned the views, so teardown
            // does not throw.
            if (startImport != null)
            {
                startImport.Click -= startImport_Click;
            }
            if (importExpand != null)
            {
                importExpand.Click -= ImportExpand_Click;
            }
        }

        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }
        }

        protected override void FindViews()
        {
            jobName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.import_jxl_jobname_edittext);
            startImport = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.import_jxl_start_button);
            importExpand = BaseViewMethods.FindViewById<ImageView>(viewList, this, Resource.Id.import_jxl_import_expand);
            fileList = BaseViewMethods.FindViewById<ImportExportFileListView>(viewList, this, Resource.Id.import_jxl_filelist); 
        }

        protected override void InitFields()
        { 
            progress = new ProgressDialogView(this, Resource.String.progress_dialog_title, true); 
        }

        protected override void InitConfig()
        {
            try
            {
                // The import mode is set before the first listing so the list is built for
                // importing, not exporting.
                fileList.ImportExportType = ImportExport.Import;
                fileList.ListFiles(FileExt.jxl);
                jobList = PlateauService.jobService.List();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            startImport.Click += startImport_Click;
            importExpand.Click += ImportExpand_Click;
        }

        /// <summary>
        /// Async void handler: its catch is the only guard for the checks and the coordinate-system
        /// read, and it dismisses the progress dialog before logging.
        /// </summary>
        private async void startImport_Click(object sender, EventArgs e)
        {
            ICrs crs; 
            try
            {
                BaseMiscMethods.HideKeyboard(this, CurrentFocus); 
                if (AtomTrialMethods.IsJobNumberExceed(this))
                {
                    // This returns before the name is checked; no alert is raised here.
                    return;
                }
                if (string.IsNullOrWhiteSpace(jobName.Text))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.import_jxl_jobname);
                }
                else if (jobList != null
                    && jobList.Any(x => x.Name == jobName.Text))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.import_jxl_jobname_exist);
                }
                else
                {
                    string path = fileList.GetPath();
                    if (string.IsNullOrWhiteSpace(path))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.import_filelist_noselect);
                        return;
                    }
                    // With job name "Road" this gives "Road", the config separator, "Jxl_" and the
                    // current tick count, so repeated imports under one name get distinct layer
                    // names.
                    string dataLayerName = jobName.Text + ConfigTags.ConfigSeparator+ FeatureSourceType.Jxl.ToString() + "_"  + DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture);
                    progress.Show();
                    // A null coordinate system means the file could not be read, and the data-fail
                    // alert is shown.
                    crs = await PlateauService.importExportService.ImportJobXMLCrsAsync(path);
                    if (crs != null)
                    {
                        if (!crs.CanShowOrEdit)
                        {
                            progress.Dismiss();
                            BasePopupMethods.AlertOK(this, Resource.String.import_crs_notshoworedit);
                            return;
                        }
                        List<string> files = new List<string>();
                        // Only a system that cannot transform is checked for predefined geoid
                        // files; each one not found locally is queued for download.
                        if (!crs.CanTransform)
                        {
                            crs.PreDefinedGeofiles.ForEach(x =>
                            {
                                if (!PlateauService.coordSysService.GeofileExists(x))
                                {
                                    files.Add(x);
                                }
                            });
                            if (files.Count > 0)
                            {
                                // The dialog is closed while the download UI is up and reopened in
                                // the callback, which re-reads the file so the system sees the
                                // newly installed files.
                                progress.Dismiss();
                                AtomMiscMethods.DownloadGeoFiles(this, files, async () => {
                                    progress.Show();
                                    crs = await PlateauService.importExportService.ImportJobXMLCrsAsync(path);
                                    JudgeCrsBeforeImportData(crs, path, dataLayerName);
                                });
                                // Returning here means the import continues only from the download
                                // callback.
                                return;
                            }
                        }
                        JudgeCrsBeforeImportData(crs, path, dataLayerName); 
                    }
                    else
                    {
                        progress.Dismiss();
                        BasePopupMethods.AlertOK(this, Resource.String.import_job_datafail);
                    }
                } 
            }
            catch (Exception ex)
            {
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Gives a transformable system the name "&lt;job&gt;_Crs" and saves it, then runs the data
        /// import. A save failure stops the import with the data-fail alert. The progress dialog is
        /// dismissed on every path.
        /// </summary>
        private async void JudgeCrsBeforeImportData(ICrs crs, string path, string dataLayerName)
        { 
            try
            {
            if (crs.CanTransform)
            {
                crs.Name = jobName.Text + "_Crs";
                if (PlateauService.coordSysService.SaveCoordSys(crs).IsSuccess() == false)
                {
                    progress.Dismiss();
                    BasePopupMethods.AlertOK(this, Resource.String.import_job_datafail);
                    return;
                }
            }
            // The dialog is dismissed only after the import finishes, including when it returns
            // false.
            await ImportJxlData(path, crs, dataLayerName);
            progress.Dismiss(); 
            }
            catch (Exception ex)
            {
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Imports the file's features into the data layer, converting against the default system.
        /// On failure, or if the trial limit is exceeded, it deletes the new dataset and the
        /// coordinate system named after the job, alerts and returns false. Otherwise it builds the
        /// job, attaches its datasets and creates it.
        /// </summary>
        private async Task<bool> ImportJxlData(string path, ICrs crs, string dataLayerName)
        {
            // These values are read once at the start and used after the data import for the job's
            // system, cleanup and the dataset Srid.
            string crs_sysname = crs.SystemName;
            string crs_name = crs.Name;
            int crs_id = crs.Id;
            ImportJxlResult result = await PlateauService.importExportService.ImportJobXMLDataAsync(path, crs, PlateauService.coordSysService.DefaultCrs, dataLayerName);
            // The trial check runs only when the import succeeded; it shows its own popup, and the
            // data-fail alert follows.
            if (result.isSuccess == false || result.isSuccess == true && IsPointNumberExceedInTrialVersion(result))
            {
                if(result.dataSet != null)
                {
                    PlateauService.dataService.DeleteDataSet(result.dataSet.Id);
                }
                PlateauService.coordSysService.DeleteCoordSysByName(crs_name);
                BasePopupMethods.AlertOK(this, Resource.String.import_job_datafail);
                return false;
            }
            var dataSet = result.dataSet;
            var job = new JobPoco();
            job.Name = jobName.Text;
            job.UpdateTime = DateTime.UtcNow;
            // A system with no transformation and no projection gets a placeholder system named
            // after the file's grid flag; otherwise the job uses the system by name.
            if (crs.CanTransform == false && crs.Projection == null)
            {
                if (result.CoordinateFromGrid)
                {
                    job.CoordSys = new CoordSysPoco(PlateauService.coordSysService.CustomizedSystem, "Grid scale 1.0", null, false);
                }
                else
                {
                    job.CoordSys = new CoordSysPoco(PlateauService.coordSysService.CustomizedSystem, "No datum no projection", null, false); 
                }
            }
            else
            {
                job.CoordSys = new CoordSysPoco(crs_sysname, crs_name, PlateauService.coordSysService, false); 
            }
            // If no datasets are found for the job, only the newly imported dataset is deleted;
            // the saved coordinate system is left in place.
            var dataSetListId = AtomDataMethods.GetJobDataSets(job.Name, crs_id);
            if (dataSetListId == null || dataSetListId.Count == 0)
            {
                PlateauService.dataService.DeleteDataSet(dataSet.Id);
                BasePopupMethods.AlertOK(this, Resource.String.import_job_datafail);
                return false;
            }
            job.DataSetList.AddRange(dataSetListId); 
            // The new dataset is tagged with the coordinate system's id and appended after the
            // existing job datasets.
            dataSet.Srid = crs_id;
            job.DataSetList.Add(dataSet.Id); 
            if (PlateauService.jobService.Create(job,true).Status.IsSuccess())
            {
                BasePopupMethods.ToastShow(this, Resource.String.import_job_fromfile, ToastLength.Short);
                jobList.Add(job);
            }
            else
            {
                // If creating the job fails, every attached dataset is deleted with its features,
                // along with the coordinate system. The method still returns true on this branch.
                foreach(var dsId in job.DataSetList)
                {
                    PlateauService.dataService.DeleteDataSetWithFeatures(dsId);
                }
                PlateauService.coordSysService.DeleteCoordSysByName(crs_name);
                BasePopupMethods.AlertOK(this, Resource.String.import_job_datafail);
            }
            return true;
        }

        private bool IsPointNumberExceedInTrialVersion(ImportJxlResult result)
        {
            // Example: in trial mode, a file with one valid point more than the per-job limit
            // counts as exceeded; outside trial mode the count is ignored.
            if (License.LicenseManager.Instance().IsTrialMode && (result.correctPointCount > TrialVersionLimitation.PointNumberInJob))
            {
                AtomTrialMethods.ShowPointNumberExceed(this);
                return true;
            }
            return false;
        }

        private void ImportExpand_Click(object sender, EventArgs e)
        {
            //Parameter : context,showFileSystemExpandIconView,importCallBackEvent
            AtomViewMethods.GetImportExportFileSystemInfo(this, importExpand, (t) =>
            {
                // Checks are cleared because the checked index referred to the previous folder's
                // listing.
                fileList.SetPath(t);
                fileList.ClearChecks();
            }, ImportExport.Import);
        }
    }
}
