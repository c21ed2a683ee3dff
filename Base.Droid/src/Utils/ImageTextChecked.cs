/*
 * Holds an image id, literal text and a checked flag for one item.
 */
namespace Base.Droid.Utils
{
	public class ImageTextChecked
	{
		public ImageTextChecked()
		{
		}

		public int imageId;
		public string text;
		public bool isChecked;
	}
}
