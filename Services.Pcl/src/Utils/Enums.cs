namespace Services.Pcl.Utils
{
    // The settings screen's First measures face 1 only and its Second both faces, face 1 then face 2.
    public enum FaceOrderSurvey { F1Only, F1F2, FIRST_F1_THEN_F2 = F1F2, FaceNormal = F1Only, First = F1Only, OppositeEachRound = F1Only, Second = F1F2 }

    // The settings screens, the measure-rounds screen and the traverse screen name the same three orders differently.
    public enum FaceOrderMeasureRounds { F1Only, F1AllF2All, F1F2All, AlwaysStartOnF1 = F1Only, LeftFaceFirst = F1Only, Fog = F1Only, OppositeEachFace = F1AllF2All, FaceRightFirst = F1AllF2All, Group = F1AllF2All, AlwaysStartAndEndFace2 = F1F2All, FaceLeftAndRight = F1F2All, Single = F1F2All }

    public enum RtkNetworkProtocolType { Ntrip, DirectIP, IP }

    public enum RtxType { Satellite, IP }

    public enum ImportExportData { Point_Txt, Point_Csv, Map, Shp, Setting, Dxf }

    public enum ObervationOrder { First123Then123, First123Then321, BacksightThenForesights = First123Then123, DescreasingOrder = First123Then123, Sif = First123Then123, ForesightsThenBacksight = First123Then321, IncreasingOrder = First123Then321, Fis = First123Then321 }

    public enum InstrumentSeries { None, SP, SPS585, SPS985, SPS985L, R2, TotalStationNikon, AllEGSDevices, C_Series, Camera, GPS_SPSeries, I75_GX, InternalUnifiedPositioning, MMGIS, Mobile, MobileStation, P7, R10, R8, R8GNSS, Ranger3, SMART, SPS930, SPS986, Spectra, SpectraPrecisionGnss, SpectraPrecisionTotalStation, Spectra_I, Sps, Sps9xx, Sputnik, Trimble, TrimbleR4S, TrimbleR8S, TrimbleTotalStation, UnifiedPositioning, VG }

    public enum StationSetupType { KnownPoint, KnownAzimuth, Resection, AtKnown, Fixed, OnKnown }

    // A left angle is turned clockwise from the backsight to the foresight.
    public enum TurnAngleType { LeftAngle, RightAngle, Clockwise = LeftAngle, Direction = LeftAngle }

    // A connecting traverse closes on the known end point (and has the end rows), a closed one back on its start point.
    public enum TraverseType { OpenTraverse, ConnectingTraverse, ClosedTraverse, CloseTo = ConnectingTraverse, Connected = ConnectingTraverse, Correcting = ConnectingTraverse, InstrumentPosition = ConnectingTraverse, CloseToTwoPoints = ClosedTraverse }

    // The measure-rounds screen opens the result as None and the result screen reads it as Backsight.
    public enum ViewMeasureRoundsResultType { MeasureRounds, Traverse, Backsight = MeasureRounds, None = MeasureRounds, TraverseResult = Traverse }


    // The settings screen writes Instrument or Backsight (the target); the stakeout screens read Station or InstrumentStation.
    public enum OpticalStakeoutPerspective { FromStation, FromPrism, Instrument = FromStation, InstrumentStation = FromStation, Station = FromStation, Backsight = FromPrism }

    public enum OpticalPointType { Station, Backsight, Foresight }

    public enum RoadPileType { CenterLine, LeftEdge, RightEdge, CustomizeOffset, Intersection }


    /// <summary>
    /// Ok is 0; every other member names a specific reason an import failed.
    /// </summary>
    public enum ImportRXLStatus
    {
        Ok,
        Failed_NotSupportMutilTransverse,
        Failed_NotSupportSpiralType,
        Failed_NotSupportApplySuperelevation,
        Failed_NotSupportApplyWidening,
        Failed_NotFoundHorizontal,
        Failed_TypeNotMatch,
        Failed_NotSupportRoadScale,
        Failed_NotFoundFile,
        Failed_BadFile,
        Failed_ParseError,
        Failed_AlreadyExist,
        Failed_CreateFailed,
        CSNSendFailed,
        CSNSendSuccess,
        LicExceeded,
        LicExpired,
        LicIncorrect,
        LicLocked,
        LicUnknown,
        NetworkError,
        NetworkSuccess,
        RXLCorrupt,
        RXLNotFoundOrSecurity,
        Success,
    }

    /// <summary>
    /// Two guides under the screens' names: north/east offsets (point: Class, line and settings: Direction, alignment:
    /// Horizontal) and forward/left offsets (point: Grid, line: Orient, alignment: VerticalAndHorizontal, settings: Distance).
    /// </summary>
    public enum StakeoutGuideType
    {
        NorthwardEastward, ForwardLeftward,
        Class = NorthwardEastward, Direction = NorthwardEastward, Horizontal = NorthwardEastward,
        Grid = ForwardLeftward, Orient = ForwardLeftward, VerticalAndHorizontal = ForwardLeftward, Distance = ForwardLeftward,
    }

    /// <summary>
    /// Single-bit values combine as flags, e.g. Measured|KeyIn = 10; All = 255 covers the first
    /// eight bits. The app's other names for a point source are the same members (Field, TS and
    /// RawSurvey are Measured, Define and Manual KeyIn, Cogo Calculated, ...), BOTH is All; the
    /// other names from Alignment on take the bits above them.
    /// </summary>
    public enum FeatureSourceType : long
    {
        None = 1,
        Measured = 2,
        Stakeouted = 4,
        KeyIn = 8,
        Calculated = 16,
        Imported = 32,
        DXF = 64,
        All = 255,
        Alignment = 1L << 8,
        BOTH = All,
        Cogo = Calculated,
        Compute = 1L << 11,
        ComputedFeature = Calculated,
        CrdDatasetFile = 1L << 13,
        DXF2D = 1L << 14,
        DXF3D = 1L << 15,
        Define = KeyIn,
        DefinedPoint = 1L << 17,
        EMS_SOURCE_TYPE_COGO = Calculated,
        Feature = 1L << 19,
        Field = Measured,
        Gnss = Measured,
        ImportFile = Imported,
        Intersection = Calculated,
        Jxl = 1L << 24,
        Line = 1L << 25,
        Manual = KeyIn,
        OFFICE = 1L << 27,
        ObservedRAW = Measured,
        RawImport = 1L << 29,
        RawStakeout = 1L << 30,
        RawSurvey = Measured,
        Stakeout = Stakeouted,
        Survey = Measured,
        TS = Measured,
        TotalStation = Measured,
        Xls = Imported,
        calcpt = Calculated,
        importpt = Imported,
        measpt = Measured,
        offsetpt = 1L << 40,
        remotept = 1L << 41,
    }

    /// <summary>
    /// Single-bit flags, e.g. RtkFixed|RTX = 80; All = 255 sets the first eight bits. The filter's
    /// names are the parser's values (Automatic and Autonomous are Auto, Dgnss Differential, Manual
    /// None); the ones it never reports take the bits above them.
    /// </summary>
    public enum SolutionType : int
    {
        None = 1,
        Auto = 2,
        FloatType = 4,
        Differential = 8,
        RtkFixed = 16,
        InternalGPS = 32,
        RTX = 64,
        SBAS = 128,
        All = 255,
        Automatic = Auto,
        Autonomous = Auto,
        Dgnss = Differential,
        LockUntilReproject = 1 << 11,
        Manual = None,
        Stopped = 1 << 13,
        Tilt = 1 << 14,
    }
}
