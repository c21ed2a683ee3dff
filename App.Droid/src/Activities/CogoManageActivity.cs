/*
 * Shows a menu of COGO tools and routes each tap to a calculation screen. Each click handler
 * builds an intent for one of three target activities, serializes a parameter object holding a
 * mode enum as JSON under NavToKey, and starts it. The same target class serves several tools;
 * only the enum value tells them apart. InitViews subscribes to the fields that FindViews fills,
 * so FindViews must have run first, and DestroyEvents unsubscribes them again.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using App.Droid.Methods;
using App.Droid.Utils;
using Base.Droid.Methods;
using Newtonsoft.Json;
using Services.Pcl.Poco;
using Trimble.Ems.Cross;
using View = Android.Views.View;
	
namespace App.Droid.Activities
{
    /// <summary>
    /// The listed ConfigurationChanges make Android hand locale, keyboard, orientation, screen size
    /// and layout direction changes to the running activity instead of recreating it, and the
    /// screen is locked to portrait.
    /// </summary>
    [Activity(Label = "CogoActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.Locale | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.LayoutDirection)]
    public class CogoManageActivity : AtomBaseActivity
    {
	 	#region UI properties

        /// <summary>
        /// Each row is one COGO tool; clicking it opens the matching calculation screen with its
        /// mode in the intent.
        /// </summary>
        RelativeLayout distanceAzimuth;

        RelativeLayout turnedAngle;

        RelativeLayout distanceDistance;

        /// <summary>
        /// Point-to-point and point-to-line both open the distance and azimuth screen, each with
        /// its own CalcDistanceAzimuthType.
        /// </summary>
        RelativeLayout point2Point;

        RelativeLayout point2Line;

        /// <summary>
        /// Both area rows open the same area and perimeter screen and differ only in
        /// CalcAreaPerimeterType.
        /// </summary>
        RelativeLayout areaPerimeter2D;

        RelativeLayout areaPerimeter3D;

         #endregion

		protected override void SetContentView ()
		{
			this.SetContentView (Resource.Layout.activity_cogo_manage);
		}

		protected override void OnResume()
		{
			base.OnResume ();

			// Setting the title in OnResume, not once at start, refreshes the active job shown
			// each time the screen comes back to the foreground.
			if (ActionBar != null)
			{
				ActionBar.SetTitle(this.Resources.GetString(Resource.String.cogoManager_field_title), PlateauService.jobService.ActiveJob);
			}
		}

		/// <summary>
		/// distanceDistance is not unsubscribed here, even though InitViews adds its handler.
		/// </summary>
		protected override void DestroyEvents ()
		{
			// The null checks let teardown run even when FindViews did not find a row, where a
			// direct unsubscribe would throw.
			if (distanceAzimuth != null)
				this.distanceAzimuth.Click -= distanceAzimuth_Click;
			if (turnedAngle != null)
				this.turnedAngle.Click -= turnedAngle_Click;
			if (point2Point != null)
				this.point2Point.Click -= point2Point_Click;
			if (point2Line != null)
				this.point2Line.Click -= point2Line_Click;
			if (areaPerimeter2D != null)
				this.areaPerimeter2D.Click -= areaPerimeter2D_Click;
			if (areaPerimeter3D != null)
				this.areaPerimeter3D.Click -= areaPerimeter3D_Click;
		}

		protected override void DestroyObjects()
		{
		}

		protected override void FindViews ()
		{
            this.distanceAzimuth = viewList.FindViewById<RelativeLayout>(this, Resource.Id.distanceAzimuth);

            this.turnedAngle = viewList.FindViewById<RelativeLayout>(this, Resource.Id.turnedAngle);

            this.distanceDistance = viewList.FindViewById<RelativeLayout>(this, Resource.Id.distance2Distance);

            this.point2Point = viewList.FindViewById<RelativeLayout>(this, Resource.Id.point2Point);

            // Point-to-line is hidden, but its click handler is still attached in InitViews.
            this.point2Line = viewList.FindViewById<RelativeLayout>(this, Resource.Id.point2Line);
            // Gone, unlike Invisible, also removes the row's space from the layout.
            this.point2Line.Visibility = ViewStates.Gone;

            this.areaPerimeter2D = viewList.FindViewById<RelativeLayout>(this, Resource.Id.areaPerimeter2D);

            this.areaPerimeter3D = viewList.FindViewById<RelativeLayout>(this, Resource.Id.areaPerimeter3D);
		    // The 3D area tool is hidden, which matches the area screen computing results only in
		    // 2D mode.
		    this.areaPerimeter3D.Visibility = ViewStates.Gone;
		}

		protected override void InitFields ()
		{
		}

		protected override void InitConfig ()
		{
		}

		protected override void InitViews ()
		{
            // None of these subscriptions is null-checked, so a layout without any one of these
            // ids throws here.
            this.distanceAzimuth.Click += distanceAzimuth_Click;
		    this.turnedAngle.Click += turnedAngle_Click;
            this.distanceDistance.Click += DistanceDistance_Click;
		    this.point2Point.Click += point2Point_Click;
            this.point2Line.Click += point2Line_Click;
		    this.areaPerimeter2D.Click += areaPerimeter2D_Click;
            this.areaPerimeter3D.Click += areaPerimeter3D_Click;
		}

	    void distanceAzimuth_Click (object sender, EventArgs e)
	    {
	        // Azimuth, turned angle and distance-distance all open the point calculation screen
	        // with a CogoCalcPointParam.
	        var intent = new Intent (this, typeof(CogoCalculatePointActivity));
	        // ClearTop with SingleTop reuses a running instance of the target and removes the
	        // screens above it, so the back stack does not grow with repeated taps.
	        intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
	        // The target screen reads this JSON under NavToKey in Initialize; the type must match
	        // the one it deserializes.
	        intent.PutExtra (Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject (new CogoCalcPointParam () {
	            calcPointType = CalcPointType.Azimuth
	        }));
	        this.StartActivity (intent);
	    }

	    /// <summary>
	    /// This uses the same target and flags as distanceAzimuth_Click; only calcPointType is
	    /// TurnedAngle.
	    /// </summary>
	    void turnedAngle_Click (object sender, EventArgs e)
	    {
	        var intent = new Intent (this, typeof(CogoCalculatePointActivity));
	        intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
	        intent.PutExtra (Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject (new CogoCalcPointParam () {
	            calcPointType = CalcPointType.TurnedAngle
	        }));
	        this.StartActivity (intent);
	    }

        /// <summary>
        /// This is the third tool on the point calculation screen, sent with the DistanceDistance
        /// mode.
        /// </summary>
        void DistanceDistance_Click(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(CogoCalculatePointActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new CogoCalcPointParam()
            {
                calcPointType = CalcPointType.DistanceDistance
            }));
            this.StartActivity(intent);
        }

    	void point2Point_Click(object sender, System.EventArgs e)
    	{
            // Point-to-point opens the distance and azimuth screen instead of the point
            // calculation screen.
            var intent = new Intent(this, typeof(CogoCalculateDistanceAzimuthActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            // The target screen reads a CogoCalcDistanceAzimuthParam, not the CogoCalcPointParam
            // used by the handlers above, so the serialized type must match what that screen
            // deserializes.
            intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new CogoCalcDistanceAzimuthParam()
            {
                calcDistanceAzimuthType = CalcDistanceAzimuthType.Point2Point
            }));
            this.StartActivity(intent);
    	}

    	/// <summary>
    	/// The row is hidden in FindViews, so this handler runs only if that row is made visible
    	/// again.
    	/// </summary>
    	void point2Line_Click(object sender, System.EventArgs e)
    	{
            var intent = new Intent(this, typeof(CogoCalculateDistanceAzimuthActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            intent.PutExtra(Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new CogoCalcDistanceAzimuthParam()
            {
                calcDistanceAzimuthType = CalcDistanceAzimuthType.Point2Line
            }));
            this.StartActivity(intent);
    	}

		/// <summary>
		/// The area screen shows or hides its 2D rows and its 3D rows based on this value and
		/// computes results only for AreaPerimeter2D.
		/// </summary>
		void areaPerimeter2D_Click(object sender, EventArgs e)
		{
			var intent = new Intent (this, typeof(CogoCalculateAreaPerimeterActivity));
			intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
			// One area screen is used for both tools; only the CalcAreaPerimeterType passed in
			// tells them apart.
			intent.PutExtra (Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new CogoCalcAreaPerimeterParam(){calcAreaPerimeterType = CalcAreaPerimeterType.AreaPerimeter2D}));
			this.StartActivity (intent);
		}

		/// <summary>
		/// The 3D row is hidden in FindViews, so this runs only if its visibility is restored, and
		/// the area screen then computes no results for this mode.
		/// </summary>
		void areaPerimeter3D_Click(object sender, EventArgs e)
		{
			var intent = new Intent (this, typeof(CogoCalculateAreaPerimeterActivity));
			intent.SetFlags (ActivityFlags.ClearTop | ActivityFlags.SingleTop);
			intent.PutExtra (Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject(new CogoCalcAreaPerimeterParam(){calcAreaPerimeterType = CalcAreaPerimeterType.AreaPerimeter3D}));
			this.StartActivity (intent);
		}
	}
}
