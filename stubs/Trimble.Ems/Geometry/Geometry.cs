// Stand-in of the vendor SDK: coordinates and geometries (Trimble.Ems.Base, Trimble.Ems.Base.Interfaces, Trimble.Ems.Geometries).
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Base;
using Trimble.Ems.Base.Interfaces;
using Trimble.Ems.Definition;

namespace Trimble.Ems.Base.Interfaces
{
    public interface IGeometry
    {
        GeometryType Type { get; }
    }

    public interface IHasXYZ
    {
        double X { get; }
        double Y { get; }
        double Z { get; }
    }
}

namespace Trimble.Ems.Base
{
    /// <summary>
    /// A position: X and Y hold north and east for grid types (latitude and longitude for geographic types),
    /// with the geographic position kept alongside when known.
    /// </summary>
    public class Coordinate
    {
        public Coordinate()
        {
            Latitude = double.NaN;
            Longitude = double.NaN;
            Height = double.NaN;
        }

        public Coordinate(double x, double y, CoordinateType coordinateType = CoordinateType.Grid, double latitude = double.NaN, double longitude = double.NaN, double height = double.NaN)
        {
            X = x;
            Y = y;
            CoordinateType = coordinateType;
            Latitude = latitude;
            Longitude = longitude;
            Height = height;
        }

        public double X { get; set; }
        public double Y { get; set; }
        public CoordinateType CoordinateType { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Height { get; set; }

        public virtual bool Is3D
        {
            get { return false; }
        }
    }

    public class CoordinateSequence : List<Coordinate>
    {
        public CoordinateSequence()
        {
        }

        public CoordinateSequence(IEnumerable<Coordinate> coordinates)
            : base(coordinates)
        {
        }
    }
}

namespace Trimble.Ems.Geometries
{
    public class CoordinateZ : Coordinate
    {
        public CoordinateZ()
        {
            Z = double.NaN;
        }

        public CoordinateZ(double x, double y, double z, CoordinateType coordinateType = CoordinateType.Grid, double latitude = double.NaN, double longitude = double.NaN, double height = double.NaN)
            : base(x, y, coordinateType, latitude, longitude, height)
        {
            Z = z;
        }

        public double Z { get; set; }

        public override bool Is3D
        {
            get { return !double.IsNaN(Z); }
        }
    }

    internal static class Coordinates
    {
        public static Coordinate Create(double x, double y, double z, CoordinateType type, double latitude, double longitude, double height)
        {
            return double.IsNaN(z) ? new Coordinate(x, y, type, latitude, longitude, height) : new CoordinateZ(x, y, z, type, latitude, longitude, height);
        }
    }

    public class Point : IGeometry
    {
        public Point()
        {
        }

        public Point(Coordinate coordinate)
        {
            Coordinate = coordinate;
        }

        public GeometryType Type
        {
            get { return GeometryType.Point; }
        }

        public Coordinate Coordinate { get; set; }

        public bool IsEmpty
        {
            get { return Coordinate == null || double.IsNaN(Coordinate.X) || double.IsNaN(Coordinate.Y); }
        }
    }

    public class LineString : IGeometry
    {
        public LineString()
        {
            Coordinates = new CoordinateSequence();
        }

        public LineString(IEnumerable<Coordinate> coordinates)
        {
            Coordinates = new CoordinateSequence(coordinates);
        }

        public virtual GeometryType Type
        {
            get { return GeometryType.LineString; }
        }

        public CoordinateSequence Coordinates { get; set; }
    }

    public class Polygon : IGeometry
    {
        public Polygon()
        {
            Shell = new LineString();
        }

        public Polygon(LineString shell)
        {
            Shell = shell;
        }

        public GeometryType Type
        {
            get { return GeometryType.Polygon; }
        }

        public LineString Shell { get; set; }
    }

    /// <summary>Circle about a centre (X north, Y east for grid centres).</summary>
    public class Circle : IGeometry
    {
        public Circle()
        {
        }

        public Circle(double x, double y, double z, double radius, CoordinateType coordinateType, double latitude, double longitude, double height)
        {
            Center = new CoordinateZ(x, y, z, coordinateType, latitude, longitude, height);
            Radius = radius;
        }

        public GeometryType Type
        {
            get { return GeometryType.Circle; }
        }

        public CoordinateZ Center { get; set; }
        public double Radius { get; set; }

        public Polygon ToPolygon(int segments)
        {
            var ring = new LineString();
            for (int i = 0; i <= segments; i++)
            {
                double angle = 2 * Math.PI * i / segments;
                ring.Coordinates.Add(new Coordinate(Center.X + Radius * Math.Cos(angle), Center.Y + Radius * Math.Sin(angle), Center.CoordinateType));
            }
            return new Polygon(ring);
        }
    }

    /// <summary>Arc about a centre, swept counter-clockwise from StartAngle to EndAngle (degrees from the X axis towards Y).</summary>
    public class Arc : IGeometry
    {
        public Arc()
        {
        }

        public Arc(double x, double y, double z, CoordinateType coordinateType, double radius, double startAngle, double endAngle, double latitude, double longitude, double height)
        {
            Center = new CoordinateZ(x, y, z, coordinateType, latitude, longitude, height);
            Radius = radius;
            StartAngle = startAngle;
            EndAngle = endAngle;
        }

        public GeometryType Type
        {
            get { return GeometryType.Arc; }
        }

        public CoordinateZ Center { get; set; }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double EndAngle { get; set; }

        /// <summary>Points along the arc, one every <paramref name="stepDegrees"/> degrees of sweep.</summary>
        public LineString ToLineString(double stepDegrees)
        {
            double sweep = EndAngle - StartAngle;
            sweep = sweep % 360;
            if (sweep <= 0) sweep += 360;
            int count = Math.Max(1, (int)Math.Ceiling(sweep / Math.Max(stepDegrees, 1e-6)));
            var line = new LineString();
            for (int i = 0; i <= count; i++)
            {
                double angle = (StartAngle + sweep * i / count) * Math.PI / 180.0;
                line.Coordinates.Add(new Coordinate(Center.X + Radius * Math.Cos(angle), Center.Y + Radius * Math.Sin(angle), Center.CoordinateType));
            }
            return line;
        }
    }

    /// <summary>A spiral transition (clothoid or cubic parabola) between two radii; points hold north in X and east in Y.</summary>
    public class Transition : LineString
    {
        public Transition()
        {
        }

        public Transition(TransitionType transitionType, LineDirection direction, double startNorth, double startEast, double startElevation,
            double endNorth, double endEast, double endElevation, CoordinateType coordinateType, double azimuth, double length,
            double startRadius, double endRadius, List<Coordinate> coordinates, double startLatitude, double startLongitude, double startHeight,
            double endLatitude, double endLongitude, double endHeight)
            : base(coordinates ?? new List<Coordinate>())
        {
            TransitionType = transitionType;
            Direction = direction;
            StartPoint = new CoordinateZ(startNorth, startEast, startElevation, coordinateType, startLatitude, startLongitude, startHeight);
            EndPoint = new CoordinateZ(endNorth, endEast, endElevation, coordinateType, endLatitude, endLongitude, endHeight);
            Azimuth = azimuth;
            Length = length;
            StartRadius = startRadius;
            EndRadius = endRadius;
        }

        public override GeometryType Type
        {
            get { return GeometryType.Transition; }
        }

        public TransitionType TransitionType { get; set; }
        public LineDirection Direction { get; set; }
        public CoordinateZ StartPoint { get; set; }
        public CoordinateZ EndPoint { get; set; }
        /// <summary>Tangent azimuth at the start, degrees clockwise from north.</summary>
        public double Azimuth { get; set; }
        public double Length { get; set; }
        public double StartRadius { get; set; }
        public double EndRadius { get; set; }
    }

    /// <summary>Builds geometries from vertices set under a key: a true <c>isNew</c> starts the key afresh, false appends; reading a geometry finishes the key.</summary>
    public class GeometryFactory : IDisposable
    {
        private readonly Dictionary<string, List<Coordinate>> vertices = new Dictionary<string, List<Coordinate>>();
        private readonly object verticesLock = new object();

        public void SetGeometry(string key, double x, double y, double z, CoordinateType coordinateType, double latitude, double longitude, double height, bool isNew = true)
        {
            lock (verticesLock)
            {
                List<Coordinate> list;
                if (isNew || !vertices.TryGetValue(key, out list))
                {
                    list = new List<Coordinate>();
                    vertices[key] = list;
                }
                list.Add(Coordinates.Create(x, y, z, coordinateType, latitude, longitude, height));
            }
        }

        /// <summary>The vertices under the key as a Point (first vertex), LineString or closed Polygon; null when none or too few. The key is cleared.</summary>
        public T GetGeometry<T>(string key) where T : class, IGeometry
        {
            List<Coordinate> list;
            lock (verticesLock)
            {
                if (!vertices.TryGetValue(key, out list) || list.Count == 0)
                {
                    return null;
                }
                vertices.Remove(key);
            }
            if (typeof(T) == typeof(Point))
            {
                return new Point(list[0]) as T;
            }
            if (typeof(T) == typeof(LineString))
            {
                return list.Count < 2 ? null : new LineString(list) as T;
            }
            if (typeof(T) == typeof(Polygon))
            {
                if (list.Count < 3)
                {
                    return null;
                }
                var first = list[0];
                var last = list[list.Count - 1];
                if (first.X != last.X || first.Y != last.Y)
                {
                    list.Add(first);
                }
                return new Polygon(new LineString(list)) as T;
            }
            return null;
        }

        public void Dispose()
        {
            lock (verticesLock)
            {
                vertices.Clear();
            }
        }
    }
}

namespace Trimble.Ems.Base
{
    /// <summary>Number of decimals shown for latitude and longitude angles (named by a using static directive).</summary>
    public static class LatLongDigitsAngle
    {
    }
}
