/*
 * A view that draws the reference the bubble is judged against: four tick marks and a circle of
 * fixed radius LevelRadius, drawn green when IsLeveled is true and otherwise in
 * AtomConst.CameraColor. Measuring makes the view square, using the smaller of the two offered
 * sizes. That size sets ImageWidth and, through SetCircleDiameter, the Radius that BubbleLeveling
 * uses as the bubble's travel limit. The drawing is centered on XTranslate/YTranslate, which the
 * owner updates on each sensor event. Line thickness depends on the display level found at
 * construction.
 */
namespace App.Droid.CustomViews
{
    using Android.Content;
    using Android.Graphics;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using App.Droid.Utils;
    using Base.Droid.Methods;
    using System;

    public class BubbleLevelingReference : View
    {
        private Context context;
        private Canvas canvas;
        private Paint paintRed;
        private Paint paintGreen;
        private float circleDiameter;
        private float imageWidth = 300;
        private bool isLeveled = false;
        /// <summary>
        /// Display level computed once in Initialize and used only to pick the stroke width.
        /// </summary>
        private Base.Droid.Utils.DisplayLevel level = Base.Droid.Utils.DisplayLevel.Normal;

        protected BubbleLevelingReference(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public BubbleLevelingReference(Context context) : this(context, null)
        {
            this.context = context;
        }

        public BubbleLevelingReference(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            this.context = context;
        }

        public BubbleLevelingReference(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;

            // 初始化
            this.Initialize();
        }

        #region 组件初始化
        private void Initialize()
        {
            // Read from the screen layout and display metrics, so stroke thickness adapts to the
            // device screen class.
            level = this.context.Resources.Configuration.ScreenLayout.GetDisplayLevel(this.context.Resources.DisplayMetrics);
            // Gives Radius a value from the default width of 300 before the first measure pass.
            this.SetCircleDiameter();
            this.paintRed = InitPaint(AtomConst.CameraColor);
            this.paintGreen = InitPaint(Color.Green);
        }

        /// <summary>
        /// Both paints share style and width and differ only in color, so swapping them changes
        /// only the color.
        /// </summary>
        private Paint InitPaint(Color color)
        {
            // 绘制水准器中圆的画笔
            Paint paint = new Paint()
            {
                Color = color,
                AntiAlias = true,
            };
            paint.SetStyle(Paint.Style.Stroke);
            // Stroke-only drawing; the width is scaled from a base of 3 by the display level.
            paint.StrokeWidth = (float)level.GetLineStrokeByDisplayLevel(3);

            return paint;
        }

        #endregion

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
                // Keeps Radius in step with every width change, including the one made during
                // measuring.
                this.SetCircleDiameter();
            }
        }

        /// <summary>
        /// 设置圆的直径
        /// </summary>
        private void SetCircleDiameter()
        {
            // Diameter is 4/5 of the width: width 300 gives diameter 240 and Radius 120.
            this.circleDiameter = this.imageWidth * 4 / 5;
            this.Radius = (float)this.circleDiameter / 2;
        }

        public float Radius { get; set; }

        public bool IsLeveled
        {
            get
            {
                return this.isLeveled;
            }
            set
            {
                this.isLeveled = value;
                // Invalidates so the color switch shows on the next frame.
                this.Invalidate();
            }
        }

        /// <summary>
        /// 中立水准器半径
        /// </summary>
        public float LevelRadius
        {
            get
            {
                // Fixed at 60 whatever the view size; BubbleLeveling derives the bubble radius and
                // the level tolerance from it.
                return 60;
            }
        }

        /// <summary>
        /// Drawing origin offset in this view's pixels, set by the owner before each redraw.
        /// </summary>
        public float XTranslate { get; set; }

        public float YTranslate { get; set; }
        #endregion

        #region 事件方法
        /// <summary>
        /// 测量方法
        /// </summary>
        /// <param name="widthMeasureSpec"></param>
        /// <param name="heightMeasureSpec"></param>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            //宽高一致，取宽和高最小值，使其成为一个正方形
            this.ImageWidth = Math.Min(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));
            // The cast truncates any fraction of the float width.
            SetMeasuredDimension((int)this.imageWidth, (int)this.imageWidth);
        }

        protected override void OnDraw(Canvas canvas)
        {
            try
            {
                this.canvas = canvas;
                base.OnDraw(canvas);
                canvas.Save();
                // Moves the origin to the level center so all shapes below are drawn around (0,
                // 0).
                canvas.Translate(this.XTranslate, this.YTranslate);

                //刻度内端到中心的距离
                float levelRadius = LevelRadius / 5;
                //绘制左侧的刻度
                canvas.DrawLine(-LevelRadius, 0, -levelRadius, 0, IsLeveled ? this.paintGreen : this.paintRed);
                //绘制右侧的刻度
                canvas.DrawLine(levelRadius, 0, LevelRadius, 0, IsLeveled ? this.paintGreen : this.paintRed);
                //绘制上侧的刻度
                canvas.DrawLine(0, -LevelRadius, 0, -levelRadius, IsLeveled ? this.paintGreen : this.paintRed);
                //绘制下侧的刻度
                canvas.DrawLine(0, levelRadius, 0, LevelRadius, IsLeveled ? this.paintGreen : this.paintRed);
                //绘制水准器中心圆
                canvas.DrawCircle(0, 0, LevelRadius, IsLeveled ? this.paintGreen : this.paintRed);

                // Undoes the translation so it does not carry into later drawing on the same
                // canvas.
                canvas.Restore();
            }
            catch (Exception ex)
            {
                // Any drawing error is swallowed and that frame is left as drawn.
                ex.ToString();
            }
        }

        #endregion
    }
}
