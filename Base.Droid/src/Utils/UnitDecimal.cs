/*
 * Keeps a decimal count and a unit in static properties, so every instance shares one setting.
 */
using Utils.Pcl;
using Utils.Pcl.Methods;

namespace Base.Droid.Utils
{
    public class UnitDecimal
    {
        public static DecimalCount DecimalCount { get; set; }
        public static Unit Unit { get; set; }

        public UnitDecimal()
        {
        }
    }
}
