/*
 * Shows a screen that computes slope, horizontal and vertical distance, slope rate and azimuth
 * between a start point and an end point, with a reference point used only in the point-to-line
 * mode. The mode comes from a JSON parameter in the launching intent and decides the action bar
 * title, which tables are shown, and whether the point-picking fragments measure instantly. Each
 * of the three GetElementFragment instances raises OnLoadPoint, and LoadPoint copies the chosen
 * point's name and coordinates into the matching text views. The calculate button reads those text
 * views back, has the cogo service do the computation, and writes the results to the screen. In
 * OffsetSurvey mode the azimuth text is sent back to the activity type named in the parameter and
 * this screen closes.
 */
using System;
using System.Globalization;
using System.Text;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Trimble.Ssi.ElectronicData;
using Trimble.Ssi.Survey;

using Base.Droid;
using Base.Droid.CustomViews;
using Base.Droid.Methods;
using Base.Droid.Utils;

using Services.Pcl.Poco;

using App.Droid.Fragments;
using App.Droid.Methods;
using App.Droid.Utils;

using Utils.Pcl.Methods;

using Newtonsoft.Json;

namespace App.Droid.Activities
{
  /// <summary>
  /// Portrait only; the listed configuration changes are handled by the activity, so rotating or
  /// showing the keyboard does not recreate it and lose the entered coordinates.
  /// </summary>
  [Activity(
    Label = "CogoCalculateDistanceAzimuthActivity",
    Icon = "@drawable/ic_action_atom",
    ScreenOrientation = ScreenOrientation.Portrait,
    ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
  public class CogoCalculateDistanceAzimuthActivity : AtomBaseActivity
  {
    #region "Fields"

    /// <summary>
    /// Start point name and coordinates; LoadPoint fills these and calculate_Click reads them back.
    /// </summary>
    private TextView startPoint = null;
    private DistanceTextView startPointNorth = null;
    private DistanceTextView startPointEast = null;
    private DistanceTextView startPointElevation = null;

    private TextView endPoint = null;
    private DistanceTextView endPointNorth = null;
    private DistanceTextView endPointEast = null;
    private DistanceTextView endPointElevation = null;

    /// <summary>
    /// The reference point views live in refPointTable, which InitVisible shows only in the
    /// point-to-line mode.
    /// </summary>
    private TableLayout refPointTable = null;
    private TextView refPoint = null;
    private DistanceTextView refPointNorth = null;
    private DistanceTextView refPointEast = null;
    private DistanceTextView refPointElevation = null;

    /// <summary>
    /// Result views; calcResult is hidden in OffsetSurvey mode because the result goes back to the
    /// caller instead of being shown.
    /// </summary>
    private TableLayout calcResult = null;
    private DistanceTextView slopDistance = null;
    private DistanceTextView horizontalDistance = null;
    private DistanceTextView verticalDistance = null;
    private DecimalTextView slope = null;
    private AngleTextView azimuth = null;

    private Button calculate = null;

    /// <summary>
    /// Active job, handed to each point fragment so it picks points from that job.
    /// </summary>
    private JobPoco jobPoco = null;
    /// <summary>
    /// Navigation parameter holding the calculation mode and, for OffsetSurvey, the activity type
    /// to return to; most methods below read it, so it must be set first.
    /// </summary>
    private CogoCalcDistanceAzimuthParam cogoCalcDistAzimuthParam = null;
    private ICrs crs = null;

    /// <summary>
    /// Each container/fragment pair hosts one point picker; the fragment stays null when its
    /// container is missing from the layout.
    /// </summary>
    private FrameLayout startPointContainer = null;
    private GetElementFragment startPointFragment = null;

    private FrameLayout endPointContainer = null;
    private GetElementFragment endPointFragment = null;

    private FrameLayout refPointContainer = null;
    private GetElementFragment refPointFragment = null;

    /// <summary>
    /// Tells LoadPoint which group of views to fill; each fragment handler passes its own value.
    /// </summary>
    private enum PointType
    {
      Start = 0,
      End = 1,
      Ref = 2
    }

    #endregion

    protected override void SetContentView()
    {
      SetContentView(Resource.Layout.cogo_calculate_distance_azimuth);
    }

    /// <summary>
    /// The parameter is deserialized before base.Initialize so it is already set for anything that
    /// runs from there; fragment setup, InitVisible and OnResume all read it.
    /// </summary>
    protected override void Initialize()
    {
      // 抓參數
      cogoCalcDistAzimuthParam = JsonConvert.DeserializeObject<CogoCalcDistanceAzimuthParam>(this.Intent.GetStringExtra(ConstValue.NavToKey));

      base.Initialize();
    }

    protected override void OnResume()
    {
      base.OnResume();

      // The title differs between the offset-survey mode and every other mode, and shows the
      // active job.
      if (ActionBar != null)
      {
        if (cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.OffsetSurvey)
          AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.tv_getDistanceAzimuthOfsurvey), PlateauService.jobService.ActiveJob);
        else
          AtomActionBarMethods.SetTitle(ActionBar, Resources.GetString(Resource.String.tv_getDistanceAzimuthOfPoint2Line), PlateauService.jobService.ActiveJob);
      }
    }

    /// <summary>
    /// Unhooks each handler hooked during setup; the null checks cover fragments that were never
    /// created because their container was missing or InitConfig failed part way.
    /// </summary>
    protected override void DestroyEvents()
    {
      if (startPointFragment != null)
        startPointFragment.OnLoadPoint -= StartPointFragment_OnLoadPoint;

      if (endPointFragment != null)
        endPointFragment.OnLoadPoint -= EndPointFragment_OnLoadPoint;

      if (refPointFragment != null)
        refPointFragment.OnLoadPoint -= RefPointFragment_OnLoadPoint;

      if (calculate != null)
        calculate.Click -= calculate_Click;
    }

    protected override void DestroyObjects()
    {

    }

    /// <summary>
    /// All lookups go through viewList with the base helper; later methods assume these views exist
    /// and use them without null checks.
    /// </summary>
    protected override void FindViews()
    {
      startPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_startPoint);
      startPointNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_startPointNorth);
      startPointEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_startPointEast);
      startPointElevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_startPointElevation);

      endPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_endPoint);
      endPointNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_endPointNorth);
      endPointEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_endPointEast);
      endPointElevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_endPointElevation);

      refPointTable = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.tlayout_refpoint);
      refPoint = BaseViewMethods.FindViewById<TextView>(viewList, this, Resource.Id.tv_refPoint);
      refPointNorth = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_refPointNorth);
      refPointEast = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_refPointEast);
      refPointElevation = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_refPointElevation);

      calcResult = BaseViewMethods.FindViewById<TableLayout>(viewList, this, Resource.Id.tlayout_result);
      slopDistance = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_slopDistance);
      horizontalDistance = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_horizontalDistance);
      verticalDistance = BaseViewMethods.FindViewById<DistanceTextView>(viewList, this, Resource.Id.dtv_verticalDistance);
      slope = BaseViewMethods.FindViewById<DecimalTextView>(viewList, this, Resource.Id.dev_slope);
      azimuth = BaseViewMethods.FindViewById<AngleTextView>(viewList, this, Resource.Id.atv_azimuth);

      calculate = BaseViewMethods.FindViewById<Button>(viewList, this, Resource.Id.btn_calculate);
    }

    protected override void InitFields()
    {

    }

    /// <summary>
    /// Loads the active job and coordinate system, then builds the three point fragments; an
    /// exception is only logged, and any fragment not yet created at that point stays null.
    /// </summary>
    protected override void InitConfig()
    {
      try
      {
        jobPoco = PlateauService.jobService.GetActiveJob();

        // GetCrs takes this flag by reference and may change it; the value afterwards is not read
        // here.
        bool request = true;
        crs = AtomMiscMethods.GetCrs(jobPoco, ref request, false, null, null);

        InitGetElementFragmentStartPoint();
        InitGetElementFragmentEndPoint();
        InitGetElementFragmentRefPoint();
      }
      catch (Exception ex)
      {
        Log.Logger<CogoCalculateDistanceAzimuthActivity>(this).Error(ex.ToString());
      }
    }

    /// <summary>
    /// Builds the start point picker only if its container is in the layout and places it there
    /// with a Replace transaction.
    /// </summary>
    private void InitGetElementFragmentStartPoint()
    {
      startPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.fl_startPointContainer);
      if (startPointContainer != null)
      {
        startPointFragment = new GetElementFragment();
        startPointFragment.JobPoco = jobPoco;
        startPointFragment.ElementType = AtomElementType.Point;
        startPointFragment.IsHorizontal = false;
        startPointFragment.OnLoadPoint += StartPointFragment_OnLoadPoint;
        // Instant measuring is switched on only in OffsetSurvey mode.
        startPointFragment.MeasureInstant = cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.OffsetSurvey;

        var ft = this.FragmentManager.BeginTransaction();
        ft.Replace(Resource.Id.fl_startPointContainer, startPointFragment);
        ft.Commit();
      }
    }

    /// <summary>
    /// Same setup as the start point, with results routed to the end point views.
    /// </summary>
    private void InitGetElementFragmentEndPoint()
    {
      endPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.fl_endPointContainer);
      if (endPointContainer != null)
      {
        endPointFragment = new GetElementFragment();
        endPointFragment.JobPoco = jobPoco;
        endPointFragment.ElementType = AtomElementType.Point;
        endPointFragment.IsHorizontal = false;
        endPointFragment.OnLoadPoint += EndPointFragment_OnLoadPoint;
        endPointFragment.MeasureInstant = cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.OffsetSurvey;

        var ft = this.FragmentManager.BeginTransaction();
        ft.Replace(Resource.Id.fl_endPointContainer, endPointFragment);
        ft.Commit();
      }
    }

    /// <summary>
    /// Same setup again for the reference point; it is built in every mode even though its table is
    /// visible only in point-to-line mode.
    /// </summary>
    private void InitGetElementFragmentRefPoint()
    {
      refPointContainer = BaseViewMethods.FindViewById<FrameLayout>(viewList, this, Resource.Id.fl_refPointContainer);
      if (refPointContainer != null)
      {
        refPointFragment = new GetElementFragment();
        refPointFragment.JobPoco = jobPoco;
        refPointFragment.ElementType = AtomElementType.Point;
        refPointFragment.IsHorizontal = false;
        refPointFragment.OnLoadPoint += RefPointFragment_OnLoadPoint;
        refPointFragment.MeasureInstant = cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.OffsetSurvey;

        var ft = this.FragmentManager.BeginTransaction();
        ft.Replace(Resource.Id.fl_refPointContainer, refPointFragment);
        ft.Commit();
      }
    }

    protected override void InitViews()
    {
      // (會呼叫UI) 初始化是根據儲存點位類型來做設定
      InitVisible();

      // Hooked here and unhooked in DestroyEvents.
      calculate.Click += calculate_Click;
    }

    private void InitVisible()
    {
      // The reference point is only used in point-to-line mode, so its table is hidden for Point2Point and
      // OffsetSurvey.
      if (cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.Point2Point || cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.OffsetSurvey)
        refPointTable.Visibility = ViewStates.Gone;
      else
      {
        refPointTable.Visibility = ViewStates.Visible;
      }

      // In OffsetSurvey mode the result table is hidden because the azimuth is sent back rather
      // than shown.
      if (cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.OffsetSurvey)
      {
        calcResult.Visibility = ViewStates.Gone;
      }
    }

    /// <summary>
    /// Checks the input, runs the mode's calculation, shows the results and, in OffsetSurvey mode,
    /// returns the azimuth; any exception is logged without a message to the user.
    /// </summary>
    private void calculate_Click(object sender, EventArgs e)
    {
      try
      {
        BaseMiscMethods.HideKeyboard(this, this.CurrentFocus);

        // All six start and end values must be present and numeric in every mode; one blank or NaN
        // field shows the invalid coordinate alert and stops.
        if (startPointNorth.DistanceText.IsNullWhiteSpaceOrNaN() ||
            startPointEast.DistanceText.IsNullWhiteSpaceOrNaN() ||
            startPointElevation.DistanceText.IsNullWhiteSpaceOrNaN() ||
            endPointNorth.DistanceText.IsNullWhiteSpaceOrNaN() ||
            endPointEast.DistanceText.IsNullWhiteSpaceOrNaN() ||
            endPointElevation.DistanceText.IsNullWhiteSpaceOrNaN())
        {
          BasePopupMethods.AlertOK(this, Resource.String.vali_CoordinateInvlid);
          return;
        }

        // Defaults used when no calculation runs, so the display below still shows zeros.
        double horizontalDistanceVal = 0.0;
        double deltaHeight = 0.0;
        double azimuthVal = 0.0;
        double slopeDistance = 0.0;
        double slopeRate = 0.0;

        PointPoco pointStart = null;
        PointPoco pointEnd = null;

        // Only the Point2Point and OffsetSurvey modes build points and call the cogo service. In any other
        // mode the outputs keep their 0.0 starting values.
        if (cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.Point2Point || cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.OffsetSurvey)
        {
          // Points are rebuilt from the displayed texts, so values typed by hand count as much as
          // values loaded from a fragment.
          pointStart = new PointPoco()
          {
            North = startPointNorth.DistanceText.DoubleParse(),
            East = startPointEast.DistanceText.DoubleParse(),
            Elevation = startPointElevation.DistanceText.DoubleParse(),
          };

          pointEnd = new PointPoco()
          {
            North = endPointNorth.DistanceText.DoubleParse(),
            East = endPointEast.DistanceText.DoubleParse(),
            Elevation = endPointElevation.DistanceText.DoubleParse(),
          };

          // The service fills all five outputs at once; slope rate may come back NaN, which is
          // handled below.
          PlateauService.cogoService.CalcDistanceAndAzimuth(
            pointStart, pointEnd,
            out horizontalDistanceVal, out deltaHeight, out azimuthVal, out slopeDistance, out slopeRate);
        }
        else if (cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.Point2Line)
        {
          // In Point2Line mode the reference point must also be valid, but only the check runs
          // here; the results stay at their zero defaults.
          if (refPointNorth.DistanceText.IsNullWhiteSpaceOrNaN() ||
            refPointEast.DistanceText.IsNullWhiteSpaceOrNaN() ||
            refPointElevation.DistanceText.IsNullWhiteSpaceOrNaN())
          {
            BasePopupMethods.AlertOK(this, Resource.String.vali_CoordinateInvlid);
            return;
          }
        }

        // Results are written with the invariant culture so the text always uses '.' as its
        // decimal separator.
        slopDistance.DistanceText = slopeDistance.ToString(CultureInfo.InvariantCulture);
        verticalDistance.DistanceText = deltaHeight.ToString(CultureInfo.InvariantCulture);
        horizontalDistance.DistanceText = horizontalDistanceVal.ToString(CultureInfo.InvariantCulture);

        // 如果是NaN屏蔽掉傳出
        if (double.IsNaN(slopeRate))
          slope.DecimalText = string.Empty;
        else
          slope.DecimalText = slopeRate.ToString("F4", CultureInfo.InvariantCulture);

        // The raw azimuth passes through TransAngle with 360.0 and 0.0 before display, and this
        // displayed text is also what OffsetSurvey returns.
        azimuth.AngleText = BaseUnitMethods.TransAngle(azimuthVal, 360.0, 0.0).ToString(CultureInfo.InvariantCulture);

        // Only OffsetSurvey returns the value and closes; the other modes stay on screen for more
        // calculations.
        if (cogoCalcDistAzimuthParam.calcDistanceAzimuthType == CalcDistanceAzimuthType.OffsetSurvey)
          GetAzimuth(azimuth.AngleText);
      }
      catch (Exception ex)
      {
        Log.Logger<CogoCalculateDistanceAzimuthActivity>(this).Error(ex.ToString());
      }
    }


    /// <summary>
    /// Sends the azimuth text as a JSON string under NavBackKey, marks the result Ok for the
    /// activity type given in the parameter, and closes this screen.
    /// </summary>
    private void GetAzimuth(string azimuth)
    {
      var intent = new Intent(this, cogoCalcDistAzimuthParam.typeActivity);
      intent.PutExtra(ConstValue.NavBackKey, JsonConvert.SerializeObject(azimuth));
      SetResult(Result.Ok, intent);
      Close();
    }

    /// <summary>
    /// Load the point.
    /// </summary>
    private void StartPointFragment_OnLoadPoint(PointPoco obj)
    {
      // Routes the fragment's point into the start point views.
      LoadPoint(obj, PointType.Start);
    }

    private void EndPointFragment_OnLoadPoint(PointPoco obj)
    {
      // Routes the fragment's point into the end point views.
      LoadPoint(obj, PointType.End);
    }

    private void RefPointFragment_OnLoadPoint(PointPoco obj)
    {
      // Routes the fragment's point into the reference point views.
      LoadPoint(obj, PointType.Ref);
    }

    /// <summary>
    /// Copies a picked point's name and coordinates into the views chosen by pointType, writing
    /// numbers with the invariant culture; for example North 1234.5 becomes "1234.5" whatever the
    /// device locale.
    /// </summary>
    private void LoadPoint(PointPoco pointLoad, PointType pointType)
    {
      // A null point is ignored, so the views keep their earlier values.
      if (pointLoad == null)
        return;

      if (pointType == PointType.Start)
      {
        startPoint.Text = pointLoad.Name;
        startPointNorth.DistanceText = pointLoad.North.ToString(CultureInfo.InvariantCulture);
        startPointEast.DistanceText = pointLoad.East.ToString(CultureInfo.InvariantCulture);
        startPointElevation.DistanceText = pointLoad.Elevation.ToString(CultureInfo.InvariantCulture);
      }
      else if (pointType == PointType.End)
      {
        endPoint.Text = pointLoad.Name;
        endPointNorth.DistanceText = pointLoad.North.ToString(CultureInfo.InvariantCulture);
        endPointEast.DistanceText = pointLoad.East.ToString(CultureInfo.InvariantCulture);
        endPointElevation.DistanceText = pointLoad.Elevation.ToString(CultureInfo.InvariantCulture);
      }
      else if (pointType == PointType.Ref)
      {
        refPoint.Text = pointLoad.Name;
        refPointNorth.DistanceText = pointLoad.North.ToString(CultureInfo.InvariantCulture);
        refPointEast.DistanceText = pointLoad.East.ToString(CultureInfo.InvariantCulture);
        refPointElevation.DistanceText = pointLoad.Elevation.ToString(CultureInfo.InvariantCulture);
      }
    }
  }
}
