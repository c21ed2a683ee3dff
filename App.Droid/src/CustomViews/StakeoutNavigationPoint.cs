/*
 * Custom square View that draws a stakeout navigation diagram around its centre, inside a
 * reference circle whose radius is 2/5 of the side. Callers set the public properties and OnDraw
 * reads them on the next draw; none of the setters request a redraw themselves. Initialize reads a
 * display level from the screen once and builds every Paint from it, so stroke widths and text
 * sizes follow that level. OnMeasure makes the view square and, through ImageWidth, resets the
 * circle diameter OnDraw relies on. OnDraw draws either an optical station-and-prism diagram or a
 * point-marker diagram, then an optional guide line or a ruler.
 */
namespace App.Droid.CustomViews
{
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Base.Droid.Methods;
    using Base.Droid.Utils;
    using Trimble.Ems.Units;
    using System;
    using System.Globalization;

    public class StakeoutNavigationPoint : View
    {
        /// <summary>
        /// Kept so Initialize can read resources, screen configuration and display metrics.
        /// </summary>
        private Context context;
        /// <summary>
        /// Holds the canvas from the latest OnDraw; drawing itself uses the method parameter.
        /// </summary>
        private Canvas canvas;

        private Paint paintCircle;
        private Paint paintCurrPointBlue;
        private Paint paintCurrPointRed;
        private Paint paintTargetPoint;
        private Paint paintPointText;
        private Paint paintLeftRightText;
        private Paint paintForwardBackwardText;
        private Paint paintLineToTarget;
        /// <summary>
        /// Each Camera paint pairs with a plain one above, and OnDraw picks between them by
        /// WithCamera.
        /// </summary>
        private Paint paintTargetPointCamera;
        private Paint paintPointTextCamera;
        private Paint paintLeftRightTextCamera;
        private Paint paintForwardBackwardTextCamera;
        private Paint paintLineToTargetCamera;
        private Paint paintLine;
        private Paint paintRulerBlack;
        private Paint paintRulerCamera;
        private Paint paintRulerTextBlack;
        private Paint paintRulerTextCamera;
        private Paint paintStationToCurrent;
        private Paint paintStation;
        private Paint paintPrism;
        private Paint paintPrismCircle;
        private Paint paintStationText;

        /// <summary>
        /// Placeholder until Initialize reads the real level from the screen; all paint sizes are
        /// scaled by it.
        /// </summary>
        private DisplayLevel level = DisplayLevel.level1;
        /// <summary>
        /// Side of the square drawing area in pixels; 300 holds only until OnMeasure sets the
        /// measured size.
        /// </summary>
        private float imageWidth = 300;
        private float circleDiameter;
        /// <summary>
        /// 365 lies outside the -360..360 range OnDraw accepts, so no guide line is drawn until a
        /// caller sets LineAzimuth.
        /// </summary>
        private double lineAzimuth = 365;

        /// <summary>
        /// Appended directly after each formatted distance in the optical diagram.
        /// </summary>
        public string lengthUnit;
        /// <summary>
        /// Replaces the '.' that invariant formatting produces, so with ',' a value of 2.5 is shown
        /// as 2,5.
        /// </summary>
        public char decimalSeparator;

        protected StakeoutNavigationPoint(IntPtr javaRef, JniHandleOwnership transfer)
            : base(javaRef, transfer)
        {
        }

        /// <summary>
        /// Chains down to the three-argument constructor, which already stores the context and runs
        /// Initialize.
        /// </summary>
        public StakeoutNavigationPoint(Context context)
            : this(context, null)
        {
            this.context = context;
        }

        public StakeoutNavigationPoint(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
            this.context = context;
        }

        public StakeoutNavigationPoint(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            this.context = context;
            this.Initialize();
        }

        /// <summary>
        /// Every Paint is created here, so this must run before the first draw. The view starts in
        /// the non-optical mode with the station at the bottom.
        /// </summary>
        private void Initialize()
        {
            IsOptical = false;
            IsStationPerspective = true;
            // Read once per instance from the screen size class and density; paints are not
            // rebuilt afterwards.
            level = BaseLayoutMethods.GetDisplayLevel(this.context.Resources.Configuration.ScreenLayout,
                                     this.context.Resources.DisplayMetrics);
            // Computed from the default width for now; OnMeasure replaces it with the measured
            // size.
            SetCircleDiameter();
            this.paintCircle = this.InitPaintCircle();
            this.paintCurrPointBlue = this.InitPaintPoint(Color.Blue);
            this.paintCurrPointRed = this.InitPaintPoint(Color.Red);
            this.paintTargetPoint = this.InitPaintPoint(Color.Red);
            this.paintPointText = this.InitPaintText(Color.Red, Paint.Align.Center);
            this.paintLeftRightText = this.InitPaintText(Color.Red, Paint.Align.Center);
            this.paintForwardBackwardText = this.InitPaintText(Color.Red, Paint.Align.Left);
            this.paintLineToTarget = this.InitPaintLine(Color.Red, Paint.Style.Fill, 3);
            this.paintTargetPointCamera = this.InitPaintPoint(Utils.AtomConst.CameraColor);
            this.paintPointTextCamera = this.InitPaintText(Utils.AtomConst.CameraColor, Paint.Align.Center);
            this.paintLeftRightTextCamera = this.InitPaintText(Utils.AtomConst.CameraColor, Paint.Align.Center);
            this.paintForwardBackwardTextCamera = this.InitPaintText(Utils.AtomConst.CameraColor, Paint.Align.Left);
            this.paintLineToTargetCamera = this.InitPaintLine(Utils.AtomConst.CameraColor, Paint.Style.Fill, 3);
            this.paintLine = this.InitPaintLine(Color.Blue, Paint.Style.Fill, 3);
            this.paintRulerBlack = this.InitPaintLine(Color.Black, Paint.Style.Fill, 5);
            this.paintRulerCamera = this.InitPaintLine(Utils.AtomConst.CameraColor, Paint.Style.Fill, 5);

            this.paintRulerTextBlack = this.InitPaintText(Color.Black, Paint.Align.Right);
            this.paintRulerTextCamera = this.InitPaintText(Utils.AtomConst.CameraColor, Paint.Align.Right);

            // Optical
            this.paintStationToCurrent = this.InitPaintLine(Color.Black, Paint.Style.Fill, 3);
            this.paintStation = this.InitPaintLine(Color.Black, Paint.Style.Fill, 3);
            this.paintPrism = this.InitPaintLine(Color.Black, Paint.Style.Stroke, 1);
            this.paintPrismCircle = this.InitPaintCircle(3);
            this.paintStationText = this.InitPaintText(Color.Black, Paint.Align.Left);
        }

        /// <summary>
        /// Black outline paint whose stroke width is scaled for the display level, 5 units by
        /// default.
        /// </summary>
        private Paint InitPaintCircle(int strokeWidth = 5)
        {
            Paint result = new Paint { Color = Color.Black, AntiAlias = true };
            result.SetStyle(Paint.Style.Stroke);
            result.StrokeWidth = BaseLayoutMethods.GetLineStrokeByDisplayLevel(level, strokeWidth);
            return result;
        }

        /// <summary>
        /// Filled paint in the given colour, with a level-scaled stroke of 5 units for marker
        /// lines.
        /// </summary>
        private Paint InitPaintPoint(Color color)
        {
            Paint result = new Paint { Color = color, AntiAlias = true };
            result.SetStyle(Paint.Style.Fill);
            result.StrokeWidth = BaseLayoutMethods.GetLineStrokeByDisplayLevel(level, 5);
            return result;
        }

        /// <summary>
        /// Base text size of 36 units is scaled for the display level; the alignment decides where
        /// text sits relative to its x coordinate.
        /// </summary>
        private Paint InitPaintText(Color color, Paint.Align align)
        {
            Paint result = new Paint { Color = color, AntiAlias = true };
            result.SetStyle(Paint.Style.Fill);
            result.TextSize = BaseLayoutMethods.GetFontSizeByDisplayLevel(level, 36);
            result.TextAlign = align;
            return result;
        }

        /// <summary>
        /// Stroke width is scaled for the display level from the given unit width, 5 by default.
        /// </summary>
        private Paint InitPaintLine(Color color, Paint.Style style, int strokeWidth = 5)
        {
            Paint result = new Paint { Color = color, AntiAlias = true };
            result.SetStyle(Paint.Style.Fill);
            result.StrokeWidth = BaseLayoutMethods.GetLineStrokeByDisplayLevel(level, strokeWidth);
            return result;
        }

        /// <summary>
        /// The setter also recomputes circleDiameter, keeping the two in step: a width of 500 gives
        /// a diameter of 400.
        /// </summary>
        public float ImageWidth
        {
            get { return imageWidth; }
            set
            {
                imageWidth = value;
                SetCircleDiameter();
            }
        }

        /// <summary>
        /// The diameter is 4/5 of the side, leaving room between the circle and the edge for the
        /// ruler drawn just right of the circle.
        /// </summary>
        private void SetCircleDiameter()
        {
            circleDiameter = imageWidth * 4 / 5;
        }

        /// <summary>
        /// Degrees, turning clockwise from screen-up: OnDraw takes x from sin and y from -cos. So 0
        /// places the target straight up and 90 places it to the right.
        /// </summary>
        public float TargetAngle { get; set; }

        /// <summary>
        /// Fraction of the circle radius at which the target is drawn: 1 puts it on the circle and
        /// 0.5 halfway out.
        /// </summary>
        public float TargetRatio { get; set; }

        /// <summary>
        /// When true, OnDraw leaves out the centre dot and the ruler and may draw the guide line
        /// through the target instead.
        /// </summary>
        public bool IsLargerThanOne { get; set; }

        /// <summary>
        /// Switches the target, text and line paints to their camera-colour variants, and the
        /// centre dot from blue to red.
        /// </summary>
        public bool WithCamera { get; set; }

        /// <summary>
        /// Degrees, same clockwise-from-up convention as TargetAngle; only values within -360..360
        /// draw the guide line.
        /// </summary>
        public double LineAzimuth
        {
            get
            {
                return lineAzimuth;
            }
            set
            {
                lineAzimuth = value;
            }
        }
        /// <summary>
        /// Splits a line as long as the target's distance from centre. LineRatio of it lies behind
        /// the target and 1 - LineRatio lies ahead.
        /// </summary>
        public double LineRatio { get; set; }

        /// <summary>
        /// Switches OnDraw to the station, prism and left-right/forward-backward arrow diagram
        /// instead of the point marker.
        /// </summary>
        public bool IsOptical { get; set; }

        /// <summary>
        /// Only shown as text; the arrow's direction comes from the target's position, not from
        /// this value's sign.
        /// </summary>
        public double LeftRight { get; set; }

        /// <summary>
        /// Only shown as text beside the vertical arrow; its direction comes from the target's
        /// vertical position.
        /// </summary>
        public double ForwardBackward { get; set; }

        /// <summary>
        /// True puts the station triangle on the bottom edge; false mirrors it to the top edge.
        /// </summary>
        public bool IsStationPerspective { get; set; }

        /// <summary>
        /// Forces a square view. For 720 by 1000 available, the side becomes 720, and the
        /// ImageWidth setter resizes the circle before the size is reported.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            ImageWidth = Math.Min(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
            this.SetMeasuredDimension((int)imageWidth, (int)imageWidth);
        }

        /// <summary>
        /// Translates the origin to the view centre, so all coordinates below are relative to it,
        /// with y growing downward. Save and Restore keep that shift off the caller's canvas.
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                this.canvas = canvas;
                base.OnDraw(canvas);
                float circleRadius = circleDiameter / 2;
                canvas.Save();
                canvas.Translate(imageWidth / 2, imageWidth / 2);

                // Camera mode swaps the target, label and connecting-line paints in one place for
                // both diagram types.
                Paint paintCurrPoint = WithCamera ? this.paintTargetPointCamera : this.paintTargetPoint;
                Paint paintCurrPointAzimuth = WithCamera ? this.paintPointTextCamera : this.paintPointText;
                Paint paintPointShiftText = WithCamera ? this.paintLeftRightTextCamera : this.paintLeftRightText;
                Paint paintPointLengthText = WithCamera ? this.paintForwardBackwardTextCamera : this.paintForwardBackwardText;
                Paint paintCurrLine = WithCamera ? this.paintLineToTargetCamera : this.paintLineToTarget;

                // With a 500 side the radius is 200; TargetRatio 0.5 and TargetAngle 90 give (100,
                // 0), right of centre. The minus on y makes angle 0 point up.
                float currPointRadius = circleRadius * TargetRatio;
                float currPointX = (float)(currPointRadius * Math.Sin(UnitMethods.DegreeToRadian(TargetAngle)));
                float currPointY = (float)-(currPointRadius * Math.Cos(UnitMethods.DegreeToRadian(TargetAngle)));

                // Half-length of the cross marker's arms and of the guide line's arrow-head arms.
                float pointLineLength = BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 15);

                if (IsOptical)
                {
                    float stationSize = BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 30);
                    int stationX = 0;
                    // The apex of an equilateral triangle of side stationSize whose base lies on
                    // the bottom edge (y = imageWidth/2); its height is stationSize times sin 60°.
                    double stationY = imageWidth / 2 - stationSize * Math.Sin(UnitMethods.DegreeToRadian(60));
                    float stationPoint1X = -stationSize / 2;
                    float stationPoint1Y = imageWidth / 2;
                    float stationPoint2X = stationSize / 2;
                    float stationPoint2Y = imageWidth / 2;

                    // Negating the y values mirrors the triangle to the top edge, so its apex then
                    // points down toward the centre.
                    if (!IsStationPerspective)
                    {
                        stationY = -stationY;
                        stationPoint1Y = -stationPoint1Y;
                        stationPoint2Y = -stationPoint2Y;
                    }

                    // In the mirrored case the label baseline moves down by one text height so the
                    // text sits below the apex.
                    canvas.DrawText(Resources.GetString(Resource.String.text_station), stationX + 2,
                        IsStationPerspective ? (float)stationY : (float)(stationY + this.paintStationText.TextSize), this.paintStationText);
                    canvas.DrawLine(stationX, (float)stationY, stationPoint1X, stationPoint1Y, this.paintStation);
                    canvas.DrawLine(stationPoint1X, stationPoint1Y, stationPoint2X, stationPoint2Y, this.paintStation);
                    canvas.DrawLine(stationPoint2X, stationPoint2Y, stationX, (float)stationY, this.paintStation);
                    // Joins the station apex to the centre, where the prism symbol is drawn.
                    canvas.DrawLine(stationX, (float)stationY, 0, 0, this.paintStationToCurrent);
                    // The prism symbol is a circle of half the station size crossed by two 45°
                    // diagonals and a vertical line through the centre.
                    float prismSize = stationSize / 2;
                    float prismPoint = (float)(Math.Sin(Math.PI / 4) * prismSize);
                    canvas.DrawLine(-prismPoint, -prismPoint, prismPoint, prismPoint, this.paintPrism);
                    canvas.DrawLine(-prismPoint, prismPoint, prismPoint, -prismPoint, this.paintPrism);
                    canvas.DrawLine(0, -prismSize, 0, prismSize, this.paintPrism);
                    canvas.DrawCircle(0, 0, prismSize, this.paintPrismCircle);

                    // x and y offset of a 45° arrow-head arm whose length is 30 scaled units.
                    float arrowWidth = (float)(Math.Cos(Math.PI / 4) * BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 30));
                    // Fixed-point text with the configured number of distance decimals: 2.5 with 3
                    // decimals gives "2.500", then the separator swap and the unit suffix.
                    string leftRightStr = LeftRight.ToString("F" + UnitDecimal.DecimalCount.Distance.ToString(), CultureInfo.InvariantCulture).Replace('.', decimalSeparator) + lengthUnit;
                    string forwardBackwardStr = ForwardBackward.ToString("F" + UnitDecimal.DecimalCount.Distance.ToString(), CultureInfo.InvariantCulture).Replace('.', decimalSeparator) + lengthUnit;
                    // The horizontal arrow points to the side the target is on; a target exactly
                    // on the vertical axis counts as right.
                    if (currPointX >= 0)
                    {
                        canvas.DrawLine(0, 0, circleRadius, 0, paintCurrLine);
                        canvas.DrawLine(circleRadius, 0, circleRadius - arrowWidth, arrowWidth, paintCurrLine);
                        canvas.DrawLine(circleRadius, 0, circleRadius - arrowWidth, -arrowWidth, paintCurrLine);
                        // Text sits halfway along the arrow, one text height below the horizontal
                        // axis.
                        canvas.DrawText(leftRightStr, circleRadius / 2, paintPointShiftText.TextSize, paintPointShiftText);
                    }
                    else
                    {
                        canvas.DrawLine(0, 0, -circleRadius, 0, paintCurrLine);
                        canvas.DrawLine(-circleRadius, 0, -circleRadius + arrowWidth, arrowWidth, paintCurrLine);
                        canvas.DrawLine(-circleRadius, 0, -circleRadius + arrowWidth, -arrowWidth, paintCurrLine);
                        canvas.DrawText(leftRightStr, -circleRadius / 2, paintPointShiftText.TextSize, paintPointShiftText);
                    }
                    // A positive y is below centre on screen, so the arrow points down; exactly 0
                    // also counts as down.
                    if (currPointY >= 0)
                    {
                        canvas.DrawLine(0, 0, 0, circleRadius, paintCurrLine);
                        canvas.DrawLine(0, circleRadius, arrowWidth, circleRadius - arrowWidth, paintCurrLine);
                        canvas.DrawLine(0, circleRadius, -arrowWidth, circleRadius - arrowWidth, paintCurrLine);
                        // Text starts just right of the vertical arrow, near its midpoint.
                        canvas.DrawText(forwardBackwardStr, 2, circleRadius / 2 - paintPointLengthText.TextSize / 2, paintPointLengthText);
                    }
                    else
                    {
                        canvas.DrawLine(0, 0, 0, -circleRadius, paintCurrLine);
                        canvas.DrawLine(0, -circleRadius, arrowWidth, -circleRadius + arrowWidth, paintCurrLine);
                        canvas.DrawLine(0, -circleRadius, -arrowWidth, -circleRadius + arrowWidth, paintCurrLine);
                        canvas.DrawText(forwardBackwardStr, 2, -(circleRadius / 2 + paintPointLengthText.TextSize / 2), paintPointLengthText);
                    }
                }
                else
                {
                    // The centre dot marks the diagram's origin and is only drawn when
                    // IsLargerThanOne is false.
                    if (!IsLargerThanOne)
                    {
                        canvas.DrawCircle(0, 0, BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 10), WithCamera ? this.paintCurrPointRed : this.paintCurrPointBlue);
                    }

                    // 点标志
                    canvas.DrawLine(currPointX - pointLineLength, currPointY, currPointX + pointLineLength, currPointY, paintCurrPoint);
                    canvas.DrawLine(currPointX, currPointY - pointLineLength, currPointX, currPointY + pointLineLength, paintCurrPoint);
                    // Connects the centre to the target marker.
                    canvas.DrawLine(0, 0, currPointX, currPointY, paintCurrLine);
                    // The label sits 50 scaled units below the marker, centred on its x because
                    // the text paints are centre-aligned.
                    canvas.DrawText(Resources.GetString(Resource.String.text_current), currPointX,
                        currPointY + BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 50), paintCurrPointAzimuth);
                }
                if (IsLargerThanOne)
                {
                    // Any value outside -360..360, such as the default 365, skips the guide line.
                    if (LineAzimuth >= -360 && LineAzimuth <= 360)
                    {
                        // Both parts scale with the target's distance from centre: a distance of
                        // 200 and LineRatio 0.25 give 50 behind and 150 ahead.
                        double startLength = currPointRadius * LineRatio;
                        double endLength = currPointRadius * (1 - LineRatio);

                        // The start point steps back along the azimuth from the target and the end
                        // point steps forward, using TargetAngle's sin and -cos convention.
                        var lineAzimuthRadian = UnitMethods.DegreeToRadian(LineAzimuth);
                        // 起始点
                        float startPointX = (float)(currPointX - startLength * Math.Sin(lineAzimuthRadian));
                        float startPointY = (float)(currPointY + startLength * Math.Cos(lineAzimuthRadian));
                        // 结束点
                        float endPointX = (float)(currPointX + endLength * Math.Sin(lineAzimuthRadian));
                        float endPointY = (float)(currPointY - endLength * Math.Cos(lineAzimuthRadian));

                        // 当前点到起点线段
                        canvas.DrawLine(currPointX, currPointY, startPointX, startPointY, this.paintLine);
                        // 起始点标志
                        canvas.DrawCircle(startPointX, startPointY, BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 10), this.paintLine);

                        // 当前点到终点线段
                        canvas.DrawLine(currPointX, currPointY, endPointX, endPointY, this.paintLine);
                        // 终点箭头
                        canvas.DrawLine(endPointX, endPointY, (float)(endPointX - pointLineLength * Math.Sin(UnitMethods.DegreeToRadian(LineAzimuth + 45))), (float)(endPointY + pointLineLength * Math.Cos(UnitMethods.DegreeToRadian(LineAzimuth + 45))), this.paintLine);
                        // With the previous line this forms the arrow head: two arms of
                        // pointLineLength at azimuth ±45°, each pointing back from the end point.
                        canvas.DrawLine(endPointX, endPointY, (float)(endPointX - pointLineLength * Math.Sin(UnitMethods.DegreeToRadian(LineAzimuth - 45))), (float)(endPointY + pointLineLength * Math.Cos(UnitMethods.DegreeToRadian(LineAzimuth - 45))), this.paintLine);
                    }
                }

                // The ruler is drawn only when the diagram is not in the IsLargerThanOne mode.
                if (!IsLargerThanOne)
                {
                    Paint paintRuler = WithCamera ? this.paintRulerCamera : this.paintRulerBlack;
                    Paint paintRulerText = WithCamera ? this.paintRulerTextCamera : this.paintRulerTextBlack;

                    // 右边的标尺图形
                    float rulerX = circleRadius + imageWidth / 30; // 标尺横坐标
                    // The vertical bar spans the full circle diameter just outside its right edge;
                    // the ticks at top, middle and bottom line up with the circle's top, centre
                    // and bottom.
                    canvas.DrawLine(rulerX, circleRadius, rulerX, -circleRadius, paintRuler);
                    canvas.DrawLine(rulerX - BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 20), 0, rulerX, 0, paintRuler);
                    canvas.DrawLine(rulerX - BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 20), circleRadius, rulerX + BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 3), circleRadius, paintRuler);
                    canvas.DrawLine(rulerX - BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 20), -circleRadius, rulerX + BaseLayoutMethods.GetLineLengthByDisplayLevel(level, 3), -circleRadius, paintRuler);
                    // Both ends of the ruler get a right-aligned label of "1" followed by the
                    // text_com resource, placed inside the bar's top and bottom ticks.
                    canvas.DrawText("1" + Resources.GetString(Resource.String.text_com), rulerX - 5, circleRadius - 5, paintRulerText);
                    canvas.DrawText("1" + Resources.GetString(Resource.String.text_com), rulerX - 5, -circleRadius + paintRulerText.TextSize + 5, paintRulerText);
                }
                // Undoes the centre translation made by the matching Save.
                canvas.Restore();
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }
    }
}
