/*
 * Lets the user build a horizontal alignment as an ordered list of line, curve and spiral elements
 * that share one start point, start station and azimuth. The list comes from the host through
 * SetElements and is edited in place, and elementListAdapter shows that same list. A click on an
 * element in the list opens a menu to edit, delete, insert or move it. Add_Click checks the form
 * through Add, then either appends a new element or overwrites the one at editIndex. An insert
 * first appends the new element and then moves it back to insertIndex. After every change,
 * UpdateElements recomputes the stations in list order, and editMode, editIndex, insertIndex and
 * the add button's label together decide which of the three modes the form is in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Trimble.Ems.Definition;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using App.Droid.Methods;
using App.Droid.Utils;

using Base.Droid.CustomViews;
using Base.Droid.Utils;

using Services.Pcl;
using Services.Pcl.Roads;
using Services.Pcl.Utils;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Utils.Pcl.Methods;
using Services.Pcl.Poco;

using App.Droid.CustomViews;
using App.Droid.Adapters;
using Newtonsoft.Json;

namespace App.Droid.Fragments
{
    /// <summary>
    /// The fragment has three modes. Plain add is the default. Edit is set by EditAction and marked
    /// by editMode. Insert is set by InsertAction and marked only by the add button showing the
    /// insert label.
    /// </summary>
    class AlignmentHorizontalElementFragment : AtomBaseFragment
    {
        RowCollapseExpand startSettingsRow;
        TableLayout startSettingsTable;
        TextView startPoint;
        FrameLayout startPointContainer;
        DistanceTextView startPointNorth;
        DistanceTextView startPointEast;
        StationEditText startStation;
        AngleEditText startAzimuth;

        RowCollapseExpand ElementSettingsRow;
        TableLayout elementTable;
        TableRow lengthRow;
        DistanceEditText length;
        Spinner elementType;
        TableRow startRadiusRow;
        TextView startRadiusText;
        DistanceEditText startRadius;
        CheckBox startRadiusMax;
        TableRow endRadiusRow;
        DistanceEditText endRadius;
        CheckBox endRadiusMax;
        TableRow directionRow;
        Spinner direction;
        Button cancel;
        Button add;
        ListView elementList;

        GetElementFragment startPointFragment;

        ArrayAdapter<string> directionAdapter;
        ArrayAdapter<string> elementTypeAdapter;
        ListViewAlignmentElementsAdapter elementListAdapter;

        /// <summary>
        /// Index of the element loaded for editing, or -1 when no edit is open. Add reads it only
        /// while editMode is true.
        /// </summary>
        int editIndex = -1;
        /// <summary>
        /// Target position for an insert. The new element is appended first and then moved back to
        /// this index by Add_Click.
        /// </summary>
        int insertIndex;

        /// <summary>
        /// The caller's list itself, not a copy. It is shared with elementListAdapter, so every
        /// change here is made in place and followed by NotifyDataSetChanged.
        /// </summary>
        List<AlignmentHorizontalElement> elements;
        public event Action<bool> OnShowMap;
        /// <summary>
        /// The result of this event is unwrapped with .Value in InitViews and in both list click
        /// handlers. It must therefore have a subscriber before those run.
        /// </summary>
        public event Func<bool> OnIsViewMode;
        public event Action<string> OnShowTitle;
        /// <summary>
        /// Stores the reference as given. It must be called before FindViews, because FindViews
        /// hands this same list object to the list adapter.
        /// </summary>
        public void SetElements(List<AlignmentHorizontalElement> elements)
        {
            this.elements = elements;
        }

        public List<AlignmentHorizontalElement> GetElements()
        {
            return this.elements;
        }

        /// <summary>
        /// While true, ElementHandler ignores list clicks and Add overwrites elements[editIndex]
        /// instead of appending a new element.
        /// </summary>
        bool editMode = false;
        /// <summary>
        /// Start point coordinates used for the first element. It is null until InitConfig copies
        /// it from the first element or the point picker reports a point, and Add refuses to save
        /// while it is null.
        /// </summary>
        PointPoco startPointPoco;

        /// <summary>
        /// Each unsubscribe is guarded by a null check, so teardown still works if FindViews never
        /// assigned some of the views.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (startPointFragment != null)
            {
                startPointFragment.OnLoadPoint -= StartPointFragment_OnLoadPoint;
            }

            if (cancel != null)
            {
                cancel.Click -= Cancel_Click;
            }
            if (add != null)
            {
                add.Click -= Add_Click;
            }
            if (direction != null)
            {
                direction.ItemSelected -= Direction_ItemSelected;
            }
            if (elementType != null)
            {
                elementType.ItemSelected -= ElementType_ItemSelected;
            }
            if (startSettingsRow != null)
            {
                startSettingsRow.OnCollapseExpand -= StartSettingsRow_OnCollapseExpand;
            }
            if (ElementSettingsRow != null)
            {
                ElementSettingsRow.OnCollapseExpand -= ElementSettingsRow_OnCollapseExpand;
            }
            if (startRadiusMax != null)
            {
                startRadiusMax.CheckedChange -= StartRadiusMax_CheckedChange;
            }
            if (endRadiusMax != null)
            {
                endRadiusMax.CheckedChange -= EndRadiusMax_CheckedChange;
            }
            if (elementList != null)
            {
                elementList.ItemClick -= ElementList_ItemClick;
                elementList.ItemLongClick -= ElementList_ItemLongClick;
            }
        }

        /// <summary>
        /// Disposes the two spinner adapters that FindViews creates.
        /// </summary>
        protected override void DestroyObjects()
        {
            BaseDisposeMethods.DisposeAdapter(directionAdapter);
            BaseDisposeMethods.DisposeAdapter(elementTypeAdapter);
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.fragment_alignment_horizontal_element, container, false);
        }

        /// <summary>
        /// Binds every view and wires the spinners to ElementTypeItems and DirectionItems while
        /// those lists are still empty. InitFields fills them later through the adapters. Cancel
        /// starts hidden because the form opens in plain add mode.
        /// </summary>
        protected override void FindViews()
        {
            startSettingsRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, view, Resource.Id.startSettingsRow);
            startSettingsRow.Text = Resources.GetString(Resource.String.startSettings);
            startSettingsTable = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.startSettingsTable);
            startPoint = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.startPoint);
            startPointNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.startPointNorth);
            startPointEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, view, Resource.Id.startPointEast);
            startAzimuth = BaseViewMethods.FindViewById<AngleEditText>(viewList, view, Resource.Id.startAzimuth);
            startStation = BaseViewMethods.FindViewById<StationEditText>(viewList, view, Resource.Id.startStation);

            ElementSettingsRow = BaseViewMethods.FindViewById<RowCollapseExpand>(viewList, view, Resource.Id.ElementSettingsRow);
            ElementSettingsRow.Text = Resources.GetString(Resource.String.ElementSettings);
            elementTable = BaseViewMethods.FindViewById<TableLayout>(viewList, view, Resource.Id.elementTable);
            length = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.length);
            elementType = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.elementType);
            elementTypeAdapter = new ArrayAdapter<string>(context, Resource.Layout.spinner_item_default, ElementTypeItems);
            elementTypeAdapter.SetDropDownViewResource(Resource.Layout.simple_spinner_dropdown_item_default);
            elementType.Adapter = elementTypeAdapter;
            startRadiusText = BaseViewMethods.FindViewById<TextView>(viewList, view, Resource.Id.startRadiusText);
            startRadius = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.startRadius);
            startRadiusMax = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.startRadiusMax);
            endRadius = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.endRadius);
            endRadiusMax = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.endRadiusMax);
            direction = BaseViewMethods.FindViewById<Spinner>(viewList, view, Resource.Id.direction);
            directionAdapter = new ArrayAdapter<string>(context, Resource.Layout.spinner_item_default, DirectionItems);
            directionAdapter.SetDropDownViewResource(Resource.Layout.simple_spinner_dropdown_item_default);
            direction.Adapter = directionAdapter;

            lengthRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.lengthRow);
            directionRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.directionRow);
            startRadiusRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.startRadiusRow);
            endRadiusRow = BaseViewMethods.FindViewById<TableRow>(viewList, view, Resource.Id.endRadiusRow);
            cancel = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.cancel);
            cancel.Visibility = ViewStates.Gone;
            add = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.add);

            elementList = BaseViewMethods.FindViewById<ListView>(viewList, view, Resource.Id.elementList);
            // The adapter keeps the current elements reference, so later calls to SetElements
            // would not reach it.
            elementListAdapter = new ListViewAlignmentElementsAdapter(context, elements);
            elementList.Adapter = elementListAdapter;
        }

        /// <summary>
        /// Resets to plain add mode and rebuilds both spinner lists through their adapters. The
        /// Selected… setters move the spinners, so FindViews must already have run.
        /// </summary>
        protected override void InitFields()
        {
            editMode = false;
            editIndex = -1;

            ElementTypeItems.CollectionViewClear(elementTypeAdapter);
            ElementTypeItems.CollectionViewAdd(elementTypeAdapter, GetString(Resource.String.elementLine));
            ElementTypeItems.CollectionViewAdd(elementTypeAdapter, GetString(Resource.String.elementSpiral));
            ElementTypeItems.CollectionViewAdd(elementTypeAdapter, GetString(Resource.String.elementCurve));
            // Selecting the first item, which is line, runs UpdateItemTypeView. This makes the
            // visible rows match a line from the start.
            SelectedElementType = ElementTypeItems[0];

            DirectionItems.CollectionViewClear(directionAdapter);
            DirectionItems.CollectionViewAdd(directionAdapter, context.Resources.GetLineDirectionString(LineDirection.LeftCurve));
            DirectionItems.CollectionViewAdd(directionAdapter, context.Resources.GetLineDirectionString(LineDirection.RightCurve));
            SelectedDirectionItem = DirectionItems[0];
        }

        /// <summary>
        /// Shows the map and title, attaches the start point picker, and when elements exist, fills
        /// the start settings from elements[0]. That element is where UpdateElements stores them.
        /// </summary>
        protected override void InitConfig()
        {
            OnShowMap?.Invoke(true);
            OnShowTitle?.Invoke(Resources.GetString(Resource.String.title_survey_alignment_horizontal));

            InitGetElementFragmentStartPoint();

            if (elements.Count > 0)
            {
                startPointPoco = elements[0].startPoint;
                startPoint.Text = elements[0].startPoint.Name;
                // InvariantCulture formats the numbers with a dot as the decimal separator,
                // whatever the device locale.
                startPointNorth.DistanceText = elements[0].startPoint.North.ToString(System.Globalization.CultureInfo.InvariantCulture);
                startPointEast.DistanceText = elements[0].startPoint.East.ToString(System.Globalization.CultureInfo.InvariantCulture);
                startStation.Station = elements[0].startStation;
                startAzimuth.AngleText = elements[0].azimuth.ToString(System.Globalization.CultureInfo.InvariantCulture);
                elementListAdapter.NotifyDataSetChanged();
            }

            // Passes true only when the list is empty. UpdateElements sets this flag again after
            // every change to the list.
            startSettingsTable.SetViewGroupEditable(elements.Count == 0);
        }

        /// <summary>
        /// Places a GetElementFragment in startPointContainer so the user can pick a point from the
        /// active job. If the layout has no such container, nothing is attached and
        /// startPointFragment stays null.
        /// </summary>
        private void InitGetElementFragmentStartPoint()
        {
            startPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, view, Resource.Id.startPointContainer);
            if (startPointContainer != null)
            {
                startPointFragment = new GetElementFragment();
                startPointFragment.JobPoco = PlateauService.jobService.GetActiveJob();

                startPointFragment.ElementType = AtomElementType.Point;
                startPointFragment.IsHorizontal = false;
                // A picked point reaches this fragment only through this handler, which copies it
                // into startPointPoco and the start fields.
                startPointFragment.OnLoadPoint += StartPointFragment_OnLoadPoint;

                FragmentTransaction fragTransaction = FragmentManager.BeginTransaction();
                fragTransaction.Replace(Resource.Id.startPointContainer, startPointFragment);
                fragTransaction.Commit();
            }
        }

        void StartSettingsRow_OnCollapseExpand(bool obj)
        {
            SetStartSettingsVisibility(obj);
        }

        void ElementSettingsRow_OnCollapseExpand(bool obj)
        {
            SetElementSettingsVisibility(obj);
        }

        /// <summary>
        /// A true argument hides the start settings table, and false shows it.
        /// </summary>
        void SetStartSettingsVisibility(bool obj)
        {
            startSettingsTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Hides or shows the element table together with the add button's parent view.
        /// </summary>
        void SetElementSettingsVisibility(bool obj)
        {
            elementTable.Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
            ((View)add.Parent).Visibility = obj ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Hooks every handler. In view mode, it hides the element editor and the add button's
        /// parent so the list is read only.
        /// </summary>
        protected override void InitViews()
        {
            startSettingsRow.OnCollapseExpand += StartSettingsRow_OnCollapseExpand;
            startSettingsRow.CollapseVisibility = true;
            ElementSettingsRow.OnCollapseExpand += ElementSettingsRow_OnCollapseExpand;
            ElementSettingsRow.CollapseVisibility = false;
            elementType.ItemSelected += ElementType_ItemSelected;
            direction.ItemSelected += Direction_ItemSelected;
            startRadiusMax.CheckedChange += StartRadiusMax_CheckedChange;
            endRadiusMax.CheckedChange += EndRadiusMax_CheckedChange;
            cancel.Click += Cancel_Click;
            add.Click += Add_Click;
            elementList.ItemClick += ElementList_ItemClick;
            elementList.ItemLongClick += ElementList_ItemLongClick;

            // The list click handlers make the same view-mode check, so hiding these views is not
            // the only thing that blocks editing.
            if ((OnIsViewMode?.Invoke()).Value)
            {
                ((View)add.Parent).Visibility = ViewStates.Gone;
                ElementSettingsRow.Visibility = ViewStates.Gone;
                elementTable.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// A long click and a short click both open the same action menu.
        /// </summary>
        private void ElementList_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (!(OnIsViewMode?.Invoke()).Value)
            {
                ElementHandler(e.Position);
            }
        }

        private void ElementList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (!(OnIsViewMode?.Invoke()).Value)
            {
                ElementHandler(e.Position);
            }
        }

        /// <summary>
        /// Builds the action names and their actions as two lists kept in the same order, because
        /// AlertSelect pairs them by position. Clicks are ignored while an edit is open.
        /// </summary>
        private void ElementHandler(int index)
        {
            if (editMode)
            {
                return;
            }
            List<string> actionNames = new List<string>();
            List<Action> actions = new List<Action>();
            actionNames.Add(GetString(Resource.String.edit));
            actionNames.Add(GetString(Resource.String.delete));
            actionNames.Add(GetString(Resource.String.insert));
            actions.Add(() => { EditAction(index); });
            actions.Add(() => { DeleteAction(index); elementListAdapter.NotifyDataSetChanged(); });
            actions.Add(() => { InsertAction(index); });
            // Example with 3 elements: index 0 gets Edit, Delete, Insert and Move down. Index 2
            // gets Edit, Delete, Insert and Move up. A single element shows only the first three.
            if (index != 0)
            {
                actionNames.Add(GetString(Resource.String.moveUp));
                actions.Add(() => { MoveAction(index, -1); elementListAdapter.NotifyDataSetChanged(); });
            }
            if (index != elements.Count - 1)
            {
                actionNames.Add(GetString(Resource.String.moveDown));
                actions.Add(() => { MoveAction(index, 1); elementListAdapter.NotifyDataSetChanged(); });
            }
            BasePopupMethods.AlertSelect(context, actionNames, actions, Resources.GetString(Resource.String.survey_select_mode));
        }

        /// <summary>
        /// Loads elements[index] into the form and switches the button to edit. The element type is
        /// set first, because UpdateItemTypeView resets the checkboxes and radius fields for that
        /// type. The stored values are written after that reset, so they are not overwritten.
        /// </summary>
        private void EditAction(int index)
        {
            editMode = true;
            editIndex = index;
            add.SetText(Resource.String.edit);
            cancel.Visibility = ViewStates.Visible;
            startSettingsRow.CollapseVisibility = false;
            ElementSettingsRow.CollapseVisibility = true;

            if (elements[editIndex].type == AlignmentHorizontalElementType.Line)
            {
                SelectedElementType = GetString(Resource.String.elementLine);
                length.DistanceText = elements[editIndex].length.ToString(CultureInfo.InvariantCulture);
            }
            else if (elements[editIndex].type == AlignmentHorizontalElementType.Curve)
            {
                SelectedElementType = GetString(Resource.String.elementCurve);
                length.DistanceText = elements[editIndex].length.ToString(CultureInfo.InvariantCulture);
                SelectedDirectionItem = Resources.GetLineDirectionString(elements[editIndex].direction);
                startRadius.DistanceText = elements[editIndex].startRadius.ToString(CultureInfo.InvariantCulture);
            }
            else if (elements[editIndex].type == AlignmentHorizontalElementType.Spiral)
            {
                SelectedElementType = GetString(Resource.String.elementSpiral);
                length.DistanceText = elements[editIndex].length.ToString(CultureInfo.InvariantCulture);
                SelectedDirectionItem = Resources.GetLineDirectionString(elements[editIndex].direction);
                // A stored radius of 0 or infinity both count as "no radius". Checking the max box
                // lets StartRadiusMax_CheckedChange fill and disable the field instead of showing
                // the number.
                if (elements[editIndex].startRadius == Constants.infinity || elements[editIndex].startRadius == 0)
                {
                    startRadiusMax.Checked = true;
                }
                else
                {
                    startRadiusMax.Checked = false;
                    startRadius.DistanceText = elements[editIndex].startRadius.ToString(CultureInfo.InvariantCulture);
                }
                if (elements[editIndex].endRadius == Constants.infinity || elements[editIndex].endRadius == 0)
                {
                    endRadiusMax.Checked = true;
                }
                else
                {
                    endRadiusMax.Checked = false;
                    endRadius.DistanceText = elements[editIndex].endRadius.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        /// <summary>
        /// Removing an element shifts every later element up. UpdateElements then chains their
        /// stations again from the first element.
        /// </summary>
        private void DeleteAction(int index)
        {
            elements.RemoveAt(index);
            UpdateElements();
        }
        /// <summary>
        /// Only the button label and insertIndex change here; editMode stays false. Add_Click
        /// recognises insert mode by the button text alone.
        /// </summary>
        private void InsertAction(int index)
        {
            add.SetText(Resource.String.insert);
            cancel.Visibility = ViewStates.Visible;
            insertIndex = index;
            startSettingsRow.CollapseVisibility = false;
            ElementSettingsRow.CollapseVisibility = true;
        }
        /// <summary>
        /// Rejects a negative index or a zero offset with a popup and returns false. Otherwise it
        /// inserts the element at its new position and removes the old entry, with both positions
        /// computed by AtomMiscMethods. Stations are then recomputed.
        /// </summary>
        private bool MoveAction(int index, int offset)
        {
            if (index < 0 || offset == 0)
            {
                BasePopupMethods.AlertOK(context, Resource.String.failedtomove);
                return false;
            }
            // The insert comes before the remove, so the remove index has to allow for the extra
            // entry. That is why it is computed from both index and offset.
            elements.Insert(AtomMiscMethods.GetInsertIndex(elements.Count, index, offset), elements[index]);
            elements.RemoveAt(AtomMiscMethods.GetRemoveIndex(index, offset));
            UpdateElements();
            return true;
        }

        #region elementType
        /// <summary>
        /// Backing list for the type spinner. It is filled in the order line, spiral, curve by
        /// InitFields.
        /// </summary>
        List<string> elementTypeItems = new List<string>();
        string selectedElementType;

        /// <summary>
        /// Updates the selection only when the spinner's Tag is null or differs from the new
        /// position. Any failure is logged rather than thrown from the UI event.
        /// </summary>
        private void ElementType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null ||
                    (int)(sender as Spinner).Tag != e.Position)
                { SelectedElementType = ElementTypeItems[e.Position]; }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        public List<string> ElementTypeItems { get => elementTypeItems; set => elementTypeItems = value; }
        /// <summary>
        /// Stores the value and refreshes the rows only when SetSpinnerSelection returns true.
        /// Otherwise the previous selection and rows stay as they were.
        /// </summary>
        public string SelectedElementType
        {
            get { return selectedElementType; }
            set
            {
                if (elementType.SetSpinnerSelection(ElementTypeItems.GetConstIndex(value)))
                {
                    selectedElementType = value;
                    UpdateItemTypeView();
                }
            }
        }

        /// <summary>
        /// Shows the rows that match the selected type and sets the max checkboxes. Each change to
        /// a checkbox runs its CheckedChange handler, which fills or clears the matching radius
        /// field.
        /// </summary>
        void UpdateItemTypeView()
        {
            if (SelectedElementType.Equals(GetString(Resource.String.elementLine)))
            {
                lengthRow.Visibility = ViewStates.Visible;
                directionRow.Visibility = ViewStates.Gone;
                startRadiusRow.Visibility = ViewStates.Gone;
                endRadiusRow.Visibility = ViewStates.Gone;
                // Checking both boxes makes the radius fields hold infinity. A saved line
                // therefore gets infinite start and end radii.
                startRadiusMax.Checked = true;
                endRadiusMax.Checked = true;
            }
            else if (SelectedElementType.Equals(GetString(Resource.String.elementCurve)))
            {
                lengthRow.Visibility = ViewStates.Visible;
                directionRow.Visibility = ViewStates.Visible;
                startRadiusRow.Visibility = ViewStates.Visible;
                // A curve has one radius. The max box is hidden and unchecked so a real value must
                // be typed, and the end radius row is hidden because Add copies the start radius
                // into the end radius.
                startRadiusMax.Visibility = ViewStates.Gone;
                startRadiusMax.Checked = false;
                endRadiusRow.Visibility = ViewStates.Gone;
                startRadiusText.SetText(Resource.String.radius);
            }
            else
            {
                // Every value other than line or curve is treated as a spiral, which shows both
                // radius rows with their max boxes cleared.
                lengthRow.Visibility = ViewStates.Visible;
                directionRow.Visibility = ViewStates.Visible;
                startRadiusRow.Visibility = ViewStates.Visible;
                startRadiusMax.Visibility = ViewStates.Visible;
                startRadiusMax.Checked = false;
                endRadiusRow.Visibility = ViewStates.Visible;
                endRadiusMax.Checked = false;
                startRadiusText.SetText(Resource.String.startRadius);
            }
        }
        #endregion

        #region direction
        List<string> directionItems = new List<string>();
        string selectedDirectionItem;

        private void Direction_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((sender as Spinner).Tag == null ||
                    (int)(sender as Spinner).Tag != e.Position)
                { SelectedDirectionItem = directionItems[e.Position]; }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        public List<string> DirectionItems { get => directionItems; set => directionItems = value; }
        /// <summary>
        /// Same rule as SelectedElementType: the value is stored only when the spinner accepts the
        /// position found for it.
        /// </summary>
        public string SelectedDirectionItem
        {
            get { return selectedDirectionItem; }
            set
            {
                if (direction.SetSpinnerSelection(DirectionItems.GetConstIndex(value)))
                { selectedDirectionItem = value; }
            }
        }
        #endregion

        /// <summary>
        /// The first element's stored start point is not changed here. It takes the new values only
        /// the next time UpdateElements runs.
        /// </summary>
        private void StartPointFragment_OnLoadPoint(PointPoco obj)
        {
            startPoint.Text = obj.Name;
            startPointNorth.DistanceText = obj.North.ToString(CultureInfo.InvariantCulture);
            startPointEast.DistanceText = obj.East.ToString(CultureInfo.InvariantCulture);
            startPointPoco = obj;
        }

        /// <summary>
        /// Checking the box writes infinity into the start radius field and disables the field.
        /// Unchecking empties the field and enables it again.
        /// </summary>
        private void StartRadiusMax_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                if (e.IsChecked == true)
                { startRadius.DistanceText = Constants.infinity.ToString(CultureInfo.InvariantCulture); }
                else
                { startRadius.DistanceText = string.Empty; }
                startRadius.Enabled = e.IsChecked == false;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Does the same for the end radius field as StartRadiusMax_CheckedChange does for the
        /// start radius.
        /// </summary>
        private void EndRadiusMax_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                if (e.IsChecked == true)
                { endRadius.DistanceText = Constants.infinity.ToString(CultureInfo.InvariantCulture); }
                else
                { endRadius.DistanceText = string.Empty; }
                endRadius.Enabled = e.IsChecked == false;
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Restoring the add label also ends insert mode, because Add_Click decides the mode from
        /// that text. The form fields are left as they are.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            add.SetText(Resource.String.add);
            cancel.Visibility = ViewStates.Gone;
            editMode = false;
            editIndex = -1;
        }
        /// <summary>
        /// In insert mode, the new element is appended and then moved to insertIndex. A failure in
        /// either step keeps the insert label, so the user can try again.
        /// </summary>
        private void Add_Click(object sender, EventArgs e)
        {
            if (add.Text == Resources.GetString(Resource.String.insert))
            {
                if (!Add())
                { return; }
                // Example: with 4 elements and insertIndex 1, Add makes the count 5. The call then
                // becomes MoveAction(4, -3), and 4 - 3 = 1, which is insertIndex.
                if (!MoveAction(elements.Count - 1, -(elements.Count - 1 - insertIndex)))
                { return; }
                add.SetText(Resource.String.add);
                cancel.Visibility = ViewStates.Gone;
            }
            else
            {
                Add();
            }
        }
        /// <summary>
        /// Checks the start settings, the length and the radii for the selected type, then saves.
        /// It returns false after showing a popup, or true after UpdateElements has run and the
        /// form is reset to an empty line.
        /// </summary>
        private bool Add(bool showSuccess = true)
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);

            // These checks come first because UpdateElements copies startPointPoco, the azimuth
            // and the station into the first element.
            if (startPointPoco == null ||
                double.IsNaN(startAzimuth.AngleText.DoubleParse()) ||
                double.IsNaN(startStation.Station))
            {
                BasePopupMethods.AlertOK(context, Resource.String.checkValue);
                return false;
            }
            double tmpLength = length.DistanceText.DoubleParse();
            // A length that fails to parse comes back as NaN, so a bad entry and a zero or
            // negative length share the checkLength message.
            if (ServiceMethod.IsDistanceLessThanOrEqual(tmpLength, 0) ||
                double.IsNaN(tmpLength))
            {
                BasePopupMethods.AlertOK(context, Resource.String.checkLength);
                return false;
            }

            if (SelectedElementType.Equals(GetString(Resource.String.elementCurve)))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, startRadius.DistanceText, Resource.String.radius))
                { return false; }
                // An arc needs a real radius, so zero is refused with its own message.
                // Transitions are not checked for zero here; for them the max checkbox supplies
                // infinity instead.
                if (startRadius.DistanceText.DoubleParse() == 0)
                {
                    BasePopupMethods.AlertOK(context, Resources.GetString(Resource.String.singleVariableCannotBe)
                       .Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.radius))
                       .Replace(ConstValue.StringReplaceY, "0"));
                    return false;
                }
            }
            if (SelectedElementType.Equals(GetString(Resource.String.elementSpiral)))
            {
                // For a transition both radius fields must hold a number. A checked max box fills the
                // field with infinity, which passes this check.
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, startRadius.DistanceText, Resource.String.startRadius))
                { return false; }

                if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, endRadius.DistanceText, Resource.String.wrongEndRadius))
                { return false; }
            }

            // An empty or non-numeric radius field is read as infinity. This covers the hidden
            // radius fields of a line even when the form reset left them empty.
            double tmpStartRadius = BaseValidateMethods.IsNullWhiteSpaceOrNaN(startRadius.DistanceText) ? Constants.infinity : startRadius.DistanceText.DoubleParse();
            double tmpEndRadius = BaseValidateMethods.IsNullWhiteSpaceOrNaN(endRadius.DistanceText) ? Constants.infinity : endRadius.DistanceText.DoubleParse();
            // The direction spinner's current value is stored for every type, including a line,
            // whose direction row is hidden.
            LineDirection tmpDirection = context.Resources.GetLineDirection(SelectedDirectionItem);

            // An edit updates the existing object in place, keeping its start point and station
            // fields. It then leaves edit mode without the success toast.
            if (editMode)
            {
                elements[editIndex].type = context.Resources.GetAlignmentHorizontalElementType(SelectedElementType);
                elements[editIndex].length = tmpLength;
                elements[editIndex].direction = tmpDirection;
                elements[editIndex].startRadius = tmpStartRadius;
                // An arc is stored with its end radius equal to its start radius, because the
                // form shows only one radius field for arcs. The end-radius field is ignored
                // here.
                if (elements[editIndex].type == AlignmentHorizontalElementType.Curve)
                {
                    elements[editIndex].endRadius = tmpStartRadius;
                }
                else
                {
                    elements[editIndex].endRadius = tmpEndRadius;
                }

                add.SetText(Resource.String.add);
                cancel.Visibility = ViewStates.Gone;
                editMode = false;
                editIndex = -1;
            }
            else
            {
                AlignmentHorizontalElement element = new AlignmentHorizontalElement();
                element.type = context.Resources.GetAlignmentHorizontalElementType(SelectedElementType);
                element.length = tmpLength;
                element.direction = tmpDirection;
                element.startRadius = tmpStartRadius;
                // Same arc rule as in edit mode: the single radius the user entered goes into
                // both ends.
                if (element.type == AlignmentHorizontalElementType.Curve)
                {
                    element.endRadius = tmpStartRadius;
                }
                else
                {
                    element.endRadius = tmpEndRadius;
                }

                elements.Add(element);
                BasePopupMethods.ToastShow(context, Resource.String.success);
            }

            // Recomputes the stations before the form is cleared, whether an element was added or
            // edited.
            UpdateElements();

            // Clearing the fields and then selecting line resets the form for the next entry. The
            // collapse flags are paired the same way as in EditAction and InsertAction.
            length.DistanceText = "";
            startRadius.DistanceText = "";
            endRadius.DistanceText = "";
            SelectedElementType = GetString(Resource.String.elementLine);
            startSettingsRow.CollapseVisibility = false;
            ElementSettingsRow.CollapseVisibility = true;

            return true;
        }

        /// <summary>
        /// Chains the stations along the list. The first element takes the start settings, each
        /// later element starts at the previous element's end, and end = start + length. Example:
        /// start station 100 with lengths 50 and 30 gives 100–150, then 150–180.
        /// </summary>
        private void UpdateElements()
        {
            startSettingsTable.SetViewGroupEditable(elements.Count == 0);
            for (int i = 0; i < elements.Count; i++)
            {
                if (i == 0)
                {
                    // Copies the values into the first element's existing startPoint object rather
                    // than replacing it with startPointPoco.
                    elements[i].startPoint.Name = startPoint.Text;
                    elements[i].startPoint.North = startPointPoco.North;
                    elements[i].startPoint.East = startPointPoco.East;
                    elements[i].azimuth = startAzimuth.AngleText.DoubleParse();
                    elements[i].startStation = startStation.Station;
                }
                else
                {
                    elements[i].startStation = elements[i - 1].endStation;
                }
                elements[i].endStation = elements[i].startStation + elements[i].length;
            }
            elementListAdapter.NotifyDataSetChanged();
        }
    }
}
