/*
 * Lets the user create, view or edit a horizontal road alignment, defined either as a list of
 * segments or as a list of intersection points. Initialize reads an AlignmentDefineParam from the
 * intent's JSON and builds action bar buttons by operation type. InitConfig then makes an empty
 * alignment for Add, or opens the stored one and fills the name and interval fields. GetFragment
 * hands the matching fragment the alignment's list for the chosen method. The map button opens
 * MapActivity with the alignment's elements. Save validates and computes the elements, then
 * creates or updates through the road service and returns the alignment as JSON to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Trimble.Ems.Lsi;
using Trimble.Ems.Definition;
using Trimble.Ems.Cross;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Utils.Pcl.Methods;
using Base.Droid.Utils;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using System.Globalization;
using App.Droid.CustomViews;
using Base.Droid.CustomViews;

namespace App.Droid.Activities
{
    /// <summary>
    /// Orientation is locked to portrait, and the listed configuration changes are handled by the
    /// running activity, so Android does not recreate it and lose unsaved input when they occur.
    /// </summary>
    [Activity(Label = "RoadDefineActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.LayoutDirection | ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Locale, Exported = true)]
    public class AlignmentHorizontalActivity : AtomFragmentBaseActivity
    {
        private EditText name;
        private DistanceEditText interval;

        private AlignmentHorizontalElementFragment alignmentHorizontalElementFragment;
        private AlignmentHorizontalIntersectionFragment alignmentHorizontalIntersectionFragment;

        /// <summary>
        /// Active job, read in InitConfig and passed to every road service call that opens, lists,
        /// creates or updates alignments.
        /// </summary>
        private JobPoco jobPoco;
        private bool isGridCoor;
        private ICrs crs;

        /// <summary>
        /// Alignment being edited. For Add it starts empty, with only the list for the chosen
        /// method created; otherwise it is loaded from the job.
        /// </summary>
        private AlignmentHorizontal alignmentHorizontal;

        /// <summary>
        /// Navigation input: type (Add, Update or View), method, the stored alignment to open, and
        /// the activity type that receives the result.
        /// </summary>
        private AlignmentDefineParam param;

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);

            // The fragment placed in fragment_container comes from GetFragment, which needs
            // alignmentHorizontal already set by InitConfig.
            LoadFragment(bundle, Resource.Id.fragment_container, Intent);
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.body_set_alignment_horizontal);
        }

        protected override void Initialize()
        {
            // FindViews, InitConfig, GetFragment and DestroyObjects all read param, so it must be
            // assigned here before any of them runs.
            param = JsonConvert.DeserializeObject<AlignmentDefineParam>(Intent.GetStringExtra(ConstValue.NavToKey));

            if (ActionBar != null)
            {
                // BySegment gets the segment title; every other method, Automatic included, gets
                // the intersection title.
                var title = param.method == AlignmentHorizontalDefineMethod.BySegment ? Resources.GetString(Resource.String.create_alignment_by_segment_horizontal_title) : Resources.GetString(Resource.String.create_alignment_by_intersection_horizontal_title);
                AtomActionBarMethods.SetTitle(ActionBar, title, PlateauService.jobService.ActiveJob);

                // View mode shows only the map button, with its own layout; Add and Update also
                // get the done button that calls SaveAlignment.
                if (param.type == OperationType.View)
                {
                    actions = new List<CustomViewAction>()
                    {
                        new CustomViewAction(Resource.Id.ic_map, ShowMap),
                    };
                    actionViewList = Base.Droid.Methods.BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.actionbar_profile, actions);
                }
                else
                {
                    actions = new List<CustomViewAction>()
                    {
                        new CustomViewAction(Resource.Id.ic_map, ShowMap),
                        new CustomViewAction(Resource.Id.ic_done, SaveAlignment),
                    };
                    actionViewList = Base.Droid.Methods.BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.actionbar_alignment_save, actions);
                }
            }

            base.Initialize();
        }
        protected override void DestroyEvents() { }
        protected override void DestroyObjects()
        {
            // Disposes the fragment that matches the current method; a method that is neither
            // BySegment nor ByIntersection disposes nothing here.
            if (param.method == AlignmentHorizontalDefineMethod.BySegment)
            {
                Base.Droid.Methods.BaseDisposeMethods.DisposeFragment(alignmentHorizontalElementFragment);
            }
            else if (param.method == AlignmentHorizontalDefineMethod.ByIntersection)
            {
                Base.Droid.Methods.BaseDisposeMethods.DisposeFragment(alignmentHorizontalIntersectionFragment);
            }

        }

        /// <summary>
        /// BySegment gets the element fragment with the alignment's element list; any other method
        /// gets the intersection fragment with the intersection point list. For an opened
        /// alignment, param.method was already overwritten with the stored method in InitConfig, so
        /// the fragment matches the loaded data.
        /// </summary>
        protected override Fragment GetFragment()
        {
            if (param.method == AlignmentHorizontalDefineMethod.BySegment)
            {
                alignmentHorizontalElementFragment = new AlignmentHorizontalElementFragment();
                // The fragment calls back through IsViewMode to learn whether editing is allowed.
                alignmentHorizontalElementFragment.OnIsViewMode += IsViewMode;
                alignmentHorizontalElementFragment.SetElements(alignmentHorizontal.alignmentHorizontalElements);
                return alignmentHorizontalElementFragment;
            }
            else
            {
                alignmentHorizontalIntersectionFragment = new AlignmentHorizontalIntersectionFragment();
                alignmentHorizontalIntersectionFragment.OnIsViewMode += IsViewMode;
                alignmentHorizontalIntersectionFragment.SetElements(alignmentHorizontal.alignmentIntersectionPoints);
                return alignmentHorizontalIntersectionFragment;
            }

        }
        private bool IsViewMode()
        {
            return param.type == OperationType.View;
        }

        protected override void FindViews()
        {
            name = Base.Droid.Methods.BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.et_alignment_name);
            // The name can only be entered on Add, which is also the only case where SaveAlignment
            // checks it for uniqueness; the interval stays editable in Update.
            name.Enabled = param.type == OperationType.Add ? true : false;
            interval = Base.Droid.Methods.BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.et_alignment_horizontal_interval);
            interval.Enabled = !(param.type == OperationType.View);
        }
        protected override void InitFields() { }

        protected override void InitConfig()
        {
            jobPoco = PlateauService.jobService.GetActiveJob();
            // GetCrs fills isGridCoor through the ref argument as well as returning the coordinate
            // system.
            crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);

            if (param.type == OperationType.Add)
            {
                alignmentHorizontal = new AlignmentHorizontal();
                alignmentHorizontal.horizontalDefineMethod = param.method;
                if (param.method == AlignmentHorizontalDefineMethod.BySegment)
                {
                    alignmentHorizontal.alignmentHorizontalElements = new List<AlignmentHorizontalElement>();
                }
                else if (param.method == AlignmentHorizontalDefineMethod.ByIntersection)
                {
                    alignmentHorizontal.alignmentIntersectionPoints = new List<AlignmentIntersectionPoint>();
                }
            }
            else
            {
                // InitConfig writes into name and interval, so FindViews must have run first.
                alignmentHorizontal = PlateauService.roadService.OpenAlignment(param.poco, jobPoco);
                // The stored method replaces whatever method the caller passed, so later branching
                // follows the real data.
                param.method = alignmentHorizontal.horizontalDefineMethod;
                name.Text = alignmentHorizontal.Name;
                // The invariant culture keeps the decimal point fixed whatever the device locale,
                // e.g. 12.5 becomes "12.5" and never "12,5".
                interval.DistanceText = alignmentHorizontal.Interval.ToString(CultureInfo.InvariantCulture);
            }
        }
        protected override void InitViews() { }

        private void ShowMap(object sender, EventArgs e)
        {
            try
            {
                var jobPoco = PlateauService.jobService.GetActiveJob();
                // The map needs an active job that has either a coordinate system or a grid scale;
                // with neither, the user is alerted and nothing opens.
                if (jobPoco == null || (jobPoco != null && !AtomValidateMethods.IsCoordSysExist(jobPoco.CoordSys) &&
                                                             !AtomValidateMethods.IsGridScale(jobPoco.CoordSys)))
                {
                    Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.create_road_require_job_to_show_map);
                    return;
                }

                // In intersection mode while editing, the elements shown on the map are rebuilt
                // from the current points: stations are computed first, then the points are
                // converted into the element list that ShowMapHandler sends. In View mode, the
                // loaded elements are used as they are.
                if (alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersection && param.type != OperationType.View)
                {
                    // At least two points are required, e.g. a single point is refused with this
                    // alert.
                    if (alignmentHorizontal.alignmentIntersectionPoints.Count < 2)
                    {
                        Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.alignment_create_intersection_min_not_satisfy);
                        return;
                    }

                    RoadIntersection.CalcIntersectionStation(alignmentHorizontal.alignmentIntersectionPoints);

                    alignmentHorizontal.alignmentHorizontalElements = RoadIntersection.TransferIntersectionToXYF(alignmentHorizontal.alignmentIntersectionPoints);

                }
                ShowMapHandler();
            }
            catch (Exception ex)
            {
                // Failures are only logged, so the user sees no message and the map does not open.
                this.Logger().Error(ex.ToString());
            }
        }

        private void ShowMapHandler()
        {
            MapParam mapParam = new MapParam();
            mapParam.operationType = MapOperationType.ViewRoad;
            // Only the horizontal elements go to the map, serialized as JSON under NavToKey
            // together with the ViewRoad operation.
            mapParam.elements = alignmentHorizontal.alignmentHorizontalElements;

            Intent intent = new Intent(this, typeof(MapActivity));
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(mapParam));
            // SingleTop with ClearTop reuses a MapActivity already in the task and closes the
            // activities above it, rather than stacking a second map.
            intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            this.StartActivity(intent);
        }

        private void SaveAlignment(object o, EventArgs e)
        {

            // Checks run in this order, and the first failure shows its own popup and stops the
            // save: trial alignment limit (Add only), blank name, duplicate name among the job's
            // alignments (Add only), empty list for the method, then the intersection minimum.
            if (param.type == OperationType.Add && AtomTrialMethods.IsAlignmentNumberExceed(this, jobPoco)) return;

            if (Base.Droid.Methods.BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, name.Text, Resource.String.create_alignment_name_is_null_or_whitespace)) { return; }

            if (param.type == OperationType.Add)
            {
                if (Base.Droid.Methods.BaseValidateMethods.isInputExist(this, name.Text, PlateauService.roadService.ListAlignment(jobPoco).Select(x => x.Name).ToList())) { return; }
            }

            // Because && binds tighter than ||, this rejects three cases: BySegment with a null or
            // empty element list, ByIntersection with a null or empty point list, and Automatic
            // whatever its data.
            if (alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.BySegment && (alignmentHorizontal.alignmentHorizontalElements == null || alignmentHorizontal.alignmentHorizontalElements.Count == 0)
                || (alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersection && (alignmentHorizontal.alignmentIntersectionPoints == null || alignmentHorizontal.alignmentIntersectionPoints.Count == 0)
                || (alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.Automatic)))
            {
                Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.create_alignment_no_horizontal_elements_defined);
                return;
            }

            // Reached with at least one point, so exactly one intersection point is refused here
            // rather than above.
            if (alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersection && alignmentHorizontal.alignmentIntersectionPoints.Count < 2)
            {
                Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.alignment_create_intersection_min_not_satisfy);
                return;
            }

            // Intersection stations are computed before CreateAlignment asks the service to
            // calculate the elements.
            if (alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersection)
                RoadIntersection.CalcIntersectionStation(alignmentHorizontal.alignmentIntersectionPoints);

            SaveAlignmentHandler();

        }

        private void SaveAlignmentHandler()
        {
            // If the calculation, station or interval checks fail, CreateAlignment has already
            // shown a popup, so nothing is saved.
            if (!CreateAlignment()) return;

            if (param.type == OperationType.Add)
            {
                if (PlateauService.roadService.CreateAlignment(alignmentHorizontal, jobPoco).Status.IsSuccess())
                {
                    Base.Droid.Methods.BasePopupMethods.ToastShow(this, Resource.String.popup_save_succeed, ToastLength.Short);
                    // A result is returned only when the caller named an activity type; the saved
                    // alignment travels as JSON under NavBackKey.
                    if (param != null && param.typeActivity != null)
                    {
                        Intent intent = new Intent(this, param.typeActivity);
                        intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(alignmentHorizontal));
                        SetResult(Result.Ok, intent);
                    }
                    Close();
                    return;
                }
                else
                {
                    Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.popup_save_train_error);
                    return;
                }
            }
            else if (param.type == OperationType.Update)
            {
                if (PlateauService.roadService.UpdateAlignment(alignmentHorizontal, jobPoco).Status.IsSuccess())
                {
                    Base.Droid.Methods.BasePopupMethods.ToastShow(this, Resource.String.dialog_alignment_update_complete, ToastLength.Short);
                    if (param != null && param.typeActivity != null)
                    {
                        Intent intent = new Intent(this, param.typeActivity);
                        intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(alignmentHorizontal));
                        SetResult(Result.Ok, intent);
                    }
                    Close();
                    return;
                }
                else
                {
                    Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.popup_update_train_error);
                    return;
                }
            }
        }

        private bool CreateAlignment()
        {
            // The service computes the horizontal elements; the element list is then used to read
            // the alignment's start and end stations.
            bool suc = PlateauService.roadService.CalculateHorizontalAlignmentElements(alignmentHorizontal);
            if (!suc) { Base.Droid.Methods.BasePopupMethods.AlertOK(this, Resource.String.popup_save_train_error); return false; };

            // Name and stations are written to the alignment before the interval is checked, so
            // they stay set even when the interval is rejected.
            alignmentHorizontal.Name = name.Text;
            // The start station comes from the first element's start and the end station from the
            // last element's end.
            alignmentHorizontal.StartStation = alignmentHorizontal.alignmentHorizontalElements[0].startStation;
            alignmentHorizontal.EndStation = alignmentHorizontal.alignmentHorizontalElements[alignmentHorizontal.alignmentHorizontalElements.Count - 1].endStation;

            if (Base.Droid.Methods.BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(this, interval.DistanceText, Resource.String.create_alignment_horizontal_interval_error)) { return false; }
            double tempInterval = ValueParseMethods.DoubleParse(interval.DistanceText);
            // The interval must be between 0.1 and the alignment length. For example, with
            // stations 0 to 250, any value from 0.1 to 250 is accepted, while 300 is refused with
            // a message that ends in "250".
            if (tempInterval < 0.1 || tempInterval > (alignmentHorizontal.EndStation - alignmentHorizontal.StartStation))
            {
                Base.Droid.Methods.BasePopupMethods.AlertOK(this, GetString(Resource.String.popup_interval_not_correct) + " " + (alignmentHorizontal.EndStation - alignmentHorizontal.StartStation).ToString(CultureInfo.InvariantCulture));
                return false;
            }
            alignmentHorizontal.Interval = tempInterval;

            return true;
        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            // Back is consumed here so that the discard prompt in Exit runs instead of the default
            // close.
            if (keyCode == Keycode.Back)
            {
                Exit();
                return true;
            }

            return base.OnKeyUp(keyCode, e);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The action bar Home (up) button goes through the same Exit path as Back.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Exit();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void Exit()
        {
            // In Add and Update the activity finishes only if the user confirms discarding
            // changes; in View mode it finishes at once.
            if (!IsViewMode())
            {
                Base.Droid.Methods.BasePopupMethods.AlertConfirm(this, Resource.String.general_msg_discard_changes, Resource.String.general_msg_close_no_save, () => { Finish(); return true; });
            }
            else
            {
                Finish();
            }
        }
    }
}
