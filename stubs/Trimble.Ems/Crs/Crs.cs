// Stand-in of the vendor SDK: a coordinate system (Trimble.Ems.Lsi.ICrs) and its transforms between WGS84, earth-centred, datum and grid coordinates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Trimble.Ems.Cross;

namespace Trimble.Ems.Lsi
{
    public interface ICrs
    {
        int Id { get; }
        string SystemName { get; }
        string Name { get; set; }
        DateTime UpdatedUtc { get; }
        Datum Datum { get; }
        GeoidModel Geoid { get; }
        ShiftGrid ShiftGrid { get; }
        Projection Projection { get; }
        HorizontalAdjustment HorizAdjustment { get; }
        VerticalAdjustment VertAdjustment { get; }
        bool CanTransform { get; }
        bool CanTransformRtx { get; }
        bool CanShowOrEdit { get; }
        IReadOnlyList<string> PreDefinedGeofiles { get; }
        IReadOnlyList<string> CustomizedGeofiles { get; }
        bool RecreateTransformer();
        bool Transform(CoordinateTypes fromType, double from1, double from2, double from3, CoordinateTypes toType, out double to1, out double to2, out double to3);
        bool Transform(CoordinateTypes fromType, ref double fromEpoch, double from1, double from2, double from3, CoordinateTypes toType, ref double toEpoch, ref double to1, ref double to2, ref double to3);
        /// <summary>Grid scale factor times elevation factor at a point.</summary>
        bool CombinedFactor(CoordinateTypes type, double value1, double value2, double value3, ref double factor);
    }

    internal static class Geodesy
    {
        public static readonly Ellipsoid Wgs84 = new Ellipsoid("World Geodetic System 1984", 6378137.0, 298.257223563, 7030);

        public static void ToCartesian(Ellipsoid ellipsoid, double latitude, double longitude, double height, out double x, out double y, out double z)
        {
            double a = ellipsoid.SemiMajorA, e2 = ellipsoid.EccentricitySquared;
            double phi = latitude * Math.PI / 180.0, lambda = longitude * Math.PI / 180.0;
            double n = a / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
            x = (n + height) * Math.Cos(phi) * Math.Cos(lambda);
            y = (n + height) * Math.Cos(phi) * Math.Sin(lambda);
            z = (n * (1 - e2) + height) * Math.Sin(phi);
        }

        public static void ToGeographic(Ellipsoid ellipsoid, double x, double y, double z, out double latitude, out double longitude, out double height)
        {
            double a = ellipsoid.SemiMajorA, e2 = ellipsoid.EccentricitySquared;
            double p = Math.Sqrt(x * x + y * y);
            double lambda = Math.Atan2(y, x);
            double phi = Math.Atan2(z, p * (1 - e2));
            double h = 0;
            for (int i = 0; i < 10; i++)
            {
                double n = a / Math.Sqrt(1 - e2 * Math.Sin(phi) * Math.Sin(phi));
                h = Math.Abs(Math.Cos(phi)) > 1e-12 ? p / Math.Cos(phi) - n : Math.Abs(z) - n * (1 - e2);
                phi = Math.Atan2(z, p * (1 - e2 * n / (n + h)));
            }
            latitude = phi * 180.0 / Math.PI;
            longitude = lambda * 180.0 / Math.PI;
            height = h;
        }

        /// <summary>Seven-parameter (position vector) transformation; rotations in radians, scale in ppm; inverse when reverse.</summary>
        public static void Helmert(double tx, double ty, double tz, double rx, double ry, double rz, double scalePpm, bool reverse,
            double x, double y, double z, out double xOut, out double yOut, out double zOut)
        {
            if (reverse)
            {
                tx = -tx; ty = -ty; tz = -tz; rx = -rx; ry = -ry; rz = -rz; scalePpm = -scalePpm;
            }
            double m = 1 + scalePpm * 1e-6;
            xOut = tx + m * (x - rz * y + ry * z);
            yOut = ty + m * (rz * x + y - rx * z);
            zOut = tz + m * (-ry * x + rx * y + z);
        }
    }

    internal class Crs : ICrs
    {
        private Projector projector;
        private GeoidGrid geoidGrid;
        private GeoidGrid shiftGrid;
        // The datum of an rtd file (a datum received in RTCM datum messages, kept by the receiver as JSON).
        private Datum rtdDatum;

        public Crs(int id, string systemName, string name, Datum datum, GeoidModel geoid, ShiftGrid shiftGrid, Projection projection,
            HorizontalAdjustment horizAdjustment, VerticalAdjustment vertAdjustment, bool isCustomized)
        {
            Id = id;
            SystemName = systemName;
            Name = name;
            Datum = datum;
            Geoid = geoid;
            ShiftGrid = shiftGrid;
            Projection = projection;
            HorizAdjustment = horizAdjustment == null || horizAdjustment.Type == HorizontalAdjustmentTypes.None ? HorizontalAdjustment.None : horizAdjustment;
            VertAdjustment = vertAdjustment == null || vertAdjustment.Type == VerticalAdjustmentTypes.None ? VerticalAdjustment.None : vertAdjustment;
            IsCustomized = isCustomized;
            UpdatedUtc = DateTime.UtcNow;
            RecreateTransformer();
        }

        public int Id { get; internal set; }
        public string SystemName { get; internal set; }
        public string Name { get; set; }
        public DateTime UpdatedUtc { get; internal set; }
        public Datum Datum { get; private set; }
        public GeoidModel Geoid { get; private set; }
        public ShiftGrid ShiftGrid { get; private set; }
        public Projection Projection { get; private set; }
        public HorizontalAdjustment HorizAdjustment { get; private set; }
        public VerticalAdjustment VertAdjustment { get; private set; }
        internal bool IsCustomized { get; private set; }

        private Ellipsoid DatumEllipsoid
        {
            get { return (rtdDatum ?? Datum)?.Ellipsoid ?? Geodesy.Wgs84; }
        }

        private IEnumerable<string> Geofiles
        {
            get
            {
                var files = new List<string>();
                if (Geoid != null && !string.IsNullOrEmpty(Geoid.Filename)) files.Add(Geoid.Filename);
                if (ShiftGrid != null && !string.IsNullOrEmpty(ShiftGrid.Filename)) files.Add(ShiftGrid.Filename);
                if (Datum != null) files.AddRange(Datum.Geofiles);
                if (Projection != null) files.AddRange(Projection.Geofiles);
                return files.Distinct();
            }
        }

        public IReadOnlyList<string> PreDefinedGeofiles
        {
            get
            {
                var predefined = CrsLibrary.Instance;
                return Geofiles.Where(f => predefined.Geoids.Any(g => g.Filename == f) || predefined.ShiftGrids.Any(g => g.Filename == f)
                    || predefined.DatumGrids.Any(g => g.Filename == f) || predefined.ProjectionGrids.Any(g => g.Filename == f)).ToList();
            }
        }

        public IReadOnlyList<string> CustomizedGeofiles
        {
            get { return Geofiles.Except(PreDefinedGeofiles).ToList(); }
        }

        public bool CanShowOrEdit
        {
            get { return IsCustomized; }
        }

        /// <summary>True when the projection is supported and every geodata file the system names is on the device.</summary>
        public bool CanTransform
        {
            get
            {
                return projector != null
                    && (Datum == null || rtdDatum != null || (Datum.Type != DatumTransformationTypes.TRANSFORM_GRID && Datum.Type != DatumTransformationTypes.MULTIPLEREGRESSION))
                    && (Geoid == null || string.IsNullOrEmpty(Geoid.Filename) || geoidGrid != null)
                    && (ShiftGrid == null || string.IsNullOrEmpty(ShiftGrid.Filename) || shiftGrid != null)
                    && Geofiles.All(CrsManager.GeofileExistsOnDevice);
            }
        }

        /// <summary>RTX reference-frame transforms need tectonic plate models, which the device does not hold.</summary>
        public bool CanTransformRtx
        {
            get { return false; }
        }

        public bool RecreateTransformer()
        {
            string rtdPath = Datum != null && Datum.Type == DatumTransformationTypes.MULTIPLEREGRESSION && (Datum.RegressionFileName ?? string.Empty).EndsWith(".rtd", StringComparison.OrdinalIgnoreCase)
                ? CrsManager.GeofilePath(Datum.RegressionFileName) : null;
            rtdDatum = rtdPath != null && File.Exists(rtdPath) ? Newtonsoft.Json.JsonConvert.DeserializeObject<Datum>(File.ReadAllText(rtdPath)) : null;
            projector = Projector.Create(Projection, DatumEllipsoid);
            geoidGrid = Geoid != null && !string.IsNullOrEmpty(Geoid.Filename) ? GeoidGrid.Load(CrsManager.GeofilePath(Geoid.Filename), 1) : null;
            shiftGrid = ShiftGrid != null && !string.IsNullOrEmpty(ShiftGrid.Filename) ? GeoidGrid.Load(CrsManager.GeofilePath(ShiftGrid.Filename), 2) : null;
            return projector != null;
        }

        private double GeoidSeparation(double latitude, double longitude)
        {
            return geoidGrid == null ? 0 : geoidGrid.Separation(latitude, longitude);
        }

        private void Wgs84ToDatum(double latitude, double longitude, double height, out double datumLatitude, out double datumLongitude, out double datumHeight)
        {
            double x, y, z;
            Geodesy.ToCartesian(Geodesy.Wgs84, latitude, longitude, height, out x, out y, out z);
            ShiftCartesian(false, x, y, z, out x, out y, out z);
            Geodesy.ToGeographic(DatumEllipsoid, x, y, z, out datumLatitude, out datumLongitude, out datumHeight);
        }

        private void DatumToWgs84(double datumLatitude, double datumLongitude, double datumHeight, out double latitude, out double longitude, out double height)
        {
            double x, y, z;
            Geodesy.ToCartesian(DatumEllipsoid, datumLatitude, datumLongitude, datumHeight, out x, out y, out z);
            ShiftCartesian(true, x, y, z, out x, out y, out z);
            Geodesy.ToGeographic(Geodesy.Wgs84, x, y, z, out latitude, out longitude, out height);
        }

        /// <summary>WGS84 to datum earth-centred coordinates, or back when toWgs84.</summary>
        private void ShiftCartesian(bool toWgs84, double x, double y, double z, out double xOut, out double yOut, out double zOut)
        {
            var datum = rtdDatum ?? Datum;
            if (datum == null || datum.Type == DatumTransformationTypes.NONE)
            {
                xOut = x; yOut = y; zOut = z;
                return;
            }
            bool reverse = toWgs84 ^ (datum.Direction == DatumTransformationDirections.REVERSE);
            Geodesy.Helmert(datum.TranslationX, datum.TranslationY, datum.TranslationZ, datum.RotationX.Value, datum.RotationY.Value, datum.RotationZ.Value, datum.Scale,
                reverse, x, y, z, out xOut, out yOut, out zOut);
        }

        /// <summary>Brings any coordinate type to WGS84 latitude, longitude, height.</summary>
        private bool ToWgs84(CoordinateTypes type, double v1, double v2, double v3, out double latitude, out double longitude, out double height)
        {
            latitude = longitude = height = double.NaN;
            double datumLatitude, datumLongitude, datumHeight, north, east;
            switch (type)
            {
                case CoordinateTypes.Geographic:
                    latitude = v1; longitude = v2; height = v3;
                    return true;
                case CoordinateTypes.Cartesian:
                    Geodesy.ToGeographic(Geodesy.Wgs84, v1, v2, v3, out latitude, out longitude, out height);
                    return true;
                case CoordinateTypes.Ll:
                    DatumToWgs84(v1, v2, v3, out latitude, out longitude, out height);
                    return true;
                case CoordinateTypes.Projected:
                case CoordinateTypes.Local:
                    if (projector == null) return false;
                    HorizAdjustment.Reverse(v1, v2, out north, out east);
                    projector.Inverse(north, east, out datumLatitude, out datumLongitude);
                    for (int i = 0; shiftGrid != null && i < 3; i++)
                    {
                        projector.Inverse(north - shiftGrid.Separation(datumLatitude, datumLongitude, 0), east - shiftGrid.Separation(datumLatitude, datumLongitude, 1), out datumLatitude, out datumLongitude);
                    }
                    datumHeight = v3 - VertAdjustment.Correction(north, east) + GeoidSeparation(datumLatitude, datumLongitude);
                    DatumToWgs84(datumLatitude, datumLongitude, datumHeight, out latitude, out longitude, out height);
                    return true;
                default:
                    return false;
            }
        }

        private bool FromWgs84(CoordinateTypes type, double latitude, double longitude, double height, out double v1, out double v2, out double v3)
        {
            v1 = v2 = v3 = double.NaN;
            double datumLatitude, datumLongitude, datumHeight, north, east;
            switch (type)
            {
                case CoordinateTypes.Geographic:
                    v1 = latitude; v2 = longitude; v3 = height;
                    return true;
                case CoordinateTypes.Cartesian:
                    Geodesy.ToCartesian(Geodesy.Wgs84, latitude, longitude, height, out v1, out v2, out v3);
                    return true;
                case CoordinateTypes.Ll:
                    Wgs84ToDatum(latitude, longitude, height, out v1, out v2, out v3);
                    return true;
                case CoordinateTypes.Projected:
                case CoordinateTypes.Local:
                    if (projector == null) return false;
                    Wgs84ToDatum(latitude, longitude, height, out datumLatitude, out datumLongitude, out datumHeight);
                    projector.Forward(datumLatitude, datumLongitude, out north, out east);
                    if (shiftGrid != null)
                    {
                        north += shiftGrid.Separation(datumLatitude, datumLongitude, 0);
                        east += shiftGrid.Separation(datumLatitude, datumLongitude, 1);
                    }
                    HorizAdjustment.Apply(north, east, out v1, out v2);
                    v3 = datumHeight - GeoidSeparation(datumLatitude, datumLongitude) + VertAdjustment.Correction(north, east);
                    return true;
                default:
                    return false;
            }
        }

        public bool Transform(CoordinateTypes fromType, double from1, double from2, double from3, CoordinateTypes toType, out double to1, out double to2, out double to3)
        {
            double latitude, longitude, height;
            to1 = to2 = to3 = double.NaN;
            if (double.IsNaN(from1) || double.IsNaN(from2))
            {
                return false;
            }
            if (!ToWgs84(fromType, from1, from2, double.IsNaN(from3) ? 0 : from3, out latitude, out longitude, out height))
            {
                return false;
            }
            return FromWgs84(toType, latitude, longitude, height, out to1, out to2, out to3)
                && !double.IsNaN(to1) && !double.IsNaN(to2);
        }

        public bool Transform(CoordinateTypes fromType, ref double fromEpoch, double from1, double from2, double from3, CoordinateTypes toType, ref double toEpoch, ref double to1, ref double to2, ref double to3)
        {
            double x, y, z;
            bool done = Transform(fromType, from1, from2, from3, toType, out x, out y, out z);
            to1 = x; to2 = y; to3 = z;
            if (done && toEpoch == 0)
            {
                toEpoch = fromEpoch;
            }
            return done;
        }

        public bool CombinedFactor(CoordinateTypes type, double value1, double value2, double value3, ref double factor)
        {
            double latitude, longitude, height;
            if (projector == null || !ToWgs84(type, value1, value2, value3, out latitude, out longitude, out height))
            {
                return false;
            }
            double datumLatitude, datumLongitude, datumHeight, n1, e1, n2, e2;
            Wgs84ToDatum(latitude, longitude, height, out datumLatitude, out datumLongitude, out datumHeight);
            // Grid scale: grid distance over ellipsoid distance for a small step east.
            const double step = 1e-5;
            projector.Forward(datumLatitude, datumLongitude, out n1, out e1);
            projector.Forward(datumLatitude, datumLongitude + step, out n2, out e2);
            var ellipsoid = DatumEllipsoid;
            double phi = datumLatitude * Math.PI / 180.0;
            double primeVertical = ellipsoid.SemiMajorA / Math.Sqrt(1 - ellipsoid.EccentricitySquared * Math.Sin(phi) * Math.Sin(phi));
            double ellipsoidDistance = primeVertical * Math.Cos(phi) * step * Math.PI / 180.0;
            double gridScale = Math.Sqrt((n2 - n1) * (n2 - n1) + (e2 - e1) * (e2 - e1)) / ellipsoidDistance;
            double elevationFactor = primeVertical / (primeVertical + datumHeight);
            double adjustmentScale = HorizAdjustment.Type == HorizontalAdjustmentTypes.None ? 1.0 : HorizAdjustment.ScaleFactor;
            factor = gridScale * elevationFactor * adjustmentScale;
            return true;
        }
    }

    /// <summary>
    /// Geoid separation grid (.ggf) or shift grid (.sgf). File format (text): first line "south west spacingLatitude spacingLongitude rows columns"
    /// in degrees, then per node, row by row from the south, each row from the west: the separation in metres (.ggf), or the north and the east
    /// shift in metres that the shift grid adds to the projected grid coordinates (.sgf).
    /// </summary>
    internal class GeoidGrid
    {
        private double south, west, spacingLatitude, spacingLongitude;
        private int rows, columns, perNode;
        private double[] values;

        public static GeoidGrid Load(string path, int perNode)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                var numbers = File.ReadAllText(path).Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => double.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                var grid = new GeoidGrid
                {
                    south = numbers[0], west = numbers[1], spacingLatitude = numbers[2], spacingLongitude = numbers[3],
                    rows = (int)numbers[4], columns = (int)numbers[5], perNode = perNode
                };
                grid.values = numbers.Skip(6).Take(grid.rows * grid.columns * perNode).ToArray();
                return grid.values.Length == grid.rows * grid.columns * perNode ? grid : null;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        /// <summary>The interpolated value of the given index at a node: 0 the separation or the north shift, 1 the east shift.</summary>
        public double Separation(double latitude, double longitude, int index = 0)
        {
            double r = (latitude - south) / spacingLatitude, c = (longitude - west) / spacingLongitude;
            int r0 = Math.Max(0, Math.Min(rows - 2, (int)Math.Floor(r))), c0 = Math.Max(0, Math.Min(columns - 2, (int)Math.Floor(c)));
            double fr = Math.Max(0, Math.Min(1, r - r0)), fc = Math.Max(0, Math.Min(1, c - c0));
            Func<int, int, double> at = (row, column) => values[(row * columns + column) * perNode + index];
            return (1 - fr) * ((1 - fc) * at(r0, c0) + fc * at(r0, c0 + 1)) + fr * ((1 - fc) * at(r0 + 1, c0) + fc * at(r0 + 1, c0 + 1));
        }
    }
}
