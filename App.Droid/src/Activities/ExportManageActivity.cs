/*
 * Lists the export categories and runs the export that the picked item stands for. A click is
 * routed by the item's string resource id. Some items open their own export screen. The road item
 * goes through the road list first and finishes in OnActivityResult. The static report and cross
 * section exports run here and end in ShowExported's toast or alert. The items that export job
 * data read the active job at click time rather than keeping it.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Adapters;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.ImportExport;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// Tools > Export: the export categories; each opens the screen that exports it.
    /// </summary>
    [Activity(Label = "ExportManageActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ExportManageActivity : ExportManageBaseActivity
    {
        private ListView list;
        private ListViewTextImageAdapter listAdapter;
        /// <summary>
        /// The categories shown in the list. The adapter is built from this same list, so a click's
        /// position indexes the matching entry.
        /// </summary>
        private List<TextImage> exportListInfo;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.import_manage);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.label_rl_tools_export), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (list != null)
            {
                // Unhooking the handler stops the list from calling into this activity after it is
                // torn down.
                list.ItemClick -= list_ItemClick;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            list = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.import_manage_list);
        }

        protected override void InitFields()
        {
            // GetExportCategories decides which items appear. InitConfig passes the result to the
            // adapter.
            exportListInfo = GetExportCategories();
        }

        protected override void InitConfig()
        {
            try
            {
                // If building the adapter throws, the error is only logged and the list stays
                // without an adapter.
                listAdapter = new ListViewTextImageAdapter(this, exportListInfo);
                list.Adapter = listAdapter;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            list.ItemClick += list_ItemClick;
        }

        /// <summary>
        /// Everything but the coordinate system file, the roads and the static report exports data
        /// of the active job, so those items alert when no job is active. A road is chosen in the
        /// road list and comes back in OnActivityResult.
        /// </summary>
        private void list_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The item is identified by its text resource id rather than its position, so the
            // checks below hold whatever order the categories come in.
            int textId = exportListInfo[e.Position].textId;
            if (IsCrsItem(textId))
            {
                Intent intent = new Intent(this, typeof(ExportCoordinateSystemActivity));
                // ReorderToFront brings an existing instance of the export screen forward rather
                // than stacking a second one.
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                StartActivity(intent);
                return;
            }
            if (textId == Resource.String.trimble_road_design_rxl)
            {
                // The road list opens in view-and-select mode under main_export. The chosen road
                // comes back in OnActivityResult under that same request code.
                AtomNavMethods.StartDataRoadsActivity(this, new ViewRoadsParam() { viewRoadsType = ViewRoadsType.ViewAndSelect, typeActivity = GetType() }, AtomRequestCode.main_export);
                return;
            }
            if (IsStaticReportItem(textId))
            {
                // The report of the last static session, named after its log file.
                StaticParamPoco report = PlateauService.receiverService.GetStaticSurveyReport(true);
                // The && short-circuits, so with no report nothing is exported and
                // ShowExported(false) shows the failure alert. Otherwise the log file's base name,
                // the extension string minus its first character, and the report's SerialContent
                // are passed to the export.
                ShowExported(report != null && PlateauService.importExportService.ExportStaticSurveyReport(Path.GetFileNameWithoutExtension(report.logFile), FileExt.txt.Substring(1), report.SerialContent()).IsSuccess());
                return;
            }

            // The active job is read only after the job-free items have returned, so those items
            // work with no job open.
            var job = PlateauService.jobService.GetActiveJob();
            if (job == null)
            {
                BasePopupMethods.AlertOK(this, Resource.String.no_active_job);
                return;
            }

            if (IsSurveyDataRelatedItem(textId))
            {
                Intent intent = new Intent(this, typeof(ExportPointActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                // The export screen starts only when IntentPutExtra returns true for this item and
                // the job's coordinate system.
                if (IntentPutExtra(intent, textId, job.CoordSys))
                {
                    StartActivity(intent);
                }
            }
            else if (textId == Resource.String.trimble_jxl)
            {
                Intent intent = new Intent(this, typeof(ExportJxlActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                StartActivity(intent);
            }
            else if (textId == Resource.String.cross_section)
            {
                // The points of the job's cross sections, with their offsets from the station point.
                int srid = PlateauService.dataService.GetDataSet(job.DataSetList[0]).Srid;
                // The srid of the job's first data set is used for all of its data sets. The file
                // name is the job name, then "_CrossSection", then the csv extension minus its
                // first character.
                var exporter = new CrossSectionExporter(PlateauService.roadService.ListCrossSection(false), ItemParserFactory.Instance.GnssExportParserCrossSectionOffsetElevation);
                // The continuation runs on the UI context so it can show popups. A faulted or
                // cancelled task gives false before Result is read.
                PlateauService.importExportService.ExportCrossSectionAsync(job.Name + "_CrossSection" + FileExt.csv.Substring(1), job.DataSetList.ToArray(), srid,
                    PlateauService.coordSysService.DefaultCrs, exporter, CancellationToken.None)
                    .ContinueWith(x => ShowExported(x.Status == TaskStatus.RanToCompletion && x.Result != null), TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only a road pick that ended with Ok exports anything. A cancelled pick leaves
            // nothing to do.
            if (requestCode == AtomRequestCode.main_export && resultCode == Result.Ok)
            {
                // The road list returns the chosen road as a JSON NamePoco under NavBackKey.
                // OpenRoad loads that road, and the RXL file is named after it.
                RoadPoco road = PlateauService.roadService.OpenRoad(JsonConvert.DeserializeObject<NamePoco>(data.GetStringExtra(ConstValue.NavBackKey)));
                PlateauService.roadService.ExportRxlRoadAsync(road.Name + FileExt.rxl.Substring(1), road)
                    .ContinueWith(x => ShowExported(x.Status == TaskStatus.RanToCompletion && x.Result.IsSuccess()), TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        /// <summary>
        /// This is the common ending for every export started on this screen: a short toast on
        /// success, an OK alert on failure.
        /// </summary>
        private void ShowExported(bool success)
        {
            if (success)
            {
                BasePopupMethods.ToastShow(this, Resource.String.common_messageSave, ToastLength.Short);
            }
            else
            {
                BasePopupMethods.AlertOK(this, Resource.String.common_operation_fail);
            }
        }
    }
}
