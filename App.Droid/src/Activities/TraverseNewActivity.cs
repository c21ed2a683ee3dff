/*
 * Creates a new traverse in the active job from a type, a name, four picked points and the
 * inherited correction fields. Initialize reads TraverseNewParam from the intent JSON, and
 * InitFields fills the type spinner. InitConfig loads the job, its station setup, existing
 * traverses and the ppm parameters, then calls ConfigCorrections and mounts one GetElementFragment
 * per point, whose OnLoadPoint stores the point and shows its name. Ok_Click validates the inputs,
 * builds a TraversePoco with the correction values and ppmValue, saves it through the job service,
 * opens TraverseActivity unless param.fromDefine is set, and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "TraverseNewActivity"
    , ScreenOrientation = ScreenOrientation.Portrait
    , ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenLayout
    , Icon = "@drawable/ic_action_atom")]
    public class TraverseNewActivity : OpticalCorrectionActivity
    {
        private Spinner traverseType;
        private EditText traverseName;
        private TextView startPointName;
        private TextView startPointBacksightName;
        private TextView endPointName;
        private TextView endPointForesightName;
        private Button ok;

        /// <summary>
        /// Backing list for traverseTypeAdapter; InitFields changes it only through helpers that
        /// also take the adapter, and its indices match spinner positions.
        /// </summary>
        private List<string> traverseTypeItems = new List<string>();
        public List<string> TraverseTypeItems
        {
            get
            {
                return this.traverseTypeItems;
            }
            set
            {
                this.traverseTypeItems = value;
            }
        }
        /// <summary>
        /// Built in FindViews over TraverseTypeItems and disposed in DestroyObjects.
        /// </summary>
        private ArrayAdapter<string> traverseTypeAdapter;

        /// <summary>
        /// Active job from InitConfig; when it is null, InitConfig loads nothing else and no point
        /// pickers are mounted.
        /// </summary>
        private JobPoco jobPoco;
        private OpticalStation stationSetup;
        /// <summary>
        /// Existing traverses, used only for the duplicate-name check in Ok_Click.
        /// </summary>
        private IEnumerable<TraversePoco> traverseList;
        /// <summary>
        /// Filled by GetPpmCorrectionParameter, handed to the base ppm calculation through the
        /// overrides, and saved with the traverse.
        /// </summary>
        private double carrierWaveLength;
        private double reflectiveIndex;
        /// <summary>
        /// Set by the picker callbacks. Switching the traverse type only hides rows, so end points
        /// picked earlier stay set and are saved.
        /// </summary>
        private PointPoco startPoint;
        private PointPoco startPointBacksight;
        private PointPoco endPoint;
        private PointPoco endPointForesight;
        /// <summary>
        /// Navigation parameters from the intent; fromDefine decides in Ok_Click whether
        /// TraverseActivity is opened.
        /// </summary>
        private TraverseNewParam param;

        /// <summary>
        /// Each container hosts the picker fragment declared after it; both stay null when the
        /// layout lacks the container.
        /// </summary>
        private FrameLayout startPointContainer;
        private GetElementFragment startPointFragment;
        private FrameLayout startPointBacksightContainer;
        private GetElementFragment startPointBacksightFragment;
        private FrameLayout endPointContainer;
        private GetElementFragment endPointFragment;
        private FrameLayout endPointForesightContainer;
        private GetElementFragment endPointForesightFragment;


        /// <summary>
        /// Holds the localized display string rather than a type value; comparisons use resource
        /// strings, and AtomTypeParseMethods maps it back when saving.
        /// </summary>
        private string selectedTraverseTypeItem;

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.measure_traverse_new);
        }

        protected override void Initialize()
        {
            param = JsonConvert.DeserializeObject<TraverseNewParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            // ActionBar can be null, so the title is set only when one exists.
            if (ActionBar != null) ActionBar.SetTitle(Resources.GetString(Resource.String.traverse_add_traverse), PlateauService.jobService.ActiveJob);
            base.Initialize();
        }

        /// <summary>
        /// Removes the picker callbacks and the spinner and button handlers, then lets the base
        /// detach the temperature, pressure and refraction handlers.
        /// </summary>
        protected override void DestroyEvents()
        {
            if (startPointFragment != null)
            {
                startPointFragment.OnLoadPoint -= StartPointFragment_OnLoadPoint;
            }
            if (startPointBacksightFragment != null)
            {
                startPointBacksightFragment.OnLoadPoint -= StartPointBacksightFragment_OnLoadPoint;
            }
            if (endPointFragment != null)
            {
                endPointFragment.OnLoadPoint -= EndPointFragment_OnLoadPoint;
            }
            if (endPointForesightFragment != null)
            {
                endPointForesightFragment.OnLoadPoint -= EndPointForesightFragment_OnLoadPoint;
            }


            if (traverseType != null)
            {
                traverseType.ItemSelected -= TraverseType_ItemSelected;
            }
            if (ok != null)
            {
                ok.Click -= Ok_Click;
            }
            base.DestroyEvents();
        }

        /// <summary>
        /// Disposes the adapter built in FindViews before the base cleanup.
        /// </summary>
        protected override void DestroyObjects()
        {
            if (traverseTypeAdapter != null)
            {
                traverseTypeAdapter.Dispose();
            }
            base.DestroyObjects();
        }

        protected override void FindViews()
        {
            // The base lookup runs first so the inherited correction views are found along with
            // these.
            base.FindViews();
            traverseType = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.traverseType);
            // The adapter wraps the same list instance InitFields fills later, so items added
            // there appear in the spinner.
            traverseTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.right_align_spiiner_text_layout, TraverseTypeItems);
            traverseTypeAdapter.SetDropDownViewResource(Resource.Layout.right_align_spiiner_layout);
            traverseType.Adapter = traverseTypeAdapter;
            traverseName = BaseViewMethods.FindViewById<EditText>(viewList, this, Resource.Id.traverseName);
            startPointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.startPointName);
            startPointBacksightName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.startPointBacksightName);
            endPointName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.endPointName);
            endPointForesightName = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.endPointForesightName);
            ok = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.ok);
        }

        protected override void InitFields()
        {
            // Clearing first keeps repeated calls from duplicating entries; the add order, open,
            // closed, connecting, fixes the spinner positions.
            BaseCollectionMethods.CollectionViewClear(TraverseTypeItems, traverseTypeAdapter);
            BaseCollectionMethods.CollectionViewAdd(TraverseTypeItems, traverseTypeAdapter, Resources.GetString(Resource.String.traverse_open_traverse));
            BaseCollectionMethods.CollectionViewAdd(TraverseTypeItems, traverseTypeAdapter, Resources.GetString(Resource.String.traverse_closed_traverse));
            BaseCollectionMethods.CollectionViewAdd(TraverseTypeItems, traverseTypeAdapter, Resources.GetString(Resource.String.traverse_connecting_traverse));
            // Assigning through the property also moves the spinner to position 0 and, since that
            // item is the open traverse, hides the end point rows.
            SelectedTraverseTypeItem = TraverseTypeItems[0];
        }

        protected override void InitConfig()
        {
            // Order matters: the station setup and ppm parameters must be set before
            // ConfigCorrections, because its overridden getters return these fields. An exception
            // is only logged, leaving every step after the failing one undone.
            try
            {
                jobPoco = PlateauService.jobService.GetActiveJob();
                if (jobPoco != null)
                {
                    stationSetup = PlateauService.jobService.GetStationSetup(jobPoco);
                    traverseList = PlateauService.jobService.ListTraverses(jobPoco, AtomMiscMethods.IsDataOrderDesending());
                    PlateauService.totalStationService.GetPpmCorrectionParameter(out carrierWaveLength, out reflectiveIndex);
                    ConfigCorrections();
                    InitGetElementFragmentStartPoint();
                    InitGetElementFragmentStartPointBacksight();
                    InitGetElementFragmentEndPoint();
                    InitGetElementFragmentEndPointForesight();
                }
            }
            catch (Exception exception)
            {
                Log.Logger<TraverseNewActivity>(this).Error(exception.ToString());
            }
        }

        /// <summary>
        /// Mounts a point picker for the active job in startPointContainer, replacing anything
        /// already there. Without that container no fragment is made and startPointFragment stays
        /// null, which DestroyEvents allows for. The next three Init methods repeat this for their
        /// own container, field and handler.
        /// </summary>
        private void InitGetElementFragmentStartPoint()
        {
            startPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.startPointContainer);
            if (startPointContainer != null)
            {
                startPointFragment = new GetElementFragment();
                startPointFragment.JobPoco = jobPoco;
                startPointFragment.ElementType = AtomElementType.Point;
                startPointFragment.IsHorizontal = false;
                startPointFragment.MeasureVisibility = false;
                startPointFragment.OnLoadPoint += StartPointFragment_OnLoadPoint;
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.startPointContainer, startPointFragment);
                // Commit schedules the transaction, so the fragment is attached after this method
                // returns rather than during it.
                transaction.Commit();
            }
        }

        private void InitGetElementFragmentStartPointBacksight()
        {
            startPointBacksightContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.startPointBacksightContainer);
            // Same pattern as the start point picker; a missing container leaves
            // startPointBacksightFragment null.
            if (startPointBacksightContainer != null)
            {
                startPointBacksightFragment = new GetElementFragment();
                startPointBacksightFragment.JobPoco = jobPoco;
                startPointBacksightFragment.ElementType = AtomElementType.Point;
                startPointBacksightFragment.IsHorizontal = false;
                startPointBacksightFragment.MeasureVisibility = false;
                startPointBacksightFragment.OnLoadPoint += StartPointBacksightFragment_OnLoadPoint;
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.startPointBacksightContainer, startPointBacksightFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// This picker fills endPoint, which Ok_Click requires only for a connecting traverse.
        /// </summary>
        private void InitGetElementFragmentEndPoint()
        {
            endPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.endPointContainer);
            // A missing container leaves endPointFragment null and the end point unset.
            if (endPointContainer != null)
            {
                endPointFragment = new GetElementFragment();
                endPointFragment.JobPoco = jobPoco;
                endPointFragment.ElementType = AtomElementType.Point;
                endPointFragment.IsHorizontal = false;
                endPointFragment.MeasureVisibility = false;
                endPointFragment.OnLoadPoint += EndPointFragment_OnLoadPoint;
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.endPointContainer, endPointFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// This picker fills endPointForesight, which Ok_Click requires only for a connecting traverse.
        /// </summary>
        private void InitGetElementFragmentEndPointForesight()
        {
            endPointForesightContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.endPointForesightContainer);
            // A missing container leaves endPointForesightFragment null and the foresight unset.
            if (endPointForesightContainer != null)
            {
                endPointForesightFragment = new GetElementFragment();
                endPointForesightFragment.JobPoco = jobPoco;
                endPointForesightFragment.ElementType = AtomElementType.Point;
                endPointForesightFragment.IsHorizontal = false;
                endPointForesightFragment.MeasureVisibility = false;
                endPointForesightFragment.OnLoadPoint += EndPointForesightFragment_OnLoadPoint;
                FragmentTransaction transaction = FragmentManager.BeginTransaction();
                transaction.Replace(Resource.Id.endPointForesightContainer, endPointForesightFragment);
                transaction.Commit();
            }
        }

        /// <summary>
        /// These overrides give the base class the values InitConfig loaded; before it runs they
        /// return null and zero.
        /// </summary>
        protected override OpticalStation GetStationSetup()
        {
            return stationSetup;
        }

        protected override double GetCarrierWaveLength()
        {
            return carrierWaveLength;
        }

        protected override double GetReflectiveIndex()
        {
            return reflectiveIndex;
        }

        protected override void InitViews()
        {
            // Spinner and button handlers are attached here, then the base attaches the correction
            // handlers.
            traverseType.ItemSelected += TraverseType_ItemSelected;
            ok.Click += Ok_Click;
            base.InitViews();
        }

        /// <summary>
        /// The checks run in a fixed order, and the first one that fails shows its own message and
        /// stops. The order is: trial traverse limit, empty name, duplicate name, correction
        /// fields, end points (connecting traverse only), then start points.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            try
            {
                // The keyboard is hidden before any check, so it is gone even when a check stops
                // the save.
                BaseMiscMethods.HideKeyboard(this, this.CurrentFocus);
                if (AtomTrialMethods.IsTraverseNumberExceed(this, jobPoco)) return;
                if (BaseValidateMethods.IsInputEmptyOrOnlySpacePopup(this, traverseName.Text, Resource.String.traverse_has_no_name)) return;
                // The typed name is compared against the names of every traverse in traverseList.
                if (BaseValidateMethods.isInputExist(this, traverseName.Text, traverseList.Select(t => t.Name).ToList(), true)) return;
                if (!IsCorrectionParameterCompleted()) return;
                // End point and foresight are required only for a connecting traverse. For open and
                // closed traverses they are saved as whatever is set, possibly null.
                if (SelectedTraverseTypeItem == Resources.GetString(Resource.String.traverse_connecting_traverse))
                {
                    if (endPoint == null || endPointForesight == null)
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.traverse_no_end_point);
                        return;
                    }
                }
                // Start point and backsight are required for every type; a point whose load threw
                // is null here and stops the save.
                if (startPoint == null || startPointBacksight == null)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.traverse_no_start_point);
                    return;
                }
                TraversePoco traverse = new TraversePoco();
                traverse.Name = traverseName.Text;
                // The stored display string is mapped back to its TraverseType value here.
                traverse.TraverseType = AtomTypeParseMethods.GetTraverseType(Resources, SelectedTraverseTypeItem);
                traverse.StartPoint = startPoint;
                traverse.StartPointBacksight = startPointBacksight;
                traverse.EndPoint = endPoint;
                traverse.EndPointForesight = endPointForesight;

                // Temperature and pressure are saved as typed, without the millibar step used for
                // ppm, matching the units ConfigCorrections reads from StationCorrections.
                traverse.StationCorrections.Temperature = ValueParseMethods.DoubleParse(temperature.TemperatureText);
                traverse.StationCorrections.Pressure = ValueParseMethods.DoubleParse(pressure.PressureText);
                traverse.StationCorrections.UseRefraction = refractionCheck.Checked;
                // Refraction is parsed even when UseRefraction is false; the field then holds
                // whatever text it kept when unchecked.
                traverse.StationCorrections.Refraction = ValueParseMethods.DoubleParse(refractionValue.Text);
                traverse.StationCorrections.UseCurvature = curvatureCheck.Checked;
                traverse.StationCorrections.ReflectiveIndex = reflectiveIndex;
                traverse.StationCorrections.CarrierWaveLength = carrierWaveLength;
                // PPM is the last value computed by CalcPpm or ConfigCorrections; it is not
                // recomputed from the fields here.
                traverse.StationCorrections.PPM = ppmValue;

                // Append returns a new sequence, so the field is reassigned to one that includes
                // the new traverse.
                traverseList = traverseList.Append(traverse);
                PlateauService.jobService.CreateTraverse(traverse, jobPoco);
                // When fromDefine is false the new traverse opens in TraverseActivity; ClearTop
                // with SingleTop brings an existing instance forward with this intent instead of
                // stacking another.
                if (!param.fromDefine)
                {
                    Intent intent = new Intent(this, typeof(TraverseActivity));
                    intent.PutExtra(ConstValue.NavToKey, JsonConvert.SerializeObject(new TraverseParam { poco = traverse, index = int.MaxValue, typeActivity = GetType() }));
                    intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
                    this.StartActivity(intent);
                }
                // The toast and Close run on both paths, so this screen closes whether or not
                // TraverseActivity was started.
                BasePopupMethods.ToastShow(this, Resource.String.popup_new_traverse_created, ToastLength.Short);
                this.Close();
            }
            catch (Exception exception)
            {
                // Any exception during validation, saving or navigation shows the generic failure
                // alert and is logged.
                BasePopupMethods.AlertOK(this, Resource.String.popup_new_traverse_creation_failed);
                Log.Logger<TraverseNewActivity>(this).Error(exception.ToString());
            }
        }

        private void TraverseType_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selection changes only when the spinner's Tag differs from the chosen
                // position; the setter then re-selects that position and updates row visibility.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    this.SelectedTraverseTypeItem = TraverseTypeItems[e.Position];
                }
            }
            catch (Exception exception)
            {
                Log.Logger<TraverseNewActivity>(this).Error(exception.ToString());
            }
        }

        /// <summary>
        /// The setter accepts a value only if the spinner can select it. Otherwise the stored
        /// selection and row visibility are left unchanged. The end point and foresight rows are
        /// shown only for a connecting traverse; their parent rows are hidden, not only the labels.
        /// </summary>
        public string SelectedTraverseTypeItem
        {
            get { return selectedTraverseTypeItem; }
            set
            {
                if (BaseViewMethods.SetSpinnerSelection(traverseType, BaseCollectionMethods.GetConstIndex(TraverseTypeItems, value)))
                {
                    selectedTraverseTypeItem = value;
                    if (selectedTraverseTypeItem == Resources.GetString(Resource.String.traverse_connecting_traverse))
                    {
                        ((View)endPointName.Parent).Visibility = ViewStates.Visible;
                        ((View)endPointForesightName.Parent).Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        ((View)endPointName.Parent).Visibility = ViewStates.Gone;
                        ((View)endPointForesightName.Parent).Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        /// <summary>
        /// Each picker callback only forwards the point to its Load method.
        /// </summary>
        private void StartPointFragment_OnLoadPoint(PointPoco obj)
        {
            LoadStartPoint(obj);
        }

        private void StartPointBacksightFragment_OnLoadPoint(PointPoco obj)
        {
            LoadStartPointBacksight(obj);
        }

        private void EndPointFragment_OnLoadPoint(PointPoco obj)
        {
            LoadEndPoint(obj);
        }

        private void EndPointForesightFragment_OnLoadPoint(PointPoco obj)
        {
            LoadEndPointForesight(obj);
        }

        /// <summary>
        /// Stores the picked point and shows its name; the three Load methods below do the same for
        /// their own field and label. A null point still clears startPoint, then reading Name
        /// throws and is logged, so the label keeps the old name while Ok_Click sees no start
        /// point.
        /// </summary>
        private void LoadStartPoint(PointPoco pointLoad)
        {
            try
            {
                startPoint = pointLoad;
                startPointName.Text = pointLoad.Name;
            }
            catch (Exception exception)
            {
                Log.Logger<TraverseNewActivity>(this).Error(exception.ToString());
            }
        }

        private void LoadStartPointBacksight(PointPoco pointLoad)
        {
            try
            {
                startPointBacksight = pointLoad;
                startPointBacksightName.Text = pointLoad.Name;
            }
            catch (Exception exception)
            {
                Log.Logger<TraverseNewActivity>(this).Error(exception.ToString());
            }
        }

        private void LoadEndPoint(PointPoco pointLoad)
        {
            try
            {
                endPoint = pointLoad;
                endPointName.Text = pointLoad.Name;
            }
            catch (Exception exception)
            {
                Log.Logger<TraverseNewActivity>(this).Error(exception.ToString());
            }
        }

        private void LoadEndPointForesight(PointPoco pointLoad)
        {
            try
            {
                endPointForesight = pointLoad;
                endPointForesightName.Text = pointLoad.Name;
            }
            catch (Exception exception)
            {
                Log.Logger<TraverseNewActivity>(this).Error(exception.ToString());
            }
        }
    }
}
