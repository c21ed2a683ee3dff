using System;

namespace Services.Pcl.Utils
{
    /// <summary>
    /// How a point was created; the name is what the job records and exports carry as the point's
    /// method. A point can combine kinds, e.g. Stakeout | WithObserved.
    /// </summary>
    [Flags]
    public enum PointCreationType : long
    {
        /// <summary>
        /// Zero flag: HasFlag(Undefined) is always true, so test it with == instead.
        /// </summary>
        Undefined = 0,
        BaseAndRover = 1L << 0,
        BaseOnly = 1L << 1,
        BaseSite = 1L << 2,
        CALCULATED = 1L << 3,
        ContinuousDISTANCE = 1L << 4,
        ContinuousTIME = 1L << 5,
        Defined = 1L << 6,
        Dgps = 1L << 7,
        Direct = 1L << 8,
        GPS = 1L << 9,
        HorizontalVectorOffset = 1L << 10,
        INTERNAL = 1L << 11,
        InstrumentPointCreation = 1L << 12,
        InternalGps = 1L << 13,
        IntersectionOfDistances = 1L << 14,
        LocalTerrestrial3DAngleScaledDistanceOrheight = 1L << 15,
        MeasureByGPS = 1L << 16,
        MeasureByTotalStation = 1L << 17,
        MeasuredPoint = 1L << 18,
        NoTypeDefined = 1L << 19,
        ObservedAverageSpatialPosition = 1L << 20,
        OccupiedPointBackSightTypeAppliedAngleAppliedDistanceOrHeight = 1L << 21,
        OfficeEntry = 1L << 22,
        OpticalMeasurement = 1L << 23,
        OpticalOffsetDistance = 1L << 24,
        OpticalOffsetHorizontalAngle = 1L << 25,
        OpticalOffsetPolar = 1L << 26,
        OpticalOffsetVerticalAngle = 1L << 27,
        PointInformation = 1L << 28,
        Stakeout = 1L << 29,
        Standard = 1L << 30,
        StationSetupByResection = 1L << 31,
        /// <summary>
        /// First value above the int range: 1L &lt;&lt; 32 = 4294967296.
        /// </summary>
        StationSetupKeyedIn = 1L << 32,
        StationSetupOnPoint = 1L << 33,
        TotalStation2 = 1L << 34,
        Traverse = 1L << 35,
        /// <summary>
        /// Names are stored with the points, so renaming breaks existing data. A combined value
        /// prints as names joined by commas, for example "Stakeout, WithObserved".
        /// </summary>
        WithObserved = 1L << 36,
    }
}
