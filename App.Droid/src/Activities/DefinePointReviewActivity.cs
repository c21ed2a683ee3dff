/*
 * Shows a list of points handed over as JSON by the calling activity, lets the user edit or delete
 * each one from a long-press menu, and reports the deleted points back when the screen is left.
 * Initialize reads the parameter, InitConfig wraps each point in an unchecked PointCheck row for
 * the list adapter, and the long-press handler either starts the edit screen with a request code
 * or deletes the geometry through the data service. The pressed row's position is kept so
 * OnActivityResult can put the edited point back into the same row. The Home action and the Back
 * key both build the result from the deletePoints list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.Droid.Adapters;
using App.Droid.Methods;
using App.Droid.Utils;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content;
using Services.Pcl.Poco;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Application = Android.App.Application;
using Result = Android.App.Result;
using Toast = Android.Widget.Toast;
using static Base.Droid.Methods.BasePopupMethods;

namespace App.Droid.Activities
{
    #region ReviewDefinePointList
    [Activity(Label = "DefinePointsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class DefinePointReviewActivity : AtomBaseActivity
    {
        public DefinePointReviewActivity() : base()
        {
        }

        private ListView pointTable;

        private ListViewDefinePointListAdapter pointTableAdapter;

        private List<PointPoco> allPoints = new List<PointPoco>();

        /// <summary>
        /// Points whose geometry the data service reported as deleted; SetActivityResultWhenFinish
        /// serializes this list into the result intent.
        /// </summary>
        private List<PointPoco> deletePoints = new List<PointPoco>();

        private JobPoco jobPoco;

        /// <summary>
        /// Rows shown in the table; the adapter is given this list, and every change to it is
        /// followed by NotifyDataSetChanged.
        /// </summary>
        public List<PointCheck> CheckPoints
        {
            get { return checkPoints; }
            set { checkPoints = value; }
        }

        private List<PointCheck> checkPoints = new List<PointCheck>();

        /// <summary>
        /// Carries the points to show and the activity type that the result intent is addressed to.
        /// </summary>
        private ViewDefinePointsParam pointsParam;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.review_defined_point_list);
        }

        protected override void Initialize()
        {
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.review_define_points), PlateauService.jobService.ActiveJob);
            }
            // Read from the NavToKey extra before base.Initialize() is called; InitConfig and
            // SetActivityResultWhenFinish both rely on it being set.
            pointsParam = Newtonsoft.Json.JsonConvert.DeserializeObject<ViewDefinePointsParam>(Intent.GetStringExtra(Base.Droid.Utils.ConstValue.NavToKey));
            base.Initialize();
        }

        protected override void DestroyEvents()
        {
            if (pointTable != null)
            {
                pointTable.ItemLongClick -= pointTable_ItemLongClick;
            }
        }

        protected override void DestroyObjects()
        {

        }

        protected override void FindViews()
        {
            pointTable = viewList.FindViewById<ListView>(this, Resource.Id.review_points_list);
        }

        protected override void InitFields()
        {

        }

        protected override void InitConfig()
        {
            try
            {
                // Cleared before refilling so rows are not appended a second time if InitConfig
                // runs again.
                CheckPoints.Clear();
                jobPoco = PlateauService.jobService.GetActiveJob();
                pointTableAdapter = new ListViewDefinePointListAdapter(this, CheckPoints);
                pointTable.Adapter = pointTableAdapter;
                // A null or empty point list leaves the table empty; otherwise every point becomes
                // a row with IsChecked false.
                if (pointsParam.points != null && pointsParam.points.Count > 0)
                {
                    CheckPoints.AddRange(pointsParam.points.Select(t => new PointCheck() { point = t, IsChecked = false}).ToList());
                    allPoints.AddRange(pointsParam.points);
                    pointTableAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            pointTable.ItemLongClick += pointTable_ItemLongClick;
        }
        /// <summary>
        /// Position of the last long-pressed row; OnActivityResult writes the edited point back at
        /// this position.
        /// </summary>
        private int index;
        private void pointTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            index = e.Position;
            Activity activity = this;
            List<string> btnText = new List<string>()
            {
                Resources.GetString(Resource.String.edit), Resources.GetString(Resource.String.delete)
            };
            List<Action> doActions = new List<Action>()
            {
                ()=>
                {
                    // Edit opens the define point screen in edit mode for the pressed point; its
                    // answer returns through OnActivityResult with request code
                    // review_define_points_modify.
                    AtomNavMethods.StartDefinePointActivity(this, new DefineParam() { typeActivity = this.GetType(), type = OperationType.Edit, point = this.CheckPoints[e.Position].point }, AtomRequestCode.review_define_points_modify);
                },
                () =>
                {
                    // The row is removed only when the data service reports success; on failure an
                    // alert is shown and the row stays.
                    if (PlateauService.dataService.DeleteGeometry(CheckPoints[e.Position].point).Status.IsSuccess())
                    {
                        // The point is recorded before RemoveAt because removal shifts later rows
                        // up, so CheckPoints[e.Position] would afterwards give the next row's
                        // point.
                        deletePoints.Add(CheckPoints[e.Position].point);
                        CheckPoints.RemoveAt(e.Position);
                        pointTableAdapter.NotifyDataSetChanged();
                    }
                    else
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.delete_data_failed);
                    }
                }
            };
            // Labels and actions are paired by position: the first label runs edit, the second
            // runs delete.
            BasePopupMethods.AlertSelect(activity, btnText, doActions, Resources.GetString(Resource.String.select), null);
        }

        private void PreviewLine(object sender, EventArgs e)
        {

        }

        #region Actionbar Menu

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                int id = item.ItemId;
                switch (id)
                {
                    case Android.Resource.Id.Home:
                        // Only sets the result; the base handling on the next line still runs.
                        SetActivityResultWhenFinish();
                        break;
                    default:
                        break;
                }
                return base.OnOptionsItemSelected(item);
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
                return false;
            }
        }
        #endregion

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {

            try
            {
                switch (keyCode)
                {
                    case Keycode.Back:
                        SetActivityResultWhenFinish();
                        break;
                    default:
                        break;
                }
                return base.OnKeyUp(keyCode, e);
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The result is Ok even when nothing was deleted, in which case an empty JSON list is sent
        /// under NavBackKey.
        /// </summary>
        protected virtual void SetActivityResultWhenFinish()
        {
            try
            {
                Intent deleteLinesIntent = new Intent(this, pointsParam.typeActivity);
                deleteLinesIntent.PutExtra(Base.Droid.Utils.ConstValue.NavBackKey, Newtonsoft.Json.JsonConvert.SerializeObject(deletePoints));
                SetResult(Result.Ok, deleteLinesIntent);
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            try
            {
                // Other request codes or a non-Ok result leave the rows unchanged.
                if (requestCode == AtomRequestCode.review_define_points_modify && resultCode == Result.Ok)
                {
                    // The edited point replaces only the point of the row at index; that row's
                    // IsChecked flag is kept.
                    var newPoint = Newtonsoft.Json.JsonConvert.DeserializeObject<PointPoco>(data.GetStringExtra(Base.Droid.Utils.ConstValue.NavBackKey));
                    this.CheckPoints[index].point = newPoint;
                    pointTableAdapter.NotifyDataSetChanged();
                }
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }
        
    }
    #endregion
}
