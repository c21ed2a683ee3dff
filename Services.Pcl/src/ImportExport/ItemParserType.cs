/*
 * Selects which parser ItemParserFactory.Create builds: ItemParserString or ItemParserDouble.
 */
using System;
using Trimble.Ems.Cross;

namespace Services.Pcl.ImportExport
{
    [Code(Developers.Telvarel)]
    public enum ItemParserType
    {
        String,
        Double
    }
}
