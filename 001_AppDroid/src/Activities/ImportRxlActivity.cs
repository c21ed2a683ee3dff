using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// Tools > Import > RXL: imports a road design file as a road. The typed name renames the
    /// road; left empty, the road keeps the name in the file.
    /// </summary>
    [Activity(Label = "ImportRxlActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ImportRxlActivity : AtomBaseActivity
    {
        private EditText roadName;
        private Button startImport;
        private ImageView importExpand;
        private ImportExportFileListView fileList;
        private ProgressDialogView progress;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ImportCoordinateSystemView);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.import_rxl), PlateauService.jobService.ActiveJob);
            }
            fileList.ListFiles(FileExt.rxl);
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
            roadName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.label_name_edit_text);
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
                fileList.ImportExportType = ImportExport.Import;
                fileList.ListFiles(FileExt.rxl);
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

                string rename = string.IsNullOrWhiteSpace(roadName.Text) ? null : roadName.Text.Trim();
                PlateauService.roadService.ImportRxlRoadAsync(path, rename).ContinueWith(x =>
                {
                    progress.Dismiss();
                    if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result == ImportRXLStatus.Ok)
                    {
                        BasePopupMethods.ToastShow(this, Resource.String.fileImportedSuccessfully, ToastLength.Short);
                    }
                    else if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                    {
                        BasePopupMethods.AlertOK(this, AtomTypeParseMethods.GetImportRXLStatus(x.Result));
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
