/*
 * Shows stakeout guidance toward a target point. A compass ring turns against the device heading,
 * a child point view is placed by the target's bearing and distance, and text fields show solution
 * type, PDOP, HP, VP and distance. When the device has an orientation sensor, headings come from
 * its events, and a 500 ms timer re-opens a render flag so at most one event is handled per tick.
 * Without the sensor, the caller sets positions and calls the parameterless SetNavigation, which
 * derives the heading from the move between LastPoint and CurrentPoint. Both paths end in the
 * private SetNavigation, which computes bearing, distance and its left/right and forward/back
 * parts, sets the child views' ratios and then rotates the compass.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using Java.Text;
using System;
using System.Globalization;
using System.Runtime;
using System.Timers;
using Services.Pcl.Poco;
using Trimble.Ems.Units;
using Utils.Pcl.Methods;

namespace App.Droid.CustomViews
{
    public class StakeoutNavigation : FrameLayout, ISensorEventListener
    {
        private TextView solutionType;
        private TextView pdop;
        private TextView hp;
        private TextView vp;
        private TextView distanceView;
        private StakeoutNavigationCompass compass;
        private StakeoutNavigationPoint point;
        private Context context;
        private SensorManager sensorManager;
        private Sensor orientationSensor;
        /// <summary>
        /// Rotation in degrees that the last compass animation ended on; the next animation starts
        /// from it, so the ring turns on from where it stopped instead of jumping back to zero.
        /// </summary>
        private float currentCompassDegree;
        private string lengthUnit;
        /// <summary>
        /// Fires every 500 ms on a pool thread and only sets allowRender; OnSensorChanged clears
        /// the flag after each handled event, so sensor-driven redraws happen at most about once
        /// per tick.
        /// </summary>
        private Timer renderTimer;
        /// <summary>
        /// Locale decimal separator read in the constructor; numbers here are formatted with
        /// InvariantCulture and then have their '.' swapped for this, and the point view receives
        /// the same character.
        /// </summary>
        protected char decimalSeparator;
        /// <summary>
        /// Last heading taken from a move long enough to trust; the parameterless SetNavigation
        /// keeps showing it while new moves are too short or the target is too close.
        /// </summary>
        private double lastAzimuthDegree;

        private PointPoco targetPoint;
        private PointPoco currentPoint;
        private PointPoco lastPoint;
        private PointPoco startPoint;
        private PointPoco endPoint;
        private DisplayLevel level = DisplayLevel.Mdpi;
        private bool allowRender = true;

        private string solutionTypeValue;
        private string pdopValue;
        private string hpValue;
        private string vpValue;
        /// <summary>
        /// Target offset split along the current heading, refreshed by each SetNavigation run that
        /// has both points set.
        /// </summary>
        private double leftRightDistance;
        private double forwardBackwardDistance;

        /// <summary>
        /// Offset in degrees added to every heading, from the sensor or from movement, before it is
        /// used.
        /// </summary>
        private double rotateAngle;
        private bool withCamera;

        public bool IsLargerThanOne { get; set; } = true;

        /// <summary>
        /// Used by the Xamarin runtime to wrap an existing Java object; Initialize does not run
        /// here, so views, sensor and timer stay null.
        /// </summary>
        protected StakeoutNavigation(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer) { }

        public StakeoutNavigation(Context context) : this(context, null)
        {
            this.context = context;
        }

        public StakeoutNavigation(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            this.context = context;
        }

        /// <summary>
        /// Every public constructor ends here. The layout is inflated first because Initialize
        /// looks up children by id, and the separator is read before Initialize because InitFields
        /// hands it to the point view.
        /// </summary>
        public StakeoutNavigation(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;
            Inflate(context, Resource.Layout.navigation, this);
            NumberFormat numberFormat = DecimalFormat.GetInstance(context.Resources.Configuration.Locale);
            decimalSeparator = ((DecimalFormat)numberFormat).DecimalFormatSymbols.DecimalSeparator;
            Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            // Only on explicit disposal: stops sensor callbacks and timer ticks for this view.
            if(disposing)
            {
                if(orientationSensor != null)
                {
                    sensorManager.UnregisterListener(this, orientationSensor);
                }
                if(renderTimer != null)
                {
                    renderTimer.Stop();
                    // Removing the handler drops the timer's reference to this view's method.
                    renderTimer.Elapsed -= RenderTimer_Elapsed;
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Registers again after OnDetachedFromWindow removed the listener, so a view that is
            // detached and attached again gets heading updates again.
            if(orientationSensor != null)
            {
                sensorManager.RegisterListener(this, orientationSensor, SensorDelay.Normal);
            }
        }

        protected override void OnDetachedFromWindow()
        {
            // Stops heading events while the view is off-screen.
            if(orientationSensor != null)
            {
                sensorManager.UnregisterListener(this, orientationSensor);
            }
            base.OnDetachedFromWindow();
        }

        private void Initialize()
        {
            // Order matters: InitFields writes to the point view that FindViews looks up.
            FindViews();
            InitFields();
            InitViews();
        }

        private void FindViews()
        {
            solutionType = FindViewById<TextView>(Resource.Id.solutionType);
            pdop = FindViewById<TextView>(Resource.Id.pdop);
            hp = FindViewById<TextView>(Resource.Id.hp);
            vp = FindViewById<TextView>(Resource.Id.vp);
            distanceView = FindViewById<TextView>(Resource.Id.distance);
            compass = FindViewById<StakeoutNavigationCompass>(Resource.Id.stakeoutNavigate);
            point = FindViewById<StakeoutNavigationPoint>(Resource.Id.point);
            // The display level scales the distance text from its layout size.
            level = context.Resources.Configuration.ScreenLayout.GetDisplayLevel(context.Resources.DisplayMetrics);
            distanceView.SetTextSize(ComplexUnitType.Px, level.GetFontSizeByDisplayLevel(distanceView.TextSize));
        }

        private void InitFields()
        {
            sensorManager = (SensorManager)context.GetSystemService(Context.SensorService);
            // Without this sensor orientationSensor stays null, and IsCompassAvailable reports
            // false so the caller drives the view through the parameterless SetNavigation.
            orientationSensor = sensorManager.GetDefaultSensor(SensorType.Orientation);
            if(orientationSensor != null)
            {
                sensorManager.RegisterListener(this, orientationSensor, SensorDelay.Normal);
            }
            // A unit not listed leaves lengthUnit null, which string concatenation below renders
            // as nothing.
            switch(UnitDecimal.Unit.Length)
            {
                case DistanceType.Meter:
                    lengthUnit = Resources.GetString(Resource.String.meter);
                    break;
                case DistanceType.USFeet:
                    lengthUnit = Resources.GetString(Resource.String.usFoot);
                    break;
                case DistanceType.Foot:
                    lengthUnit = Resources.GetString(Resource.String.foot);
                    break;
            }
            point.lengthUnit = lengthUnit;
            point.decimalSeparator = decimalSeparator;
            renderTimer = new Timer();
            renderTimer.Interval = 500;
            renderTimer.Elapsed += RenderTimer_Elapsed;
            renderTimer.Start();
        }

        /// <summary>
        /// Runs on a timer thread and only sets the flag; all view work stays in the sensor
        /// callback.
        /// </summary>
        private void RenderTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            allowRender = true;
        }

        private void InitViews()
        {
        }

        /// <summary>
        /// Events that arrive while allowRender is false are dropped.
        /// </summary>
        public void OnSensorChanged(SensorEvent sensorEvent)
        {
            try
            {
                if(!allowRender)
                {
                    return;
                }
                if(sensorEvent.Sensor.Type == SensorType.Orientation)
                {
                    // For the orientation sensor, value 0 is the azimuth in degrees clockwise from
                    // magnetic north; RotateAngle then shifts it.
                    float azimuthDegree = sensorEvent.Values[0];
                    azimuthDegree += (float)RotateAngle;
                    // The sensor heading serves both as display heading and as the heading the
                    // distance is split along.
                    SetNavigation(azimuthDegree, azimuthDegree);
                }
                // Cleared for any sensor type, so every handled event uses up the current tick.
                allowRender = false;
            }
            catch(Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// azimuthDegree turns the compass and places the target marker, while azimuthDegreeMove
        /// only splits the distance into left/right and forward/back parts. Without both points it
        /// still rotates the compass.
        /// </summary>
        private void SetNavigation(float azimuthDegree, float azimuthDegreeMove)
        {
            if(TargetPoint != null && CurrentPoint != null)
            {
                // Bearing to the target in degrees clockwise from north, from the sign of the
                // east/north offset: axis cases first, then atan of |dE|/|dN| folded into its
                // quadrant. Example: dE = 3 and dN = -3 give atan(1) = 45 and 180 - 45 = 135; dE =
                // -1 and dN = 1 give 360 - 45 = 315. Identical points match the first case and
                // give 0.
                float targetAzimuthDegree = 0;
                double deltaEast = TargetPoint.East - CurrentPoint.East;
                double deltaNorth = TargetPoint.North - CurrentPoint.North;
                if(deltaEast.CompareTo(0) == 0 && deltaNorth.CompareTo(0) >= 0)
                {
                    targetAzimuthDegree = 0;
                }
                else if(deltaEast.CompareTo(0) == 0 && deltaNorth.CompareTo(0) < 0)
                {
                    targetAzimuthDegree = 180;
                }
                else if(deltaEast.CompareTo(0) >= 0 && deltaNorth.CompareTo(0) == 0)
                {
                    targetAzimuthDegree = 90;
                }
                else if(deltaEast.CompareTo(0) < 0 && deltaNorth.CompareTo(0) == 0)
                {
                    targetAzimuthDegree = 270;
                }
                else if(deltaEast.CompareTo(0) > 0 && deltaNorth.CompareTo(0) > 0)
                {
                    targetAzimuthDegree = Convert.ToSingle(Math.Atan(Math.Abs(deltaEast) / Math.Abs(deltaNorth)).RadianToDegree(), CultureInfo.InvariantCulture);
                }
                else if(deltaEast.CompareTo(0) > 0 && deltaNorth.CompareTo(0) < 0)
                {
                    targetAzimuthDegree = Convert.ToSingle((Math.PI - Math.Atan(Math.Abs(deltaEast) / Math.Abs(deltaNorth))).RadianToDegree(), CultureInfo.InvariantCulture);
                }
                else if(deltaEast.CompareTo(0) < 0 && deltaNorth.CompareTo(0) < 0)
                {
                    targetAzimuthDegree = Convert.ToSingle((Math.PI + Math.Atan(Math.Abs(deltaEast) / Math.Abs(deltaNorth))).RadianToDegree(), CultureInfo.InvariantCulture);
                }
                else if(deltaEast.CompareTo(0) < 0 && deltaNorth.CompareTo(0) > 0)
                {
                    targetAzimuthDegree = Convert.ToSingle((2 * Math.PI - Math.Atan(Math.Abs(deltaEast) / Math.Abs(deltaNorth))).RadianToDegree(), CultureInfo.InvariantCulture);
                }
                // Plane distance in the points' east/north units.
                double distance = Math.Sqrt(Math.Pow(TargetPoint.East - CurrentPoint.East, 2) + Math.Pow(TargetPoint.North - CurrentPoint.North, 2));
                // Positive left/right means the target lies clockwise of the heading. Example:
                // distance 10, heading 90 and bearing 135 differ by 45, giving 7.07 sideways and
                // 7.07 forward.
                leftRightDistance = distance * Math.Sin((-azimuthDegreeMove + targetAzimuthDegree).DegreeToRadian());
                forwardBackwardDistance = distance * Math.Cos((-azimuthDegreeMove + targetAzimuthDegree).DegreeToRadian());
                // At 1 unit or more, the ring shrinks to 0.3 of full size and the distance shows
                // three decimals in the length unit. Below 1 unit the ring is full size and the
                // distance is multiplied by 100 and shown with the cm string, so 0.456 becomes
                // 45.6.
                if(distance.CompareTo(1) >= 0)
                {
                    IsLargerThanOne = true;
                    compass.CircleRatio = 0.3f;
                    compass.TextRatio = 0.8f;
                    compass.IsLargerThanOne = IsLargerThanOne;
                    point.IsLargerThanOne = IsLargerThanOne;
                    point.TargetRatio = 0.8f;
                    // The start-to-end line is only updated in this branch. LineRatio is the
                    // target's distance from StartPoint as a share of the line length, so 25 over
                    // 100 gives 0.25.
                    if(StartPoint != null && EndPoint != null)
                    {
                        double startEndDistance, startEndAzimuthAngle, azimuthAngleNorth, azimuthAngleAxis, verticalAngle;
                        PlateauService.cogoService.CalcDistanceAndAzimuth(StartPoint, EndPoint, out startEndDistance, out startEndAzimuthAngle, out azimuthAngleNorth, out azimuthAngleAxis, out verticalAngle);
                        double startTargetDistance = Math.Sqrt(Math.Pow(TargetPoint.East - StartPoint.East, 2) + Math.Pow(TargetPoint.North - StartPoint.North, 2));
                        // As with TargetAngle, the line's north azimuth is taken relative to the
                        // display heading, then passed through TransAngle with 360 and 0.
                        point.LineAzimuth = BaseUnitMethods.TransAngle(-azimuthDegree + azimuthAngleNorth, 360, 0);
                        point.LineRatio = startTargetDistance / startEndDistance;
                    }
                    distanceView.Text = distance.ToString("F3", CultureInfo.InvariantCulture).Replace('.', decimalSeparator) + lengthUnit;
                }
                else
                {
                    IsLargerThanOne = false;
                    compass.CircleRatio = 1;
                    compass.TextRatio = 1.0f;
                    compass.IsLargerThanOne = IsLargerThanOne;
                    point.IsLargerThanOne = IsLargerThanOne;
                    // Below 1 unit the marker ratio equals the distance, falling from 1 toward 0
                    // as the target gets closer.
                    point.TargetRatio = (float)(distance / 1);
                    distanceView.Text = (distance * 100).ToString("F1", CultureInfo.InvariantCulture).Replace('.', decimalSeparator) + Resources.GetString(Resource.String.cm);
                }
                // Target bearing relative to the display heading, e.g. 135 - 90 = 45. It is not
                // wrapped here, so a bearing of 10 with a heading of 350 gives -340.
                point.TargetAngle = -azimuthDegree + targetAzimuthDegree;
                point.Invalidate();
            }
            else
            {
                // Shown when TargetPoint or CurrentPoint is missing; the compass still turns
                // below.
                distanceView.Text = "?" + lengthUnit;
            }
            RotateCompass(azimuthDegree);
        }

        private void RotateCompass(float azimuthDegree)
        {
            // Turns the ring by minus the heading around its centre, so a heading of 30 turns it
            // 30 degrees counterclockwise and its north label keeps facing north. The animation
            // runs from the previous end angle over 250 ms, and FillAfter holds the final rotation
            // until the next event.
            RotateAnimation rotateAnimation = new RotateAnimation(currentCompassDegree, -azimuthDegree, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
            rotateAnimation.Duration = 250;
            rotateAnimation.FillAfter = true;
            if(compass == null)
            {
                return;
            }
            compass.StartAnimation(rotateAnimation);
            currentCompassDegree = -azimuthDegree;
        }

        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {
        }

        /// <summary>
        /// Sensorless path; it does nothing when the device has an orientation sensor. TargetPoint,
        /// CurrentPoint and LastPoint must all be set, because their coordinates are read without
        /// checks. The heading is the azimuth from LastPoint to CurrentPoint plus RotateAngle.
        /// </summary>
        public void SetNavigation()
        {
            if(orientationSensor == null)
            {
                double distance = Math.Sqrt(Math.Pow(TargetPoint.East - CurrentPoint.East, 2) + Math.Pow(TargetPoint.North - CurrentPoint.North, 2));
                double pointDistance = Math.Sqrt(Math.Pow(CurrentPoint.East - LastPoint.East, 2) + Math.Pow(CurrentPoint.North - LastPoint.North, 2));
                double distanceSpan, azimuthDegree;
                PlateauService.cogoService.CalcDistanceAndAzimuth(lastPoint, currentPoint, out distanceSpan, out azimuthDegree);
                azimuthDegree += RotateAngle;
                // Within 1 unit of the target, or after a move under 0.2 units, compass and marker
                // keep lastAzimuthDegree, while the new heading still splits the distance.
                // Example: at 5 units away a move of 0.1 holds the display, while a move of 0.5
                // stores the new heading and uses it for both.
                if(distance <= 1 || (distance > 1 && pointDistance < 0.2))
                {
                    SetNavigation((float)lastAzimuthDegree, (float)azimuthDegree);
                    return;
                }
                lastAzimuthDegree = azimuthDegree;
                SetNavigation((float)azimuthDegree, (float)azimuthDegree);
            }
        }

        public float ImageWidth
        {
            get
            {
                return imageWidth;
            }
            set
            {
                imageWidth = value;
            }
        }

        private float imageWidth = 300;

        public PointPoco TargetPoint
        {
            get
            {
                return targetPoint;
            }
            set
            {
                targetPoint = value;
            }
        }

        public PointPoco CurrentPoint
        {
            get
            {
                return currentPoint;
            }
            set
            {
                currentPoint = value;
            }
        }

        public PointPoco LastPoint
        {
            get
            {
                return lastPoint;
            }
            set
            {
                lastPoint = value;
            }
        }

        public PointPoco StartPoint
        {
            get
            {
                return startPoint;
            }
            set
            {
                startPoint = value;
            }
        }

        public PointPoco EndPoint
        {
            get
            {
                return endPoint;
            }
            set
            {
                endPoint = value;
            }
        }
        /// <summary>
        /// Write-only; the text shows the value after an "ST:" prefix.
        /// </summary>
        public string SolutionType
        {
            set
            {
                solutionTypeValue = value;
                solutionType.Text = "ST:" + solutionTypeValue;
            }
        }
        /// <summary>
        /// Write-only; a '.' in the value is swapped for the locale separator.
        /// </summary>
        public string PdopValue
        {
            set
            {
                pdopValue = value;
                pdop.Text = "PDOP:" + pdopValue.Replace('.', decimalSeparator);
            }
        }

        public string HpValue
        {
            set
            {
                try
                {
                    // Blank or NaN input leaves only the label and unit on screen.
                    if(BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                    {
                        hpValue = string.Empty;
                    }
                    else
                    {
                        double hpDouble = ValueParseMethods.DoubleParse(value);
                        // Rounded to the configured distance decimals and localised; for example
                        // "0.0123" with 3 decimals shows as 0,012 where the separator is a comma.
                        hpValue = hpDouble.ToString("F" + UnitDecimal.DecimalCount.Distance.ToString(), CultureInfo.InvariantCulture).Replace('.', decimalSeparator);
                    }
                    hp.Text = "HP:" + hpValue + lengthUnit;
                }
                catch(Exception ex)
                {
                    ex.ToString();
                }
            }
        }

        public string VpValue
        {
            set
            {
                try
                {
                    if(BaseValidateMethods.IsNullWhiteSpaceOrNaN(value))
                    {
                        vpValue = string.Empty;
                    }
                    else
                    {
                        double vpDouble = ValueParseMethods.DoubleParse(value);
                        vpValue = vpDouble.ToString("F" + UnitDecimal.DecimalCount.Distance.ToString(), CultureInfo.InvariantCulture).Replace('.', decimalSeparator);
                    }
                    vp.Text = "VP:" + vpValue + lengthUnit;
                }
                catch(Exception ex)
                {
                    ex.ToString();
                }
            }
        }

        /// <summary>
        /// Reads the value from the last SetNavigation run with both points set, and 0 before any
        /// such run.
        /// </summary>
        public double LeftRightDistance
        {
            get
            {
                return leftRightDistance;
            }
        }

        public double ForwardBackwardDistance
        {
            get
            {
                return forwardBackwardDistance;
            }
        }

        public double RotateAngle
        {
            get
            {
                return rotateAngle;
            }
            set
            {
                rotateAngle = value;
            }
        }

        /// <summary>
        /// Tells the caller which path feeds headings: the sensor when true, the parameterless
        /// SetNavigation when false.
        /// </summary>
        public bool IsCompassAvailable
        {
            get
            {
                return orientationSensor != null;
            }
        }

        /// <summary>
        /// Passes the flag to both child views and switches every text field to
        /// AtomConst.CameraColor, or back to black.
        /// </summary>
        public bool WithCamera
        {
            get
            {
                return withCamera;
            }
            set
            {
                withCamera = value;
                compass.WithCamera = value;
                point.WithCamera = value;
                Color color = value ? AtomConst.CameraColor : Color.Black;
                solutionType.SetTextColor(color);
                pdop.SetTextColor(color);
                hp.SetTextColor(color);
                vp.SetTextColor(color);
                distanceView.SetTextColor(color);
            }
        }
    }
}
