/*
 * Names eight display levels, valued from zero in declaration order.
 */
namespace Base.Droid.Utils
{
    public enum DisplayLevel
    {
        Low, Normal, Large, XLarge,
        Mdpi, Medium, XY, level1,
    }
}
