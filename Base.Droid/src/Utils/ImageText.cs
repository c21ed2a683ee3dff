/*
 * Plain holder of an image id and a text id for one item, as public fields.
 */
namespace Base.Droid.Utils
{
	public class ImageText
	{
		public ImageText()
		{
		}

        public int imageId;
        public int textId;
    }
}
