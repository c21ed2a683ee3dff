/*
 * Imports points from a delimited text file in the chosen import folder into the active job's
 * first data set, using the saved import template and delimiter. It extends the shared single-file
 * import flow with a template button. The name box is hidden. Three outcomes are reported: no
 * points read, success, or failure.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.ImportExport;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
    /// <summary>
    /// Tools > Import > Points: reads a custom text or CSV file with the saved import template
    /// into the survey data set of the active job. The coordinates are taken in the job's
    /// coordinate system. The customize button opens the import template.
    /// </summary>
    [Activity(Label = "ImportPointActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ImportPointActivity : ImportFileBaseActivity
    {
        /// <summary>
        /// Opens the import template screen. It is made visible in InitConfig.
        /// </summary>
        private Button customize;

        public ImportPointActivity() : base(Resource.String.label_rl_tools_import, FileExt.csv)
        {
        }

        protected override void DestroyEvents()
        {
            // Calling the base first also unhooks the shared start and folder handlers.
            base.DestroyEvents();
            if (customize != null)
            {
                customize.Click -= Customize_Click;
            }
        }

        protected override void FindViews()
        {
            // The base finds the shared views first, including the name box that InitConfig hides.
            base.FindViews();
            customize = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.import_point_template_go);
        }

        protected override void InitConfig()
        {
            // The base reads the active job and sets the list to import mode before this screen
            // adjusts its own views.
            base.InitConfig();
            // The points keep the names in the file, so no name is asked for.
            name.Visibility = ViewStates.Gone;
            customize.Visibility = ViewStates.Visible;
        }

        protected override void InitViews()
        {
            base.InitViews();
            customize.Click += Customize_Click;
        }

        private void Customize_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ImportExportCustomizationActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ImportExportCustomizationParam { importExport = ImportExport.Import }));
            // The template screen opens in import mode under import_customization.
            StartActivityForResult(intent, AtomRequestCode.import_customization);
        }

        protected override bool StartImport(string path)
        {
            string delimiter = ",";
            // The delimiter starts as a comma and may be replaced through ref. The last argument
            // is true when the instrument type is optical.
            var template = AtomMiscMethods.GetImportExportCustomTemplate(ref delimiter, true, PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.Optical_Instrument);
            var dataSet = PlateauService.dataService.GetDataSet(jobPoco.DataSetList[0]);
            // The job's data sets carry the job's coordinate system.
            int srid = dataSet.Srid;
            PlateauService.importExportService.ImportFromAsync(path, dataSet, srid, false, false, new CustomTextPointImporter(template, delimiter), CancellationToken.None).ContinueWith(x =>
            {
                progress.Dismiss();
                // A finished import with a SucceededCount of zero is checked first, so it gets the
                // "no points" alert rather than the success toast.
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.SucceededCount == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.gcs900_import_point_null);
                }
                else if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null)
                {
                    BasePopupMethods.ToastShow(this, Resource.String.fileImportedSuccessfully, ToastLength.Short);
                }
                else
                {
                    // A faulted or cancelled task, or a null result, ends here.
                    BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
                }
            }, TaskScheduler.FromCurrentSynchronizationContext());
            // Always returning true makes the base show the progress dialog, which the
            // continuation above dismisses.
            return true;
        }
    }
}
