/*
 * A frame layout that turns orientation-sensor readings into a spirit-level display: a bubble
 * child is slid around a reference child that draws the target circle. On each orientation event
 * it places the reference center, either from the camera view parameters and AntennaHeight or from
 * fixed default pixels. It then offsets the bubble from that center in proportion to roll and
 * pitch, clamped at maxAngle. Both children's level flag is switched only when the result changes.
 * The listener is registered at construction and on attach, and removed on detach and on dispose.
 * Calibrate reloads the camera parameters.
 */
namespace App.Droid.CustomViews
{
    using Android.Content;
    using Android.Hardware;
    using Android.Runtime;
    using Android.Util;
    using Android.Views;
    using Android.Widget;
    using App.Droid.Utils;
    using Services.Pcl.Poco;
    using Services.Pcl.Utils;
    using System;
    using Trimble.Ems.Cross;

    /// <summary>
    /// 水准器
    /// </summary>
    public class BubbleLeveling : FrameLayout, ISensorEventListener
    {
        /// <summary>
        /// Both children come from the inflated bubble_leveling layout; the bubble is repositioned
        /// by animation, while the reference only shifts its drawing origin.
        /// </summary>
        private BubbleLevelingBubble bubble;
        private BubbleLevelingReference reference;
        private Context context;
        private SensorManager sensorManager;
        private Sensor orientationSensor;
        /// <summary>
        /// Last level result, kept so the children's IsLeveled setters run only on a transition and
        /// not on every sensor event.
        /// </summary>
        private bool lastLevelState = false;
        /// <summary>
        /// Bubble and reference centers are kept in the reference view's own coordinates;
        /// xOffset/yOffset convert them to this layout's coordinates.
        /// </summary>
        private float xBubbleCenter = 0;
        private float yBubbleCenter = 0;
        private float xReferenceCenter = 0;
        private float yReferenceCenter = 0;
        private float xOffset = 0;
        private float yOffset = 0;
        /// <summary>
        /// Tilt in degrees at which the bubble reaches the end of its travel; larger tilts are
        /// clamped to that end.
        /// </summary>
        private float maxAngle = 45;
        /// <summary>
        /// Default projected center (x, y base and y per unit of antenna height), read only when no
        /// camera view parameters were loaded.
        /// </summary>
        private float XPixel { get; set; } = 360;
        private float YPixelA { get; set; } = 80;
        private float YPixel { get; set; } = 691;

        /// <summary>
        /// A null value makes CalcCameraViewXYPixel fall back to the default pixel values.
        /// </summary>
        private CameraViewParameter cameraViewParameter;

        protected BubbleLeveling(IntPtr javaRef, JniHandleOwnership transfer) : base(javaRef, transfer)
        {
        }

        public BubbleLeveling(Context context) : this(context, null)
        {
            this.context = context;
        }

        public BubbleLeveling(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
            this.context = context;
        }

        /// <summary>
        /// Both public overloads chain here, so inflating and initializing happen once per
        /// instance.
        /// </summary>
        public BubbleLeveling(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.context = context;
            // 加载布局文件
            Inflate(context, Resource.Layout.bubble_leveling, this);

            // 初始化
            this.Initialize();
        }

        protected override void Dispose(bool disposing)
        {
            // Unregisters only when disposing from managed code.
            if (disposing)
            {
                if (orientationSensor != null)
                {
                    sensorManager.UnregisterListener(this, orientationSensor);
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Guarded because the orientation sensor is null on devices that lack it.
            if (this.sensorManager != null && this.orientationSensor != null)
            {
                this.sensorManager.RegisterListener(this, this.orientationSensor, SensorDelay.Ui);
            }
        }

        protected override void OnDetachedFromWindow()
        {
            if (this.sensorManager != null && this.orientationSensor != null)
            {
                this.sensorManager.UnregisterListener(this, this.orientationSensor);
            }
            base.OnDetachedFromWindow();
        }

        #region 组件初始化
        /// <summary>
        /// FindViews runs first, so the children exist before InitFields registers the listener
        /// whose callback uses them.
        /// </summary>
        private void Initialize()
        {
            this.FindViews();

            this.InitFields();

            this.InitConfig();

            this.InitViews();
        }

        private void FindViews()
        {
            this.bubble = this.FindViewById<BubbleLevelingBubble>(Resource.Id.bubble);
            this.reference = this.FindViewById<BubbleLevelingReference>(Resource.Id.reference);
        }

        private void InitFields()
        {
            // 获取系统SensorManager服务
            this.sensorManager = (SensorManager)this.context.GetSystemService(Context.SensorService);
            // GetDefaultSensor returns null when there is no such sensor; the bubble then never
            // moves.
            this.orientationSensor = this.sensorManager.GetDefaultSensor(Android.Hardware.SensorType.Orientation);
            if (this.orientationSensor != null)
            {
                this.sensorManager.RegisterListener(this, this.orientationSensor, SensorDelay.Ui);
            }
        }

        private void InitConfig()
        {
            this.cameraViewParameter = PlateauService.utilService.GetCameraViewParameters();
        }

        private void InitViews()
        {

        }
        #endregion

        #region 事件方法
        /// <summary>
        /// 传感器数值变化事件
        /// </summary>
        /// <param name="sensorEvent"></param>
        public void OnSensorChanged(SensorEvent sensorEvent)
        {
            try
            {
                if (sensorEvent.Sensor.Type == Android.Hardware.SensorType.Orientation)
                {
                    // Pitch is shifted by 20 degrees, so the bubble is vertically centered when
                    // the sensor reports a pitch of -20, not 0.
                    float pitch = sensorEvent.Values[1] + 20;
                    float roll = sensorEvent.Values[2];

                    // With LevelRadius fixed at 60, the bubble radius becomes 45.
                    this.bubble.Radius = this.reference.LevelRadius - 15;
                    // 计算偏移量
                    xOffset = (this.Width - this.reference.Width) / 2;
                    yOffset = (this.Height - this.reference.Height) / 2;

                    // These out locals shadow the XPixel/YPixel properties; the properties are
                    // read only inside CalcCameraViewXYPixel.
                    CalcCameraViewXYPixel(out float XPixel, out float YPixel);
                    // 中立水准器中心坐标(相机视图投影坐标)
                    xReferenceCenter = XPixel - xOffset;
                    yReferenceCenter = YPixel - yOffset;

                    // The reference draws its circle around this point in OnDraw, so the circle
                    // follows the projected center.
                    this.reference.XTranslate = xReferenceCenter;
                    this.reference.YTranslate = yReferenceCenter;

                    // 气泡中心坐标
                    xBubbleCenter = xReferenceCenter;
                    yBubbleCenter = yReferenceCenter;

                    int bubbleRadius = this.bubble.Width / 2;
                    // 气泡移动最大距离
                    float maxDistance = this.reference.Radius - bubbleRadius;

                    // Linear inside ±maxAngle: roll 22.5 moves the bubble 75 * 22.5 / 45 = 37.5 px
                    // right; any roll beyond ±45 pins it at ±75.
                    if (Math.Abs(roll) <= maxAngle)
                    {
                        xBubbleCenter += maxDistance * roll / maxAngle;
                    }
                    else if (roll > maxAngle)
                    {
                        xBubbleCenter += maxDistance;
                    }
                    else
                    {
                        xBubbleCenter -= maxDistance;
                    }

                    // Same mapping vertically on the shifted pitch, so a raw pitch of 25 (shifted
                    // to 45) already reaches the limit.
                    if (Math.Abs(pitch) <= maxAngle)
                    {
                        yBubbleCenter += maxDistance * pitch / maxAngle;
                    }
                    else if (pitch > maxAngle)
                    {
                        yBubbleCenter += maxDistance;
                    }
                    else
                    {
                        yBubbleCenter -= maxDistance;
                    }

                    // IsLeveled reads the centers just computed, so it must come after both axis
                    // updates.
                    if (IsLeveled())
                    {
                        if (!lastLevelState)
                        {
                            this.bubble.IsLeveled = true;
                            this.reference.IsLeveled = true;
                            lastLevelState = true;
                        }
                    }
                    else
                    {
                        if (lastLevelState)
                        {
                            this.bubble.IsLeveled = false;
                            this.reference.IsLeveled = false;
                            lastLevelState = false;
                        }
                    }

                    // 重设气泡坐标
                    bubble.Animate().SetDuration(60).X(xBubbleCenter - bubbleRadius + xOffset).Y(yBubbleCenter - bubbleRadius + yOffset).Start();

                    // Redraws the reference so its new translation takes effect even when the
                    // level state did not change.
                    this.reference.Invalidate();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the event is dropped, so the next event can still update
                // the display.
                this.Logger().Error(ex.ToString());
            }
        }

        /// <summary>
        /// 水准判定,true水准
        /// </summary>
        /// <returns></returns>
        private bool IsLeveled()
        {
            // Level means the bubble lies fully inside the 60 px level circle: for a 90 px bubble,
            // the center must be within 60 - 45 = 15 px of the reference center.
            float maxDistance = this.reference.LevelRadius - bubble.Width / 2;
            return Math.Sqrt(Math.Pow(xReferenceCenter - xBubbleCenter, 2) + Math.Pow(yReferenceCenter - yBubbleCenter, 2)) <= maxDistance;
        }

        /// <summary>
        /// 计算水准器中心在相机视图中的像素坐标
        /// </summary>
        private void CalcCameraViewXYPixel(out float x, out float y)
        {
            // Default path: x is 360 and y grows 80 px per unit of height; e.g. height 2.0 gives y
            // = 80 * 2 + 691 = 851.
            if (this.cameraViewParameter == null)
            {
                x = XPixel;
                y = (float)((YPixelA * AntennaHeight) + YPixel);
            }
            else
            {
                // Zero is replaced to avoid dividing by zero below; this also writes 0.1 back into
                // the public AntennaHeight.
                if (AntennaHeight == 0)
                {
                    AntennaHeight = 0.1;
                }
                // The position varies with the inverse square of the height; at height 0.1, Ax is
                // weighted by 100.
                double cameraXo = (cameraViewParameter.Ax / Math.Pow(AntennaHeight, 2)) + cameraViewParameter.Bx;
                double cameraYo = (cameraViewParameter.Ay / Math.Pow(AntennaHeight, 2)) + cameraViewParameter.By;

                // The scale and translation from the parameters map the computed point into screen
                // pixels.
                x = (float)((this.cameraViewParameter.Scale * cameraXo) + cameraViewParameter.Tx);
                y = (float)((this.cameraViewParameter.Scale * cameraYo) + cameraViewParameter.Ty);
            }
        }

        /// <summary>
        /// 传感器精度变化事件
        /// </summary>
        /// <param name="sensor"></param>
        /// <param name="accuracy"></param>
        public void OnAccuracyChanged(Sensor sensor, [GeneratedEnum] SensorStatus accuracy)
        {

        }

        /// <summary>
        /// Set by the caller; it is read afresh on every sensor event, so changes show on the next
        /// reading.
        /// </summary>
        public double AntennaHeight { get; set; }

        /// <summary>
        /// Returns 0 for a missing poco or antenna, without assigning AntennaHeight; that 0 becomes
        /// 0.1 once camera parameters exist.
        /// </summary>
        public double GetAntennaHeightByAntennaPoco(AntennaPoco antennaPoco)
        {
            if (antennaPoco == null || antennaPoco.antenna == null)
            {
                return 0;
            }
            else
            {
                return antennaPoco.antenna.AntennaHeight;
            }
        }

        /// <summary>
        /// 调整相机视图偏移量
        /// </summary>
        public void Calibrate()
        {
            // Reloaded parameters apply from the next sensor event onward.
            this.cameraViewParameter = PlateauService.utilService.GetCameraViewParameters();
        }

        #endregion
    }
}
