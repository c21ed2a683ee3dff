/*
 * Lists the traverses of the job given in the navigation parameter. Each traverse is wrapped as an
 * unchecked TraverseCheck in a list that the adapter shares. A tap opens either the traverse
 * detail screen or the traverse points screen, depending on the mode in the parameter, and passes
 * the chosen traverse as JSON. A long press offers a delete entry. After confirmation, it removes
 * the traverse from the job, drops the row from the shared list and refreshes the adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using Trimble.Ems;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
	[Activity(Label = "DataTraversesActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.PortraitPrimary, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class DataTraversesActivity : AtomBaseActivity
	{
		private ListView traverseTable;
		private ListViewTraversesAdapter traverseTableAdapter;
        /// <summary>
        /// Backing list of the adapter. ListView positions index directly into it, so it must stay
        /// in the same order as the rows.
        /// </summary>
        private List<TraverseCheck> checkTraverses;
        /// <summary>
        /// Loading dialog, created in InitFields and dismissed in DestroyObjects.
        /// </summary>
        private ProgressDialogView progress;

        /// <summary>
        /// Carries the job to list and the mode that decides what a tap does.
        /// </summary>
        private ViewTraversesParam traverseParam;

		protected override void SetContentView()
		{
		    SetContentView(Resource.Layout.DataTraverses);
		}

		protected override void Initialize()
		{
		    if (ActionBar != null)
		    {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.STR_MENU_DATAMENU_TRAVERSES), PlateauService.jobService.ActiveJob);
		    }

		    // The parameter is read before base.Initialize, as in the other traverse screens.
		    traverseParam = JsonConvert.DeserializeObject<ViewTraversesParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
		}

		protected override void DestroyEvents()
		{
            // Removes both list handlers. The null check covers a list that was never found.
            if (traverseTable != null)
			{
                traverseTable.ItemClick -= traverseTable_ItemClick;
                traverseTable.ItemLongClick -= traverseTable_ItemLongClick;
			}
		}

		protected override void DestroyObjects()
		{
            if (progress != null)
			{
                progress.Dismiss();
			}
		}

		protected override void FindViews()
		{
            traverseTable = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.traverseTable);
        }

		protected override void InitFields()
        {
            progress = new ProgressDialogView(this, Resource.String.STR_TOOL_DETAIL_LOADING, true, false, null, false, false, 100, 1, false);
            checkTraverses = new List<TraverseCheck>();
        }

		protected override void InitConfig()
		{
			try
			{
                // Clearing first keeps a repeated InitConfig from listing traverses twice.
                checkTraverses.Clear();

                // Without a job, nothing is listed and no adapter is set, so the list stays empty.
                if (traverseParam.jobPoco != null)
                {
					// The sort direction comes from the data order setting, so row positions
					// follow that order.
					var lstTraverse = PlateauService.jobService.ListTraverses(traverseParam.jobPoco, AtomMiscMethods.IsDataOrderDesending());
					// Every traverse starts unchecked. The list and the adapter share the same
					// instance, so removing from checkTraverses changes what is shown.
					checkTraverses.AddRange(lstTraverse.Select(x => new TraverseCheck { traverse = x, IsChecked = false }).ToList());
					// A new adapter is built on each call rather than the old one being refreshed.
					traverseTableAdapter = new ListViewTraversesAdapter(this, checkTraverses);
					traverseTable.Adapter = traverseTableAdapter;
                }
			}
			catch (Exception ex)
			{
				this.Logger<DataTraversesActivity>().Error(ex.ToString());
			}
		}

		protected override void InitViews()
		{
            traverseTable.ItemClick += traverseTable_ItemClick;
            traverseTable.ItemLongClick += traverseTable_ItemLongClick;
		}

        private void traverseTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Modes other than View and ViewAndSelect ignore the tap.
            if (traverseParam.viewTraversesType == ViewTraversesType.ViewOnly)
            {
                Intent intent = new Intent(this, typeof(DataTraversesDetailActivity));
                // ClearTop with SingleTop brings an existing instance of the target back to the
                // top, closing any screens above it, instead of stacking another one.
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                // The detail screen receives the job, the tapped traverse, its own ViewOnly mode
                // and this activity's type.
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewTraverseDetailParam
                {
                    jobPoco = traverseParam.jobPoco, 
                    poco = checkTraverses[e.Position].traverse, 
                    viewTraverseDetailType = ViewTraverseDetailType.ViewOnly, 
                    typeActivity = GetType()
                }));
                StartActivity(intent);
            }
            else if (traverseParam.viewTraversesType == ViewTraversesType.ViewAndSelect)
            {
                // The points screen receives only the traverse and this activity's type; no job is
                // passed.
                Intent intent = new Intent(this, typeof(TraversePointsActivity));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new ActivityNavParam
                {
                    poco = checkTraverses[e.Position].traverse, 
                    typeActivity = GetType()
                }));
                StartActivity(intent);
                // In select mode this list closes after handing the traverse on, so going back
                // does not return to it.
                Close();
            }
        }

        private void traverseTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
			// Builds a menu with a single delete entry, whose action asks for confirmation before
			// deleting.
			List<string> arrayItem = new List<string>();
            arrayItem.Add(Resources.GetString(Resource.String.STR_MENU_DATAMENU_DELETE));
            List<Action> actionItem = new List<Action>();

            actionItem.Add(() => 
            {
                this.AlertConfirm(Resource.String.STR_COMMON_DELETING, Resource.String.STR_TOOL_DETAIL_CONFIRMDELETE, () =>
                {
                    try
                    {
                        // Deletes from the job before removing it from the list, so a failed
                        // delete throws and leaves the row in place.
                        PlateauService.jobService.DeleteTraverse(checkTraverses[e.Position].traverse, traverseParam.jobPoco);
                        // e.Position is captured when the long press happens; the row is removed
                        // by that position, after the confirmation is answered.
                        checkTraverses.RemoveAt(e.Position);
						// The adapter holds the same list, so notifying it is enough to drop the
						// row from the screen.
						traverseTableAdapter.NotifyDataSetChanged();
                    }
                    catch (Exception ex)
                    {
                        this.Logger<DataTraversesActivity>().Error(ex.ToString());
                    }

		            // Returning true closes the confirmation dialog, whether or not the delete
		            // succeeded.
		            return true;
                });
			});

            // Shows the menu titled with the select string.
            this.AlertSelect(arrayItem, actionItem, GetString(Resource.String.STR_MENU_DATAMENU_SELECT));
        }
    }
}
