/*
 * Lets the user view and edit measure-rounds settings: face order, observation order, number of
 * rounds, whether the backsight is included, and angle and distance values. FindViews finds the
 * spinners and fields and binds the two item lists to adapters. InitFields fills those lists with
 * default choices, InitConfig overwrites them from the survey service's stored settings, and only
 * then does InitViews attach event handlers. The loaded settings object is kept in a field.
 * Pressing OK writes the edited values into it, or into a new one if none was stored, saves it
 * through the survey service and closes with an OK result.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Trimble.Ems.Cross;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    [Activity(Label = "MeasureRoundsSettingsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class MeasureRoundsSettingsActivity : AtomBaseActivity
    {
        protected Spinner faceOrder;
        protected Spinner observationOrder;
        protected RangeEditText numberOfRounds;
        protected CheckBox backsightIncluded;
        protected AngleEditText twoC;
        protected AngleEditText twoCDiscrepancy;
        protected AngleEditText angleOffsetBetweenRounds;
        protected DistanceEditText DistanceOffsetInRound;
        protected DistanceEditText DistanceOffsetBetweenRounds;
        protected Button ok;

        /// <summary>
        /// These lists back the spinner adapters built in FindViews. They must be changed through
        /// CollectionViewAdd/CollectionViewClear with the matching adapter so the spinner stays in
        /// step with the list.
        /// </summary>
        public List<string> FaceOrderItems { get; set; } = new List<string>();
        private ArrayAdapter<string> faceOrderAdapter;
        public List<string> ObservationOrderItems { get; set; } = new List<string>();
        private ArrayAdapter<string> observationOrderAdapter;

        /// <summary>
        /// Holds the settings loaded in InitConfig. OKHandler edits this same instance and saves it
        /// back, or creates one when nothing was loaded.
        /// </summary>
        private MeasureRoundsSettings measureRoundsSettings;
        /// <summary>
        /// Read from the intent in InitializeHandler; FindOK uses its IsOn flag.
        /// </summary>
        private MeasureRoundsSettingsParam paramMeasureRounds;

        private string selectedFaceOrderItem;

        public string SelectedFaceOrderItem
        {
            get { return selectedFaceOrderItem; }
            set
            {
                // The backing field changes only when the spinner accepts the index found for the
                // value. For a string not in FaceOrderItems the setter does nothing as far as this
                // code shows.
                if (faceOrder.SetSpinnerSelection(FaceOrderItems.GetConstIndex(value)))
                {
                    selectedFaceOrderItem = value;

                    // Direct 1:1 and Alternate 2:1 hide the whole observation-order row (the
                    // spinner's parent), and Reverse 1:1 shows it. Any other string leaves the
                    // row's visibility as it was.
                    if (SelectedFaceOrderItem == Resources.GetString(Resource.String.CommonStrings_FaceOptions_FaceDirect11) ||
                            SelectedFaceOrderItem == Resources.GetString(Resource.String.CommonStrings_FaceOptions_FaceAlternate21))
                    {
                        ((View)observationOrder.Parent).Visibility = ViewStates.Gone;
                    }
                    else if (SelectedFaceOrderItem == Resources.GetString(Resource.String.CommonStrings_FaceOptions_FaceReverse11))
                    {
                        ((View)observationOrder.Parent).Visibility = ViewStates.Visible;
                    }
                }
            }
        }

        private string selectedObservationOrderItem;

        public string SelectedObservationOrderItem
        {
            get { return selectedObservationOrderItem; }
            set
            {
                // As with face order, the stored selection follows the spinner only when
                // SetSpinnerSelection reports success.
                if (observationOrder.SetSpinnerSelection(ObservationOrderItems.GetConstIndex(value)))
                {
                    selectedObservationOrderItem = value;
                }
            }
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.MeasureRoundsSettingsLayout);
        }

        protected override void Initialize()
        {
            // The navigation parameter must be read before base.Initialize, because FindOK
            // dereferences paramMeasureRounds.
            InitializeHandler();
            base.Initialize();
        }

        /// <summary>
        /// Virtual so a subclass can read a different parameter or set another title; any override
        /// must still set paramMeasureRounds before FindOK runs.
        /// </summary>
        protected virtual void InitializeHandler()
        {
            paramMeasureRounds = JsonConvert.DeserializeObject<MeasureRoundsSettingsParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            if (ActionBar != null)
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.CommonStrings_MeasuredRoundSettingsLabel), PlateauService.jobService.ActiveJob);
        }

        protected override void DestroyEvents()
        {
            // Each handler is removed only if its view was found, so teardown works even if
            // FindViews never completed.
            if (faceOrder != null)
                faceOrder.ItemSelected -= FaceOrder_ItemSelected;
            if (observationOrder != null)
                observationOrder.ItemSelected -= ObservationOrder_ItemSelected;
            if (ok != null)
                ok.Click -= Ok_Click;
        }

        protected override void DestroyObjects()
        {
            // Disposes both spinner adapters created in FindViews.
            faceOrderAdapter.DisposeAdapter();
            observationOrderAdapter.DisposeAdapter();
        }

        protected override void FindViews()
        {
            faceOrder = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.FaceOrder);
            // The adapter wraps the FaceOrderItems list, which is still empty here; InitFields
            // fills it.
            faceOrderAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerTextLayout, FaceOrderItems);
            faceOrderAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropdownTextLayout);
            faceOrder.Adapter = faceOrderAdapter;
            observationOrder = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.ObservationOrder);
            observationOrderAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerTextLayout, ObservationOrderItems);
            observationOrderAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropdownTextLayout);
            observationOrder.Adapter = observationOrderAdapter;
            numberOfRounds = BaseViewMethods.FindViewById<RangeEditText>(viewList, this, Resource.Id.NumberOfRounds);
            backsightIncluded = BaseViewMethods.FindViewById<CheckBox>(viewList, this, Resource.Id.BacksightIncluded);
            twoC = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.Twoc);
            twoCDiscrepancy = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.TwocDiscrepancy);
            DistanceOffsetInRound = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.SDOffsetInRound);
            angleOffsetBetweenRounds = BaseViewMethods.FindViewById<AngleEditText>(viewList, this, Resource.Id.AngleOffsetBetweenRounds);
            DistanceOffsetBetweenRounds = BaseViewMethods.FindViewById<DistanceEditText>(viewList, this, Resource.Id.SDOffsetBetweenRounds);
            // FindOK is split out and virtual so subclasses can change how the OK button is found
            // or enabled.
            FindOK();
        }

        protected virtual void FindOK()
        {
            ok = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.OK);
            // OK is disabled while the parameter's IsOn flag is set, so the settings cannot be
            // saved from this screen in that state.
            ok.Enabled = !paramMeasureRounds.IsOn;
        }

        protected override void InitFields()
        {
            // Clearing first keeps the three face options from being doubled if InitFields runs
            // again.
            FaceOrderItems.CollectionViewClear(faceOrderAdapter);
            FaceOrderItems.CollectionViewAdd(faceOrderAdapter, Resources.GetString(Resource.String.CommonStrings_FaceOptions_FaceDirect11));
            FaceOrderItems.CollectionViewAdd(faceOrderAdapter, Resources.GetString(Resource.String.CommonStrings_FaceOptions_FaceReverse11));
            FaceOrderItems.CollectionViewAdd(faceOrderAdapter, Resources.GetString(Resource.String.CommonStrings_FaceOptions_FaceAlternate21));
            // The default is index 0, Direct 1:1. Through the property setter this also hides the
            // observation-order row until another face order is chosen.
            SelectedFaceOrderItem = FaceOrderItems[0];
            ObservationOrderItems.CollectionViewClear(observationOrderAdapter);
            ObservationOrderItems.CollectionViewAdd(observationOrderAdapter, Resources.GetString(Resource.String.CommonStrings_ObservationOptions_BSFSFSBS));
            ObservationOrderItems.CollectionViewAdd(observationOrderAdapter, Resources.GetString(Resource.String.CommonStrings_ObservationOptions_FSBSBSFS));
            SelectedObservationOrderItem = ObservationOrderItems[0];
        }

        protected override void InitConfig()
        {
            try
            {
                // Stored settings replace the defaults from InitFields. When none exist (null),
                // the defaults stay as they are.
                measureRoundsSettings = PlateauService.surveyService.GetMeasureRoundsSettings();
                if (measureRoundsSettings != null)
                {
                    // Stored enum values are turned back into the same localized strings the
                    // spinners show, so the property setters can find their index.
                    SelectedFaceOrderItem = AtomTypeParseMethods.GetFaceOrderMeasureRoundsString(Resources, measureRoundsSettings.FaceOrder);
                    SelectedObservationOrderItem = AtomTypeParseMethods.GetObervationOrderString(Resources, measureRoundsSettings.ObervationOrder);
                    // Numbers are written with the invariant culture. A round count of 3 becomes
                    // "3", and an offset of 0.5 becomes "0.5" whatever the device locale.
                    numberOfRounds.RangeText = measureRoundsSettings.NumberOfRounds.ToString(CultureInfo.InvariantCulture);
                    backsightIncluded.Checked = measureRoundsSettings.BacksightIncluded;
                    twoC.AngleText = measureRoundsSettings.Twoc.ToString(CultureInfo.InvariantCulture);
                    twoCDiscrepancy.AngleText = measureRoundsSettings.TwoCDiscrepancy.ToString(CultureInfo.InvariantCulture);
                    angleOffsetBetweenRounds.AngleText = measureRoundsSettings.AngleOffsetBetweenRounds.ToString(CultureInfo.InvariantCulture);
                    DistanceOffsetInRound.DistanceText = measureRoundsSettings.SDOffsetInRounds.ToString(CultureInfo.InvariantCulture);
                    DistanceOffsetBetweenRounds.DistanceText = measureRoundsSettings.SDOffsetBetweenRounds.ToString(CultureInfo.InvariantCulture);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed. Fields assigned before the exception keep
                // their stored values, and the rest keep their defaults.
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            // Handlers are attached only after InitFields and InitConfig have set the selections,
            // so those programmatic changes do not reach these handlers.
            faceOrder.ItemSelected += FaceOrder_ItemSelected;
            observationOrder.ItemSelected += ObservationOrder_ItemSelected;
            ok.Click += Ok_Click;
        }

        private void ObservationOrder_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The event is acted on only when the position differs from the spinner's Tag.
                // Then the chosen item is pushed through the property setter.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedObservationOrderItem = ObservationOrderItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                // Errors in the handler are logged and not rethrown, so a bad event leaves the
                // previous selection in place.
                this.Logger().Error(ex.ToString());
            }
        }

        private void FaceOrder_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Like the observation handler, except that going through SelectedFaceOrderItem
                // also updates the visibility of the observation-order row.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedFaceOrderItem = FaceOrderItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void Ok_Click(object sender, EventArgs e)
        {
            try
            {
                // The order matters. The settings are saved first, and the OK result and close
                // happen only if saving did not throw. On an exception the error is logged and the
                // screen stays open with no result set.
                OKHandler();
                SetResult(Result.Ok);
                Close();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// Virtual so a subclass can change what is saved. The base version turns every control
        /// back into a settings value and stores the object.
        /// </summary>
        protected virtual void OKHandler()
        {
            // If InitConfig found no stored settings, a fresh object is filled and saved instead.
            if (measureRoundsSettings == null)
                measureRoundsSettings = new MeasureRoundsSettings();
            // The spinner strings are mapped back to their enum values by AtomTypeParseMethods,
            // the reverse of the mapping used in InitConfig.
            measureRoundsSettings.FaceOrder = AtomTypeParseMethods.GetFaceOrderMeasureRoundsType(Resources, SelectedFaceOrderItem);
            measureRoundsSettings.ObervationOrder = AtomTypeParseMethods.GetObervationOrderType(Resources, SelectedObservationOrderItem);
            // Text fields are parsed with ValueParseMethods. A round-count text of "4" gives 4,
            // and a distance text of "0.25" gives 0.25.
            measureRoundsSettings.NumberOfRounds = ValueParseMethods.IntParse(numberOfRounds.RangeText);
            measureRoundsSettings.BacksightIncluded = backsightIncluded.Checked;
            measureRoundsSettings.Twoc = ValueParseMethods.DoubleParse(twoC.AngleText);
            measureRoundsSettings.TwoCDiscrepancy = ValueParseMethods.DoubleParse(twoCDiscrepancy.AngleText);
            measureRoundsSettings.AngleOffsetBetweenRounds = ValueParseMethods.DoubleParse(angleOffsetBetweenRounds.AngleText);
            measureRoundsSettings.SDOffsetInRounds = ValueParseMethods.DoubleParse(DistanceOffsetInRound.DistanceText);
            measureRoundsSettings.SDOffsetBetweenRounds = ValueParseMethods.DoubleParse(DistanceOffsetBetweenRounds.DistanceText);
            // The edited object is handed back to the survey service, where a later InitConfig
            // will read it again.
            PlateauService.surveyService.SetMeasureRoundsSettings(measureRoundsSettings);
        }
    }
}
