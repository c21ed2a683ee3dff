/*
 * A fragment for building and editing the ordered list of horizontal alignment intersection
 * points: one Start, any number of simple curves, and at most one Finish. The host passes its list
 * with SetElements before the views are found, and the fragment changes that same list in place;
 * GetElements returns it. A form with a type spinner, a point picker, a station and the curve
 * parameters feeds Add_Click. Add_Click adds a row, saves an edited row, or inserts a row above a
 * chosen one, and the mode is held in editMode, editIndex, insertIndex and the add button's text.
 * Tapping a row opens a menu of edit, delete, insert and move actions. FindViews must run before
 * InitFields, because InitFields fills typeAdapter and sets SelectedType, which reads the spinner.
 */
using Android.Widget;
using Android.Graphics;
using Android.Content;
using System;
using System.Collections.Generic;
using Android.Views;
using Android.App;
using Base.Droid.Methods;
using App.Droid.CustomViews;
using System.Globalization;
using Services.Pcl;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;
using System.Linq;
using Services.Pcl.Roads;
using Utils.Pcl.Methods;
using Base.Droid;
using Trimble.Ssi.Core.Common;
using Base.Droid.CustomViews;
using App.Droid.Utils;
using Base.Droid.Utils;
using App.Droid.Methods;
using App.Droid.Adapters;

namespace App.Droid.Fragments
{
    public class AlignmentHorizontalIntersectionFragment : AtomBaseFragment
    {
        private CustomViews.RowCollapseExpand parameterRow;
        private TableLayout parameterTable;
        private Spinner type;
        private TextView name;
        private TextView nameInner;
        private TableRow stationRow;
        private StationEditText station;
        private ImageButton stationCalc;
        private DistanceEditText radius;
        private DistanceEditText ls1;
        private DistanceEditText ls2;
        private Button cancel;
        private Button add;
        private ListView pointList;
        private ArrayAdapter<string> typeAdapter;
        private ListViewAlignmentIntersectionPointsAdapter pointListAdapter;
        private List<AlignmentIntersectionPoint> points;
        /// <summary>
        /// Holds -1 whenever no row is being edited, and is only read while editMode is true.
        /// </summary>
        private int editIndex = -1;
        /// <summary>
        /// The row that the next insert should land above. It is only used while the add button
        /// shows the insert-above text.
        /// </summary>
        private int insertIndex;
        private List<string> typeItems = new List<string>();
        /// <summary>
        /// The point chosen in the main picker or loaded by EditAction. New and saved rows take
        /// this point.
        /// </summary>
        private PointPoco pointPoco;
        /// <summary>
        /// The point chosen inside the station-calculation dialog, measured against pointPoco.
        /// </summary>
        private PointPoco pointPocoCalc;
        /// <summary>
        /// While this is true, PointHandler opens no menu, so the row indices cannot shift under a
        /// pending edit.
        /// </summary>
        private bool editMode;
        /// <summary>
        /// OnIsViewMode is cast straight to bool in InitViews and in the row click handlers, so the
        /// host must subscribe it before those run.
        /// </summary>
        public event Action<bool> OnShowMap;
        public event Func<bool> OnIsViewMode;
        public event Action<String> OnShowTitle;
        /// <summary>
        /// Stores the caller's reference, and every add, delete and move changes that list. It must
        /// be called before FindViews, which builds the list adapter over it.
        /// </summary>
        public void SetElements(List<AlignmentIntersectionPoint> points)
        {
            this.points = points;
        }
        public List<AlignmentIntersectionPoint> GetElements()
        {
            return this.points;
        }
        private FrameLayout startPointContainer;
        private GetElementFragment startPointFragment;
        private GetElementFragment piPointFragment;
        /// <summary>
        /// Unhooks the handlers wired in InitViews and the main picker's handler. The null checks
        /// cover views or a picker that were never created.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (startPointFragment != null)
            {
                startPointFragment.OnLoadPoint -= StartPointFragment_OnLoadPoint;
            }

            if (parameterRow != null)
            {
                parameterRow.OnCollapseExpand -= new Action<bool>(parameterRow_OnCollapseExpand);
            }
            if (type != null)
            {
                type.ItemSelected -= new EventHandler<AdapterView.ItemSelectedEventArgs>(Type_ItemSelected);
            }
            if (stationCalc != null)
            {
                stationCalc.Click -= new EventHandler(StationCalc_Click);
            }
            if (cancel != null)
            {
                cancel.Click -= new EventHandler(Cancel_Click);
            }
            if (add != null)
            {
                add.Click -= new EventHandler(Add_Click);
            }
            if (pointList != null)
            {
                pointList.ItemClick -= new EventHandler<AdapterView.ItemClickEventArgs>(pointList_ItemClick);
                pointList.ItemLongClick -= new EventHandler<AdapterView.ItemLongClickEventArgs>(pointList_ItemLongClick);
            }
        }
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(typeAdapter);
        }
        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.AlignmentHorizontalIntersectionFragment, container, false);
        }
        protected override void FindViews()
        {
            parameterRow = BaseViewMethods.FindViewById<CustomViews.RowCollapseExpand>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_parameterRow);
            parameterRow.Text = Resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_parameters);
            parameterTable = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_parameterTable);
            type = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_type);
            // The adapter wraps TypeItems, so InitFields fills the spinner through
            // BaseCollectionMethods on both the list and the adapter.
            typeAdapter = new ArrayAdapter<string>(context, Resource.Layout.TextViewSpinnerItem, TypeItems);
            typeAdapter.SetDropDownViewResource(Resource.Layout.TextViewSpinnerItemDropDownItem);
            type.Adapter = typeAdapter;
            name = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_name);
            stationRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_stationRow);
            station = BaseViewMethods.FindViewById<StationEditText>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_station);
            stationCalc = BaseViewMethods.FindViewById<ImageButton>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_stationCalc);
            radius = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_radius);
            ls1 = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_ls1);
            ls2 = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_ls2);
            cancel = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_cancel);
            // Cancel stays hidden until EditAction or InsertAction shows it.
            cancel.Visibility = ViewStates.Gone;
            add = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_add);
            pointList = BaseViewMethods.FindViewById<ListView>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_list);
            // The adapter reads the shared points list, so each in-place change is followed by
            // NotifyDataSetChanged to redraw it.
            pointListAdapter = new ListViewAlignmentIntersectionPointsAdapter(context, points);
            pointList.Adapter = pointListAdapter;
        }
        protected override void InitFields()
        {
            editMode = false;
            editIndex = -1;
            // Rebuilds the items in a fixed order, Start, simple curve, Finish. Selecting the
            // first item therefore selects Start, which shows the station row and hides the curve
            // parameter rows.
            BaseCollectionMethods.CollectionViewClear(TypeItems, typeAdapter);
            BaseCollectionMethods.CollectionViewAdd(TypeItems, typeAdapter, GetString(Resource.String.AlignmentHorizontalIntersectionFragment_start));
            BaseCollectionMethods.CollectionViewAdd(TypeItems, typeAdapter, GetString(Resource.String.AlignmentHorizontalIntersectionFragment_simpleCurve));
            BaseCollectionMethods.CollectionViewAdd(TypeItems, typeAdapter, GetString(Resource.String.AlignmentHorizontalIntersectionFragment_finish));
            SelectedType = TypeItems[0];
        }
        protected override void InitConfig()
        {
            OnShowMap?.Invoke(true);
            OnShowTitle?.Invoke(Resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_title));
            InitGetElementFragmentStartPoint();
            // A list passed in with rows already in it is redrawn here. An empty list needs no
            // refresh.
            if (points.Count > 0)
            {
                pointListAdapter.NotifyDataSetChanged();
            }
        }
        /// <summary>
        /// Puts a point picker into the layout's container if the layout has one. Its OnLoadPoint
        /// fills the name field and pointPoco for later adds.
        /// </summary>
        private void InitGetElementFragmentStartPoint()
        {
            startPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, view, Resource.Id.AlignmentHorizontalIntersectionFragment_startPointContainer);

            if (startPointContainer != null)
            {
                startPointFragment = new GetElementFragment();
                startPointFragment.JobPoco = PlateauService.jobService.GetActiveJob();
                startPointFragment.ElementType = AtomElementType.Point;
                startPointFragment.IsHorizontal = false;
                startPointFragment.OnLoadPoint += StartPointFragment_OnLoadPoint;

                // Replace swaps out any picker left in the container from an earlier call.
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.AlignmentHorizontalIntersectionFragment_startPointContainer, startPointFragment);
                transaction.Commit();
            }
        }
        protected override void InitViews()
        {
            parameterRow.OnCollapseExpand += new Action<bool>(parameterRow_OnCollapseExpand);
            parameterRow.CollapseVisibility = true;
            type.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(Type_ItemSelected);
            stationCalc.Click += new EventHandler(StationCalc_Click);
            pointList.ItemClick += new EventHandler<AdapterView.ItemClickEventArgs>(pointList_ItemClick);
            pointList.ItemLongClick += new EventHandler<AdapterView.ItemLongClickEventArgs>(pointList_ItemLongClick);
            cancel.Click += new EventHandler(Cancel_Click);
            add.Click += new EventHandler(Add_Click);

            // In view mode the add and cancel button row, the parameter header and the table are
            // hidden, leaving only the list. The row click handlers check the same event, so no
            // menu opens either.
            if ((bool)OnIsViewMode?.Invoke())
            {
                ((View)add.Parent).Visibility = ViewStates.Gone;
                parameterRow.Visibility = ViewStates.Gone;
                parameterTable.Visibility = ViewStates.Gone;
            }
        }
        /// <summary>
        /// SelectedType is only reassigned when the spinner's Tag differs from the chosen position
        /// or is null. Any exception raised here is logged and swallowed, so SelectedType keeps its
        /// old value.
        /// </summary>
        private void Type_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedType = TypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                Log.Logger<AlignmentHorizontalIntersectionFragment>(this).Error(ex.ToString());
            }
        }
        /// <summary>
        /// Needs a main point name first. It then opens a dialog with a second picker and a station
        /// field. On OK it sets the form's station to the entered station minus the horizontal
        /// distance between pointPoco and the dialog's point. For example, an entered 150.0 and a
        /// distance of 30.0 give 120.0.
        /// </summary>
        private void StationCalc_Click(object sender, EventArgs e)
        {
            if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(context, name.Text, Resource.String.GetElementFragment_name))
            {
                return;
            }
            View layout = ((LayoutInflater)context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.AlignmentHorizontalIntersectionCalcLayout, null);
            // Kept in a field so that PiPointFragment_OnLoadPoint can write the picked point's
            // name into the dialog.
            nameInner = layout.FindViewById<TextView>(Resource.Id.AlignmentHorizontalIntersectionCalcLayout_name);
            StationEditText stationInner = layout.FindViewById<StationEditText>(Resource.Id.AlignmentHorizontalIntersectionCalcLayout_station);

            AlertDialogFragment alertDialogFragment = new AlertDialogFragment()
            {
                Title = Resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_calcStation),
                CustomView = layout,
                ActionOk = () =>
                {
                    BaseMiscMethods.HideKeyboard(context, layout.WindowToken);
                    // Returns false when no dialog point has been picked, and the station is left
                    // unchanged.
                    if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(context, nameInner.Text, Resource.String.GetElementFragment_name))
                    {
                        return false;
                    }
                    station.Station = stationInner.Station - PlateauService.cogoService.CalcHorizontalDistanceByTwoPoints(pointPoco, pointPocoCalc);
                    return true;
                },
                ActionCancel = (ec, ee) =>
                {
                    BaseMiscMethods.HideKeyboard(context, layout.WindowToken);
                    BaseDisposeMethods.DisposeView(layout);
                    return;
                }
            };

            // A new picker is made for each dialog, and its handler sets pointPocoCalc.
            piPointFragment = new GetElementFragment();
            piPointFragment.JobPoco = PlateauService.jobService.GetActiveJob();
            piPointFragment.ElementType = AtomElementType.Point;
            piPointFragment.OnLoadPoint += PiPointFragment_OnLoadPoint;
            piPointFragment.IsHorizontal = false;
            alertDialogFragment.Fragment = piPointFragment;
            alertDialogFragment.FragmentContainerId = Resource.Id.AlignmentHorizontalIntersectionCalcLayout_startPointContainer;
            alertDialogFragment.Show(FragmentManager, String.Empty);
        }

        /// <summary>
        /// Long press and tap open the same menu, and both are ignored in view mode.
        /// </summary>
        private void pointList_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (!(bool)OnIsViewMode?.Invoke())
            {
                PointHandler(e.Position);
            }
        }

        private void pointList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (!(bool)OnIsViewMode?.Invoke())
            {
                PointHandler(e.Position);
            }
        }

        /// <summary>
        /// Builds parallel lists in which items[i] runs actions[i], so each label is added together
        /// with its action. Edit is always offered.
        /// </summary>
        private void PointHandler(int index)
        {
            if (editMode)
            {
                return;
            }
            List<string> items = new List<string>();
            List<Action> actions = new List<Action>();

            items.Add(GetString(Resource.String.Global_edit));
            actions.Add(() => EditAction(index));

            // The first row can only be deleted when it is the only row. Deleting removes the row
            // at once with no confirmation and shifts the indices of all later rows.
            if (index > 0 || points.Count == 1)
            {
                items.Add(GetString(Resource.String.Global_delete));
                actions.Add(() =>
                {
                    points.RemoveAt(index);
                    pointListAdapter.NotifyDataSetChanged();
                });
            }

            // Nothing can be inserted above the first row.
            if (index > 0)
            {
                items.Add(GetString(Resource.String.AlignmentHorizontalIntersectionFragment_insertAbove));
                actions.Add(() => InsertAction(index));
            }

            // Rows 0 and 1 and the last row are never offered a move upwards. With 5 rows, only
            // indices 2 and 3 get this action.
            if (index > 1 && index < points.Count - 1)
            {
                items.Add(GetString(Resource.String.AlignmentHorizontalIntersectionFragment_moveAbove));
                actions.Add(() =>
                {
                    MoveAction(index, -1);
                    pointListAdapter.NotifyDataSetChanged();
                });
            }

            if (index > 0)
            {
                // A row may not move below a trailing Finish. With 5 rows ending in Finish,
                // indices 1 and 2 qualify but 3 does not. Without a Finish, index 3 qualifies as
                // well.
                if (points[points.Count - 1].type == AlignmentHorizontalIntersectionPointType.Finish ? index < points.Count - 2 : index < points.Count - 1)
                {
                    items.Add(GetString(Resource.String.AlignmentHorizontalIntersectionFragment_moveBelow));
                    actions.Add(() =>
                    {
                        MoveAction(index, 1);
                        pointListAdapter.NotifyDataSetChanged();
                    });
                }
            }

            BasePopupMethods.AlertSelect(context, items, actions, Resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_setting));
        }
        /// <summary>
        /// Loads the row into the form and turns Add into Save. The type spinner is disabled so the
        /// saved row keeps its type. pointPoco takes the row's point, so saving without a new pick
        /// keeps that point.
        /// </summary>
        private void EditAction(int index)
        {
            editMode = true;
            editIndex = index;
            add.SetText(Resource.String.Global_save);
            cancel.Visibility = ViewStates.Visible;
            type.Enabled = false;
            parameterRow.CollapseVisibility = true;
            SelectedType = AtomTypeParseMethods.GetAlignmentHorizontalIntersectionPointTypeString(context.Resources, points[editIndex].type);
            pointPoco = points[editIndex].point;
            name.Text = points[editIndex].point.Name;
            station.Station = points[editIndex].station;
            radius.DistanceText = points[editIndex].curveRadius.ToString(CultureInfo.InvariantCulture);
            ls1.DistanceText = points[editIndex].LS1.ToString(CultureInfo.InvariantCulture);
            ls2.DistanceText = points[editIndex].LS2.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Only changes the button text and insertIndex. Add_Click recognises insert mode by
        /// comparing that text, and editMode stays false.
        /// </summary>
        private void InsertAction(int index)
        {
            add.SetText(Resource.String.AlignmentHorizontalIntersectionFragment_insertAbove);
            insertIndex = index;
            cancel.Visibility = ViewStates.Visible;
            parameterRow.CollapseVisibility = true;
        }
        /// <summary>
        /// Puts a second reference to the row at its new position and then removes the old entry,
        /// with both positions coming from AtomMiscMethods. A negative index or a zero offset shows
        /// an error and changes nothing.
        /// </summary>
        private bool MoveAction(int index, int offset)
        {
            if (index < 0 || offset == 0)
            {
                Base.Droid.Methods.BasePopupMethods.AlertOK(context, Resource.String.AlignmentHorizontalIntersectionFragment_moveError);
                return false;
            }
            points.Insert(AtomMiscMethods.GetInsertIndex(points.Count, index, offset), points[index]);
            points.RemoveAt(AtomMiscMethods.GetRemoveIndex(index, offset));
            return true;
        }
        /// <summary>
        /// Leaves edit or insert mode by resetting the button text, which Add_Click checks. The
        /// form fields and insertIndex are not cleared.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            add.SetText(Resource.String.HorizontalAlignmentFragment_add);
            cancel.Visibility = ViewStates.Gone;
            editMode = false;
            editIndex = -1;
            type.Enabled = true;
        }
        private void Add_Click(object sender, EventArgs e)
        {
            if (add.Text == Resources.GetString(Resource.String.AlignmentHorizontalIntersectionFragment_insertAbove))
            {
                // Read before Add, because Add places the new row just above a trailing Finish
                // rather than at the end.
                bool finishLast = points.Count > 0 && points[points.Count - 1].type == AlignmentHorizontalIntersectionPointType.Finish;
                if (!Add())
                {
                    return;
                }
                // The new point was placed at the end, or just above a trailing Finish, so it is
                // moved up by the distance from there to insertIndex. For example, with 6 points
                // and insertIndex 2, the point moves from index 5 by -3 and lands at index 2,
                // above the point that was chosen.
                int newIndex = finishLast ? points.Count - 2 : points.Count - 1;
                // When newIndex already equals insertIndex no move is needed. If Add or the move
                // fails, the button stays in insert mode so the input can be corrected.
                if (newIndex > insertIndex && !MoveAction(newIndex, -(newIndex - insertIndex)))
                {
                    return;
                }
                add.SetText(Resource.String.HorizontalAlignmentFragment_add);
                cancel.Visibility = ViewStates.Gone;
            }
            else
            {
                // Add or Save, depending on editMode.
                Add();
            }
        }
        /// <summary>
        /// This validates the form and then either updates points[editIndex] or adds a new
        /// point, keeping a trailing Finish last. It returns false if validation fails, so the
        /// insert path does not move a point that was never added.
        /// </summary>
        private bool Add()
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);
            if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(context, name.Text, Resource.String.GetElementFragment_name))
            {
                return false;
            }
            // Maps the spinner's displayed text back to the enum through the resources.
            AlignmentHorizontalIntersectionPointType type = AtomTypeParseMethods.GetAlignmentHorizontalIntersectionPointType(context.Resources, this.SelectedType);
            // The first row of an empty list must be a Start.
            if (points.Count == 0 && type != AlignmentHorizontalIntersectionPointType.Start)
            {
                Base.Droid.Methods.BasePopupMethods.AlertOK(context, Resource.String.AlignmentHorizontalIntersectionFragment_startPointFirst);
                return false;
            }

            // A simple curve needs a radius, LS1 and LS2 that are not blank or NaN, and a non-zero
            // radius. A negative radius passes. The message is built by filling the X and Y
            // placeholders with the radius label and "0".
            if (type == AlignmentHorizontalIntersectionPointType.Simple)
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, radius.DistanceText, Resource.String.HorizontalAlignmentParameters_radius))
                {
                    return false;
                }
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, ls1.DistanceText, Resource.String.HorizontalAlignmentParameters_LS1))
                {
                    return false;
                }
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, ls2.DistanceText, Resource.String.HorizontalAlignmentParameters_LS2))
                {
                    return false;
                }

                if (ValueParseMethods.DoubleParse(radius.DistanceText) == 0)
                {
                    Base.Droid.Methods.BasePopupMethods.AlertOK(context, Resources.GetString(Resource.String.HorizontalAlignmentFragment_numberMustBeGreaterThan).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.HorizontalAlignmentParameters_radius)).Replace(ConstValue.StringReplaceY, "0"));
                    return false;
                }
            }

            // Overwrites the type and point. The station is only overwritten when it is not NaN,
            // and curve values only for a simple curve, so a saved Start or Finish keeps its
            // earlier curve values. The edit state is then reset.
            if (editMode)
            {
                points[editIndex].type = type;
                points[editIndex].point = pointPoco;

                if (!double.IsNaN(station.Station))
                {
                    points[editIndex].station = station.Station;
                }
                if (SelectedType == GetString(Resource.String.AlignmentHorizontalIntersectionFragment_simpleCurve))
                {
                    if (!double.IsNaN(ValueParseMethods.DoubleParse(radius.DistanceText)))
                    {
                        points[editIndex].curveRadius = ValueParseMethods.DoubleParse(radius.DistanceText);
                    }
                    if (!double.IsNaN(ValueParseMethods.DoubleParse(ls1.DistanceText)))
                    {
                        points[editIndex].LS1 = ValueParseMethods.DoubleParse(ls1.DistanceText);
                    }
                    if (!double.IsNaN(ValueParseMethods.DoubleParse(ls2.DistanceText)))
                    {
                        points[editIndex].LS2 = ValueParseMethods.DoubleParse(ls2.DistanceText);
                    }
                }
                add.SetText(Resource.String.HorizontalAlignmentFragment_add);
                cancel.Visibility = ViewStates.Gone;
                editMode = false;
                editIndex = -1;
                this.type.Enabled = true;
            }
            else
            {
                // Add scenerio
                if (points.Count > 0)
                {
                    // Start and Finish can only occur once.
                    if (points.Select(x => x.type).Contains(type))
                    {
                        if (type == AlignmentHorizontalIntersectionPointType.Start)
                        {
                            Base.Droid.Methods.BasePopupMethods.AlertOK(context, Resource.String.AlignmentHorizontalIntersectionFragment_startPointOnlyOnce);
                            return false;
                        }
                        if (type == AlignmentHorizontalIntersectionPointType.Finish)
                        {
                            Base.Droid.Methods.BasePopupMethods.AlertOK(context, Resource.String.AlignmentHorizontalIntersectionFragment_finishPointOnlyOnce);
                            return false;
                        }
                    }
                }

                AlignmentIntersectionPoint point = new AlignmentIntersectionPoint();
                point.type = type;
                point.point = pointPoco;
                // A NaN station leaves the new row's station at its default.
                if (!double.IsNaN(station.Station))
                {
                    point.station = station.Station;
                }

                if (SelectedType == GetString(Resource.String.AlignmentHorizontalIntersectionFragment_simpleCurve))
                {
                    if (!double.IsNaN(ValueParseMethods.DoubleParse(radius.DistanceText)))
                    {
                        point.curveRadius = ValueParseMethods.DoubleParse(radius.DistanceText);
                    }
                    if (!double.IsNaN(ValueParseMethods.DoubleParse(ls1.DistanceText)))
                    {
                        point.LS1 = ValueParseMethods.DoubleParse(ls1.DistanceText);
                    }
                    if (!double.IsNaN(ValueParseMethods.DoubleParse(ls2.DistanceText)))
                    {
                        point.LS2 = ValueParseMethods.DoubleParse(ls2.DistanceText);
                    }
                }

                // New rows go before a trailing Finish, so a Finish that is present stays last.
                if (points.Count > 0 && points[points.Count - 1].type == AlignmentHorizontalIntersectionPointType.Finish)
                {
                    points.Insert(points.Count - 1, point);
                }
                else
                {
                    points.Add(point);
                }
                Base.Droid.Methods.BasePopupMethods.ToastShow(context, Resource.String.HorizontalAlignmentFragment_pointAdded);
            }

            // Both paths reset the station to 0 and blank the curve fields. The name and pointPoco
            // are kept, so the next add reuses the same point unless another one is picked.
            pointListAdapter.NotifyDataSetChanged();
            station.Station = 0;
            radius.DistanceText = "";
            ls1.DistanceText = "";
            ls2.DistanceText = "";
            return true;
        }
        private void parameterRow_OnCollapseExpand(bool obj)
        {
            // A true argument hides the parameter table and the add and cancel row, and false
            // shows them.
            parameterTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
            ((View)add.Parent).Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }
        public List<String> TypeItems
        {
            get { return typeItems; }
            set { typeItems = value; }
        }
        private string selectedType;
        /// <summary>
        /// The setter moves the spinner to the index of the value. Only if SetSpinnerSelection
        /// reports success does it store the value and switch rows. Start and Finish hide the
        /// radius, LS1 and LS2 rows, a simple curve shows them, and the station row is shown only
        /// for Start. It reads the spinner, so it cannot run before FindViews.
        /// </summary>
        public string SelectedType
        {
            get { return selectedType; }
            set
            {
                if (type.SetSpinnerSelection(BaseCollectionMethods.GetConstIndex(TypeItems, value)))
                {
                    selectedType = value;
                    if (selectedType == GetString(Resource.String.AlignmentHorizontalIntersectionFragment_start) || selectedType == GetString(Resource.String.AlignmentHorizontalIntersectionFragment_finish))
                    {
                        ((View)radius.Parent).Visibility = ViewStates.Gone;
                        ((View)ls1.Parent).Visibility = ViewStates.Gone;
                        ((View)ls2.Parent).Visibility = ViewStates.Gone;
                    }
                    else if (selectedType == GetString(Resource.String.AlignmentHorizontalIntersectionFragment_simpleCurve))
                    {
                        ((View)radius.Parent).Visibility = ViewStates.Visible;
                        ((View)ls1.Parent).Visibility = ViewStates.Visible;
                        ((View)ls2.Parent).Visibility = ViewStates.Visible;
                    }

                    if (selectedType == GetString(Resource.String.AlignmentHorizontalIntersectionFragment_start))
                    {
                        stationRow.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        stationRow.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// The main picker's result, used by Add and as the reference point in the station
        /// calculation.
        /// </summary>
        private void StartPointFragment_OnLoadPoint(PointPoco obj)
        {
            name.Text = obj.Name;
            pointPoco = obj;
        }

        /// <summary>
        /// The dialog picker's result, measured against pointPoco when the dialog's OK is pressed.
        /// </summary>
        private void PiPointFragment_OnLoadPoint(PointPoco obj)
        {
            nameInner.Text = obj.Name;
            pointPocoCalc = obj;
        }
    }
}
