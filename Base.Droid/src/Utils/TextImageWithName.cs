/*
 * Pairs a TextName with an image id; TextName carries text, a name and a text id that defaults to
 * -1.
 */
namespace Base.Droid.Utils
{
	public class TextImageWithName
	{
		public TextImageWithName()
		{
		}

		public TextName textName;
        public int imageId;
    }

	public class TextName
	{
		public TextName()
		{
		}
		public string text;
		public string name;
        public int textId = -1;
    }
}
