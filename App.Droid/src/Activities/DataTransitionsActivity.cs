/*
 * Two list screens for the active job: one for its transitions and one for its arcs. Each reads a
 * JSON navigation parameter from the launching intent, looks up the job, and loads that job's
 * items asynchronously behind a progress dialog. The loaded list then backs a ListView. In the
 * select mode of the parameter, tapping a row sends the serialized item back as the activity
 * result. Long-pressing a row offers a confirmed delete that removes the item from the list only
 * after the data service reports success.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Adapters;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// The listed configuration changes are handled by the activity itself, so Android does not
    /// recreate it on locale, keyboard, orientation, screen size or layout direction changes; the
    /// loaded list and any open dialog survive them.
    /// </summary>
    [Activity(Label = "DataTransitionsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class DataTransitionsActivity : AtomBaseActivity
    {
        #region Fields

        private ListView transitionTable;
        /// <summary>
        /// Created only when the load returns at least one transition; it stays null for an empty
        /// job or a failed load.
        /// </summary>
        private ListViewTransitionListAdapter transitionTableAdapter;

        private JobPoco jobPoco;
        /// <summary>
        /// Backing list shared with the adapter: the adapter is given this same list, so RemoveAt
        /// followed by NotifyDataSetChanged updates the rows in place.
        /// </summary>
        private List<TransitionPoco> transtions;

        /// <summary>
        /// The progress dialog is shown while the list loads; progressDelete is shown while a
        /// delete request runs.
        /// </summary>
        private ProgressDialogView progress;
        private ProgressDialogView progressDelete;

        /// <summary>
        /// Carries the job to show, the view mode, and the activity type used to build the result
        /// intent; it is filled from the launching intent in Initialize.
        /// </summary>
        private ViewTransitionsParam transitionParam;

        #endregion

        #region Property Methods

        #endregion

        #region Ovveride Methods

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ListView);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.data_transitions_title), PlateauService.jobService.ActiveJob);

            // The extra under ConstValue.NavToKey must hold a serialized ViewTransitionsParam; it
            // is assigned before base.Initialize is called because InitConfig and the click
            // handlers read it.
            this.transitionParam = JsonConvert.DeserializeObject<ViewTransitionsParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));
            
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
            // This guard covers a transitionTable that was never found, so unhooking cannot throw.
            if (transitionTable != null)
            {
                transitionTable.ItemClick -= transitionTable_ItemClick;
                transitionTable.ItemLongClick -= transitionTable_ItemLongClick;
            }
        }

        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }

            if (progressDelete != null)
            {
                progressDelete.Dismiss();
            }
        }

        protected override void FindViews()
        {
            transitionTable = BaseViewMethods.FindViewById<ListView>(this.viewList, this, Resource.Id.TransitionList);
        }

        protected override void InitFields()
        {
            this.progress = new ProgressDialogView(this, Resource.String.open_header, true);
            this.progressDelete = new ProgressDialogView(this, Resource.String.delete_header, true);
            transtions = new List<TransitionPoco>();
        }

        /// <summary>
        /// The list is cleared first so a repeated call does not append a second copy of the
        /// transitions. If the job lookup returns null, no load starts and no progress dialog
        /// appears.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {

                transtions.Clear();
                jobPoco = PlateauService.jobService.GetJobInfo(transitionParam.jobPoco);

                if (jobPoco != null)
                {
                    // Offset 0 with a count of ServiceConst.MaxGeoObj asks for every transition of
                    // the job in one page. The sort direction comes from the user's data order
                    // setting.
                    var t = PlateauService.dataService.ListTransitionsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, FeatureFlag.All, FeatureSourceType.All, 0, ServiceConst.MaxGeoObj)
                        .ContinueWith((x) =>
                        {
                            // The continuation is scheduled on the current synchronization
                            // context, so when InitConfig runs on the UI thread this Dismiss
                            // cannot run before the progress.Show below it.
                            progress.Dismiss();
                            // Faulted, cancelled, null or empty results all leave the ListView
                            // without an adapter, so an empty job shows no rows and produces no
                            // clicks.
                            if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
                            {
                                transtions.AddRange(x.Result);
                                transitionTableAdapter = new ListViewTransitionListAdapter(this, transtions);

                                this.transitionTable.Adapter = transitionTableAdapter;
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());

                    progress.Show();
                }
            }
            catch (Exception e)
            {
                // The catch covers only exceptions thrown while starting the request. An error
                // inside the task is not rethrown here; it only fails the RanToCompletion check in
                // the continuation.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }

                this.Logger().Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            transitionTable.ItemClick += transitionTable_ItemClick;
            transitionTable.ItemLongClick += transitionTable_ItemLongClick;
        }

        #region EventHandler
        /// <summary>
        /// A tap does something only in ViewAndSelect mode; in any other mode it is ignored.
        /// </summary>
        private void transitionTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (transitionParam.viewTransitionsType == ViewTransitionsType.ViewAndSelect)
            {
                Android.Content.Intent returnIntent = new Android.Content.Intent(this, this.transitionParam.typeActivity);
                // e.Position indexes transtions directly, because the adapter was built over that
                // same list. The caller reads the chosen transition as JSON under
                // ConstValue.NavBackKey.
                returnIntent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(this.transtions[e.Position]));
                SetResult(Result.Ok, returnIntent);

                this.Close();
            }
        }

        /// <summary>
        /// A long press opens a one-option menu; choosing Delete asks for confirmation before the
        /// geometry is deleted through the data service.
        /// </summary>
        private void transitionTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            List<string> optionNames = new List<string> { this.Resources.GetString(Resource.String.btn_del) };
            // optionMethods is matched to optionNames by index, so the single action here belongs
            // to the btn_del label.
            List<Action> optionMethods = new List<Action> { 
                () => BasePopupMethods.AlertConfirm(this, Resource.String.error_header, Resource.String.confirm_delete_trasition, () =>
                {
                    try
                    {
                        // The row is deleted through DeleteGeometryAsync using the position
                        // captured when the long press happened.
                        PlateauService.dataService.DeleteGeometryAsync(this.transtions[e.Position]).ContinueWith(
                            (t) =>
                            {
                                progressDelete.Dismiss();

                                // The row is removed locally only when the task completes and the
                                // returned status reports success, so a failed delete leaves the
                                // list unchanged.
                                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion && t.Result.Status.IsSuccess())
                                {
                                    transtions.RemoveAt(e.Position);
                                    transitionTableAdapter.NotifyDataSetChanged();
                                }
                            },
                            TaskScheduler.FromCurrentSynchronizationContext());
                        // Show is called after the continuation is attached; as with loading, the
                        // Dismiss in the continuation runs later on the same context.
                        progressDelete.Show();
                    }
                    catch (Exception ex)
                    {
                        if (progressDelete.IsShowing)
                        {
                            progressDelete.Dismiss();
                        }

                        this.Logger().Error(ex.ToString());
                    }

                    return true;
                })
            };
            // The null final argument is passed as given to AlertSelect.
            BasePopupMethods.AlertSelect(this, optionNames, optionMethods, this.Resources.GetString(Resource.String.menu_title), null);
        }
        #endregion

        #endregion

        #region Methods

        #endregion
    }

    /// <summary>
    /// This activity mirrors DataTransitionsActivity but for arcs: it uses the ArcListView layout,
    /// the ArcList view, ViewArcsParam and ListViewArcListAdapter.
    /// </summary>
    [Activity(Label = "DataArcsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class DataArcsActivity : AtomBaseActivity
    {
        #region Fields

        private ListView arcTable;
        /// <summary>
        /// Created only when the arc load returns at least one arc; it stays null otherwise.
        /// </summary>
        private ListViewArcListAdapter arcTableAdapter;
        
        private JobPoco jobPoco;
        /// <summary>
        /// Backing list shared with arcTableAdapter, so removing an arc here and notifying the
        /// adapter updates the rows.
        /// </summary>
        private List<ArcPoco> arcs;

        private ProgressDialogView progress;
        private ProgressDialogView progressDelete;

        private ViewArcsParam arcsParam;

        #endregion

        #region Property Methods

        #endregion

        #region Ovveride Methods

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ArcListView);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.data_arcs_title), PlateauService.jobService.ActiveJob);

            // The NavToKey extra must hold a serialized ViewArcsParam; it is set before
            // base.Initialize is called because InitConfig and the handlers use it.
            this.arcsParam = JsonConvert.DeserializeObject<ViewArcsParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));
            
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
            if (arcTable != null)
            {
                arcTable.ItemClick -= arcTable_ItemClick;
                arcTable.ItemLongClick -= arcTable_ItemLongClick;
            }
        }

        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }

            if (progressDelete != null)
            {
                progressDelete.Dismiss();
            }
        }

        protected override void FindViews()
        {
            arcTable = BaseViewMethods.FindViewById<ListView>(this.viewList, this, Resource.Id.ArcList);
        }

        protected override void InitFields()
        {
            this.progress = new ProgressDialogView(this, Resource.String.open_header, true);
            this.progressDelete = new ProgressDialogView(this, Resource.String.delete_header, true);
            arcs = new List<ArcPoco>();
        }

        protected override void InitConfig()
        {
            try
            {
                // The list is cleared before reloading so a repeated call does not duplicate arcs.
                arcs.Clear();
                jobPoco = PlateauService.jobService.GetJobInfo(arcsParam.jobPoco);

                if (jobPoco != null)
                {
                    // The request uses the same paging and sorting as the transition load: offset
                    // 0, up to ServiceConst.MaxGeoObj items, and ordering from the data order
                    // setting.
                    var t = PlateauService.dataService.ListArcsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, FeatureFlag.All, FeatureSourceType.All, 0, ServiceConst.MaxGeoObj)
                        .ContinueWith((x) =>
                        {
                            progress.Dismiss();
                            // If the arc load fails, is cancelled, or returns nothing, no adapter
                            // is set and the list stays empty.
                            if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
                            {
                                arcs.AddRange(x.Result);
                                arcTableAdapter = new ListViewArcListAdapter(this, arcs);

                                this.arcTable.Adapter = arcTableAdapter;
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());

                    progress.Show();
                }
            }
            catch (Exception e)
            {
                // Only exceptions raised while starting the request reach this catch. The progress
                // dialog is dismissed if it is showing, and the error is logged.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }

                this.Logger().Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            arcTable.ItemClick += arcTable_ItemClick;
            arcTable.ItemLongClick += arcTable_ItemLongClick;
        }

        #region EventHandler
        private void arcTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Selection returns a result only in ViewArcsType.ViewAndSelect mode.
            if (arcsParam.viewArcsType == ViewArcsType.ViewAndSelect)
            {
                Android.Content.Intent returnIntent = new Android.Content.Intent(this, this.arcsParam.typeActivity);
                // The chosen arc is serialized under ConstValue.NavBackKey for the activity that
                // started this one.
                returnIntent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(this.arcs[e.Position]));
                SetResult(Result.Ok, returnIntent);

                this.Close();
            }
        }

        /// <summary>
        /// A long press offers the same confirmed delete as for transitions, but with the
        /// confirm_delete_arc message.
        /// </summary>
        private void arcTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            List<string> optionNames = new List<string> { this.Resources.GetString(Resource.String.btn_del) };
            List<Action> optionMethods = new List<Action> { 
                () => BasePopupMethods.AlertConfirm(this, Resource.String.error_header, Resource.String.confirm_delete_arc, () =>
                {
                    try
                    {
                        PlateauService.dataService.DeleteGeometryAsync(this.arcs[e.Position]).ContinueWith(
                            (t) =>
                            {
                                progressDelete.Dismiss();

                                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion && t.Result.Status.IsSuccess())
                                {
                                    // The arc is removed only after the service reports success;
                                    // arcTableAdapter then redraws from the shortened list.
                                    arcs.RemoveAt(e.Position);
                                    arcTableAdapter.NotifyDataSetChanged();
                                }
                            },
                            TaskScheduler.FromCurrentSynchronizationContext());
                        progressDelete.Show();
                    }
                    catch (Exception ex)
                    {
                        // Exceptions raised while starting the delete close progressDelete and are
                        // logged, and the arc stays in the list.
                        if (progressDelete.IsShowing)
                        {
                            progressDelete.Dismiss();
                        }

                        this.Logger().Error(ex.ToString());
                    }

                    return true;
                })
            };
            BasePopupMethods.AlertSelect(this, optionNames, optionMethods, this.Resources.GetString(Resource.String.menu_title), null);
        }
        #endregion

        #endregion

        #region Methods

        #endregion
    }
}
