/*
 * Collects pairs of corresponding points for a site calibration and stores them on the active job.
 * Each pair is a Tuple whose Item1 is the right-hand point and whose Item2 is the left-hand point.
 * Spinner setters cascade from model to sub-type to point types, and each point-type choice
 * decides which of three coordinate tables is visible and which fields GetPointPair validates.
 * Points arrive from two GetElementFragment instances through LoadPoint, which keeps them in
 * pointLeft and pointRight. Add appends the pair to PointPairList, or in edit mode replaces the
 * pair at the parameter's index. In the single-holder model the pair is saved instead as the job's
 * SinglePointPair, its north, east and elevation offsets are shown, and Apply and Cancel set or
 * clear that saved pair.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Utils;
using App.Droid.Fragments;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;
using System.Globalization;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Android.App;
using App.Droid.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// The listed configuration changes are handled by the activity instead of restarting it, so
    /// rotation, locale or keyboard changes keep the entered fields, the loaded points and the
    /// spinner cascade. The screen is also fixed to portrait.
    /// </summary>
    [Activity(Label = "CalculationActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait,
        ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.LayoutDirection)]
    public class SiteCalibrationActivity : AtomBaseActivity
    {
        /// <summary>
        /// Row holding the model spinner. FindViews hides it in edit mode, so the model cannot be
        /// changed while a pair is being edited.
        /// </summary>
        private TableLayout calcTypeLayout;
        /// <summary>
        /// Model spinner. Its ItemSelected handler feeds SelectedCalcTypeItem, which drives the
        /// whole cascade of sub-type and point-type lists.
        /// </summary>
        private Spinner calcType;
        /// <summary>
        /// Sub-type spinner. Its row is hidden in the single-holder model, which has no sub-types.
        /// </summary>
        private Spinner calcSubType;
        /// <summary>
        /// The left-hand column has a point-type spinner, a name field and three tables (NEH, XYZ,
        /// BLH). The point-type setter shows one of these tables and hides the other two.
        /// </summary>
        private Spinner calcPointTypeLeft;
        /// <summary>
        /// Name of the left point. GetPointPair compares it with the right name, LoadPoint fills it
        /// from the picked point and ClearPoint empties it.
        /// </summary>
        private TextView calcPointNameLeft;
        private Base.Droid.CustomViews.DistanceTextView northLeft;
        private Base.Droid.CustomViews.DistanceTextView eastLeft;
        private Base.Droid.CustomViews.DistanceTextView elevationLeft;
        private Base.Droid.CustomViews.DistanceTextView xLeft;
        private Base.Droid.CustomViews.DistanceTextView yLeft;
        private Base.Droid.CustomViews.DistanceTextView zLeft;
        private Base.Droid.CustomViews.AngleTextView longLeft;
        private Base.Droid.CustomViews.AngleTextView latLeft;
        private Base.Droid.CustomViews.DistanceTextView heightLeft;
        private TableLayout nehTableLeft;
        private TableLayout xyzTableLeft;
        private TableLayout blhTableLeft;
        /// <summary>
        /// Right-hand counterparts of the left-hand fields. In the stored tuple this side becomes
        /// Item1.
        /// </summary>
        private Spinner calcPointTypeRight;
        private TextView calcPointNameRight;
        private Base.Droid.CustomViews.DistanceTextView northRight;
        private Base.Droid.CustomViews.DistanceTextView eastRight;
        private Base.Droid.CustomViews.DistanceTextView elevationRight;
        private Base.Droid.CustomViews.DistanceTextView xRight;
        private Base.Droid.CustomViews.DistanceTextView yRight;
        private Base.Droid.CustomViews.DistanceTextView zRight;
        private Base.Droid.CustomViews.AngleTextView longRight;
        private Base.Droid.CustomViews.AngleTextView latRight;
        private Base.Droid.CustomViews.DistanceTextView heightRight;
        private TableLayout nehTableRight;
        private TableLayout xyzTableRight;
        private TableLayout blhTableRight;
        /// <summary>
        /// Offsets table shown only in the single-holder model. SetSinglePointValue writes its
        /// three fields.
        /// </summary>
        private TableLayout singlePointResult;
        private Base.Droid.CustomViews.DistanceTextView singlePointNorth;
        private Base.Droid.CustomViews.DistanceTextView singlePointEast;
        private Base.Droid.CustomViews.DistanceTextView singlePointElevation;
        /// <summary>
        /// Add serves the pair-list and edit flows. Apply and Cancel share a parent view that is
        /// shown only in the single-holder model, and within it only one of the two is visible at a
        /// time.
        /// </summary>
        private Button add, apply, cancel;

        /// <summary>
        /// Each item list backs the matching ArrayAdapter created in FindViews. The code changes it
        /// only through BaseCollectionMethods helpers that are given both the list and its adapter,
        /// and the spinner positions reported by ItemSelected index into it.
        /// </summary>
        private List<string> calcTypeItems = new List<string>();
        /// <summary>
        /// Selected values are localized resource strings. The setters choose their branch by
        /// comparing them with Resources.GetString results, so every branch depends on those
        /// strings being distinct from one another.
        /// </summary>
        private string selectedCalcTypeItem = string.Empty;
        private List<string> calcSubTypeItems = new List<string>();
        private string selectedCalcSubTypeItem = string.Empty;
        private List<string> pointTypeItemsLeft = new List<string>();
        private List<string> pointTypeItemsRight = new List<string>();
        /// <summary>
        /// These two start as null rather than empty. Until a point type is chosen, GetPointPair
        /// matches no type and checks no coordinate fields for that side.
        /// </summary>
        private string selectedPointTypeItemLeft;
        private string selectedPointTypeItemRight;

        private ArrayAdapter<string> calcTypeAdapter;
        private ArrayAdapter<string> calcSubTypeAdapter;
        private ArrayAdapter<string> calcPointTypeAdapterLeft;
        private ArrayAdapter<string> calcPointTypeAdapterRight;

        /// <summary>
        /// Re-read from the job service before each save, so every save starts from what
        /// GetActiveJob currently returns.
        /// </summary>
        private JobPoco jobPoco;
        /// <summary>
        /// The candidate pair. LoadPoint replaces these with the points picked in the fragments,
        /// GetPointPair returns these same objects, and add_Click swaps in new empty ones after a
        /// successful append.
        /// </summary>
        private PointPoco pointLeft;
        private PointPoco pointRight;
        /// <summary>
        /// Set only in edit mode, from the pair at siteCalibrationParam.index. The fragments fetch
        /// them through OnGetEditPoint, and they stay null otherwise.
        /// </summary>
        private PointPoco modifyLeft;
        private PointPoco modifyRight;
        /// <summary>
        /// Resolved for the active job in InitConfig through AtomMiscMethods.GetCrs.
        /// </summary>
        private ICrs crs;
        /// <summary>
        /// Closes this screen when the CloseSiteCalibration broadcast arrives. It is registered in
        /// InitReceiver and unregistered in DestroyEvents.
        /// </summary>
        private ActionReceiver closeReceiver;
        /// <summary>
        /// Navigation parameter. Its type selects edit or add behaviour, its index points into
        /// PointPairList when editing, and its typeActivity is the class used for the result
        /// intent.
        /// </summary>
        private SiteCalibrationParam siteCalibrationParam;

        /// <summary>
        /// Containers and point-picking fragments for each side. A fragment is created only when
        /// its container is found in the layout, which is why DestroyEvents checks the fragments
        /// for null.
        /// </summary>
        private FrameLayout leftPointContainer;
        private GetElementFragment leftPointFragment;
        private FrameLayout rightPointContainer;
        private GetElementFragment rightPointFragment;
        protected override void SetContentView()
        {
            // Inflates the SiteCalibration layout that FindViews and the fragment setup search for
            // their views.
            SetContentView(Resource.Layout.SiteCalibration);
        }

        protected override void Initialize()
        {
            // The navigation extra must hold a serialized SiteCalibrationParam. Later code reads
            // type and index from it without checking for null.
            siteCalibrationParam = JsonConvert.DeserializeObject<SiteCalibrationParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            if (ActionBar!=null)
            {
                // The preview action list is built whenever there is an action bar. In edit mode
                // it is never installed, so actionViewList is not assigned here and
                // CalcTypeChanged then does nothing.
                actions = new List<CustomViewAction>() { new CustomViewAction(Resource.Drawable.preview, Preview)};
                // In edit mode the custom action bar with the preview action is not installed.
                if (siteCalibrationParam.type != OperationType.Edit)
                {
                    actionViewList = BaseActionBarMethods.setActionBarCustomView(this, ActionBar, Resource.Layout.action_preview, actions);
                }
            }
            // siteCalibrationParam is assigned before this call, and FindViews and InitConfig read
            // its type without a null check.
            base.Initialize();
            // The receiver is registered once here, pairing with the single UnregisterReceiver
            // call in DestroyEvents.
            InitReceiver();
        }

        protected override void OnResume()
        {
            base.OnResume();
            if(ActionBar!=null)
            {
                // The title is refreshed on every resume with the active job, so it reflects the
                // job current at that moment.
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.site_calibration), PlateauService.jobService.ActiveJob);
            }
        }

        protected override void DestroyEvents()
        {
            // Each detach is guarded by a null check because any of these references may be
            // unassigned if setup stopped early or a container was absent.
            if (leftPointFragment != null)
            {
                leftPointFragment.OnLoadPoint -= LeftPointFragment_OnLoadPoint;
                leftPointFragment.OnGetEditPoint -= LeftPointFragment_OnGetEditPoint;
            }
            if (rightPointFragment != null)
            {
                rightPointFragment.OnLoadPoint -= RightPointFragment_OnLoadPoint;
                rightPointFragment.OnGetEditPoint -= RightPointFragment_OnGetEditPoint;
            }
            if (calcType != null)
            {
                calcType.ItemSelected -= calcType_ItemSelected;
            }
            if (calcSubType != null)
            {
                calcSubType.ItemSelected -= CalcSubType_ItemSelected;
            }
            if (calcPointTypeLeft != null)
            {
                calcPointTypeLeft.ItemSelected -= calcPointTypeLeft_ItemSelected;
            }
            if (calcPointTypeRight != null)
            {
                calcPointTypeRight.ItemSelected -= calcPointTypeRight_ItemSelected;
            }
            if (add != null)
            {
                add.Click -= add_Click;
            }
            if (apply != null)
            {
                apply.Click -= apply_Click;
            }
            if (cancel != null)
            {
                cancel.Click -= cancel_Click;
            }
            // The receiver is unregistered here because it was registered in InitReceiver. Leaving
            // it registered would leak this activity.
            if (closeReceiver != null)
            {
                UnregisterReceiver(closeReceiver);
            }
        }

        protected override void DestroyObjects()
        {
            // The four spinner adapters created in FindViews are disposed through the shared
            // helper.
            BaseDisposeMethods.DisposeAdapter(calcTypeAdapter);
            BaseDisposeMethods.DisposeAdapter(calcSubTypeAdapter);
            BaseDisposeMethods.DisposeAdapter(calcPointTypeAdapterLeft);
            BaseDisposeMethods.DisposeAdapter(calcPointTypeAdapterRight);
        }

        protected override void FindViews()
        {
            calcTypeLayout = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.calcTypeLayout);
            calcType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.calcType);
            // The adapter is built from the current list. Later changes go through helpers that
            // receive both the list and this adapter, so the two stay in step.
            calcTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.normal_text_view_item,
            CalcTypeItems);
            calcTypeAdapter.SetDropDownViewResource(Resource.Layout.custom_spinner_dropdown_item);
            calcType.Adapter = calcTypeAdapter;

            calcSubType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.calcSubType);
            calcSubTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.normal_text_view_item,
            CalcSubTypeItems);
            calcSubTypeAdapter.SetDropDownViewResource(Resource.Layout.custom_spinner_dropdown_item);
            calcSubType.Adapter = calcSubTypeAdapter;

            calcPointTypeLeft = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.calcPointTypeLeft);
            calcPointTypeAdapterLeft = new ArrayAdapter<string>(this, Resource.Layout.normal_text_view_item,
            PointTypeItemsLeft);
            calcPointTypeAdapterLeft.SetDropDownViewResource(Resource.Layout.custom_spinner_dropdown_item);
            calcPointTypeLeft.Adapter = calcPointTypeAdapterLeft;
            calcPointNameLeft = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.calcPointNameLeft);
            northLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.northLeft);
            eastLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.eastLeft);
            elevationLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.elevationLeft);
            xLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.xLeft);
            yLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.yLeft);
            zLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.zLeft);
            longLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.AngleTextView>(viewList, this, Resource.Id.longLeft);
            latLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.AngleTextView>(viewList, this, Resource.Id.latLeft);
            heightLeft = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.heightLeft);
            nehTableLeft = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.nehTableLeft);
            xyzTableLeft = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.xyzTableLeft);
            blhTableLeft = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.blhTableLeft);

            calcPointTypeRight = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.calcPointTypeRight);
            calcPointTypeAdapterRight = new ArrayAdapter<string>(this, Resource.Layout.normal_text_view_item,
            PointTypeItemsRight);
            calcPointTypeAdapterRight.SetDropDownViewResource(Resource.Layout.custom_spinner_dropdown_item);
            calcPointTypeRight.Adapter = calcPointTypeAdapterRight;
            calcPointNameRight = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.calcPointNameRight);
            northRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.northRight);
            eastRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.eastRight);
            elevationRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.elevationRight);
            xRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.xRight);
            yRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.yRight);
            zRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.zRight);
            longRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.AngleTextView>(viewList, this, Resource.Id.longRight);
            latRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.AngleTextView>(viewList, this, Resource.Id.latRight);
            heightRight = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.heightRight);
            nehTableRight = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.nehTableRight);
            xyzTableRight = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.xyzTableRight);
            blhTableRight = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.blhTableRight);

            singlePointResult = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.singlePointResult);
            singlePointNorth = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.singlePointNorth);
            singlePointEast = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.singlePointEast);
            singlePointElevation = BaseViewMethods.FindViewById<Base.Droid.CustomViews.DistanceTextView>(viewList, this, Resource.Id.singlePointElevation);

            add = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.add);
            apply = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.apply);
            cancel = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.cancel);

            // Edit mode hides the model choice and relabels Add as a confirmation, because
            // add_Click then replaces the stored pair instead of appending a new one.
            if (siteCalibrationParam.type == OperationType.Edit)
            {
                calcTypeLayout.Visibility = ViewStates.Gone;
                add.Text = Resources.GetString(Resource.String.confirm);
            }
        }

        protected override void InitFields()
        {
            // Three models are offered. Choosing one on the spinner runs the SelectedCalcTypeItem
            // setter, which fills the sub-type list and, from it, the point-type lists.
            BaseCollectionMethods.CollectionViewClear(CalcTypeItems, calcTypeAdapter);
            BaseCollectionMethods.CollectionViewAdd(CalcTypeItems, calcTypeAdapter, Resources.GetString(Resource.String.basic_model));
            BaseCollectionMethods.CollectionViewAdd(CalcTypeItems, calcTypeAdapter, Resources.GetString(Resource.String.three_point_model));
            BaseCollectionMethods.CollectionViewAdd(CalcTypeItems, calcTypeAdapter, Resources.GetString(Resource.String.single_holder_model));

            // Empty points give GetPointPair and IsPointPairClose objects to work with before any
            // point has been loaded.
            pointLeft = new PointPoco();
            pointRight = new PointPoco();
        }

        protected override void InitConfig()
        {
            // Any failure here, such as an index outside PointPairList in edit mode, is logged,
            // and the screen is left as far as it had been set up.
            try
            {
                // The job is read before the fragments are built, because each fragment is handed
                // this job object.
                jobPoco = PlateauService.jobService.GetActiveJob();
                bool datum = true;

                crs = AtomMiscMethods.GetCrs(jobPoco, ref datum);

                InitGetElementFragmentStartPoint();
                InitGetElementFragmentEndPoint();

                if (siteCalibrationParam.type == OperationType.Edit)
                {
                    // Both fragments switch to edit behaviour and obtain modifyLeft and
                    // modifyRight through their OnGetEditPoint callbacks.
                    leftPointFragment.IsDefineEdit = true;
                    rightPointFragment.IsDefineEdit = true;

                    // PointPairList stores (right, left), so the left-hand point being edited is
                    // Item2 and the right-hand point is Item1.
                    modifyLeft = jobPoco.PointPairList[siteCalibrationParam.index].Item2;//left
                    modifyRight = jobPoco.PointPairList[siteCalibrationParam.index].Item1;//right

                    // Edit mode uses the Add flow even though the model row is hidden: Add is
                    // visible, and the Apply/Cancel group and the offsets table are gone.
                    add.Visibility = ViewStates.Visible;
                    apply.Parent.As<View>().Visibility = ViewStates.Gone;
                    singlePointResult.Visibility = ViewStates.Gone;

                    // In edit mode the left side is fixed to NEH and the right side to BLH or XYZ.
                    BaseCollectionMethods.CollectionViewClear(PointTypeItemsLeft, calcPointTypeAdapterLeft);
                    BaseCollectionMethods.CollectionViewAdd(PointTypeItemsLeft, calcPointTypeAdapterLeft, Resources.GetString(Resource.String.neh));

                    BaseCollectionMethods.CollectionViewClear(PointTypeItemsRight, calcPointTypeAdapterRight);
                    BaseCollectionMethods.CollectionViewAdd(PointTypeItemsRight, calcPointTypeAdapterRight, Resources.GetString(Resource.String.blh));
                    BaseCollectionMethods.CollectionViewAdd(PointTypeItemsRight, calcPointTypeAdapterRight, Resources.GetString(Resource.String.xyz));

                    // The spinner selection is made before LoadPoint runs below, because LoadPoint
                    // stamps the point's CoordinateType from the current selection. A left type
                    // other than NEH is not in the list just built, so the setter ignores it.
                    if (modifyLeft.CoordinateType == CoordinateType.Blh)
                    {
                        SelectedPointTypeItemLeft = Resources.GetString(Resource.String.blh);
                    }
                    else if (modifyLeft.CoordinateType == CoordinateType.Neh)
                    {
                        SelectedPointTypeItemLeft = Resources.GetString(Resource.String.neh);
                    }
                    else if (modifyLeft.CoordinateType == CoordinateType.Xyz)
                    {
                        SelectedPointTypeItemLeft = Resources.GetString(Resource.String.xyz);
                    }
                    if (modifyRight.CoordinateType == CoordinateType.Blh)
                    {
                        SelectedPointTypeItemRight = Resources.GetString(Resource.String.blh);
                    }
                    else if (modifyRight.CoordinateType == CoordinateType.Neh)
                    {
                        SelectedPointTypeItemRight = Resources.GetString(Resource.String.neh);
                    }
                    else if (modifyRight.CoordinateType == CoordinateType.Xyz)
                    {
                        SelectedPointTypeItemRight = Resources.GetString(Resource.String.xyz);
                    }

                    // Item2 goes to the left side and Item1 to the right. The spinner selections
                    // made just above decide the CoordinateType these stored objects receive.
                    LoadPoint(jobPoco.PointPairList[siteCalibrationParam.index].Item2, true);
                    LoadPoint(jobPoco.PointPairList[siteCalibrationParam.index].Item1, false);
                }
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        private void InitGetElementFragmentStartPoint()
        {
            // The left fragment has its measure option hidden. Points it delivers go through
            // LoadPoint into pointLeft.
            leftPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.leftPointContainer);
            if (leftPointContainer != null)
            {
                leftPointFragment = new GetElementFragment();
                leftPointFragment.JobPoco = jobPoco;
                leftPointFragment.ElementType = AtomElementType.Point;
                leftPointFragment.OnLoadPoint += LeftPointFragment_OnLoadPoint;
                leftPointFragment.MeasureVisibility = false;
                leftPointFragment.OnGetEditPoint += LeftPointFragment_OnGetEditPoint;
                // Replace swaps any fragment already in the container for the new one. The commit
                // is asynchronous, so the fragment is not yet attached when this method returns.
                var tx = FragmentManager.BeginTransaction();
                tx.Replace(Resource.Id.leftPointContainer, leftPointFragment);
                tx.Commit();
            }
        }

        private void InitGetElementFragmentEndPoint()
        {
            // The right fragment hides select-from-map instead of measure, and its points go
            // through LoadPoint into pointRight.
            rightPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.rightPointContainer);
            if (rightPointContainer != null)
            {
                rightPointFragment = new GetElementFragment();
                rightPointFragment.JobPoco = jobPoco;
                rightPointFragment.ElementType = AtomElementType.Point;
                rightPointFragment.OnLoadPoint += RightPointFragment_OnLoadPoint;
                rightPointFragment.OnGetEditPoint += RightPointFragment_OnGetEditPoint;
                rightPointFragment.SelectFromMapVisibility = false;
                var tx = FragmentManager.BeginTransaction();
                tx.Replace(Resource.Id.rightPointContainer, rightPointFragment);
                tx.Commit();
            }
        }

        protected override void InitViews()
        {
            // These are the same handlers DestroyEvents removes. Adding a handler here means
            // adding its removal there.
            calcType.ItemSelected += calcType_ItemSelected;
            calcSubType.ItemSelected += CalcSubType_ItemSelected;
            calcPointTypeLeft.ItemSelected += calcPointTypeLeft_ItemSelected;
            calcPointTypeRight.ItemSelected += calcPointTypeRight_ItemSelected;
            add.Click += add_Click;
            apply.Click += apply_Click;
            cancel.Click += cancel_Click;
        }

        /// <summary>
        /// Runs the SelectedCalcSubTypeItem setter for the chosen position unless the spinner's Tag
        /// already holds that position. With an equal Tag, the selection and its cascade are left
        /// as they are.
        /// </summary>
        private void CalcSubType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The Tag is cast to int before the null check runs. If Tag is null, the cast
                // throws, and the exception is caught and logged below instead of updating the
                // selection.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedCalcSubTypeItem = CalcSubTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern for the model spinner. A new model rebuilds the sub-type list and, through
        /// it, both point-type lists.
        /// </summary>
        private void calcType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedCalcTypeItem = CalcTypeItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern for the left point type. The setter switches which left coordinate table is
        /// visible.
        /// </summary>
        private void calcPointTypeLeft_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedPointTypeItemLeft= PointTypeItemsLeft[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Same pattern for the right point type, which also reroutes forward focus from the right
        /// name field.
        /// </summary>
        private void calcPointTypeRight_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedPointTypeItemRight = PointTypeItemsRight[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Handles both appending and, in edit mode, confirming a changed pair. Any exception from
        /// validation, from the list change or from saving shows the failure alert and is logged.
        /// </summary>
        private void add_Click(object sender, EventArgs e)
        {
            try
            {
                // Re-reading the job before GetPointPair means the duplicate check runs against
                // the pairs as they are currently stored.
                jobPoco = PlateauService.jobService.GetActiveJob();
                var pointPair = GetPointPair();

                // A null pair means validation failed and the user has already been alerted.
                if (pointPair == null)
                {
                    return;
                }// the error msg is in GetPointPair.
                // Edit mode writes back in place and leaves the screen. Add mode stays open for
                // the next pair.
                if (siteCalibrationParam.type == OperationType.Edit)
                {
                    // The new pair is inserted at the old index first, which pushes the old pair
                    // to index + 1, and that pair is then removed. This replaces the pair in place
                    // and keeps the list order and count unchanged.
                    jobPoco.PointPairList.Insert(siteCalibrationParam.index, pointPair);
                    jobPoco.PointPairList.RemoveAt(siteCalibrationParam.index + 1);
                    // The job is saved once, after both list changes, so the intermediate list
                    // holding both the old and the new pair is never stored.
                    PlateauService.jobService.Save(jobPoco);
                    // The result intent targets the class named in the parameter. After SetResult
                    // the screen closes and the caller receives Ok.
                    Intent intent = new Intent(this, siteCalibrationParam.typeActivity);
                    SetResult(Result.Ok, intent);
                    Close();
                }
                else
                {
                    // The pair is appended at the end. For example, with three stored pairs the
                    // new one lands at index 3.
                    jobPoco.PointPairList.Add(pointPair);
                    PlateauService.jobService.Save(jobPoco);
                    BasePopupMethods.ToastShow(this, Resource.String.point_pair_added_successfully);
                    // ClearPoint empties the text but leaves the spinner selections, so the next
                    // pair is entered with the same point types.
                    ClearPoint();
                    // New empty points are created so the next pair does not reuse the objects
                    // just saved.
                    pointLeft = new PointPoco();
                    pointRight = new PointPoco();
                    BaseMiscMethods.HideKeyboard(this, CurrentFocus);
                }
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(this, Resource.String.site_calibration_failed);
                this.Logger().Error(ex.ToString());
            }

        }

        /// <summary>
        /// Checks run in this order, and the first failure shows an alert and returns null: equal
        /// names, missing left coordinates, missing right coordinates, then closeness to a stored
        /// pair. The returned points are the objects held in pointRight and pointLeft, as set by
        /// LoadPoint. The text fields are validated here but not copied into those objects.
        /// </summary>
        private Tuple<PointPoco,PointPoco> GetPointPair(bool isSinglePoint = false)
        {
            // Names are compared only when both are filled in. Two empty names are allowed.
            if (calcPointNameLeft.Text == calcPointNameRight.Text && !string.IsNullOrWhiteSpace(calcPointNameLeft.Text) && !string.IsNullOrWhiteSpace(calcPointNameRight.Text))
            {
                // The comparison is ordinal and case-sensitive, so "P1" against "P1" is rejected
                // while "P1" against "p1" passes.
                BasePopupMethods.AlertOK(this, Resource.String.site_points_can_not_be_same);
                return null;
            }

            // Validation only checks the fields of the type chosen on the spinner. Hidden tables
            // are not checked.
            if (SelectedPointTypeItemLeft == Resources.GetString(Resource.String.blh))
            {
                // The BLH row is checked through the longitude and latitude angle fields and the
                // height distance field. An empty, whitespace or NaN value in any one of them
                // fails.
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(longLeft.AngleText) ||
                            BaseValidateMethods.IsNullWhiteSpaceOrNaN(latLeft.AngleText) ||
                            BaseValidateMethods.IsNullWhiteSpaceOrNaN(heightLeft.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.start_coordinates_can_not_be_empty);
                    return null;
                }
            }
            else if (SelectedPointTypeItemLeft == Resources.GetString(Resource.String.neh))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(northLeft.DistanceText) ||
                             BaseValidateMethods.IsNullWhiteSpaceOrNaN(eastLeft.DistanceText) ||
                             BaseValidateMethods.IsNullWhiteSpaceOrNaN(elevationLeft.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.start_coordinates_can_not_be_empty);
                    return null;
                }
            }
            else if (SelectedPointTypeItemLeft == Resources.GetString(Resource.String.xyz))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(xLeft.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(yLeft.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(zLeft.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.start_coordinates_can_not_be_empty);
                    return null;
                }
            }

            // The right side is validated after the left, so when both sides are incomplete only
            // the left side's alert appears. Both sides use the same message text.
            if (SelectedPointTypeItemRight == Resources.GetString(Resource.String.blh))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(longRight.AngleText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(latRight.AngleText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(heightRight.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.start_coordinates_can_not_be_empty);
                    return null;
                }
            }
            else if (SelectedPointTypeItemRight == Resources.GetString(Resource.String.neh))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(northRight.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(eastRight.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(elevationRight.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.start_coordinates_can_not_be_empty);
                    return null;
                }
            }
            else if (SelectedPointTypeItemRight == Resources.GetString(Resource.String.xyz))
            {
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(xRight.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(yRight.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(zRight.DistanceText))
                {
                    BasePopupMethods.AlertOK(this, Resource.String.start_coordinates_can_not_be_empty);
                    return null;
                }
            }

            // index carries meaning only when IsPointPairClose returns true.
            int index;
            // The closeness check is skipped for the single-point shift, because that pair is
            // stored in SinglePointPair and not in PointPairList.
            if (!isSinglePoint && IsPointPairClose(pointLeft, pointRight, out index))
            {
                // While editing, the pair being edited will always match itself. That match is
                // allowed, but a match at any other index is rejected.
                if(siteCalibrationParam.type!= OperationType.Edit || (siteCalibrationParam.type == OperationType.Edit && index!=siteCalibrationParam.index))
                {
                    // For example, when editing the pair at index 2, a match with itself passes.
                    // But if another pair at index 0 is also close, index 0 is reported first and
                    // the edit is rejected.
                    BasePopupMethods.AlertOK(this, Resource.String.points_no_difference);
                    return null;
                }
            }

            // The returned tuple is (right, left): Item1 holds the right-hand point and Item2 the
            // left-hand point. Every reader of PointPairList and SinglePointPair depends on this
            // order, so it must not be swapped here alone.
            return new Tuple<PointPoco, PointPoco>(pointRight,pointLeft);
        }

        /// <summary>
        /// This reports the first pair whose left point (Item2) is close to ptLeft, or whose right
        /// point (Item1) is close to ptRight. One close side is enough to count the pair as a
        /// duplicate. The index is the position of the first such pair, or 0 when none is found.
        /// Callers must check the return value before using the index.
        /// </summary>
        private bool IsPointPairClose(PointPoco ptLeft,PointPoco ptRight,out int index)
        {
            // Pairs are scanned from index 0, and for each pair the left point is tested before
            // the right, so the reported index is the lowest one with any close side. An empty
            // list returns false at once.
            for(int i=0; i< jobPoco.PointPairList.Count;i++)
            {
                if (IsPointClose(jobPoco.PointPairList[i].Item2, ptLeft))
                {
                    index = i;
                    return true;
                }
                else if (IsPointClose(jobPoco.PointPairList[i].Item1, ptRight))
                {
                    index = i;
                    return true;
                }
            }
            index = 0;
            return false;
        }

        /// <summary>
        /// Only the first two components are compared, so a height or Z difference alone never
        /// makes two points distinct. Each must differ by less than 0.1 in the same units: for
        /// example 100.05 and 100.12 differ by 0.07 and count as close. Both points go through the
        /// same conversion, but a BLH point becomes XYZ while an NEH point stays in north and east.
        /// Points of different types are therefore compared in different spaces.
        /// </summary>
        private bool IsPointClose(PointPoco ptRef, PointPoco pt)
        {
            // Fresh arrays hold zeros. A point whose type is none of the three therefore reads as
            // (0, 0), so two such points always count as close.
            double[] xyzRef = new double[3];
            double[] xyz = new double[3];
            TransformToXYZorNEE(ptRef, xyzRef);
            TransformToXYZorNEE(pt, xyz);
            // The test is strict: a difference of 0.1 or more in either component makes the points
            // distinct. For example, 100.00 and 100.15 are 0.15 apart and are not close.
            if (Math.Abs(xyzRef[0] - xyz[0]) < 0.1 && Math.Abs(xyzRef[1] - xyz[1]) < 0.1)//relax it to 10cm.
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The result is written into the array supplied by the caller, which must hold at least 3
        /// elements. If the coordinate type is none of BLH, XYZ or NEH, the array keeps the values
        /// it already had, which are zeros when it is freshly allocated.
        /// </summary>
        private void TransformToXYZorNEE(PointPoco pt, double[] xyz)
        {
            // BLH input is converted using the coordinate system service's default CRS.
            if (pt.CoordinateType == CoordinateType.Blh)
            {
                // The input order passed to the transform is latitude, longitude, height. The
                // result is read back as X, Y, Z.
                var result = PlateauService.coordSysService.Transform(PlateauService.coordSysService.DefaultCrs,
                   new double[] { pt.Latitude, pt.Longitude, pt.Height }, Trimble.Ems.Lsi.CoordinateTypes.Blh, Trimble.Ems.Lsi.CoordinateTypes.Xyz);

                xyz[0] = result[0];
                xyz[1] = result[1];
                xyz[2] = result[2];
            }
            else if (pt.CoordinateType == CoordinateType.Xyz)
            {
                // XYZ values are copied unchanged.
                xyz[0] = pt.X;
                xyz[1] = pt.Y;
                xyz[2] = pt.Z;
            }
            else if (pt.CoordinateType == CoordinateType.Neh)
            {
                // NEH puts north in slot 0 and east in slot 1, so IsPointClose compares north with
                // north and east with east.
                xyz[0] = pt.North;
                xyz[1] = pt.East;
                xyz[2] = pt.Elevation;
            }
        }

        /// <summary>
        /// Empties the names and all three coordinate tables on both sides, hidden ones included,
        /// so a later type change shows no stale values. The point objects and spinner selections
        /// are not touched, so callers that need fresh points replace them separately, as add_Click
        /// does.
        /// </summary>
        private void ClearPoint()
        {
            calcPointNameLeft.Text = string.Empty;
            longLeft.AngleText = string.Empty;
            latLeft.AngleText = string.Empty;
            heightLeft.DistanceText = string.Empty;
            xLeft.DistanceText = string.Empty;
            yLeft.DistanceText = string.Empty;
            zLeft.DistanceText = string.Empty;
            northLeft.DistanceText = string.Empty;
            eastLeft.DistanceText = string.Empty;
            elevationLeft.DistanceText = string.Empty;

            calcPointNameRight.Text = string.Empty;
            longRight.AngleText = string.Empty;
            latRight.AngleText = string.Empty;
            heightRight.DistanceText = string.Empty;
            xRight.DistanceText = string.Empty;
            yRight.DistanceText = string.Empty;
            zRight.DistanceText = string.Empty;
            northRight.DistanceText = string.Empty;
            eastRight.DistanceText = string.Empty;
            elevationRight.DistanceText = string.Empty;
        }

        /// <summary>
        /// Saves the pair as the job's single-point pair instead of appending it to PointPairList.
        /// The closeness check is skipped through GetPointPair(true), and any pair already stored
        /// there is overwritten.
        /// </summary>
        private void apply_Click(object sender, EventArgs e)
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                var pointPair = GetPointPair(true);
                if (pointPair == null)
                {
                    return;
                }// the error msg is in GetPointPair.
                // The tuple keeps its (right, left) order, which both the offset calculation below
                // and the single-holder branch of SelectedCalcTypeItem read.
                jobPoco.SinglePointPair = pointPair;
                PlateauService.jobService.Save(jobPoco);
                // Each offset is right minus left (Item1 minus Item2) in north, east and
                // elevation. For example, right N 1000.50 and left N 1000.20 give a north offset
                // of 0.30. Only the NEH fields are used, and this relies on single-holder mode
                // limiting both sides to NEH.
                SetSinglePointValue(jobPoco.SinglePointPair.Item1.North - jobPoco.SinglePointPair.Item2.North,
                    jobPoco.SinglePointPair.Item1.East - jobPoco.SinglePointPair.Item2.East, jobPoco.SinglePointPair.Item1.Elevation - jobPoco.SinglePointPair.Item2.Elevation);
                BasePopupMethods.ToastShow(this, Resource.String.single_point_apply_successfully);
                // The Apply and Cancel buttons swap visibility, so only one is shown at a time.
                // This mirrors whether a single-point pair is currently saved on the job.
                apply.Visibility = ViewStates.Gone;
                cancel.Visibility = ViewStates.Visible;
                BaseMiscMethods.HideKeyboard(this, CurrentFocus);
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(this, Resource.String.single_point_apply_failed);
                this.Logger().Error(ex.ToString());
            }

        }

        /// <summary>
        /// Removes the single-point pair from the job and returns the screen to its Apply state. It
        /// does not replace pointLeft and pointRight, so the next Apply uses the last loaded points
        /// unless new ones are picked.
        /// </summary>
        private void cancel_Click(object sender, EventArgs e)
        {
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                // Setting SinglePointPair to null removes the shift from the job. The offsets
                // shown are reset to zero so the screen matches the saved state.
                jobPoco.SinglePointPair = null;
                PlateauService.jobService.Save(jobPoco);
                SetSinglePointValue(0, 0, 0);
                ClearPoint();
                BasePopupMethods.ToastShow(this, Resource.String.single_point_cancel_applying_successfully);
                apply.Visibility = ViewStates.Visible;
                cancel.Visibility = ViewStates.Gone;
            }
            catch (Exception ex)
            {
                BasePopupMethods.AlertOK(this, Resource.String.single_point_cancel_applying_failed);
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the three offsets with the invariant culture, so the decimal separator is always
        /// a period: 0.3 rather than 0,3 under a comma-decimal locale. No rounding is applied here.
        /// </summary>
        private void SetSinglePointValue(double northOffset, double eastOffset, double elevationOffset)
        {
            singlePointNorth.DistanceText = northOffset.ToString(CultureInfo.InvariantCulture);
            singlePointEast.DistanceText = eastOffset.ToString(CultureInfo.InvariantCulture);
            singlePointElevation.DistanceText = elevationOffset.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Backing list for the model spinner. Assigning a new list through this setter does not
        /// touch calcTypeAdapter, which was built in FindViews.
        /// </summary>
        public List<string> CalcTypeItems { get => calcTypeItems; set => calcTypeItems = value; }
        /// <summary>
        /// The setter applies the value only when the spinner accepts its index, so a value missing
        /// from CalcTypeItems changes nothing. Setting it rebuilds the sub-type list, which in turn
        /// rebuilds the point-type lists. Single-holder mode instead switches the screen to the
        /// Apply/Cancel flow.
        /// </summary>
        public string SelectedCalcTypeItem
        {
            get => selectedCalcTypeItem; set
            {
                if (BaseViewMethods.SetSpinnerSelection(calcType, BaseCollectionMethods.GetConstIndex(CalcTypeItems, value)))
                {
                    selectedCalcTypeItem = value;
                    
                    // The preview action is shown by default, and is hidden again further down
                    // only for the single-holder model.
                    CalcTypeChanged(true);
                    // The sub-type row is made visible first, and only the single-holder branch
                    // hides it again, so leaving that model restores the row.
                    calcSubType.Parent.As<View>().Visibility = ViewStates.Visible;
                    if (selectedCalcTypeItem == Resources.GetString(Resource.String.basic_model))
                    {
                        // Each multi-step model clears the sub-type list, adds its sub-types and
                        // selects one. That selection's setter rebuilds both point-type lists and
                        // restores the Add flow.
                        BaseCollectionMethods.CollectionViewClear(CalcSubTypeItems, calcSubTypeAdapter);
                        BaseCollectionMethods.CollectionViewAdd(CalcSubTypeItems, calcSubTypeAdapter, Resources.GetString(Resource.String.single_holder_ori));
                        SelectedCalcSubTypeItem = Resources.GetString(Resource.String.single_holder_ori);
                    }
                    else if (selectedCalcTypeItem == Resources.GetString(Resource.String.three_point_with_height_model))
                    {
                        BaseCollectionMethods.CollectionViewClear(CalcSubTypeItems, calcSubTypeAdapter);
                        // This model offers two sub-types, and the holder-height one is selected
                        // by default.
                        BaseCollectionMethods.CollectionViewAdd(CalcSubTypeItems, calcSubTypeAdapter, Resources.GetString(Resource.String.single_point_prism_constant));
                        BaseCollectionMethods.CollectionViewAdd(CalcSubTypeItems, calcSubTypeAdapter, Resources.GetString(Resource.String.single_point_holder_height));
                        SelectedCalcSubTypeItem = Resources.GetString(Resource.String.single_point_holder_height);
                    }
                    else if (selectedCalcTypeItem == Resources.GetString(Resource.String.three_point_model))
                    {
                        BaseCollectionMethods.CollectionViewClear(CalcSubTypeItems, calcSubTypeAdapter);
                        BaseCollectionMethods.CollectionViewAdd(CalcSubTypeItems, calcSubTypeAdapter, Resources.GetString(Resource.String.three_point_scale));
                        SelectedCalcSubTypeItem = Resources.GetString(Resource.String.three_point_scale);
                    }
                    else if (selectedCalcTypeItem == Resources.GetString(Resource.String.single_holder_model))
                    {
                        // The single-holder model has no sub-type: the row, the preview action and
                        // Add are hidden, and the Apply/Cancel group and the offsets table are
                        // shown.
                        calcSubType.Parent.As<View>().Visibility = ViewStates.Gone;
                        CalcTypeChanged(false);
                        add.Visibility = ViewStates.Gone;
                        apply.Parent.As<View>().Visibility = ViewStates.Visible;
                        singlePointResult.Visibility = ViewStates.Visible;

                        // Both sides are limited to NEH, which are the only fields apply_Click's
                        // offsets read.
                        BaseCollectionMethods.CollectionViewClear(PointTypeItemsLeft, calcPointTypeAdapterLeft);
                        BaseCollectionMethods.CollectionViewAdd(PointTypeItemsLeft, calcPointTypeAdapterLeft, Resources.GetString(Resource.String.neh));
                        SelectedPointTypeItemLeft = Resources.GetString(Resource.String.neh);
                        BaseCollectionMethods.CollectionViewClear(PointTypeItemsRight, calcPointTypeAdapterRight);
                        BaseCollectionMethods.CollectionViewAdd(PointTypeItemsRight, calcPointTypeAdapterRight, Resources.GetString(Resource.String.neh));
                        SelectedPointTypeItemRight = Resources.GetString(Resource.String.neh);

                        // The job is reloaded so that a shift saved earlier is shown along with
                        // its offsets when this mode is chosen.
                        jobPoco = PlateauService.jobService.GetActiveJob();
                        // A saved pair puts the screen into its Cancel state with the stored
                        // values and offsets. Otherwise Apply is offered with zero offsets.
                        if (jobPoco.SinglePointPair != null)
                        {
                            apply.Visibility = ViewStates.Gone;
                            cancel.Visibility = ViewStates.Visible;
                            // The fields are filled from the saved pair with Item2 on the left and
                            // Item1 on the right, matching the tuple order. pointLeft and
                            // pointRight are not changed by this.
                            calcPointNameLeft.Text = jobPoco.SinglePointPair.Item2.Name;
                            northLeft.DistanceText = jobPoco.SinglePointPair.Item2.North.ToString(CultureInfo.InvariantCulture);
                            eastLeft.DistanceText = jobPoco.SinglePointPair.Item2.East.ToString(CultureInfo.InvariantCulture);
                            elevationLeft.DistanceText = jobPoco.SinglePointPair.Item2.Elevation.ToString(CultureInfo.InvariantCulture);

                            calcPointNameRight.Text = jobPoco.SinglePointPair.Item1.Name;
                            northRight.DistanceText = jobPoco.SinglePointPair.Item1.North.ToString(CultureInfo.InvariantCulture);
                            eastRight.DistanceText = jobPoco.SinglePointPair.Item1.East.ToString(CultureInfo.InvariantCulture);
                            elevationRight.DistanceText = jobPoco.SinglePointPair.Item1.Elevation.ToString(CultureInfo.InvariantCulture);

                            SetSinglePointValue(jobPoco.SinglePointPair.Item1.North - jobPoco.SinglePointPair.Item2.North,
                                jobPoco.SinglePointPair.Item1.East - jobPoco.SinglePointPair.Item2.East, jobPoco.SinglePointPair.Item1.Elevation - jobPoco.SinglePointPair.Item2.Elevation);
                        }
                        else
                        {
                            apply.Visibility = ViewStates.Visible;
                            cancel.Visibility = ViewStates.Gone;
                            SetSinglePointValue(0, 0, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Index 0 of actionViewList is the preview action added in Initialize. The list is absent
        /// when the action bar was not set up, for example in edit mode.
        /// </summary>
        private void CalcTypeChanged(bool visibility)
        {
            if(actionViewList!=null && actionViewList.Count>0)
            {
                if(visibility)
                {
                    actionViewList[0].Visibility = ViewStates.Visible;
                }
                else
                {
                    actionViewList[0].Visibility = ViewStates.Gone;
                }
            }
        }

        public List<string> CalcSubTypeItems { get => calcSubTypeItems; set => calcSubTypeItems = value; }
        /// <summary>
        /// Choosing a sub-type always shows the Add flow and rebuilds both point-type lists. The
        /// right side offers BLH and XYZ, and the left side's choices depend on the sub-type.
        /// </summary>
        public string SelectedCalcSubTypeItem
        {
            get => selectedCalcSubTypeItem; set
            {
                if (BaseViewMethods.SetSpinnerSelection(calcSubType, BaseCollectionMethods.GetConstIndex(CalcSubTypeItems, value)))
                {
                    selectedCalcSubTypeItem = value;
                    
                    // Every sub-type uses the Add flow, so the single-point controls shown by the
                    // single-holder model are hidden again here.
                    add.Visibility = ViewStates.Visible;
                    apply.Parent.As<View>().Visibility = ViewStates.Gone;
                    singlePointResult.Visibility = ViewStates.Gone;

                    // Both lists are cleared first. A sub-type that matches neither branch below
                    // leaves the left list empty.
                    BaseCollectionMethods.CollectionViewClear(PointTypeItemsLeft, calcPointTypeAdapterLeft);
                    BaseCollectionMethods.CollectionViewClear(PointTypeItemsRight, calcPointTypeAdapterRight);
                    BaseCollectionMethods.CollectionViewAdd(PointTypeItemsRight, calcPointTypeAdapterRight, Resources.GetString(Resource.String.blh));
                    BaseCollectionMethods.CollectionViewAdd(PointTypeItemsRight, calcPointTypeAdapterRight, Resources.GetString(Resource.String.xyz));


                    // None of the sub-type lists built above contain this entry, so it is matched
                    // only if one of them gains it.
                    if (selectedCalcSubTypeItem == Resources.GetString(Resource.String.three_point_spatial))
                    {
                        BaseCollectionMethods.CollectionViewAdd(PointTypeItemsLeft, calcPointTypeAdapterLeft, Resources.GetString(Resource.String.xyz));
                        BaseCollectionMethods.CollectionViewAdd(PointTypeItemsLeft, calcPointTypeAdapterLeft, Resources.GetString(Resource.String.blh));
                        // XYZ must be added to the left list before it is selected, because the
                        // selection setter ignores values that are not in the list.
                        SelectedPointTypeItemLeft = Resources.GetString(Resource.String.xyz);
                        SelectedPointTypeItemRight = Resources.GetString(Resource.String.xyz);
                    }
                    else if (selectedCalcSubTypeItem == Resources.GetString(Resource.String.single_holder_ori)
                        || selectedCalcSubTypeItem == Resources.GetString(Resource.String.single_point_holder_height)
                        || selectedCalcSubTypeItem == Resources.GetString(Resource.String.single_point_prism_constant)
                        || selectedCalcSubTypeItem == Resources.GetString(Resource.String.three_point_scale)
                        || selectedCalcSubTypeItem == Resources.GetString(Resource.String.three_point_with_wgs84_scale))
                    {
                        // The listed sub-types pair an NEH left point with a BLH right point by
                        // default, and XYZ remains selectable on the right.
                        BaseCollectionMethods.CollectionViewAdd(PointTypeItemsLeft, calcPointTypeAdapterLeft, Resources.GetString(Resource.String.neh));
                        SelectedPointTypeItemLeft = Resources.GetString(Resource.String.neh);
                        SelectedPointTypeItemRight = Resources.GetString(Resource.String.blh);
                    }

                }
            }
        }
        public List<string> PointTypeItemsLeft { get => pointTypeItemsLeft; set => pointTypeItemsLeft = value; }
        /// <summary>
        /// Selecting a point type shows only the matching coordinate table. The value must already
        /// be in PointTypeItemsLeft, otherwise nothing changes.
        /// </summary>
        public string SelectedPointTypeItemLeft
        {
            get => selectedPointTypeItemLeft; set
            {
                if (BaseViewMethods.SetSpinnerSelection(calcPointTypeLeft, BaseCollectionMethods.GetConstIndex(PointTypeItemsLeft, value)))
                {
                    selectedPointTypeItemLeft = value;

                    // For example, choosing XYZ shows xyzTableLeft and hides the BLH and NEH
                    // tables.
                    if (selectedPointTypeItemLeft == Resources.GetString(Resource.String.blh))
                    {
                        blhTableLeft.Visibility = ViewStates.Visible;
                        nehTableLeft.Visibility = ViewStates.Gone;
                        xyzTableLeft.Visibility = ViewStates.Gone;
                    }
                    else if (selectedPointTypeItemLeft == Resources.GetString(Resource.String.neh))
                    {
                        blhTableLeft.Visibility = ViewStates.Gone;
                        nehTableLeft.Visibility = ViewStates.Visible;
                        xyzTableLeft.Visibility = ViewStates.Gone;
                    }
                    else if (selectedPointTypeItemLeft == Resources.GetString(Resource.String.xyz))
                    {
                        blhTableLeft.Visibility = ViewStates.Gone;
                        nehTableLeft.Visibility = ViewStates.Gone;
                        xyzTableLeft.Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        public List<string> PointTypeItemsRight { get => pointTypeItemsRight; set => pointTypeItemsRight = value; }
        /// <summary>
        /// This also moves keyboard focus from the name field straight to the first field of the
        /// visible table.
        /// </summary>
        public string SelectedPointTypeItemRight
        {
            get => selectedPointTypeItemRight; set
            {
                if (BaseViewMethods.SetSpinnerSelection(calcPointTypeRight, BaseCollectionMethods.GetConstIndex(PointTypeItemsRight, value)))
                {
                    selectedPointTypeItemRight = value;

                    if (selectedPointTypeItemRight == Resources.GetString(Resource.String.blh))
                    {
                        blhTableRight.Visibility = ViewStates.Visible;
                        nehTableRight.Visibility = ViewStates.Gone;
                        xyzTableRight.Visibility = ViewStates.Gone;
                        // For BLH, forward focus from the name goes to latitude first. The left
                        // name field gets no such focus routing in this setter.
                        calcPointNameRight.NextFocusForwardId = Resource.Id.latRight;
                    }
                    else if (selectedPointTypeItemRight == Resources.GetString(Resource.String.neh))
                    {
                        blhTableRight.Visibility = ViewStates.Gone;
                        nehTableRight.Visibility = ViewStates.Visible;
                        xyzTableRight.Visibility = ViewStates.Gone;
                        calcPointNameRight.NextFocusForwardId = Resource.Id.northRight;
                    }
                    else if (selectedPointTypeItemRight == Resources.GetString(Resource.String.xyz))
                    {
                        blhTableRight.Visibility = ViewStates.Gone;
                        nehTableRight.Visibility = ViewStates.Gone;
                        xyzTableRight.Visibility = ViewStates.Visible;
                        calcPointNameRight.NextFocusForwardId = Resource.Id.xRight;
                    }
                }
            }
        }

        /// <summary>
        /// The loaded PointPoco itself is stored, and its CoordinateType is overwritten with the
        /// type chosen on the spinner. If the object is shared, for example a point taken from the
        /// job's list, that object changes as well.
        /// </summary>
        private void LoadPoint(PointPoco pointLoad, bool isLeft)
        {
            // All ten coordinate fields of the chosen side are filled from the point whatever its
            // type, so switching the point type afterwards shows the point's other stored
            // coordinates. A null point fails before any field changes, and the exception is
            // logged.
            try
            {
                if (isLeft)
                {
                    calcPointNameLeft.Text = pointLoad.Name;
                    northLeft.DistanceText = pointLoad.North.ToString(CultureInfo.InvariantCulture);
                    eastLeft.DistanceText = pointLoad.East.ToString(CultureInfo.InvariantCulture);
                    elevationLeft.DistanceText = pointLoad.Elevation.ToString(CultureInfo.InvariantCulture);
                    longLeft.AngleText = pointLoad.Longitude.ToString(CultureInfo.InvariantCulture);
                    latLeft.AngleText = pointLoad.Latitude.ToString(CultureInfo.InvariantCulture);
                    heightLeft.DistanceText = pointLoad.Height.ToString(CultureInfo.InvariantCulture);
                    xLeft.DistanceText = pointLoad.X.ToString(CultureInfo.InvariantCulture);
                    yLeft.DistanceText = pointLoad.Y.ToString(CultureInfo.InvariantCulture);
                    zLeft.DistanceText =  pointLoad.Z.ToString(CultureInfo.InvariantCulture);

                    pointLeft = pointLoad;
                    // The coordinate type comes from the spinner rather than from the loaded
                    // point, so closeness checks and offsets read the fields the user chose to
                    // enter.
                    pointLeft.CoordinateType = AtomTypeParseMethods.GetCoordinateTypeByString(Resources, SelectedPointTypeItemLeft);
                }
                else
                {
                    calcPointNameRight.Text = pointLoad.Name;
                    northRight.DistanceText = pointLoad.North.ToString(CultureInfo.InvariantCulture);
                    eastRight.DistanceText = pointLoad.East.ToString(CultureInfo.InvariantCulture);
                    elevationRight.DistanceText = pointLoad.Elevation.ToString(CultureInfo.InvariantCulture);
                    latRight.AngleText = pointLoad.Latitude.ToString(CultureInfo.InvariantCulture);
                    longRight.AngleText = pointLoad.Longitude.ToString(CultureInfo.InvariantCulture);
                    heightRight.DistanceText = pointLoad.Height.ToString(CultureInfo.InvariantCulture);
                    xRight.DistanceText = pointLoad.X.ToString(CultureInfo.InvariantCulture);
                    yRight.DistanceText = pointLoad.Y.ToString(CultureInfo.InvariantCulture);
                    zRight.DistanceText = pointLoad.Z.ToString(CultureInfo.InvariantCulture);

                    pointRight = pointLoad;
                    // The right point takes the right spinner's type, just as the left point takes
                    // the left spinner's type.
                    pointRight.CoordinateType = AtomTypeParseMethods.GetCoordinateTypeByString(Resources, SelectedPointTypeItemRight);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }


        /// <summary>
        /// This passes the current sub-type and this activity's type to the point-pair list screen.
        /// ClearTop and SingleTop reuse an existing instance of that screen.
        /// </summary>
        private void Preview(object sender, EventArgs e)
        {
            CalcPointPairParam param = new CalcPointPairParam();
            // The selected sub-type string is sent as calcType, so the receiving screen gets the
            // localized text rather than an enum value.
            param.calcType = SelectedCalcSubTypeItem;
            param.typeActivity = this.GetType();

            // The parameter is serialized to JSON under the same NavToKey that this screen reads
            // its own parameter from.
            Intent intent = new Intent(this, typeof(SiteCalibrationPointPairActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(param));
            StartActivity(intent);
        }


        private void InitReceiver()
        {
            // Listens for the CloseSiteCalibration action, so another screen can close this one by
            // broadcast.
            closeReceiver = new ActionReceiver(CloseHandler);
            var intentFilter = new IntentFilter(AtomBroadcastCode.CloseSiteCalibration);
            RegisterReceiver(closeReceiver, intentFilter);
        }

        private void CloseHandler(Context context, Intent intent)
        {
            // Any matching broadcast closes the screen, and the intent's contents are not read.
            HideAndClose();
        }


        private void LeftPointFragment_OnLoadPoint(PointPoco obj)
        {
            // A point picked in the left fragment becomes pointLeft through LoadPoint and takes
            // the left spinner's coordinate type.
            LoadPoint(obj, true);
        }

        private PointPoco LeftPointFragment_OnGetEditPoint()
        {
            // Returns the left point of the pair being edited, or null when the screen is not in
            // edit mode.
            return modifyLeft;
        }

        private void RightPointFragment_OnLoadPoint(PointPoco obj)
        {
            // A point picked in the right fragment becomes pointRight through LoadPoint and takes
            // the right spinner's coordinate type.
            LoadPoint(obj, false);
        }

        private PointPoco RightPointFragment_OnGetEditPoint()
        {
            // Returns the right point of the pair being edited, or null when the screen is not in
            // edit mode.
            return modifyRight;
        }
    }
}
