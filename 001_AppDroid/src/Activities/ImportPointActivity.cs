using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Services.Pcl.ImportExport;
using Services.Pcl.Poco;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// Tools > Import > Points: reads a custom text or CSV file with the saved import template
    /// into the survey data set of the active job. The coordinates are taken in the job's
    /// coordinate system.
    /// </summary>
    [Activity(Label = "ImportPointActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ImportPointActivity : AtomBaseActivity
    {
        private EditText name;
        private Button startImport;
        private ImageView importExpand;
        private ImportExportFileListView fileList;
        private ProgressDialogView progress;
        private JobPoco jobPoco;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ImportCoordinateSystemView);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.label_rl_tools_import), PlateauService.jobService.ActiveJob);
            }
            fileList.ListFiles(FileExt.csv);
        }

        protected override void DestroyEvents()
        {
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
            name = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.label_name_edit_text);
            startImport = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.start_import);
            importExpand = BaseViewMethods.FindViewById<ImageView>(viewList, this, Resource.Id.import_expand);
            fileList = BaseViewMethods.FindViewById<ImportExportFileListView>(viewList, this, Resource.Id.import_file_list_view);
        }

        protected override void InitFields()
        {
            progress = new ProgressDialogView(this, Resource.String.progress_dialog_title, true);
        }

        protected override void InitConfig()
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                // The points keep the names in the file, so no name is asked for.
                name.Visibility = ViewStates.Gone;
                fileList.ImportExportType = ImportExport.Import;
                fileList.ListFiles(FileExt.csv);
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

        private void startImport_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(this, CurrentFocus);
                var path = fileList.GetPath();
                if (string.IsNullOrWhiteSpace(path))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.noFilesSelected);
                    return;
                }

                string delimiter = ",";
                var template = AtomMiscMethods.GetImportExportCustomTemplate(ref delimiter, true, PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.Optical_Instrument);
                var dataSet = PlateauService.dataService.GetDataSet(jobPoco.DataSetList[0]);
                // The job's data sets carry the job's coordinate system.
                int srid = dataSet.Srid;
                PlateauService.importExportService.ImportFromAsync(path, dataSet, srid, false, false, new CustomTextPointImporter(template, delimiter), CancellationToken.None).ContinueWith(x =>
                {
                    progress.Dismiss();
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null)
                    {
                        BasePopupMethods.ToastShow(this, Resource.String.fileImportedSuccessfully, ToastLength.Short);
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
                    }
                }, TaskScheduler.FromCurrentSynchronizationContext());
                progress.Show();
            }
            catch (Exception ex)
            {
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(ex.ToString());
                BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
            }
        }

        private void ImportExpand_Click(object sender, EventArgs e)
        {
            AtomViewMethods.GetImportExportFileSystemInfo(this, importExpand, (t) => { fileList.SetPath(t); fileList.ClearChecks(); }, ImportExport.Import);
        }
    }
}
