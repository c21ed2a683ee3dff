/*
 * Shows the active job's DXF background maps in a list and lets the user import, view, modify,
 * reorient, delete and reorder them. InitConfig loads the job and fills BackgroundMapInfoItems
 * from an asynchronous geometry count. Each display item sits at the same index as its entry in
 * jobPoco.DxfConfigurations, and every edit changes both lists at that index before the job is
 * saved. Child activities hand back an edited DxfConfiguration as JSON, which OnActivityResult
 * writes into the job. Any change sets notifyMap, so Close reports Ok to the calling activity.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Trimble.Ems.Definition;
using App.Droid.Adapters;
using App.Droid.Utils;
using Services.Pcl.Poco;
using Newtonsoft.Json;
using Base.Droid.Utils;
using System.Linq;
using Trimble.Ems.Cross;
using App.Droid.Methods;
using System.Threading.Tasks;
using Android.Content;
using Services.Pcl.Utils;
using Android.OS;
using Base.Droid.CustomViews;
using Base.Droid.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "BackgroundMapManageActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class BackgroundMapManageActivity : AtomBaseActivity
    {
        #region Controls

        /// <summary>
        /// List that shows one row per background map, in the same order as
        /// jobPoco.DxfConfigurations.
        /// </summary>
        private ListView backgroundMapTable;

        #endregion

        #region Properties

        /// <summary>
        /// Display rows shown by the adapter; element i describes jobPoco.DxfConfigurations[i], so
        /// both lists must always be changed together.
        /// </summary>
        public List<BackgroundMapInfo> BackgroundMapInfoItems { get; set; }

        #endregion

        #region Vars

        /// <summary>
        /// Adapter bound to BackgroundMapInfoItems; it only redraws after NotifyDataSetChanged is
        /// called.
        /// </summary>
        private ListViewBackgroundMapAdapter backgroundMapTableAdapter;
        /// <summary>
        /// Active job loaded in InitConfig; its DxfConfigurations list is the stored data behind
        /// the table.
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// Navigation parameter read from the starting intent; Close uses its typeActivity to build
        /// the result intent.
        /// </summary>
        private ActivityNavParam backgroundMapManageParam;
        /// <summary>
        /// Loading dialog shown while geometry counts are fetched and dismissed in the task
        /// continuation.
        /// </summary>
        private ProgressDialogView progress;
        /// <summary>
        /// Row last clicked or long-clicked, saved so OnActivityResult knows which configuration a
        /// modify or orientation result replaces.
        /// </summary>
        private int indexSelected;
        /// <summary>
        /// Set whenever the set of maps or their settings change, so Close returns Ok and the
        /// caller can refresh its map.
        /// </summary>
        bool notifyMap = false;

        #endregion

        #region Overrides

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.act_background_map_manage);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.background_map), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void Initialize()
        {
            // The caller must put a JSON ActivityNavParam under NavToKey; without it,
            // backgroundMapManageParam is null and Close fails when notifyMap is set.
            backgroundMapManageParam = JsonConvert.DeserializeObject<ActivityNavParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            if (ActionBar != null)
            {
                // Adds a single action-bar button that opens the DXF import flow through New.
                actions = new List<CustomViewAction> { new CustomViewAction(Resource.Drawable.import_dxf, New) };
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.actionbar_custom_image, actions);
            }
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
            if (null != backgroundMapTable)
            {
                // Only the long-click handler is detached here; ItemClick stays attached.
                backgroundMapTable.ItemLongClick -= BackgroundMapTable_ItemLongClick;
            }
        }

        protected override void DestroyObjects()
        {
            if (null != backgroundMapTableAdapter)
            {
                // Releases the adapter's resources and closes the progress dialog so no window
                // outlives the activity.
                backgroundMapTableAdapter.DisposeAdapter();
            }
            if (null != progress)
            {
                progress.Dismiss();
            }
        }

        protected override void FindViews()
        {
            backgroundMapTable = viewList.FindViewById<ListView>(this, Resource.Id.background_map_table);
        }

        protected override void InitFields()
        {
            // One loading dialog is created here and reused by InitConfig and OnActivityResult.
            progress = new ProgressDialogView(this, Resource.String.loading, true, false, null, false, false, 100, 1);
        }

        /// <summary>
        /// Relies on backgroundMapTable and progress already being set, because it binds the
        /// adapter to the list and shows the dialog.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                // With no active job, the adapter is never created and the list stays without
                // data.
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (null != jobPoco)
                {
                    // The adapter is bound to an empty list first; rows appear when the count task
                    // finishes and the list is filled.
                    BackgroundMapInfoItems = new List<BackgroundMapInfo>();
                    backgroundMapTableAdapter = new ListViewBackgroundMapAdapter(this, BackgroundMapInfoItems);
                    backgroundMapTable.Adapter = backgroundMapTableAdapter;
                    // Requests one geometry count per dataset id, in DxfConfigurations order. The
                    // continuation runs on the captured UI synchronization context, so it can
                    // touch the adapter safely.
                    PlateauService.dataService.ListGeometryCountOfDataSetAsync(jobPoco.DxfConfigurations.Select(x => x.dataSetId).ToList(), AtomMiscMethods.IsDataOrderDesending()).ContinueWith(x =>
                    {
                        // The dialog is dismissed whatever the outcome; on failure or an empty
                        // result, the table simply stays empty.
                        progress.Dismiss();
                        if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
                        {
                            // Pairs each configuration with x.Result[i] by position, so the result
                            // must hold at least one count per configuration and keep their order.
                            // For example, three configurations read counts 0, 1 and 2.
                            for (int i = 0; i < jobPoco.DxfConfigurations.Count; i++)
                            {
                                BackgroundMapInfoItems.Add(new BackgroundMapInfo() { DatasetId = jobPoco.DxfConfigurations[i].dataSetId, Name = jobPoco.DxfConfigurations[i].name, ElementsNumber = x.Result[i], Visibility = jobPoco.DxfConfigurations[i].visibility });
                            }
                            backgroundMapTableAdapter.NotifyDataSetChanged();
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                    // The dialog is shown after the task starts; the continuation is queued on the
                    // UI context, so it normally runs only after this line.
                    progress.Show();
                }
            }
            catch (Exception e)
            {
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            backgroundMapTable.ItemClick += BackgroundMapTable_ItemClick;
            backgroundMapTable.ItemLongClick += BackgroundMapTable_ItemLongClick;
        }

        private void BackgroundMapTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // Remembered so a later result can find this row, even though this VIEW navigation
                // is not started for a result.
                indexSelected = e.Position;
                Intent intent = new Intent(this, typeof(DxfPropertiesActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                // VIEW mode opens the configuration read-only; typeActivity tells the properties
                // screen which activity opened it.
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new DxfPropertiesParam() { type = OperationType.VIEW, dxfConfiguration = jobPoco.DxfConfigurations[e.Position], typeActivity = GetType() }));
                StartActivity(intent);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void BackgroundMapTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                // Stored before the popup opens, because OnActivityResult uses indexSelected after
                // modify or orientation returns. The delegates themselves capture e.Position.
                indexSelected = e.Position;
                // The five labels map by position to the five delegates below: adjust orientation,
                // modify, delete, move up, move down.
                BasePopupMethods.AlertSelect(this, new List<string>() { Resources.GetString(Resource.String.adjust_orientation), Resources.GetString(Resource.String.modify_dxf), Resources.GetString(Resource.String.delete), Resources.GetString(Resource.String.move_up), Resources.GetString(Resource.String.move_down) }, new List<Action>()
                {
                    delegate
                    {
                        try
                        {
                            Intent intent = new Intent(this, typeof(DxfAdjustOrientationActivity));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new DxfAdjustOrientationParam() { typeActivity = GetType(), dxfConfiguration = jobPoco.DxfConfigurations[e.Position] }));
                            // The request code sends the returned configuration to the replace
                            // branch of OnActivityResult.
                            StartActivityForResult(intent, AtomRequestCode.dxf_background_map_adjust_orientation);
                        }
                        catch (Exception ex)
                        {
                            this.Logger().Error(ex.ToString());
                        }
                    },
                    delegate
                    {
                        try
                        {
                            Intent intent = new Intent(this, typeof(DxfPropertiesActivity));
                            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                            // UPDATE mode lets the properties screen edit the configuration and
                            // return it as a result.
                            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new DxfPropertiesParam() { type = OperationType.UPDATE, dxfConfiguration = jobPoco.DxfConfigurations[e.Position], typeActivity = GetType() }));
                            StartActivityForResult(intent, AtomRequestCode.dxf_background_map_modify_dxf);
                        }
                        catch (Exception ex)
                        {
                            this.Logger().Error(ex.ToString());
                        }
                    },
                    delegate
                    {
                        try
                        {
                            // Removes the main dataset and its features first. Only if that
                            // succeeds is the adjusted dataset removed and the entry dropped from
                            // the job.
                            if (PlateauService.dataService.DeleteDataSetWithFeatures(jobPoco.DxfConfigurations[e.Position].dataSetId))
                            {
                                PlateauService.dataService.DeleteDataSetWithFeatures(jobPoco.DxfConfigurations[e.Position].dataSetIdAdjust);
                                jobPoco.DxfConfigurations.RemoveAt(e.Position);
                                // When the save fails, an error is shown, but the in-memory lists
                                // are still updated below, so the table matches jobPoco rather
                                // than the database.
                                if (!PlateauService.jobService.Save(jobPoco).Status.IsSuccess())
                                {
                                    BasePopupMethods.AlertOK(this, Resource.String.database_error);
                                }
                                // Removes the same index from the display list, keeping it aligned
                                // with DxfConfigurations.
                                BackgroundMapInfoItems.RemoveAt(e.Position);
                                backgroundMapTableAdapter.NotifyDataSetChanged();
                                BasePopupMethods.ToastShow(this, Resource.String.deleted, ToastLength.Short);
                                notifyMap = true;
                            }
                            else
                            {
                                BasePopupMethods.AlertOK(this, Resource.String.dataset_doesnt_exists);
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Logger().Error(ex.ToString());
                        }
                    },
                    delegate
                    {
                        try
                        {
                            // The first row cannot move up. Example with [A,B,C,D] and C at 2:
                            // Insert at 1 gives [A,C,B,C,D], then RemoveAt 3 drops the old C,
                            // giving [A,C,B,D].
                            if (e.Position != 0)
                            {
                                jobPoco.DxfConfigurations.Insert((e.Position - 1), jobPoco.DxfConfigurations[e.Position]);
                                jobPoco.DxfConfigurations.RemoveAt((e.Position + 1));
                                // The save result is not checked here, unlike delete.
                                PlateauService.jobService.Save(jobPoco);
                                // The same insert-then-remove is applied to the display list so
                                // both stay at the same indices.
                                BackgroundMapInfoItems.Insert((e.Position - 1), BackgroundMapInfoItems[e.Position]);
                                BackgroundMapInfoItems.RemoveAt((e.Position + 1));
                                backgroundMapTableAdapter.NotifyDataSetChanged();
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Logger().Error(ex.ToString());
                        }
                    },
                    delegate
                    {
                        try
                        {
                            // The last row cannot move down. Example with [A,B,C,D] and B at 1:
                            // Insert at 3 gives [A,B,C,B,D], then RemoveAt 1 drops the old B,
                            // giving [A,C,B,D].
                            if (e.Position != jobPoco.DxfConfigurations.Count - 1)
                            {
                                jobPoco.DxfConfigurations.Insert((e.Position + 2), jobPoco.DxfConfigurations[e.Position]);
                                jobPoco.DxfConfigurations.RemoveAt(e.Position);
                                PlateauService.jobService.Save(jobPoco);
                                // Mirrors the reorder on the display list so both stay aligned.
                                BackgroundMapInfoItems.Insert((e.Position + 2), BackgroundMapInfoItems[e.Position]);
                                BackgroundMapInfoItems.RemoveAt(e.Position);
                                backgroundMapTableAdapter.NotifyDataSetChanged();
                            }
                        }
                        catch (Exception ex)
                        {
                            this.Logger().Error(ex.ToString());
                        }
                    }
                }, Resources.GetString(Resource.String.what_like_to_do), null);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void New(object sender, EventArgs e)
        {
            // Importing is refused when there is no job, or when the job's coordinate system fails
            // both checks; either check passing is enough to continue.
            if (jobPoco == null || (jobPoco != null && !AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys) && !AtomValidateMethods.IsGridScale(jobPoco.CoordSys)))
            {
                BasePopupMethods.AlertOK(this, Resource.String.coord_sys_undefined);
            }
            else
            {
                Intent intent = new Intent(this, typeof(ImportDxfActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                // isNeedResult asks the import screen to return the new DxfConfiguration instead
                // of finishing alone.
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ImportDxfParam() { isNeedResult = true, typeActivity = GetType() }));
                StartActivityForResult(intent, AtomRequestCode.dxf_background_map_import_dxf);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                if (requestCode == AtomRequestCode.dxf_background_map_import_dxf)
                {
                    if (resultCode == Result.Ok)
                    {
                        // The import screen returns the new configuration as JSON under
                        // NavBackKey.
                        DxfConfiguration dxfConfiguration = JsonConvert.DeserializeObject<DxfConfiguration>(data.GetStringExtra(ConstValue.NavBackKey));
                        jobPoco.DxfConfigurations.Add(dxfConfiguration);
                        // The configuration is appended and saved before its count is known, so
                        // the job already holds it even if the count task fails.
                        PlateauService.jobService.Save(jobPoco);
                        // Uses the single-dataset overload, whose result is one count for this new
                        // row.
                        PlateauService.dataService.ListGeometryCountOfDataSetAsync(dxfConfiguration.dataSetId, AtomMiscMethods.IsDataOrderDesending()).ContinueWith(x =>
                        {
                            progress.Dismiss();
                            if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion)
                            {
                                // Appended at the end, matching the Add to DxfConfigurations, so
                                // the indices stay aligned.
                                BackgroundMapInfoItems.Add(new BackgroundMapInfo() { DatasetId = dxfConfiguration.dataSetId, Name = dxfConfiguration.name, ElementsNumber = x.Result, Visibility = dxfConfiguration.visibility });
                                backgroundMapTableAdapter.NotifyDataSetChanged();
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());
                        progress.Show();
                        // Set right away, without waiting for the count, because the job has
                        // already changed.
                        notifyMap = true;
                    }
                }
                else if ((requestCode == AtomRequestCode.dxf_background_map_modify_dxf || requestCode == AtomRequestCode.dxf_background_map_adjust_orientation) && resultCode == Result.Ok)
                {
                    DxfConfiguration dxfConfiguration = JsonConvert.DeserializeObject<DxfConfiguration>(data.GetStringExtra(ConstValue.NavBackKey));
                    // Replaces the configuration at the row saved by the long click. If the list
                    // changed in between, a different row would be overwritten.
                    jobPoco.DxfConfigurations[indexSelected] = dxfConfiguration;
                    PlateauService.jobService.Save(jobPoco);
                    notifyMap = true;
                    // Only Visibility is copied to the display row; its name and element count
                    // stay as they were.
                    BackgroundMapInfoItems[indexSelected].Visibility = dxfConfiguration.visibility;
                    backgroundMapTableAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception e)
            {
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                this.Logger().Error(e.ToString());
            }
        }

        public override void Close()
        {
            if (notifyMap)
            {
                // The result intent is built for the caller's typeActivity; with no change, no
                // result is set here.
                SetResult(Result.Ok, new Intent(this, backgroundMapManageParam.typeActivity));
            }
            base.Close();
        }

        #endregion
    }
}
