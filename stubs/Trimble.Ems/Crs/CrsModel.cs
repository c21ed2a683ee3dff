// Stand-in of the vendor SDK: coordinate system parts (Trimble.Ems.Lsi: ellipsoid, datum, projection, adjustments, geodata files, units).
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Units;

namespace Trimble.Ems.Lsi
{
    public enum CoordinateTypes
    {
        /// <summary>WGS84 latitude, longitude (degrees) and ellipsoidal height.</summary>
        Geographic = 0,
        /// <summary>WGS84 earth-centred X, Y, Z.</summary>
        Cartesian = 1,
        /// <summary>Latitude, longitude and ellipsoidal height on the system's own datum.</summary>
        Ll = 2,
        /// <summary>The job's grid, as Local: north, east, elevation after the shift grid, the adjustments and the geoid.</summary>
        Projected = 3,
        /// <summary>Local grid: north, east, elevation after the shift grid, the horizontal and vertical adjustments and the geoid.</summary>
        Local = 4,
        Blh = Geographic,
        LLH = Geographic,
        LatLong = Geographic,
        LatLongDegrees = Geographic,
        LLA_METER = Geographic,
        csLatLong = Geographic,
        ctLLh = Geographic,
        Cct_Lat_Long_Hgt = Geographic,
        EN_WGS84_LL = Geographic,
        Ecef = Cartesian,
        Xyz = Cartesian,
        XYZ_METER = Cartesian,
        ctXYZ = Cartesian,
        Cct_XYZ_M_Wgs84 = Cartesian,
        PlateCarree = Geographic,
        Grid = Local,
        Local3D = Local,
        NEE_METER = Local,
        NEEGrid = Local,
        NEEGridFloat = Local,
        csGrid = Local,
        Cct_NE_M_ELEV_M = Local,
        EN_EN = Local,
        MachineControl = Local
    }

    public enum DatumTransformationTypes
    {
        NONE = 0,
        MOLODENSKY,
        MOLODENSKYABB,
        TRANSFORM_7_PARM,
        TRANSFORM_GRID,
        MULTIPLEREGRESSION
    }

    public enum DatumTransformationDirections
    {
        /// <summary>Parameters take WGS84 to the local datum.</summary>
        FORWARD = 0,
        /// <summary>Parameters take the local datum to WGS84.</summary>
        REVERSE = 1
    }

    public enum HorizontalAdjustmentTypes
    {
        None = 0,
        Transformation
    }

    public enum VerticalAdjustmentTypes
    {
        None = 0,
        Constant,
        Incline
    }

    public enum ProjectionTypes
    {
        Local = 0,
        TransverseMercator,
        TransverseInverseMercator,
        TransverseCylindrical,
        TransverseOrthomorphic,
        MercatorI,
        LambertConic,
        lambert_conformal_conic_1sp,
        lambert_conformal_conic_2sp_belgium,
        AlbersConic,
        PolarStereographic,
        StereographicObliqueConformal,
        ObliqueMercator,
        ObliqueOrthomorphic,
        cassini_soldner,
        orthographic_azimuthal,
        EquidistantAzimuthal,
        ObliqueEquidistantAzimuthal,
        GNomonic,
        robinson
    }

    public enum UnitType
    {
        Distance = 0,
        Angle,
        /// <summary>A plain number, such as a scale factor.</summary>
        Unitless
    }

    public class CrsUnit
    {
        public CrsUnit(string name, UnitType type, double factor)
        {
            Name = name;
            Type = type;
            Factor = factor;
        }

        public string Name { get; private set; }
        public UnitType Type { get; private set; }
        /// <summary>Size of one unit in metres (distance) or radians (angle).</summary>
        public double Factor { get; private set; }

        internal static readonly CrsUnit Meter = new CrsUnit("meter", UnitType.Distance, 1.0);
        internal static readonly CrsUnit Foot = new CrsUnit("foot", UnitType.Distance, UnitMethods.MetersPerFoot);
        internal static readonly CrsUnit USFoot = new CrsUnit("US survey foot", UnitType.Distance, UnitMethods.MetersPerUSFoot);
        internal static readonly CrsUnit Yard = new CrsUnit("yard", UnitType.Distance, 0.9144);
        internal static readonly CrsUnit Degree = new CrsUnit("degree", UnitType.Angle, Math.PI / 180.0);
        internal static readonly CrsUnit Radian = new CrsUnit("radian", UnitType.Angle, 1.0);
        internal static readonly CrsUnit Gon = new CrsUnit("gon", UnitType.Angle, Math.PI / 200.0);
        internal static readonly CrsUnit Unity = new CrsUnit("unity", UnitType.Unitless, 1.0);
    }

    public static class CrsUnitExts
    {
        public static double ToRadian(this double angle, CrsUnit fromUnit = null)
        {
            return angle * (fromUnit ?? CrsUnit.Degree).Factor;
        }

        public static double ToDegree(this double angle, CrsUnit fromUnit = null)
        {
            return angle * (fromUnit ?? CrsUnit.Degree).Factor / CrsUnit.Degree.Factor;
        }

        public static double ToMeter(this double length, CrsUnit fromUnit)
        {
            return length * (fromUnit ?? CrsUnit.Meter).Factor;
        }

        public static double ToYard(this double length, CrsUnit fromUnit)
        {
            return length.ToMeter(fromUnit) / CrsUnit.Yard.Factor;
        }

        public static double ToFoot(this double length, CrsUnit fromUnit)
        {
            return length.ToMeter(fromUnit) / CrsUnit.Foot.Factor;
        }

        public static double Convert(this double value, CrsUnit fromUnit, CrsUnit toUnit)
        {
            return value * fromUnit.Factor / toUnit.Factor;
        }

        /// <summary>Degrees to text d°m's".</summary>
        public static string ToDms(this double degree)
        {
            var sign = degree < 0 ? "-" : string.Empty;
            var value = Math.Abs(degree);
            int d = (int)Math.Floor(value);
            double minutes = (value - d) * 60.0;
            int m = (int)Math.Floor(minutes);
            double s = Math.Round((minutes - m) * 60.0, 5);
            if (s >= 60) { s -= 60; m++; }
            if (m >= 60) { m -= 60; d++; }
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}°{2:00}'{3:00.#####}\"", sign, d, m, s);
        }

        /// <summary>Text d°m's" (or d.mmss with separators ° ' " : or spaces) to degrees.</summary>
        public static double ToDegree(this string dms)
        {
            var text = (dms ?? string.Empty).Trim();
            bool negative = text.StartsWith("-");
            var parts = text.TrimStart('-', '+').Split(new[] { '°', '\'', '"', ':', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => double.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            double value = 0;
            for (int i = 0; i < parts.Length && i < 3; i++)
            {
                value += parts[i] / Math.Pow(60, i);
            }
            return negative ? -value : value;
        }
    }

    public class Ellipsoid
    {
        public Ellipsoid()
        {
        }

        public Ellipsoid(string name, double semiMajorA, double inverseFlat, int epsg)
        {
            Name = name;
            SemiMajorA = semiMajorA;
            InverseFlat = inverseFlat;
            Epsg = epsg;
        }

        public string Name { get; set; }
        public double SemiMajorA { get; set; }
        public double InverseFlat { get; set; }
        public int Epsg { get; set; }

        public double Flattening
        {
            get { return InverseFlat == 0 ? 0 : 1.0 / InverseFlat; }
        }

        public double EccentricitySquared
        {
            get { return Flattening * (2 - Flattening); }
        }
    }

    public class Datum
    {
        public Datum()
        {
        }

        /// <summary>Datum defined by a multiple regression file.</summary>
        public Datum(string name, Ellipsoid ellipsoid, string regressionFileName)
        {
            Name = name;
            Ellipsoid = ellipsoid;
            Type = DatumTransformationTypes.MULTIPLEREGRESSION;
            RegressionFileName = regressionFileName;
        }

        /// <summary>Three-parameter datum (translation only, abridged Molodensky).</summary>
        public Datum(string name, Ellipsoid ellipsoid, DatumTransformationDirections direction, double translationX, double translationY, double translationZ)
        {
            Name = name;
            Ellipsoid = ellipsoid;
            Direction = direction;
            Type = DatumTransformationTypes.MOLODENSKYABB;
            TranslationX = translationX;
            TranslationY = translationY;
            TranslationZ = translationZ;
        }

        /// <summary>Seven-parameter datum: translations (m), rotations, scale (ppm).</summary>
        public Datum(string name, Ellipsoid ellipsoid, DatumTransformationDirections direction, double translationX, double translationY, double translationZ,
            Radian rotationX, Radian rotationY, Radian rotationZ, double scale)
            : this(name, ellipsoid, direction, translationX, translationY, translationZ)
        {
            Type = DatumTransformationTypes.TRANSFORM_7_PARM;
            RotationX = rotationX;
            RotationY = rotationY;
            RotationZ = rotationZ;
            Scale = scale;
        }

        /// <summary>Datum shifted by latitude, longitude and height grid files.</summary>
        public Datum(string name, Ellipsoid ellipsoid, string latFilename, string lonFilename, string heightFileName)
        {
            Name = name;
            Ellipsoid = ellipsoid;
            Type = DatumTransformationTypes.TRANSFORM_GRID;
            LatFilename = latFilename;
            LonFilename = lonFilename;
            HeightFileName = heightFileName;
        }

        public static Datum None
        {
            get { return new Datum { Name = string.Empty, Type = DatumTransformationTypes.NONE }; }
        }

        public string Name { get; set; }
        public Ellipsoid Ellipsoid { get; set; }
        public DatumTransformationTypes Type { get; set; }
        public DatumTransformationDirections Direction { get; set; }
        public double TranslationX { get; set; }
        public double TranslationY { get; set; }
        public double TranslationZ { get; set; }
        public Radian RotationX { get; set; } = new Radian(0);
        public Radian RotationY { get; set; } = new Radian(0);
        public Radian RotationZ { get; set; } = new Radian(0);
        public double Scale { get; set; }
        public string LatFilename { get; set; }
        public string LonFilename { get; set; }
        public string HeightFileName { get; set; }
        public string RegressionFileName { get; set; }
        public int GlobalDatumEPSG { get; set; }

        internal IEnumerable<string> Geofiles
        {
            get { return new[] { LatFilename, LonFilename, HeightFileName, RegressionFileName }.Where(x => !string.IsNullOrEmpty(x)); }
        }
    }

    public class ProjParamDesc
    {
        public enum ValueTypes
        {
            Double = 0,
            Int,
            Bool,
            String,
            Key,
            DefinedStringList,
            GeodataFile
        }

        public ProjParamDesc()
        {
        }

        internal ProjParamDesc(string name, ValueTypes valueType, object defaultValue, CrsUnit unit = null, double minValue = double.MinValue, double maxValue = double.MaxValue, object[] options = null)
        {
            Name = name;
            ValueType = valueType;
            Default = defaultValue;
            Unit = unit;
            MinValue = minValue;
            MaxValue = maxValue;
            Options = options ?? new object[0];
        }

        public string Name { get; set; }
        public ValueTypes ValueType { get; set; }
        public object Default { get; set; }
        public CrsUnit Unit { get; set; }
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public object[] Options { get; set; } = new object[0];
    }

    public class Projection
    {
        public Projection()
        {
        }

        public Projection(ProjectionTypes type, IReadOnlyList<ProjParamDesc> paramDescs, IReadOnlyList<object> paramValues, IReadOnlyList<ProjParamDesc> paramDescsStoreOnly, IReadOnlyList<object> paramValuesStoreOnly)
        {
            Type = type;
            ParamDescs = paramDescs ?? new ProjParamDesc[0];
            ParamValues = paramValues ?? new object[0];
            ParamDescsStoreOnly = paramDescsStoreOnly;
            ParamValuesStoreOnly = paramValuesStoreOnly;
        }

        public ProjectionTypes Type { get; set; }
        public IReadOnlyList<ProjParamDesc> ParamDescs { get; set; }
        public IReadOnlyList<object> ParamValues { get; set; }
        public IReadOnlyList<ProjParamDesc> ParamDescsStoreOnly { get; set; }
        public IReadOnlyList<object> ParamValuesStoreOnly { get; set; }

        /// <summary>Value of the named parameter as a number (defaults when absent).</summary>
        internal double GetDouble(string name, double defaultValue)
        {
            for (int i = 0; ParamDescs != null && i < ParamDescs.Count && i < ParamValues.Count; i++)
            {
                if (ParamDescs[i].Name == name && ParamValues[i] != null)
                {
                    return Convert.ToDouble(ParamValues[i], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return defaultValue;
        }

        internal string GetString(string name)
        {
            for (int i = 0; ParamDescs != null && i < ParamDescs.Count && i < ParamValues.Count; i++)
            {
                if (ParamDescs[i].Name == name && ParamValues[i] != null)
                {
                    return ParamValues[i].ToString();
                }
            }
            return null;
        }

        internal IEnumerable<string> Geofiles
        {
            get
            {
                for (int i = 0; ParamDescs != null && i < ParamDescs.Count && i < ParamValues.Count; i++)
                {
                    if (ParamDescs[i].ValueType == ProjParamDesc.ValueTypes.GeodataFile && ParamValues[i] != null && ParamValues[i].ToString().Length > 0)
                    {
                        yield return ParamValues[i].ToString();
                    }
                }
            }
        }
    }

    /// <summary>Plane (four-parameter) adjustment of grid coordinates about an origin.</summary>
    public class HorizontalAdjustment
    {
        public HorizontalAdjustment()
        {
            Type = HorizontalAdjustmentTypes.None;
            ScaleFactor = 1.0;
            Rotation = new Radian(0);
        }

        public HorizontalAdjustment(double originNorth, double originEast, double translationNorth, double translationEast, Radian rotation, double scaleFactor)
        {
            Type = HorizontalAdjustmentTypes.Transformation;
            OriginNorth = originNorth;
            OriginEast = originEast;
            TranslationNorth = translationNorth;
            TranslationEast = translationEast;
            Rotation = rotation ?? new Radian(0);
            ScaleFactor = scaleFactor;
        }

        public HorizontalAdjustment(double originNorth, double originEast, double translationNorth, double translationEast, Degree rotation, double scaleFactor)
            : this(originNorth, originEast, translationNorth, translationEast, rotation == null ? null : (Radian)rotation, scaleFactor)
        {
        }

        public static readonly HorizontalAdjustment None = new HorizontalAdjustment();

        public HorizontalAdjustmentTypes Type { get; set; }
        public double OriginNorth { get; set; }
        public double OriginEast { get; set; }
        public double TranslationNorth { get; set; }
        public double TranslationEast { get; set; }
        /// <summary>Rotation, counter-clockwise from east towards north.</summary>
        public Radian Rotation { get; set; }
        public double ScaleFactor { get; set; }

        internal void Apply(double north, double east, out double adjustedNorth, out double adjustedEast)
        {
            if (Type == HorizontalAdjustmentTypes.None)
            {
                adjustedNorth = north;
                adjustedEast = east;
                return;
            }
            double dn = north - OriginNorth, de = east - OriginEast;
            double a = ScaleFactor * Math.Cos(Rotation.Value), b = ScaleFactor * Math.Sin(Rotation.Value);
            adjustedEast = OriginEast + TranslationEast + a * de - b * dn;
            adjustedNorth = OriginNorth + TranslationNorth + b * de + a * dn;
        }

        internal void Reverse(double adjustedNorth, double adjustedEast, out double north, out double east)
        {
            if (Type == HorizontalAdjustmentTypes.None)
            {
                north = adjustedNorth;
                east = adjustedEast;
                return;
            }
            double de = adjustedEast - OriginEast - TranslationEast, dn = adjustedNorth - OriginNorth - TranslationNorth;
            double a = ScaleFactor * Math.Cos(Rotation.Value), b = ScaleFactor * Math.Sin(Rotation.Value);
            double d = a * a + b * b;
            east = OriginEast + (a * de + b * dn) / d;
            north = OriginNorth + (-b * de + a * dn) / d;
        }
    }

    /// <summary>Vertical adjustment: a constant, or an inclined plane about an origin.</summary>
    public class VerticalAdjustment
    {
        public VerticalAdjustment()
        {
            Type = VerticalAdjustmentTypes.None;
        }

        public VerticalAdjustment(double constant)
        {
            Type = VerticalAdjustmentTypes.Constant;
            Constant = constant;
        }

        public VerticalAdjustment(double originNorth, double originEast, double slopeNorth, double slopeEast, double constant)
        {
            Type = VerticalAdjustmentTypes.Incline;
            OriginNorth = originNorth;
            OriginEast = originEast;
            SlopeNorth = slopeNorth;
            SlopeEast = slopeEast;
            Constant = constant;
        }

        public static readonly VerticalAdjustment None = new VerticalAdjustment();

        public VerticalAdjustmentTypes Type { get; set; }
        public double Constant { get; set; }
        public double OriginNorth { get; set; }
        public double OriginEast { get; set; }
        /// <summary>Slope along north (m per m).</summary>
        public double SlopeNorth { get; set; }
        /// <summary>Slope along east (m per m).</summary>
        public double SlopeEast { get; set; }

        internal double Correction(double north, double east)
        {
            switch (Type)
            {
                case VerticalAdjustmentTypes.Constant:
                    return Constant;
                case VerticalAdjustmentTypes.Incline:
                    return Constant + SlopeNorth * (north - OriginNorth) + SlopeEast * (east - OriginEast);
                default:
                    return 0;
            }
        }
    }

    /// <summary>A geoid or grid file of a coordinate system: its name, its file and whether it is built in.</summary>
    public abstract class GeoFile
    {
        protected GeoFile()
        {
        }

        protected GeoFile(string name, string filename, bool isPredefined)
        {
            Name = name;
            Filename = filename;
            IsPredefined = isPredefined;
        }

        public string Name { get; set; }
        public string Filename { get; set; }
        public bool IsPredefined { get; set; }
    }

    public class GeoidModel : GeoFile
    {
        public GeoidModel()
        {
        }

        public GeoidModel(string name, string filename, bool isPredefined) : base(name, filename, isPredefined)
        {
        }
    }

    public class ShiftGrid : GeoFile
    {
        public ShiftGrid()
        {
        }

        public ShiftGrid(string name, string filename, bool isPredefined) : base(name, filename, isPredefined)
        {
        }
    }

    public class DatumGrid : GeoFile
    {
        public DatumGrid()
        {
        }

        public DatumGrid(string name, string filename, bool isPredefined) : base(name, filename, isPredefined)
        {
        }
    }

    public class ProjectionGrid : GeoFile
    {
        public ProjectionGrid()
        {
        }

        public ProjectionGrid(string name, string filename, bool isPredefined) : base(name, filename, isPredefined)
        {
        }
    }

    public class TectonicPlateInfo
    {
        public Trimble.Ems.Definition.TectonicPlate TectonicPlate { get; set; }
        /// <summary>True when the position asked about lies on this plate.</summary>
        public bool Inside { get; set; }
    }

    public class DownloadProgress
    {
        public long BytesReceived { get; set; }
        public long TotalBytes { get; set; }
        public double PercentComplete { get; set; }
    }
}
