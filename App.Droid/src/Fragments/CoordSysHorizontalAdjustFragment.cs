/*
 * Edits a coordinate system's horizontal adjustment through a spinner that offers either no method
 * or plane translation, plus a table of six numeric fields shown only for plane translation.
 * InitConfig copies an existing HorizontalAdjustment into the spinner and fields, and SetConfig
 * validates the fields and builds a new HorizontalAdjustment back into the public horizontalAdjust
 * field. The spinner, its adapter and the field views are created in FindViews, so InitFields and
 * InitConfig need FindViews to have run first. OnDestroy calls SetConfig without warnings, so
 * valid input is saved when the fragment is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Text;
using Base.Droid.Methods;
using Base.Droid.CustomViews;
using Trimble.Ems.Lsi;
using Trimble.Ems.Units;
using Trimble.Ems.Cross;
using Trimble.Ems;
using Utils.Pcl.Methods;

namespace App.Droid.Fragments
{
    public class CoordSysHorizontalAdjustFragment : AtomV4BaseFragment
    {
        private Spinner method;
        private TableLayout planeTransLayout;
        private DistanceEditText originNorthing;
        private DistanceEditText originEasting;
        private DistanceEditText northingTransform;
        private DistanceEditText eastingTransform;
        private AngleEditText rotation;
        private RangeEditText scale;

        /// <summary>
        /// Built in FindViews over the MethodItems list itself, so InitFields changes the list and
        /// the adapter together.
        /// </summary>
        private ArrayAdapter<string> methodAdapter;

        public List<string> MethodItems
        {
            get { return methodItems; }
            set { methodItems = value; }
        }

        /// <summary>
        /// Input to InitConfig and output of SetConfig; callers read it after SetConfig returns
        /// true.
        /// </summary>
        public HorizontalAdjustment horizontalAdjust;
        /// <summary>
        /// Read only in FindViews, so it must be set before the views are found to mask the numeric
        /// fields.
        /// </summary>
        public bool isEncryption;
        /// <summary>
        /// Drives both the spinner and the visibility of the plane translation table.
        /// </summary>
        public string SelectedMethodItem
        {
            get { return selectedMethodItem; }
            set
            {
                // The value is stored only if it is found in MethodItems and the spinner accepts
                // that index; otherwise the previous selection and visibility stay unchanged.
                if (BaseViewMethods.SetSpinnerSelection(method, BaseCollectionMethods.GetConstIndex(MethodItems, value)))
                {
                    selectedMethodItem = value;
                    // Only the plane translation item shows the field table; the empty item hides
                    // it with Gone, so it takes no layout space.
                    planeTransLayout.Visibility = selectedMethodItem == Resources.GetString(Resource.String.well_cs_plane_translation) ? ViewStates.Visible : ViewStates.Gone;
                }
            }
        }
        private List<string> methodItems = new List<string>();
        private string selectedMethodItem;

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
            // Silent save: a failed validation returns false here without any alert, and
            // horizontalAdjust keeps its earlier value.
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
            return inflater.Inflate(Resource.Layout.coord_sys_horizontal_adjust_fragment, container, false);
        }

        protected override void FindViews()
        {
            method = view.FindViewById<Spinner>(Resource.Id.serving_grid_method);

            methodAdapter = new ArrayAdapter<string>(context, Resource.Layout.attribute_text_view_item, MethodItems);
            methodAdapter.SetDropDownViewResource(Resource.Layout.attribute_drop_down_item);
            method.Adapter = methodAdapter;

            planeTransLayout = view.FindViewById<TableLayout>(Resource.Id.plane_trans_layout);
            originNorthing = view.FindViewById<DistanceEditText>(Resource.Id.origin_northing);
            originEasting = view.FindViewById<DistanceEditText>(Resource.Id.origin_easting);
            northingTransform = view.FindViewById<DistanceEditText>(Resource.Id.northing_transform);
            eastingTransform = view.FindViewById<DistanceEditText>(Resource.Id.easting_transform);
            rotation = view.FindViewById<AngleEditText>(Resource.Id.rotation);
            scale = view.FindViewById<RangeEditText>(Resource.Id.scale);

            // Adds the password variation to the numeric input type so the entered values are
            // masked.
            if (isEncryption)
            {
                originNorthing.InputType = originNorthing.InputType | InputTypes.NumberVariationPassword;
                originEasting.InputType = originNorthing.InputType | InputTypes.NumberVariationPassword;
                northingTransform.InputType = originNorthing.InputType | InputTypes.NumberVariationPassword;
                eastingTransform.InputType = originNorthing.InputType | InputTypes.NumberVariationPassword;
                rotation.InputType = originNorthing.InputType | InputTypes.NumberVariationPassword;
                scale.InputType = originNorthing.InputType | InputTypes.NumberVariationPassword;
            }

        }

        protected override void InitFields()
        {
            // Index 0 is the empty string, meaning no adjustment, and index 1 is plane
            // translation; SetConfig tests for the empty string to pick the None case.
            BaseCollectionMethods.CollectionViewClear(MethodItems, methodAdapter);
            BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, string.Empty);
            BaseCollectionMethods.CollectionViewAdd(MethodItems, methodAdapter, Resources.GetString(Resource.String.well_cs_plane_translation));
        }

        /// <summary>
        /// Errors while filling the fields are logged and swallowed, so the fragment still opens
        /// with whatever was filled before the failure.
        /// </summary>
        protected override void InitConfig()
        {
            try
            {
                if (horizontalAdjust != null)
                {
                    // Any adjustment type other than Transformation, and a null adjustment, both
                    // show the empty method and hide the fields.
                    if (horizontalAdjust.Type == HorizontalAdjustmentTypes.Transformation)
                    {
                        SelectedMethodItem = Resources.GetString(Resource.String.well_cs_plane_translation);
                        originNorthing.DistanceText = horizontalAdjust.OriginNorth.ToString(CultureInfo.InvariantCulture);
                        originEasting.DistanceText = horizontalAdjust.OriginEast.ToString(CultureInfo.InvariantCulture);
                        northingTransform.DistanceText = horizontalAdjust.TranslationNorth.ToString(CultureInfo.InvariantCulture);
                        eastingTransform.DistanceText = horizontalAdjust.TranslationEast.ToString(CultureInfo.InvariantCulture);
                        // Rotation is kept in radians and shown in degrees, for example a value of
                        // π/2 is displayed as 90.
                        rotation.AngleText = Radian.ToDegree(horizontalAdjust.Rotation.Value).ToString(CultureInfo.InvariantCulture);
                        // A NaN scale factor leaves the scale field as it was instead of showing
                        // "NaN".
                        if (!Double.IsNaN(horizontalAdjust.ScaleFactor))
                            scale.RangeText = horizontalAdjust.ScaleFactor.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        SelectedMethodItem = string.Empty;
                    }
                }
                else
                {
                    SelectedMethodItem = string.Empty;
                }
            }
            catch (Exception e)
            {
                this.Logger().Error(e.ToString());
            }
        }

        protected override void InitViews()
        {
            method.ItemSelected += transMethod_ItemSelected;
        }

        /// <summary>
        /// Handles user picks on the spinner and updates SelectedMethodItem, which in turn toggles
        /// the field table.
        /// </summary>
        private void transMethod_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Skips the event when the spinner's Tag already holds this position, so a selection
            // that is already recorded is not applied again.
            if ((sender as Spinner).Tag == null || (int)(sender as Spinner).Tag != e.Position)
            {
                SelectedMethodItem = MethodItems[e.Position];
            }
        }

        /// <summary>
        /// Returns true when horizontalAdjust now matches the form; with warning set, each failure
        /// is also reported to the user.
        /// </summary>
        public override bool SetConfig(bool warning)
        {
            try
            {
                // No method chosen needs no field input and always succeeds with
                // HorizontalAdjustment.None.
                if (SelectedMethodItem == string.Empty)
                {
                    horizontalAdjust = HorizontalAdjustment.None;
                    return true;
                }

                // All six fields are required for plane translation; one blank or NaN field fails
                // the whole save, and horizontalAdjust is not changed.
                if (BaseValidateMethods.IsNullWhiteSpaceOrNaN(originNorthing.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(originEasting.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(northingTransform.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(eastingTransform.DistanceText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(rotation.AngleText) ||
                    BaseValidateMethods.IsNullWhiteSpaceOrNaN(scale.RangeText))
                {
                    if (warning)
                    {
                        BasePopupMethods.AlertOK(context, Resource.String.coord_sys_plane_trans_info);
                    }
                    return false;
                }

                double scaleFactor = ValueParseMethods.DoubleParse(scale.RangeText);
                // The range is inclusive: 0 and 100 pass, while -0.1 or 100.5 fail and leave
                // horizontalAdjust unchanged.
                if (scaleFactor.CompareTo(0d) < 0 || scaleFactor.CompareTo(100d) > 0)
                {
                    if (warning)
                    {
                        BaseValidateMethods.ShowNameOutOfRangeToast(context, Resources.GetString(Resource.String.coord_sys_scale), 0, 100, true, true);
                    }
                    return false;
                }

                // The rotation is passed as a Degree built from the displayed text, the
                // counterpart of the radian-to-degree conversion done in InitConfig.
                horizontalAdjust = new HorizontalAdjustment(ValueParseMethods.DoubleParse(originNorthing.DistanceText),
                                                            ValueParseMethods.DoubleParse(originEasting.DistanceText),
                                                            ValueParseMethods.DoubleParse(northingTransform.DistanceText),
                                                            ValueParseMethods.DoubleParse(eastingTransform.DistanceText),
                                                            new Degree(ValueParseMethods.DoubleParse(rotation.AngleText)),
                                                            ValueParseMethods.DoubleParse(scale.RangeText));
            }
            catch (Exception e)
            {
                // Parse or construction errors are logged and reported as a failed save rather
                // than thrown to the caller.
                this.Logger().Error(e.ToString());
                return false;
            }
            return true;
        }
    }
}
