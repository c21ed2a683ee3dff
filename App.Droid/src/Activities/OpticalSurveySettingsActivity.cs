/*
 * Lets the user pick a face order and a stakeout perspective from two localized spinners and saves
 * them as the optical survey settings through the survey service. Initialize reads the navigation
 * parameter and sets the title, then hands over to the base initialization. The other overrides
 * build the spinners, fill their lists with defaults, replace those from stored settings and
 * attach the events. Each choice is held as display text in a property whose setter also moves the
 * spinner. OK maps that text back to enum values, saves them and closes with an OK result, and
 * failures while loading, selecting or saving are logged.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Activities;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Text;
using Trimble.Ems.Cross;
using Android.Widget;
using Android.Util;
using Android.Views;

namespace App.Droid.Activities
{
    /// <summary>
    /// Portrait is fixed, and the listed configuration changes, including locale and orientation,
    /// are handled by the running activity instead of recreating it.
    /// </summary>
    [Activity(Label = "OpticalSurveySettingsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Locale | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.LayoutDirection)]
    public class OpticalSurveySettingsActivity : AtomBaseActivity
    {

        private Spinner faceOrder;
        private Spinner stakeoutPerspective;

        private Button ok;

        /// <summary>
        /// Both item lists are public and are the same list objects their adapters display, so the
        /// adapter must be passed to every edit.
        /// </summary>
        public List<string> FaceOrderItems { get; set; } = new List<string>();
        private ArrayAdapter<string> faceOrderAdapter;
        public List<string> StakeoutPerspectiveItems { get; set; } = new List<string>();
        private ArrayAdapter<string> stakeoutPerspectiveAdapter;

        /// <summary>
        /// Loaded in InitConfig and reused on OK, so any stored fields this screen does not edit
        /// keep their values when it is saved back.
        /// </summary>
        private OpticalSurveySettings opticalSurveySettings;

        /// <summary>
        /// Parsed from the navigation extra; only its isStakeout flag is read here.
        /// </summary>
        private OpticalSurveySettingsParam param;

        private string selectedFaceOrderItem;

        /// <summary>
        /// selectedFaceOrderItem changes only when SetSpinnerSelection reports success for the
        /// index GetConstIndex finds, so the getter and the shown row move together.
        /// </summary>
        public string SelectedFaceOrderItem
        {
            get { return selectedFaceOrderItem; }
            set
            {
                if (faceOrder.SetSpinnerSelection(FaceOrderItems.GetConstIndex(value)))
                {
                    selectedFaceOrderItem = value;
                }
            }
        }

        private string selectedStakeoutPerspectiveItem;

        /// <summary>
        /// Same rule as the face order setter, checked against StakeoutPerspectiveItems; no other
        /// row depends on this choice.
        /// </summary>
        public string SelectedStakeoutPerspectiveItem
        {
            get { return selectedStakeoutPerspectiveItem; }
            set
            {
                if (stakeoutPerspective.SetSpinnerSelection(StakeoutPerspectiveItems.GetConstIndex(value)))
                {
                    selectedStakeoutPerspectiveItem = value;
                }
            }
        }

        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.OpticalSurveySettings);
        }

        protected override void Initialize()
        {
            // Parsed before base initialization because FindViews reads isStakeout.
            param = JsonConvert.DeserializeObject<OpticalSurveySettingsParam>(Intent.GetStringExtra(ConstValue.NavToKey));
            if (ActionBar != null)
            {
                AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.CommonStrings_SettingsOpticalSurveyLabel), PlateauService.jobService.ActiveJob);
            }
            base.Initialize();
        }
        protected override void DestroyEvents()
        {
           
        }

        protected override void DestroyObjects()
        {
            faceOrderAdapter.DisposeAdapter();
        }

        /// <summary>
        /// Each adapter is built over its public item list before the lists are filled, so
        /// InitFields must edit those lists through CollectionViewAdd and CollectionViewClear with
        /// the matching adapter.
        /// </summary>
        protected override void FindViews()
        {
            faceOrder = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.FaceOrder);
            faceOrderAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerTextLayout, FaceOrderItems);
            faceOrderAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropdownTextLayout);
            faceOrder.Adapter = faceOrderAdapter;

            stakeoutPerspective = BaseViewMethods.FindViewById<Spinner>(viewList, this, Resource.Id.StakeoutPerspective);
            stakeoutPerspectiveAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerTextLayout, StakeoutPerspectiveItems);
            stakeoutPerspectiveAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropdownTextLayout);
            stakeoutPerspective.Adapter = stakeoutPerspectiveAdapter;

            // The stakeout perspective row is hidden unless the screen was opened for stakeout.
            // Its value is still initialized and saved either way.
            if (!param.isStakeout)
            {
                ((View)stakeoutPerspective.Parent).Visibility = ViewStates.Gone;
            }

            // The OK click handler is attached in InitViews, not here.
            ok = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.OK);
        }

        protected override void InitFields()
        {
            // The list is cleared first so that a repeated call does not duplicate entries. The
            // items must be present before the selection is set, because the setter only accepts
            // indexes the spinner can show.
            FaceOrderItems.CollectionViewClear(faceOrderAdapter);
            // The face order list has two entries, so index 0 selects FaceDirect11 and index 1
            // selects FaceDirect.
            FaceOrderItems.CollectionViewAdd(faceOrderAdapter, Resources.GetString(Resource.String.CommonStrings_FaceOptions_FaceDirect11));
            FaceOrderItems.CollectionViewAdd(faceOrderAdapter, Resources.GetString(Resource.String.CommonStrings_FaceOptions_FaceDirect));
            // These are the defaults. InitConfig replaces them when stored optical settings exist.
            SelectedFaceOrderItem = FaceOrderItems[0];

            StakeoutPerspectiveItems.CollectionViewClear(stakeoutPerspectiveAdapter);
            StakeoutPerspectiveItems.CollectionViewAdd(stakeoutPerspectiveAdapter, Resources.GetString(Resource.String.CommonStrings_StakeoutpointPerspectiveOptions_AddressPoint));
            StakeoutPerspectiveItems.CollectionViewAdd(stakeoutPerspectiveAdapter, Resources.GetString(Resource.String.CommonStrings_StakeoutpointPerspectiveOptions_StakeoutPoint));
            SelectedStakeoutPerspectiveItem = StakeoutPerspectiveItems[0];
        }

        /// <summary>
        /// If the service returns null, the defaults chosen in InitFields stay in place.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                opticalSurveySettings = PlateauService.surveyService.GetOpticalSurveySettings();
                if (opticalSurveySettings != null)
                {
                    // Stored enum values are mapped to the localized spinner text; an unmatched
                    // string leaves the default selected.
                    SelectedFaceOrderItem = AtomTypeParseMethods.GetFaceOrderSurveyString(Resources, opticalSurveySettings.FaceOrder);
                    // If this mapping throws after the face order line succeeded, the stored face
                    // order is shown with the default perspective, and the exception is only
                    // logged.
                    SelectedStakeoutPerspectiveItem = AtomTypeParseMethods.GetStakeoutPerspectiveString(Resources, opticalSurveySettings.StakeoutPerspective);
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            faceOrder.ItemSelected += FaceOrder_ItemSelected;
            stakeoutPerspective.ItemSelected += StakeoutPerspective_ItemSelected;
            ok.Click += Ok_Click;
        }

        /// <summary>
        /// e.Position indexes StakeoutPerspectiveItems directly, which matches because the adapter
        /// shows that list in the same order.
        /// </summary>
        private void StakeoutPerspective_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // The selection is reassigned only when the reported position differs from the
                // position recorded in the spinner's Tag.
                if ((int)(sender as Spinner).Tag != e.Position || (sender as Spinner).Tag == null)
                {
                    SelectedStakeoutPerspectiveItem = StakeoutPerspectiveItems[e.Position];
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        private void FaceOrder_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // Same position guard as the stakeout spinner; any exception from the cast or the
                // index is caught below, leaving the selection as it was.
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

        /// <summary>
        /// For example, picking the second face order row makes SelectedFaceOrderItem the
        /// FaceDirect text, which GetFaceOrderSurveyType turns back into the enum value stored in
        /// FaceOrder.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            try
            {
                // The localized selections are mapped back to enum values before saving. Result
                // and close happen only if the save did not throw.
                if (opticalSurveySettings == null)
                {
                    // A new settings object is needed when InitConfig found nothing stored or
                    // failed before assigning it.
                    opticalSurveySettings = new OpticalSurveySettings();
                }
                opticalSurveySettings.FaceOrder = AtomTypeParseMethods.GetFaceOrderSurveyType(Resources, SelectedFaceOrderItem);
                opticalSurveySettings.StakeoutPerspective = AtomTypeParseMethods.GetStakeoutPerspectiveType(Resources, SelectedStakeoutPerspectiveItem);
                // The object handed to the service carries both mapped values; if this call
                // throws, the screen stays open with the user's choices still shown.
                PlateauService.surveyService.SetOpticalSurveySettings(opticalSurveySettings);
                SetResult(Result.Ok);
                Close();
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }
    }
}
