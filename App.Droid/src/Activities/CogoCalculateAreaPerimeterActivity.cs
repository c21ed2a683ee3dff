/*
 * Lets the user pick points from a list fragment and, on Calculate, computes the 2D area and
 * perimeter of the selection through the cogo service and writes the results into text views. The
 * calculation mode comes from JSON in the launching intent, and it decides which result rows are
 * visible. The action-bar filter button lays a PointFilterFragment over the point list container.
 * Its OK callback copies the chosen source, flag and solution type onto the list fragment and
 * refreshes the list. Both OK and Cancel remove the overlay and show the filter button again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Fragments;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.CustomViews;
using Base.Droid.Utils;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace App.Droid.Activities
{
    /// <summary>
    /// Because these configuration changes are declared, Android keeps the activity alive on
    /// rotation, locale or keyboard changes instead of recreating it, so the fragment fields below
    /// keep their values.
    /// </summary>
    [Activity(Label = "CogoCalculateAreaPerimeterActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class CogoCalculateAreaPerimeterActivity : AtomBaseActivity
    {
		#region UI properties

		TableRow area2dRow;
		AreaTextView area2d;
		TableRow area3dRow;
		AreaTextView area3d;

		TableRow perimeter2dRow;
		DistanceTextView perimeter2d;
		TableRow perimeter3dRow;
		DistanceTextView perimeter3d;

		Button calculate;

		#endregion

		/// <summary>
		/// Set only by InitPointFragment, and only when the layout has the container;
		/// calculate_Click and the filter handlers dereference it without a null check.
		/// </summary>
		DataPointsFragment dataPointsFragment;

        /// <summary>
        /// Created on the first filter request and reused after that, so its OK and Cancel handlers
        /// are subscribed once.
        /// </summary>
        PointFilterFragment pointFilterFragment;

		CogoCalcAreaPerimeterParam cogoCalcAreaPerimeterParam;
		
		protected override void SetContentView()
		{
			 SetContentView (Resource.Layout.activity_cogo_calculate_area_perimeter);
		}
		
		protected override void Initialize()
		{
			// InitVisible and calculate_Click read calcAreaPerimeterType from this without a null
			// check, so the caller must supply the NavToKey extra.
			cogoCalcAreaPerimeterParam = JsonConvert.DeserializeObject<CogoCalcAreaPerimeterParam>(Intent.GetStringExtra(ConstValue.NavToKey));

	        if (ActionBar != null)
	        {
	            // Index 0 of the resulting actionViewList is the view that OnFilterPointStart and
	            // FilterPointEnd hide and show.
	            actions = new List<CustomViewAction>()
	            {
	                new CustomViewAction(Resource.Id.filterPoints, FilterPoints)
	            };

	            actionViewList = this.setActionBarCustomView(ActionBar, Resource.Layout.action_view_cogo_saved_points, actions);
	        }

			InitPointFragment ();

			base.Initialize ();
		}

		protected override void OnResume()
		{
			base.OnResume ();

			if (ActionBar != null)
			{
				ActionBar.SetTitle(this.Resources.GetString(Resource.String.cogoCalculateAreaPerimeter_field_title), PlateauService.jobService.ActiveJob);
			}
		}

		protected override void DestroyEvents()
		{
			if (calculate != null)
				this.calculate.Click -= calculate_Click;
		}

		protected override void DestroyObjects()
		{
		}

		void InitPointFragment()
		{
			// If the layout has no cogoDataPointsFragment container, dataPointsFragment stays
			// null.
			if (this.FindViewById (Resource.Id.cogoDataPointsFragment) != null) {
				dataPointsFragment = new DataPointsFragment ();
				ViewPointsParam viewPointsParam = new ViewPointsParam ();
				// The list mode is serialized to JSON under NavToKey, the same way this activity
				// receives its own parameter, and passed as the fragment's arguments.
				viewPointsParam.viewPointsType = ViewPointsType.ViewFromCOGO;
				Intent intent = new Intent ();
				intent.PutExtra (ConstValue.NavToKey, JsonConvert.SerializeObject (viewPointsParam));
				dataPointsFragment.Arguments = intent.Extras;
				var fragmentTransaction = FragmentManager.BeginTransaction ();
				fragmentTransaction.Replace (Resource.Id.cogoDataPointsFragment, dataPointsFragment);
				fragmentTransaction.Commit ();
			}
		}

		protected override void FindViews()
		{
			this.area2dRow = viewList.FindViewById<TableRow>(this, Resource.Id.area2dRow);
			this.area2d = viewList.FindViewById<AreaTextView>(this, Resource.Id.area2d);
			this.area3dRow = viewList.FindViewById<TableRow>(this, Resource.Id.area3dRow);
			this.area3d = viewList.FindViewById<AreaTextView>(this, Resource.Id.area3d);
			this.perimeter2dRow = viewList.FindViewById<TableRow>(this, Resource.Id.perimeter2dRow);
			this.perimeter2d = viewList.FindViewById<DistanceTextView>(this, Resource.Id.perimeter2d);
			this.perimeter3dRow = viewList.FindViewById<TableRow>(this, Resource.Id.perimeter3dRow);
			this.perimeter3d = viewList.FindViewById<DistanceTextView>(this, Resource.Id.perimeter3d);
			this.calculate = viewList.FindViewById<Button>(this, Resource.Id.calculate);
		}
		
		protected override void InitFields()
		{
		}
		
		protected override void InitConfig()
		{
		}
		
		protected override void InitViews()
		{
			InitVisible ();
			this.calculate.Click += calculate_Click;
		}

		void InitVisible()
		{
			// Any type other than the two handled here leaves the rows with their layout defaults.
			if (cogoCalcAreaPerimeterParam.calcAreaPerimeterType == CalcAreaPerimeterType.AreaPerimeter2D) {
				this.area2dRow.Visibility = ViewStates.Visible;
				this.perimeter2dRow.Visibility = ViewStates.Visible;
				this.area3dRow.Visibility = ViewStates.Gone;
				this.perimeter3dRow.Visibility = ViewStates.Gone;
			} else if (cogoCalcAreaPerimeterParam.calcAreaPerimeterType == CalcAreaPerimeterType.AreaPerimeter3D) {
				this.area2dRow.Visibility = ViewStates.Gone;
				this.perimeter2dRow.Visibility = ViewStates.Gone;
				this.area3dRow.Visibility = ViewStates.Visible;
				this.perimeter3dRow.Visibility = ViewStates.Visible;
			}
		}

		void calculate_Click(object sender, EventArgs e)
		{
			try
			{
			    List<GeometryPointPoco> pointPocos = new List<GeometryPointPoco>();

			    // The freshly allocated list is discarded and replaced by the fragment's current
			    // multi-selection.
			    pointPocos = this.dataPointsFragment.GetCogoMultiSelectedPoints();
                // With no points selected, the user gets a warning, and any results shown earlier
                // stay on screen.
                if (pointPocos.Count == 0)
                {
                    BasePopupMethods.AlertOK(this, Resource.String.cogoSelectAtLeastOnePoint_warning);
                    return;
                }

				if (cogoCalcAreaPerimeterParam.calcAreaPerimeterType == CalcAreaPerimeterType.AreaPerimeter2D) {
					// InvariantCulture formats the numbers with '.' as the decimal separator
					// whatever the device locale, so the text views always receive the same string
					// format.
					this.area2d.AreaText = PlateauService.cogoService.Calc2DArea(pointPocos).ToString(CultureInfo.InvariantCulture);
					this.perimeter2d.DistanceText = PlateauService.cogoService.Calc2DPerimeter(pointPocos).ToString(CultureInfo.InvariantCulture);
				}
			}
			catch (System.Exception ex)
			{
				// Failures are only logged; the user sees no message and the result fields keep
				// their previous text.
				Trimble.Ems.Cross.Log.Logger<CogoCalculateAreaPerimeterActivity>(this).Error(ex.ToString());
			}
		}

        public void FilterPoints(object sender, EventArgs e)
        {
            try
            {
                if (pointFilterFragment == null)
                {
                    pointFilterFragment = new PointFilterFragment();
                    pointFilterFragment.OnCancel += this.pointFilterFragment_OnCancel;
                    pointFilterFragment.OnOk += this.pointFilterFragment_OnOk;
                }
                // The active filter values are pushed into the overlay before every show, so it
                // opens with the current filter.
                pointFilterFragment.sourceType = dataPointsFragment.FilterSource;
                pointFilterFragment.flag = dataPointsFragment.FilterFlag;
                pointFilterFragment.solutionType = dataPointsFragment.FilterSolutionType;
                var fragmentTransaction = this.FragmentManager.BeginTransaction();
                // Add rather than Replace stacks the filter over the list in the same container,
                // so the list fragment and its selection survive while the filter is open.
                fragmentTransaction.Add(Resource.Id.cogoDataPointsFragment, pointFilterFragment);
                fragmentTransaction.Commit();

                // Hiding the filter button while the overlay is open stops a second Add of the
                // same fragment instance.
                this.OnFilterPointStart();
            }
            catch (System.Exception ex)
            {
                Trimble.Ems.Cross.Log.Logger<CogoCalculateAreaPerimeterActivity>(this).Error(ex.ToString());
            }
        }

        private void pointFilterFragment_OnCancel()
        {
            this.RemoveFilterFragment();
        }

        /// <summary>
        /// The overlay is removed first, then the new filter is applied, the list is reloaded, and
        /// select-all is unchecked after the refresh.
        /// </summary>
        private void pointFilterFragment_OnOk(FeatureSourceType sourceType, FeatureFlag flag, SolutionType solutionType)
        {
            this.RemoveFilterFragment();
            this.dataPointsFragment.FilterSource = sourceType;
            this.dataPointsFragment.FilterFlag = flag;
            this.dataPointsFragment.FilterSolutionType = solutionType;
            this.dataPointsFragment.RefreshDataPointList();
            this.dataPointsFragment.selectAllCheck.Checked = false;
        }
        private void RemoveFilterFragment()
        {
            var fragmentTransaction = this.FragmentManager.BeginTransaction();
            fragmentTransaction.Remove(pointFilterFragment);
            fragmentTransaction.Commit();

            this.FilterPointEnd();
        }

        private void FilterPointEnd()
        {
            // The guard keeps this a no-op when the action bar was absent and no custom views were
            // created.
            if (actionViewList != null && actionViewList.Count > 0)
            {
                actionViewList[0].Visibility = ViewStates.Visible;
            }
        }

        private void OnFilterPointStart()
        {
            if (actionViewList != null && actionViewList.Count > 0)
            {
                actionViewList[0].Visibility = ViewStates.Gone;
            }
        }
	}
}
