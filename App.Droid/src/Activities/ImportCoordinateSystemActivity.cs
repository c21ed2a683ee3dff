/*
 * Imports a coordinate system from a chosen .scs file under a name the user enters or takes from
 * the file. InitConfig loads the zone names of the customized system into CoordinateSystemItems
 * and lists the .scs files, and OnResume lists them again while keeping the checked row. The
 * import click checks the name against that list, then reads the file through the import service,
 * builds a CRS from its bytes, renames and saves it. Each successful save appends the name to the
 * list, so later checks in the same session see it. The expand button picks another folder and
 * clears the selection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;


namespace App.Droid.Activities
{
    [Android.App.Activity(Label = "ImportCoordinateSystemActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class ImportCoordinateSystemActivity : AtomBaseActivity
    {
        #region Properties
        public List<string> CoordinateSystemItems
        {
            get { return coordinateSystemItems; }
            set { coordinateSystemItems = value; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Starts empty rather than null, so Clear and AddRange in LoadCoordinateSystem and the
        /// duplicate check in the import click always have a list to work on.
        /// </summary>
        private List<string> coordinateSystemItems = new List<string>();
        private EditText crsName;
        private Button startImport;
        private ImageView importExpand;
        private ImportExportFileListView fileList;
        #endregion

        #region Life Cycle Events
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ImportCoordinateSystemView);
        }

        protected override void OnResume()
        {
            base.OnResume();

            /// Setting all action bar properties
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(
                    ActionBar,
                    Resources.GetString(Resource.String.altitude2DHeader),
                    PlateauService.jobService.ActiveJob);
            }

            // Search for scs files.
            int position = fileList.GetChecked();
            // The checked position is read before the list is rebuilt and restored afterwards,
            // except when it is -1, meaning nothing was checked.
            fileList.ListFiles(FileExt.scs);
            if (position != -1)
            {
                fileList.SetChecked(position);                
            }
        }

        protected override void DestroyEvents()
        {
            // The null checks let teardown run even when FindViews never assigned these views.
            if (startImport != null)
                startImport.Click -= startImport_Click;

            if (importExpand != null)
                importExpand.Click -= ImportExpand_Click;            
        }

        protected override void DestroyObjects()
        {
            
        }
        #endregion

        #region Methods
        protected override void FindViews()
        {
            crsName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.label_name_edit_text);
            crsName.SetHint(Resource.String.coordinateSystemName);

            startImport = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.start_import);

            importExpand = BaseViewMethods.FindViewById<ImageView>(viewList, this, Resource.Id.import_expand);

            fileList = BaseViewMethods.FindViewById<ImportExportFileListView>(viewList, this, Resource.Id.import_file_list_view);
        }

        protected override void InitFields()
        {

        }

        protected override void InitConfig()
        {
            // Any exception here is only logged, so the screen still opens, perhaps with no names
            // loaded and no files listed.
            try
            {                
                // Initialize the Coordinate System.
                LoadCoordinateSystem();

                // The list is switched to import mode before the first listing of .scs files.
                fileList.ImportExportType = ImportExport.Import;
                fileList.ListFiles(FileExt.scs);
            }
            catch (Exception ex)
            {
                Log.Logger<ImportCoordinateSystemActivity>(this).Error(ex.ToString());
            }
        }

        private void LoadCoordinateSystem()
        {
            // Clearing first keeps repeated loads from adding the same zone names twice.
            CoordinateSystemItems.Clear();
            CoordinateSystemItems.AddRange(PlateauService.coordSysService.GetZoneNamesOfSystem(PlateauService.coordSysService.CustomizedSystem).ToList());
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

                // With an empty name field and a path ending in "zone.scs", name becomes "zone".
                string name = string.IsNullOrWhiteSpace(crsName.Text) ? System.IO.Path.GetFileNameWithoutExtension(path) : crsName.Text;
                // When isInputExist returns true for the trimmed name against the loaded names,
                // the click ends without reading the file.
                if (BaseValidateMethods.isInputExist(this, name.Trim(), CoordinateSystemItems, true ))
                {
                    return;
                }

                byte[] bytes;
                // The bytes are used only when the import reports success.
                var ret = PlateauService.importExportService.ImportCrs(path, out bytes);
                if (ret.IsSuccess())
                {
                    var crs = PlateauService.coordSysService.GetCrsFromBytes(bytes);
                    // The chosen name replaces whatever name the parsed CRS carried, before it is
                    // saved.
                    crs.Name = name;

                    // Save the imported CRS.
                    ret = PlateauService.coordSysService.SaveCoordSys(crs);

                    if (ret.IsSuccess())
                    {
                        BasePopupMethods.ToastShow(this, Resource.String.fileImportedSuccessfully, ToastLength.Short);
                        // Adding the name here means a second import under the same name in this
                        // session meets it in the check above.
                        CoordinateSystemItems.Add(name);
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
                    }

                }
                else
                {
                    BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
                }

                

            }
            catch (Exception ex)
            {
                // Every exception from the steps above is logged and reported with the same
                // generic import error as a failed import or save.
                Log.Logger<ImportCoordinateSystemActivity>(this).Error(ex.ToString());
                BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
            }
        }

        private void ImportExpand_Click(object sender, EventArgs e)
        {
            // The callback sets the new folder and clears the checks, so no row index from the
            // previous folder stays selected.
            AtomViewMethods.GetImportExportFileSystemInfo(this, importExpand, (t) => { fileList.SetPath(t); fileList.ClearChecks(); }, ImportExport.Import);
        }

        #endregion
    }
}
