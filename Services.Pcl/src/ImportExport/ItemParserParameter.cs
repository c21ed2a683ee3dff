/*
 * Key names used in the parameter strings that ItemParserFactory writes and reads to describe one
 * column parser. The fields are static, so they are used without creating an instance.
 */
using Trimble.Ems.Cross;

namespace Services.Pcl.ImportExport
{
    [Code(Developers.Telvarel)]
    public class ItemParserParameter
    {
        public ItemParserParameter()
        {
        }

        public static readonly string Name = "name";
        public static readonly string Mandatory = "mandatory";
        public static readonly string IsAttribute = "is_attribute";
        /// <summary>
        /// CreateItemParserDouble reads min, max and decimal_digits; CreateItemParserString does
        /// not read them.
        /// </summary>
        public static readonly string Min = "min";
        public static readonly string Max = "max";
        public static readonly string DecimalDigits = "decimal_digits";
    }
}
