/*
 * Android screen that writes one zone of the customized coordinate system to an .scs file in a
 * chosen folder and lists the .scs files already there. The zone is picked either from a spinner
 * filled from the coordinate system service or from ManageCoordSysActivity, which returns its
 * choice as JSON. Both paths go through SelectedCoordinateSystemItem, which also moves the
 * spinner. Exporting builds a file name, rejects duplicates, asks the import/export service to
 * write the bytes, and refreshes the file list.
 */
using Android.App;
using Android.Widget;
using Android.Views;
using Android.OS;
using Android.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Services.Pcl;
using Trimble.Ssi.Datamodel;
using Trimble.Ssi.Definition;
using Utils.Pcl;
using System.IO;
using App.Droid.Utils;
using Trimble.Ems.Extension;
using Base.Droid.CustomViews;
using Base.Droid.Activities;
using Android.Content.PM;
using Trimble.Ssi.DataModel;
using Trimble.Ems.Definition;
using Base.Droid.Utils;
using App.Droid.CustomViews;
using App.Droid.Methods;
using Base.Droid.Methods;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    /// <summary>
    /// The listed configuration changes are handled without recreating the activity, so the
    /// selection and typed name survive them.
    /// </summary>
    [Activity(Label = "ExportCoordinateSystemActivity"
         , Icon = "@drawable/ic_action_atom"
            , ScreenOrientation = ScreenOrientation.Portrait
            , ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class ExportCoordinateSystemActivity : AtomBaseActivity
    {
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.AtomSPS_Activity_ExportCoordinateSystem);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                ActionBar.SetTitle(Resources.GetString(Resource.String.transfer_and_export_Coordinate_system), PlateauService.jobService.ActiveJob);
            }
            // Re-lists on every resume so the list shows files that changed while the screen was
            // in the background.
            fileList.ListFiles(FileExt.scs);
        }

        /// <summary>
        /// Detaches the handlers attached in InitViews, each only if its view was found.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (coordinateSystem != null)
            {
                coordinateSystem.ItemSelected -= coordinateSystem_ItemSelected;
            }

            if (coordinateSystemList != null)
            {
                coordinateSystemList.Click -= coordinateSystemList_Click;
            }

            if (startExport != null)
            {
                startExport.Click -= startExport_Click;
            }

            if (exportExpand != null)
            {
                exportExpand.Click -= ExportExpand_Click;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            // Find Layout widgets
            coordinateSystem = viewList.FindViewById<Spinner>(this, Resource.Id.export_CoordinateSystem);

            // The adapter wraps CoordinateSystemItems itself, so LoadCoordinateSystem can only
            // refresh the spinner after this adapter exists.
            coordinateSystemAdapter = new ArrayAdapter<String>(this, Resource.Layout.CrsSpinner, CoordinateSystemItems);
            coordinateSystemAdapter.SetDropDownViewResource(Resource.Layout.CrsSpinnerItem);
            coordinateSystem.Adapter = coordinateSystemAdapter;
            coordinateSystemList = viewList.FindViewById<ImageButton>(this, Resource.Id.export_CoordinateSystem_List);
            fileName = viewList.FindViewById<EditText>(this, Resource.Id.export_FileName);
            startExport = viewList.FindViewById<Button>(this, Resource.Id.export_OK);
            exportExpand = viewList.FindViewById<ImageView>(this, Resource.Id.export_expand);
            fileList = viewList.FindViewById<ImportExportFileListView>(this, Resource.Id.export_ListView);
            fileName.SetHint(Resource.String.common_CoordinateSystem);
        }

        protected override void InitFields()
        {
        }
        protected override void InitConfig()
        {
            try
            {
				LoadCoordinateSystem();
                // The mode is set before the first listing.
                fileList.ImportExportType = ImportExport.Export;
                fileList.ListFiles(FileExt.scs);
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the screen stays open with whatever loaded.
                this.Logger().Error($"{ex.ToString()}");
            }
        }

        private void LoadCoordinateSystem()
		{
			// Clears both the backing list and the adapter before reloading.
			CoordinateSystemItems.CollectionViewClear(coordinateSystemAdapter);
			var coordSystems = PlateauService.coordSysService.GetZoneNamesOfSystem(PlateauService.coordSysService.CustomizedSystem).ToList();
			// Remove drops only an exact match, while the next line drops every name containing
			// the substring; for example ["A", "No datum no projection", "Broadcast RTCM_1"]
			// becomes ["A"].
			coordSystems.Remove("No datum no projection");
			coordSystems = coordSystems.Where(x => !x.Contains("Broadcast RTCM_")).ToList();
            CoordinateSystemItems.CollectionViewAddRange(coordinateSystemAdapter, coordSystems);
		}

        protected override void InitViews()
        {
            coordinateSystem.ItemSelected += coordinateSystem_ItemSelected;
            coordinateSystemList.Click += coordinateSystemList_Click;
            startExport.Click += startExport_Click;
            exportExpand.Click += ExportExpand_Click;
        }

        #region Events

        private void coordinateSystem_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The Tag comparison lets the handler skip a position already marked on the
                // spinner; a spinner without a Tag always takes the selection.
                if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
                {
                    // Goes through the property setter so the spinner and the stored value stay in
                    // step.
                    SelectedCoordinateSystemItem = CoordinateSystemItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error($"{ex.ToString()}");
            }
        }

        private void coordinateSystemList_Click(object sender, EventArgs e)
        {
            try
            {
				// Tells the list screen that it was opened from export and which activity type
				// opened it; the object is sent as JSON under NavToKey.
				var item = new ManageCrsListParam
				{
					from = CrsListOpenFrom.Export,
					typeActivity = GetType()
				};
                // ClearTop with SingleTop reuses an existing instance of the list screen and
                // removes any activities above it.
                var intent = new Intent(this, typeof(ManageCoordSysActivity))
                            .SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(item));
                // The chosen zone comes back in OnActivityResult under the same request code.
                StartActivityForResult(intent, AtomRequestCode.export_coordinate_system_list);
            }
            catch (Exception ex)
            {
                this.Logger().Error($"{ex.ToString()}");
            }
        }

        private void startExport_Click(object sender, EventArgs e)
        {
            try
            {
				this.HideKeyboard(CurrentFocus);

				// A blank name field falls back to the zone name; for example, with an empty field
				// and zone "Zone 5" the file is named from "Zone 5".
				var exportFileName = string.IsNullOrWhiteSpace(fileName.Text) ? SelectedCoordinateSystemItem : fileName.Text;
				// The zone is checked first, so with nothing selected the coordinate system popup
				// is shown instead of the name popup.
				if (this.IsInputEmptyOrOnlySpacePopup(SelectedCoordinateSystemItem, Resource.String.transfer_Coordinate_system_title)) return;
                if (this.IsInputEmptyOrOnlySpacePopup(exportFileName, Resource.String.common_Name)) return;

                // Every character listed in InvalidCharInFileName is replaced with '_'.
                ConstValue.InvalidCharInFileName.ToCharArray().ToList().ForEach(x =>
                {
                    exportFileName = exportFileName.Replace(x, '_');
                });

                List<String> names;
                // Lower-cased names let the duplicate check below ignore case.
                names = fileList.FileItems.Select(x => x.Name.ToLowerInvariant()).ToList();

                // Drops the first character of the extension constant before appending it to the
                // name.
                string fileNameExport = exportFileName + FileExt.scs.Substring(1);
                // Export stops here when isInputExist reports the lower-cased name among the
                // listed files.
                if (this.isInputExist(fileNameExport.ToLowerInvariant(), names, true)) return;

                var filePath = System.IO.Path.Combine(fileList.GetPath(), fileNameExport);
                // Looks up the selected zone in the customized system, converts it to bytes and
                // writes them to the combined folder path.
                ReturnCode returnCode = PlateauService.importExportService.ExportCrs(
                    filePath, PlateauService.coordSysService.GetBytesFromCrs(PlateauService.coordSysService.GetCoordSys(PlateauService.coordSysService.CustomizedSystem, SelectedCoordinateSystemItem)));
                if (returnCode.IsSuccess())
                {
                    this.ToastShow(Resource.String.common_messageSave);
					// Only called after a successful write, with the new file's path.
					AtomMiscMethods.FourceFileVisble(this, new string[] { filePath });
                }
                else if (returnCode == Trimble.Ems.Definition.ReturnCode.FileNameAlreadyUsed)
                {
                    this.AlertOK(Resource.String.common_DuplicateName);
                }
                else
                {
                    this.AlertOK(Resource.String.dialog_Error_invalid_job_file);
                }
                // The list is refreshed after success and after both failure alerts, but not after
                // an exception.
                fileList.ListFiles(FileExt.scs);
            }
            catch (Exception ex)
            {
                this.Logger().Error($"{ex.ToString()}");
                // An exception is reported with the same alert as a failed export.
                this.AlertOK(Resource.String.dialog_Error_invalid_job_file);
            }
        }

        private void ExportExpand_Click(object sender, EventArgs e)
        {
            // The callback receives the newly chosen folder; the list is pointed at it and
            // re-listed.
            this.GetImportExportFileSystemInfo(exportExpand, (t) =>
            {
                fileList.SetPath(t);
                fileList.ListFiles(FileExt.scs);
            }, ImportExport.Export);
        }

		#endregion

		/// <summary>
		/// The spinner's adapter reads this same list, so replacing it through the setter would
		/// detach it from the spinner.
		/// </summary>
		public List<string> CoordinateSystemItems { get => coordinateSystemItems; set => coordinateSystemItems = value; }
		private List<string> coordinateSystemItems = new List<string>();

        public string SelectedCoordinateSystemItem
        {
            get { return selectedCoordinateSystemItem; }
            set
            {
                // The value is stored only when SetSpinnerSelection accepts the index that
                // GetConstIndex finds; otherwise the previous selection is kept.
                if (coordinateSystem.SetSpinnerSelection(CoordinateSystemItems.GetConstIndex(value)))
				selectedCoordinateSystemItem = value; 
            }
        }
        private string selectedCoordinateSystemItem;

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Only an OK result for this request code is handled; the NavBackKey extra holds
                // the chosen system as JSON.
                if (requestCode == AtomRequestCode.export_coordinate_system_list && resultCode == Result.Ok)
	            {
					var result = JsonConvert.DeserializeObject<CoordSysPoco>(data.GetStringExtra(Base.Droid.Utils.ConstValue.NavBackKey));
                    // A zone that is not in the spinner list leaves the current selection
                    // unchanged, because the setter rejects it.
                    SelectedCoordinateSystemItem = result.ZoneName;
                }

            }
            catch (Exception ex)
            {
                this.Logger().Error($"{ex.ToString()}");
            }
        }

        /// <summary>
        /// These widgets are set in FindViews and must exist before InitViews attaches handlers to
        /// them.
        /// </summary>
        private Spinner coordinateSystem;
        private ImageButton coordinateSystemList;
        private EditText fileName;
        private Button startExport;
        private ImageView exportExpand;
        private ImportExportFileListView fileList;
        private ArrayAdapter<String> coordinateSystemAdapter;

    }
}
