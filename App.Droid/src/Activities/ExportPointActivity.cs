/*
 * Exports the active job's survey points to a file in the chosen export folder, in the format set
 * by the type received at start. InitFields maps that type to a file extension. The extension
 * filters the file list, forms the output name and drives the duplicate check. GetExporter maps
 * the same type to the exporter. The export runs as a task while a progress dialog shows. A
 * UI-thread continuation dismisses the dialog, reports the outcome and lists the folder again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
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
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// Exports the survey points of the active job as custom text or CSV, as a CASS .dat file
    /// (name, code, east, north, elevation) or as an AutoCAD DXF file. The type comes from
    /// ExportManageActivity as an ExportSurveyDataParam under NavToKey. The customize button,
    /// shown for the custom text only, opens the export template.
    /// </summary>
    [Activity(Label = "ExportPointActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ExportPointActivity : ExportPointBaseActivity
    {
        private EditText fileName;
        private Button startExport;
        private ImageView exportExpand;
        private Button customize;
        private ImportExportFileListView fileList;
        /// <summary>
        /// The active job is read once in InitConfig. Its name is the default file name, and all
        /// its data sets are exported.
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// The dialog is created in InitFields and dismissed in DestroyObjects so it does not
        /// outlive the activity.
        /// </summary>
        private ProgressDialogView progress;
        private ExportSurveyDataParam param;
        /// <summary>
        /// The extension chosen in InitFields. It is used to list files, to build the output name
        /// (minus its first character) and to refresh the list after an export.
        /// </summary>
        private string fileExt;

        protected override void Initialize()
        {
            // InitFields, InitConfig and GetExporter all read param, so it is deserialized here
            // ahead of the base initialization.
            param = JsonConvert.DeserializeObject<ExportSurveyDataParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.export_jxl);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.label_rl_tools_export), PlateauService.jobService.ActiveJob);
            }
            // Listing on every resume picks up files that were created or removed while another
            // screen was in front.
            fileList.ListFiles(fileExt);
        }

        protected override void DestroyEvents()
        {
            if (startExport != null)
            {
                startExport.Click -= startExport_Click;
            }
            if (exportExpand != null)
            {
                exportExpand.Click -= ExportExpand_Click;
            }
            if (customize != null)
            {
                customize.Click -= Customize_Click;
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
            fileName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.exportFileNameInput);
            startExport = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.exportFileExportBtn);
            exportExpand = BaseViewMethods.FindViewById<ImageView>(viewList, this, Resource.Id.exportFileExpand);
            customize = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.export_point_template_go);
            fileList = BaseViewMethods.FindViewById<ImportExportFileListView>(viewList, this, Resource.Id.exportFileList);
        }

        protected override void InitFields()
        {
            progress = new ProgressDialogView(this, Resource.String.being_export, true, false, null, false, false, 100);
            // dat, dxf and txt each get their own extension. Every other type, CSV included, falls
            // through to csv.
            if (param.exportPointType == ExportSurveyData.dat)
            {
                fileExt = FileExt.dat;
            }
            else if (param.exportPointType == ExportSurveyData.auto_cad_dxf)
            {
                fileExt = FileExt.dxf;
            }
            else if (param.exportPointType == ExportSurveyData.txt)
            {
                fileExt = FileExt.txt;
            }
            else
            {
                fileExt = FileExt.csv;
            }
        }

        protected override void InitConfig()
        {
            try
            {
                fileList.ImportExportType = ImportExport.Export;
                jobPoco = PlateauService.jobService.GetActiveJob();
                // IsHideFileTypeAndTemplate decides per export type whether the template button is
                // shown at all.
                customize.Visibility = IsHideFileTypeAndTemplate(param.exportPointType) ? ViewStates.Gone : ViewStates.Visible;
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            startExport.Click += startExport_Click;
            exportExpand.Click += ExportExpand_Click;
            customize.Click += Customize_Click;
        }

        private void Customize_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ImportExportCustomizationActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ImportExportCustomizationParam { importExport = ImportExport.Export }));
            StartActivityForResult(intent, AtomRequestCode.export_customization);
        }

        /// <summary>
        /// The file takes the job name when no name is typed. An existing file of the same name is
        /// refused, as on the JobXML export.
        /// </summary>
        private void startExport_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(this, CurrentFocus);
                // A blank or whitespace-only entry falls back to the job name. A typed name is
                // used as entered, without trimming.
                string enterFileName = string.IsNullOrWhiteSpace(fileName.Text) ? jobPoco.Name : fileName.Text;
                // Both sides are lowercased, so an existing "SITE1" file blocks a typed "site1"
                // with the same extension.
                var fileNameList = (from w in fileList.FileItems select w.Name.ToLowerInvariant()).ToList();
                var currentFileName = enterFileName + fileExt.Substring(1);
                // isInputExist returns true when the name is already in the list, and the export
                // stops there.
                if (BaseValidateMethods.isInputExist(this, currentFileName.ToLowerInvariant(), fileNameList, true))
                {
                    return;
                }

                string filePath = Path.Combine(fileList.GetPath(), currentFileName);
                // The srid of the job's first data set is passed for the whole export.
                int srid = PlateauService.dataService.GetDataSet(jobPoco.DataSetList[0]).Srid;
                // The continuation is posted to the UI context, so it runs after this handler
                // returns. The progress.Show below therefore always comes before its Dismiss, even
                // for a task that finishes at once.
                PlateauService.importExportService.ExportToAsync(filePath, jobPoco.DataSetList.ToArray(), srid,
                    PlateauService.coordSysService.DefaultCrs, GetExporter(), CancellationToken.None)
                    .ContinueWith((x) =>
                    {
                        progress.Dismiss();
                        if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null)
                        {
                            BasePopupMethods.ToastShow(this, Resource.String.label_export_OK, ToastLength.Short);
                            // After a success, the new file's path is passed to FourceFileVisble.
                            AtomMiscMethods.FourceFileVisble(this, new string[] { filePath });
                        }
                        else
                        {
                            BasePopupMethods.AlertOK(this, Resource.String.common_operation_fail);
                        }
                        // The folder is listed again after success and after failure alike.
                        fileList.ListFiles(fileExt);
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                progress.Show();
            }
            catch (Exception ex)
            {
                // Anything thrown while setting up the export hides the dialog if it is up, is
                // logged, and ends in the failure alert.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(ex.ToString());
                BasePopupMethods.AlertOK(this, Resource.String.common_operation_fail);
            }
        }

        private IExporter GetExporter()
        {
            // DXF output uses its own exporter and needs no column template.
            if (param.exportPointType == ExportSurveyData.auto_cad_dxf)
            {
                return new DxfExporter();
            }
            if (param.exportPointType == ExportSurveyData.dat)
            {
                // The .dat file ignores the saved template. It always writes name, code, east,
                // north and elevation, separated by commas.
                var parameter = new ParameterPack();
                var template = new List<ItemParser>();
                ItemParserFactory.Instance.AddName(parameter, template);
                ItemParserFactory.Instance.AddCode(parameter, template);
                ItemParserFactory.Instance.AddEast(parameter, template);
                ItemParserFactory.Instance.AddNorth(parameter, template);
                ItemParserFactory.Instance.AddElevation(parameter, template);
                return new CustomTextPointExporter(template, ",");
            }
            // The other types use the saved export template. The delimiter starts as a comma and
            // may be replaced through ref. The last argument is true when the instrument type is
            // optical.
            string delimiter = ",";
            var customTemplate = AtomMiscMethods.GetImportExportCustomTemplate(ref delimiter, false, PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.Optical_Instrument);
            return new CustomTextPointExporter(customTemplate, delimiter);
        }

        private void ExportExpand_Click(object sender, EventArgs e)
        {
            // After a folder is picked, the list moves to that path and is filtered again by the
            // current extension.
            AtomViewMethods.GetImportExportFileSystemInfo(this, exportExpand, t =>
            {
                fileList.SetPath(t);
                fileList.ListFiles(fileExt);
            }, ImportExport.Export);
        }
    }
}
