/*
 * Draws a compass ring of four arcs with N, E, S and W labels in the gaps between them, centred in
 * a square view that StakeoutNavigation rotates. The ring diameter comes from the measured width
 * times CircleRatio, and the black text size from TextRatio. StakeoutNavigation sets both ratios
 * and WithCamera, which picks black or camera-coloured paints in OnDraw. When IsOptical is true
 * nothing is drawn, because the whole ring sits in the !IsOptical branch.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;
using System;
using System.Runtime;
using Math = System.Math;

namespace App.Droid.CustomViews
{
    public class StakeoutNavigationCompass : View
    {
        private Context context;
        private Canvas canvas;
        private Paint paintCircleBlack;
        private Paint paintCircleRed;
        private Paint paintTextBlack;
        private Paint paintTextRed;
        private float circleDiameter;
        private DisplayLevel level = DisplayLevel.Mdpi;
        /// <summary>
        /// Text size after display-level scaling, kept so that TextRatio scales from it rather than
        /// from a size it has already scaled.
        /// </summary>
        private float originalTextSize;
        private float imageWidth = 300;
        private float circleRatio = 1;
        private float textRatio = 1;

        protected StakeoutNavigationCompass(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public StakeoutNavigationCompass(Context context) : this(context, null)
        {
            this.context = context;
        }

        public StakeoutNavigationCompass(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            this.context = context;
        }

        public StakeoutNavigationCompass(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;
            Initialize();
        }

        private void Initialize()
        {
            level = context.Resources.Configuration.ScreenLayout.GetDisplayLevel(context.Resources.DisplayMetrics);
            SetCircleDiameter();
            paintCircleBlack = InitPaintCircle(Color.Black);
            paintCircleRed = InitPaintCircle(AtomConst.CameraColor);
            paintTextBlack = InitPaintText(Color.Black);
            paintTextRed = InitPaintText(AtomConst.CameraColor);
            // Captured after the paint is built, so it holds the scaled size of 40.
            originalTextSize = paintTextBlack.TextSize;
        }

        private Paint InitPaintCircle(Color color)
        {
            Paint paint = new Paint
            {
                Color = color,
                AntiAlias = true
            };
            paint.SetStyle(Paint.Style.Stroke);
            paint.StrokeWidth = (float)level.GetLineStrokeByDisplayLevel(3);
            return paint;
        }

        private Paint InitPaintMarker(Color color)
        {
            Paint paint = new Paint
            {
                Color = color,
                AntiAlias = true
            };
            paint.SetStyle(Paint.Style.Fill);
            paint.StrokeWidth = (float)level.GetLineStrokeByDisplayLevel(2);
            return paint;
        }

        private Paint InitPaintText(Color color)
        {
            Paint paint = new Paint
            {
                Color = color,
                AntiAlias = true
            };
            paint.SetStyle(Paint.Style.Fill);
            paint.TextSize = (float)level.GetFontSizeByDisplayLevel(40);
            paint.TextAlign = Paint.Align.Center;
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

        public float CircleRatio
        {
            get
            {
                return circleRatio;
            }
            set
            {
                circleRatio = value;
                SetCircleDiameter();
            }
        }

        /// <summary>
        /// Example: a width of 300 gives a diameter of 240 at ratio 1 and 72 at ratio 0.3.
        /// </summary>
        private void SetCircleDiameter()
        {
            circleDiameter = CircleRatio * imageWidth * (float)4 / (float)5;
        }

        public float TextRatio
        {
            get
            {
                return textRatio;
            }
            set
            {
                textRatio = value;
                // Sets the black text paint to originalTextSize times the ratio, so 0.8 gives 80%
                // of the original.
                paintTextBlack.TextSize = originalTextSize * textRatio;
            }
        }

        public bool IsOptical { get; set; }

        public bool WithCamera { get; set; }

        public bool IsLargerThanOne { get; set; }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            // Takes the smaller side so the view is square, and recomputes the diameter through
            // ImageWidth.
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
                canvas.Translate(imageWidth / 2, imageWidth / 2);
                Paint paintCircle;
                Paint paintText;
                if(WithCamera)
                {
                    paintCircle = paintCircleRed;
                    paintText = paintTextRed;
                }
                else
                {
                    paintCircle = paintCircleBlack;
                    paintText = paintTextBlack;
                }
                // Arc angles are in Android degrees, with 0 at the right and increasing clockwise.
                // angle = 5 + 1/CircleRatio is the half-gap around each axis. Ratio 1 gives 6, so
                // each arc sweeps 78 degrees and 12-degree gaps sit at top, right, bottom and
                // left. Ratio 0.3 gives about 8.33, making wider gaps on the smaller ring.
                if(!IsOptical)
                {
                    float angle = 5 + (float)5 / (5 * CircleRatio);
                    canvas.DrawArc(-radius, -radius, radius, radius, -(90 - angle), 90 - 2 * angle, false, paintCircle);
                    canvas.DrawArc(-radius, -radius, radius, radius, angle, 90 - 2 * angle, false, paintCircle);
                    canvas.DrawArc(-radius, -radius, radius, radius, 90 + angle, 90 - 2 * angle, false, paintCircle);
                    canvas.DrawArc(-radius, -radius, radius, radius, 180 + angle, 90 - 2 * angle, false, paintCircle);
                    // Each label is drawn at the top, inside the ring by half the text size, and
                    // then the canvas turns 90 degrees clockwise. N, E, S and W so land in the
                    // top, right, bottom and left gaps, and the four turns add up to 360 before
                    // Restore.
                    for(int i = 0; i < 4; i++)
                    {
                        string text = string.Empty;
                        if(i == 0)
                        {
                            text = Resources.GetString(Resource.String.north);
                        }
                        else if(i == 1)
                        {
                            text = Resources.GetString(Resource.String.east);
                        }
                        else if(i == 2)
                        {
                            text = Resources.GetString(Resource.String.south);
                        }
                        else if(i == 3)
                        {
                            text = Resources.GetString(Resource.String.west);
                        }
                        canvas.DrawText(text, 0, -(radius - paintText.TextSize / 2), paintText);
                        canvas.Rotate(90, 0, 0);
                    }
                }
                
                canvas.Restore();
            }
            catch(Exception ex)
            {
                ex.ToString();
            }
        }
    }
}
