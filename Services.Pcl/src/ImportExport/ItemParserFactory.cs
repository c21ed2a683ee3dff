/*
 * Builds one shared set of column layouts for GNSS and optical import and export, each an ordered
 * list of ItemParser objects. The private constructor fills every list through the Add helpers.
 * Each helper encodes a column's name and flags, plus range and decimal digits for numbers, into a
 * ParameterPack string. Create then decodes that string back into an ItemParserString or
 * ItemParserDouble. One ParameterPack is reused and cleared for each column, so the helpers must
 * run one after another, and callers reach the finished layouts as IReadOnlyList properties on
 * Instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Trimble.Ems.Cross;
using Trimble.Ems.Cross.Types;

namespace Services.Pcl.ImportExport
{
    /// <summary>
    /// class: ItemParserFactory
    /// </summary>
    [Code(Developers.Telvarel)]
    public class ItemParserFactory
    {
        /// <summary>
        /// volatile makes the instance visible to other threads only once it is fully assigned,
        /// which the unlocked first check in Instance depends on.
        /// </summary>
        static volatile ItemParserFactory _instance = null;
        static readonly object _syncRoot = new object();

        public static ItemParserFactory Instance
        {
            get
            {
                // The outer test skips the lock once the factory exists. The inner test stops a
                // thread that waited on the lock from building a second factory after the first
                // thread finished.
                if (_instance == null)
                {
                    // thread-safe, to prevent multiple threads entering this context.
                    lock (_syncRoot)
                    {
                        if (_instance == null)
                            _instance = new ItemParserFactory();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Private, so code outside the class must go through Instance. All sixteen lists are
        /// allocated before any helper runs, because the helpers call list.Add on them directly.
        /// </summary>
        private ItemParserFactory()
        {
            gnss_default_import_parser_llh = new List<ItemParser>();
            gnss_default_import_parser_nee = new List<ItemParser>();
            gnss_import_parser_name_code_llh = new List<ItemParser>();
            gnss_import_parser_name_code_nee = new List<ItemParser>();
            gnss_default_export_parser = new List<ItemParser>();
            gnss_export_parser_name_code_llh = new List<ItemParser>();
            gnss_export_parser_name_code_nee = new List<ItemParser>();
            gnss_cross_section_coordinate_parser = new List<ItemParser>();
            gnss_cross_section_offset_elevation_parser = new List<ItemParser>();

            optical_default_import_parser_llh = new List<ItemParser>();
            optical_default_import_parser_nee = new List<ItemParser>();
            optical_import_parser_name_code_llh = new List<ItemParser>();
            optical_import_parser_name_code_nee = new List<ItemParser>();
            optical_default_export_parse = new List<ItemParser>();
            optical_export_parser_name_code_nee = new List<ItemParser>();
            optical_export_parser_name_code_ha_va_sd_hi_ht_sf = new List<ItemParser>();

            // This single pack serves every Add call below. Each helper clears it first, so no
            // keys carry over from one column to the next.
            ParameterPack pp = new ParameterPack();

            // gnss_default_import_parser_llh
            AddName(pp, gnss_default_import_parser_llh);
            AddCode(pp, gnss_default_import_parser_llh);
            // In the LLH import layout North, East and Elevation are optional, while Latitude,
            // Longitude and Height keep their mandatory default. The NEE layout below reverses
            // this.
            AddNorth(pp, gnss_default_import_parser_llh, false);
            AddEast(pp, gnss_default_import_parser_llh, false);
            AddElevation(pp, gnss_default_import_parser_llh, false);
            AddLatitude(pp, gnss_default_import_parser_llh);
            AddLongitude(pp, gnss_default_import_parser_llh);
            AddHeight(pp, gnss_default_import_parser_llh);
            // HPrecision, VPrecision, PDOP and Solution are always added as optional attribute
            // columns, whatever layout they join.
            AddHPrecision(pp, gnss_default_import_parser_llh);
            AddVPrecision(pp, gnss_default_import_parser_llh);
            AddPDOP(pp, gnss_default_import_parser_llh);
            AddSolution(pp, gnss_default_import_parser_llh);

            // gnss_default_import_parser_nee
            AddName(pp, gnss_default_import_parser_nee);
            AddCode(pp, gnss_default_import_parser_nee);
            AddNorth(pp, gnss_default_import_parser_nee);
            AddEast(pp, gnss_default_import_parser_nee);
            AddElevation(pp, gnss_default_import_parser_nee);
            AddLatitude(pp, gnss_default_import_parser_nee, false);
            AddLongitude(pp, gnss_default_import_parser_nee, false);
            AddHeight(pp, gnss_default_import_parser_nee, false);
            AddHPrecision(pp, gnss_default_import_parser_nee);
            AddVPrecision(pp, gnss_default_import_parser_nee);
            AddPDOP(pp, gnss_default_import_parser_nee);
            AddSolution(pp, gnss_default_import_parser_nee);

            // gnss_import_parser_name_code_llh
            AddName(pp, gnss_import_parser_name_code_llh);
            AddCode(pp, gnss_import_parser_name_code_llh);
            AddLatitude(pp, gnss_import_parser_name_code_llh);
            AddLongitude(pp, gnss_import_parser_name_code_llh);
            AddHeight(pp, gnss_import_parser_name_code_llh);

            // gnss_import_parser_name_code_nee
            AddName(pp, gnss_import_parser_name_code_nee);
            AddCode(pp, gnss_import_parser_name_code_nee);
            AddNorth(pp, gnss_import_parser_name_code_nee);
            AddEast(pp, gnss_import_parser_name_code_nee);
            AddElevation(pp, gnss_import_parser_name_code_nee);

            // gnss_default_export_parser
            AddName(pp, gnss_default_export_parser);
            AddCode(pp, gnss_default_export_parser);
            AddNorth(pp, gnss_default_export_parser);
            AddEast(pp, gnss_default_export_parser);
            AddElevation(pp, gnss_default_export_parser);
            // Passing true matches the default, so all six coordinate columns in the default GNSS
            // export layout are mandatory.
            AddLatitude(pp, gnss_default_export_parser, true);
            AddLongitude(pp, gnss_default_export_parser);
            AddHeight(pp, gnss_default_export_parser);
            AddHPrecision(pp, gnss_default_export_parser);
            AddVPrecision(pp, gnss_default_export_parser);
            AddPDOP(pp, gnss_default_export_parser);
            AddSolution(pp, gnss_default_export_parser);

            // gnss_export_parser_name_code_llh
            AddName(pp, gnss_export_parser_name_code_llh);
            AddCode(pp, gnss_export_parser_name_code_llh);
            AddLatitude(pp, gnss_export_parser_name_code_llh);
            AddLongitude(pp, gnss_export_parser_name_code_llh);
            AddHeight(pp, gnss_export_parser_name_code_llh);

            // gnss_export_parser_name_code_nee
            AddName(pp, gnss_export_parser_name_code_nee);
            AddCode(pp, gnss_export_parser_name_code_nee);
            AddNorth(pp, gnss_export_parser_name_code_nee);
            AddEast(pp, gnss_export_parser_name_code_nee);
            AddElevation(pp, gnss_export_parser_name_code_nee);

            // gnss_cross_section_coordinate_parser
            AddSuiteName(pp, gnss_cross_section_coordinate_parser);
            AddName(pp, gnss_cross_section_coordinate_parser);
            AddCode(pp, gnss_cross_section_coordinate_parser);
            AddNorth(pp, gnss_cross_section_coordinate_parser);
            AddEast(pp, gnss_cross_section_coordinate_parser);
            AddElevation(pp, gnss_cross_section_coordinate_parser);

            // gnss_cross_section_offset_elevation_parser
            AddSuiteName(pp, gnss_cross_section_offset_elevation_parser);
            AddName(pp, gnss_cross_section_offset_elevation_parser);
            AddCode(pp, gnss_cross_section_offset_elevation_parser);
            // Offset replaces North and East here and, unlike them, is flagged as an attribute.
            AddOffset(pp, gnss_cross_section_offset_elevation_parser);
            AddElevation(pp, gnss_cross_section_offset_elevation_parser);

            // optical_default_import_parser_llh
            AddName(pp, optical_default_import_parser_llh);
            AddCode(pp, optical_default_import_parser_llh);
            AddLatitude(pp, optical_default_import_parser_llh);
            AddLongitude(pp, optical_default_import_parser_llh);
            AddHeight(pp, optical_default_import_parser_llh);
            // The optical layouts add HA, VA, SD, instrument height, target height and scale
            // factor, and their helpers always add these as optional attributes.
            AddHA(pp, optical_default_import_parser_llh);
            AddVA(pp, optical_default_import_parser_llh);
            AddSD(pp, optical_default_import_parser_llh);
            AddInstrumentHeight(pp, optical_default_import_parser_llh);
            AddTargetHeight(pp, optical_default_import_parser_llh);
            AddScaleFactor(pp, optical_default_import_parser_llh);

            // optical_default_import_parser_nee
            AddName(pp, optical_default_import_parser_nee);
            AddCode(pp, optical_default_import_parser_nee);
            AddNorth(pp, optical_default_import_parser_nee);
            AddEast(pp, optical_default_import_parser_nee);
            AddElevation(pp, optical_default_import_parser_nee);
            AddHA(pp, optical_default_import_parser_nee);
            AddVA(pp, optical_default_import_parser_nee);
            AddSD(pp, optical_default_import_parser_nee);
            AddInstrumentHeight(pp, optical_default_import_parser_nee);
            AddTargetHeight(pp, optical_default_import_parser_nee);
            AddScaleFactor(pp, optical_default_import_parser_nee);

            // optical_import_parser_name_code_llh
            AddName(pp, optical_import_parser_name_code_llh);
            AddCode(pp, optical_import_parser_name_code_llh);
            AddLatitude(pp, optical_import_parser_name_code_llh);
            AddLongitude(pp, optical_import_parser_name_code_llh);
            AddHeight(pp, optical_import_parser_name_code_llh);

            // optical_import_parser_name_code_nee
            AddName(pp, optical_import_parser_name_code_nee);
            AddCode(pp, optical_import_parser_name_code_nee);
            AddNorth(pp, optical_import_parser_name_code_nee);
            AddEast(pp, optical_import_parser_name_code_nee);
            AddElevation(pp, optical_import_parser_name_code_nee);

            // optical_default_export_parse
            AddName(pp, optical_default_export_parse);
            AddCode(pp, optical_default_export_parse);
            AddNorth(pp, optical_default_export_parse);
            AddEast(pp, optical_default_export_parse);
            AddElevation(pp, optical_default_export_parse);
            AddHA(pp, optical_default_export_parse);
            AddVA(pp, optical_default_export_parse);
            AddSD(pp, optical_default_export_parse);
            AddInstrumentHeight(pp, optical_default_export_parse);
            AddTargetHeight(pp, optical_default_export_parse);
            AddScaleFactor(pp, optical_default_export_parse);

            // optical_export_parser_name_code_nee
            AddName(pp, optical_export_parser_name_code_nee);
            AddCode(pp, optical_export_parser_name_code_nee);
            AddNorth(pp, optical_export_parser_name_code_nee);
            AddEast(pp, optical_export_parser_name_code_nee);
            AddElevation(pp, optical_export_parser_name_code_nee);

            // optical_export_parser_name_code_ha_va_sd_hi_ht_sf
            AddName(pp, optical_export_parser_name_code_ha_va_sd_hi_ht_sf);
            AddCode(pp, optical_export_parser_name_code_ha_va_sd_hi_ht_sf);
            // This export layout carries no coordinate columns, only Name, Code and the six
            // observation columns.
            AddHA(pp, optical_export_parser_name_code_ha_va_sd_hi_ht_sf);
            AddVA(pp, optical_export_parser_name_code_ha_va_sd_hi_ht_sf);
            AddSD(pp, optical_export_parser_name_code_ha_va_sd_hi_ht_sf);
            AddInstrumentHeight(pp, optical_export_parser_name_code_ha_va_sd_hi_ht_sf);
            AddTargetHeight(pp, optical_export_parser_name_code_ha_va_sd_hi_ht_sf);
            AddScaleFactor(pp, optical_export_parser_name_code_ha_va_sd_hi_ht_sf);
        }

        /// <summary>
        /// Adds a string column that is both mandatory and an attribute; AddName below uses the
        /// same flags.
        /// </summary>
        public void AddSuiteName(ParameterPack pp, List<ItemParser> list)
        {
            AddItemParserString(pp, list, ImportExportColName.SuiteName, true, true);
        }

        public void AddName(ParameterPack pp, List<ItemParser> list)
        {
            AddItemParserString(pp, list, ImportExportColName.Name, true, true);
        }

        public void AddCode(ParameterPack pp, List<ItemParser> list)
        {
            // Code is optional, so a null or blank code exports as an empty string with Ok instead
            // of failing.
            AddItemParserString(pp, list, ImportExportColName.Code, false, true);
        }

        public void AddNorth(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            // Planar coordinates accept -1e8 to 1e8 inclusive and export with 4 decimals, so
            // 1234.5 becomes 1234.5000. They are not attributes; Elevation and Height below use
            // the same range and digits.
            AddItemParserDouble(pp, list, ImportExportColName.North, isMandatory, false, -1e8, 1e8, 4);
        }

        public void AddEast(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            AddItemParserDouble(pp, list, ImportExportColName.East, isMandatory, false, -1e8, 1e8, 4);
        }

        public void AddElevation(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            AddItemParserDouble(pp, list, ImportExportColName.Elevation, isMandatory, false, -1e8, 1e8, 4);
        }

        public void AddOffset(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            // Same range and digits as North, but flagged as an attribute.
            AddItemParserDouble(pp, list, ImportExportColName.Offset, isMandatory, true, -1e8, 1e8, 4);
        }

        public void AddLatitude(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            // Latitude is limited to -90 to 90 and Longitude to -180 to 180. Both export with 10
            // decimals, so 45.5 becomes 45.5000000000.
            AddItemParserDouble(pp, list, ImportExportColName.Latitude, isMandatory, false, -90, 90, 10);
        }

        public void AddLongitude(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            AddItemParserDouble(pp, list, ImportExportColName.Longitude, isMandatory, false, -180, 180, 10);
        }

        public void AddHeight(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            AddItemParserDouble(pp, list, ImportExportColName.Height, isMandatory, false, -1e8, 1e8, 4);
        }

        public void AddDateTime(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            // Adds DateTime as an optional attribute string column.
            AddItemParserString(pp, list, ImportExportColName.DateTime, false, true);
        }

        public void AddHPrecision(ParameterPack pp, List<ItemParser> list)
        {
            // The two precision columns range from 0 to 100 with 3 decimals; PDOP, next, is capped
            // at 99.9 and uses 4.
            AddItemParserDouble(pp, list, ImportExportColNameGnss.H_Precision, false, true, 0, 100, 3);
        }

        public void AddVPrecision(ParameterPack pp, List<ItemParser> list)
        {
            AddItemParserDouble(pp, list, ImportExportColNameGnss.V_Precision, false, true, 0, 100, 3);
        }

        public void AddPDOP(ParameterPack pp, List<ItemParser> list)
        {
            AddItemParserDouble(pp, list, ImportExportColNameGnss.PDOP, false, true, 0, 99.9, 4);
        }

        public void AddSolution(ParameterPack pp, List<ItemParser> list)
        {
            AddItemParserString(pp, list, ImportExportColNameGnss.Solution, false, true);
        }

        public void AddHA(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            // HA and VA are optional attribute doubles from 0 to 360, exported with 10 decimals.
            AddItemParserDouble(pp, list, ImportExportColNameOptical.HA, false, true, 0, 360, 10);
        }

        public void AddVA(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            AddItemParserDouble(pp, list, ImportExportColNameOptical.VA, false, true, 0, 360, 10);
        }

        public void AddSD(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            // SD allows values down to -1e8, while every other optical double starts at 0.
            AddItemParserDouble(pp, list, ImportExportColNameOptical.SD, false, true, -1e8, 1e8, 4);
        }

        public void AddInstrumentHeight(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            // Instrument and target heights range from 0 to 999 and export with 4 decimals.
            AddItemParserDouble(pp, list, ImportExportColNameOptical.InstrumentHeight, false, true, 0, 999, 4);
        }

        public void AddTargetHeight(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            AddItemParserDouble(pp, list, ImportExportColNameOptical.TargetHeight, false, true, 0, 999, 4);
        }

        public void AddScaleFactor(ParameterPack pp, List<ItemParser> list, bool isMandatory = true)
        {
            // The scale factor is limited to 0 to 2 with 10 decimals, so 1.0002 exports as
            // 1.0002000000.
            AddItemParserDouble(pp, list, ImportExportColNameOptical.ScaleFactor, false, true, 0, 2, 10);
        }

        /// <summary>
        /// Encodes the column as a parameter string and builds the parser through Create, the same
        /// path a caller holding only that string would take. The flags are written with
        /// bool.ToString and read back by TryGetBool. If any read fails, Create returns null and
        /// that null is what gets added to the list.
        /// </summary>
        private void AddItemParserString(ParameterPack pp, List<ItemParser> list,
            string text, bool isMandatory, bool isAttribute)
        {
            // Clearing first drops the previous column's keys, including the min, max and
            // decimal_digits entries left behind by a double column.
            pp.Clear();
            pp.Add(ItemParserParameter.Name, text);
            pp.Add(ItemParserParameter.Mandatory, isMandatory.ToString());
            pp.Add(ItemParserParameter.IsAttribute, isAttribute.ToString());
            list.Add(Create(ItemParserType.String, pp.ToString()));
        }

        private void AddItemParserDouble(ParameterPack pp, List<ItemParser> list,
            string text, bool isMandatory, bool isAttribute, double min, double max, int digitCount = 3)
        {
            pp.Clear();
            pp.Add(ItemParserParameter.Name, text);
            pp.Add(ItemParserParameter.Mandatory, isMandatory.ToString());
            pp.Add(ItemParserParameter.IsAttribute, isAttribute.ToString());
            // Invariant culture writes 1e8 as 100000000 and 99.9 with a dot, whatever the current
            // culture.
            pp.Add(ItemParserParameter.Min, min.ToString(CultureInfo.InvariantCulture));
            pp.Add(ItemParserParameter.Max, max.ToString(CultureInfo.InvariantCulture));
            pp.Add(ItemParserParameter.DecimalDigits, digitCount.ToString(CultureInfo.InvariantCulture));
            list.Add(Create(ItemParserType.Double, pp.ToString()));
        }

        /// <summary>
        /// Uses the same encoding as AddItemParserDouble but returns the parser instead of
        /// appending it. It calls CreateItemParserDouble directly rather than Create, and it wipes
        /// whatever the caller's pack held before.
        /// </summary>
        public ItemParser CreateParameterPackDouble(ParameterPack pp, 
            string text, bool isMandatory, bool isAttribute, double min, double max, int digitCount = 3)
        {
            pp.Clear();
            pp.Add(ItemParserParameter.Name, text);
            pp.Add(ItemParserParameter.Mandatory, isMandatory.ToString());
            pp.Add(ItemParserParameter.IsAttribute, isAttribute.ToString());
            pp.Add(ItemParserParameter.Min, min.ToString(CultureInfo.InvariantCulture));
            pp.Add(ItemParserParameter.Max, max.ToString(CultureInfo.InvariantCulture));
            pp.Add(ItemParserParameter.DecimalDigits, digitCount.ToString(CultureInfo.InvariantCulture));
            return CreateItemParserDouble(pp.ToString());
        }

        /// <summary>
        /// Decodes a parameter string into a parser of the given type. Any type other than String
        /// or Double returns null, and so does a string missing a readable name, mandatory or
        /// is_attribute entry.
        /// </summary>
        public ItemParser Create(ItemParserType type, string parameters)
        {
            switch (type)
            {
                case ItemParserType.String:
                    return CreateItemParserString(parameters);
                case ItemParserType.Double:
                    return CreateItemParserDouble(parameters);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each list is filled once in the constructor and afterwards only read through its
        /// matching property below.
        /// </summary>
        readonly List<ItemParser> gnss_default_import_parser_llh;
        readonly List<ItemParser> gnss_default_import_parser_nee;
        readonly List<ItemParser> gnss_import_parser_name_code_llh;
        readonly List<ItemParser> gnss_import_parser_name_code_nee;

        readonly List<ItemParser> gnss_default_export_parser;
        readonly List<ItemParser> gnss_export_parser_name_code_llh;
        readonly List<ItemParser> gnss_export_parser_name_code_nee;

        readonly List<ItemParser> gnss_cross_section_coordinate_parser;
        readonly List<ItemParser> gnss_cross_section_offset_elevation_parser;

        readonly List<ItemParser> optical_default_import_parser_llh;
        readonly List<ItemParser> optical_default_import_parser_nee;
        readonly List<ItemParser> optical_import_parser_name_code_llh;
        readonly List<ItemParser> optical_import_parser_name_code_nee;

        readonly List<ItemParser> optical_default_export_parse;
        readonly List<ItemParser> optical_export_parser_name_code_nee;
        readonly List<ItemParser> optical_export_parser_name_code_ha_va_sd_hi_ht_sf;

        /// <summary>
        /// Returns the list itself as an IReadOnlyList, not a copy, so every reader shares the same
        /// parser instances, whose own properties have private setters.
        /// </summary>
        public IReadOnlyList<ItemParser> GnssDefaultImportParserLlh
        {
            get { return gnss_default_import_parser_llh; }
        }

        public IReadOnlyList<ItemParser> GnssDefaultImportParserNee
        {
            get { return gnss_default_import_parser_nee; }
        }

        public IReadOnlyList<ItemParser> GnssImportParserNameCodeLlh
        {
            get { return gnss_import_parser_name_code_llh; }
        }

        public IReadOnlyList<ItemParser> GnssImportParserNameCodeNee
        {
            get { return gnss_import_parser_name_code_nee; }
        }

        public IReadOnlyList<ItemParser> GnssDefaultExportParser
        {
            get { return gnss_default_export_parser; }
        }

        public IReadOnlyList<ItemParser> GnssExportParserNameCodeLlh
        {
            get { return gnss_export_parser_name_code_llh; }
        }

        public IReadOnlyList<ItemParser> GnssExportParserNameCodeNee
        {
            get { return gnss_export_parser_name_code_nee; }
        }

        public IReadOnlyList<ItemParser> GnssExportParserCrossSectionCoordinate
        {
            get { return gnss_cross_section_coordinate_parser; }
        }

        public IReadOnlyList<ItemParser> GnssExportParserCrossSectionOffsetElevation
        {
            get { return gnss_cross_section_offset_elevation_parser; }
        }

        public IReadOnlyList<ItemParser> OpticalDefaultImportParserLlh
        {
            get { return optical_default_import_parser_llh; }
        }
        
        public IReadOnlyList<ItemParser> OpticalDefaultImportParserNee
        {
            get { return optical_default_import_parser_nee; }
        }
        
        public IReadOnlyList<ItemParser> OpticalImportParserNameCodeLlh
        {
            get { return optical_import_parser_name_code_llh; }
        }
        
        public IReadOnlyList<ItemParser> OpticalImportParserNameCodeNee
        {
            get { return optical_import_parser_name_code_nee; }
        }

        public IReadOnlyList<ItemParser> OpticalDefaultExportParser
        {
            get { return optical_default_export_parse; }
        }
        
        public IReadOnlyList<ItemParser> OpticalExportParserNameCodeNee
        {
            get { return optical_export_parser_name_code_nee; }
        }
        
        public IReadOnlyList<ItemParser> OpticalExportParserNameCodeHaVaSdHiHtSf
        {
            get { return optical_export_parser_name_code_ha_va_sd_hi_ht_sf; }
        }

        /// <summary>
        /// Reads name, mandatory and is_attribute in that order. A failed read of any of the three
        /// returns null, and no parser is built.
        /// </summary>
        private ItemParser CreateItemParserString(string parameters)
        {
            ParameterPack pp = new ParameterPack(parameters);

            string name = "";
            if (!pp.TryGet(ItemParserParameter.Name, ref name))
            {
                return null;
            }

            bool mandatory = true;
            if (!pp.TryGetBool(ItemParserParameter.Mandatory, ref mandatory))
            {
                return null;
            }

            bool is_attribute = false;
            if (!pp.TryGetBool(ItemParserParameter.IsAttribute, ref is_attribute))
            {
                return null;
            }

            return new ItemParserString(name, mandatory, is_attribute);
        }

        private ItemParser CreateItemParserDouble(string parameters)
        {
            ParameterPack pp = new ParameterPack(parameters);

            string name = "";
            if (!pp.TryGet(ItemParserParameter.Name, ref name))
            {
                return null;
            }

            bool mandatory = true;
            if (!pp.TryGetBool(ItemParserParameter.Mandatory, ref mandatory))
            {
                return null;
            }

            bool is_attribute = false;
            if (!pp.TryGetBool(ItemParserParameter.IsAttribute, ref is_attribute))
            {
                return null;
            }

            // These three reads take fallbacks instead of failing: double.MinValue,
            // double.MaxValue and 3. The 3 matches ItemParserDouble's own default digit count.
            double min = pp.GetDoubleEx(ItemParserParameter.Min, double.MinValue);
            double max = pp.GetDoubleEx(ItemParserParameter.Max, double.MaxValue);
            int decimalDigits = pp.GetIntegerEx(ItemParserParameter.DecimalDigits, 3);

            return new ItemParserDouble(name, mandatory, is_attribute, min, max, decimalDigits);
        }
    }
}
