// Stand-in of the vendor SDK: JobXML files (Trimble.Ems.Io.JobXml): job, reduced points and the coordinate system, read and written with LINQ to XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Trimble.Ems.Base;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Geometries;
using Trimble.Ems.Lsi;

namespace Trimble.Ems.Io.JobXml
{
    public class TimeZone
    {
        public string ZoneName { get; set; }
        public int HoursToUTC { get; set; }
    }

    public class Environment
    {
        public ICrs CoordinateSystem { get; set; }
        public ICrs CoordinateSystemDefault { get; set; }
        public CoordinateSystemType CoordinateSystemType { get; set; }
        public bool IsSouthAzimuthGridOnly { get; set; }
        public TimeZone TimeZone { get; set; }
    }

    public class JxlPoint
    {
        public IGeometry Geometry { get; set; }
        /// <summary>Point fields by path, e.g. "Name", "Precision.Horizontal", "QualityControl1.PDOP".</summary>
        public Dictionary<string, string> Attributes { get; set; } = new Dictionary<string, string>();
    }

    public class Reductions
    {
        public List<JxlPoint> Items { get; set; } = new List<JxlPoint>();
    }

    public class JobFile
    {
        public string JobName { get; set; }
        public double VersionField { get; set; }
        public string ProductField { get; set; }
        public string ProductVersionField { get; set; }
        public DateTime TimeStampField { get; set; }
        public string SchemaLocation { get; set; }
        public Environment Environment { get; set; }
        public Reductions Reductions { get; set; }
        /// <summary>True when the points read carried grid coordinates.</summary>
        public bool CoordinateFromGrid { get; set; }
    }

    /// <summary>Reads and writes JobXML files.</summary>
    public class JobXMLHoster
    {
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;
        private readonly CrsManager crsManager = new CrsManager();

        private static string Number(double value)
        {
            return value.ToString("R", Invariant);
        }

        private static double ParseNumber(XElement element)
        {
            double value;
            return element != null && double.TryParse(element.Value, NumberStyles.Float, Invariant, out value) ? value : double.NaN;
        }

        public bool WriteJxl(JobFile job, string path)
        {
            try
            {
                var root = new XElement("JOBFile",
                    new XAttribute("jobName", job.JobName ?? string.Empty),
                    new XAttribute("product", job.ProductField ?? string.Empty),
                    new XAttribute("productVersion", job.ProductVersionField ?? string.Empty),
                    new XAttribute("version", job.VersionField.ToString(Invariant)),
                    new XAttribute("TimeStamp", job.TimeStampField.ToString("s", Invariant)),
                    new XAttribute(XNamespace.Xmlns + "xsi", Xsi.NamespaceName));
                if (!string.IsNullOrEmpty(job.SchemaLocation))
                {
                    root.Add(new XAttribute(Xsi + "schemaLocation", job.SchemaLocation));
                }
                var crs = job.Environment?.CoordinateSystem;
                if (job.Environment != null)
                {
                    var environment = new XElement("Environment");
                    if (crs != null)
                    {
                        environment.Add(CrsElement("CoordinateSystem", crs));
                    }
                    if (job.Environment.CoordinateSystemDefault != null)
                    {
                        environment.Add(CrsElement("CoordinateSystemDefault", job.Environment.CoordinateSystemDefault));
                    }
                    environment.Add(new XElement("CoordinateSystemType", job.Environment.CoordinateSystemType.ToString()));
                    environment.Add(new XElement("IsSouthAzimuthGridOnly", job.Environment.IsSouthAzimuthGridOnly.ToString().ToLowerInvariant()));
                    if (job.Environment.TimeZone != null)
                    {
                        environment.Add(new XElement("TimeZone",
                            new XElement("ZoneName", job.Environment.TimeZone.ZoneName ?? string.Empty),
                            new XElement("HoursToUTC", job.Environment.TimeZone.HoursToUTC.ToString(Invariant))));
                    }
                    root.Add(environment);
                }
                var reductions = new XElement("Reductions");
                foreach (var point in job.Reductions?.Items ?? new List<JxlPoint>())
                {
                    reductions.Add(PointElement(point, crs));
                }
                root.Add(reductions);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                new XDocument(new XDeclaration("1.0", "utf-8", null), root).Save(path);
                return true;
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return false;
            }
        }

        private XElement CrsElement(string name, ICrs crs)
        {
            var element = new XElement(name,
                new XElement("SystemName", crs.SystemName ?? string.Empty),
                new XElement("ZoneName", crs.Name ?? string.Empty),
                new XElement("DatumName", crs.Datum?.Name ?? string.Empty));
            if (crs.Datum?.Ellipsoid != null)
            {
                element.Add(new XElement("Ellipsoid",
                    new XElement("Name", crs.Datum.Ellipsoid.Name ?? string.Empty),
                    new XElement("EarthRadius", Number(crs.Datum.Ellipsoid.SemiMajorA)),
                    new XElement("InverseFlattening", Number(crs.Datum.Ellipsoid.InverseFlat))));
            }
            if (crs.Projection != null)
            {
                var projection = new XElement("Projection", new XElement("Type", crs.Projection.Type.ToString()));
                for (int i = 0; crs.Projection.ParamDescs != null && i < crs.Projection.ParamDescs.Count && i < crs.Projection.ParamValues.Count; i++)
                {
                    projection.Add(new XElement("Parameter", new XAttribute("name", crs.Projection.ParamDescs[i].Name),
                        Convert.ToString(crs.Projection.ParamValues[i], Invariant)));
                }
                element.Add(projection);
            }
            element.Add(new XElement("Definition", Convert.ToBase64String(crsManager.GetBytesFromCrs(crs))));
            return element;
        }

        private static void AddPath(XElement parent, string path, string value)
        {
            var parts = path.Split('.');
            var current = parent;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                var next = current.Element(parts[i]);
                if (next == null)
                {
                    next = new XElement(parts[i]);
                    current.Add(next);
                }
                current = next;
            }
            current.Add(new XElement(parts[parts.Length - 1], value ?? string.Empty));
        }

        private static XElement PointElement(JxlPoint point, ICrs crs)
        {
            var element = new XElement("Point");
            foreach (var attribute in point.Attributes ?? new Dictionary<string, string>())
            {
                AddPath(element, attribute.Key, attribute.Value);
            }
            var coordinate = (point.Geometry as Point)?.Coordinate;
            if (coordinate == null)
            {
                return element;
            }
            double z = coordinate.Is3D ? ((CoordinateZ)coordinate).Z : double.NaN;
            double north = double.NaN, east = double.NaN, elevation = double.NaN;
            double latitude = coordinate.Latitude, longitude = coordinate.Longitude, height = coordinate.Height;
            if (coordinate.CoordinateType == CoordinateType.Geographic)
            {
                latitude = coordinate.X;
                longitude = coordinate.Y;
                height = z;
                if (crs != null)
                {
                    crs.Transform(CoordinateTypes.Geographic, latitude, longitude, double.IsNaN(height) ? 0 : height, CoordinateTypes.Local, out north, out east, out elevation);
                    if (double.IsNaN(height)) elevation = double.NaN;
                }
            }
            else if (coordinate.CoordinateType == CoordinateType.Ecef)
            {
                Geodesy.ToGeographic(Geodesy.Wgs84, coordinate.X, coordinate.Y, double.IsNaN(z) ? 0 : z, out latitude, out longitude, out height);
            }
            else
            {
                north = coordinate.X;
                east = coordinate.Y;
                elevation = z;
                if (double.IsNaN(latitude) && crs != null)
                {
                    crs.Transform(CoordinateTypes.Local, north, east, double.IsNaN(elevation) ? 0 : elevation, CoordinateTypes.Geographic, out latitude, out longitude, out height);
                    if (double.IsNaN(elevation)) height = double.NaN;
                }
            }
            if (!double.IsNaN(north) && !double.IsNaN(east))
            {
                element.Add(new XElement("Grid", new XElement("North", Number(north)), new XElement("East", Number(east)),
                    new XElement("Elevation", double.IsNaN(elevation) ? string.Empty : Number(elevation))));
            }
            if (!double.IsNaN(latitude) && !double.IsNaN(longitude))
            {
                element.Add(new XElement("WGS84", new XElement("Latitude", Number(latitude)), new XElement("Longitude", Number(longitude)),
                    new XElement("Height", double.IsNaN(height) ? string.Empty : Number(height))));
            }
            return element;
        }

        private static XElement Load(string path)
        {
            return XDocument.Load(path).Root;
        }

        private ICrs ReadCrs(XElement element)
        {
            if (element == null)
            {
                return null;
            }
            var definition = element.Element("Definition");
            if (definition != null && !string.IsNullOrEmpty(definition.Value))
            {
                return crsManager.GetCrsFromBytes(Convert.FromBase64String(definition.Value));
            }
            return crsManager.GetCrsByName((string)element.Element("SystemName"), (string)element.Element("ZoneName"));
        }

        public ICrs GetCrsFromJxl(string path)
        {
            try
            {
                // A file without a coordinate system (a grid-scale job's export) gives a system without projection.
                var element = Load(path).Element("Environment")?.Element("CoordinateSystem");
                return element == null ? new Crs(0, crsManager.CustomizedSystem, string.Empty, null, null, null, null, null, null, true) : ReadCrs(element);
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return null;
            }
        }

        private static void Flatten(XElement element, string prefix, Dictionary<string, string> attributes)
        {
            foreach (var child in element.Elements())
            {
                var key = prefix.Length == 0 ? child.Name.LocalName : prefix + "." + child.Name.LocalName;
                if (child.HasElements)
                {
                    Flatten(child, key, attributes);
                }
                else
                {
                    attributes[key] = child.Value;
                }
            }
        }

        public JobFile GetDataFromJxl(string path, ICrs crs, ICrs crsDefault)
        {
            try
            {
                var root = Load(path);
                var job = new JobFile
                {
                    JobName = (string)root.Attribute("jobName"),
                    ProductField = (string)root.Attribute("product"),
                    ProductVersionField = (string)root.Attribute("productVersion"),
                    Reductions = new Reductions()
                };
                var environment = root.Element("Environment");
                job.Environment = new Environment
                {
                    CoordinateSystem = ReadCrs(environment?.Element("CoordinateSystem")),
                    CoordinateSystemDefault = ReadCrs(environment?.Element("CoordinateSystemDefault"))
                };
                var zone = environment?.Element("TimeZone");
                if (zone != null)
                {
                    int hours;
                    int.TryParse((string)zone.Element("HoursToUTC"), NumberStyles.Integer, Invariant, out hours);
                    job.Environment.TimeZone = new TimeZone { ZoneName = (string)zone.Element("ZoneName"), HoursToUTC = hours };
                }
                var transformCrs = crs ?? job.Environment.CoordinateSystem;
                var points = root.Element("Reductions")?.Elements("Point") ?? Enumerable.Empty<XElement>();
                foreach (var element in points)
                {
                    var point = new JxlPoint();
                    foreach (var child in element.Elements().Where(x => x.Name.LocalName != "Grid" && x.Name.LocalName != "WGS84"))
                    {
                        if (child.HasElements)
                        {
                            Flatten(child, child.Name.LocalName, point.Attributes);
                        }
                        else
                        {
                            point.Attributes[child.Name.LocalName] = child.Value;
                        }
                    }
                    var grid = element.Element("Grid");
                    var wgs84 = element.Element("WGS84");
                    double latitude = ParseNumber(wgs84?.Element("Latitude")), longitude = ParseNumber(wgs84?.Element("Longitude")), height = ParseNumber(wgs84?.Element("Height"));
                    if (grid != null && !double.IsNaN(ParseNumber(grid.Element("North"))))
                    {
                        double north = ParseNumber(grid.Element("North")), east = ParseNumber(grid.Element("East")), elevation = ParseNumber(grid.Element("Elevation"));
                        if (double.IsNaN(latitude) && transformCrs != null)
                        {
                            transformCrs.Transform(CoordinateTypes.Local, north, east, double.IsNaN(elevation) ? 0 : elevation, CoordinateTypes.Geographic, out latitude, out longitude, out height);
                        }
                        point.Geometry = new Point(new CoordinateZ(north, east, elevation, CoordinateType.Grid, latitude, longitude, height));
                        job.CoordinateFromGrid = true;
                    }
                    else if (!double.IsNaN(latitude) && !double.IsNaN(longitude))
                    {
                        point.Geometry = new Point(new CoordinateZ(latitude, longitude, height, CoordinateType.Geographic, latitude, longitude, height));
                    }
                    job.Reductions.Items.Add(point);
                }
                return job;
            }
            catch (Exception ex)
            {
                Log.Logger(this).Error(ex.ToString());
                return null;
            }
        }
    }
}
