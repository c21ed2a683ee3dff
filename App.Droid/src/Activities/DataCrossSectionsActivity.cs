/*
 * Lists the road service's cross sections and lets the user pick one or delete one. Initialize
 * decodes the navigation parameter from the intent, and FindViews has to run before InitConfig,
 * which binds the list into crossSectionTable. A tap returns the chosen section to the calling
 * activity, but only in ViewAndSelect mode. A long press offers Delete: after confirmation a
 * background task deletes the section's station, left and right points. A UI-thread continuation
 * then removes the section from the road service, the shared crossSections list and the adapter.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Adapters;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using System;
using Trimble.Ems.Cross;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace App.Droid.Activities
{
    /// <summary>
    /// The activity is locked to portrait, and the listed configuration changes are handled in
    /// place, so Android does not recreate the activity and the loaded list is kept.
    /// </summary>
    [Activity(Label = "DataCrossSectionsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Locale | ConfigChanges.LayoutDirection | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class DataCrossSectionsActivity : AtomBaseActivity
    {
        ListView crossSectionTable;
        ListViewCrossSectionListAdapter crossSectionTableAdapter;
        /// <summary>
        /// This list is shared with the adapter, and event positions index into it, so any removal
        /// must be followed by NotifyDataSetChanged to keep the rows and the data aligned.
        /// </summary>
        List<CrossSectionPoco> crossSections;
        /// <summary>
        /// Decoded in Initialize; it decides whether a tap returns a selection and which activity
        /// the result intent targets.
        /// </summary>
        ViewCrossSectionsParam param;
        /// <summary>
        /// Shown while points are being deleted and dismissed when the delete task ends or the
        /// activity is torn down.
        /// </summary>
        ProgressDialogView progressDelete;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.DataCrossSectionsData);
        }

        protected override void Initialize()
        {
            if(ActionBar != null)
            {
                // The title carries the active job, or null when no job is open.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.CuttingSectionDataView_Title), PlateauService.jobService.ActiveJob == null ? null : PlateauService.jobService.ActiveJob);
            }

            // param is set here, before base.Initialize, so it is ready before the item handlers
            // that read it are attached.
            param = JsonConvert.DeserializeObject<ViewCrossSectionsParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            base.Initialize();
        }

        /// <summary>
        /// The null check covers teardown before FindViews has found the list; this removes the
        /// handlers that InitViews attached.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (crossSectionTable != null)
            {
                crossSectionTable.ItemClick -= crossSectionTable_ItemClick;
                crossSectionTable.ItemLongClick -= crossSectionTable_ItemLongClick;
            }
        }

        /// <summary>
        /// Dismissing here keeps the dialog from outliving the activity.
        /// </summary>
        protected override void DestroyObjects()
        {
            if(progressDelete != null)
            {
                progressDelete.Dismiss();
            }
        }

        protected override void FindViews()
        {
            crossSectionTable = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.v_cross_sections_list);
        }

        protected override void InitFields()
        {
            // Starting with an empty list means a failed load in InitConfig leaves crossSections
            // empty rather than null.
            crossSections = new List<CrossSectionPoco>();
            progressDelete = new ProgressDialogView(this, Resource.String.ProgressDialog_Message_Deleting, true, false, null, false, false);
        }

        protected override void InitConfig()
        {
            try
            {
                // list
                crossSections = PlateauService.roadService.ListCrossSection(AtomMiscMethods.IsDataOrderDesending()).ToList();
                crossSectionTableAdapter = new ListViewCrossSectionListAdapter(this, crossSections);
                crossSectionTable.Adapter = crossSectionTableAdapter;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            crossSectionTable.ItemClick += crossSectionTable_ItemClick;
            crossSectionTable.ItemLongClick += crossSectionTable_ItemLongClick;
        }

        void crossSectionTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Taps in any other mode do nothing.
            if (param.viewCrossSectionsType == ViewCrossSectionsType.ViewAndSelect)
            {
                var backIntent = new Intent(this, param.typeActivity);
                // The tapped section travels back as JSON under NavBackKey.
                backIntent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(crossSections[e.Position]));
                SetResult(Result.Ok, backIntent);
                Close();
            }
        }

        void crossSectionTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // The popup has a single entry, and each action is paired with its text by index.
            List<string> popupText = new List<string>();
            popupText.Add(Resources.GetString(Resource.String.Common_Delete));
            List<Action> popupAction = new List<Action>();
            popupAction.Add(() =>
            {
                BasePopupMethods.AlertConfirm(this, Resource.String.AppName, Resource.String.PointDataView_Message_DeletePointQuestion, () =>
                {
                    // The points are deleted off the UI thread, and the progress dialog is shown
                    // just after the task starts.
                    Task.Factory.StartNew(() =>
                    {
                        // A section may have no station point, and a point may already be gone.
                        if (crossSections[e.Position].StationPoint != null)
                        {
                            PlateauService.dataService.DeleteGeometry(crossSections[e.Position].StationPoint.Id, crossSections[e.Position].StationPoint.DataSetId);
                        }
                        foreach (NamePoco np in crossSections[e.Position].LeftPoints)
                        {
                            // When GetPoint finds nothing, 0 is passed as the data set id.
                            PlateauService.dataService.DeleteGeometry(np.Id, PlateauService.dataService.GetPoint(np.Id)?.DataSetId ?? 0);
                        }
                        foreach(NamePoco np in crossSections[e.Position].RightPoints)
                        {
                            PlateauService.dataService.DeleteGeometry(np.Id, PlateauService.dataService.GetPoint(np.Id)?.DataSetId ?? 0);
                        }       
                    }).ContinueWith(task =>
                    {
                        // The dialog is dismissed whether the task succeeded or failed.
                        progressDelete.Dismiss();
                        // A failure is only logged, so the section stays both in the road service
                        // and on screen.
                        if (task.IsFaulted)
                        {
                            this.Logger().Error(task.Exception.ToString());
                            return;
                        }
                        // This continuation runs on the captured UI context, so the list and
                        // adapter change on the thread that owns them, and the section record is
                        // removed only after its points are gone.
                        PlateauService.roadService.DeleteCrossSection(crossSections[e.Position]);
                        crossSections.RemoveAt(e.Position);
                        crossSectionTableAdapter.NotifyDataSetChanged();
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());   
                    progressDelete.Show();

                    return true;
                });
            });
            BasePopupMethods.AlertSelect(this, popupText, popupAction, Resources.GetString(Resource.String.Popup_Common_MenuTitle), null);
        }
    }
}
