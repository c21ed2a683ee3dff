/*
 * Four static icon sizes from small to extra large; the fields are writable, so a change affects
 * every reader.
 */
namespace Base.Droid.Utils
{
	public class LayoutIconSize
	{
		public LayoutIconSize()
		{
		}

		public static float sizeSmall = 28;
        public static float sizeNormal = 40;
        public static float sizeLarge = 48;
        public static float sizeXlarge = 52;
    }
}
