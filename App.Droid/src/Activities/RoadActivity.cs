/*
 * Runs a multi-page road definition editor around a single RoadPoco. Initialize reads a JSON
 * navigation parameter that picks create, edit or view mode, InitRoad builds a new road or loads
 * one through the road service, and InitFragment creates six pages that share that road through
 * callbacks and through the list references handed to SetElements. Setting Index changes the page:
 * the root frame is reloaded and GetFragment returns fragmentList[Index]. Back and Home return to
 * page 0 before the activity exits. The map button checks the active job's coordinate system,
 * turns intersection points into horizontal elements when needed, and starts MapActivity with
 * those elements.
 */
using Android.App;
using Newtonsoft.Json;
using System.Collections.Generic;
using Android.Content.PM;
using Base.Droid.Activities;
using Android.OS;
using Base.Droid.Utils;
using Android.Content;
using App.Droid.Fragments;
using App.Droid.Methods;
using Trimble.Ems.Cross;
using Android.Runtime;
using Android.Views;
using System;
using static Trimble.Ems.Cross.Log;
using Android.Graphics;
using Android.Widget;
using static Android.Views.View;
using Android.Util;
using Android.Support.V4.Content;
using Android;
using Android.Text;
using Services.Pcl.Roads;
using Services.Pcl.Poco;
using App.Droid.Utils;
using Base.Droid.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "RoadActivity", Icon = "@drawable/ic_action_atom", Exported = true, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class RoadActivity : AtomFragmentBaseActivity
    {
        /// <summary>
        /// Backing value for IsShowMap. It starts true, so the map button is visible until a page
        /// raises OnShowMap(false). OnCreateOptionsMenu reads this field directly.
        /// </summary>
        bool isShowMap = true;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // While index is still at its default of 0, GetFragment hands this first load the road
            // define page.
            LoadFragment(bundle, Resource.Id.root_framelayout, this.Intent);
        }

        /// <summary>
        /// These pages are kept as separate fields as well as in fragmentList, because the Index
        /// setter and ShowMap call the element and intersection pages directly.
        /// </summary>
        RoadDefineFragment roadDefineFragment;
        AlignmentHorizontalElementFragment alignmentHorizontalElementFragment;
        AlignmentHorizontalIntersectionFragment alignmentHorizontalIntersectionFragment;
        AlignmentVerticalFragment alignmentVerticalFragment;
        AlignmentCrossSectionFragment alignmentCrossSectionFragment;
        RoadDefineCheckFragment roadDefineCheckFragment;
        /// <summary>
        /// A page's position in this list is its page number: 0 define, 1 horizontal elements, 2
        /// intersections, 3 vertical, 4 cross sections, 5 check.
        /// </summary>
        List<AtomBaseFragment> fragmentList;

        /// <summary>
        /// The one road being edited. Pages reach it through OnGetRoadPoco or work on the lists
        /// inside it that they were given.
        /// </summary>
        RoadPoco roadPoco;
        /// <summary>
        /// Current page number. Change it only through the Index property, so the define-method
        /// check and the frame reload both run.
        /// </summary>
        int index;
        /// <summary>
        /// Filled from a ViewRoadsParam. It supplies the mode in type, the road to open in poco,
        /// and the activity type used when returning a result.
        /// </summary>
        ActivityNavParam param;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.edit_road);
        }

        protected override void Initialize()
        {
            // Deserialisation fails if the NavToKey extra is missing or is not valid JSON, and
            // every later mode check depends on param.
            param = JsonConvert.DeserializeObject<ViewRoadsParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));
            if (this.ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.road_define), PlateauService.jobService.ActiveJob??null);
                // The map action is wired only when an ActionBar exists. Its click runs ShowMap,
                // and its view is the one OnCreateOptionsMenu shows or hides.
                actions = new List<CustomViewAction>();
                actions.Add(new CustomViewAction(Resource.Id.menu_map, ShowMap));
                actionViewList = BaseActionBarMethods.setActionBarCustomView(this, this.ActionBar, Resource.Layout.actionbar_right_map, actions);
            }
            InitRoad();
            // InitRoad must run before InitFragment, because the fragments receive lists taken
            // from roadPoco.
            InitFragment();
            base.Initialize();
        }

        protected override void DestroyEvents()
        {

        }

        protected override void DestroyObjects()
        {
            // The indices 0 to 5 assume all six fragments were created in InitFragment.
            BaseDisposeMethods.DisposeFragment(fragmentList[0]);
            BaseDisposeMethods.DisposeFragment(fragmentList[1]);
            BaseDisposeMethods.DisposeFragment(fragmentList[2]);
            BaseDisposeMethods.DisposeFragment(fragmentList[3]);
            BaseDisposeMethods.DisposeFragment(fragmentList[4]);
            BaseDisposeMethods.DisposeFragment(fragmentList[5]);
        }

        /// <summary>
        /// Subscribes each page only to the callbacks it uses. Every page except the check page can
        /// toggle the map button, and only the define page can switch pages, query edit mode or
        /// close. The define and check pages read the whole road through OnGetRoadPoco.
        /// </summary>
        void InitFragment()
        {
            roadDefineFragment = new RoadDefineFragment();
            roadDefineFragment.OnShowMap +=OnShowMap;
            roadDefineFragment.OnIsViewMode +=IsViewMode;
            roadDefineFragment.OnIsEditMode +=IsEditMode;
            roadDefineFragment.OnGetRoadPoco +=OnGetRoadPoco;
            roadDefineFragment.OnShowTitle+=OnShowTitle;
            roadDefineFragment.OnSwitchFragment +=SwitchFragment;
            roadDefineFragment.OnClose += RoadDefineFragment_OnClose;

            alignmentHorizontalElementFragment = new AlignmentHorizontalElementFragment();
            alignmentHorizontalElementFragment.OnShowMap += OnShowMap;
            alignmentHorizontalElementFragment.OnIsViewMode += IsViewMode;
            alignmentHorizontalElementFragment.OnShowTitle += OnShowTitle;
            // The fragments get the roadPoco lists themselves, so their edits land directly in
            // roadPoco.
            alignmentHorizontalElementFragment.SetElements(roadPoco.alignmentHorizontal.alignmentHorizontalElements);

            alignmentHorizontalIntersectionFragment = new AlignmentHorizontalIntersectionFragment();
            alignmentHorizontalIntersectionFragment.OnShowMap += OnShowMap;
            alignmentHorizontalIntersectionFragment.OnIsViewMode += IsViewMode;
            alignmentHorizontalIntersectionFragment.OnShowTitle += OnShowTitle;
            alignmentHorizontalIntersectionFragment.SetElements(roadPoco.alignmentHorizontal.alignmentIntersectionPoints);

            alignmentVerticalFragment = new AlignmentVerticalFragment();
            alignmentVerticalFragment.OnShowMap += OnShowMap;
            alignmentVerticalFragment.OnIsViewMode += IsViewMode;
            alignmentVerticalFragment.OnShowTitle += OnShowTitle;
            alignmentVerticalFragment.SetElements(roadPoco.alignmentVerticals);

            alignmentCrossSectionFragment = new AlignmentCrossSectionFragment();
            alignmentCrossSectionFragment.OnShowMap += OnShowMap;
            alignmentCrossSectionFragment.OnIsViewMode += IsViewMode;
            alignmentCrossSectionFragment.OnShowTitle += OnShowTitle;
            // Left and right cross sections are two separate lists, and both are edited on the
            // same page.
            alignmentCrossSectionFragment.SetElements(roadPoco.alignmentCrossSectionLefts, roadPoco.alignmentCrossSectionRights);

            roadDefineCheckFragment = new RoadDefineCheckFragment();
            roadDefineCheckFragment.OnGetRoadPoco += OnGetRoadPoco;
            roadDefineCheckFragment.OnShowTitle += OnShowTitle;

            fragmentList = new List<AtomBaseFragment>();
            fragmentList.Add(roadDefineFragment);
            fragmentList.Add(alignmentHorizontalElementFragment);
            fragmentList.Add(alignmentHorizontalIntersectionFragment);
            fragmentList.Add(alignmentVerticalFragment);
            fragmentList.Add(alignmentCrossSectionFragment);
            fragmentList.Add(roadDefineCheckFragment);
        }

        private void RoadDefineFragment_OnClose()
        {
            if (param.typeActivity != null)
            {
                // A result is returned only when the caller named an activity type; either way the
                // activity closes.
                Intent resultIntent = new Intent(this, param.typeActivity);
                // The whole road is sent back as JSON under NavBackKey, including any elements
                // that ShowMap regenerated from intersection points.
                resultIntent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(roadPoco));
                SetResult(Result.Ok, resultIntent);
            }
            this.Close();
        }
        
        /// <summary>
        /// Page requests from the define page go through the Index setter instead of the field, so
        /// the frame actually reloads.
        /// </summary>
        private void SwitchFragment(int index)
        {
            this.Index = index;
        }

        /// <summary>
        /// Lets any page replace the action bar title, passing the active job the same way
        /// Initialize does.
        /// </summary>
        private void OnShowTitle(string title)
        {
            AtomActionBarMethods.SetTitle(this.ActionBar, title, PlateauService.jobService.ActiveJob??null);
        }

        RoadPoco OnGetRoadPoco()
        {
            return roadPoco;
        }

        void OnShowMap(bool obj)
        {
            this.IsShowMap = obj;
        }

        /// <summary>
        /// Modes come from param.type: V is view and E is edit, while C (create) is tested directly
        /// in InitRoad, the Index setter and ShowMap.
        /// </summary>
        bool IsViewMode()
        {
            return param.type == OperationType.V;
        }

        bool IsEditMode()
        {
            return param.type == OperationType.E;
        }

        public bool IsShowMap
        {
            get
            {
                return this.isShowMap;
            }
            set
            {
                this.isShowMap = value;
                // Redrawing the options menu re-runs OnCreateOptionsMenu, which shows or hides the
                // map button from isShowMap.
                this.InvalidateOptionsMenu();//会调用OnCreateOptionMenu
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                // In create mode with the XYFS method, leaving page 1 or 2 with data already
                // entered switches the define method to ELE or INT. The check uses the old index,
                // the page being left, before it is overwritten below.
                if (param.type == OperationType.C && roadPoco.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.XYFS)
                {
                    //如果为添加类型且XYFS方法，判断如果水平定义数据有的，修改定义方式
                    if (index == 1 && alignmentHorizontalElementFragment.GetElements().Count > 0)
                    {
                        // Example: in create mode with XYFS, the user enters two elements on page
                        // 1 and presses Back. The old index is still 1 and the count is 2, so the
                        // method becomes ELE before index is set to 0.
                        roadPoco.alignmentHorizontal.horizontalDefineMethod = AlignmentHorizontalDefineMethod.ELE;
                    }
                    else if (index == 2 && alignmentHorizontalIntersectionFragment.GetElements().Count > 0)
                    {
                        roadPoco.alignmentHorizontal.horizontalDefineMethod = AlignmentHorizontalDefineMethod.INT;
                    }
                }
                this.index = value;

                // Reloading the frame calls GetFragment, so index must already be updated before
                // this line.
                LoadFragment(null, Resource.Id.root_framelayout, this.Intent); //会调用GetFragment
            }
        }

        protected override Fragment GetFragment()
        {
            // The index must be in the range 0 to 5 and match the order fragmentList is filled in
            // InitFragment.
            return fragmentList[this.Index];
        }

        private void InitRoad()
        {
            // Create mode starts a new road with every alignment list empty but not null, so the
            // fragments and the map checks can use Count safely. Other modes load the road through
            // the road service.
            if(param.type == OperationType.C)
            {
                // A new road gets its UpdateTime from the local clock when it is created here.
                roadPoco = new RoadPoco();
                roadPoco.UpdateTime = DateTime.Now;
                roadPoco.alignmentHorizontal = new AlignmentHorizontal();
                roadPoco.alignmentHorizontal.horizontalDefineMethod = AlignmentHorizontalDefineMethod.XYFS;
                roadPoco.alignmentHorizontal.alignmentHorizontalElements = new List<AlignmentHorizontalElement>();
                roadPoco.alignmentHorizontal.alignmentIntersectionPoints = new List<AlignmentIntersectionPoint>();
                roadPoco.alignmentVerticals = new List<AlignmentVertical>();
                roadPoco.alignmentCrossSectionLefts = new List<AlignmentCrossSection>();
                roadPoco.alignmentCrossSectionRights = new List<AlignmentCrossSection>();
            }
            else
            {
                // In edit and view mode the road comes from the road service, and the fragments
                // then edit the lists held by that object.
                roadPoco = PlateauService.roadService.OpenRoad(param.poco);
            }
        }

        /// <summary>
        /// Click handler for the map button. Any exception raised during validation, conversion or
        /// launch is logged and shown as a validation-failed alert instead of ending the activity.
        /// </summary>
        void ShowMap(object sender, EventArgs e)
        {
            try
            {
                var job = PlateauService.jobService.GetActiveJob();
                // A map needs an active job whose coordinate system either exists or is a grid
                // scale.
                if (job == null || (job != null && !AtomValidateMethods.IsCoordSysExist(job.CoordSys) && !AtomValidateMethods.IsGridScale(job.CoordSys)))
                {
                    // With no active job, or with a coordinate system that neither exists nor is a
                    // grid scale, the user is told why and no map opens.
                    BasePopupMethods.AlertOK(this, Resource.String.map_display_must_coordinate);
                    return;
                }
                // Intersection data is drawn through converted elements; at least two points are
                // needed to form a line. View mode skips the conversion and uses the stored
                // elements.
                if (roadPoco.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.INT || Index == 2)
                {
                    if (param.type == OperationType.C || param.type == OperationType.E)
                    {
                        // Example: with one intersection point the alert is shown and nothing else
                        // runs. With two or more, stations are calculated and the points are
                        // converted.
                        if (roadPoco.alignmentHorizontal.alignmentIntersectionPoints.Count < 2)
                        {
                            BasePopupMethods.AlertOK(this, Resource.String.map_display_must_intersection_point);
                            return;
                        }
                        else
                        {
                            //转化为XYF数据
                            RoadIntersection.CalcIntersectionStation(roadPoco.alignmentHorizontal.alignmentIntersectionPoints);
                            // This overwrites the element list in roadPoco, so any elements
                            // entered on page 1 are replaced.
                            roadPoco.alignmentHorizontal.alignmentHorizontalElements = RoadIntersection.TransferIntersectionToXYF(roadPoco.alignmentHorizontal.alignmentIntersectionPoints);
                            // The element page gets the new list so it shows the converted
                            // elements instead of the list that was replaced.
                            alignmentHorizontalElementFragment.SetElements(roadPoco.alignmentHorizontal.alignmentHorizontalElements);
                        }
                    }
                }
                ShowMapHandler();
            }
            catch (Exception ee)
            {
                Logger<RoadActivity>(this).Error(ee.ToString());

                BasePopupMethods.AlertOK(this, Resource.String.dlg_validate_failed_content);
            }
        }

        /// <summary>
        /// Only the horizontal element list is placed in MapParam here, under the ViewRoad
        /// operation, so the map draws the road's horizontal alignment.
        /// </summary>
        void ShowMapHandler()
        {
            MapParam mapParam = new MapParam();
            mapParam.operationType = MapOperationType.ViewRoad;
            mapParam.elements = roadPoco.alignmentHorizontal.alignmentHorizontalElements;
            var intent = new Intent(this, typeof(MapActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(mapParam));
            // ClearTop and SingleTop reuse an existing MapActivity rather than stacking another
            // one.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            this.StartActivity(intent);
        }

        /// <summary>
        /// The map button is found among the activity's views, not in the menu, because it sits in
        /// the custom action bar layout. Gone removes it from the layout instead of only hiding it.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            View showMapView = this.FindViewById(Resource.Id.menu_map);
            if (isShowMap)
            {
                showMapView.Visibility = ViewStates.Visible;
            }
            else
            {
                showMapView.Visibility = ViewStates.Gone;
            }
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Returning true consumes Back, so the system does not finish the activity itself.
        /// Navigation goes through Index and Exit instead.
        /// </summary>
        public override bool OnKeyUp([GeneratedEnum] Keycode keyCode, KeyEvent e)
        {

            if (keyCode == Keycode.Back)
            {
                // Back or Home on any sub page returns to page 0. Only on page 0 does it exit,
                // asking for confirmation unless the road is in view mode.
                if (this.Index != 0)
                {
                    this.Index = 0;
                }
                else
                {
                    Exit();
                }
                return true;
            }
            else
            {
                return base.OnKeyUp(keyCode, e);
            }
        }

        /// <summary>
        /// The action bar Home item follows the same rule as Back: leave the sub page first, and
        /// exit only from page 0.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                if (this.Index != 0)
                {
                    this.Index = 0;
                }
                else
                {
                    Exit();
                }
                return true;
            }
            else
            {
                return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// In create and edit mode the user must confirm before the activity finishes, so entered
        /// road data is not dropped by a single key press. View mode has nothing to lose and
        /// finishes at once.
        /// </summary>
        void Exit()
        {
            if (!IsViewMode())
            {
                BasePopupMethods.AlertConfirm(this, Resource.String.dlg_back_title, Resource.String.dlg_back_content,
                    () =>
                    {
                        // The confirm callback returns true, presumably to close the dialog after
                        // the activity finishes.
                        this.Finish();
                        return true;
                    },
                    null,
                    0, null, true);
            }
            else
            {
                this.Finish();
            }
        }

        #region 以下为iiBaseActivity所需方法
        /// <summary>
        /// These base-class hooks are left empty because this activity does its setup in
        /// Initialize, InitRoad and InitFragment.
        /// </summary>
        protected override void FindViews()
        {

        }

        protected override void InitFields()
        {

        }

        protected override void InitConfig()
        {

        }

        protected override void InitViews()
        {

        }
        #endregion
    }
}
