// Stand-in of the DXF library IxMilia.Dxf: the drawing file with its ASCII reader and writer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using IxMilia.Dxf.Blocks;
using IxMilia.Dxf.Entities;
using IxMilia.Dxf.Header;
using IxMilia.Dxf.Sections;

namespace IxMilia.Dxf
{
    /// <summary>
    /// A DXF drawing: header version, blocks and entities. Load reads an ASCII DXF and keeps the
    /// entities of the kinds in DxfEntityType (others are skipped); Save writes them back.
    /// </summary>
    public class DxfFile
    {
        public DxfHeader Header { get; } = new DxfHeader();

        public List<DxfBlock> Blocks { get; } = new List<DxfBlock>();

        public List<DxfEntity> Entities { get; } = new List<DxfEntity>();

        /// <summary>
        /// Only ASCII DXF is read here. A binary DXF fails int.Parse on its first code line and
        /// throws, unlike IxMilia.Dxf, which also loads binary files.
        /// </summary>
        public static DxfFile Load(Stream stream)
        {
            var file = new DxfFile();
            var reader = new DxfCodePairReader(stream);
            DxfSectionType? section = null;
            DxfBlock block = null;
            DxfEntity entity = null;
            DxfPolyline polyline = null;
            string headerVariable = null;
            int code;
            string value;
            while (reader.Read(out code, out value))
            {
                if (code == 0)
                {
                    entity = null;
                    switch (value)
                    {
                        case "SECTION":
                            section = null;
                            continue;
                        case "ENDSEC":
                            section = null;
                            continue;
                        case "EOF":
                            return file;
                        case "BLOCK":
                            block = new DxfBlock();
                            file.Blocks.Add(block);
                            continue;
                        case "ENDBLK":
                            block = null;
                            continue;
                        case "SEQEND":
                            polyline = null;
                            continue;
                        case "VERTEX":
                            if (polyline != null)
                            {
                                var vertex = new DxfVertex();
                                polyline.Vertices.Add(vertex);
                                entity = vertex;
                            }
                            continue;
                    }
                    if (section == DxfSectionType.Entities || section == DxfSectionType.Blocks)
                    {
                        entity = CreateEntity(value);
                        if (entity != null)
                        {
                            (block != null ? block.Entities : file.Entities).Add(entity);
                        }
                        polyline = entity as DxfPolyline;
                    }
                    continue;
                }

                if (section == null && code == 2)
                {
                    section = value == "HEADER" ? DxfSectionType.Header
                        : value == "BLOCKS" ? DxfSectionType.Blocks
                        : value == "ENTITIES" ? DxfSectionType.Entities
                        : (DxfSectionType?)null;
                    // Every section other than HEADER, BLOCKS and ENTITIES, such as TABLES or
                    // OBJECTS, is skipped to its ENDSEC and nothing of it is kept. IxMilia.Dxf
                    // reads those sections into the file.
                    if (section == null)
                        reader.SkipSection();
                    continue;
                }

                if (section == DxfSectionType.Header)
                {
                    // Of the header, only $ACADVER is read and every other header variable is
                    // dropped, unlike IxMilia.Dxf, which keeps them in its DxfHeader.
                    if (code == 9)
                        headerVariable = value;
                    else if (headerVariable == "$ACADVER" && code == 1)
                        file.Header.Version = DxfVersions.FromCode(value);
                }
                else if (entity != null)
                {
                    if (code == 8)
                        entity.Layer = value;
                    else
                        entity.ReadCode(code, value);
                }
                else if (block != null)
                {
                    if (code == 2)
                        block.Name = value;
                    else
                        DxfEntity.ReadPoint(block.BasePoint, code, 10, value);
                }
            }
            return file;
        }

        /// <summary>
        /// Writes the drawing as ASCII DXF; the stream is left open. Binary DXF is not written.
        /// </summary>
        public void Save(Stream stream, bool asText = true)
        {
            // Passing false for asText throws in this stub, where IxMilia.Dxf writes a binary DXF.
            if (!asText)
                throw new NotSupportedException("Only ASCII DXF is written.");
            var writer = new DxfCodePairWriter(stream);
            // The output holds only HEADER with $ACADVER, BLOCKS when there are any, and ENTITIES.
            // No TABLES, CLASSES or OBJECTS section is written, unlike IxMilia.Dxf, which also
            // writes those sections.
            writer.Write(0, "SECTION");
            writer.Write(2, "HEADER");
            writer.Write(9, "$ACADVER");
            writer.Write(1, DxfVersions.ToCode(Header.Version));
            writer.Write(0, "ENDSEC");
            if (Blocks.Count > 0)
            {
                writer.Write(0, "SECTION");
                writer.Write(2, "BLOCKS");
                foreach (var block in Blocks)
                {
                    writer.Write(0, "BLOCK");
                    writer.Write(8, "0");
                    writer.Write(2, block.Name);
                    writer.Write(70, 0);
                    writer.WritePoint(10, block.BasePoint);
                    foreach (var entity in block.Entities)
                        writer.WriteEntity(entity);
                    writer.Write(0, "ENDBLK");
                }
                writer.Write(0, "ENDSEC");
            }
            writer.Write(0, "SECTION");
            writer.Write(2, "ENTITIES");
            foreach (var entity in Entities)
                writer.WriteEntity(entity);
            writer.Write(0, "ENDSEC");
            writer.Write(0, "EOF");
            writer.Flush();
        }

        private static DxfEntity CreateEntity(string name)
        {
            switch (name)
            {
                case "POINT": return new DxfModelPoint();
                case "INSERT": return new DxfInsert();
                case "LINE": return new DxfLine();
                case "POLYLINE": return new DxfPolyline();
                case "LWPOLYLINE": return new DxfLwPolyline();
                case "CIRCLE": return new DxfCircle();
                case "ARC": return new DxfArc();
                case "ARCALIGNEDTEXT": return new DxfArcAlignedText();
                default: return null;
            }
        }
    }

    /// <summary>
    /// AutoCAD version codes ($ACADVER) of the release names.
    /// </summary>
    internal static class DxfVersions
    {
        private static readonly Dictionary<string, string> Codes = new Dictionary<string, string>
        {
            { "R9", "AC1004" },
            { "R10", "AC1006" },
            { "R11", "AC1009" },
            { "R12", "AC1009" },
            { "R13", "AC1012" },
            { "R14", "AC1014" },
            { "R2000", "AC1015" },
            { "R2004", "AC1018" },
            { "R2007", "AC1021" },
            { "R2010", "AC1024" },
            { "R2013", "AC1027" },
        };

        /// <summary>
        /// A drawing with no version, or an older one, is written as R12.
        /// </summary>
        public static string ToCode(Enum version)
        {
            string code;
            return version != null && Codes.TryGetValue(version.ToString(), out code) ? code : "AC1009";
        }

        public static Enum FromCode(string code)
        {
            foreach (var pair in Codes)
            {
                if (pair.Value == code && Enum.TryParse(pair.Key, out DxfAcadVersion version))
                    return version;
            }
            return DxfAcadVersion.R12;
        }
    }

    /// <summary>
    /// The release a loaded drawing was saved with.
    /// </summary>
    public enum DxfAcadVersion
    {
        R9,
        R10,
        R12,
        R13,
        R14,
        R2000,
        R2004,
        R2007,
        R2010,
        R2013,
    }

    /// <summary>
    /// Reads group code / value line pairs of an ASCII DXF.
    /// </summary>
    internal class DxfCodePairReader
    {
        private readonly StreamReader reader;

        public DxfCodePairReader(Stream stream)
        {
            reader = new StreamReader(stream, System.Text.Encoding.UTF8, true, 1024, true);
        }

        public bool Read(out int code, out string value)
        {
            code = 0;
            value = null;
            string codeLine = reader.ReadLine();
            while (codeLine != null && codeLine.Trim().Length == 0)
                codeLine = reader.ReadLine();
            if (codeLine == null)
                return false;
            string valueLine = reader.ReadLine();
            if (valueLine == null)
                return false;
            code = int.Parse(codeLine.Trim(), CultureInfo.InvariantCulture);
            value = valueLine.Trim();
            return true;
        }

        /// <summary>
        /// Skips to the ENDSEC of a section this reader does not keep.
        /// </summary>
        public void SkipSection()
        {
            int code;
            string value;
            while (Read(out code, out value))
            {
                if (code == 0 && value == "ENDSEC")
                    return;
            }
        }

        public static double ParseDouble(string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static int ParseInt(string value)
        {
            return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Writes group code / value line pairs of an ASCII DXF.
    /// </summary>
    internal class DxfCodePairWriter
    {
        private readonly StreamWriter writer;

        public DxfCodePairWriter(Stream stream)
        {
            writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false), 1024, true);
            writer.NewLine = "\r\n";
        }

        public void Write(int code, string value)
        {
            writer.WriteLine(code.ToString(CultureInfo.InvariantCulture).PadLeft(3));
            writer.WriteLine(value ?? string.Empty);
        }

        public void Write(int code, double value)
        {
            Write(code, value.ToString("0.0###############", CultureInfo.InvariantCulture));
        }

        public void Write(int code, int value)
        {
            Write(code, value.ToString(CultureInfo.InvariantCulture).PadLeft(6));
        }

        public void WritePoint(int baseCode, DxfPoint point)
        {
            Write(baseCode, point.X);
            Write(baseCode + 10, point.Y);
            Write(baseCode + 20, point.Z);
        }

        public void WriteEntity(DxfEntity entity)
        {
            Write(0, entity.EntityName);
            Write(8, entity.Layer);
            entity.WriteCodes(this);
        }

        public void Flush()
        {
            writer.Flush();
        }
    }
}
