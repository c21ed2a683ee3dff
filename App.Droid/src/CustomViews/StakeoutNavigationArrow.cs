/*
 * Draws a black filled arrow pointing up from the centre of a square view, with a small white ring
 * on its centre point. OnMeasure fixes the view size, and through the ImageWidth setter also the
 * diameter that sets the arrow's length. OnDraw reads these together with the arrow sizes that
 * Initialize scales by display level.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System;
using System.Runtime;

namespace App.Droid.CustomViews
{
    public class StakeoutNavigationArrow : View
    {
        private Context context;
        private Canvas canvas;
        private Paint paintArrow;
        private Paint paintCircle;
        private float circleDiameter;
        /// <summary>
        /// Defaults before Initialize scales them by display level: the arrow's half-width and the
        /// length of its tail below the centre.
        /// </summary>
        private float arrowWidth = 20;
        private float arrowBottomHeight = 40;
        private DisplayLevel level = DisplayLevel.Mdpi;
        private float imageWidth = 300;

        protected StakeoutNavigationArrow(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public StakeoutNavigationArrow(Context context) : this(context, null)
        {
            this.context = context;
        }

        public StakeoutNavigationArrow(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            this.context = context;
        }

        public StakeoutNavigationArrow(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;
            Initialize();
        }

        private void Initialize()
        {
            level = context.Resources.Configuration.ScreenLayout.GetDisplayLevel(context.Resources.DisplayMetrics);
            arrowWidth = level.GetLineLengthByDisplayLevel(arrowWidth);
            arrowBottomHeight = level.GetLineLengthByDisplayLevel(arrowBottomHeight);
            SetCircleDiameter();
            paintArrow = InitPaintArrow();
            paintCircle = InitPaintCircle();
        }

        private Paint InitPaintArrow()
        {
            Paint paint = new Paint
            {
                Color = Color.Black,
                AntiAlias = true
            };
            paint.SetStyle(Paint.Style.Fill);
            paint.StrokeWidth = (float)level.GetLineStrokeByDisplayLevel(2);
            return paint;
        }

        private Paint InitPaintCircle()
        {
            Paint paint = new Paint
            {
                Color = Color.White,
                AntiAlias = true
            };
            paint.SetStyle(Paint.Style.Stroke);
            paint.StrokeWidth = (float)level.GetLineStrokeByDisplayLevel(5);
            return paint;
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
                SetCircleDiameter();
            }
        }

        /// <summary>
        /// The arrow tip sits at half of 0.8 of the width, so a width of 300 gives a diameter of
        /// 240 and a tip 120 px above the centre.
        /// </summary>
        private void SetCircleDiameter()
        {
            circleDiameter = imageWidth * (float)8 / (float)10;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Takes the smaller side so the view is square; a 600 by 400 spec gives 400, which
            // also resets the diameter through ImageWidth.
            ImageWidth = Math.Min(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
            SetMeasuredDimension((int)imageWidth, (int)imageWidth);
        }

        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                this.canvas = canvas;
                base.OnDraw(canvas);
                float radius = circleDiameter / 2;
                canvas.Save();
                // Moves the origin to the centre; Save and Restore keep this shift out of later
                // drawing on the same canvas.
                canvas.Translate(imageWidth / 2, imageWidth / 2);
                Path pathArrow = new Path();
                // Four-point outline: right corner, tip at -radius straight up, left corner, tail
                // arrowBottomHeight below the centre, then back to the start.
                pathArrow.MoveTo(arrowWidth, 0);
                pathArrow.LineTo(0, -radius);
                pathArrow.LineTo(-arrowWidth, 0);
                pathArrow.LineTo(0, arrowBottomHeight);
                pathArrow.LineTo(arrowWidth, 0);
                canvas.DrawPath(pathArrow, paintArrow);
                // The ring radius is 5 scaled by display level, drawn as a white stroke over the
                // arrow's centre.
                canvas.DrawCircle(0, 0, level.GetLineLengthByDisplayLevel(5f), paintCircle);
                canvas.Restore();
            }
            catch(Exception ex)
            {
                ex.ToString();
            }
        }
    }
}
