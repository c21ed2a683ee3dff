/*
 * Lists the stored jobs and, when one is tapped, offers a menu of data views (points, lines, arcs,
 * transitions, alignments, plus traverses on a Sapphire instrument) that each open a view-only
 * screen scoped to that job. InitConfig reads the job list from the job service and builds a
 * parallel list of display rows, one name-and-time row per job in the same order, which backs the
 * list view's adapter. Because a tap's position indexes both lists, the two must stay aligned.
 * DestroyEvents unhooks the item click handler wired in InitViews.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using App.Droid.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross;
using App.Droid.Methods;
using Base.Droid.Methods;
using static App.Droid.Methods.AtomActionBarMethods;
using static App.Droid.Methods.AtomNavMethods;
using static Base.Droid.Methods.BasePopupMethods;
using static Base.Droid.Methods.BaseViewMethods;
using static Base.Droid.Methods.BaseDisposeMethods;

namespace App.Droid.Activities
{
    [Activity(Label = "ManageDataActivity", ScreenOrientation = ScreenOrientation.Landscape, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection, Icon = "@drawable/ic_action_atom")]
    public class ManageDataActivity : AtomBaseActivity
    {
        #region fields
        /// <summary>
        /// List view showing one row per job; its adapter is built over jobInfo.
        /// </summary>
        protected ListView jobs;
        protected Base.Droid.Adapters.ListViewAdapter jobsAdapter;
        /// <summary>
        /// Jobs in display order; jobs_ItemClick indexes this by the tapped row position, so it
        /// must match jobInfo row for row.
        /// </summary>
        protected List<Services.Pcl.Poco.NamePoco> jobPocos;
        /// <summary>
        /// Display rows for the adapter, each holding the job name followed by its local update
        /// time.
        /// </summary>
        protected List<List<string>> jobInfo;
        #endregion

        #region class methods
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.fr_itemslist);
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (ActionBar != null)
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.button_impFile_Text),
                    PlateauService.jobService.ActiveJob);
        }

        /// <summary>
        /// Guarded because jobs stays null if FindViews never ran.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (jobs != null)
            {
                jobs.ItemClick -= jobs_ItemClick;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override void FindViews()
        {
            jobs = FindViewById<ListView>(viewList, this, Resource.Id.listview_s_items);
        }

        protected override void InitFields()
        {
            // Starts both lists empty; InitConfig replaces jobPocos with the service result, which
            // can be null.
            jobPocos = new List<Services.Pcl.Poco.NamePoco>();
            jobInfo = new List<List<string>>();
        }

        /// <summary>
        /// Fills jobInfo from the job service and attaches the adapter, so FindViews must already
        /// have set jobs and InitFields must have created jobInfo. Any failure is logged and
        /// swallowed, which can leave the list without an adapter.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                jobPocos = PlateauService.jobService.List();
                // A null result adds no rows, so no item can be tapped and jobPocos is never
                // indexed.
                if (jobPocos != null)
                {
                    foreach (var item in jobPocos)
                    {
                        List<string> rowdata = new List<string>();
                        rowdata.Add(item.Name);
                        // Converted to device local time and formatted with the invariant culture,
                        // so the text does not vary with the device language.
                        rowdata.Add(item.UpdateTime.ToLocalTime().ToString(
                            System.Globalization.CultureInfo.InvariantCulture));
                        jobInfo.Add(rowdata);
                    }
                }

                // The adapter is created after every row is added, so it starts with the complete
                // list.
                jobsAdapter = GetListViewAdapter();
                jobs.Adapter = jobsAdapter;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private Base.Droid.Adapters.ListViewAdapter GetListViewAdapter()
        {
            return new Base.Droid.Adapters.ListViewAdapter(this, Resource.Layout.inflate_s_item, jobInfo);
        }

        protected override void InitViews()
        {
            jobs.ItemClick += jobs_ItemClick;
        }

        /// <summary>
        /// Builds a label list and a matching action list in the same order and hands both to a
        /// selection popup. A Sapphire instrument gets six entries with traverses last; other
        /// instruments get the first five.
        /// </summary>
        private void jobs_ItemClick(object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
        {
            List<string> strs;
            List<Action> acts;

            // The instrument type is read on each tap, not cached, so the menu follows the
            // instrument in use at that moment.
            if (PlateauService.utilService.GetInstrumentType() == PositionInstrumentType.Sapphire)
            {                
                strs = new List<string>() { Resources.GetString(Resource.String.button_viewPoints_Text),
                                                                       Resources.GetString(Resource.String.button_viewLines_Text),
                                                                       Resources.GetString(Resource.String.button_viewArcs_Text),
                                                                       Resources.GetString(Resource.String.button_viewTransitions_Text),
                                                                       Resources.GetString(Resource.String.button_viewAlignments_Text),
                                                                       Resources.GetString(Resource.String.button_viewTraverses_Text)};
                // The lambdas capture e and read jobPocos[e.Position] only when an entry is
                // chosen, so they use the job list as it is at that time. Order here must match
                // strs: points, lines, arcs, transitions, alignments, traverses.
                acts = new List<Action>() { () =>
                                                             {
                                                                 // Points open through the shared navigation helper
                                                                 // in the mode limited to the selected job, unlike
                                                                 // the other entries, which build their own intents.
                                                                 AtomNavMethods.StartDataPointsActivity(this, new ViewPointsParam { viewPointsType = ViewPointsType.ViewOnlySelectedJob, jobPoco = jobPocos[e.Position] });
                                                             },                                                            
                                                             () =>
                                                             {
                                                                 Intent intent = new Intent(this, typeof(DataLinesActivity));
                                                                 // ClearTop with SingleTop reuses an existing
                                                                 // instance of the target activity in the task
                                                                 // instead of stacking a new one, clearing any
                                                                 // activities above it.
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 // The view parameters travel as JSON under the
                                                                 // shared NavToKey extra; the target screen is
                                                                 // expected to deserialize them from that key.
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewLinesParam { viewLinesType = ViewLinesType.ViewOnly, jobPoco = jobPocos[e.Position] }));
                                                                 StartActivity(intent);
                                                             },                                                            
                                                             () =>
                                                             {
                                                                 Intent intent = new Intent(this, typeof(DataArcsActivity));
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewArcsParam { viewArcsType = ViewArcsType.ViewOnly, jobPoco = jobPocos[e.Position] }));
                                                                 StartActivity(intent);
                                                             },                                                            
                                                             () =>
                                                             {
                                                                 Intent intent = new Intent(this, typeof(DataTransitionsActivity));
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewTransitionsParam { viewTransitionsType = ViewTransitionsType.ViewOnly, jobPoco = jobPocos[e.Position] }));
                                                                 StartActivity(intent);
                                                             },                                                            
                                                             () =>
                                                             {
                                                                 Intent intent = new Intent(this, typeof(DataAlignmentsActivity));
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewAlignmentsParam { jobPoco = jobPocos[e.Position], viewAlignmentsType = ViewAlignmentsType.ViewOnly }));
                                                                 StartActivity(intent);
                                                             },
                                                             () =>
                                                             {                                                                
                                                                 // Traverses appear only in the Sapphire branch, as
                                                                 // the sixth entry.
                                                                 Intent intent = new Intent(this, typeof(DataTraversesActivity));
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewTraversesParam { jobPoco = jobPocos[e.Position], viewTraversesType = ViewTraversesType.ViewOnly }));
                                                                 StartActivity(intent);
                                                             },                                                           
                                                         };
            }
            else
            {
                // Same labels as the Sapphire branch minus traverses; the five actions below must
                // stay in this order.
                strs = new List<string>() { Resources.GetString(Resource.String.button_viewPoints_Text),
                                                                       Resources.GetString(Resource.String.button_viewLines_Text),
                                                                       Resources.GetString(Resource.String.button_viewArcs_Text),
                                                                       Resources.GetString(Resource.String.button_viewTransitions_Text),
                                                                       Resources.GetString(Resource.String.button_viewAlignments_Text)};
                // Mirrors the first five actions of the Sapphire branch, each opening a view-only
                // screen for the tapped job.
                acts = new List<Action>() { () =>
                                                             {
                                                                 AtomNavMethods.StartDataPointsActivity(this, new ViewPointsParam { viewPointsType = ViewPointsType.ViewOnlySelectedJob, jobPoco = jobPocos[e.Position] });
                                                             },                                                            
                                                             () =>
                                                             {
                                                                 Intent intent = new Intent(this, typeof(DataLinesActivity));
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewLinesParam { viewLinesType = ViewLinesType.ViewOnly, jobPoco = jobPocos[e.Position] }));
                                                                 StartActivity(intent);
                                                             },                                                            
                                                             () =>
                                                             {
                                                                 Intent intent = new Intent(this, typeof(DataArcsActivity));
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewArcsParam { viewArcsType = ViewArcsType.ViewOnly, jobPoco = jobPocos[e.Position] }));
                                                                 StartActivity(intent);
                                                             },                                                            
                                                             () =>
                                                             {
                                                                 Intent intent = new Intent(this, typeof(DataTransitionsActivity));
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewTransitionsParam { viewTransitionsType = ViewTransitionsType.ViewOnly, jobPoco = jobPocos[e.Position] }));
                                                                 StartActivity(intent);
                                                             },                                                            
                                                             () =>
                                                             {
                                                                 Intent intent = new Intent(this, typeof(DataAlignmentsActivity));
                                                                 intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                                                                 intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new ViewAlignmentsParam { jobPoco = jobPocos[e.Position], viewAlignmentsType = ViewAlignmentsType.ViewOnly }));
                                                                 StartActivity(intent);
                                                             },                                                            
                                                         };
            }

            // Shows the menu with an empty title; choosing an entry runs the action at the same
            // position as its label.
            BasePopupMethods.AlertSelect(this, strs, acts, "", null);            
        }
        #endregion
    }
}
