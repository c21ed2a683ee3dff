/*
 * Symbols and formats for angle, length, area, temperature and pressure units. Angle formats are
 * built from the symbol fields, length and area units are string resource ids, and the rest are
 * literal strings. Every field is static and writable.
 */
namespace Base.Droid.Utils
{
	public class UnitSymbol
	{
		public UnitSymbol()
		{
		}

		public static string degree = "°";
        public static string minute = "\'";
        public static string second = "\"";
        public static string gon = "g";
        public static string mil = "mil";

        /// <summary>
        /// Static initializers run in textual order, so degree, minute and second are already set
        /// and the pattern reads 000°00'00.000000".
        /// </summary>
        public static string dmsFormat = "000" + degree + "00" + minute + "00.000000" + second;
        public static string dFormat = degree;
        public static string gFormat = gon;
        public static string milFormat = mil;

        /// <summary>
        /// These are resource ids rather than text, so the displayed unit name must be looked up
        /// from resources.
        /// </summary>
        public static int
                mFormat = Resource.String.meter,
                ftFormat = Resource.String.feet,
                ftUSFormat = Resource.String.feet_us,
                smFormat = Resource.String.square_meter,
                sfFormat = Resource.String.square_feet,
                syFormat = Resource.String.square_yard,
                muFormat = Resource.String.mu, 
                hecFormat = Resource.String.hectare;

        public static string percentFormat = "%";
        public static string acreFormat = "ac";
        public static string usAcreFormat = "US ac";
        public static string celsiusFormat = "°C";
        public static string fahrenheitFormat = "°F";
        public static string pascalFormat = "Pa";
        public static string millibarFormat = "mbar";
        public static string inchMercuryFormat = "inHg";
        public static string millimeterMercuryFormat = "mmHg";
    }
}
