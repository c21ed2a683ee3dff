using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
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
    public class ImportDxfActivity : ImportFileBaseActivity
    {
        private ImportDxfParam param;

        public ImportDxfActivity() : base(Resource.String.import_dxf, FileExt.dxf)
        {
        }

        protected override void Initialize()
        {
            param = JsonConvert.DeserializeObject<ImportDxfParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        /// <summary>
        /// The layer name keeps the file extension, as the orientation screen expects; with no
        /// typed name the file name is used.
        /// </summary>
        protected override bool StartImport(string path)
        {
            string layerName = string.IsNullOrWhiteSpace(name.Text) ? Path.GetFileName(path) : name.Text.Trim() + FileExt.dxf.Substring(1);
            int srid = PlateauService.dataService.GetDataSet(jobPoco.DataSetList[0]).Srid;
            var dataSet = PlateauService.dataService.CreateDataSet(jobPoco.Name + ConfigTags.ConfigSeparator + FeatureSourceType.DXF.ToString() + "_" + layerName, srid, DataSetType.Features);
            if (dataSet == null)
            {
                BasePopupMethods.AlertOK(this, Resource.String.importErrorMessage);
                return false;
            }

            PlateauService.importExportService.ImportFromAsync(path, dataSet, srid, false, false, new DxfImporter(), CancellationToken.None).ContinueWith(x =>
            {
                progress.Dismiss();
                if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null)
                {
                    var dxfConfiguration = new DxfConfiguration() { dataSetId = dataSet.Id, name = layerName, orientation = DxfOrientation.Original };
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
            return true;
        }
    }
}
