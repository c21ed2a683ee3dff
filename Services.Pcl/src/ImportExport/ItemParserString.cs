/*
 * Passes a text column through with light checks. Import accepts any non-blank string unchanged,
 * surrounding whitespace included, and returns ErrorNullOrSpace on null or blank input whether or
 * not the column is mandatory. Export trims the value's ToString text. It turns a null or blank
 * value into an empty string and fails only when the column is mandatory.
 */
using System;
using Trimble.Ems.Cross;

namespace Services.Pcl.ImportExport
{
    [Code(Developers.Telvarel)]
    class ItemParserString : ItemParser
    {
        public ItemParserString(string name, bool mandatory, bool is_attribute)
            : base(ItemParserType.String, name, mandatory, is_attribute)
        {
        }

        public override ImportExportParseResult ParseImport(string import, out object value)
        {
            value = "";
            if (string.IsNullOrWhiteSpace(import))
            {
                return ImportExportParseResult.ErrorNullOrSpace;
            }
            value = import;
            return ImportExportParseResult.Ok;
        }

        public override ImportExportParseResult ParseExport(object value, out string export)
        {
            export = "";
            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
            {
                if (Mandatory)
                {
                    return ImportExportParseResult.ErrorNullOrSpace;
                }
            }
            else
            {
                // Trimming happens only on export, so " A1 " imports as " A1 " but exports as
                // "A1".
                export = value.ToString().Trim();
            }
            return ImportExportParseResult.Ok;
        }
    }
}
