/*
 * Drives the road-definition screen, which has name and interval inputs, three alignment entries,
 * a check button and a create/save button. The road object stays with the host and is fetched
 * through OnGetRoadPoco in each handler, while OnIsViewMode and OnIsEditMode decide which inputs
 * and buttons are usable. The alignment entries and a successful check do not edit the road here;
 * they ask the host to switch to another screen by index. Saving validates the horizontal and
 * vertical alignments and computes elements through the road service. It then derives the stations
 * and the interval, updates or creates the road, and closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using App.Droid.Methods;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Services.Pcl.Poco;
using Services.Pcl.Roads;
using Utils.Pcl.Methods;
using Base.Droid.CustomViews;
using System.Globalization;

namespace App.Droid.Fragments
{
    public class RoadDefineFragment : AtomBaseFragment
    {
        LinearLayout nameRow;
        EditText name;
        /// <summary>
        /// Sampling interval. When saving it must lie between 0.1 and the road length, which is
        /// EndStation minus StartStation.
        /// </summary>
        DistanceEditText interval;
        RelativeLayout horizontaAlignment;
        RelativeLayout verticalAlignment;
        RelativeLayout crossSectionAlignment;
        Button check;
        Button create;
        /// <summary>
        /// Created in InitFields and dismissed in DestroyEvents, so the dialog does not outlive the
        /// fragment's views.
        /// </summary>
        ProgressDialogView progress;

        public event Action<bool> OnShowMap;
        public event Func<RoadPoco> OnGetRoadPoco;
        public event Action<string> OnShowTitle;
        public event Func<bool> OnIsViewMode;
        public event Func<bool> OnIsEditMode;
        /// <summary>
        /// The host switches screens by index: 1 is horizontal by element, 2 is horizontal by
        /// intersection point, 3 is vertical, 4 is cross section, and 5 follows a successful check.
        /// </summary>
        public event Action<int> OnSwitchFragment;
        public event Action OnClose;

        #region Overrides of AtomBaseFragment

        protected override void DestroyEvents()
        {
            if (progress != null)
            {
                progress.Dismiss();
            }
            if (horizontaAlignment != null)
            {
                horizontaAlignment.Click -= horizontaAlignment_Click;
            }
            if (verticalAlignment != null)
            {
                verticalAlignment.Click -= verticalAlignment_Click;
            }
            if (crossSectionAlignment != null)
            {
                crossSectionAlignment.Click -= crossSectionAlignment_Click;
            }
            if (create != null)
            {
                create.Click -= create_Click;
            }
            if (check != null)
            {
                check.Click -= check_Click;
            }
        }

        protected override void DestroyObjects()
        {
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.main_roaddefinefragment, container, false);
        }

        protected override void FindViews()
        {
            nameRow = BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.main_road_name_row);
            name = BaseViewMethods.FindViewById<EditText>(viewList, view, Resource.Id.main_road_name);
            interval = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.main_road_interval);
            horizontaAlignment = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.main_road_horizontal_alignment);
            verticalAlignment = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.main_road_vertical_alignment);
            crossSectionAlignment = BaseViewMethods.FindViewById<RelativeLayout>(viewList, view, Resource.Id.main_road_cross_section_alignment);
            create = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.main_road_create);
            check = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.main_road_check);

            var isViewMode = OnIsViewMode?.Invoke();
            // In view mode the name and interval are read-only; InitConfig also hides the check
            // and create buttons.
            if (isViewMode.Value)
            {
                name.Enabled = false;
                interval.Enabled = false;
            }
        }

        protected override void InitFields()
        {
            progress = new ProgressDialogView(context, Resource.String.main_pipe_define_processing);
        }

        protected override void InitConfig()
        {
            OnShowMap?.Invoke(true);
            OnShowTitle?.Invoke(Resources.GetString(Resource.String.main_road_define_title));

            var poco = OnGetRoadPoco?.Invoke();
            // Only a non-blank name and a positive interval are copied into the inputs, so a fresh
            // road starts with empty fields instead of 0.
            if (!String.IsNullOrWhiteSpace(poco.Name))
            {
                name.Text = poco.Name;
            }

            if (poco.Interval > 0)
            {
                interval.DistanceText = poco.Interval.ToString(CultureInfo.InvariantCulture);
            }

            check.Visibility = (bool)OnIsViewMode?.Invoke() ? ViewStates.Gone : ViewStates.Visible;
            create.Visibility = (bool)OnIsViewMode?.Invoke() ? ViewStates.Gone : ViewStates.Visible;

            // In edit mode the create button is relabelled as save, and CreateRoad then calls
            // UpdateRoad instead of CreateRoad.
            if ((bool)OnIsEditMode?.Invoke())
            {
                create.Text = GetString(Resource.String.btn_save);
            }
        }

        protected override void InitViews()
        {
            horizontaAlignment.Click += horizontaAlignment_Click;
            verticalAlignment.Click += verticalAlignment_Click;
            crossSectionAlignment.Click += crossSectionAlignment_Click;
            create.Click += create_Click;
            check.Click += check_Click;
        }

        #endregion

        void horizontaAlignment_Click(object sender, EventArgs e)
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);

            var road = OnGetRoadPoco?.Invoke();
            // A road that already has a horizontal method opens its editor directly. For any other
            // method value the user picks one of the two.
            if (road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByElement)
            {
                OnSwitchFragment?.Invoke(1);
            }
            else if (road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersectionPoint)
            {
                OnSwitchFragment?.Invoke(2);
            }
            else
            {
                var isViewMode = OnIsViewMode?.Invoke();
                ShowDataTypeSelectedDialog(isViewMode.Value);
            }
        }

        /// <summary>
        /// Both variants map their first choice to index 1 and their second to index 2; only the
        /// labels differ between view mode and edit mode.
        /// </summary>
        void ShowDataTypeSelectedDialog(bool isViewMode = false)
        {
            if (isViewMode)
            {
                BasePopupMethods.AlertSelect(context,
                new List<string>
                {
                    Resources.GetString(Resource.String.main_road_element_manual_list_title),
                    Resources.GetString(Resource.String.main_road_intersection_manual_list_title),
                },
                new List<Action>
                {
                    () => { OnSwitchFragment?.Invoke(1); },
                    () => { OnSwitchFragment?.Invoke(2); },
                });
            }
            else
            {
                BasePopupMethods.AlertSelect(context,
                new List<string>
                {
                    Resources.GetString(Resource.String.main_road_alignment_horizontal_element_manual),
                    Resources.GetString(Resource.String.main_road_alignment_horizontal_intersection_manual),
                },
                new List<Action>
                {
                    () => { OnSwitchFragment?.Invoke(1); },
                    () => { OnSwitchFragment?.Invoke(2); },
                });
            }
        }

        void verticalAlignment_Click(object sender, EventArgs e)
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);

            OnSwitchFragment?.Invoke(3);
        }

        void crossSectionAlignment_Click(object sender, EventArgs e)
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);

            OnSwitchFragment?.Invoke(4);
        }

        void create_Click(object sender, EventArgs e)
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);

            // The trial road-count limit is checked only when creating; saving an existing road
            // skips it.
            var isEdit = OnIsEditMode?.Invoke();
            if (!isEdit.Value)
            {
                if (AtomTrialMethods.IsRoadNumberExceed(context))
                {
                    return;
                }
            }

            var road = OnGetRoadPoco?.Invoke();
            //To keep the station of each major intersection point unchanged before eidt the road or linear
            if (road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersectionPoint)
            {
                RoadIntersection.CalcIntersectionStation(road.alignmentHorizontal.alignmentIntersectionPoints);
            }
            CreateRoad();
        }

        void CreateRoad()
        {
            try
            {
                var roadName = name.Text.Trim();
                // The name is validated before anything about the road itself, so a blank name is
                // reported first.
                if (String.IsNullOrWhiteSpace(roadName))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.errorInputRoadname);
                    return;
                }

                var road = OnGetRoadPoco?.Invoke();
                // The horizontal alignment counts as undefined when its method is InvalidMethod,
                // or when the list belonging to its method is null or empty.
                if ((road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByElement &&
                    (road.alignmentHorizontal.alignmentHorizontalElements == null || road.alignmentHorizontal.alignmentHorizontalElements.Count == 0)) ||
                    (road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersectionPoint &&
                    (road.alignmentHorizontal.alignmentIntersectionPoints == null || road.alignmentHorizontal.alignmentIntersectionPoints.Count == 0)) ||
                    road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.InvalidMethod)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.main_road_alignment_horizontal_not_define);
                    return;
                }
                // The earlier check already excluded a null list here, so Count is safe to read.
                // The intersection method needs at least two points.
                if (road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersectionPoint &&
                    road.alignmentHorizontal.alignmentIntersectionPoints.Count < 2)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.main_alignment_intersection_min_count);
                    return;
                }
                // The vertical alignment is optional; an empty or null list passes. If entries
                // exist there must be at least three and the last must be EndPoint, so two entries
                // are rejected.
                if (road.alignmentVerticals != null && road.alignmentVerticals.Count > 0)
                {
                    if (road.alignmentVerticals.Count < 3)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.main_road_alignment_vertical_min_count);
                        return;
                    }
                    if (road.alignmentVerticals[road.alignmentVerticals.Count - 1].type != AlignmentVerticalElementType.EndPoint)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.main_road_alignment_vertical_invaild_end_type);
                        return;
                    }
                }
                //创建时计算平曲线
                if (!PlateauService.roadService.CalculateRoadElements(road))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.task_add_error);
                    return;
                }

                road.Name = roadName;
                // Stations come from the computed elements: the start of the first and the end of
                // the last. They are copied to both the road and its horizontal alignment.
                // Indexing [0] assumes CalculateRoadElements left elements in the list, and any
                // exception here goes to the catch below.
                road.StartStation = road.alignmentHorizontal.alignmentHorizontalElements[0].startStation;
                road.alignmentHorizontal.StartStation = road.StartStation;
                road.EndStation = road.alignmentHorizontal.alignmentHorizontalElements[road.alignmentHorizontal.alignmentHorizontalElements.Count - 1].endStation;
                road.alignmentHorizontal.EndStation = road.EndStation;

                // The interval is parsed only after the stations are set, because its upper bound
                // is the road length.
                var inter = ValueParseMethods.DoubleParse(interval.DistanceText);
                if (Double.IsNaN(inter))
                {
                    BasePopupMethods.AlertOK(context, Resource.String.main_road_interval_input_error);
                    return;
                }
                // The allowed range is [0.1, length]. For example, stations 100 to 350 give a
                // length of 250, so 0.05 or 300 is rejected and the alert text ends with "250".
                if (inter < 0.1 || inter > (road.EndStation - road.StartStation))
                {
                    BasePopupMethods.AlertOK(context, GetString(Resource.String.main_road_interval_input_range) + " " + (road.EndStation - road.StartStation).ToString(CultureInfo.InvariantCulture));
                    return;
                }
                road.Interval = inter;
                road.alignmentHorizontal.Interval = road.Interval;

                var isEdit = OnIsEditMode?.Invoke();
                if (isEdit.Value)
                {
                    var res = PlateauService.roadService.UpdateRoad(road);
                    if (!res.Status.IsSuccess())
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.task_add_error);
                        return;
                    }
                }
                else
                {
                    // New roads must not reuse a name from ListRoad(false). On a match this
                    // handler returns with no alert of its own.
                    if (BaseValidateMethods.isInputExist(context, road.Name, PlateauService.roadService.ListRoad(false).Select(t => t.Name).ToList(), true))
                    {
                        return;
                    }

                    var res = PlateauService.roadService.CreateRoad(road);
                    if (!res.Status.IsSuccess())
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.task_add_error);
                        return;
                    }
                }

                // Success is reported with a toast, and the host is asked to close the screen.
                BasePopupMethods.ToastShow(context, Resource.String.Result_Success, ToastLength.Short);
                OnClose?.Invoke();
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(context, Resource.String.task_add_error);
                this.Logger().ErrorException("create road model", ex);
            }
        }

        /// <summary>
        /// A lighter validation than CreateRoad: name, interval and InvalidMethod are not checked,
        /// and nothing is saved. With a method that matches neither branch, it goes straight to the
        /// element calculation.
        /// </summary>
        void check_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);
                
                var road = OnGetRoadPoco?.Invoke();
                if (road == null || road == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.main_road_element_station_range);
                    return;
                }

                if (road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByIntersectionPoint)
                {
                    if (road.alignmentHorizontal.alignmentIntersectionPoints.Count < 2)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.main_alignment_intersection_min_count);
                        return;
                    }
                    if (!CheckAlignmentVertical(road))
                    {
                        return;
                    }
                    // Intersection stations are recomputed before the elements are calculated, as
                    // create_Click also does.
                    RoadIntersection.CalcIntersectionStation(road.alignmentHorizontal.alignmentIntersectionPoints);
                }
                else if (road.alignmentHorizontal.horizontalDefineMethod == AlignmentHorizontalDefineMethod.ByElement)
                {
                    if (road.alignmentHorizontal.alignmentHorizontalElements == null || road.alignmentHorizontal.alignmentHorizontalElements.Count == 0)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.task_add_error);
                        return;
                    }
                    if (!CheckAlignmentVertical(road))
                    {
                        return;
                    }
                }

                CreateRoadElements(road);
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(context, Resource.String.task_add_error);

                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// The check runs only with three or more entries, and stations must not decrease; equal
        /// neighbours pass. For example, 0, 100, 80 fails at i = 2, while any list shorter than
        /// three passes unchecked.
        /// </summary>
        bool CheckAlignmentVertical(RoadPoco road)
        {
            if (road.alignmentVerticals != null && road.alignmentVerticals.Count >= 3)
            {
                //检查竖曲线
                for (int i = 1; i < road.alignmentVerticals.Count; i++)
                {
                    if (road.alignmentVerticals[i].station < road.alignmentVerticals[i - 1].station)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.main_road_alignment_vertical_invaild_station);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// If the calculation fails, the alert is shown and the screen does not switch, so the
        /// check screen is never opened with uncomputed elements.
        /// </summary>
        void CreateRoadElements(RoadPoco road)
        {
            //计算平曲线
            if (!PlateauService.roadService.CalculateRoadElements(road))
            {
                BasePopupMethods.AlertOK(context, Resource.String.task_add_error);
                return;
            }

            ShowCheckFragment(road);
        }

        /// <summary>
        /// Sets the road's start and end stations from the first and last computed elements, which
        /// are the bounds the check screen tests the station against. Unlike CreateRoad, it does
        /// not copy them to alignmentHorizontal. It then asks the host for screen 5.
        /// </summary>
        void ShowCheckFragment(RoadPoco road)
        {
            road.StartStation = road.alignmentHorizontal.alignmentHorizontalElements[0].startStation;
            road.EndStation = road.alignmentHorizontal.alignmentHorizontalElements[road.alignmentHorizontal.alignmentHorizontalElements.Count - 1].endStation;
            OnSwitchFragment?.Invoke(5);
        }
    }
}
