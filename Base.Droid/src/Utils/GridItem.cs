/*
 * Holds an image id and a text id for one grid item as settable properties.
 */
using Utils.Pcl;

namespace Base.Droid.Utils
{
	public class GridItem
	{
        public int ImageId
        {
            get; set;
        }

        public int TextId
        {
            get; set;
        }
    }
}
