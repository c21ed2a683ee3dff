using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.ImportExport;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// Tools > Import > DXF and Background map > +: reads a DXF file into a new data set of the
    /// active job and adds it as a background map. When the caller asks for a result
    /// (ImportDxfParam.isNeedResult), the new DxfConfiguration goes back under NavBackKey and the
    /// caller adds it to the job; otherwise it is added to the job here.
    /// </summary>
    [Activity(Label = "ImportDxfActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ImportDxfActivity : AtomBaseActivity
    {
        private EditText layerName;
        private Button startImport;
        private ImageView importExpand;
        private ImportExportFileListView fileList;
        private ProgressDialogView progress;
        private JobPoco jobPoco;
        private ImportDxfParam param;

        protected override void Initialize()
        {
            param = JsonConvert.DeserializeObject<ImportDxfParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ImportCoordinateSystemView);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.import_dxf), PlateauService.jobService.ActiveJob);
            }
            fileList.ListFiles(FileExt.dxf);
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
            layerName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.label_name_edit_text);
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
                fileList.ImportExportType = ImportExport.Import;
                fileList.ListFiles(FileExt.dxf);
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
        /// The layer name keeps the file extension, as the orientation screen expects; with no
        /// typed name the file name is used.
        /// </summary>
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

                string name = string.IsNullOrWhiteSpace(layerName.Text) ? Path.GetFileName(path) : layerName.Text.Trim() + FileExt.dxf.Substring(1);
                int srid = PlateauService.dataService.GetDataSet(jobPoco.DataSetList[0]).Srid;
                var dataSet = PlateauService.dataService.CreateDataSet(jobPoco.Name + ConfigTags.ConfigSeparator + FeatureSourceType.DXF.ToString() + "_" + name, srid, DataSetType.Features);
                if (dataSet == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
                    return;
                }

                PlateauService.importExportService.ImportFromAsync(path, dataSet, srid, false, false, new DxfImporter(), CancellationToken.None).ContinueWith(x =>
                {
                    progress.Dismiss();
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null)
                    {
                        var dxfConfiguration = new DxfConfiguration() { dataSetId = dataSet.Id, name = name, orientation = DxfOrientation.Original };
                        BasePopupMethods.ToastShow(this, Resource.String.fileImportedSuccessfully, ToastLength.Short);
                        if (param != null && param.isNeedResult)
                        {
                            Intent data = new Intent();
                            data.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(dxfConfiguration));
                            SetResult(Result.Ok, data);
                            Finish();
                        }
                        else
                        {
                            jobPoco.DxfConfigurations.Add(dxfConfiguration);
                            PlateauService.jobService.Save(jobPoco);
                        }
                    }
                    else
                    {
                        PlateauService.dataService.DeleteDataSetWithFeatures(dataSet.Id);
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
