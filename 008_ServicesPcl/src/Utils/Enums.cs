namespace Services.Pcl.Utils
{
    public enum FaceOrderSurvey { F1Only, F1F2 }

    public enum FaceOrderMeasureRounds { F1Only, F1AllF2All, F1F2All }

    public enum RtkNetworkProtocolType { Ntrip, DirectIP }

    public enum RtxType { Satellite, IP }

    public enum ImportExportData { Point_Txt, Point_Csv, Map, Shp, Setting, Dxf }

    public enum ObervationOrder { First123Then123, First123Then321 }

    public enum InstrumentSeries { None, SP, SPS585, SPS985, SPS985L, R2, TotalStationNikon }

    public enum StationSetupType { KnownPoint, KnownAzimuth, Resection }

    public enum TurnAngleType { LeftAngle, RightAngle }

    public enum TraverseType { OpenTraverse, ConnectingTraverse, ClosedTraverse }

    public enum ViewMeasureRoundsResultType { MeasureRounds, Traverse }


    public enum OpticalStakeoutPerspective { FromStation, FromPrism }

    public enum OpticalPointType { Station, Backsight, Foresight }

    public enum RoadPileType { CenterLine, LeftEdge, RightEdge, CustomizeOffset }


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
    }

    public enum StakeoutGuideType { NorthwardEastward, ForwardLeftward }

    /// <summary>
    /// Single-bit values combine as flags, e.g. Measured|KeyIn = 10; All = 255 covers every defined
    /// bit.
    /// </summary>
    public enum FeatureSourceType : short
    {
        None = 1,
        Measured = 2,
        Stakeouted = 4,
        KeyIn = 8,
        Calculated = 16,
        Imported = 32,
        DXF = 64,
        All = 255,
    }

    /// <summary>
    /// Single-bit flags, e.g. RtkFixed|RTX = 80; All = 255 sets all eight bits, which is the whole
    /// low byte of the short.
    /// </summary>
    public enum SolutionType : short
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
    }
}
