/*
 * Writes one delimited text line per point to a stream, with columns and formatting taken from a
 * template of ItemParsers. WriteBegin must run first: it opens the writer and, unless srid is the
 * default id, gets a CRS. WriteNext takes Point geometries, fills grid and geographic values,
 * converting through the CRS when one is set, formats each column and writes the line. A column
 * that fails to format drops the whole line. The per-point coordinate values sit in protected
 * fields, so subclasses can read them in AssignAttribute. Dispose closes the writer.
 */
using System.Collections.Generic;

namespace Services.Pcl.ImportExport
{
    using System;
    using System.IO;

    using Trimble.Ems;
    using Trimble.Ems.Base.Interfaces;
    using Trimble.Ems.Cross;
    using Trimble.Ems.Definition;
    using Trimble.Ems.Geometries;
    using Trimble.Ems.Lsi;

    [Code(Developers.Vellafen)]
    public class CustomTextPointExporter : IExporter, IDisposable
    {
        /// <summary>
        /// This is null until WriteBegin succeeds; calling WriteNext before then throws.
        /// </summary>
        protected StreamWriter writer;
        protected int srid;
        protected bool isWgs84;
        /// <summary>
        /// This stays null for the default srid, and then no coordinate conversion happens.
        /// </summary>
        protected ICrs crs;
        protected ICrs crsDefault;
        protected string name;
        protected IReadOnlyList<ItemParser> template;
        protected string textDelimiter = ",";

        /// <summary>
        /// These are reset to NaN for each point; NaN means not available, and the column is
        /// written as empty.
        /// </summary>
        protected double latitude = double.NaN;
        protected double longitude = double.NaN;
        protected double height = double.NaN;
        protected double north = double.NaN;
        protected double east = double.NaN;
        protected double elevation = double.NaN;

        public CustomTextPointExporter(IReadOnlyList<ItemParser> template, string delimiter = ",")
        {
            if (template == null || template.Count == 0)
            {
                throw new ArgumentException("template is null or empty");
            }
            this.template = template;
            this.textDelimiter = delimiter;
        }

        public bool WriteBegin(string name, Func<string, Stream> streamCreator, int srid, ICrs crsDefault = null)
        {
            this.name = name;
            // The StreamWriter below is created with leaveOpen false, so disposing the exporter
            // also disposes this stream.
            Stream fileStream = streamCreator(name);
            // A stream that can't be written leaves writer unset and returns false.
            if (fileStream.CanWrite == false)
            {
                return false;
            }
            this.writer = new StreamWriter(fileStream, System.Text.Encoding.UTF8, 4096, false);
            // Lines always end in CRLF, whatever the platform.
            this.writer.NewLine = "\r\n";
            this.srid = srid;
            this.crsDefault = crsDefault;
            this.isWgs84 = Defaults.IsDefaultId(srid);
            if (!isWgs84)
            {
                ICrsManager crsManager = PlatBase.GetManager<ICrsManager>();
                this.crs = crsManager.GetCrsById(srid);
            }
            return true;
        }

        public bool WriteNext(IGeometry geometry, Dictionary<string, string> attributes, bool isNoCoordinate = false)
        {
            // Only non-empty Point geometries are written; anything else returns false and writes
            // nothing.
            Point point = geometry as Point;
            if (point == null || point.IsEmpty)
            {
                return false;
            }
            string text = GetStringFromPoint(point.Coordinate, attributes, isNoCoordinate);
            // GetStringFromPoint returns empty text when a column fails, so no partial line is
            // written.
            if (string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            this.writer.WriteLine(text);
            return true;
        }

        /// <summary>
        /// Nothing is flushed here; the buffered output reaches the stream when Dispose closes the
        /// writer.
        /// </summary>
        public bool WriteEnd(bool success)
        {
            return true;
        }

        public void Dispose()
        {
            writer?.Dispose();
        }

        private string GetStringFromPoint(Trimble.Ems.Base.Coordinate point, Dictionary<string, string> attributes, bool isNoCoordinate = false)
        {
            // This is null for a 2D coordinate; Z then counts as 0 for transforms, and height and
            // elevation are left empty.
            CoordinateZ inputPoint = point as CoordinateZ;
            string[] parts = new string[template.Count];
            // The fields are reset so that values from the previous point can't leak into this
            // one.
            this.latitude = double.NaN;
            this.longitude = double.NaN;
            this.height = double.NaN;
            this.north = double.NaN;
            this.east = double.NaN;
            this.elevation = double.NaN;
            // With isNoCoordinate set, all six values stay NaN and the coordinate columns come out
            // empty.
            if (!isNoCoordinate)
            {
                if (point.CoordinateType == CoordinateType.Grid)
                {
                    // For grid input, X is taken as north and Y as east.
                    this.north = point.X;
                    this.east = point.Y;
                    this.elevation = inputPoint == null ? 0 : inputPoint.Z;
                    if (this.crs != null)
                    {
                        this.crs.Transform(CoordinateTypes.Grid, point.X, point.Y, inputPoint == null ? 0 : inputPoint.Z, CoordinateTypes.Geographic, out this.latitude, out this.longitude, out this.height);
                        if (inputPoint == null)
                        {
                            // The height came from a made-up Z of 0, so it is cleared again.
                            this.height = double.NaN;
                        }
                    }
                }
                else if (point.CoordinateType == CoordinateType.Geodetic)
                {
                    // For geodetic input, X is latitude and Y is longitude.
                    this.latitude = point.X;
                    this.longitude = point.Y;
                    this.height = inputPoint == null ? 0 : inputPoint.Z;
                    if (this.crs != null)
                    {
                        this.crs.Transform(CoordinateTypes.Geographic, point.X, point.Y, inputPoint == null ? 0 : inputPoint.Z, CoordinateTypes.Grid, out this.north, out this.east, out this.elevation);
                        if (inputPoint == null)
                        {
                            this.elevation = double.NaN;
                        }
                    }
                }
                else if (point.CoordinateType == CoordinateType.GeodeticDegree)
                {
                    // Values in this mode are filled only through the CRS; without one, all six
                    // stay NaN.
                    if (this.crs != null)
                    {
                        this.crs.Transform(CoordinateTypes.MachineControl, point.X, point.Y, inputPoint == null ? 0 : inputPoint.Z, CoordinateTypes.Geographic, out this.latitude, out this.longitude, out this.height);
                        if (inputPoint == null)
                        {
                            this.height = double.NaN;
                        }
                        this.crs.Transform(CoordinateTypes.MachineControl, point.X, point.Y, inputPoint == null ? 0 : inputPoint.Z, CoordinateTypes.Grid, out this.north, out this.east, out this.elevation);
                        if (inputPoint == null)
                        {
                            this.elevation = double.NaN;
                        }
                    }
                }
            }
            // Column i of the template fills parts[i], so the template order is the output order.
            for (int i = 0; i < template.Count; i++)
            {
                // A coordinate column whose name matches none of the six below stays null, and
                // string.Join writes it as empty.
                if (!template[i].IsAttribute)
                {
                    if (template[i].Name.Equals(ImportExportColName.Latitude, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (template[i].ParseExport(this.latitude, out parts[i]) != ImportExportParseResult.Ok)
                        {
                            return "";
                        }
                        // A formatted value equal to the current culture's NaN text is replaced by
                        // an empty field.
                        if (double.NaN.ToString().Equals(parts[i], StringComparison.CurrentCultureIgnoreCase))
                        {
                            parts[i] = string.Empty;
                        }
                    }
                    else if (template[i].Name.Equals(ImportExportColName.Longitude, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (template[i].ParseExport(this.longitude, out parts[i]) != ImportExportParseResult.Ok)
                        {
                            return "";
                        }
                        if (double.NaN.ToString().Equals(parts[i], StringComparison.CurrentCultureIgnoreCase))
                        {
                            parts[i] = string.Empty;
                        }
                    }
                    else if (template[i].Name.Equals(ImportExportColName.Height, StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The Height column is filled only for 3D points; otherwise parts[i] stays
                        // null and joins as empty.
                        if (inputPoint != null)
                        {
                            if (template[i].ParseExport(this.height, out parts[i]) != ImportExportParseResult.Ok)
                            {
                                return "";
                            }
                            if (double.NaN.ToString().Equals(parts[i], StringComparison.CurrentCultureIgnoreCase))
                            {
                                parts[i] = string.Empty;
                            }
                        }
                    }
                    else if (template[i].Name.Equals(ImportExportColName.North, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (template[i].ParseExport(this.north, out parts[i]) != ImportExportParseResult.Ok)
                        {
                            return "";
                        }
                        if (double.NaN.ToString().Equals(parts[i], StringComparison.CurrentCultureIgnoreCase))
                        {
                            parts[i] = string.Empty;
                        }
                    }
                    else if (template[i].Name.Equals(ImportExportColName.East, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (template[i].ParseExport(this.east, out parts[i]) != ImportExportParseResult.Ok)
                        {
                            return "";
                        }
                        if (double.NaN.ToString().Equals(parts[i], StringComparison.CurrentCultureIgnoreCase))
                        {
                            parts[i] = string.Empty;
                        }
                    }
                    else if (template[i].Name.Equals(ImportExportColName.Elevation, StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (inputPoint != null)
                        {
                            if (template[i].ParseExport(this.elevation, out parts[i]) != ImportExportParseResult.Ok)
                            {
                                return "";
                            }
                            if (double.NaN.ToString().Equals(parts[i], StringComparison.CurrentCultureIgnoreCase))
                            {
                                parts[i] = string.Empty;
                            }
                        }
                        else
                        {
                            // A 2D point gets an explicitly empty Elevation column.
                            parts[i] = "";
                        }
                    }
                }
                else
                {
                    // Attribute columns go through the virtual AssignAttribute, so subclasses can
                    // compute values such as offsets.
                    if (!AssignAttribute(attributes, i, parts))
                        return "";
                }
            }
            // For example, parts "P1", "100", null joined with "," give "P1,100,".
            return string.Join(this.textDelimiter, parts);
        }

        /// <summary>
        /// Rules: a present attribute is formatted by its parser and fails if parsing fails; a
        /// missing optional column becomes empty; a missing mandatory column fails the line.
        /// </summary>
        protected virtual bool AssignAttribute(Dictionary<string, string> attributes, int i, string[] parts)
        {
            string str;
            if (attributes.TryGetValue(template[i].Name, out str))
            {
                if (template[i].ParseExport(str, out parts[i]) != ImportExportParseResult.Ok)
                {
                    return false;
                }
            }
            else
            {
                if (!template[i].Mandatory)
                {
                    parts[i] = "";
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
    }
}
