/*
 * Shows the header of one traverse (its name, start point, start backsight and, for closed
 * traverses, end point and end foresight) above a list of its computed point results. The traverse
 * is reloaded by name from the job passed in the navigation parameter. Tapping a row opens the
 * point detail screen with the whole traverse and the row's index.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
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
using Services.Pcl.Utils;
using Trimble.Ems;
using Trimble.Ems.Cross;

namespace App.Droid.Activities
{
	[Activity(Label = "DataTraversesDetailActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.PortraitPrimary, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
	public class DataTraversesDetailActivity : AtomBaseActivity
	{
		private TextView name;
		private TextView startPointName;
		private TextView startPointBacksightName;
		private TextView endPointName;
		private TextView endPointForesightName;
		private ListView traverseDetailTable;
		/// <summary>
		/// Built from PointsResult and TurnAngleType in InitConfig.
		/// </summary>
		private ListViewTraverseDetailListAdapter traverseDetailTableAdapter;
        private ProgressDialogView progress;

        /// <summary>
        /// Only jobPoco and poco.Name are read when loading.
        /// </summary>
        private ViewTraverseDetailParam traverseParam;
        /// <summary>
        /// Traverse found in the job by name. It stays null when nothing matches, and then no
        /// adapter is set, so no row can be tapped.
        /// </summary>
        private TraversePoco traverse;

		protected override void SetContentView()
		{
		    SetContentView(Resource.Layout.DataTraversesDetail);
		}

		protected override void Initialize()
		{
		    if (ActionBar != null)
		    {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.STR_TOOL_DETAIL_COAPPTITLE), PlateauService.jobService.ActiveJob);
		    }

		    traverseParam = JsonConvert.DeserializeObject<ViewTraverseDetailParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
		}

		protected override void DestroyEvents()
		{
            // Removes the row handler. The null check covers a list that was never found.
            if (traverseDetailTable != null)
			{
                traverseDetailTable.ItemClick -= traverseDetailTable_ItemClick;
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
            name = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.name);
            startPointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.startPointName);
            startPointBacksightName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.startPointBacksightName);
            endPointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.endPointName);
            endPointForesightName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.endPointForesightName);
            traverseDetailTable = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.traverseDetailTable);
        }

		protected override void InitFields()
        {
            // Loading dialog, created here and dismissed in DestroyObjects.
            progress = new ProgressDialogView(this, Resource.String.STR_TOOL_DETAIL_LOADING, true, false, null, false, false, 100, 1, false);
        }

		protected override void InitConfig()
		{
			try
			{
			    // The job comes from the navigation parameter, not from the active job as in the
			    // point detail screen.
			    if (traverseParam != null && traverseParam.jobPoco != null)
			    {
					// Matched by name; if several traverses share it, the first in the current
					// sort order is shown.
					var lstResult = PlateauService.jobService.ListTraverses(traverseParam.jobPoco, AtomMiscMethods.IsDataOrderDesending()).Where(x => x.Name == traverseParam.poco.Name);

					if (lstResult.Count() > 0)
					{
						traverse = lstResult.ElementAt(0);
						// The name is always set once a match is found. The point names below are
						// set only when their point exists; otherwise those views keep their
						// layout text.
						name.Text = traverse.Name;

						if (traverse.StartPoint != null)
						{
							startPointName.Text = traverse.StartPoint.Name;
						}

						if (traverse.StartPointBacksight != null)
						{
							startPointBacksightName.Text = traverse.StartPointBacksight.Name;
						}

						if (traverse.EndPoint != null)
						{
							endPointName.Text = traverse.EndPoint.Name;
						}

						if (traverse.EndPointForesight != null)
						{
							endPointForesightName.Text = traverse.EndPointForesight.Name;
						}

						// End point and end foresight rows only apply to closed traverses and are
						// hidden for every other type.
						if (traverse.TraverseType != TraverseType.ClosedTraverse)
						{
							((View)endPointName.Parent).Visibility = ViewStates.Gone;
							((View)endPointForesightName.Parent).Visibility = ViewStates.Gone;
						}

						// Rows follow PointsResult order, so a row's position equals its
						// PointsResult index, which the point detail screen relies on.
						traverseDetailTableAdapter = new ListViewTraverseDetailListAdapter(this, traverse.PointsResult, traverse.TurnAngleType);
						traverseDetailTable.Adapter = traverseDetailTableAdapter;
					}
			    }
			}
			catch (Exception ex)
			{
				this.Logger<DataTraversesDetailActivity>().Error(ex.ToString());
			}
		}

		protected override void InitViews()
		{
            // Subscribes the row tap handler that DestroyEvents removes.
            traverseDetailTable.ItemClick += traverseDetailTable_ItemClick;
		}

        /// <summary>
        /// Opens the point detail screen for the tapped row.
        /// </summary>
        private void traverseDetailTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Intent intent = new Intent(this, typeof(DataTraversePointDetailActivity));
            // ClearTop with SingleTop reuses an existing point detail screen on the back stack
            // instead of starting another.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            // The whole traverse is serialized into the extra, and e.Position is used as the point
            // index.
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new TraversePointDetailParam
													         {
                                                                 poco = traverse,
                                                                 pointIndex = e.Position,
                                                                 typeActivity = GetType()
													         }));
            // The point detail screen looks the traverse up again by name, so only the name and
            // the index matter there.
            StartActivity(intent);
        }
    }
}
