/*
 * Lets the user view and edit traverse measurement settings: the rounds options inherited from the
 * base screen, plus a left/right turn-angle choice held in a spinner. Saved settings are read from
 * the survey service into the widgets, and on OK the widget values are written back into the same
 * settings object and stored through the service. The turn-angle selection goes through
 * SelectedTurnAngleTypeItem, which moves the spinner and records the string only if the move
 * succeeds. The spinner and its adapter must exist before that property is set, and the navigation
 * parameter must be deserialized before the OK button is looked up.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using Trimble.Ems.Cross;
using Utils.Pcl.Methods;

namespace App.Droid.Activities
{
    /// <summary>
    /// Settings of Traverse measurement activity.
    /// </summary>
    [Activity(Label = "TraverseSettingsActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class TraverseSettingsActivity : MeasureRoundsSettingsActivity
    {
        /// <summary>
        /// Spinner for the turn-angle choice; its ItemSelected handler is attached in InitViews and
        /// detached in DestroyEvents.
        /// </summary>
        private Spinner turnAngleType;
        private ArrayAdapter<string> turnAngleTypeAdapter;

        /// <summary>
        /// Backing list for the spinner adapter, rebuilt in InitFields so index 0 is the left-turn
        /// string and index 1 is the right-turn string.
        /// </summary>
        private List<string> turnAngleWayItems = new List<string>();
        /// <summary>
        /// Settings loaded in InitConfig and reused by OKHandler, so fields on it that this screen
        /// does not show keep their loaded values when saved.
        /// </summary>
        private TraverseSettings traverseSettings;

        /// <summary>
        /// Parameter passed in as JSON by the launching screen; its IsOn flag decides whether OK is
        /// enabled.
        /// </summary>
        private TraverseSettingsParam paramTraverse;

        /// <summary>
        /// Last turn-angle string the spinner accepted.
        /// </summary>
        private string selectedTurnAngleTypeItem;

        protected override void SetContentView() { this.SetContentView(Resource.Layout.StakeoutTraverseSettingsLayout);  }
        /// <summary>
        /// Method for initialize handler
        /// </summary>
        protected override void InitializeHandler()
        {
            // Must run before FindOK, which reads paramTraverse.IsOn and would throw on a null
            // parameter.
            paramTraverse = JsonConvert.DeserializeObject<TraverseSettingsParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));

            if(this.ActionBar != null)
                AtomActionBarMethods.SetTitle(this.ActionBar, this.Resources.GetString(Resource.String.menu_settings), PlateauService.jobService.ActiveJob);
        }

        /// <summary>
        ///  Method for destroy events
        /// </summary>
        protected override void DestroyEvents()
        {
            base.DestroyEvents();

            // Guarded because the spinner is only assigned in FindViews.
            if (turnAngleType != null)
                turnAngleType.ItemSelected -= TurnAngleWay_ItemSelected;
        }
        protected override void DestroyObjects()
        {
            base.DestroyObjects();
            turnAngleTypeAdapter.DisposeAdapter();
        }
        /// <summary>
        /// Method for find views
        /// </summary>
        protected override void FindViews()
        {
            base.FindViews();

            turnAngleType = viewList.FindViewById<Spinner>(this, Resource.Id.TurnAngleWaySpinner);
            // The adapter wraps TurnAngleTypeItems, so the spinner positions match the list
            // indexes used by the selection handler and the property setter.
            turnAngleTypeAdapter = new ArrayAdapter<string>(this, Resource.Layout.SpinnerSelectedItemDown, TurnAngleTypeItems);
            turnAngleTypeAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDown);
            turnAngleType.Adapter = turnAngleTypeAdapter;
            (backsightIncluded.Parent as View).Visibility = ViewStates.Gone;
        }
        /// <summary>
        /// Method for find ok button
        /// </summary>
        protected override void FindOK()
        {
            ok = viewList.FindViewById<Button>(this, Resource.Id.ok);
            // OK is disabled when the passed parameter reports IsOn, and enabled otherwise.
            ok.Enabled = paramTraverse.IsOn ? false : true;
        }

        /// <summary>
        /// Method for initialize fields
        /// </summary>
        protected override void InitFields()
        {
            base.InitFields();

            TurnAngleTypeItems.CollectionViewClear(turnAngleTypeAdapter);
            TurnAngleTypeItems.CollectionViewAdd(turnAngleTypeAdapter, this.Resources.GetString(Resource.String.menu_settings_traverse_left));
            TurnAngleTypeItems.CollectionViewAdd(turnAngleTypeAdapter, this.Resources.GetString(Resource.String.menu_settings_traverse_right));
            // Left turn is the default until InitConfig finds stored settings.
            SelectedTurnAngleTypeItem = TurnAngleTypeItems[0];
        }
        /// <summary>
        /// Method for initialize configurations
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
            // If the service returns null or throws, the widgets keep their defaults and
            // traverseSettings stays null, so OKHandler builds a new object.
            traverseSettings = PlateauService.surveyService.GetTraverseSettings();
            if (traverseSettings != null)
            {
                SelectedFaceOrderItem = AtomTypeParseMethods.GetFaceOrderMeasureRoundsString(this.Resources, traverseSettings.MeasRoundsSettings.FaceOrder);
                SelectedObservationOrderItem = AtomTypeParseMethods.GetObervationOrderString(this.Resources, traverseSettings.MeasRoundsSettings.ObervationOrder);
                // Invariant culture keeps a dot as the decimal separator whatever the device
                // locale is, e.g. 0.5 rather than 0,5.
                numberOfRounds.RangeText = traverseSettings.MeasRoundsSettings.NumberOfRounds.ToString(CultureInfo.InvariantCulture);
                twoC.AngleText = traverseSettings.MeasRoundsSettings.Twoc.ToString(CultureInfo.InvariantCulture);
                twoCDiscrepancy.AngleText = traverseSettings.MeasRoundsSettings.TwoCDiscrepancy.ToString(CultureInfo.InvariantCulture);
                angleOffsetBetweenRounds.AngleText = traverseSettings.MeasRoundsSettings.AngleOffsetBetweenRounds.ToString(CultureInfo.InvariantCulture);
                DistanceOffsetInRound.DistanceText = traverseSettings.MeasRoundsSettings.SDOffsetInRounds.ToString(CultureInfo.InvariantCulture);
                DistanceOffsetBetweenRounds.DistanceText = traverseSettings.MeasRoundsSettings.SDOffsetBetweenRounds.ToString(CultureInfo.InvariantCulture);
                // The stored enum is turned back into one of the two spinner strings; the setter
                // only changes the selection if that string is in the list.
                SelectedTurnAngleTypeItem = AtomTypeParseMethods.GetTurnAngleString(this.Resources, traverseSettings.TurnAngleType);
                }
            }
            catch (Exception exc)
            {
                this.Logger().Error(exc.ToString());
            }
        }

        /// <summary>
        /// Method for initialize views
        /// </summary>
        protected override void InitViews()
        {
            base.InitViews();

            turnAngleType.ItemSelected += TurnAngleWay_ItemSelected;
        }

        private void TurnAngleWay_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            try
            {
                // A Tag that holds the same int as the chosen position suppresses the update; for
                // example Tag 1 with position 1 is skipped, while a null Tag or Tag 0 with
                // position 1 applies the change.
                if ((sender as Spinner).Tag == null || (int)((sender as Spinner).Tag) != e.Position)
                {
                    // Assigning the property also calls SetSpinnerSelection for the same index.
                    SelectedTurnAngleTypeItem = TurnAngleTypeItems[e.Position];
                }
            }
            catch (Exception exc)
            {
                // A failed cast of the Tag, or an out-of-range position, is logged and leaves the
                // selection unchanged.
                this.Logger().Error(exc.ToString());
            }
        }

        /// <summary>
        /// Method for OK handler
        /// </summary>
        protected override void OKHandler()
        {
            // The settings object loaded in InitConfig is edited in place and handed back whole.
            // If loading returned null or threw, a new one is filled from the screen instead.
            if (traverseSettings == null)
                traverseSettings = new TraverseSettings();
            // The display strings are mapped back to enum values with the same resources that were
            // used to build them in InitConfig.
            traverseSettings.MeasRoundsSettings.FaceOrder = AtomTypeParseMethods.GetFaceOrderMeasureRoundsType(this.Resources, SelectedFaceOrderItem);
            traverseSettings.MeasRoundsSettings.ObervationOrder = AtomTypeParseMethods.GetObervationOrderType(this.Resources, SelectedObservationOrderItem);
            traverseSettings.MeasRoundsSettings.NumberOfRounds = numberOfRounds.RangeText.IntParse();
            traverseSettings.MeasRoundsSettings.BacksightIncluded = true;
            traverseSettings.MeasRoundsSettings.Twoc = twoC.AngleText.DoubleParse();
            traverseSettings.MeasRoundsSettings.TwoCDiscrepancy = twoCDiscrepancy.AngleText.DoubleParse();
            traverseSettings.MeasRoundsSettings.AngleOffsetBetweenRounds = angleOffsetBetweenRounds.AngleText.DoubleParse();
            traverseSettings.MeasRoundsSettings.SDOffsetInRounds = DistanceOffsetInRound.DistanceText.DoubleParse();
            traverseSettings.MeasRoundsSettings.SDOffsetBetweenRounds = DistanceOffsetBetweenRounds.DistanceText.DoubleParse();
            traverseSettings.TurnAngleType = AtomTypeParseMethods.GetTurnAngleType(this.Resources, SelectedTurnAngleTypeItem);
            // The edited object is handed back to the survey service as a whole.
            PlateauService.surveyService.SetTraverseSettings(traverseSettings);
        }

        /// <summary>
        /// The Turn Angle Way items.
        /// </summary>
        /// <value>The The Turn Angle Way items.</value>
        public List<string> TurnAngleTypeItems
        {
            get { return turnAngleWayItems; }
            set
            {
                turnAngleWayItems = value;
            }
        }
        /// <summary>
        /// Selected item of the Turn Angle Way
        /// </summary>
        /// <value>The Turn Angle Way item.</value>
        public string SelectedTurnAngleTypeItem
        {
            get
            {
                return selectedTurnAngleTypeItem;
            }
            set
            {
                // The string is looked up in TurnAngleTypeItems and the spinner is moved to that
                // index. If SetSpinnerSelection returns false, for example for a string not in the
                // list, the previous value is kept.
                if (turnAngleType.SetSpinnerSelection(TurnAngleTypeItems.GetConstIndex<string>(value))) selectedTurnAngleTypeItem = value;
            }
        }
    }
}
