/*
 * Shows a point filter with three checkbox lists: feature source type, feature flag and solution
 * type. The lists are built once, bound to adapters, checked to match the three public filter
 * fields, and shown one at a time by tapping their header layouts. Each item tap re-applies the
 * rule that the first "All" entry excludes the others, then rebuilds the matching field from the
 * checked items. Ok raises OnOk with the three current values and Cancel raises OnCancel; neither
 * closes the fragment here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid;
using App.Droid.Adapters;
using App.Droid.Utils;
using Base.Droid.Methods;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Fragments
{
    public class PointFilterFragment : AtomBaseFragment
    {
        #region Fields

        /// <summary>
        /// Current filter values. They are public, and SetFilterItemsByFlag reads them when
        /// InitConfig runs, so values assigned before then decide the initial check marks. Item
        /// taps rewrite them and Ok passes them out.
        /// </summary>
        public FeatureSourceType sourceType = FeatureSourceType.All; // All
        public FeatureFlag flag = FeatureFlag.All; // All
        public SolutionType solutionType = SolutionType.All; // All

        private ListView filterFeatureSourceTypeList;
        private ListView filterFeatureFlagList;
        private ListView filterSolutionTypeList;
        private Button cancel;
        private Button ok;
        private LinearLayout filterLayoutTitle;
        /// <summary>
        /// Header layouts that act as tabs; UpdateFilterLayout highlights the one tapped and shows
        /// only its list.
        /// </summary>
        private LinearLayout filterFeatureSourceTypeLayout, filterFeatureFlagLayout, filterSolutionTypeLayout;
        private ListViewPointFilterAdapter filterListFeatureSourceTypeAdapter;
        private ListViewPointFilterAdapter filterListFeatureFlagAdapter, filterListSolutionTypeAdapter;
        /// <summary>
        /// Backing lists shared with the adapters, so changing Checked here and calling
        /// NotifyDataSetChanged redraws the rows. Each list keeps its All entry at index 0, which
        /// the click handlers rely on.
        /// </summary>
        private List<PointFilterChecked> filterFeatureSourceTypeItems, filterFeatureFlagItems, filterSolutionTypeItems; 


        #endregion

        #region Events

        /// <summary>
        /// Raised by the Cancel button; a null check guards against having no subscribers.
        /// </summary>
        public event Action OnCancel;
        /// <summary>
        /// Raised by the Ok button with the source type, flag and solution type as they stand at
        /// that moment.
        /// </summary>
        public event Action<FeatureSourceType, FeatureFlag, SolutionType> OnOk;

        #endregion

        #region Sequence of methods on calling

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        /// <summary>
        /// Each view is null-checked because this can run when FindViews has not assigned every
        /// reference; removing handlers that were never added is harmless.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (filterFeatureSourceTypeList != null)
                filterFeatureSourceTypeList.ItemClick -= this.filterFeatureSourceTypeList_ItemClick;

            if (filterFeatureFlagList != null)
                filterFeatureFlagList.ItemClick -= this.filterFeatureFlagList_ItemClick;

            if (filterSolutionTypeList != null)
                filterSolutionTypeList.ItemClick -= this.filterSolutionTypeList_ItemClick;

            if (filterFeatureSourceTypeLayout != null)
                filterFeatureSourceTypeLayout.Click -= this.UpdateFilterLayout;

            if (filterFeatureFlagLayout != null)
                filterFeatureFlagLayout.Click -= this.UpdateFilterLayout;

            if (filterSolutionTypeLayout != null)
                filterSolutionTypeLayout.Click -= this.UpdateFilterLayout;
        }

        /// <summary>
        /// Assumes InitConfig created all three adapters; these calls have no null checks.
        /// </summary>
        protected override void DestroyObjects()
        {
            filterListFeatureSourceTypeAdapter.DisposeAdapter();
            filterListFeatureFlagAdapter.DisposeAdapter();
            filterListSolutionTypeAdapter.DisposeAdapter();
        }

        protected override View Inflat(ViewGroup container)
        {
            // attachToRoot is false, so the container only supplies layout parameters and the view
            // is returned unattached.
            return inflater.Inflate(Resource.Layout.Point_Filter_Fragment, container, false);
        }

        protected override void FindViews()
        {
            filterFeatureSourceTypeList = viewList.FindViewById<ListView>(view, Resource.Id.filterFeatureSourceTypeList);
            filterFeatureFlagList = viewList.FindViewById<ListView>(view, Resource.Id.filterFeatureFlagList);
            filterSolutionTypeList = viewList.FindViewById<ListView>(view, Resource.Id.filterSolutionTypeList);
            filterLayoutTitle = viewList.FindViewById<LinearLayout>(view, Resource.Id.filterLayoutTitle);
            filterFeatureSourceTypeLayout = viewList.FindViewById<LinearLayout>(view, Resource.Id.filterFeatureSourceTypeLayout);
            filterFeatureFlagLayout = viewList.FindViewById<LinearLayout>(view, Resource.Id.filterFeatureFlagLayout);
            filterSolutionTypeLayout = viewList.FindViewById<LinearLayout>(view, Resource.Id.filterSolutionTypeLayout);
            cancel = viewList.FindViewById<Button>(view, Resource.Id.cancel);
            ok = viewList.FindViewById<Button>(view, Resource.Id.ok);

            // With a total station, the title and the flag and solution type headers are hidden,
            // so the source type header is the only header left to tap.
            if (PlateauService.utilService.GetInstrumentType() == Trimble.Ems.Bsi.Sensors.PositionInstrumentType.TotalStation)
            {
                filterLayoutTitle.Visibility = ViewStates.Gone;
                filterFeatureFlagLayout.Visibility = ViewStates.Gone;
                filterSolutionTypeLayout.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The null checks keep already built lists, with their Checked state, when the view is
        /// recreated for the same fragment instance. Every list starts with only All checked;
        /// SetFilterItemsByFlag later aligns them with the fields.
        /// </summary>
        protected override void InitFields()
        {
            if (filterFeatureSourceTypeItems == null)
            {
                filterFeatureSourceTypeItems = new List<PointFilterChecked>()
                {
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.filterAll), SourceType = FeatureSourceType.All, Checked = true},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.measured), SourceType = FeatureSourceType.measpt, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.imported), SourceType = FeatureSourceType.importpt, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.calculated), SourceType = FeatureSourceType.calcpt, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.offset), SourceType = FeatureSourceType.offsetpt, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.remote), SourceType = FeatureSourceType.remotept, Checked = false}
                };
            }

            if (filterFeatureFlagItems == null)
            {
                filterFeatureFlagItems = new List<PointFilterChecked>()
                {
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.filterAll), Flag = FeatureFlag.All, Checked = true},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.ctrlpt), Flag = FeatureFlag.CtrlPt, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.cameraCorrected), Flag = FeatureFlag.CircShot, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.treeCorrected), Flag = FeatureFlag.Occupied, Checked = false}
                };
            }

            if (filterSolutionTypeItems == null)
            {
                filterSolutionTypeItems = new List<PointFilterChecked>()
                {
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.filterAll), SolutionType = SolutionType.All, Checked = true},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.precisefix), SolutionType = SolutionType.RtkFixed, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.SF3), SolutionType = SolutionType.Dgnss, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.MF4), SolutionType = SolutionType.Manual, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.postprocessed), SolutionType = SolutionType.LockUntilReproject, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.MF3), SolutionType = SolutionType.Autonomous, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.predictedprecision), SolutionType = SolutionType.FloatType, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.SF2), SolutionType = SolutionType.Tilt, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.stopped), SolutionType = SolutionType.Stopped, Checked = false},
                    new PointFilterChecked { Name = Resources.GetString(Resource.String.automatic), SolutionType = SolutionType.Automatic, Checked = false}
                };
            }
        }

        /// <summary>
        /// Needs FindViews to have found the list views and InitFields to have built the item
        /// lists. Any failure is logged rather than thrown, which can leave later adapters unset.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                filterListFeatureSourceTypeAdapter = new ListViewPointFilterAdapter(context, filterFeatureSourceTypeItems);
                filterFeatureSourceTypeList.Adapter = filterListFeatureSourceTypeAdapter;

                filterListFeatureFlagAdapter = new ListViewPointFilterAdapter(context, filterFeatureFlagItems);
                filterFeatureFlagList.Adapter = filterListFeatureFlagAdapter;

                filterListSolutionTypeAdapter = new ListViewPointFilterAdapter(context, filterSolutionTypeItems);
                filterSolutionTypeList.Adapter = filterListSolutionTypeAdapter;

                SetFilterItemsByFlag();

            }
            catch (Exception ex)
            {
                Log.Logger<PointFilterFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Copies the three fields into the check marks using the Contains helper. All is the first
        /// item in each list, so when a field contains All the loop checks it and stops at once,
        /// and the other items keep their current Checked state. Otherwise each item is checked
        /// exactly when the field contains its value.
        /// </summary>
        private void SetFilterItemsByFlag()
        {
            if (filterFeatureSourceTypeItems != null)
            {
                var featureSourceTypeAll = FeatureSourceType.All;
                foreach (var item in filterFeatureSourceTypeItems)
                {
                    if (item.SourceType == FeatureSourceType.All && sourceType.Contains(featureSourceTypeAll))
                    {
                        item.Checked = true;
                        break;
                    }

                    if (sourceType.Contains(item.SourceType))
                        item.Checked = true;
                    else
                        item.Checked = false;
                }
            }

            if (filterFeatureFlagItems != null)
            {
                var flagAll = FeatureFlag.All;
                foreach (var item in filterFeatureFlagItems)
                {
                    if (item.Flag == FeatureFlag.All && flag.Contains(flagAll))
                    {
                        item.Checked = true;
                        break;
                    }

                    if (flag.Contains(item.Flag))
                        item.Checked = true;
                    else
                        item.Checked = false;
                }
            }

            if (filterSolutionTypeItems != null)
            {
                var solutionTypeAll = SolutionType.All;
                foreach (var item in filterSolutionTypeItems)
                {
                    if (item.SolutionType == SolutionType.All && solutionType.Contains(solutionTypeAll))
                    {
                        item.Checked = true;
                        break;
                    }

                    if (solutionType.Contains(item.SolutionType))
                        item.Checked = true;
                    else
                        item.Checked = false;
                }
            }
        }

        /// <summary>
        /// Wires the list taps, header taps and both buttons; DestroyEvents and the button handlers
        /// rely on these subscriptions.
        /// </summary>
        protected override void InitViews()
        {
            InitFilterList();

            InitCancel();

            InitOk();
        }

        private void InitFilterList()
        {
            // add items click events
            filterFeatureSourceTypeList.ItemClick += this.filterFeatureSourceTypeList_ItemClick;
            filterFeatureFlagList.ItemClick += this.filterFeatureFlagList_ItemClick;
            filterSolutionTypeList.ItemClick += this.filterSolutionTypeList_ItemClick;

            filterFeatureSourceTypeLayout.Click += this.UpdateFilterLayout;
            filterFeatureFlagLayout.Click += this.UpdateFilterLayout;
            filterSolutionTypeLayout.Click += this.UpdateFilterLayout;
        }

        /// <summary>
        /// The sender is one of the three header layouts. Its Id is compared with each header, so
        /// the tapped header gets the rounded header background and the other two get resource 0,
        /// which clears their background. Only the list under the tapped header is made visible.
        /// </summary>
        private void UpdateFilterLayout(object sender, EventArgs e)
        {
            var LayoutId = (sender as LinearLayout).Id;

            filterFeatureSourceTypeLayout.SetBackgroundResource(LayoutId == filterFeatureSourceTypeLayout.Id ? Resource.Drawable.layout_rounded_corner_header : 0);
            filterFeatureFlagLayout.SetBackgroundResource(LayoutId == filterFeatureFlagLayout.Id ? Resource.Drawable.layout_rounded_corner_header : 0);
            filterSolutionTypeLayout.SetBackgroundResource(LayoutId == filterSolutionTypeLayout.Id ? Resource.Drawable.layout_rounded_corner_header : 0);

            filterFeatureSourceTypeList.Visibility = LayoutId == filterFeatureSourceTypeLayout.Id ? ViewStates.Visible : ViewStates.Gone;
            filterFeatureFlagList.Visibility = LayoutId == filterFeatureFlagLayout.Id ? ViewStates.Visible : ViewStates.Gone;
            filterSolutionTypeList.Visibility = LayoutId == filterSolutionTypeLayout.Id ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Tapping All clears every row and checks All alone. Tapping any other row toggles it,
        /// then index 0 (All) is checked if nothing else is checked and unchecked otherwise. For
        /// example, with only All checked, tapping Measured checks it; two rows are then checked,
        /// so All is cleared. Tapping Measured again unchecks it; no row is checked, so All is
        /// checked back.
        /// </summary>
        private void filterFeatureSourceTypeList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                if (filterFeatureSourceTypeItems[e.Position].SourceType == FeatureSourceType.All)
                {
                    for (int i = 0; i < filterFeatureSourceTypeItems.Count; i++)
                        filterFeatureSourceTypeItems[i].Checked = false;

                    filterFeatureSourceTypeItems[e.Position].Checked = true;
                }
                else
                {
                    filterFeatureSourceTypeItems[e.Position].Checked = !filterFeatureSourceTypeItems[e.Position].Checked;

                    // Counted after the toggle but before index 0 is adjusted, so a still checked
                    // All row counts too. This is why the count is never zero while All was on and
                    // another row was just turned on.
                    if ((filterFeatureSourceTypeItems.Where(t => t.Checked == true).ToList()).Count == 0)
                        filterFeatureSourceTypeItems[0].Checked = true;
                    else
                        filterFeatureSourceTypeItems[0].Checked = false;
                }

                // The adapter is told to redraw before the field is rebuilt, so the check marks
                // update even if SetFeatureSourceType throws; any exception is logged.
                filterListFeatureSourceTypeAdapter.NotifyDataSetChanged();
                SetFeatureSourceType();
            }
            catch (Exception ex)
            {
                Log.Logger<PointFilterFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same rules as the source type handler, applied to the solution type list and the
        /// solutionType field.
        /// </summary>
        private void filterSolutionTypeList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                if (filterSolutionTypeItems[e.Position].SolutionType == SolutionType.All)
                {
                    for (int i = 0; i < filterSolutionTypeItems.Count; i++)
                        filterSolutionTypeItems[i].Checked = false;

                    filterSolutionTypeItems[e.Position].Checked = true;
                }
                else
                {
                    filterSolutionTypeItems[e.Position].Checked = !filterSolutionTypeItems[e.Position].Checked;

                    if ((filterSolutionTypeItems.Where(t => t.Checked == true).ToList()).Count == 0)
                        filterSolutionTypeItems[0].Checked= true;
                    else
                        filterSolutionTypeItems[0].Checked = false;
                }

                filterListSolutionTypeAdapter.NotifyDataSetChanged();
                SetSolutionType();
            }
            catch (Exception ex)
            {
                Log.Logger<PointFilterFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same rules as the source type handler, applied to the flag list and the flag field. For
        /// example, with only All checked, tapping the control point row leaves that row checked
        /// and All cleared, and SetFlag then removes All and adds CtrlPt.
        /// </summary>
        private void filterFeatureFlagList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                if (filterFeatureFlagItems[e.Position].Flag == FeatureFlag.All)
                {
                    for (int i = 0; i < filterFeatureFlagItems.Count; i++)
                        filterFeatureFlagItems[i].Checked = false;

                    filterFeatureFlagItems[e.Position].Checked = true;
                }
                else
                {
                    filterFeatureFlagItems[e.Position].Checked = !filterFeatureFlagItems[e.Position].Checked;

                    if ((filterFeatureFlagItems.Where(t => t.Checked == true).ToList()).Count == 0)
                        filterFeatureFlagItems[0].Checked = true;
                    else
                        filterFeatureFlagItems[0].Checked = false;
                }

                filterListFeatureFlagAdapter.NotifyDataSetChanged();
                SetFlag();
            }
            catch (Exception ex)
            {
                Log.Logger<PointFilterFragment>(this).Error(ex.ToString());
            }
        }

        /// <summary>
        /// Walks the items in list order, and All comes first. If All is checked, All is added to
        /// sourceType and the loop stops, so the other values already in sourceType are left in
        /// place. Otherwise All is removed, then each checked value is added and each unchecked
        /// value removed.
        /// </summary>
        private void SetFeatureSourceType()
        {
            foreach (var item in filterFeatureSourceTypeItems)
            {
                if (item.Checked && item.SourceType == FeatureSourceType.All)
                {
                    // After adding All, don't need anything
                    sourceType = sourceType.Add(item.SourceType);
                    return;
                }
                else if (item.Checked && item.SourceType != FeatureSourceType.All)
                {
                    sourceType = sourceType.Add(item.SourceType);
                }
                else
                {
                    sourceType = sourceType.Remove(item.SourceType);
                }
            }
        }

        /// <summary>
        /// Unlike the source type version, a checked All replaces flag outright with
        /// FeatureFlag.All instead of adding to it. Otherwise All is removed first, then every
        /// other flag is added or removed to match its row, so flag ends up holding exactly the
        /// checked entries.
        /// </summary>
        private void SetFlag()
        {
            foreach (var item in filterFeatureFlagItems)
            {
                if (item.Checked && item.Flag == FeatureFlag.All)
                {
                    // After adding All, don't need anything
                    flag = FeatureFlag.All;
                    return;
                }
                else if (item.Checked && item.Flag != FeatureFlag.All)
                {
                    flag = flag.Add(item.Flag);
                }
                else
                {
                    flag = flag.Remove(item.Flag);
                }
            }
        }

        /// <summary>
        /// Same pattern as SetFlag: a checked All sets solutionType to SolutionType.All and stops;
        /// otherwise each row adds or removes its value in list order.
        /// </summary>
        private void SetSolutionType()
        {
            foreach (var item in filterSolutionTypeItems)
            {
                if (item.Checked && item.SolutionType == SolutionType.All)
                {
                    // After adding All, don't need anything
                    solutionType = SolutionType.All;
                    return;
                }
                else if (item.Checked && item.SolutionType != SolutionType.All)
                {
                    solutionType = solutionType.Add(item.SolutionType);
                }
                else
                {
                    solutionType = solutionType.Remove(item.SolutionType);
                }
            }
        }


        private void InitCancel()
        {
            cancel.Click += this.cancel_Click;
        }

        /// <summary>
        /// Exceptions thrown by OnCancel subscribers are logged and not passed on.
        /// </summary>
        private void cancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (OnCancel != null)
                    OnCancel();
            }
            catch (Exception ex)
            {
                Log.Logger<PointFilterFragment>(this).Error(ex.ToString());
            }
        }

        private void InitOk()
        {
            ok.Click += this.ok_Click;
        }

        /// <summary>
        /// Passes the fields as last rebuilt by the item handlers; if no row was tapped, they still
        /// hold their initial or assigned values. Subscriber exceptions are logged and not passed
        /// on.
        /// </summary>
        private void ok_Click(object sender, EventArgs e)
        {
            try
            {
                if (OnOk != null)
                    OnOk(sourceType, flag, solutionType);
            }
            catch (Exception ex)
            {
                Log.Logger<PointFilterFragment>(this).Error(ex.ToString());
            }
        }

        #endregion
    }
}
