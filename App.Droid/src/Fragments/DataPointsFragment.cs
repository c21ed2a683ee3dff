/*
 * Lists the points of a job, or the geometry of a DXF data set, in a ListView and lets the user
 * pick, stake out, reorder, open or delete them, depending on the mode carried in pointsParam.
 * InitConfig chooses the job and the adapter. AddPointsToListFirstLoad then fetches the whole
 * query result once into points and copies pages of it into CheckPoints, the list the adapters
 * display; each footer tap copies the next page. The counters pointsNumberTotal,
 * pointsNumberListed and pointsNumberNotListed track how much of points is shown and feed
 * SetFooterText. Deletes call the service, then update both lists and the counters on the UI
 * context, so a row position in CheckPoints and an index in points must name the same point.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using App.Droid.Adapters;
using App.Droid.Utils;
using System.Linq;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using App.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Newtonsoft.Json;
using Base.Droid.Activities;
using App.Droid.Activities;
using Java.Lang;
using Android.Content;
using Base.Droid.Methods;
using System.Threading.Tasks;
using Trimble.Ems.Lsi;
using Trimble.Ems.Geometries;
using Utils.Pcl.Methods;
using Base.Droid.CustomViews;

namespace App.Droid.Fragments
{
    public class DataPointsFragment : AtomBaseFragment
    {
        private ListView pointTable;
        /// <summary>
        /// Rows shown by whichever adapter is active; each wraps a PointPoco with its check state.
        /// The adapters are built over this list instance, and the code here clears and appends to
        /// it rather than replacing it.
        /// </summary>
        private List<PointCheck> checkPoints = new List<PointCheck>();
        private ListViewPointListAdapter pointTableAdapter;
        private ListViewCogoPointListAdapter pointTableCogoAdapter;
        private LinearLayout selectAllLayout;
        public CheckBox selectAllCheck;
        private LinearLayout delete;
        private LinearLayout deleteAll;
        /// <summary>
        /// Set by AtomMiscMethods.GetCrs through a ref argument, then handed to the point adapter
        /// when it is built.
        /// </summary>
        private bool isGridCoor;
        /// <summary>
        /// Job whose points are listed. It stays null when InitConfig finds no job, and it is sent
        /// along to the detail screen.
        /// </summary>
        private JobPoco jobPoco;
        private ICrs crs;
        /// <summary>
        /// Mode and options deserialized from the fragment arguments; the handlers branch on its
        /// viewPointsType.
        /// </summary>
        private ViewPointsParam pointsParam;

        /// <summary>
        /// -1 is reinterpreted through unchecked, so every bit of the enum's underlying value is
        /// set. It is passed unchanged as FilterFlag to both queries unless a caller assigns the
        /// property.
        /// </summary>
        FeatureFlag filterFlag = unchecked((FeatureFlag)(-1));

        /// <summary>
        /// Source filter for the job query and the detail screen; in stakeout mode InitConfig
        /// replaces it with every source type except lines.
        /// </summary>
        FeatureSourceType filterSource = (FeatureSourceType)255;

        /// <summary>
        /// Solution-type filter passed to the job query and to the detail screen.
        /// </summary>
        SolutionType filterSolutionType = (SolutionType)65535;
        private LinearLayout footer;
        private TextView footerText;
        /// <summary>
        /// After each page load, pointsNumberNotListed equals pointsNumberTotal minus
        /// pointsNumberListed. The single and multi delete paths decrement total and listed
        /// together, which keeps that difference.
        /// </summary>
        private int pointsNumberTotal = 0;
        private int pointsNumberListed = 0;
        private int pointsNumberNotListed = 0;
        /// <summary>
        /// True while the bulk-delete controls are shown. In that state a row click toggles the
        /// row's check instead of opening the detail screen, and a long click offers no menu.
        /// </summary>
        public bool isMultiple = false;
        /// <summary>
        /// Full result of the last job query, held in memory. Pages are copied from here into
        /// CheckPoints, and SearchPoint and delete-all work on this list.
        /// </summary>
        private List<PointPoco> points = new List<PointPoco>();

        /// <summary>
        /// Shown while the job or data set is loading; progressDelete covers the delete paths.
        /// </summary>
        private ProgressDialogView progress;
        private ProgressDialogView progressDelete;

        /// <summary>
        /// Raised with the tapped point in the two select modes, so the host that subscribed
        /// receives the choice.
        /// </summary>
        public event Action<PointPoco> OnSelectPoint;
        /// <summary>
        /// Raised in stakeout mode with the tapped row position rather than the point object.
        /// </summary>
        public event Action<int> OnStakeoutSelectPointIndex;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The mode and options arrive as JSON under NavToKey in the fragment arguments and are
            // deserialized before the base class builds the view.
            pointsParam = JsonConvert.DeserializeObject<ViewPointsParam>(Arguments.GetString(Base.Droid.Utils.ConstValue.NavToKey));
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        protected override void DestroyEvents()
        {
            // Detaches the handlers on the list and footer that call back into this fragment; the
            // null checks cover views that were never found.
            if (pointTable != null)
            {
                pointTable.ItemClick -= pointTable_ItemClick;
                pointTable.ItemLongClick -= pointTable_ItemLongClick;
            }

            if (footer != null)
            {
                footer.Click -= footer_Click;
            }
        }

        protected override void DestroyObjects()
        {
            if (progress != null)
            {
                // Dismisses both dialogs, so neither stays on screen if the fragment is torn down
                // while a load or delete is pending.
                progress.Dismiss();
            }
            if (progressDelete != null)
            {
                progressDelete.Dismiss();
            }
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.fragment_data_point_list, container, false);
        }

        protected override void FindViews()
        {
            pointTable = viewList.FindViewById<ListView>(view, Resource.Id.data_points_frag_point_table);
            footer = viewList.FindViewById<LinearLayout>(view, Resource.Id.data_points_frag_footer);
            footerText = viewList.FindViewById<TextView>(view, Resource.Id.data_points_frag_footer_text);
            selectAllLayout = viewList.FindViewById<LinearLayout>(view, Resource.Id.data_points_frag_select_all);
            selectAllCheck = viewList.FindViewById<CheckBox>(view, Resource.Id.data_points_frag_select_all_check);
            delete = viewList.FindViewById<LinearLayout>(view, Resource.Id.data_points_frag_delete);
            deleteAll = viewList.FindViewById<LinearLayout>(view, Resource.Id.data_points_frag_delete_all);
            // The bulk-delete controls start hidden. ForwardToMultiple shows them and BackToSingle
            // hides them again, while COGO mode shows only the select-all row.
            selectAllLayout.Visibility = ViewStates.Gone;
            delete.Visibility = ViewStates.Gone;
            deleteAll.Visibility = ViewStates.Gone;
        }

        protected override void InitFields()
        {
            // Resets the cache and builds the two progress dialogs; their messages distinguish
            // loading from deleting.
            points = new List<PointPoco>();
            progress = new ProgressDialogView(context, Resource.String.base_dialog_loading_points);
            progressDelete = new ProgressDialogView(context, Resource.String.base_dialog_deleting_points);
        }

        protected override void InitConfig()
        {
            try
            {
                // Starts from an empty row list so that running setup again does not duplicate
                // rows.
                CheckPoints.Clear();
                // Five modes read the active job, and ViewOnlySelectedJob looks up the job passed
                // in pointsParam. A mode named in neither branch keeps whatever jobPoco already
                // held.
                if (pointsParam.viewPointsType == ViewPointsType.ViewOnlyActiveJob
                        || pointsParam.viewPointsType == ViewPointsType.ViewFromStakeout
                        || pointsParam.viewPointsType == ViewPointsType.ViewAndSelect
                        || pointsParam.viewPointsType == ViewPointsType.ViewAndSelectDxf
                        || pointsParam.viewPointsType == ViewPointsType.ViewFromCOGO)
                {
                    jobPoco = PlateauService.jobService.GetActiveJob();
                }
                else if (pointsParam.viewPointsType == ViewPointsType.ViewOnlySelectedJob)
                {
                    jobPoco = PlateauService.jobService.GetJobInfo(pointsParam.jobPoco);
                }
                // Without a job the fragment shows an alert and stops before any adapter is
                // attached, so the list stays empty.
                if (jobPoco == null)
                {
                    BasePopupMethods.AlertOK(context, Resource.String.base_alrt_no_active_job);
                    return;
                }
                // Resolves the job's coordinate system and, through the ref argument, whether
                // coordinates are grid. crs is reused later, when converting DXF geometry and when
                // reloading edited points.
                crs = AtomMiscMethods.GetCrs(jobPoco, ref isGridCoor);
                // point list display
                if (pointsParam.viewPointsType == ViewPointsType.ViewFromCOGO)
                {
                    // COGO mode gets its own adapter and shows select-all. Every other mode shares
                    // the point adapter, which also needs isGridCoor.
                    selectAllLayout.Visibility = ViewStates.Visible;
                    pointTableCogoAdapter = new ListViewCogoPointListAdapter(context, CheckPoints);
                    pointTable.Adapter = pointTableCogoAdapter;
                }
                else
                {
                    if (pointsParam.viewPointsType == ViewPointsType.ViewFromStakeout)
                    {
                        // Stakeout narrows the source filter so that line-sourced features are
                        // left out of the query.
                        filterSource = AtomTypeParseMethods.GetAllSourceTypeExcept(FeatureSourceType.Line);
                    }
                    pointTableAdapter = new ListViewPointListAdapter(context, CheckPoints, isGridCoor);
                    pointTable.Adapter = pointTableAdapter;
                }

                // Loading starts only after an adapter is attached, because the load continuation
                // notifies it.
                AddPointsToListFirstLoad();
            }
            catch (System.Exception e)
            {
                Log.Logger<DataPointsFragment>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// Starts the asynchronous query with a 0 to ServiceConst.MaxGeoObj window, so in practice one request
        /// returns the whole set. The continuation runs on the UI context captured here, so it can
        /// touch views and lists.
        /// </summary>
        private void AddPointsToListFirstLoad()
        {
            try
            {
                // DXF mode queries the data set in pointsParam.dxfConfiguration instead of the
                // job. LoadDxfPoints expands its features into rows, and neither points nor the
                // footer counters are filled from this result.
                if (pointsParam.viewPointsType == ViewPointsType.ViewAndSelectDxf)
                {
                    PlateauService.dataService.ListGeoFeaturesOfDataSetAsync(pointsParam.dxfConfiguration.dataSetId, AtomMiscMethods.IsDataOrderDesending(), FilterFlag, 0, ServiceConst.MaxGeoObj).ContinueWith(
                                    x =>
                     {
                         progress.Dismiss();
                         // Rows are added only when the task ran to completion with a non-empty
                         // result; a failed or empty query only closes the dialog.
                         if (x.IsCompleted && x.Status == TaskStatus.RanToCompletion && x.Result != null && x.Result.Count > 0)
                         {
                             LoadDxfPoints(x.Result);
                         }
                     }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    // The job query passes the default CRS along with the three filters. Its
                    // result is kept whole, so later pages come from memory instead of new
                    // queries.
                    PlateauService.dataService.ListPointsOfJobAsync(jobPoco, AtomMiscMethods.IsDataOrderDesending(), PlateauService.coordSysService.DefaultCrs, FilterFlag, FilterSource, 0, ServiceConst.MaxGeoObj, filterSolutionType).ContinueWith(
                                    m =>
                     {
                         progress.Dismiss();
                         if (m.IsCompleted && m.Status == TaskStatus.RanToCompletion)
                         {
                             // Caches the full list. The total is recorded before the first page,
                             // so the not-listed count is computed against it.
                             points = m.Result;
                             PointNumberStatistics(points.Count);
                             // pointsNumberListed is 0 on first setup or after ReinitState, so the
                             // first page starts at the beginning and uses the default size
                             // ServiceConst.GeoObjOneTime. For example, with 120 points and a
                             // first page of 50, the footer shows total 120, listed 50 and not
                             // displayed 70.
                             LoadFirstPoints(ListPoints(pointsNumberListed));
                         }
                     }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                // Show runs after the query is started. The continuation is queued to this same UI
                // context, so it cannot run until this method returns, and Dismiss therefore
                // follows Show.
                progress.Show();
            }
            catch (System.Exception e)
            {
                // The exception can come before or after Show, so the dialog is closed only if it
                // is actually showing.
                if (progress.IsShowing)
                {
                    progress.Dismiss();
                }
                Log.Logger<DataPointsFragment>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// Turns each DXF feature into unchecked rows. A point feature becomes one converted
        /// PointPoco. Lines and polygons add one row per vertex, and circles and arcs add one row
        /// for their center. Other geometry types add nothing.
        /// </summary>
        private void LoadDxfPoints(List<IGeoFeature> geoFeatures)
        {
            // Counter for the synthetic names, shared across all features. A line with three
            // vertices followed by a circle yields DXF_0, DXF_1 and DXF_2, then DXF_3 for the
            // circle center. Point features keep their own names and do not advance the counter.
            int i = 0;
            foreach (IGeoFeature geoFeature in geoFeatures)
            {
                if (geoFeature.Geometry.Type == GeometryType.GeometryPoint)
                {
                    PointPoco pointPoco = ServiceMethod.PointToPointPoco(geoFeature, crs, PlateauService.coordSysService.DefaultCrs);
                    // A point whose conversion returns null is skipped and gets no row.
                    if (pointPoco != null)
                    {
                        CheckPoints.Add(new PointCheck
                        {
                            point = pointPoco,
                            IsChecked = false
                        });
                    }
                }
                else if (geoFeature.Geometry.Type == GeometryType.GeometryLine)
                {
                    GeometryLinePoco geometryLinePoco = ServiceMethod.LineToGeometryLinePoco(geoFeature, crs);
                    foreach (GeometryPointPoco p in geometryLinePoco.Points)
                    {
                        CheckPoints.Add(new PointCheck
                        {
                            point = new PointPoco { Name = "DXF_" + i, North = p.North, East = p.East, Elevation = p.Elevation },
                            IsChecked = false
                        });
                        i++;
                    }
                }
                else if (geoFeature.Geometry.Type == GeometryType.GeometryPolygon)
                {
                    GeometryPolygonPoco geometryPolygonPoco = ServiceMethod.PolygonToGeometryPolygonPoco(geoFeature, crs);
                    foreach (GeometryPointPoco p in geometryPolygonPoco.Points)
                    {
                        CheckPoints.Add(new PointCheck
                        {
                            point = new PointPoco { Name = "DXF_" + i, North = p.North, East = p.East, Elevation = p.Elevation },
                            IsChecked = false
                        });
                        i++;
                    }
                }
                else if (geoFeature.Geometry.Type == GeometryType.GeometryCircle)
                {
                    GeometryCirclePoco geometryCirclePoco = ServiceMethod.CircleToGeometryCirclePoco(geoFeature, crs);
                    CheckPoints.Add(new PointCheck
                    {
                        point = new PointPoco { Name = "DXF_" + i, North = geometryCirclePoco.Center.North, East = geometryCirclePoco.Center.East, Elevation = geometryCirclePoco.Center.Elevation },
                        IsChecked = false
                    });
                    i++;
                }
                else if (geoFeature.Geometry.Type == GeometryType.GeometryArc)
                {
                    GeometryArcPoco geometryArcPoco = ServiceMethod.ArcToGeometryArcPoco(geoFeature, crs);
                    CheckPoints.Add(new PointCheck
                    {
                        point = new PointPoco { Name = "DXF_" + i, North = geometryArcPoco.Center.North, East = geometryArcPoco.Center.East, Elevation = geometryArcPoco.Center.Elevation },
                        IsChecked = false
                    });
                    i++;
                }
            }
            // DXF mode is not COGO, so InitConfig attached pointTableAdapter, and that is the
            // adapter notified here.
            pointTableAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Records the size of the cached result and refreshes the footer before any row is listed.
        /// </summary>
        private void PointNumberStatistics(int number)
        {
            pointsNumberTotal = number;
            SetFooterText();
        }

        private void LoadFirstPoints(List<PointPoco> pointList)
        {
            // Wraps each point as an unchecked row and appends it after any rows already present.
            CheckPoints.AddRange(pointList.Select(t => new PointCheck { point = t, IsChecked = false }).ToList());
            if (pointsParam.viewPointsType == ViewPointsType.ViewFromCOGO)
            {
                pointTableCogoAdapter.NotifyDataSetChanged();
            }
            else
            {
                pointTableAdapter.NotifyDataSetChanged();
            }
            // Advances the listed count by the number of points actually returned, which can be
            // fewer than requested on the last page.
            pointsNumberListed = pointsNumberListed + pointList.Count;
            pointsNumberNotListed = pointsNumberTotal - pointsNumberListed;
            SetFooterText();
        }

        private void AddPointsToList()
        {
            try
            {
                // The next page starts right after the rows already listed.
                AddPointsToListHandler(ListPoints(pointsNumberListed));
            }
            catch (System.Exception e)
            {
                Log.Logger<DataPointsFragment>(this).Error(e.ToString());
            }
        }

        /// <summary>
        /// Slices the cached points. It skips the pointsNumberListed entries already shown and
        /// takes up to count more, so a short or empty result means the cache is used up.
        /// </summary>
        private List<PointPoco> ListPoints(int startIndex, int count = ServiceConst.GeoObjOneTime)
        {
            return points.Skip(pointsNumberListed).Take(count).ToList();
        }

        private void AddPointsToListHandler(List<PointPoco> pointList)
        {
            // A non-empty page is appended and counted the same way as the first page. An empty
            // one means every cached point is already listed, so the user is told there is no more
            // data.
            if (pointList != null && pointList.Count > 0)
            {
                CheckPoints.AddRange(pointList.Select(t => new PointCheck { point = t, IsChecked = false }).ToList());
                if (pointsParam.viewPointsType == ViewPointsType.ViewFromCOGO)
                {
                    pointTableCogoAdapter.NotifyDataSetChanged();
                }
                else
                {
                    pointTableAdapter.NotifyDataSetChanged();
                }
                pointsNumberListed = pointsNumberListed + pointList.Count;
                pointsNumberNotListed = pointsNumberTotal - pointsNumberListed;
                SetFooterText();
            }
            else if (pointList != null && pointList.Count == 0)
            {
                BasePopupMethods.AlertOK(context, Resource.String.base_alrt_no_more_data);
            }
        }

        protected override void InitViews()
        {
            // Wires the handlers. CheckedChange on select-all also fires when BackToSingle or
            // selectAllLayout_Click set Checked from code.
            pointTable.ItemClick += pointTable_ItemClick;
            pointTable.ItemLongClick += pointTable_ItemLongClick;
            footer.Click += footer_Click;
            selectAllLayout.Click += selectAllLayout_Click;
            selectAllCheck.CheckedChange += selectAllCheck_CheckedChange;
            delete.Click += delete_Click;
            deleteAll.Click += deleteAll_Click;
        }

        private void pointTable_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            try
            {
                // The click outcome depends on mode and isMultiple, tested in this order. Select
                // modes raise OnSelectPoint, stakeout raises the row index, COGO and bulk mode
                // toggle the row's check, and anything else opens the detail screen.
                if (pointsParam.viewPointsType == ViewPointsType.ViewAndSelect || pointsParam.viewPointsType == ViewPointsType.ViewAndSelectDxf)
                {
                    if (OnSelectPoint != null)
                    {
                        // The event is raised only when something subscribed. e.Position indexes
                        // CheckPoints directly, because the adapter shows that list in order.
                        OnSelectPoint(CheckPoints[e.Position].point);
                    }
                }
                else if (pointsParam.viewPointsType == ViewPointsType.ViewFromStakeout)
                {
                    if (OnStakeoutSelectPointIndex != null)
                    {
                        OnStakeoutSelectPointIndex(e.Position);
                    }
                }
                else if (pointsParam.viewPointsType == ViewPointsType.ViewFromCOGO)
                {
                    CheckPoints[e.Position].IsChecked = !CheckPoints[e.Position].IsChecked;
                    pointTableCogoAdapter.NotifyDataSetChanged();
                }
                else if (isMultiple)
                {
                    CheckPoints[e.Position].IsChecked = !CheckPoints[e.Position].IsChecked;
                    pointTableAdapter.NotifyDataSetChanged();
                }
                else
                {
                    // SingleTop with ClearTop reuses a detail activity already in the task instead
                    // of stacking another one.
                    Intent intent = new Intent(context, typeof(DataPointDetailActivity));
                    intent.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                    // The detail screen receives the row index, the job, the filters this list was
                    // queried with and this fragment's type. Its result returns in
                    // OnActivityResult under the same request code.
                    intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new PointParam { index = e.Position, sourceType = FilterSource, flag = FilterFlag, jobPoco = jobPoco, solutionType = filterSolutionType, typeActivity = GetType() }));
                    StartActivityForResult(intent, AtomRequestCode.data_points_point_detail);
                }
            }
            catch (System.Exception ec)
            {
                Log.Logger<DataPointsFragment>(this).Error(ec.ToString());
            }
        }

        private void pointTable_ItemLongClick(object sender, AdapterView.ItemLongClickEventArgs e)
        {
            try
            {
                // The single-delete menu appears only for a selected job and only outside bulk
                // mode. Its first entry deletes the pressed row and its second switches to bulk
                // mode.
                if (pointsParam.viewPointsType == ViewPointsType.ViewOnlySelectedJob && pointsParam.viewPointsType != ViewPointsType.ViewOnlyActiveJob && !isMultiple)
                {
                    List<string> list = new List<string>();
                    list.Add(Resources.GetString(Resource.String.base_text_delete));
                    list.Add(Resources.GetString(Resource.String.data_pts_text_multiple_delete));
                    // actions
                    var listAction = new System.Collections.Generic.List<Action>();
                    listAction.Add(() =>
                    {
                        // Deletion starts only after the user confirms.
                        BasePopupMethods.AlertConfirm(context, Resource.String.data_pts_alert_title_delete_point_multiple, Resource.String.data_pts_alert_text_delete_point, () =>
                        {
                            try
                            {
                                // delete point and update point list
                                PlateauService.dataService.DeleteGeometryAsync((GeometryPoco)CheckPoints[e.Position].point).ContinueWith(
                                                    t =>
                                 {
                                     progressDelete.Dismiss();
                                     // This runs on the UI context. The row is removed only if the
                                     // service reports success, so a failed delete leaves the list
                                     // unchanged.
                                     if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion && t.Result.Status.IsSuccess())
                                     {
                                         // Removing at e.Position from both lists relies on
                                         // CheckPoints being filled in order from points, so the
                                         // same position names the same point in each.
                                         CheckPoints.RemoveAt(e.Position);
                                         points.RemoveAt(e.Position);
                                         pointTableAdapter.NotifyDataSetChanged();
                                         // Total and listed drop together, so the not-displayed
                                         // count in the footer stays the same.
                                         pointsNumberTotal--;
                                         pointsNumberListed--;
                                         SetFooterText();
                                     }
                                 }, TaskScheduler.FromCurrentSynchronizationContext());
                                progressDelete.Show();
                            }
                            catch (System.Exception z)
                            {
                                if (progressDelete.IsShowing)
                                {
                                    progressDelete.Dismiss();
                                }
                                Log.Logger<DataPointsFragment>(this).Error(z.ToString());
                            }
                            // Returned to the confirm dialog once the asynchronous delete has
                            // started; the outcome arrives later, in the continuation.
                            return true;
                        });
                    });
                    listAction.Add(() =>
                    {
                        ForwardToMultiple();
                    });
                    BasePopupMethods.AlertSelect(context, list, listAction, Resources.GetString(Resource.String.base_alrt_title_select_operation_type));
                }
                else if (pointsParam.viewPointsType == ViewPointsType.ViewFromCOGO)
                {
                    #region sort points

                    // COGO rows can be moved one step up or down, or by an entered number of
                    // steps. Order matters because GetCogoMultiSelectedPoints returns the checked
                    // points in list order.
                    List<string> list = new List<string>();
                    list.Add(Resources.GetString(Resource.String.base_text_move_up));
                    list.Add(Resources.GetString(Resource.String.base_text_move_down));
                    list.Add(Resources.GetString(Resource.String.base_text_item));
                    list.Add(Resources.GetString(Resource.String.base_text_item2));
                    // actions
                    var listAction = new System.Collections.Generic.List<Action>();
                    listAction.Add(() =>
                    {
                        // Up is a negative offset and down a positive one; Move acts on the sign.
                        Move(e.Position, -1);
                    });
                    listAction.Add(() =>
                    {
                        Move(e.Position, 1);
                    });
                    listAction.Add(() =>
                    {
                        ShowEnterValue(e.Position, true);
                    });
                    listAction.Add(() =>
                    {
                        ShowEnterValue(e.Position, false);
                    });
                    BasePopupMethods.AlertSelect(context, list, listAction, Resources.GetString(Resource.String.base_alrt_title_select_operation_type));

                    #endregion

                }
            }
            catch (System.Exception ec)
            {
                Log.Logger<DataPointsFragment>(this).Error(ec.ToString());
            }
        }

        /// <summary>
        /// Asks for a step count and moves the row by it, negated when moving up. For example,
        /// entering 3 with isUp true calls Move(index, -3).
        /// </summary>
        private void ShowEnterValue(int index, bool isUp)
        {
            RangeEditText offset = (RangeEditText)inflater.Inflate(Resource.Layout.layout_sort_offset, null);
            // Numeric input with a minimum of 0. An entered 0 reaches Move, which rejects a zero
            // offset with an error alert.
            offset.InputType = Android.Text.InputTypes.ClassNumber;
            offset.Min = 0;

            BasePopupMethods.AlertCustomView(context, Resource.String.base_text_item_value, offset, () =>
                {
                    BaseMiscMethods.HideKeyboard(context, offset.WindowToken);
                    try
                    {
                        // An empty entry shows an alert and returns false, without moving the row
                        // or disposing the view.
                        if (string.IsNullOrWhiteSpace(offset.RangeText))
                        {
                            BasePopupMethods.AlertOK(context, Resource.String.base_pt_value_not_empty);
                            return false;
                        }
                        // ValueParseMethods.IntParse turns the text into the step count. Any
                        // exception is logged, and execution then goes on to dispose the view and
                        // return true.
                        Move(index, (isUp ? -1 : 1) * ValueParseMethods.IntParse(offset.RangeText));
                    }
                    catch (System.Exception ec)
                    {
                        Log.Logger<DataPointsFragment>(this).Error(ec.ToString());
                    }
                    BaseDisposeMethods.DisposeView(offset);
                    return true;
                }, null, 0, (sc, ec) =>
                    {
                        // The last callback disposes the inflated view as well.
                        BaseDisposeMethods.DisposeView(offset);
                    });
        }

        private void Move(int index, int offset)
        {
            // A negative position or a zero offset counts as bad input and changes nothing.
            if (index < 0 || offset == 0)
            {
                BasePopupMethods.AlertOK(context, Resource.String.base_err_input);
                return;
            }
            // The row is inserted at its target position first and the old entry removed second.
            // GetInsertIndex is given the list size, GetRemoveIndex only the position and offset,
            // and the two must agree on the shift that the insert causes. Only the COGO adapter is
            // notified, since reordering is offered only in COGO mode.
            CheckPoints.Insert(AtomMiscMethods.GetInsertIndex(CheckPoints.Count, index, offset), CheckPoints[index]);
            CheckPoints.RemoveAt(AtomMiscMethods.GetRemoveIndex(index, offset));
            pointTableCogoAdapter.NotifyDataSetChanged();

        }

        private void ForwardToMultiple()
        {
            // Enters bulk mode. The bulk controls appear, the footer that loads more pages is
            // hidden and the adapter shows check boxes; isMultiple then routes row clicks to
            // toggling.
            selectAllLayout.Visibility = ViewStates.Visible;
            delete.Visibility = ViewStates.Visible;
            deleteAll.Visibility = ViewStates.Visible;
            footer.Visibility = ViewStates.Gone;
            pointTableAdapter.isCheckVisible = true;
            pointTableAdapter.NotifyDataSetChanged();
            isMultiple = true;
        }

        private void footer_Click(object sender, EventArgs e)
        {
            try
            {
                // Each footer tap appends the next page from the cached points.
                AddPointsToList();
            }
            catch (System.Exception ec)
            {
                Log.Logger<DataPointsFragment>(this).Error(ec.ToString());
            }

        }

        private void selectAllLayout_Click(object sender, EventArgs e)
        {
            try
            {
                // Flipping Checked here also raises CheckedChange, whose handler applies the same
                // value to every row; the loop below sets it as well.
                selectAllCheck.Checked = !selectAllCheck.Checked;
                foreach (PointCheck point in CheckPoints)
                {
                    point.IsChecked = selectAllCheck.Checked;
                }
                if (pointsParam.viewPointsType == ViewPointsType.ViewFromCOGO)
                {
                    pointTableCogoAdapter.NotifyDataSetChanged();
                }
                else
                {
                    pointTableAdapter.NotifyDataSetChanged();
                }
            }
            catch (System.Exception ec)
            {
                Log.Logger<DataPointsFragment>(this).Error(ec.ToString());
            }
        }

        private void selectAllCheck_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            try
            {
                // Applies the check box's new state to every row, whether the user tapped the box
                // or code changed Checked.
                foreach (PointCheck point in CheckPoints)
                {
                    point.IsChecked = e.IsChecked;
                }
                if (pointsParam.viewPointsType == ViewPointsType.ViewFromCOGO)
                {
                    pointTableCogoAdapter.NotifyDataSetChanged();
                }
                else
                {
                    pointTableAdapter.NotifyDataSetChanged();
                }
            }
            catch (System.Exception ec)
            {
                Log.Logger<DataPointsFragment>(this).Error(ec.ToString());
            }
        }

        private void delete_Click(object sender, EventArgs e)
        {
            // Deletes the checked rows after confirmation. The service calls run on a worker task,
            // and the list is updated on the UI context once they finish.
            BasePopupMethods.AlertConfirm(context, Resource.String.data_pts_alert_title_delete_point_multiple, Resource.String.data_pts_alert_text_delete_point, () =>
                {
                    try
                    {
                        // delete points from database
                        List<int> deletedIndexes = new List<int>();
                        // The worker walks CheckPoints and records the indexes of rows whose
                        // delete succeeded; rows whose delete fails stay in the list.
                        Task.Factory.StartNew(() =>
                                        {
                                            // Walking from the end collects the indexes in
                                            // descending order. For example, with rows 2 and 5
                                            // checked and both deletes succeeding, deletedIndexes
                                            // is [5, 2].
                                            for (int i = CheckPoints.Count - 1; i >= 0; i--)
                                            {
                                                if (CheckPoints[i].IsChecked)
                                                {
                                                    if (PlateauService.dataService.DeleteGeometry(CheckPoints[i].point).Status.IsSuccess())
                                                    {
                                                        deletedIndexes.Add(i);
                                                    }
                                                }
                                            }
                                        }).ContinueWith(t =>
                                        {
                                            // Indexes were collected in descending order, so each
                                            // RemoveAt leaves the remaining ones valid.
                                            foreach (int i in deletedIndexes)
                                            {
                                                // The same index is removed from points, relying on
                                                // both lists sharing positions for listed rows.
                                                CheckPoints.RemoveAt(i);
                                                points.RemoveAt(i);
                                                pointsNumberTotal--;
                                                pointsNumberListed--;
                                            }
                                            // Once the deletions are applied, BackToSingle leaves
                                            // bulk mode and unchecks select-all.
                                            SetFooterText();
                                            progressDelete.Dismiss();
                                            BackToSingle();
                                        }, TaskScheduler.FromCurrentSynchronizationContext());
                        progressDelete.Show();
                    }
                    catch (System.Exception e2)
                    {
                        if (progressDelete.IsShowing)
                        {
                            progressDelete.Dismiss();
                        }
                        Log.Logger<DataPointsFragment>(this).Error(e2.ToString());
                    }
                    return true;
                });

        }

        private void deleteAll_Click(object sender, EventArgs e)
        {
            try
            {
                // Deletes every cached point, including those not yet listed, and clears the
                // screen when the worker finishes.
                BasePopupMethods.AlertConfirm(context, Resource.String.data_pts_alert_title_delete_point_multiple, Resource.String.data_pts_alert_text_delete_point_all, () =>
                    {
                        // delete points from database
                        Task.Factory.StartNew(() =>
                                        {
                                            // Each cached point is passed to DeleteGeometry in
                                            // turn. The continuation then clears both lists and
                                            // zeroes the counters once the loop ends.
                                            foreach (PointPoco point in points)
                                            {
                                                PlateauService.dataService.DeleteGeometry(point);
                                            }
                                        }).ContinueWith(t =>
                                        {
                                            progressDelete.Dismiss();
                                            pointsNumberTotal = 0;
                                            pointsNumberListed = 0;
                                            pointsNumberNotListed = 0;
                                            SetFooterText();
                                            CheckPoints.Clear();
                                            points.Clear();
                                            BackToSingle();
                                        }, TaskScheduler.FromCurrentSynchronizationContext());
                        progressDelete.Show();
                        return true;
                    });
            }
            catch (System.Exception e2)
            {
                if (progressDelete.IsShowing)
                {
                    progressDelete.Dismiss();
                }
                Log.Logger<DataPointsFragment>(this).Error(e2.ToString());
            }
        }

        public void BackToSingle()
        {
            // Unchecking select-all first raises CheckedChange, which clears the check on every
            // row if the box was checked. The bulk controls then hide, the footer returns and the
            // check boxes leave the rows.
            selectAllCheck.Checked = false;
            selectAllLayout.Visibility = ViewStates.Gone;
            delete.Visibility = ViewStates.Gone;
            deleteAll.Visibility = ViewStates.Gone;
            footer.Visibility = ViewStates.Visible;
            pointTableAdapter.isCheckVisible = false;
            pointTableAdapter.NotifyDataSetChanged();
            isMultiple = false;
        }

        public List<PointCheck> CheckPoints
        {
            // The getter returns the row list itself, so changes made through it affect what the
            // adapters show.
            get { return checkPoints; }
            set { checkPoints = value; }
        }

        public FeatureFlag FilterFlag
        {
            get { return filterFlag; }
            set { filterFlag = value; }
        }

        public FeatureSourceType FilterSource
        {
            get { return filterSource; }
            set { filterSource = value; }
        }

        public void RefreshDataPointList()
        {
            // Clears the rows and counters, then reruns the query with the current filters; in job
            // modes the cached points list is replaced when the query completes.
            ReinitState();
            AddPointsToListFirstLoad();
        }

        public SolutionType FilterSolutionType
        {
            get { return filterSolutionType; }
            set { filterSolutionType = value; }
        }

        private void ReinitState()
        {
            // Zeroes the counters so the next first page starts at index 0. The cached points list
            // is left in place for the new query to replace.
            CheckPoints.Clear();
            pointsNumberTotal = 0;
            pointsNumberListed = 0;
            pointsNumberNotListed = 0;
            isMultiple = false;
        }

        /// <summary>
        /// Get selected cogo points
        /// </summary>
        /// <returns></returns>
        public List<GeometryPointPoco> GetCogoMultiSelectedPoints()
        {
            // Copies only North, East and Elevation of each checked row into new PointPoco
            // objects, in the current list order, so reordering with Move decides the order of the
            // returned points. An empty selection yields an empty list.
            List<GeometryPointPoco> geometryPointPocos = new List<GeometryPointPoco>();
            for (int i = 0; i < CheckPoints.Count; i++)
            {
                if (CheckPoints[i].IsChecked)
                {
                    PointPoco p = new PointPoco();
                    p.North = CheckPoints[i].point.North;
                    p.East = CheckPoints[i].point.East;
                    p.Elevation = CheckPoints[i].point.Elevation;
                    geometryPointPocos.Add(p);
                }
            }
            return geometryPointPocos;
        }

        void SetFooterText()
        {

            // Asynchronous continuations can call this after disposal, so it returns early then.
            // Without an attached Activity the text is not updated.
            if (isDisposed)
            {
                return;
            }
            if (Activity != null)
            {
                // Posted through RunOnUiThread so the text is set on the UI thread, whatever
                // thread calls this.
                Activity.RunOnUiThread(() =>
                {
                    // Builds "sum (total:N listed:N not displayed:N)" from resource strings. The
                    // counters are read when the posted action runs, not when SetFooterText was
                    // called.
                    footerText.Text = Resources.GetString(Resource.String.base_text_sum) + " (" + Resources.GetString(Resource.String.base_text_total) + ":" + pointsNumberTotal + " " + Resources.GetString(Resource.String.base_text_listed) + ":" + pointsNumberListed + " " + Resources.GetString(Resource.String.base_text_not_displayed) + ":" + pointsNumberNotListed + ")";
                });
            }

        }

        public override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an Ok result from the detail screen carries the list of changed point ids,
            // under NavBackKey.
            if (requestCode == AtomRequestCode.data_points_point_detail && resultCode == Android.App.Result.Ok)
            {
                List<int> navBackPointIdList = JsonConvert.DeserializeObject<List<int>>(data.GetStringExtra(Base.Droid.Utils.ConstValue.NavBackKey));
                // For each id, the first row whose point has that Id is replaced by a fresh copy
                // read in the job CRS. Ids that match no listed row are ignored, and the entries
                // in the cached points list are not replaced.
                foreach (int id in navBackPointIdList)
                {
                    for (int i = 0; i < CheckPoints.Count; i++)
                    {
                        if (id == CheckPoints[i].point.Id)
                        {
                            CheckPoints[i].point = PlateauService.dataService.GetPoint(CheckPoints[i].point.Id, crs, PlateauService.coordSysService.DefaultCrs);
                            break;
                        }
                    }
                }
                // Only the point adapter is notified, because the detail screen is opened only
                // from the non-COGO branch of the click handler.
                pointTableAdapter.NotifyDataSetChanged();
            }
        }

        public void SearchPoint(string pointName)
        {
            // Finds the first cached point whose Name equals pointName, using C#'s ordinal,
            // case-sensitive string equality.
            int i = 0;
            for (; i < points.Count; i++)
            {
                if (points[i].Name == pointName)
                {
                    break;
                }
            }
            // Running off the end of the loop leaves i equal to points.Count, which means no
            // match.
            if (i >= points.Count)
            {
                BasePopupMethods.AlertOK(context, Resource.String.data_pts_msg_not_exist);
                return;
            }
            else
            {
                // A match beyond the listed rows loads just enough to include it. For example,
                // with 50 listed and a match at index 72, the count is 72 + 1 - 50 = 23, listed
                // becomes 73 and row 72 exists.
                if (i >= pointsNumberListed)
                {
                    AddPointsToListHandler(ListPoints(pointsNumberListed, i + 1 - pointsNumberListed));
                }
                // Scrolls to the row. Position i in the list equals index i in points while rows
                // are filled in order from the cache.
                pointTable.SetSelection(i);
            }
        }
    }
}
