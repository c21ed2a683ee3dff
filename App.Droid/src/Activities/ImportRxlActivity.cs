/*
 * Imports a road design file as a road through the road service, using the shared single-file
 * import flow with the road design extension.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Services.Pcl.Utils;

namespace App.Droid.Activities
{
    /// <summary>
    /// Tools > Import > RXL: imports a road design file as a road. The typed name renames the
    /// road; left empty, the road keeps the name in the file.
    /// </summary>
    [Activity(Label = "ImportRxlActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ImportRxlActivity : ImportFileBaseActivity
    {
        public ImportRxlActivity() : base(Resource.String.import_rxl, FileExt.rxl)
        {
        }

        protected override bool StartImport(string path)
        {
            // A blank name becomes null, so the road keeps its name from the file. Otherwise the
            // trimmed text is used.
            string rename = string.IsNullOrWhiteSpace(name.Text) ? null : name.Text.Trim();
            PlateauService.roadService.ImportRxlRoadAsync(path, rename).ContinueWith(x =>
            {
                progress.Dismiss();
                // Only an Ok status counts as success.
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result == ImportRXLStatus.Ok)
                {
                    BasePopupMethods.ToastShow(this, Resource.String.fileImportedSuccessfully, ToastLength.Short);
                }
                else if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                {
                    // Any other status from a finished task is turned into its own message by
                    // GetImportRXLStatus.
                    BasePopupMethods.AlertOK(this, AtomTypeParseMethods.GetImportRXLStatus(x.Result));
                }
                else
                {
                    // A faulted or cancelled task gets the generic import error.
                    BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // Always returning true makes the base show the progress dialog, which the
            // continuation dismisses.
            return true;
        }
    }
}
