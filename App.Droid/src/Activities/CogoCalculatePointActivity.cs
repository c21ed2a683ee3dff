/*
 * Computes a new coordinate point in one of three modes, chosen by calcPointType in the JSON
 * navigation parameter: azimuth and distance from a start point, a turned angle from a backsight,
 * or two distances measured from two points. InitVisible shows the input widgets and result rows
 * for the chosen mode and relabels the shared point inputs to match. On Calculate, calculate_Click
 * checks the inputs and has the cogo service split the entered text into parts and compute the
 * point. It then soft-inserts the point as a CogoPointPoco, fills that mode's result views,
 * overlays a result fragment and navigates back. Exceptions at any step are logged and not shown
 * to the user.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;

using Base.Droid.Adapters;
using Base.Droid.Components;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Newtonsoft.Json;
using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;
using App.Droid.Views;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using View = Android.Views.View;
using Math = System.Math;
using Trimble.Ems.ItemList;

namespace App.Droid.Activities
{
    /// <summary>
    /// Declaring these configuration changes keeps the activity, and the parameter and views it
    /// holds, alive through rotation and keyboard changes.
    /// </summary>
    [Activity(Label = "CogoActivity", Icon = "@drawable/ic_action_atom", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class CogoCalculatePointActivity : AtomBaseActivity
    {
		#region UI properties

		Button calculate;

		LinearLayout calculateDistanceAzimuthLL;
		TextView deltaEast;
		TextView deltaNorth;
		AngleTextView deltaAzimuth;
		DistanceTextView deltaHorizontal;
		DistanceTextView deltaDelevation;
		DistanceTextView deltaSlope;
		AngleTextView deltaVertAngle;

		TableRow turnedAngleRow;
		AngleTextView azimuth1;
		AngleTextView azimuth2;
		TableRow amountTurnedRow;
		AngleTextView turnedAngle1;
		AngleTextView angleDifference;
		AngleTextView azimuthOnHand;

        TableRow distanceDistanceRow;
        DistanceTextView sideDistance1;
        DistanceTextView sideDistance2;
		
		/// <summary>
		/// The start point in every mode, labelled as initial station, turn-off point or first
		/// point; its GeometryPointPoco is the origin for every calculation here.
		/// </summary>
		TextChangePoint sourcePoint;
		
		/// <summary>
		/// The second point in every mode (end station, backsight or second point); its LeftText is
		/// checked before calculating and is passed to NewPoint to name the new point.
		/// </summary>
		TextChangePoint destinationPoint;

        /// <summary>
        /// Holds the direction-distance text in Azimuth mode and the foresight in TurnedAngle mode,
        /// and is hidden in DistanceDistance mode.
        /// </summary>
        TextWithImageChangePoint distanceAndAzimuth;

        TextWithImageChangePoint turnedAngle;

        TextWithImageChangePoint firstDistance;

        TextWithImageChangePoint secondDistance;

		#endregion

		/// <summary>
		/// Deserialized in Initialize; InitVisible and calculate_Click branch on its calcPointType
		/// without a null check.
		/// </summary>
		CogoCalcPointParam cogoCalcPointParam;
		
		protected override void SetContentView()
		{
			 SetContentView (Resource.Layout.activity_cogo_calculate_point);
		}
		
		protected override void Initialize()
		{
			cogoCalcPointParam = JsonConvert.DeserializeObject<CogoCalcPointParam>(Intent.GetStringExtra(ConstValue.NavToKey));

			base.Initialize ();
		}

		protected override void OnResume()
		{
			base.OnResume ();

			if (ActionBar != null)
			{
				ActionBar.SetTitle(this.Resources.GetString(Resource.String.cogoCalculatePoint_field_title), PlateauService.jobService.ActiveJob);
			}
		}

		protected override void DestroyEvents()
		{
			if (calculate != null)
				calculate.Click -= calculate_Click;
		}

		protected override void DestroyObjects()
		{
		}

		protected override void FindViews()
		{
			this.calculate = this.FindViewById<Button>(viewList, Resource.Id.calculate);
			this.calculateDistanceAzimuthLL = this.FindViewById<LinearLayout>(viewList, Resource.Id.calculateDistanceAzimuthLL);
			this.deltaEast = this.FindViewById<TextView>(viewList, Resource.Id.deltaEast);
			this.deltaNorth = this.FindViewById<TextView>(viewList, Resource.Id.deltaNorth);
			this.deltaAzimuth = this.FindViewById<AngleTextView>(viewList, Resource.Id.deltaAzimuth);
			this.deltaHorizontal = this.FindViewById<DistanceTextView>(viewList, Resource.Id.deltaHorizontal);
			this.deltaDelevation = this.FindViewById<DistanceTextView>(viewList, Resource.Id.deltaDelevation);
			this.deltaSlope = this.FindViewById<DistanceTextView>(viewList, Resource.Id.deltaSlope);
			this.deltaVertAngle = this.FindViewById<AngleTextView>(viewList, Resource.Id.deltaVertAngle);
              
            this.turnedAngleRow = this.FindViewById<TableRow>(viewList, Resource.Id.turnedAngleRow);
			this.azimuth1 = this.FindViewById<AngleTextView>(viewList, Resource.Id.azimuth1);
			this.azimuth2 = this.FindViewById<AngleTextView>(viewList, Resource.Id.azimuth2);
			this.amountTurnedRow = this.FindViewById<TableRow>(viewList, Resource.Id.amountTurnedRow);
			this.turnedAngle1 = this.FindViewById<AngleTextView>(viewList, Resource.Id.turnedAngle1);
			this.angleDifference = this.FindViewById<AngleTextView>(viewList, Resource.Id.angleDifference);
			this.azimuthOnHand = this.FindViewById<AngleTextView>(viewList, Resource.Id.azimuthOnHand);

            this.distanceDistanceRow = this.FindViewById<TableRow>(viewList, Resource.Id.distanceDistanceRow);
            this.sideDistance1 = this.FindViewById<DistanceTextView>(viewList, Resource.Id.sideDistance1);
            this.sideDistance2 = this.FindViewById<DistanceTextView>(viewList, Resource.Id.sideDistance2);
                        
			this.sourcePoint = this.FindViewById<TextChangePoint>(viewList, Resource.Id.sourcePoint);
			
			this.destinationPoint = this.FindViewById<TextChangePoint>(viewList, Resource.Id.destinationPoint);
			
			this.distanceAndAzimuth = this.FindViewById<TextWithImageChangePoint>(viewList, Resource.Id.distanceAndAzimuth);

            this.firstDistance = this.FindViewById<TextWithImageChangePoint>(viewList, Resource.Id.firstDistance);

            this.secondDistance = this.FindViewById<TextWithImageChangePoint>(viewList, Resource.Id.secondDistance);

			this.turnedAngle = this.FindViewById<TextWithImageChangePoint>(viewList, Resource.Id.turnedAngle);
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
            this.calculate.Text = Resources.GetString(Resource.String.cogo_calculateBtn);
			// The icon rows and right icons are hidden, leaving only the text parts of these input
			// widgets.
			this.sourcePoint.HidePointIconsLayout();
			this.destinationPoint.HidePointIconsLayout();
			this.distanceAndAzimuth.HideRightIcon();
			this.turnedAngle.HideRightIcon();
            this.firstDistance.HideRightIcon();
            this.secondDistance.HideRightIcon();
		}

		/// <summary>
		/// Each handled mode sets the visibility of every mode-specific section, so nothing from
		/// another mode stays visible; an unknown type leaves the layout defaults.
		/// </summary>
		void InitVisible()
		{
			if (cogoCalcPointParam.calcPointType == CalcPointType.Azimuth) {
				this.calculateDistanceAzimuthLL.Visibility = ViewStates.Visible;
				this.turnedAngleRow.Visibility = ViewStates.Gone;
				this.amountTurnedRow.Visibility = ViewStates.Gone;
                this.distanceDistanceRow.Visibility = ViewStates.Gone;
				this.sourcePoint.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoInitialStation_field_title);
				this.destinationPoint.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoEndStation_field_title);
				this.distanceAndAzimuth.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoDirectionDistance_field_title);
                this.turnedAngle.Visibility = ViewStates.Gone;
                this.firstDistance.Visibility = ViewStates.Gone;
                this.secondDistance.Visibility = ViewStates.Gone;
			} else if (cogoCalcPointParam.calcPointType == CalcPointType.TurnedAngle) {
				this.calculateDistanceAzimuthLL.Visibility = ViewStates.Gone;
				this.turnedAngleRow.Visibility = ViewStates.Visible;
				this.amountTurnedRow.Visibility = ViewStates.Visible;
                this.distanceDistanceRow.Visibility = ViewStates.Gone;
				this.sourcePoint.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoTurnOffPoint_title);
				this.destinationPoint.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoBackSite_field_title);
                this.turnedAngle.Visibility = ViewStates.Visible;
                this.distanceAndAzimuth.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoForeSite_field_title);
                this.turnedAngle.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoTurnAngle_title);
                this.firstDistance.Visibility = ViewStates.Gone;
                this.secondDistance.Visibility = ViewStates.Gone;
			} else if (cogoCalcPointParam.calcPointType == CalcPointType.DistanceDistance) {
				this.calculateDistanceAzimuthLL.Visibility = ViewStates.Gone;
				this.turnedAngleRow.Visibility = ViewStates.Gone;
				this.amountTurnedRow.Visibility = ViewStates.Gone;
                this.distanceDistanceRow.Visibility = ViewStates.Visible;
				this.sourcePoint.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoFirstPoint_field_title);
				this.destinationPoint.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoSecondPoint_title);
                this.distanceAndAzimuth.Visibility = ViewStates.Gone;
                this.turnedAngle.Visibility = ViewStates.Gone;
                this.firstDistance.Visibility = ViewStates.Visible;
                this.firstDistance.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoFirstDistanceFromFirstPoint_title);
                this.secondDistance.Visibility = ViewStates.Visible;
                this.secondDistance.LeftText = CurrentContext.Resources.GetString(Resource.String.cogoSecondDistanceFromSecondPoint_title);
			}
		}

		/// <summary>
		/// Each mode runs the same sequence: check the inputs, split the text, compute the point,
		/// build a CogoPointPoco, soft-insert it, show the result fragment, fill the result views
		/// and navigate back.
		/// </summary>
		void calculate_Click(object sender, EventArgs e)
		{
			try
			{
				if (cogoCalcPointParam.calcPointType == CalcPointType.Azimuth)
				{
				    // The checks run in order and the first failure alerts and returns before any
				    // service call, so nothing is saved from incomplete input.
				    if (string.IsNullOrEmpty(destinationPoint.LeftText))
				    {
				        BasePopupMethods.AlertOK(this, Resource.String.cogoDestinationPointIsNull_warning);
				        return;
				    }
				    else if (string.IsNullOrEmpty(distanceAndAzimuth.LeftText))
				    {
				        BasePopupMethods.AlertOK(this, Resource.String.cogoDistanceAndAzimuthIsNull_warning);
				        return;
				    }
					// NewPoint derives the new point's name from the destination widget's text
					// before the geometry is computed.
					NamePoco namePoco = PlateauService.cogoService.NewPoint(destinationPoint.LeftText);
					string azimuth;
					string distance;
					string description;
					FeatureFlag flag;
					// The entered direction-distance text is split into azimuth, distance and
					// description strings and a feature flag, returned through out parameters.
					PlateauService.cogoService.SplitDirectionDistance (this.distanceAndAzimuth.LeftText, out azimuth, out distance, out description, out flag);
					// The new position is computed from the start point along the parsed azimuth
					// for the parsed distance.
					GeometryPointPoco pointPoco = PlateauService.cogoService.CalcAzimuth (sourcePoint.GeometryPointPoco, azimuth, distance);
					CogoPointPoco cogoPointPoco = new CogoPointPoco ();
					cogoPointPoco.NamePoco = namePoco;
					cogoPointPoco.GeometryPointPoco = pointPoco;
					cogoPointPoco.FeatureFlag = flag;
					// Description is assigned only when the parsed text is non-empty; otherwise
					// the poco keeps its default.
					if (!String.IsNullOrEmpty (description))
					{
						cogoPointPoco.Description = description;
					}
						// The single point is wrapped in a list, as the insert takes a batch, and
						// saved with the save-points mask.
						PlateauService.pointService.SoftInsertCogoPoints (new List<CogoPointPoco>(){cogoPointPoco}, ItemListAddNewSaveItems.SaveItemSavePointsMask);
						// The result fragment is added before NavBack, with the computed point
						// serialized into its arguments.
						ResultCalculateCogoAlert (new CalcResultParam (){ calcPointType = cogoCalcPointParam.calcPointType, cogoPointPoco = cogoPointPoco });
						// The delta views are filled from the inserted point's geometry.
						InitCalculatedDistanceAndAzimuth(cogoPointPoco.GeometryPointPoco);


						// NavBack runs right after the save, even though the result fragment and
						// delta views were just populated.
						NavBack ();
				}
				else if (cogoCalcPointParam.calcPointType == CalcPointType.TurnedAngle)
				{
				    if (string.IsNullOrEmpty(destinationPoint.LeftText))
				    {
				        BasePopupMethods.AlertOK(this, Resource.String.cogoBackSiteIsNull_warning);
				        return;
				    }
				    else if (string.IsNullOrEmpty(distanceAndAzimuth.LeftText))
				    {
				        BasePopupMethods.AlertOK(this, Resource.String.cogoForeSiteIsNull_warning);
				        return;
				    }
				    else if (string.IsNullOrEmpty(turnedAngle.LeftText))
				    {
				        BasePopupMethods.AlertOK(this, Resource.String.cogoTurnAngleIsNull_warning);
				        return;
				    }
                    NamePoco namePoco = PlateauService.cogoService.NewPoint(destinationPoint.LeftText);
                    string fore;
                    string back;
                    string turned;
                    string distance;
                    string description;
                    FeatureFlag flag;
                    // Unlike the azimuth split, this one also takes both point geometries, and
                    // returns back, fore and turned angle strings plus a distance, description and
                    // flag.
                    PlateauService.cogoService.SplitTurnAngle(this.sourcePoint.GeometryPointPoco, this.distanceAndAzimuth.LeftText,
                        this.destinationPoint.GeometryPointPoco, this.turnedAngle.LeftText,out back, out fore, out turned, out distance, out description, out flag);

					// The new point is computed from the turn-off point using the back and fore
					// directions, the turned angle and the distance.
					GeometryPointPoco pointPoco = PlateauService.cogoService.CalcTurnedAngle(sourcePoint.GeometryPointPoco,
                        back, fore, turned, distance);
					CogoPointPoco cogoPointPoco = new CogoPointPoco ();
					cogoPointPoco.NamePoco = namePoco;
					cogoPointPoco.GeometryPointPoco = pointPoco;
					cogoPointPoco.FeatureFlag = flag;
					if (!String.IsNullOrEmpty (description))
					{
						cogoPointPoco.Description = description;
					}
					
					PlateauService.pointService.SoftInsertCogoPoints (new List<CogoPointPoco>(){cogoPointPoco}, ItemListAddNewSaveItems.SaveItemSavePointsMask);
					ResultCalculateCogoAlert (new CalcResultParam (){ calcPointType = cogoCalcPointParam.calcPointType, cogoPointPoco = cogoPointPoco });
					InitCalculatedTurnAngle(cogoPointPoco.GeometryPointPoco);
					NavBack ();
				}
                else if (cogoCalcPointParam.calcPointType == CalcPointType.DistanceDistance)
                {
                    if (string.IsNullOrEmpty(destinationPoint.LeftText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.cogoSecondPointIsNull_warning);
                        return;
                    }
                    else if (string.IsNullOrEmpty(firstDistance.LeftText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.cogoFirstDistanceIsNull_warning);
                        return;
                    }
                    else if (string.IsNullOrEmpty(secondDistance.LeftText))
                    {
                        BasePopupMethods.AlertOK(this, Resource.String.cogoSecondDistanceIsNull_warning);
                        return;
                    }
                    NamePoco namePoco = PlateauService.cogoService.NewPoint(destinationPoint.LeftText);
                    string distanceAzimuth1;
                    string distanceAzimuth2;
                    string description;
                    FeatureFlag flag;

                    // Each point's geometry is paired with its distance text into two combined
                    // strings, so CalcSidesDistance needs only those two strings and no point
                    // objects.
                    PlateauService.cogoService.SplitSidesDistance(this.sourcePoint.GeometryPointPoco, 
                        this.firstDistance.LeftText, this.destinationPoint.GeometryPointPoco, this.secondDistance.LeftText,
                        out distanceAzimuth1, out distanceAzimuth2, out description, out flag);

                    GeometryPointPoco pointPoco = PlateauService.cogoService.CalcSidesDistance(distanceAzimuth1, distanceAzimuth2);
                    CogoPointPoco cogoPointPoco = new CogoPointPoco();
                    cogoPointPoco.NamePoco = namePoco;
                    cogoPointPoco.GeometryPointPoco = pointPoco;
                    cogoPointPoco.FeatureFlag = flag;
                    if (!String.IsNullOrEmpty(description))
                    {
                        cogoPointPoco.Description = description;
                    }

                    PlateauService.pointService.SoftInsertCogoPoints(new List<CogoPointPoco>() { cogoPointPoco }, ItemListAddNewSaveItems.SaveItemSavePointsMask);
                    ResultCalculateCogoAlert(new CalcResultParam() { calcPointType = cogoCalcPointParam.calcPointType, cogoPointPoco = cogoPointPoco });
                    InitCalculatedDistanceDistanceResult(cogoPointPoco.GeometryPointPoco);
                    NavBack();
                }
                else
                {
					// Reached only for a calcPointType outside the three modes; nothing is saved
					// and the activity stays open.
					Trimble.Ems.Cross.Log.Logger<CogoCalculatePointActivity>(this).Error("undefined calcPointType");
                }
			}
			catch (System.Exception error)
			{
				Trimble.Ems.Cross.Log.Logger<CogoCalculatePointActivity>(this).Error(error.ToString());
			}
		}
		
		/// <summary>
		/// Fills the Azimuth-mode result block with values measured from the start point to the new
		/// point; every value arrives from the cogo service already formatted as a string.
		/// </summary>
		void InitCalculatedDistanceAndAzimuth(GeometryPointPoco pointPoco)
		{
            this.deltaEast.Text = PlateauService.cogoService.DeltaEastCalc(sourcePoint.GeometryPointPoco.East, pointPoco.East);
            this.deltaNorth.Text = PlateauService.cogoService.DeltaNorthCalc(sourcePoint.GeometryPointPoco.North, pointPoco.North);
            string azimuth = PlateauService.cogoService.Azimuth2DCalc (sourcePoint.GeometryPointPoco, pointPoco);
            this.deltaAzimuth.AngleText = azimuth;

            string distance = PlateauService.cogoService.Distance2DCalc (sourcePoint.GeometryPointPoco, pointPoco);
            this.deltaHorizontal.DistanceText = distance;

            string deltaElevation = PlateauService.cogoService.ElevationCalc(sourcePoint.GeometryPointPoco.Elevation, pointPoco.Elevation);
            this.deltaDelevation.DistanceText = deltaElevation;

            string slope = PlateauService.cogoService.SlopeCalc(sourcePoint.GeometryPointPoco, pointPoco);
            this.deltaSlope.DistanceText = slope;

            // The vertical angle is computed from the start point to the new point, using both
            // positions.
            string deltaAzimuth = PlateauService.cogoService.VerticalAngleCalc(sourcePoint.GeometryPointPoco, pointPoco);
            this.deltaVertAngle.AngleText = deltaAzimuth;

		    // The azimuth, distance and elevation strings computed above are reused, not
		    // recomputed, in the parameter handed to SetAddCogoDistanceAzimuth.
		    var para = new AddCogoDistanceAzimuthParam();
		    para.geometryPointPoco = pointPoco;
		    para.azimuth = azimuth;
		    para.distance = distance;
		    para.deltaElevation = deltaElevation;

		    SetAddCogoDistanceAzimuth(para);
		}

		/// <summary>
		/// Fills the TurnedAngle result rows. azimuth1 runs from the turn-off point to the
		/// foresight widget's point and azimuth2 from the turn-off point to the new point. The
		/// turned angle and angle difference use the turn-off point, the foresight and the
		/// backsight.
		/// </summary>
		void InitCalculatedTurnAngle(GeometryPointPoco pointPoco)
		{
			this.azimuth1.AngleText = PlateauService.cogoService.Azimuth2DCalc (sourcePoint.GeometryPointPoco, distanceAndAzimuth.GeometryPointPoco);
			this.azimuth2.AngleText = PlateauService.cogoService.Azimuth2DCalc (sourcePoint.GeometryPointPoco, pointPoco);

			this.turnedAngle1.AngleText = PlateauService.cogoService.TurnAngleCalc(sourcePoint.GeometryPointPoco,
			    distanceAndAzimuth.GeometryPointPoco, destinationPoint.GeometryPointPoco);

            this.angleDifference.AngleText = PlateauService.cogoService.DiffAzimuthCalc(sourcePoint.GeometryPointPoco,
                distanceAndAzimuth.GeometryPointPoco,destinationPoint.GeometryPointPoco);

            // The azimuth on hand shows the same text as azimuth2, the direction to the new point.
            this.azimuthOnHand.AngleText = this.azimuth2.AngleText;
		}
		
		/// <summary>
		/// Shows the distance from each input point to the new point, then the turned angle at the
		/// first point between the new point and the second point.
		/// </summary>
		void InitCalculatedDistanceDistanceResult(GeometryPointPoco pointPoco)
		{
		    this.sideDistance1.DistanceText = PlateauService.cogoService.Distance2DCalc(sourcePoint.GeometryPointPoco, pointPoco);
            this.sideDistance2.DistanceText = PlateauService.cogoService.Distance2DCalc(destinationPoint.GeometryPointPoco, pointPoco);

            // InitVisible hides this row in DistanceDistance mode; it is shown here so the
            // computed turned angle is visible.
            this.amountTurnedRow.Visibility = ViewStates.Visible;
            this.turnedAngle1.AngleText = PlateauService.cogoService.TurnAngleCalc(sourcePoint.GeometryPointPoco,
                pointPoco, destinationPoint.GeometryPointPoco);
		}
		
		/// <summary>
		/// The CalcResultParam is wrapped in a CalcPointResultParam and serialized to JSON as the
		/// fragment's arguments. The fragment is added to Android.Resource.Id.Content, the window's
		/// content root, so it covers the whole layout instead of a single container.
		/// </summary>
		void ResultCalculateCogoAlert(CalcResultParam calcResultParam)
		{
			var fragment = new CogoCalculatePointResultFragment ();
			CalcPointResultParam resultParam = new CalcPointResultParam ();
			resultParam.calcResultParam = calcResultParam;
			Intent intent = new Intent ();
			intent.PutExtra (Base.Droid.Utils.ConstValue.NavToKey, JsonConvert.SerializeObject (resultParam));
			fragment.Arguments = intent.Extras;

			var fragmentTransaction = this.FragmentManager.BeginTransaction();
			fragmentTransaction.Add(Android.Resource.Id.Content, fragment);
			fragmentTransaction.Commit();
		}
	}
}
