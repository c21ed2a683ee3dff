/*
 * Holds two strings for one item.
 */
namespace Base.Droid.Utils
{
	public class TextText
	{
		public TextText()
		{
		}

        public string text0;
        public string text1;
    }
}
