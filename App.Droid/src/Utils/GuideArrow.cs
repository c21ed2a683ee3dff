namespace App.Droid.Utils
{
    /// <summary>
    /// Colour of a stakeout guide arrow: green outside the tolerance (keep moving), yellow inside
    /// it, red for the out-of-range mark, History for an axis already reached.
    /// </summary>
    public enum ColorValue
    {
        Green,
        Red,
        Yellow,
        History
    }

    /// <summary>
    /// One guide arrow of the alignment stakeout and its colour.
    /// </summary>
    public class GuideArrow
    {
        public ColorValue Color { get; set; }
    }

    /// <summary>
    /// The four horizontal guide arrows.
    /// </summary>
    public class GuideArrowHorizontal
    {
        public GuideArrow North { get; } = new GuideArrow();

        public GuideArrow South { get; } = new GuideArrow();

        public GuideArrow East { get; } = new GuideArrow();

        public GuideArrow West { get; } = new GuideArrow();
    }

    /// <summary>
    /// The up and down guide arrows.
    /// </summary>
    public class GuideArrowVertical
    {
        public GuideArrow Up { get; } = new GuideArrow();

        public GuideArrow Down { get; } = new GuideArrow();
    }
}
