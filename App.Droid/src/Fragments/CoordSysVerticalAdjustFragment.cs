/*
 * Edits a VerticalAdjustment through a form. A spinner chooses no adjustment, a constant or an
 * inclined plane, and the setter of SelectedMethodItem shows the input table for that choice.
 * InitConfig copies an existing verticalAdjust into the fields, and SetConfig parses the fields
 * back into a new verticalAdjust. The spinner and both tables are read through the setter, so
 * FindViews must run before InitConfig or the item handler, and InitFields must fill the list
 * before a selection can be matched. Slopes are shown multiplied by one million and divided back
 * when saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Utils.Pcl.Methods;

namespace App.Droid.Fragments
{
    /// <summary>
    /// The host sets verticalAdjust and isEncryption before the views are built, then reads
    /// verticalAdjust after SetConfig returns true.
    /// </summary>
    public class CoordSysVerticalAdjustFragment : AtomV4BaseFragment
    {
        Spinner method;
        TableLayout constantLayout;
        DistanceEditText Constant;
        TableLayout inclinedPlaneLayout;
        DistanceEditText originalNorth;
        DistanceEditText originalEast;
        RangeEditText slopeNorth;
        RangeEditText slopeEast;
        DistanceEditText inclinedPlaneConstant;

        List<string> methodItems = new List<string>();
        ArrayAdapter<string> methodAdapter;

        /// <summary>
        /// Input and output of the form: it is read once in InitConfig and replaced only by a
        /// successful SetConfig.
        /// </summary>
        public VerticalAdjustment verticalAdjust;
        /// <summary>
        /// Only checked in FindViews, so setting it later has no effect on fields that are already
        /// built.
        /// </summary>
        public bool isEncryption = false;
        string selectedMethodItem;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnDestroy()
        {
            // Saves silently when the fragment is destroyed; if the input is incomplete, SetConfig
            // returns before assigning, so verticalAdjust keeps its previous value.
            SetConfig(false);
            base.OnDestroy();
        }

        protected override void DestroyEvents()
        {
        }

        protected override void DestroyObjects()
        {
        }

        protected override View Inflat(ViewGroup container)
        {
            return inflater.Inflate(Resource.Layout.CoordSysVerticalAdjustFragment, container, false);
        }

        protected override void FindViews()
        {
            method = view.FindViewById<Spinner>(Resource.Id.method);
            // The adapter is built over MethodItems here, before InitFields fills it, so the list
            // is populated through CollectionViewAdd with this adapter.
            methodAdapter = new ArrayAdapter<string>(context, Resource.Layout.SpinnerItem, MethodItems);
            methodAdapter.SetDropDownViewResource(Resource.Layout.SpinnerDropDownItem);
            method.Adapter = methodAdapter;
            constantLayout = view.FindViewById<TableLayout>(Resource.Id.constantLayout);
            Constant = view.FindViewById<DistanceEditText>(Resource.Id.Constant);
            inclinedPlaneLayout = view.FindViewById<TableLayout>(Resource.Id.inclinedPlaneLayout);
            originalNorth = view.FindViewById<DistanceEditText>(Resource.Id.originalNorth);
            originalEast = view.FindViewById<DistanceEditText>(Resource.Id.originalEast);
            slopeNorth = view.FindViewById<RangeEditText>(Resource.Id.slopeNorth);
            slopeEast = view.FindViewById<RangeEditText>(Resource.Id.slopeEast);
            inclinedPlaneConstant = view.FindViewById<DistanceEditText>(Resource.Id.inclinedPlaneConstant);

            if (isEncryption)
            {
                // Adding the password variation bit to each numeric field makes the typed values
                // display masked.
                Constant.InputType |= Android.Text.InputTypes.NumberVariationPassword;
                originalNorth.InputType |= Android.Text.InputTypes.NumberVariationPassword;
                originalEast.InputType |= Android.Text.InputTypes.NumberVariationPassword;
                slopeNorth.InputType |= Android.Text.InputTypes.NumberVariationPassword;
                slopeEast.InputType |= Android.Text.InputTypes.NumberVariationPassword;
                inclinedPlaneConstant.InputType |= Android.Text.InputTypes.NumberVariationPassword;
            }

        }

        protected override void InitFields()
        {
            MethodItems.CollectionViewClear(methodAdapter);
            // Position 0 is an empty entry that stands for no adjustment; SetConfig maps it to
            // VerticalAdjustment.None.
            MethodItems.CollectionViewAdd(methodAdapter, string.Empty);
            MethodItems.CollectionViewAdd(methodAdapter, Resources.GetString(Resource.String.verticalAdjust_Constant));
            MethodItems.CollectionViewAdd(methodAdapter, Resources.GetString(Resource.String.verticalAdjust_InclinedPlane));
        }

        protected override void InitConfig()
        {
            try
            {
                if (verticalAdjust != null)
                {
                    // A type other than these three leaves the spinner and fields untouched.
                    if (verticalAdjust.Type == VerticalAdjustmentTypes.None)
                    {
                        SelectedMethodItem = string.Empty;
                    }
                    else if (verticalAdjust.Type == VerticalAdjustmentTypes.Constant)
                    {
                        SelectedMethodItem = Resources.GetString(Resource.String.verticalAdjust_Constant);
                        // The invariant culture always writes a period as the decimal separator,
                        // whatever the device locale is.
                        Constant.DistanceText = verticalAdjust.Constant.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (verticalAdjust.Type == VerticalAdjustmentTypes.Incline)
                    {
                        SelectedMethodItem = Resources.GetString(Resource.String.verticalAdjust_InclinedPlane);
                        originalNorth.DistanceText = verticalAdjust.OriginNorth.ToString(CultureInfo.InvariantCulture);
                        originalEast.DistanceText = verticalAdjust.OriginEast.ToString(CultureInfo.InvariantCulture);
                        // The stored slope is scaled for display, so 0.000025 shows as 25.
                        slopeNorth.RangeText = (verticalAdjust.SlopeNorth * 1000000.0).ToString(CultureInfo.InvariantCulture);
                        slopeEast.RangeText = (verticalAdjust.SlopeEast * 1000000.0).ToString(CultureInfo.InvariantCulture);
                        // The inclined plane has its own constant field, separate from the one in
                        // the constant layout.
                        inclinedPlaneConstant.DistanceText = verticalAdjust.Constant.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and swallowed, which can leave the form partly filled.
                Log.Logger(this).Error(ex.ToString());
            }
        }

        protected override void InitViews()
        {
            method.ItemSelected += transMethod_ItemSelected;
        }

        void transMethod_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The selection is skipped when the spinner's Tag holds an int equal to the chosen
            // position; otherwise, including a null Tag, the item at that position goes through
            // the setter.
            if (((sender as Spinner).Tag == null) || ((int)((sender as Spinner).Tag) != e.Position))
            {
                SelectedMethodItem = MethodItems[e.Position];
            }
        }

        public List<string> MethodItems
        {
            get { return methodItems; }
            set
            {
                methodItems = value;
            }
        }

        public string SelectedMethodItem
        {
            get
            {
                return selectedMethodItem;
            }
            set
            {
                // The field and the layouts change only when SetSpinnerSelection reports success
                // for the index of value in MethodItems; otherwise they keep their previous state.
                if (method.SetSpinnerSelection(MethodItems.GetConstIndex(value)))
                {
                    selectedMethodItem = value;

                    // The choice is identified by its localized resource text, so these
                    // comparisons must use the same strings that InitFields added.
                    if (selectedMethodItem == Resources.GetString(Resource.String.verticalAdjust_Constant))
                    {
                        constantLayout.Visibility = ViewStates.Visible;
                        inclinedPlaneLayout.Visibility = ViewStates.Gone;
                    }
                    else if (selectedMethodItem == Resources.GetString(Resource.String.verticalAdjust_InclinedPlane))
                    {
                        constantLayout.Visibility = ViewStates.Gone;
                        inclinedPlaneLayout.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // The empty entry hides both tables.
                        constantLayout.Visibility = ViewStates.Gone;
                        inclinedPlaneLayout.Visibility = ViewStates.Gone;
                    }
                }
            }
        }

        public override bool SetConfig(bool warning)
        {
            try
            {
                if (SelectedMethodItem == Resources.GetString(Resource.String.verticalAdjust_Constant))
                {
                    // Empty, whitespace-only or NaN text rejects the form; the alert appears only
                    // when warning is true.
                    if (Constant.DistanceText.IsNullWhiteSpaceOrNaN())
                    {
                        if (warning)
                        {
                            context.AlertOK(Resource.String.verticalAdjust_MethodConstantError);
                        }
                        return false;
                    }

                    // A parse exception here goes to the catch block, which returns false and
                    // leaves verticalAdjust as it was.
                    verticalAdjust = new VerticalAdjustment(Constant.DistanceText.DoubleParse());
                    return true;
                }
                else if (SelectedMethodItem == Resources.GetString(Resource.String.verticalAdjust_InclinedPlane))
                {
                    // Every one of the five plane fields must hold a value; one blank field fails
                    // the whole method.
                    if (originalNorth.DistanceText.IsNullWhiteSpaceOrNaN()
                        || originalEast.DistanceText.IsNullWhiteSpaceOrNaN()
                        || slopeNorth.RangeText.IsNullWhiteSpaceOrNaN()
                        || slopeEast.RangeText.IsNullWhiteSpaceOrNaN()
                        || inclinedPlaneConstant.DistanceText.IsNullWhiteSpaceOrNaN())
                    {
                        if (warning)
                        {
                            context.AlertOK(Resource.String.verticalAdjust_MethodInclinedPlaneError);
                        }
                        return false;
                    }

                    // Slopes are divided back by one million, so an entry of 25 becomes 0.000025.
                    // The arguments are passed in this order: origin north, origin east, slope
                    // north, slope east, constant.
                    verticalAdjust = new VerticalAdjustment(originalNorth.DistanceText.DoubleParse(), originalEast.DistanceText.DoubleParse(), (slopeNorth.RangeText.DoubleParse()) / 1000000.0, (slopeEast.RangeText.DoubleParse()) / 1000000.0, inclinedPlaneConstant.DistanceText.DoubleParse());
                    return true;
                }
                else
                {
                    // Any selection that is neither of the two methods counts as no adjustment and
                    // is always accepted.
                    verticalAdjust = VerticalAdjustment.None;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // A failure is logged and reported as false, even when warning is true, so no
                // alert is shown for it.
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }
    }
}
