/*
 * Custom view that draws a vertical battery outline with a small terminal on top and fills it from
 * the bottom in proportion to a percentage. It can also overlay a white charging mark or a red
 * question mark. Setting BatteryHeight reruns Initialize, which rebuilds every paint and
 * rectangle. Setting Power only recolours the fill paint and recomputes the fill rectangle. Each
 * setter calls Invalidate, or only does so when its value changes, so that OnDraw repaints from
 * the cached rectangles. Setter exceptions are logged instead of thrown.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using App.Droid.Utils;

using Trimble.Ems.Cross;

namespace App.Droid.CustomViews
{
    public class BatteryView : View
    {
        /// <summary>
        /// Outline stroke width in canvas units. It is also used as the corner radius of the
        /// rounded rectangles.
        /// </summary>
        private float strokeBattery = 2;
        private float batteryWidth = 18;
        private Paint paintBattery;
        private Paint paintPower;
        private Paint paintCharge;
        private Paint paintQuestMarkCircle;
        private Paint paintQuestDot;
        /// <summary>
        /// Inner fill size, derived in Initialize. With the defaults, the height is 48 - 2 - 2 = 44
        /// and the width is 18 - 2 - 2 = 14.
        /// </summary>
        private float powerHeight;
        private float powerWidth;
        private int measureWidth;
        private int measureHeight;
        private float headHeight = 4;
        private float headWidth = 12;
        private float powerPadding = 1;
        private RectF rectBattery;
        private RectF rectPower;
        private RectF rectHead;
        /// <summary>
        /// Charge percentage. The setter clamps only negatives, which become 0.
        /// </summary>
        private float power;
        private Color color = Color.Black;
        private bool isCharging;
        private bool isExist;
        /// <summary>
        /// Body height below the terminal. powerHeight and all three rectangles derive from it,
        /// which is why its setter reruns Initialize.
        /// </summary>
        private float batteryHeight = 48;
        private BatteryLevel powerLevel = BatteryLevel.Full;

        protected BatteryView(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        /// <summary>
        /// The shorter constructors chain down to the three-argument one, so Initialize runs for
        /// construction from code and from XML.
        /// </summary>
        public BatteryView(Context context) : this(context, null)
        {
        }

        public BatteryView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public BatteryView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Subtracts a full stroke width (half on each edge) plus the padding on both sides
            // from the body size.
            powerHeight = batteryHeight - strokeBattery - powerPadding * 2;
            powerWidth = batteryWidth - strokeBattery - powerPadding * 2;

            paintBattery = new Paint();
            paintBattery.Color = Color.Black;
            paintBattery.AntiAlias = true;
            paintBattery.SetStyle(Paint.Style.Stroke);
            paintBattery.StrokeWidth = strokeBattery;

            paintPower = new Paint();
            paintPower.Color = color;
            paintPower.AntiAlias = true;
            paintPower.SetStyle(Paint.Style.Fill);

            paintCharge = new Paint();
            paintCharge.Color = Color.White;
            paintCharge.AntiAlias = true;
            paintCharge.SetStyle(Paint.Style.Fill);

            paintQuestMarkCircle = new Paint();
            paintQuestMarkCircle.Color = Color.Red;
            paintQuestMarkCircle.AntiAlias = true;
            paintQuestMarkCircle.SetStyle(Paint.Style.Stroke);
            paintQuestMarkCircle.StrokeWidth = strokeBattery;

            paintQuestDot = new Paint();
            paintQuestDot.Color = Color.Red;
            paintQuestDot.AntiAlias = true;
            paintQuestDot.StrokeWidth = 3;
            paintQuestDot.SetStyle(Paint.Style.Fill);

            // The body starts below the terminal. With the defaults it spans y 4 to 52.
            rectBattery = new RectF(0, headHeight, batteryWidth, batteryHeight + headHeight);
            // The terminal is centred horizontally. With a body width of 18 and a head width of 12
            // it spans x 3 to 15 and y 0 to 4.
            rectHead = new RectF((batteryWidth - headWidth) / 2, 0, headWidth + (batteryWidth - headWidth) / 2, headHeight);
            // This must come after powerHeight is computed, because the fill rectangle depends on
            // it.
            rectPower = getPowerRectF();
        }

        /// <summary>
        /// The top edge drops by the empty fraction of powerHeight. With the defaults and power 25,
        /// the rectangle is left 2, top 4 + 44 * 0.75 = 37, right 16, bottom 48 + 4 - 1 - 1 = 50.
        /// </summary>
        private RectF getPowerRectF()
        {
            return new RectF(strokeBattery / 2 + powerPadding,
                headHeight + powerHeight * (1 - power / 100),
                strokeBattery / 2 + powerPadding + powerWidth,
                batteryHeight + headHeight - strokeBattery / 2 - powerPadding);
        }

        public float BatteryHeight
        {
            get
            {
                return batteryHeight;
            }
            set
            {
                try
                {
                    // Initialize recreates the paints and rectangles for the new height, reusing
                    // the current color and power fields.
                    batteryHeight = value;
                    Initialize();
                    Invalidate();
                }
                catch (Exception ex)
                {
                    Trimble.Ems.Cross.Log.Logger<BatteryView>(this).Error(ex.ToString());
                }
            }
        }

        public float Power
        {
            get
            {
                return power;
            }
            set
            {
                try
                {
                    // Negative input becomes 0. Values above 100 are stored unchanged.
                    if (value < 0)
                    {
                        power = 0;
                    }
                    else
                    {
                        power = value;
                    }
                    // Fill turns red at 30 or below. For example, 30 gives red and 31 gives black.
                    if (power <= 30)
                    {
                        color = Color.Red;
                    }
                    else
                    {
                        color = Color.Black;
                    }
                    // The paint has to be updated here because Initialize does not run on a power
                    // change.
                    paintPower.Color = color;
                    rectPower = getPowerRectF();
                    Invalidate();
                }
                catch (Exception ex)
                {
                    Trimble.Ems.Cross.Log.Logger<BatteryView>(this).Error(ex.ToString());
                }
            }
        }

        public BatteryLevel PowerLevel
        {
            get
            {
                return powerLevel;
            }
            set
            {
                // Casts the enum to its numeric value and reuses the Power setter, so each enum
                // value acts as a percentage.
                Power = (int)(value);
            }
        }

        public bool IsCharging
        {
            get
            {
                return isCharging;
            }
            set
            {
                try
                {
                    // Redraws only on an actual change, so repeatedly setting the same value
                    // triggers no extra draw.
                    bool changed = false;
                    if(value != isCharging)
                    {
                        changed = true;
                    }
                    isCharging = value;
                    if (changed)
                        Invalidate();
                }
                catch (Exception ex)
                {
                    Trimble.Ems.Cross.Log.Logger<BatteryView>(this).Error(ex.ToString());
                }
            }
        }

        public bool IsExist
        {
            get
            {
                return isExist;
            }
            set
            {
                try
                {
                    bool changed = false;
                    if(value != isExist)
                    {
                        changed = true;
                    }
                    isExist = value;
                    if (changed)
                        Invalidate();
                }
                catch(Exception ex)
                {
                    Trimble.Ems.Cross.Log.Logger<BatteryView>(this).Error(ex.ToString());
                }
            }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // The desired width adds headWidth and two strokes to the body width. With the
            // defaults, (int)(18 + 12 + 4) = 34 and the height is (int)(48 + 4) = 52.
            measureWidth = MeasureLength((int)(batteryWidth + headWidth + 2 * strokeBattery), widthMeasureSpec);
            measureHeight = MeasureLength((int)(batteryHeight + 2 * strokeBattery), heightMeasureSpec);
            SetMeasuredDimension(measureWidth, measureHeight);
        }

        /// <summary>
        /// Both AtMost and Exactly take the smaller of the desired size and the spec size, so even
        /// an Exactly spec larger than the desired size yields the desired size. Unspecified keeps
        /// the desired size. For example, desired 34 with AtMost 100 gives 34, and with Exactly 20
        /// gives 20.
        /// </summary>
        private int MeasureLength(int size, int measureSpec)
        {
            int result = size;
            MeasureSpecMode specMode = View.MeasureSpec.GetMode(measureSpec);
            int specSize = View.MeasureSpec.GetSize(measureSpec);
            if (specMode == MeasureSpecMode.AtMost || specMode == MeasureSpecMode.Exactly)
            {
                result = Math.Min(size, specSize);
            }
            else if (specMode == MeasureSpecMode.Unspecified)
            {
                result = size;
            }
            return result;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            canvas.DrawRoundRect(rectBattery, strokeBattery, strokeBattery, paintBattery);
            canvas.DrawRoundRect(rectHead, strokeBattery, strokeBattery, paintBattery);
            // At power 0 the rectangle would still be 2 units tall (top 48, bottom 50 with the
            // defaults), so this check keeps an empty battery unfilled.
            if (Power != 0)
            {
                canvas.DrawRect(rectPower, paintPower);
            }
            if (IsCharging)
            {
                // Moves the origin to the body centre, which is (9, 28) with the defaults, so the
                // mark is built around (0, 0). Restore undoes the translation before the
                // question-mark drawing.
                canvas.Save();
                canvas.Translate(batteryWidth / 2, headHeight + batteryHeight / 2);

                // The path extends a third of the inner fill width sideways and a third of its
                // height up and down from the centre, and is filled white.
                Path path = new Path();
                path.MoveTo(-powerWidth / 3, 0);
                path.LineTo(powerWidth / 3, 0);
                path.LineTo(0, powerHeight / 3);
                path.LineTo(0, -powerHeight / 3);
                path.LineTo(-powerWidth / 3, 0);
                canvas.DrawPath(path, paintCharge);
                canvas.Restore();
            }
            // The question mark sits at the same centre. It is a 270-degree clockwise arc that
            // starts at the left of a circle of diameter headWidth above the origin and ends at
            // (0, 0), then a stem down to headWidth / 2, then a dot 3 units lower.
            if (!IsExist)
            {
                canvas.Save();
                canvas.Translate(batteryWidth / 2, headHeight + batteryHeight / 2);
                RectF rectF = new RectF(-headWidth / 2, -headWidth, headWidth / 2, 0);
                canvas.DrawArc(rectF, 180, 270, false, paintQuestMarkCircle);
                canvas.DrawLine(0, 0, 0, headWidth / 2, paintQuestMarkCircle);
                canvas.DrawPoint(0, headWidth / 2 + 3, paintQuestDot);
                canvas.Restore();
            }
        }
    }
}
