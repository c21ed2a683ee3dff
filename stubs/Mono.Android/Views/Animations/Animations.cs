// Stand-in of the Android host: view animations. Their settings are kept; nothing moves on screen.
namespace Android.Views.Animations
{
    public enum Dimension
    {
        Absolute = 0,
        RelativeToSelf = 1,
        RelativeToParent = 2
    }

    public enum RepeatMode
    {
        Restart = 1,
        Reverse = 2
    }

    public interface IInterpolator
    {
    }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
    }

    public abstract class Animation : Java.Lang.Object
    {
        public const int Infinite = -1;

        public long Duration { get; set; }
        public bool FillAfter { get; set; }
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
        public IInterpolator Interpolator { get; set; }
    }

    public class AlphaAnimation : Animation
    {
        /// <summary>
        /// The alpha values are dropped, unlike Android, which keeps them to animate the view. The
        /// rotate and translate constructors drop theirs too.
        /// </summary>
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
        }
    }

    public class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
        {
        }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta)
        {
        }
    }
}
