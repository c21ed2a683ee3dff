/*
 * Shows the lines of one job in a list, and lets the user pick one to return to the calling
 * activity or delete one after confirmation. The navigation parameter read from the intent in
 * Initialize decides which job is listed and whether a tap selects. InitConfig fetches the job's
 * lines asynchronously and then, on the UI thread, wraps each line in a LineCheck and binds them
 * through ListViewLineListAdapter. The checkLines list is shared by the adapter, the tap handler
 * and the delete path, so ListView positions index straight into it. Handlers attached in
 * InitViews are detached in DestroyEvents, and both progress dialogs are dismissed in
 * DestroyObjects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using App.Droid.Adapters;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Services.Pcl.Poco;
using App.Droid.Methods;
using System.Text;
using Android.Runtime;

namespace App.Droid.Activities
{
    [Activity(
        Label = "DataLinesActivity",
        Icon = "@drawable/ic_action_atom",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class DataLinesActivity : AtomBaseActivity
    {
        #region Private Variables
        private ListView lineTable;
        private ListViewLineListAdapter lineTableAdapter;

        private JobPoco jobPoco;
        /// <summary>
        /// Rows shown by the adapter; ListView positions are used as indexes into it, so a removal
        /// is followed by NotifyDataSetChanged to keep the two in step.
        /// </summary>
        private List<LineCheck> checkLines;
        private ProgressDialogView progress;
        private ProgressDialogView progressDelete;

        /// <summary>
        /// Decoded from the NavToKey extra; it supplies the job to list, the view mode and the
        /// activity type named in the result intent.
        /// </summary>
        private ViewLinesParam linesParam;
        #endregion

        #region Event Lifecycle
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.LinesView);
        }

        protected override void Initialize()
        {
            if (this.ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.t_data_lines), PlateauService.jobService.ActiveJob);
            }
            // Deserialized before base.Initialize() runs, since InitConfig and the tap handler
            // both read linesParam.
            linesParam = JsonConvert.DeserializeObject<ViewLinesParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
            if (lineTable != null)
            {
                lineTable.ItemClick -= lineTable_ItemClick;
                lineTable.ItemLongClick -= lineTable_ItemLongClick;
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
        #endregion

        #region FindView
        protected override void FindViews()
        {
            lineTable = viewList.FindViewById<ListView>(this, Resource.Id.listViewResult);
        }
        #endregion

        #region Init
        protected override void InitFields()
        {
            progress = new ProgressDialogView(this, Resource.String.progress_query_lines, true);
            progressDelete = new ProgressDialogView(this, Resource.String.progress_delete_lines, true);

            checkLines = new List<LineCheck>();
        }

        protected override void InitConfig()
        {
            try
            {
                // Cleared first so that rerunning InitConfig does not append duplicate rows.
                checkLines.Clear();

                // Resolves the full job record from the one passed in; if none is found, nothing
                // is loaded and no progress dialog appears.
                jobPoco = PlateauService.jobService.GetJobInfo(linesParam.jobPoco);
                if (jobPoco != null)
                {
                    // Fetches lines in the user's chosen order, in the default coordinate system
                    // and with all feature flags; the continuation runs on the UI thread's
                    // synchronization context so it can touch the ListView.
                    PlateauService.dataService.ListLinesOfJobAsync(jobPoco,
                        AtomMiscMethods.IsDataOrderDesending(),
                        PlateauService.coordSysService.DefaultCrs,
                        FeatureFlag.All )
                        .ContinueWith(x =>
                        {
                            progress.Dismiss();

                            // Only a task that ran to completion with a non-empty result binds an
                            // adapter; a faulted or cancelled task, or an empty result, leaves the
                            // list without an adapter while the dialog still closes.
                            if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
                            {
                                checkLines.AddRange(
                                    x.Result.Select(t =>
                                    {
                                        return new LineCheck { line = t, IsChecked = false };
                                    }).ToList());

                                lineTableAdapter = new ListViewLineListAdapter(this, checkLines);
                                this.lineTable.Adapter = lineTableAdapter;
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());

                    // Shown after the continuation is attached; the continuation dismisses it when
                    // the query ends, whatever the outcome.
                    progress.Show();
                }
            }
            catch (Exception e)
            {
                // This catch only sees exceptions thrown while starting the query; failures inside
                // the task surface through x.Status instead.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                Log.Logger<DataLinesActivity>(this).Error(e.ToString());
            }
        }
        #endregion

        #region Event Handle
        protected override void InitViews()
        {
            lineTable.ItemClick += lineTable_ItemClick;
            lineTable.ItemLongClick += lineTable_ItemLongClick;
        }

        private void lineTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Taps do nothing except in ViewAndSelect mode, where the tapped line is sent back as
            // JSON under NavBackKey with Result.Ok and this activity closes.
            if (linesParam.viewLinesType == ViewLinesType.ViewAndSelect)
            {
                Intent intent = new Intent(this, linesParam.typeActivity);
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(checkLines[e.Position].line));
                SetResult(Result.Ok, intent);
                Close();
            }
        }

        private void lineTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            List<string> items = new List<string>();
            // The popup has a single delete entry, and selects holds its action at the same index.
            items.Add(Resources.GetString(Resource.String.opera_del));

            List<Action> selects = new List<Action>();
            selects.Add(() =>
            {
                BasePopupMethods.AlertConfirm(this, Resource.String.prompt_title, Resource.String.prompt_del_line, () =>
                {
                    try
                    {
                        // e.Position is captured from the long press, so the same index picks the
                        // line to delete and the row to remove afterwards.
                        PlateauService.dataService.DeleteGeometryAsync(checkLines[e.Position].line)
                        .ContinueWith(t =>
                        {
                            progressDelete.Dismiss();

                            // The row is removed only when the service reports success; otherwise
                            // the list is left unchanged and only the dialog closes.
                            if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion && t.Result.Status.IsSuccess())
                            {
                                checkLines.RemoveAt(e.Position);
                                lineTableAdapter.NotifyDataSetChanged();
                            }
                        }, TaskScheduler.FromCurrentSynchronizationContext());

                        progressDelete.Show();
                    }
                    catch (Exception exp)
                    {
                        if (progressDelete.IsShowing)
                        {
                            progressDelete.Dismiss();
                        }
                        Log.Logger<DataLinesActivity>(this).Error(exp.ToString());
                    }
                    return true;
                });
            });

            BasePopupMethods.AlertSelect(this, items, selects, Resources.GetString(Resource.String.prompt_title));
        }
        #endregion
    }
}
