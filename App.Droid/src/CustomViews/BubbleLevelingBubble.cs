using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using App.Droid.Utils;
using Base.Droid.Methods;
using Base.Droid.Utils;

namespace App.Droid.CustomViews
{
    /// <summary>
    /// BubbleLevelingBubble class を定義。
    /// </summary>
    public class BubbleLevelingBubble : View
    {
        /// <summary>
        /// context 変数。
        /// </summary>
        Context context;

        /// <summary>
        /// level 変数。
        /// </summary>
        DisplayLevel level = DisplayLevel.XY;

        /// <summary>
        /// canvas 変数。
        /// </summary>
        Canvas canvas;

        /// <summary>
        /// paintRedStroke 変数。
        /// </summary>
        private Paint paintRedStroke;

        /// <summary>
        /// paintRedFill 変数。
        /// </summary>
        private Paint paintRedFill;

        /// <summary>
        /// paintGreenStroke 変数。
        /// </summary>
        private Paint paintGreenStroke;

        /// <summary>
        /// paintGreenFill 変数。
        /// </summary>
        private Paint paintGreenFill;

        /// <summary>
        /// radius 変数。
        /// </summary>
        private float radius;

        /// <summary>
        /// isLeveled 変数。
        /// </summary>
        private bool isLeveled = false;

        /// <summary>
        /// ImageWidth プロパティ。
        /// </summary>
        public float ImageWidth { get; set; }

        /// <summary>
        /// Radius プロパティ。
        /// </summary>
        public float Radius
        {
            get => radius;
            set
            {
                radius = value;
                // The stroke is centred on the circle's edge, so half of it lies outside the
                // radius. Adding one full stroke width keeps it unclipped. For example, radius 50
                // with stroke 4 gives 104. This needs paintGreenStroke, which Initialize creates;
                // the JNI handle constructor never calls it.
                ImageWidth = (2 * radius) + paintGreenStroke.StrokeWidth;
            }
        }

        /// <summary>
        /// IsLeveled プロパティ。
        /// </summary>
        public bool IsLeveled
        {
            get => isLeveled;
            set
            {
                isLeveled = value;
                // A redraw is requested so the colour follows the new state at once.
                Invalidate();
            }
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="javaReference"></param>
        /// <param name="transfer"></param>
        protected BubbleLevelingBubble(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer) { }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="context"></param>
        public BubbleLevelingBubble(Context context)
            : this(context, null){
            this.context = context;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attrs"></param>
        public BubbleLevelingBubble(Context context, IAttributeSet attrs)
            : this(context, attrs, 0){
            this.context = context;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="context"></param>
        /// <param name="attrs"></param>
        /// <param name="defStyle"></param>
        public BubbleLevelingBubble(Context context, IAttributeSet attrs, int defStyle) :
            base(context, attrs, defStyle){
            this.context = context;
            // Initialize reads context.Resources, so context must be assigned first. The other
            // public constructors chain here.
            Initialize();
        }

        /// <summary>
        /// Initialize メソッド。
        /// </summary>
        private void Initialize()
        {
            // level must be set before the paints, because InitPaint derives the stroke width from
            // it.
            level = BaseLayoutMethods.GetDisplayLevel(context.Resources.Configuration.ScreenLayout, context.Resources.DisplayMetrics);
            paintRedStroke = InitPaint(Color.Red, Paint.Style.Stroke);
            // Alpha 51 of 255 is about 20 percent, so the fill stays translucent under the
            // outline.
            paintRedFill = InitPaint(Color.Argb(51, 255, 0, 0), Paint.Style.Fill);
            paintGreenStroke = InitPaint(Color.Green, Paint.Style.Stroke);
            paintGreenFill = InitPaint(Color.Argb(51, 0, 128, 0), Paint.Style.Fill);
        }

        /// <summary>
        /// InitPaint メソッド。
        /// </summary>
        /// <param name="color"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        private Paint InitPaint(Color color, Paint.Style style)
        {
            Paint paint = new Paint
            {
                Color = color,
                AntiAlias = true
            };
            // Only stroke paints get a style and width. Fill paints keep Android's default fill
            // style.
            if (style == Paint.Style.Stroke)
            {
                paint.SetStyle(style);
                paint.StrokeWidth = (float)BaseLayoutMethods.GetLineStrokeByDisplayLevel(level, 3);
            }
            return paint;
        }

        /// <summary>
        /// OnMeasure メソッド。
        /// </summary>
        /// <param name="widthMeasureSpec"></param>
        /// <param name="heightMeasureSpec"></param>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // The size is forced to a square of ImageWidth, truncated to int, for example 104.0
            // becomes 104. Radius must be set before layout, or the view measures 0 by 0.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            //正方形に設定
            SetMeasuredDimension((int)ImageWidth, (int)ImageWidth);
        }

        /// <summary>
        /// OnDraw メソッド。
        /// </summary>
        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                this.canvas = canvas;
                base.OnDraw(canvas);
                canvas.Save();
                // Moving the origin to the centre lets both circles be drawn at 0,0. The fill is
                // drawn before the outline so the outline stays on top.
                canvas.Translate(ImageWidth / 2, ImageWidth / 2);
                if (IsLeveled)//レベル調整
                    canvas.DrawCircle(0, 0, Radius, paintGreenFill);//小
                else
                    canvas.DrawCircle(0, 0, Radius, paintRedFill);//小
                if (IsLeveled)//レベル調整
                    canvas.DrawCircle(0, 0, Radius, paintGreenStroke);//小
                else
                    canvas.DrawCircle(0, 0, Radius, paintRedStroke);//小
                // Pairs with Save, so the translation does not carry into later drawing on this
                // canvas.
                canvas.Restore();
            }
            catch (Exception e)
            {
                e.ToString();
            }
        }
    }
}
