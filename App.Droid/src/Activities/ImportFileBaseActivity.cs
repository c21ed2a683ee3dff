/*
 * Holds the shared flow of the single-file import screens. A subclass passes its title and file
 * extension to the constructor, and the file list shows only files with that extension. Pressing
 * start reads the selected path from the list and hands it to the subclass's StartImport. The
 * progress dialog appears only when StartImport returns true, so the subclass's continuation must
 * dismiss it. The name box, the dialog and the active job are protected for that use.
 */
using System;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    /// <summary>
    /// The Tools > Import screens that read one file of a kind from the import folder (layout
    /// ImportCoordinateSystemView): a name box, the start button, the folder choice and the file
    /// list. A subclass starts the import of the chosen file.
    /// </summary>
    public abstract class ImportFileBaseActivity : AtomBaseActivity
    {
        /// <summary>
        /// The name box that subclasses read for a new name. A subclass may hide it.
        /// </summary>
        protected EditText name;
        private Button startImport;
        private ImageView importExpand;
        private ImportExportFileListView fileList;
        protected ProgressDialogView progress;
        /// <summary>
        /// Read in InitConfig. Subclasses use its name and data sets.
        /// </summary>
        protected JobPoco jobPoco;
        private readonly int titleId;
        /// <summary>
        /// Set once by the subclass. It filters the file list on every resume.
        /// </summary>
        private readonly string fileExt;

        protected ImportFileBaseActivity(int titleId, string fileExt)
        {
            this.titleId = titleId;
            this.fileExt = fileExt;
        }

        /// <summary>
        /// Starts the import of the file at path, and shows its end. Returns false when it did not
        /// start (after showing why), so no progress is shown.
        /// </summary>
        protected abstract bool StartImport(string path);

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ImportCoordinateSystemView);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(titleId), PlateauService.jobService.ActiveJob);
            }
            // Listing on each resume shows files added to the import folder while another screen
            // was in front.
            fileList.ListFiles(fileExt);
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
            // Dismissing here keeps the dialog from outliving the activity.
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
            // One dialog is created and reused for every import started from this screen.
            progress = new ProgressDialogView(this, Resource.String.progress_dialog_title, true);
        }

        protected override void InitConfig()
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                fileList.ImportExportType = ImportExport.Import;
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
                // A blank path means no file is chosen, so an alert is shown and nothing starts.
                var path = fileList.GetPath();
                if (string.IsNullOrWhiteSpace(path))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.noFilesSelected);
                    return;
                }
                if (StartImport(path))
                {
                    // The subclass continuation is posted to the UI context and runs after this
                    // handler returns, so Show always precedes its Dismiss.
                    progress.Show();
                }
            }
            catch (Exception ex)
            {
                // A throw from StartImport or earlier hides the dialog if it is up, is logged, and
                // ends in the import error alert.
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
            // Clearing the checks on a folder change keeps a file chosen in the previous folder
            // from being carried over.
            AtomViewMethods.GetImportExportFileSystemInfo(this, importExpand, (t) => { fileList.SetPath(t); fileList.ClearChecks(); }, ImportExport.Import);
        }
    }
}
