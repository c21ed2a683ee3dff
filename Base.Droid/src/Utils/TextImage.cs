/*
 * Holds text, an image id and a text id that defaults to -1.
 */
namespace Base.Droid.Utils
{
	public class TextImage
	{
		public TextImage()
		{
		}
        public string text;
        public int textId = -1;
        public int imageId;
    }
}
