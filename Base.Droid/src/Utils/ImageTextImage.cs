/*
 * Holds two image ids and one text id for one item.
 */
namespace Base.Droid.Utils
{
	public class ImageTextImage
	{
		public ImageTextImage()
		{
		}
        public int image0Id;
        public int textId;
        public int image1Id;
    }
}
