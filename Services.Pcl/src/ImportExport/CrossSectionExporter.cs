/*
 * Writes points as delimited text in the same way as the base exporter, but fills the Offset
 * column itself. It looks up the cross section named by the first template column's attribute. It
 * writes zero for that section's station point, a negative distance for one of its left points and
 * a positive distance for one of its right points. The distance runs from the station point to the
 * grid values the base class stored for the current point. It therefore depends on
 * GetStringFromPoint filling east, north and elevation before it asks for attribute columns.
 */
using System.Collections.Generic;

namespace Services.Pcl.ImportExport
{
    using System;
    using System.Linq;

    using Poco;

    using Trimble.Ems.Base.Interfaces;
    using Trimble.Ems.Cogo;
    using Trimble.Ems.Cross;
    using Trimble.Ems.Cross.Types;
    using Trimble.Ems.Definition;
    using Trimble.Ems.Geometries;
    using Trimble.Ems.Lsi;

    public class CrossSectionExporter : CustomTextPointExporter
    {
        private IEnumerable<CrossSectionPoco> CrossSections;
        private ItemParser itemParser;
        public CrossSectionExporter(IEnumerable<CrossSectionPoco> crossSections, IReadOnlyList<ItemParser> template, string delimiter = ",")
            : base(template, delimiter)
        {
            this.CrossSections = crossSections;
            // One parser is built here and reused to format every computed Offset cell.
            itemParser = ItemParserFactory.Instance.CreateParameterPackDouble(new ParameterPack(), ImportExportColName.Offset, true, true, -100000000, 100000000, 4);
        }

        /// <summary>
        /// This is reached only for attribute columns; only the Offset column is redirected, and
        /// every other column keeps the base lookup.
        /// </summary>
        protected override bool AssignAttribute(Dictionary<string, string> attributes, int i, string[] parts)
        {
            if (template[i].Name == ImportExportColName.Offset)
            {
                return CalculatePileOffset(attributes, i, parts);
            }
            return base.AssignAttribute(attributes, i, parts);
        }

        private bool CalculatePileOffset(Dictionary<string, string> attributes, int i, string[] parts)
        {
            string crossSectionName = string.Empty;
            // The first two template columns are read as the cross-section name and the point
            // name; a missing attribute leaves the out value null.
            attributes.TryGetValue(template[0].Name, out crossSectionName);
            string pointName = string.Empty;
            attributes.TryGetValue(template[1].Name, out pointName);
            IEnumerable<CrossSectionPoco> e = CrossSections.Where(x => x.Name == crossSectionName);
            if (e != null && e.Count() > 0)
            {
                // When several sections share the name, the first one wins.
                CrossSectionPoco crossSection = e.ElementAt(0);
                if (crossSection.StationPoint == null)
                {
                    // Without a station point no offset can be measured, so false rejects the
                    // whole line.
                    return false;
                }
                if (crossSection.StationPoint.Name == pointName)
                {
                    // The station point is written as fixed text and does not go through
                    // itemParser.
                    parts[i] = "0.0000";
                    return true;
                }
                // Left points are checked before right points, so a name found in both lists gets
                // the negative offset.
                IEnumerable<NamePoco> pre = crossSection.LeftPoints.Where(x => x.Name == pointName);
                if (pre != null && pre.Count() > 0)
                {
                    // Left points are negative; for example, if CalcOffset returns 5, the cell
                    // gets itemParser's formatting of -5.
                    itemParser.ParseExport(-CalcOffset(crossSection), out parts[i]);
                    return true;
                }
                else
                {
                    pre = crossSection.RightPoints.Where(x => x.Name == pointName);
                    if (pre != null && pre.Count() > 0)
                    {
                        itemParser.ParseExport(CalcOffset(crossSection), out parts[i]);
                        return true;
                    }
                }
            }
            // An unknown section name, or a point name in neither list, fails the row.
            return false;
        }

        /// <summary>
        /// This reads the east, north and elevation fields set for the current point; they are NaN
        /// when the point had no usable coordinates.
        /// </summary>
        private double CalcOffset(CrossSectionPoco crossSection)
        {
            return CogoManager.CalcHorizontalDistanceByTwoPoints(CogoManager.CreateXYZ(crossSection.StationPoint.East, crossSection.StationPoint.North, crossSection.StationPoint.Elevation), CogoManager.CreateXYZ(east, north, elevation));
        }
    }
}
