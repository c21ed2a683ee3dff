/*
 * A frame layout that shows optical stakeout guidance through a compass child and a point child,
 * both switched to optical mode. Callers set TargetPoint, CurrentPoint and StationPoint, plus
 * optionally StartPoint/EndPoint, RotateAngle and IsStationPerspective, then call SetNavigation.
 * SetNavigation works out the current-to-target distance and grid bearing and the station/current
 * azimuths. It pushes ratios and angles into the children and redraws them. The length unit label
 * and locale decimal separator are resolved once at construction and handed to the point view.
 * LeftRight, ForwardBackward and IsStationPerspective forward their values to the point view.
 */
namespace App.Droid.CustomViews
{
    using Android.Content;
    using Android.Runtime;
    using Android.Text;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using App.Droid.Utils;
    using Base.Droid.Methods;
    using Base.Droid.Utils;
    using Java.Text;
    using Services.Pcl.Poco;
    using System;
    using System.Globalization;
    using Trimble.Ems.GeodeticXWrapper;
    using Trimble.Ems.Units;

    /// <summary>
    /// 定放样光学
    /// </summary>
    public class StakeoutNavigationOptical : FrameLayout
    {
        private StakeoutNavigationCompass compass;
        private StakeoutNavigationPoint point;

        private Context context;

        private string lengthUnit;
        /// <summary>
        /// Locale decimal separator, read once at construction and shared with the point view.
        /// </summary>
        protected char decimalSeparator;

        private float imageWidth = 300;
        private PointPoco targetPoint;
        private PointPoco currentPoint;
        private PointPoco stationPoint;
        private PointPoco startPoint;
        private PointPoco endPoint;
        /// <summary>
        /// Degrees added to both station/current azimuths before they are used as the view's
        /// reference direction.
        /// </summary>
        private double rotateAngle = 0f;
        /// <summary>
        /// True uses the station-to-current azimuth as the reference direction, false the
        /// current-to-station one.
        /// </summary>
        private bool isStationPerspective = true;

        protected StakeoutNavigationOptical(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public StakeoutNavigationOptical(Context context) : this(context, null)
        {
            this.context = context;
        }

        public StakeoutNavigationOptical(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            this.context = context;
        }

        public StakeoutNavigationOptical(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;
            // 加载布局文件
            Inflate(context, Resource.Layout.stakeout_navigation_optical, this);

            // Taken from the Java number format for the configuration locale; the cast assumes a
            // DecimalFormat instance.
            this.decimalSeparator = ((DecimalFormat)NumberFormat.GetInstance(context.Resources.Configuration.Locale)).DecimalFormatSymbols.DecimalSeparator;
            // 初始化
            this.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region 组件初始化
        private void Initialize()
        {
            this.FindViews();

            this.InitFields();

            this.InitViews();
        }

        private void FindViews()
        {
            this.compass = this.FindViewById<StakeoutNavigationCompass>(Resource.Id.compass);
            // Optical mode is set as soon as each child is found, before any navigation values
            // reach it.
            this.compass.IsOptical = true;
            this.point = this.FindViewById<StakeoutNavigationPoint>(Resource.Id.point);
            this.point.IsOptical = true;
        }

        private void InitFields()
        {
            // Label follows the global length unit; if none of the three units matches, lengthUnit
            // stays null and null is passed on.
            if (UnitDecimal.Unit.Length == DistanceType.Meter)
            {
                this.lengthUnit = this.Resources.GetString(Resource.String.Unit_Meter);
            }
            else if (UnitDecimal.Unit.Length == DistanceType.Foot)
            {
                this.lengthUnit = this.Resources.GetString(Resource.String.Unit_InternationalFeet);
            }
            else if (UnitDecimal.Unit.Length == DistanceType.USFoot)
            {
                this.lengthUnit = this.Resources.GetString(Resource.String.Unit_USFeet);
            }
            // The point view gets the label and separator here; they are not refreshed if the unit
            // or locale changes later.
            this.point.lengthUnit = this.lengthUnit;
            this.point.decimalSeparator = this.decimalSeparator;
        }

        private void InitViews()
        {

        }
        #endregion

        /// <summary>
        /// Needs TargetPoint, CurrentPoint and StationPoint to be set. While any of them is null,
        /// the method returns without changing the views.
        /// </summary>
        public void SetNavigation()
        {
            if (this.TargetPoint == null || this.CurrentPoint == null || this.StationPoint == null)
            {
                return;
            }

            // 仪器站与未放样测量点距离
            double surveyLength = Math.Sqrt(Math.Pow(TargetPoint.East - CurrentPoint.East, 2) + Math.Pow(TargetPoint.North - CurrentPoint.North, 2));
            //  仪器站与放样之后的测量点距离
            double stakeoutLength = Math.Sqrt(Math.Pow(CurrentPoint.East - StationPoint.East, 2) + Math.Pow(CurrentPoint.North - StationPoint.North, 2));

            // 方位角
            PlateauService.cogoService.CalcDistanceAndAzimuth(StationPoint, CurrentPoint, out _, out double azimuthFrom);

            // Azimuths in both directions: azimuthFrom is station to current point, azimuthTo is
            // current point to station.
            PlateauService.cogoService.CalcDistanceAndAzimuth(CurrentPoint, StationPoint, out _, out double azimuthTo);

            // RotateAngle shifts both references equally, so the result does not depend on
            // perspective.
            azimuthFrom = azimuthFrom + this.RotateAngle;
            azimuthTo = azimuthTo + this.RotateAngle;

            if (this.TargetPoint != null && this.CurrentPoint != null)
            {
                // Grid bearing from current to target, clockwise from north, built quadrant by
                // quadrant from atan(|dE|/|dN|).
                float targetBearing = 0;

                // 目标点坐标差
                double deltaEast = TargetPoint.East - CurrentPoint.East;
                double deltaNorth = TargetPoint.North - CurrentPoint.North;

                // Axis cases come first and avoid a division by zero; equal points fall into the
                // first case and give 0.
                if (deltaEast.CompareTo(0) == 0 && deltaNorth.CompareTo(0) >= 0)
                {
                    targetBearing = 0;
                }
                else if ((deltaEast.CompareTo(0) == 0) && (deltaNorth.CompareTo(0) < 0))
                {
                    targetBearing = 180;
                }
                else if ((deltaEast.CompareTo(0) >= 0) && (deltaNorth.CompareTo(0) == 0))
                {
                    targetBearing = 90;
                }
                else if ((deltaEast.CompareTo(0) < 0) && (deltaNorth.CompareTo(0) == 0))
                {
                    targetBearing = 270;
                }
                else if ((deltaEast.CompareTo(0) > 0) && (deltaNorth.CompareTo(0) > 0))
                {
                    // North-east: dE = 1, dN = 1 gives 45.
                    targetBearing = Convert.ToSingle(UnitMethods.RadianToDegree(Math.Atan(Math.Abs(deltaEast) / Math.Abs(deltaNorth))), CultureInfo.InvariantCulture);
                }
                else if ((deltaEast.CompareTo(0) > 0) && (deltaNorth.CompareTo(0) < 0))
                {
                    // South-east: dE = 1, dN = -1 gives 180 - 45 = 135.
                    targetBearing = Convert.ToSingle(UnitMethods.RadianToDegree(Math.PI - Math.Atan(Math.Abs(deltaEast) / Math.Abs(deltaNorth))), CultureInfo.InvariantCulture);
                }
                else if ((deltaEast.CompareTo(0) < 0) && (deltaNorth.CompareTo(0) < 0))
                {
                    // South-west: dE = -1, dN = -1 gives 180 + 45 = 225.
                    targetBearing = Convert.ToSingle(UnitMethods.RadianToDegree(Math.PI + Math.Atan(Math.Abs(deltaEast) / Math.Abs(deltaNorth))), CultureInfo.InvariantCulture);
                }
                else if ((deltaEast.CompareTo(0) < 0) && (deltaNorth.CompareTo(0) > 0))
                {
                    // North-west: dE = -1, dN = 1 gives 360 - 45 = 315.
                    targetBearing = Convert.ToSingle(UnitMethods.RadianToDegree((Math.PI * 2) - Math.Atan(Math.Abs(deltaEast) / Math.Abs(deltaNorth))), CultureInfo.InvariantCulture);
                }

                // surveyLength is the horizontal current-to-target distance; at 1 unit or more the
                // display switches to the far layout with reduced compass ratios.
                if (surveyLength.CompareTo(1) >= 0)
                {
                    this.compass.CircleRatio = 0.3f;
                    this.compass.TextRatio = 0.8f;
                    this.point.IsLargerThanOne = true;

                    // In far mode the target marker sits at a fixed 0.8 ratio whatever the actual
                    // distance.
                    this.point.TargetRatio = (float)0.8;

                    // Line guidance needs both line ends; otherwise the line values from an
                    // earlier call stay on the point view.
                    if (this.StartPoint != null && this.EndPoint != null)
                    {
                        PlateauService.cogoService.CalcDistanceAndAzimuth(StartPoint, EndPoint, out double startAndEndLength, out double startAzimuth, out double endAzimuth, out double startDownExcavation, out double endDownExcavation);

                        double targetAndStartDistance = Math.Sqrt(Math.Pow(TargetPoint.East - StartPoint.East, 2) + Math.Pow(TargetPoint.North - StartPoint.North, 2));

                        // LineAzimuth is the line's endAzimuth relative to the chosen reference
                        // direction, passed through BaseUnitMethods.TransAngle with 360 and 0.
                        this.point.LineAzimuth = BaseUnitMethods.TransAngle(this.IsStationPerspective ? -azimuthFrom + endAzimuth : -azimuthTo + endAzimuth, 360, 0);
                        // Target-to-start distance over line length: a target 30 from the start of
                        // a 100 long line gives 0.3.
                        this.point.LineRatio = targetAndStartDistance / startAndEndLength;
                    }
                }
                else
                {
                    this.compass.CircleRatio = 1f;
                    this.compass.TextRatio = 1f;
                    this.point.IsLargerThanOne = false;
                    // Near mode: the ratio equals the distance itself, e.g. 0.4 away gives 0.4, so
                    // the marker closes in on the center.
                    this.point.TargetRatio = (float)(surveyLength / 1);
                }
                // Bearing relative to the reference direction: azimuthFrom 30 and bearing 45 give
                // 15; unlike LineAzimuth, this is not normalized here.
                this.point.TargetAngle = (this.IsStationPerspective ? -(float)azimuthFrom : -(float)azimuthTo) + targetBearing;
                // Both children are invalidated so they redraw with the new values.
                this.point.Invalidate();
                this.compass.Invalidate();
            }
        }

        #region 属性

        /// <summary>
        /// 宽度，设置该属性也会设置圆的直径
        /// </summary>
        public float ImageWidth
        {
            get
            {
                return this.imageWidth;
            }
            set
            {
                this.imageWidth = value;
            }
        }

        public PointPoco TargetPoint
        {
            get
            {
                return this.targetPoint;
            }

            set
            {
                this.targetPoint = value;
            }
        }

        public PointPoco CurrentPoint
        {
            get
            {
                return this.currentPoint;
            }

            set
            {
                this.currentPoint = value;
            }
        }

        public PointPoco StationPoint
        {
            get
            {
                return this.stationPoint;
            }

            set
            {
                this.stationPoint = value;
            }
        }

        public PointPoco StartPoint
        {
            get
            {
                return this.startPoint;
            }

            set
            {
                this.startPoint = value;
            }
        }

        public PointPoco EndPoint
        {
            get
            {
                return this.endPoint;
            }

            set
            {
                this.endPoint = value;
            }
        }

        /// <summary>
        /// Write-only pass-through; the value is stored only in the point view.
        /// </summary>
        public double LeftRight { set => this.point.LeftRight = value; }

        public double ForwardBackward { set => this.point.ForwardBackward = value; }

        /// <summary>
        /// A new value is used only from the next SetNavigation call.
        /// </summary>
        public double RotateAngle
        {
            get
            {
                return this.rotateAngle;
            }

            set
            {
                this.rotateAngle = value;
            }
        }

        public bool IsStationPerspective
        {
            get
            {
                return this.isStationPerspective;
            }

            set
            {
                this.isStationPerspective = value;
                // Keeps the point view in step; the default true is not forwarded until this
                // setter runs.
                this.point.IsStationPerspective = this.isStationPerspective;
            }
        }
        #endregion
    }
}
