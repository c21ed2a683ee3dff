/*
 * Binds the element picker's sub toolbar to its layout in two forms. In landscape (IsHorizontal
 * true) the five action buttons are in the inflated view and are looked up, shown or hidden and
 * wired here. In portrait only a drop-down button is found, and DownList_Click later builds the
 * same five buttons inside a popup. InitViews uses the fields FindViews assigns, so FindViews must
 * run first. InitConfig prepares the survey helper fragments only when points can be measured.
 */
namespace App.Droid.Fragments {
    using Trimble.Ems.Cross;

    /// <summary>
    ///GetElementFragment
    /// </summary>
    internal partial class GetElementFragment : AtomBaseFragment {
        
        /// <summary>
        ///FindViews 方法
        /// </summary>
        protected override void FindViews() {
            // If we're landscape we show all sub toolbar widgets
            if (IsHorizontal)
            {
                // Each lookup goes through BaseViewMethods with viewList and view, and the result
                // lands in a shared field that the click handlers, DownList_Click and
                // DestroyEvents also read.
                selectFromList = Base.Droid.Methods.BaseViewMethods.FindViewById<Android.Widget.ImageButton>(viewList, view, Resource.Id.btn_select_from_list);
                selectFromMap = Base.Droid.Methods.BaseViewMethods.FindViewById<Android.Widget.ImageButton>(viewList, view, Resource.Id.btn_select_site_from_map);
                define = Base.Droid.Methods.BaseViewMethods.FindViewById<Android.Widget.ImageButton>(viewList, view, Resource.Id.btn_point_define);
                measure = Base.Droid.Methods.BaseViewMethods.FindViewById<Android.Widget.ImageButton>(viewList, view, Resource.Id.btn_measure);
                nearMe = Base.Droid.Methods.BaseViewMethods.FindViewById<Android.Widget.ImageButton>(viewList, view, Resource.Id.btn_point_nearme);

                #region Visibility
                // Gone rather than Invisible, so a hidden button takes no room in the toolbar;
                // every flag defaults to true except NearMeVisiblity, which is an unset bool and
                // so false.
                selectFromList.Visibility = this.SelectFromListVisibility ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                selectFromMap.Visibility = this.SelectFromMapVisibility ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                define.Visibility = this.DefineVisibility ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                measure.Visibility = this.MeasureVisibility ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                nearMe.Visibility = this.NearMeVisiblity ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                #endregion
            }
            else
            {
                // Portrait keeps only the drop-down trigger here; the five action button fields
                // stay null until the popup is first opened.
                downList = Base.Droid.Methods.BaseViewMethods.FindViewById<Android.Widget.ImageButton>(viewList, view, Resource.Id.btn_down_list);
            }         
        }
        
        /// <summary>
        ///InitFields 方法
        /// </summary>
        protected override void InitFields() {
        }
        
        /// <summary>
        ///InitViews 方法
        /// </summary>
        protected override void InitViews() {
            // Mirrors the branch in FindViews, because only the buttons found there are non-null
            // at this point.
            if (IsHorizontal)
            {
                selectFromList.Click += SelectFromList_Click;

                selectFromMap.Click += SelectFromMap_Click;

                define.Click += this.Define_Click;

                // A long click always opens a new point definition, while a plain click may edit
                // an existing point when IsDefineEdit is set.
                define.LongClick += this.Define_LongClick;

                // The measure handler is attached only for point elements with the measure button
                // shown; DestroyEvents tests the same condition before detaching it.
                if (this.ElementType == App.Droid.Utils.AtomElementType.Point && MeasureVisibility)
                {
                    measure.Click += this.measure_Click;
                }
                nearMe.Click += this.NearMe_Click;
            }
            else
            {
                downList.Click += DownList_Click;
            }

        }
        
        /// <summary>
        ///InitConfig 方法
        /// </summary>
        protected override void InitConfig() {
            try
            {
                if (this.ElementType == App.Droid.Utils.AtomElementType.Point && MeasureVisibility)
                {
                    try
                    {
                        // The assignment inside the argument stores the instrument type in the
                        // field as the call is made. The out arguments fill antennaFragment and
                        // targetFragment, which measure_Click later passes to ConfirmBeforeSurvey
                        // and whose OnClose callbacks start the GNSS or optical survey.
                        App.Droid.Methods.AtomMiscMethods.InitFragmentBeforeSurvey(this.context,
                            instrumentType: this.instrumentType = App.Droid.Utils.PlateauService.utilService.GetInstrumentType(),
                            antennaFragment: out this.antennaFragment,
                            targetFragment: out this.targetFragment,
                            TargetFragment_OnClose: this.TargetFragment_OnClose,
                            AntennaFragment_OnClose: this.AntennaFragment_OnClose
                            );
                    }
                    catch (System.Exception e)
                    {
                        this.Logger().Error(e.ToString());
                    }
                }     
            }
            catch (System.Exception e)
            {
                this.Logger().Error(e.ToString());
            }

        }
        
        /// <summary>
        ///View Inflater 方法
        /// </summary>
        protected override Android.Views.View Inflat(Android.Views.ViewGroup container) {
            // Landscape and portrait use different layouts; false gives the view the container's
            // layout params but leaves attaching it to the caller.
            return inflater.Inflate(IsHorizontal ? Resource.Layout.layout_element : Resource.Layout.layout_element_1, container, false);
        }
    }
}
