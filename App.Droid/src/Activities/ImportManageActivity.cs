/*
 * Shows the list of import categories in a list view and opens the matching import screen when an
 * item is tapped. Point and DXF imports first require an active job and alert when there is none.
 * Coordinate-system, JobXML and road-design imports open directly. Each launch sets
 * ReorderToFront, so an import screen already in the back stack is brought forward instead of
 * stacked again. The action bar also carries an instrument panel, created when the menu is built
 * and disposed during teardown.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Base.Droid.Adapters;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System;
using System.Collections.Generic;
using Trimble.Ems.Cross;
using Android.Content;
using App.Droid.Methods;
using Android.Support.V4.Content;
using Android;
using static Android.Manifest;
using Android.Support.V4.App;
using Trimble.Ems.Definition;
using App.Droid.Utils;
using Newtonsoft.Json;

namespace App.Droid.Activities
{
    [Activity(Label = "ImportManageActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class ImportManageActivity : ImportManageBaseActivity
    {
        private ListView list;
        private ListViewTextImageAdapter listAdapter;
        /// <summary>
        /// Item positions index this same list, because the adapter in InitConfig is built from it.
        /// </summary>
        private List<TextImage> addListInfo;
        private InstrumentPanelBase instrumentPanel;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.import_manage);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.actionbar_import_manage), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (list != null)
            {
                list.ItemClick -= list_ItemClick;
            }
        }

        // The instrument panel is built in the action bar's menu, as Android makes the menu.
        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            // The panel gets the decimal separator of the current locale, for example a comma
            // where 1.5 is written 1,5, along with Finish as its close action.
            instrumentPanel = AtomActionBarMethods.GetInstrumentPanel(PlateauService.utilService.GetInstrumentType(), MenuInflater, menu, this, Finish, ((Java.Text.DecimalFormat)Java.Text.NumberFormat.GetInstance(Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator);
            return base.OnCreateOptionsMenu(menu);
        }

        protected override void DestroyObjects()
        {
            // The panel exists only after the menu was created, hence the null check.
            if (instrumentPanel != null)
            {
                instrumentPanel.Dispose();
            }
        }

        protected override void FindViews()
        {
            list = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.import_manage_list);
        }

        protected override void InitFields()
        {
            addListInfo = GetImportCategories();
        }

        protected override void InitConfig()
        {
            try
            {
                listAdapter = new ListViewTextImageAdapter(this, addListInfo);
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

        private void list_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // A tap on a category that matches none of the branches below does nothing.
            if (IsPoint(addListInfo[e.Position].textId))
            {
                // With no active job, point data has nowhere to go, so the screen is not opened.
                if (PlateauService.jobService.GetActiveJob() == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.gcs900_import_point_null);
                }
                else
                {
                    Intent intent = new Intent(this, typeof(ImportPointActivity));
                    intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                    StartActivity(intent);
                }
            }
            else if (addListInfo[e.Position].textId == Resource.String.auto_cad_dxf)
            {
                if (PlateauService.jobService.GetActiveJob() == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.gcs900_import_point_null);
                }
                else
                {
                    Intent intent = new Intent(this, typeof(ImportDxfActivity));
                    intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                    // The DXF screen receives its settings as JSON under the navigation key: it is
                    // told no result is needed and which activity launched it.
                    intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey,JsonConvert.SerializeObject(new ImportDxfParam() { isNeedResult = false, typeActivity = this.GetType()}));
                    StartActivity(intent);
                }
            }
            else if (IsScs(addListInfo[e.Position].textId))
            {
                // Coordinate-system import needs no active job.
                Intent intent = new Intent(this, typeof(ImportCoordinateSystemActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                StartActivity(intent);
            }
            else if (addListInfo[e.Position].textId == Resource.String.trimble_jxl)
            {
                // JobXML import creates its own job, so it is opened without checking for an
                // active one.
                Intent intent = new Intent(this, typeof(ImportJxlActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                StartActivity(intent);
            }
            else if (addListInfo[e.Position].textId == Resource.String.trimble_road_design_rxl)
            {
                Intent intent = new Intent(this, typeof(ImportRxlActivity));
                intent.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.NewTask);
                StartActivity(intent);
            }  
        }
    }
}
