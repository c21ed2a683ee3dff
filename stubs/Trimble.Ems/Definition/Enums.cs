// Stand-in of the vendor SDK: definition enums of Trimble.Ems.Definition (data, geometry, coordinates).
using System;

namespace Trimble.Ems.Definition
{
    /// <summary>Flags a feature carries. All (-1) matches every flag.</summary>
    [Flags]
    public enum FeatureFlag
    {
        None = 0,
        ControlPoint = 1,
        Controlled = ControlPoint,
        CtrlPt = ControlPoint,
        CONTROL = ControlPoint,
        StakeCenter = 2,
        LocationProvided = 4,
        Occupied = 8,
        CircShot = 16,
        NoPosition = 32,
        Data = 64,
        Default = 128,
        FIXED = 256,
        ATOM_ADVANCEDONLY = All,
        Id = 1 << 16,
        Name = 1 << 17,
        Code = 1 << 18,
        Description = 1 << 19,
        NoteAttributes = 1 << 20,
        PhotoAttributes = 1 << 21,
        AscendingMask = int.MaxValue,
        All = -1
    }

    public static class FeatureFlagExts
    {
        public static FeatureFlag Add(this FeatureFlag flags, FeatureFlag flag)
        {
            return flags | flag;
        }

        public static FeatureFlag Remove(this FeatureFlag flags, FeatureFlag flag)
        {
            return flags & ~flag;
        }

        /// <summary>True when every bit of <paramref name="flag"/> is set in <paramref name="flags"/>.</summary>
        public static bool Contains(this FeatureFlag flags, FeatureFlag flag)
        {
            return (flags & flag) == flag;
        }
    }

    /// <summary>Point flags tested against a feature's flags.</summary>
    public static class PointFlagsEnum
    {
        public const FeatureFlag ControlFlag = FeatureFlag.ControlPoint;
        public const FeatureFlag AngleOnly = (FeatureFlag)(1 << 10);
    }

    public enum DataSetType
    {
        Normal = 0,
        Map,
        Vector,
        // The app creates a job's feature data sets as Features and the services look them up as Vector: one kind.
        Features = Vector,
        Free = Vector + 1,
        GeodeticEngineering
    }

    public enum GeometryType
    {
        Point = 0,
        LineString,
        Polygon,
        Circle,
        Arc,
        Transition,
        Line = LineString,
        GeoPoint = Point,
        GeoPolyline = LineString,
        GeometryPoint = Point,
        GeometryLine = LineString,
        GeometryPolygon = Polygon,
        GeometryCircle = Circle,
        GeometryArc = Arc
    }

    public enum CoordinateSystemType
    {
        Coordsystem = 0,
        Grid,
        NoDatumNoProjection,
        BroadcastRtcm,
        Get
    }

    /// <summary>Kind of values a coordinate holds: geographic (lat/lon/height) or grid/cartesian (north/east/elevation).</summary>
    public enum CoordinateType
    {
        Undefined = 0,
        Geographic,
        Grid,
        Cartesian,
        Local,
        LocalGround,
        // Earth-centred X, Y, Z: one type under every name.
        Ecef = Cartesian,
        // Grid coordinates the app computes itself (total-station points, adjusted DXF points): grid values.
        Adjusted = Grid,
        Blh = Geographic,
        LLH = Geographic,
        LatLon = Geographic,
        Geodetic = Geographic,
        GeoDectic = Geographic,
        GeodeticDegree = Geographic,
        Geodetictype = Geographic,
        Typeellipsoidal = Geographic,
        Global = Geographic,
        WGS84 = Geographic,
        Earth = Ecef,
        Geocentric = Ecef,
        Xyz = Cartesian,
        NEE = Grid,
        // The site calibration pair list shows a Datum point by its north, east and elevation.
        Datum = Grid,
        Neh = Grid,
        NorthEast = Grid,
        Projected = Grid,
        Projection = Grid,
        USGRID = Grid,
        Coordinate = Grid,
        CoordinateEasting = Grid
    }

    public enum LineDirection
    {
        None = 0,
        Forward,
        Backward = -1,
        Straight = 5,
        // One turn sense under the names the app (Forward/Backward), the arc math (Clockwise/CounterClockwise),
        // stakeout and roads (Right/Left) and the alignment elements (RightCurve/LeftCurve) give it.
        // The value is the sign of the curvature the road computations take: right +1, left -1.
        Right = Forward,
        Left = Backward,
        Clockwise = Forward,
        CounterClockwise = Backward,
        Anticlockwise = CounterClockwise,
        RightCurve = Forward,
        LeftCurve = Backward
    }

    public enum TransitionType
    {
        Clothoid = 0,
        CubicParabola,
        // The app's names of the two transition kinds.
        Middle = Clothoid,
        Tail = CubicParabola
    }

    public static class Constants
    {
        public const double infinity = double.PositiveInfinity;
    }
}
