/*
 * Shows one traverse of the active job, its name, type, start and end stations and a list of
 * measured points, and keeps the job's stored copy of that traverse in step with edits. The
 * traverse is found by name in the job's traverse list, set as the job's last traverse and saved
 * when the screen is configured. Long-pressing a point offers remeasuring it, and deleting it when
 * it is the last point; every edit, navigation to the measure or result screen, Back and Home
 * first write the traverse back through SaveTraverse. Measuring and remeasuring hand the traverse
 * to the measure screen and close this one, while the result screen is opened for a result that
 * can close this screen when the traverse is completed.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Content.PM;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Base.Droid.Activities;
using Base.Droid.Utils;
using Base.Droid.Methods;
using App.Droid.Utils;
using App.Droid.Methods;
using App.Droid.Adapters;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;
using Services.Pcl.Utils;
using Android.Views.InputMethods;
using Trimble.Ems.Cross;
using Logger = Trimble.Ems.Cross.Log;

namespace App.Droid.Activities
{
    [Activity(Label = "TraversePointsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = (ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize))]
    public class TraversePointsActivity : AtomBaseActivity
    {
        #region views
        private TextView traverseName;
        private TextView traverseType;
        private TextView startPointName;
        private TextView startPointBacksightName;
        private TextView endPointName;
        private TextView endPointForesightName;
        private ListView points;
        private Button endTraverse;
        private Button measure;
        #endregion

        #region fields
        private ListViewTraversePointsAdapter traversePointsAdapter;
        private JobPoco jobPoco;
        /// <summary>
        /// Navigation parameter from the NavToKey extra; only its poco's Name is used here, to pick
        /// the traverse.
        /// </summary>
        private ActivityNavParam param;
        private TraversePoco traversePoco;
        /// <summary>
        /// The active job's traverses as loaded in InitConfig; SaveTraverse replaces the edited one
        /// in this list by name.
        /// </summary>
        private List<TraversePoco> traverseList;
        #endregion

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.activity_traverse_points);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.atom_traverse_title),
                                              PlateauService.jobService.ActiveJob);
            }
            // Read here so that the later configuration step can find the traverse named in it.
            param = JsonConvert.DeserializeObject<ActivityNavParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            base.Initialize();
        }
       
        protected override void DestroyEvents()
        {
            if (measure != null)
            {
                measure.Click -= surveyMeasure_Click;
            }
        }

        protected override void DestroyObjects()
        {
            // Only the Click handler on measure is removed here; the other handlers attached in
            // InitViews are not detached in this method.
            BaseDisposeMethods.DisposeAdapter(traversePointsAdapter);
        }

        protected override void FindViews()
        {
            traverseName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.et_traverse_name);
            traverseType = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.et_traverse_type);
            startPointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.et_start_name);
            startPointBacksightName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.et_start_backsight_name);
            endPointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.et_end_name);
            endPointForesightName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.et_end_foresight_name);
            points = BaseViewMethods.FindViewById<ListView>(viewList, this, Resource.Id.lv_traverse_points_result);
            endTraverse = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btn_finish_traverse_points);
            measure = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btn_continue_to_measure);
        }
        
        protected override void InitFields()
        {
        }

        /// <summary>
        /// Loads everything from the active job; with no active job only an alert is shown and the
        /// fields stay unset.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    // The list order follows the descending-order setting, which does not affect
                    // the name lookup below.
                    traverseList = PlateauService.jobService.ListTraverses(jobPoco, AtomMiscMethods.IsDataOrderDesending()).ToList();
                    // Takes the first traverse whose name matches the navigated one; if none
                    // matches, ElementAt throws and the catch only logs, so the adapter is never
                    // bound.
                    traversePoco = traverseList.Where(x => x.Name == param.poco.Name).ElementAt(0);
                    traverseName.Text = traversePoco.Name;
                    traverseType.Text = AtomTypeParseMethods.GetTraverseTypeString(Resources, traversePoco.TraverseType);
                    if (traversePoco.StartPoint != null)
                    {
                        startPointName.Text = traversePoco.StartPoint.Name;
                    }
                    if (traversePoco.StartPointBacksight != null)
                    {
                        startPointBacksightName.Text = traversePoco.StartPointBacksight.Name;
                    }
                    if (traversePoco.EndPoint != null)
                    {
                        endPointName.Text = traversePoco.EndPoint.Name;
                    }
                    if (traversePoco.EndPointForesight != null)
                    {
                        endPointForesightName.Text = traversePoco.EndPointForesight.Name;
                    }
                    // End point and end foresight rows apply only to the InstrumentPosition type;
                    // for every other type their parent rows are hidden.
                    if (traversePoco.TraverseType != TraverseType.InstrumentPosition)
                    {
                        ((View)endPointName.Parent).Visibility = ViewStates.Gone;
                        ((View)endPointForesightName.Parent).Visibility = ViewStates.Gone;
                    }

                    // The adapter shares traversePoco.Points, so changes to that list show up
                    // after NotifyDataSetChanged without rebuilding the adapter.
                    traversePointsAdapter = new ListViewTraversePointsAdapter(this, traversePoco.Points, traversePoco.TurnAngleType);
                    points.Adapter = traversePointsAdapter;
                    // Recording this traverse as the job's last one and saving makes the job
                    // remember it on the next visit.
                    jobPoco.LastTraverse = traversePoco;
                    PlateauService.jobService.Save(jobPoco);
                }
                else
                {
                    this.AlertOK(Resource.String.atom_no_job_tip);
                }
            }
            catch (Exception ex)
            {
                Logger.Logger<TraversePointsActivity>(this).Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            points.ItemLongClick += Points_ItemLongClick;
            measure.Click += surveyMeasure_Click;
            endTraverse.Click += EndTraverse_Click;
        }

        #region events
        /// <summary>
        /// Builds a popup whose labels and actions are matched by position in two parallel lists,
        /// so each added label needs its action at the same index.
        /// </summary>
        private void Points_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            List<string> list = new List<string>()
            {
                Resources.GetString(Resource.String.atom_survey_remeasure),
            };
            List<Action> acList = new List<Action>()
            {
                () => Remeasure(e.Position),
            };

            // Delete is offered only on the last point: with 5 points (positions 0 to 4), Count -
            // 1 is 4, so only position 4 gets the extra option.
            if (e.Position >= traversePoco.Points.Count - 1)
            {
                list.Add(Resources.GetString(Resource.String.base_delete));
                acList.Add(() => Delete(e.Position));
            }

            BasePopupMethods.AlertSelect(this, list, acList, Resources.GetString(Resource.String.base_coordinate_system_name_title), null);
        }
        
        /// <summary>
        /// Moves a point by inserting a copy at the computed insert index and then removing the
        /// original at the computed remove index; a negative index or zero offset shows a parameter
        /// error and changes nothing.
        /// </summary>
        private void Move(int index, int offset)
        {
            if (index < 0 || offset == 0)
            {
                this.AlertOK(Resource.String.atom_param_error);
                return;
            }
            traversePoco.Points.Insert(AtomMiscMethods.GetInsertIndex(traversePoco.Points.Count, index, offset), traversePoco.Points[index]);
            traversePoco.Points.RemoveAt(AtomMiscMethods.GetRemoveIndex(index, offset));
            traversePointsAdapter.NotifyDataSetChanged();
            SaveTraverse();
        }

        /// <summary>
        /// The traverse is saved before navigating, so the measure screen receives the current
        /// points together with the chosen row index; this screen closes afterwards.
        /// </summary>
        private void Remeasure(int index)
        {
            SaveTraverse();
            //navigate to measure page
            Intent intent = new Intent(this, typeof(TraverseActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new TraverseParam() { poco = traversePoco, index = index, typeActivity = GetType() }));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            StartActivity(intent);
            Close();
        }

        private void Delete(int index)
        {
            // Removal happens only when the confirmation is accepted; the traverse is saved before
            // the list view is refreshed.
            this.AlertConfirm(Resource.String.base_cancel, Resource.String.atom_traverse_delete_point_tip, () =>
            {
                traversePoco.Points.RemoveAt(index);
                SaveTraverse();
                traversePointsAdapter.NotifyDataSetChanged();
                return true;
            });
        }        

        private void EndTraverse_Click(object sender, EventArgs e)
        {
            try
            {
                // The traverse is saved first so the result screen works on the current points.
                SaveTraverse();
                //navigate to traverse result page
                Intent intent = new Intent(this, typeof(TraverseResultActivity));
                ActivityNavParam param = new ActivityNavParam() { poco = traversePoco, typeActivity = GetType() };
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
                intent.SetFlags(ActivityFlags.ClearTop);
                // Started for a result so OnActivityResult can reload computed results and close
                // this screen when the traverse is completed.
                StartActivityForResult(intent, AtomRequestCode.traverse_points_result);
            }
            catch (Exception ex)
            {
                Logger.Logger<TraversePointsActivity>(this).Error(ex.ToString());
            }
        }

        private void surveyMeasure_Click(object sender, EventArgs e)
        {
            try
            {
                SaveTraverse();
                //navigate to measure page
                Intent intent = new Intent(this, typeof(TraverseActivity));
                // int.MaxValue is passed as the index, a value past any list position, unlike
                // Remeasure which passes the selected row.
                intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new TraverseParam() { poco = traversePoco, index = int.MaxValue, typeActivity = GetType() }));
                intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(intent);
                Close();
            }
            catch (Exception ex)
            {
                // Any failure building or starting the navigation shows a settings alert as well
                // as being logged.
                this.AlertOK(Resource.String.atom_current_setting_uncorrect);
                Logger.Logger<TraversePointsActivity>(this).Error(ex.ToString());
            }
        }
             
        /// <summary>
        /// Replaces the first traverse with the same name in traverseList and persists it with the
        /// job; if no name matches, nothing is saved.
        /// </summary>
        private void SaveTraverse()
        {
            for (int i = 0; i < traverseList.Count; i++)
            {
                if (traverseList[i].Name == traversePoco.Name)
                {
                    traverseList[i] = traversePoco;
                    PlateauService.jobService.UpdateTraverse(traversePoco, jobPoco);
                    break;
                }
            }
        }

        #endregion

        #region actionbar
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Home only saves; navigation itself is left to the base class.
                if (item.ItemId == global::Android.Resource.Id.Home)
                {
                    SaveTraverse();
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception ex)
            {
                Logger.Logger<TraversePointsActivity>(this).Error(ex.ToString());
                return false;
            }
        }

        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {
            try
            {
                // Back saves and then falls through to the base handling; on an exception the base
                // handler still runs so the key is not lost.
                if (keyCode == Keycode.Back)
                {
                    SaveTraverse();
                }
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                Logger.Logger<TraversePointsActivity>(this).Error(ex.ToString());
                return base.OnKeyUp(keyCode, e);
            }
        }
        #endregion

        #region navigation
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Only an OK result from the traverse result screen is handled; other request
                // codes and cancelled results do nothing here.
                if (requestCode == AtomRequestCode.traverse_points_result && resultCode == Result.Ok)
                {
                    // The result screen stored the stations' results; this copy takes them, so a
                    // later save does not write them away.
                    traversePoco.PointsResult = PlateauService.jobService.ListTraverses(jobPoco, AtomMiscMethods.IsDataOrderDesending()).First(x => x.Name == traversePoco.Name).PointsResult;
                    // A missing NavBackKey extra or a null feedback leaves the screen open; only a
                    // Completed operation type closes it.
                    TraverseResultFeedback feedback = JsonConvert.DeserializeObject<TraverseResultFeedback>(data.GetStringExtra(ConstValue.NavBackKey));
                    if (feedback != null && feedback.TraverseResultOprationType == TraverseResultOprationType.Completed)
                    {
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Logger<TraversePointsActivity>(this).Error(ex.ToString());
            }
        }
        #endregion
    }
}
