/*
 * Lets the user build and edit a list of vertical alignment elements, each holding a type,
 * station, elevation and optional curve radius, in a list the host passes in through SetElements
 * and reads back through GetElements. The overridden setup hooks find the views, fill the type
 * spinner, attach the handlers and hide the input area in view mode. FindViews has to run before
 * InitFields, because the SelectedType setter works the spinner. Tapping a row opens an
 * edit/delete menu, and editing relabels the add button as a confirm button. Add_Click checks the
 * input, then either appends an element or overwrites one in place, and refreshes the list
 * adapter.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Services.Pcl.Roads;
using App.Droid.Adapters;
using App.Droid.CustomViews;
using App.Droid.Methods;
using App.Droid.Utils;
using Trimble.Ems.Cross;
using Android.OS;
using Android.Views;
using Android.Widget;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Utils.Pcl.Methods;

namespace App.Droid.Fragments
{
    /// <summary>
    /// AlignmentVerticalFragment class を定義。
    /// </summary>
    internal class AlignmentVerticalFragment : AtomBaseFragment
    {
        /// <summary>
        /// Header row whose collapse/expand hides or shows both the input table and the button bar;
        /// it is hidden entirely in view mode.
        /// </summary>
        private RowCollapseExpand parameterRow;
        private TableLayout verticalLayout;
        private Spinner type;
        private Base.Droid.CustomViews.StationEditText station;
        private Base.Droid.CustomViews.DistanceEditText elevation;
        private Base.Droid.CustomViews.DistanceEditText curveRadius;
        private LinearLayout operationLayout;
        private Button cancel;
        private Button add;
        private ListView elements;
        private ArrayAdapter<string> typeAdapter;
        private ListViewRoadDefineVerticalAdapter elementsAdapter;

        /// <summary>
        /// Spinner display strings, filled by InitFields in the order Curve, Parabola, Grade;
        /// SelectedType takes one of these, and Add_Click turns it back into an enum value.
        /// </summary>
        private List<string> typeItems = new List<string>();
        /// <summary>
        /// Index of the element being edited, or -1 when adding; set together with editMode in
        /// EditAction and reset by Cancel_Click and by a confirmed edit.
        /// </summary>
        private int editIndex = -1;
        /// <summary>
        /// Caller-owned element list, kept in strictly ascending station order by Add_Click;
        /// appends, edits and deletes change it in place, so GetElements hands back the same
        /// instance.
        /// </summary>
        private List<AlignmentVertical> list;
        /// <summary>
        /// True while an existing element is being edited; it blocks the row menu in ElementHandler
        /// and sends Add_Click down the overwrite path.
        /// </summary>
        private bool editMode = false;
        /// <summary>
        /// Spinner text of the current type; written only by the SelectedType setter.
        /// </summary>
        private string selectedType;

        /// <summary>
        /// OnShowMap event。
        /// </summary>
        public event Action<bool> OnShowMap;

        /// <summary>
        /// OnIsViewMode event。
        /// </summary>
        public event Func<bool> OnIsViewMode;

        /// <summary>
        /// OnShowTitle event。
        /// </summary>
        public event Action<string> OnShowTitle;

        /// <summary>
        /// SetElements メソッド。
        /// </summary>
        /// <param name="list"></param>
        public void SetElements(List<AlignmentVertical> list)
        {
            // Must be set before FindViews, which hands this list to the row adapter, and before
            // InitConfig, which reads its Count.
            this.list = list;
        }

        /// <summary>
        /// GetElements メソッド。
        /// </summary>
        public List<AlignmentVertical> GetElements()
        {
            return list;
        }

        /// <summary>
        /// DestroyEvents メソッド。
        /// </summary>
        protected override void DestroyEvents()
        {
            // Each handler is detached only if its view was assigned, so the method does not
            // depend on how far view lookup got.
            if (parameterRow != null)
                parameterRow.OnCollapseExpand -= this.parameterRow_OnCollapseExpand;

            if (type != null)
                type.ItemSelected -= Type_ItemSelected;

            if (cancel != null)
                cancel.Click -= Cancel_Click;

            if (add != null)
                add.Click -= Add_Click;

            if (elements != null)
            {
                elements.ItemClick -= Elements_ItemClick;
                elements.ItemLongClick -= Elements_ItemLongClick;
            }
        }

        /// <summary>
        /// DestroyObject メソッド。
        /// </summary>
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(typeAdapter);
        }

        /// <summary>
        /// Inflat メソッド。
        /// </summary>
        /// <param name="container"></param>
        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.AlignmentVertical, container, false);
        }

        /// <summary>
        /// FindViews メソッド。
        /// </summary>
        protected override void FindViews()
        {
            parameterRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, view, Resource.Id.parameterRow);
            parameterRow.Text = this.Resources.GetString(Resource.String.atom_AlignmentVerticalHeader);
            verticalLayout = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.verticalLayout);
            type = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.verticalTypeSpinner);
            // The spinner adapter is built over TypeItems; InitFields later clears and refills
            // that list through helpers that are also given this adapter.
            typeAdapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, TypeItems);
            typeAdapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            type.Adapter = typeAdapter;
            station = BaseViewMethods.FindViewById<Base.Droid.CustomViews.StationEditText>(viewList, view, Resource.Id.verticalStationEdit);
            elevation = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceEditText>(viewList, view, Resource.Id.verticalElevationEdit);
            curveRadius = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceEditText>(viewList, view, Resource.Id.verticalRadiusEdit);
            operationLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.verticalOperationLayout);
            cancel = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.verticalButtonCancel);
            // Cancel is visible only while an edit is in progress.
            cancel.Visibility = ViewStates.Gone;
            add = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.verticalButtonOk);
            elements = BaseViewMethods.FindViewById<ListView>(viewList, view, Resource.Id.verticalListView);
            // Later list changes are followed by NotifyDataSetChanged on this adapter.
            elementsAdapter = new ListViewRoadDefineVerticalAdapter(context, list);
            elements.Adapter = elementsAdapter;
        }

        /// <summary>
        /// InitFields メソッド。
        /// </summary>
        protected override void InitFields()
        {
            editMode = false;
            editIndex = -1;
            // Clearing first keeps the three entries from piling up if this hook runs again.
            BaseCollectionMethods.CollectionViewClear(TypeItems, typeAdapter);
            BaseCollectionMethods.CollectionViewAdd(TypeItems, typeAdapter, GetString(Resource.String.atom_Curve));
            BaseCollectionMethods.CollectionViewAdd(TypeItems, typeAdapter, GetString(Resource.String.atom_VerticalParabola));
            BaseCollectionMethods.CollectionViewAdd(TypeItems, typeAdapter, GetString(Resource.String.atom_Grade));
            // Goes through the setter, which needs the spinner from FindViews and hides the radius
            // row for the Curve entry.
            SelectedType = TypeItems[0];
        }

        /// <summary>
        /// InitConfig メソッド。
        /// </summary>
        protected override void InitConfig()
        {
            OnShowMap?.Invoke(false);
            OnShowTitle?.Invoke(this.Resources.GetString(Resource.String.atom_Main_Define_Vertical));
            // The input table is hidden only when a list exists and the host reports view mode;
            // OnIsViewMode needs a subscriber, because a null result cannot be cast to bool.
            if (list != null && (bool)OnIsViewMode?.Invoke())
            {
                verticalLayout.Visibility = ViewStates.Gone;
            }
            else
            {
                verticalLayout.Visibility = ViewStates.Visible;
            }
            // Refreshes the rows when the list already has elements, such as ones supplied through
            // SetElements.
            if (list.Count > 0)
            {
                elementsAdapter.NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// InitViews メソッド。
        /// </summary>
        protected override void InitViews()
        {
            // These are the handlers DestroyEvents detaches.
            parameterRow.OnCollapseExpand += this.parameterRow_OnCollapseExpand;
            parameterRow.CollapseVisibility = true;
            type.ItemSelected += Type_ItemSelected;
            elements.ItemClick += Elements_ItemClick;
            elements.ItemLongClick += Elements_ItemLongClick;
            cancel.Click += Cancel_Click;
            add.Click += Add_Click;
            // In view mode the header row, inputs and buttons are all hidden, leaving only the
            // element list.
            if ((bool)OnIsViewMode?.Invoke())
            {
                parameterRow.Visibility = ViewStates.Gone;
                verticalLayout.Visibility = ViewStates.Gone;
                operationLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// collapseExpand時イベント。
        /// </summary>
        /// <param name="obj"></param>
        private void parameterRow_OnCollapseExpand(bool obj)
        {
            // obj true means collapsed: inputs and buttons hide together, while the element list
            // stays visible.
            verticalLayout.Visibility = (obj ? ViewStates.Gone : ViewStates.Visible);
            operationLayout.Visibility = (obj ? ViewStates.Gone : ViewStates.Visible);
        }

        /// <summary>
        /// 型選択時イベント。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Type_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // SelectedType changes only when the spinner's Tag differs from the picked
                // position; any exception here is logged rather than rethrown.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedType = TypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger<AlignmentVerticalFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// 長押し時イベント。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Elements_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            // Long presses are ignored in view mode, so the list is read-only there.
            if (!(bool)OnIsViewMode?.Invoke())
            {
                ElementHandler(e.Position);
            }
        }

        /// <summary>
        /// Elements タッチ時イベント。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Elements_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // A plain tap opens the same menu as a long press.
            if (!(bool)OnIsViewMode?.Invoke())
            {
                ElementHandler(e.Position);
            }
        }

        /// <summary>
        /// 操作ハンドラ。
        /// </summary>
        /// <param name="index"></param>
        private void ElementHandler(int index)
        {
            // No menu while an edit is pending, so editIndex cannot be switched to another row
            // mid-edit.
            if (editMode)
                return;

            List<string> items = new List<string>();
            List<Action> actions = new List<Action>();
            items.Add(GetString(Resource.String.common_editname));
            actions.Add(() => EditAction(index));
            // Delete is offered for every row except the first, and for the first only when it is
            // the only element. The leading element, which Add_Click requires to be a
            // VerticalCurve, therefore stays while others follow it. Example: with three rows,
            // tapping row 0 offers only edit, and row 2 offers edit and delete.
            if (index > 0 || list.Count == 1)
            {
                items.Add(GetString(Resource.String.common_delete));
                actions.Add(() =>
                {
                    // Uses the index captured when the menu opened, removes in place and refreshes
                    // the rows.
                    list.RemoveAt(index);
                    elementsAdapter.NotifyDataSetChanged();
                });
            }
            // Labels and actions are matched by position in the two lists.
            BasePopupMethods.AlertSelect(context, items, actions, this.Resources.GetString(Resource.String.atom_SelectRow), null);
        }

        /// <summary>
        /// 編集ボタン。
        /// </summary>
        /// <param name="index"></param>
        private void EditAction(int index)
        {
            // The type spinner shows the element's own type and is locked during editing, so the
            // type written back on confirm is unchanged.
            editMode = true;
            editIndex = index;
            add.SetText(Resource.String.common_ok);
            cancel.Visibility = ViewStates.Visible;
            // The element's enum type is turned back into its spinner string, so the setter
            // selects it and shows or hides the radius row.
            SelectedType = AtomTypeParseMethods.GetAlignmentVerticalElementTypeString(context.Resources, list[editIndex].type);
            type.Enabled = false;
            station.Station = list[editIndex].station;
            // Numbers are written with the invariant culture, so the text does not depend on the
            // device locale.
            elevation.DistanceText = list[editIndex].elevation.ToString(CultureInfo.InvariantCulture);
            curveRadius.DistanceText = list[editIndex].curveRadius.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// tcキャンセルボタン。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, EventArgs e)
        {
            // Leaves edit mode without changing the element or clearing the inputs, and unlocks
            // the type spinner.
            add.SetText(Resource.String.common_append);
            cancel.Visibility = ViewStates.Gone;
            editMode = false;
            editIndex = -1;
            type.Enabled = true;
        }

        /// <summary>
        /// 追加ボタン。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Add_Click(object sender, EventArgs e)
        {
            try
            {
                BaseMiscMethods.HideKeyboard(context, base.Activity.CurrentFocus);
                // Elevation is required for every type; the helper shows its own popup, and the
                // early return keeps the inputs for correction.
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, this.elevation.DistanceText, Resource.String.atom_Invalid_Elevation))
                    return;
                double station = this.station.Station;
                double elevation = ValueParseMethods.DoubleParse(this.elevation.DistanceText);
                // The radius is parsed for every type, even those that hide its field.
                double curveRadius = ValueParseMethods.DoubleParse(this.curveRadius.DistanceText);
                AlignmentVerticalElementType type =
                    AtomTypeParseMethods.GetAlignmentVerticalElementType(context.Resources, SelectedType);
                // The first element must be a VerticalCurve; any other type is refused while the
                // list is empty.
                if (list.Count == 0 && type != AlignmentVerticalElementType.VerticalCurve)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.atom_directing_vertical_curve);
                    return;
                }
                // Only a VerticalParabola needs a radius.
                if (type == AlignmentVerticalElementType.VerticalParabola &&
                    BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, this.curveRadius.DistanceText,
                        Resource.String.atom_Invalid_CurveRadius))
                    return;
                if (editMode)
                {
                    // Keeps stations strictly increasing around the edited element. Example: with
                    // stations 0, 100, 200 and index 1 being edited, the new station must lie
                    // strictly between 0 and 200, so 150 passes while 0 or 200 is refused; a
                    // one-element list has no limit.
                    if ((editIndex == 0 && list.Count > 1 && station >= list[editIndex + 1].station) ||
                        (editIndex > 0 && station <= list[editIndex - 1].station) ||
                        (editIndex < list.Count - 1 && station >= list[editIndex + 1].station) ||
                        (editIndex == list.Count - 1 && list.Count > 1 && station <= list[editIndex - 1].station))
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.atom_SameStation);
                        return;
                    }
                    // Overwrites the element in place; the type equals its old value because the
                    // spinner was locked.
                    list[editIndex].type = type;
                    list[editIndex].station = station;
                    list[editIndex].elevation = elevation;
                    list[editIndex].curveRadius = curveRadius;
                    // Leaves edit mode the same way Cancel_Click does.
                    add.SetText(Resource.String.common_append);
                    cancel.Visibility = ViewStates.Gone;
                    editMode = false;
                    editIndex = -1;
                    this.type.Enabled = true;
                }
                else
                {
                    if (list.Count > 0)
                    {
                        // At most one VerticalCurve and one LinearGradeCurve may exist; other
                        // types, such as VerticalParabola, may repeat.
                        if (list.Select(x => x.type).Contains(type))
                        {
                            if (type == AlignmentVerticalElementType.VerticalCurve)
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.atom_AlredyStringVerticalCurveElementExist);
                                return;
                            }
                            if (type == AlignmentVerticalElementType.LinearGradeCurve)
                            {
                                BasePopupMethods.AlertOK(context, Resource.String.atom_AlredyStringVerticalLinearElementExist);
                                return;
                            }
                        }
                    }
                    // A new element needs a station strictly above the last one, so appending
                    // keeps the order. Example: with a last station of 250, entering 250 is
                    // refused and 260 is appended.
                    if (list.Count > 0 && station <= list[list.Count - 1].station)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.atom_SameStation);
                        return;
                    }

                    AlignmentVertical alignmentVertical = new AlignmentVertical();
                    alignmentVertical.type = type;
                    alignmentVertical.station = station;
                    alignmentVertical.elevation = elevation;
                    // A NaN radius is not stored, so the new element keeps its default radius.
                    if (!double.IsNaN(curveRadius))
                        alignmentVertical.curveRadius = curveRadius;
                    list.Add(alignmentVertical);
                    BasePopupMethods.ToastShow(context, Resource.String.common_Appended, ToastLength.Short);
                }
                // Inputs are reset only after a successful add or edit; every early return above
                // leaves them as typed.
                elementsAdapter.NotifyDataSetChanged();
                this.station.Station = 0;
                this.elevation.DistanceText = "";
                this.curveRadius.DistanceText = "";
            }
            catch (Exception ex)
            {
                this.Logger<AlignmentVerticalFragment>().Error(ex.ToString());
            }
        }

        /// <summary>
        /// TypeItems プロパティ。
        /// </summary>
        public List<string> TypeItems { get => typeItems; set => typeItems = value; }

        /// <summary>
        /// SelectedType プロパティ。
        /// </summary>
        public string SelectedType
        {
            get => selectedType;
            set
            {
                // The value is stored only when SetSpinnerSelection returns true for the index
                // found for it in TypeItems.
                if (type.SetSpinnerSelection(TypeItems.GetConstIndex(value)))
                {
                    this.selectedType = value;
                    // Curve and Grade hide the radius field's parent row and Parabola shows it;
                    // any other string leaves the row as it was.
                    if (selectedType == this.GetString(Resource.String.atom_Curve) ||
                        selectedType == this.GetString(Resource.String.atom_Grade))
                    {
                        ((View)curveRadius.Parent).Visibility = ViewStates.Gone;
                    }
                    else if (selectedType == this.GetString(Resource.String.atom_VerticalParabola))
                    {
                        ((View)curveRadius.Parent).Visibility = ViewStates.Visible;
                    }
                }
            }
        }
    }
}
