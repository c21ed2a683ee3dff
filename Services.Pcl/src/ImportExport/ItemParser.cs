/*
 * Abstract base for one column's parser. It holds the column's type, name, mandatory flag and
 * attribute flag, all set once by the constructor. Subclasses turn text into a value on import and
 * a value into text on export, and each direction reports an ImportExportParseResult.
 */
using System;
using Trimble.Ems.Cross;

namespace Services.Pcl.ImportExport
{
    [Code(Developers.Telvarel)]
    public abstract class ItemParser
    {
        public ItemParserType Type { get; private set; }
        public string Name { get; private set; }
        public bool Mandatory { get; private set; }
        public bool IsAttribute { get; private set; }

        public ItemParser(ItemParserType type, string name, bool mandatory, bool is_attribute)
        {
            Type = type;
            Name = name;
            Mandatory = mandatory;
            IsAttribute = is_attribute;
        }
        
        public abstract ImportExportParseResult ParseImport(string import, out object value);
        public abstract ImportExportParseResult ParseExport(object value, out string export);
    }
}
