/*
 * Two choices, New and Open, with values zero and one.
 */
namespace Base.Droid.Utils
{
    public enum NewOpenType
    {
        New, Open
    }
}
