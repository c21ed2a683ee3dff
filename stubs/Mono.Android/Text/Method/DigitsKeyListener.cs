// Stand-in of the Android host: key listeners that limit the characters typed into a text view.
namespace Android.Text.Method
{
    public interface IKeyListener
    {
    }

    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        private DigitsKeyListener(string accepted)
        {
            Accepted = accepted;
        }

        /// <summary>The characters that may be typed.</summary>
        internal string Accepted { get; private set; }

        public static DigitsKeyListener GetInstance(string accepted)
        {
            return new DigitsKeyListener(accepted);
        }
    }
}
