using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Adapters;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System;
using System.Collections.Generic;
using Trimble.Ems.Cross;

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
            exportListInfo = GetExportCategories();
        }

        protected override void InitConfig()
        {
            try
            {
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
        /// Everything but the coordinate system file exports data of the active job, so those
        /// items alert when no job is active.
        /// </summary>
        private void list_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int textId = exportListInfo[e.Position].textId;
            if (IsCrsItem(textId))
            {
                Intent intent = new Intent(this, typeof(ExportCoordinateSystemActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                StartActivity(intent);
                return;
            }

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
        }
    }
}
