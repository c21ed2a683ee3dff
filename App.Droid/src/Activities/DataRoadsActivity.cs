/*
 * Lists the stored roads and, depending on the navigation parameter, opens a tapped road for
 * viewing or hands it back to the caller as a selection. InitConfig reads the roads synchronously
 * from the road service, wraps them in RoadCheck entries and binds them through
 * ListViewRoadListAdapter. checkRoads is the shared list that ListView positions index into.
 * Outside selection mode, a long press offers an edit entry, which opens RoadActivity for a
 * result, and deletion by name after confirmation. When the edit screen returns, OnActivityResult
 * reloads checkRoads in place and refreshes the adapter.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Trimble.Ems.Cross;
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
        Label = "DataRoadsActivity",
        Icon = "@drawable/ic_action_atom",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize,
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class DataRoadsActivity : AtomBaseActivity
    {
        #region Private Variables
        private ListView roadTable;
        private ListViewRoadListAdapter roadTableAdapter;

        private List<RoadCheck> checkRoads;
        private ProgressDialogView progress;
        /// <summary>
        /// Decoded from the NavToKey extra in Initialize; its viewRoadsType decides what taps and
        /// long presses do, and typeActivity is the class named in the result intent.
        /// </summary>
        private ViewRoadsParam param;
        #endregion

        #region Event Lifecycle

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.LinesView);
        }

        protected override void Initialize()
        {
            // Set before base.Initialize() runs, since the click handlers read param.
            param = JsonConvert.DeserializeObject<ViewRoadsParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void OnResume()
        {
            // The title is set here rather than in Initialize, so it is reapplied with the current
            // active job each time the activity comes back to the foreground, such as after
            // RoadActivity closes.
            base.OnResume();

            if (this.ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.t_data_roads), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            if (roadTable != null)
            {
                roadTable.ItemClick -= roadTable_ItemClick;
                roadTable.ItemLongClick -= roadTable_ItemLongClick;
            }
        }

        protected override void DestroyObjects()
        {
            if (roadTableAdapter != null)
            {
                // Releases the adapter's resources; this is skipped when InitConfig failed before
                // creating the adapter.
                roadTableAdapter.DisposeAdapter();
            }
            if (progress != null)
            {
                progress.Dismiss();
            }
        }
        #endregion

        #region FindView
        protected override void FindViews()
        {
            roadTable = viewList.FindViewById<ListView>(this, Resource.Id.listViewResult);
        }
        #endregion

        #region Init
        protected override void InitFields()
        {
            progress = new ProgressDialogView(this, Resource.String.opera_del, true);

            checkRoads = new List<RoadCheck>();
        }

        protected override void InitConfig()
        {
            try
            {
                // Cleared first so that rerunning InitConfig does not duplicate rows.
                checkRoads.Clear();

                // A synchronous query ordered by the user's setting; no progress dialog is shown
                // while it runs.
                IEnumerable<RoadPoco> result = PlateauService.roadService.ListRoad(AtomMiscMethods.IsDataOrderDesending());
                checkRoads.AddRange(result.Select(x =>
                {
                    return new RoadCheck { road = x, IsChecked = false };
                }).ToList());

                roadTableAdapter = new ListViewRoadListAdapter(this, checkRoads);
                this.roadTable.Adapter = roadTableAdapter;
            }
            catch (Exception e)
            {
                // If loading throws, the error is only logged and the list stays without an
                // adapter.
                Log.Logger<DataRoadsActivity>(this).Error(e.ToString());
            }
        }
        #endregion

        #region Event Handle
        protected override void InitViews()
        {
            roadTable.ItemClick += roadTable_ItemClick;
            roadTable.ItemLongClick += roadTable_ItemLongClick;
        }

        private void roadTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // In ViewOnly mode a tap opens RoadActivity for viewing; SingleTop with ClearTop
            // reuses an existing RoadActivity instance in the task and drops the activities above
            // it, instead of stacking a new copy.
            if (param.viewRoadsType == ViewRoadsType.ViewOnly)
            {
                Intent intent = new Intent(this, typeof(RoadActivity));
                intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                    new ActivityNavParam
                    {
                        type = OperationType.View,
                        poco = checkRoads[e.Position].road,
                    }));
                StartActivity(intent);
            }
            else if (param.viewRoadsType == ViewRoadsType.ViewAndSelect)
            {
                // In ViewAndSelect mode the road goes back to the caller as JSON under NavBackKey
                // with Result.Ok, and this activity closes.
                Intent intent = new Intent(this, param.typeActivity);
                intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(checkRoads[e.Position].road));
                SetResult(Result.Ok, intent);
                Close();
            }
        }

        private void roadTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                // Selection mode has no long-press menu; every other mode gets the edit and delete
                // entries.
                if (param.viewRoadsType != ViewRoadsType.ViewAndSelect)
                {
                    List<string> items = new List<string>();
                    items.Add(Resources.GetString(Resource.String.opera_edit_name));
                    items.Add(Resources.GetString(Resource.String.opera_del));

                    // Actions are added in the same order as items, so index 0 edits and index 1
                    // deletes.
                    List<Action> selects = new List<Action>();
                    selects.Add(() =>
                    {
                        Intent intent = new Intent(this, typeof(RoadActivity));
                        intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                        intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(
                            new ActivityNavParam
                            {
                                type = OperationType.Edit,
                                poco = checkRoads[e.Position].road,
                            }));
                        // Started for a result with edit_road so that OnActivityResult can reload
                        // the list once the edit screen closes.
                        StartActivityForResult(intent, AtomRequestCode.edit_road);
                    });

                    selects.Add(() =>
                    {
                        BasePopupMethods.AlertConfirm(this, Resource.String.prompt_title, Resource.String.prompt_del_road, () =>
                        {
                            // Deletion is by name only and runs synchronously; the row at the
                            // long-pressed position is removed only if the service reports
                            // success.
                            if (PlateauService.roadService.DeleteRoad(new NamePoco { Name = checkRoads[e.Position].road.Name }))
                            {
                                checkRoads.RemoveAt(e.Position);
                                roadTableAdapter.NotifyDataSetChanged();
                            }
                            return true;
                        });
                    });

                    BasePopupMethods.AlertSelect(this, items, selects, Resources.GetString(Resource.String.prompt_title));
                }
            }
            catch (Exception exp)
            {
                Log.Logger<DataRoadsActivity>(this).Error(exp.ToString());
            }
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The list is reloaded for edit_road whatever resultCode is, so a cancelled edit still
            // triggers a fresh query.
            if (requestCode == AtomRequestCode.edit_road)
            {
                // Refilled in place and the existing adapter is notified, rather than building a
                // new adapter as InitConfig does.
                checkRoads.Clear();
                IEnumerable<RoadPoco> result = PlateauService.roadService.ListRoad(AtomMiscMethods.IsDataOrderDesending());

                checkRoads.AddRange(result.Select(x =>
                {
                    return new RoadCheck { road = x, IsChecked = false };
                }).ToList());
                roadTableAdapter.NotifyDataSetChanged();
            }
        }
        #endregion
    }
}
