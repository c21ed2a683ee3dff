/*
 * Four static text sizes from small to extra large; the fields are writable, so a change affects
 * every reader.
 */
namespace Base.Droid.Utils
{
	public class LayoutTextSize
	{
		public LayoutTextSize()
		{
		}

		public static float sizeSmall = 8;
        public static float sizeNormal = 12;
        public static float sizeLarge = 16;
        public static float sizeXlarge = 18;
    }
}
