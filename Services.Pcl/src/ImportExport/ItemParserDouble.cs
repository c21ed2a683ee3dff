/*
 * Parses and formats a numeric column limited to the inclusive range Min to Max. Import rejects
 * blank text, text that ValueParseMethods.DoubleTryParse cannot read, and values outside the
 * range. Export accepts a double, a float, or any object whose ToString text parses, then applies
 * the same range check. It writes a fixed-point, invariant-culture string with ExportDecimalDigits
 * places.
 */
using System;
using System.Globalization;
using Trimble.Ems.Cross;
using Utils.Pcl.Methods;

namespace Services.Pcl.ImportExport
{
    [Code(Developers.Telvarel)]
    class ItemParserDouble : ItemParser
    {
        public double Min { get; private set; }
        public double Max { get; private set; }
        public int ExportDecimalDigits { get; private set; }

        public ItemParserDouble(string name, bool mandatory, bool is_attribute, double min_value, 
            double max_value, int export_decimal_digits = 3)
            : base(ItemParserType.Double, name, mandatory, is_attribute)
        {
            Min = min_value;
            Max = max_value;
            ExportDecimalDigits = export_decimal_digits;
        }

        public override ImportExportParseResult ParseImport(string import, out object value)
        {
            // On every failure path value stays NaN, so callers must test the returned code rather
            // than the value.
            value = double.NaN;

            if (string.IsNullOrWhiteSpace(import))
            {
                return ImportExportParseResult.ErrorNullOrSpace;
            }

            double d;
            if (!ValueParseMethods.DoubleTryParse(import, out d))
            {
                return ImportExportParseResult.ErrorBadFormat;
            }

            // Both bounds are inclusive: with Min -90 and Max 90, the value 90 passes and 90.0001
            // returns ErrorOutOfRange.
            if (d < Min || d > Max)
            {
                return ImportExportParseResult.ErrorOutOfRange;
            }

            value = d;
            return ImportExportParseResult.Ok;
        }

        public override ImportExportParseResult ParseExport(object value, out string export)
        {
            export = "";
            // A missing optional value exports as an empty string with Ok. Only a mandatory column
            // reports ErrorNullOrSpace.
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                if (!Mandatory)
                {
                    return ImportExportParseResult.Ok;
                }

                return ImportExportParseResult.ErrorNullOrSpace;
            }

            double d = double.NaN;
            if (value is double || value is float)
            {
                // A float is widened to double before the range check. Any other type goes through
                // its ToString text and DoubleTryParse.
                d = value is double ? (double)value : (float)value;
            }
            else
            {
                if (!ValueParseMethods.DoubleTryParse(value.ToString(), out d))
                {
                    return ImportExportParseResult.ErrorBadFormat;   
                }
            }

            if (d < Min || d > Max)
            {
                return ImportExportParseResult.ErrorOutOfRange;
            }

            // Builds a format such as {0:F4} from ExportDecimalDigits. With 4 digits, 12.3 exports
            // as 12.3000, and the decimal point is a dot whatever the current culture.
            export = string.Format(CultureInfo.InvariantCulture, "{0:F" + 
                this.ExportDecimalDigits.ToString(CultureInfo.InvariantCulture) + "}", d);
            return ImportExportParseResult.Ok;
        }
    }
}
