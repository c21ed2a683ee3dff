/*
 * Holds one image id and two text ids for one item.
 */
namespace Base.Droid.Utils
{
	public class ImageTextText
	{
		public ImageTextText()
		{
		}
        public int imageId;
        public int text0Id;
        public int text1Id;
    }
}
