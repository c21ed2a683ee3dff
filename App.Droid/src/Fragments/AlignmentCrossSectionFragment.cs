/*
 * Edits two ordered lists of road cross-section elements, each holding a width and a slope, one
 * list for the left side and one for the right. The caller hands in both lists with SetElements,
 * the adapters are bound to those same list objects, and every add, edit, delete or move changes
 * them in place, so GetLeftElements and GetRightElements return the edited data. Tapping a row
 * opens a popup of actions; choosing Edit loads the row into that side's input fields and turns
 * its add button into a save button until the next click. In view mode the input areas are hidden
 * and row taps do nothing.
 */
using Android.Views;
using Android.Widget;
using App.Droid.Adapters;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System;
using System.Collections.Generic;
using Utils.Pcl.Methods;

namespace App.Droid.Fragments
{
    class AlignmentCrossSectionFragment : AtomBaseFragment
    {
        #region View

        private LinearLayout leftLayout;
        private LinearLayout rightLayout;

        private ListView leftList;
        private ListViewRoadDefineTransverseAdapter leftListAdapter;
        private CheckBox leftEqualRight;
        private DistanceEditText leftWidth;
        private PercentEditText leftSlope;
        private Button leftAdd;

        private ListView rightList;
        private ListViewRoadDefineTransverseAdapter rightListAdapter;
        private DistanceEditText rightWidth;
        private PercentEditText rightSlope;
        private Button rightAdd;

        /// <summary>
        /// These are the caller's own list objects, not copies; the adapters, the click handlers
        /// and the getters all share them.
        /// </summary>
        private List<Services.Pcl.Roads.AlignmentCrossSection> listLeft;
        private List<Services.Pcl.Roads.AlignmentCrossSection> listRight;

        #endregion

        #region Attributes

        /// <summary>
        /// Raised with false when the configuration runs, so the host hides its map while this
        /// screen is shown.
        /// </summary>
        public event Action<bool> OnShowMap;
        /// <summary>
        /// Asked on configuration and on every row tap; a subscriber must exist, because the
        /// nullable result is cast straight to bool.
        /// </summary>
        public event Func<bool> OnIsViewMode;
        public event Action<string> OnShowTitle;

        /// <summary>
        /// While a side is in edit mode, its add button saves over the element at that side's edit
        /// index instead of appending a new one.
        /// </summary>
        private bool RightEditMode = false;
        private bool LeftEditMode = false;
        /// <summary>
        /// -1 whenever the matching edit mode is off; set to a real row position only by
        /// EditAction.
        /// </summary>
        private int RightEditIndex = -1;
        private int LeftEditIndex = -1;

        #endregion

        #region Ctor

        /// <summary>
        /// Must be called before the views are found, because FindViews builds the adapters over
        /// these lists and InitConfig reads their Count.
        /// </summary>
        public void SetElements(List<Services.Pcl.Roads.AlignmentCrossSection> listLeft, List<Services.Pcl.Roads.AlignmentCrossSection> listRight)
        {
            this.listLeft = listLeft;
            this.listRight = listRight;
        }

        public List<Services.Pcl.Roads.AlignmentCrossSection> GetLeftElements()
        {
            return listLeft;
        }

        public List<Services.Pcl.Roads.AlignmentCrossSection> GetRightElements()
        {
            return listRight;
        }
        #endregion

        #region Implement Events Layer

        /// <summary>
        /// Undoes the subscriptions made in InitViews; the null checks let this run even if the
        /// views were never found.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (leftAdd != null)
            {
                leftAdd.Click -= LeftAdd_Click;
            }
            if (rightAdd != null)
            {
                rightAdd.Click -= RightAdd_Click;
            }
            if (leftList != null)
            {
                leftList.ItemClick -= LeftList_ItemClick;
                leftList.ItemLongClick -= LeftList_ItemLongClick;
            }
            if (rightList != null)
            {
                rightList.ItemClick -= RightList_ItemClick;
                rightList.ItemLongClick -= RightList_ItemLongClick;
            }
        }

        protected override void DestroyObjects()
        {
            
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.alignment_cross_section_fragment, container, false);
        }

        protected override void FindViews()
        {
            leftEqualRight = BaseViewMethods.FindViewById<CheckBox>(viewList, view, Resource.Id.LeftEqualRightCheckBox);
            leftWidth = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.LeftWidthDistanceEditText);
            leftSlope = BaseViewMethods.FindViewById<PercentEditText>(viewList, view, Resource.Id.LeftSlopePercentEditText);
            leftAdd = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.LeftAddButton);
            leftLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.LeftLayout);
            leftList = BaseViewMethods.FindViewById<ListView>(viewList, view, Resource.Id.LeftListListView);
            // The adapter wraps listLeft itself, so changes to that list show up after
            // NotifyDataSetChanged without rebinding.
            leftListAdapter = new ListViewRoadDefineTransverseAdapter(context, listLeft);
            leftList.Adapter = leftListAdapter;

            rightWidth = BaseViewMethods.FindViewById<DistanceEditText>(viewList, view, Resource.Id.RightWidthDistanceEditText);
            rightSlope = BaseViewMethods.FindViewById<PercentEditText>(viewList, view, Resource.Id.RightSlopePercentEditText);
            rightAdd = BaseViewMethods.FindViewById<Button>(viewList, view, Resource.Id.RightAddButton);
            rightLayout = BaseViewMethods.FindViewById<LinearLayout>(viewList, view, Resource.Id.RightLayout);
            rightList = BaseViewMethods.FindViewById<ListView>(viewList, view, Resource.Id.RightListListView);
            rightListAdapter = new ListViewRoadDefineTransverseAdapter(context, listRight);
            rightList.Adapter = rightListAdapter;
        }

        /// <summary>
        /// Clears any pending edit so the screen never opens with a row still marked for editing.
        /// </summary>
        protected override void InitFields()
        {
            LeftEditMode = false;
            RightEditMode = false;
            LeftEditIndex = -1;
            RightEditIndex = -1;
        }

        protected override void InitConfig()
        {
            OnShowMap?.Invoke(false);
            OnShowTitle?.Invoke(Resources.GetString(Resource.String.RoadDefine));            

            // In view mode both input layouts and the mirroring checkbox are hidden, leaving only
            // the lists visible.
            if ((bool)OnIsViewMode?.Invoke())
            {
                rightLayout.Visibility = ViewStates.Gone;
                leftLayout.Visibility = ViewStates.Gone;
                leftEqualRight.Visibility = ViewStates.Gone;
            }
            // Refreshes each list only when it already has items, so rows supplied through
            // SetElements are drawn.
            if(listLeft.Count > 0)
            {
                leftListAdapter.NotifyDataSetChanged();
            }
            if (listRight.Count > 0)
            {
                rightListAdapter.NotifyDataSetChanged();
            }
        }

        protected override void InitViews()
        {
            leftList.ItemClick += LeftList_ItemClick;
            leftList.ItemLongClick += LeftList_ItemLongClick;
            rightList.ItemClick += RightList_ItemClick;
            rightList.ItemLongClick += RightList_ItemLongClick;
            leftAdd.Click += LeftAdd_Click;
            rightAdd.Click += RightAdd_Click;
        }

        /// <summary>
        /// Long click and click do the same thing on each list; both open the action popup unless
        /// the screen is in view mode.
        /// </summary>
        private void RightList_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (!(bool)OnIsViewMode?.Invoke())
            {
                ElementsHandler(e.Position, false, rightListAdapter);
            }
        }

        private void RightList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (!(bool)OnIsViewMode?.Invoke())
            {
                ElementsHandler(e.Position, false, rightListAdapter);
            }
        }

        private void LeftList_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            if (!(bool)OnIsViewMode?.Invoke())
            {
                ElementsHandler(e.Position, true, leftListAdapter);
            }
        }

        private void LeftList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (!(bool)OnIsViewMode?.Invoke())
            {
                ElementsHandler(e.Position, true, leftListAdapter);
            }
        }

        #endregion

        #region Auxiliar

        /// <summary>
        /// Builds a popup whose option labels and actions are paired by position, so each label
        /// added here must be followed by its action in the same order.
        /// </summary>
        private void ElementsHandler(int index, bool isLeft, ListViewRoadDefineTransverseAdapter listItemAdapter)
        {
            // While this side has a pending edit, no popup opens, so a delete or move cannot shift
            // the row that the stored edit index points to.
            if ((isLeft && LeftEditMode) || (!isLeft && RightEditMode))
            {
                return;
            }
            // The lambdas below capture this list and the tapped index at the moment the popup is
            // built.
            List<Services.Pcl.Roads.AlignmentCrossSection> list = isLeft ? listLeft : listRight;
            var options = new List<string>();
            var actions = new List<Action>();

            //options
            options.Add(GetString(Resource.String.Edit));
            options.Add(GetString(Resource.String.Delete2));
            actions.Add(() =>
            {
                EditAction(index, isLeft);
            });
            actions.Add(() =>
            {
                list.RemoveAt(index);
                listItemAdapter.NotifyDataSetChanged();
            });
            // Move up is offered only when the row is not first, and move down only when it is not
            // last; for a three-row list, tapping row 0 gives Edit, Delete and Move down, while a
            // one-row list gives only Edit and Delete.
            if(index != 0)
            {
                options.Add(GetString(Resource.String.MoveUp));
                actions.Add(() =>
                {
                    MoveAction(index, index - 1, list);
                    listItemAdapter.NotifyDataSetChanged();
                });
            }
            if(index != (list.Count - 1))
            {
                options.Add(GetString(Resource.String.MoveDown));
                actions.Add(() =>
                {
                    MoveAction(index, index + 1, list);
                    listItemAdapter.NotifyDataSetChanged();
                });
            }

            //popup
            BasePopupMethods.AlertSelect(context, options, actions, Resources.GetString(Resource.String.Options), null);
        }

        /// <summary>
        /// Enters edit mode for one side, relabels its button as Edit and copies the element's
        /// values into the input fields, formatted with the invariant culture so the decimal
        /// separator is always a point.
        /// </summary>
        private void EditAction(int index, bool isLeft)
        {
            if (isLeft)
            {
                LeftEditIndex = index;                
                LeftEditMode = true;
                leftAdd.SetText(Resource.String.Edit);
                leftSlope.PercentText = listLeft[LeftEditIndex].slope.ToString(System.Globalization.CultureInfo.InvariantCulture);
                leftWidth.DistanceText = listLeft[LeftEditIndex].width.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                RightEditIndex = index;
                RightEditMode = true;
                rightAdd.SetText(Resource.String.Edit);
                rightSlope.PercentText = listRight[RightEditIndex].slope.ToString(System.Globalization.CultureInfo.InvariantCulture);
                rightWidth.DistanceText = listRight[RightEditIndex].width.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Swaps two elements; for example, source 2 and target 1 exchange the third and second
        /// items. It does nothing if either index is out of range or both are equal.
        /// </summary>
        private void MoveAction(int sourceIndex, int targetIndex, List<Services.Pcl.Roads.AlignmentCrossSection> list)
        {
            if (sourceIndex >= 0 && sourceIndex < list.Count && targetIndex >= 0 && targetIndex < list.Count && sourceIndex != targetIndex)
            {
                var value = list[sourceIndex];
                list[sourceIndex] = list[targetIndex];
                list[targetIndex] = value;
            }
        }

        #endregion

        #region Touch

        /// <summary>
        /// Saves the left input: it replaces the element being edited in edit mode, or otherwise
        /// appends a new one and, if the checkbox is ticked, appends a copy to the right list too.
        /// </summary>
        private void LeftAdd_Click(object sender, EventArgs e)
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);
            // Each check shows its own popup naming the field and stops the click when the text is
            // empty, whitespace or not a number.
            if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, leftWidth.DistanceText, Resource.String.LeftWidth))
            {
                return;
            }
            if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, leftSlope.PercentText, Resource.String.LeftSlope))
            {
                return;
            }
            var width = ValueParseMethods.DoubleParse(leftWidth.DistanceText);
            var slope = ValueParseMethods.DoubleParse(leftSlope.PercentText);
            // A width of exactly zero is rejected with the range message, its placeholders filled
            // with the width label and "0"; a slope of zero is accepted.
            if (width == default(double))
            {
                BasePopupMethods.AlertOK(context, Resources.GetString(Resource.String.RangeRequire).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.Width)).Replace(ConstValue.StringReplaceY, "0"));
                return;
            }
            // Editing overwrites the element's fields in place and is never mirrored to the right
            // list, even when the checkbox is ticked.
            if (LeftEditMode)
            {
                listLeft[LeftEditIndex].width = width;
                listLeft[LeftEditIndex].slope = slope;
                leftListAdapter.NotifyDataSetChanged();
                leftAdd.SetText(Resource.String.Add);
                LeftEditMode = false;
                // Resetting the index along with the mode keeps the rule that -1 means no pending
                // edit.
                LeftEditIndex = -1;                
            }
            else
            {
                var addresses = new Services.Pcl.Roads.AlignmentCrossSection
                {
                    width = width,
                    slope = slope
                };
                listLeft.Add(addresses);
                leftListAdapter.NotifyDataSetChanged();

                if (leftEqualRight.Checked)
                {
                    // The mirrored entry is a separate object, so a later edit on one side does
                    // not change the other side.
                    var crossSection = new Services.Pcl.Roads.AlignmentCrossSection
                    {
                        width = width,
                        slope = slope
                    };
                    listRight.Add(crossSection);
                    rightListAdapter.NotifyDataSetChanged();
                }
            }
            // Fields are cleared after both adds and edits, so the next click starts from empty
            // input.
            leftWidth.DistanceText = "";
            leftSlope.PercentText = "";
            BasePopupMethods.ToastShow(context, Resource.String.Saved);
        }

        /// <summary>
        /// Does the same for the right side as LeftAdd_Click does for the left, with the two lists
        /// swapped for mirroring; the checkbox it reads is the same single checkbox shown on the
        /// left.
        /// </summary>
        private void RightAdd_Click(object sender, EventArgs e)
        {
            BaseMiscMethods.HideKeyboard(context, Activity.CurrentFocus);
            if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, rightWidth.DistanceText, Resource.String.RightWidth))
            {
                return;
            }
            if (BaseValidateMethods.IsNullWhiteSpaceOrNaNPopup(context, rightSlope.PercentText, Resource.String.RightSlope))
            {
                return;
            }
            var width = ValueParseMethods.DoubleParse(rightWidth.DistanceText);
            var slope = ValueParseMethods.DoubleParse(rightSlope.PercentText);
            if (width == default(double))
            {
                BasePopupMethods.AlertOK(context, Resources.GetString(Resource.String.RangeRequire).Replace(ConstValue.StringReplaceX, Resources.GetString(Resource.String.Width)).Replace(ConstValue.StringReplaceY, "0"));
                return;
            }
            // As on the left, an edit replaces the stored element and is not copied across to the
            // other list.
            if (RightEditMode)
            {
                listRight[RightEditIndex].width = width;
                listRight[RightEditIndex].slope = slope;
                rightListAdapter.NotifyDataSetChanged();
                rightAdd.SetText(Resource.String.Add);
                RightEditMode = false;
                RightEditIndex = -1;
            }
            else
            {
                var addresses = new Services.Pcl.Roads.AlignmentCrossSection
                {
                    width = width,
                    slope = slope
                };
                listRight.Add(addresses);
                rightListAdapter.NotifyDataSetChanged();

                // With the checkbox ticked, a new right element is also appended to the left list
                // as its own object, so the two lists can grow together from either side.
                if (leftEqualRight.Checked)
                {
                    var crossSection = new Services.Pcl.Roads.AlignmentCrossSection
                    {
                        width = width,
                        slope = slope
                    };
                    listLeft.Add(crossSection);
                    leftListAdapter.NotifyDataSetChanged();
                }
            }
            rightWidth.DistanceText = "";
            rightSlope.PercentText = "";
            BasePopupMethods.ToastShow(context, Resource.String.Saved);
        }

        #endregion
    }
}
