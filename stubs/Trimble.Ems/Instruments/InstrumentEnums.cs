// Stand-in of the vendor SDK (instruments): the states, kinds and modes that GNSS receivers, total stations
// and their links report. Names spelt two ways by the code are the same value.
namespace Trimble.Ems.Definition
{
    public enum InstrumentStatus
    {
        None = 0,
        Disconnected = 1,
        DISCONNECTED = Disconnected,
        InstrumentDiscovered = 2,
        InstrumentAdded = 3,
        Connected = 4,
        TOTAL_STATION_CONNECTED = Connected,
        InstrumentInfoReady = 5,
        Ready = 6,
        InstrumentReady = Ready,
        TOTAL_STATION_READY = Ready,
        StatusReceiver = Ready,
        InstrumentNoGNSS = 7,
        InstrumentUnLink = 8,
        Shutdown = 9,
        Aligned = 10,
        Running = 11,
        Stopped = 12,
        Streaming = 13,
        StatusReceiverChanged = 14,
        StatusReceiverKinematic = 15,
    }

    public enum BatteryState
    {
        NA = 0,
        Normal = 1,
        BatteryHealthy = Normal,
        Charging = 2,
        LowBattery = 3,
        Empty = 4,
        Abnormal = 5,
        NotDetected = 6,
        FullyRadio = 7,
        RadioBattery = 8,
    }

    public enum PowerSourceType
    {
        Internal = 0,
        InternalBattery = Internal,
        Battery = Internal,
        PS_BATTERY = Internal,
        External = 1,
        Ac = External,
        PS_EXTERNAL = External,
    }

    /// <summary>Whether the receiver runs an RTK survey, as a base or as a rover.</summary>
    public enum GnssSurveyState
    {
        None = 0,
        InSurvey = 1,
        GnssSurveyActive = InSurvey,
    }

    public enum SurveyType
    {
        ConventionalStaticSvr = 0,
        StaticSurvey = ConventionalStaticSvr,
        StaticPost = ConventionalStaticSvr,
        PostProcesStaticSurvey = ConventionalStaticSvr,
        StaticRover = 1,
        ConventionalStopAndGo = 2,
        StopAndGo = ConventionalStopAndGo,
        StopAndGoSurvey = ConventionalStopAndGo,
    }

    public enum CorrectionDataSourceType
    {
        NotSet = 0,
        RtkRadio,
        RtkNetwork,
        RtkBluetooth,
        RtkDirectIP,
        RtkDirectNetwork,
        RtkInternalMsg,
        RtkExternalMsg,
        RtcmMsg,
        Cmr_GPS,
        TCP,
        Tsc3Rtk,
        Tsc3Rtx,
        RtxMsg,
        RtxCMR,
        RtxTrimSvee,
        RtxData,
        RTXDataFromKnownStream,
        IpBase,
        OwnNetwork,
        Hybrid,
        InternalReceiverBluetooth,
        ExternalReceiverBluetooth,
    }

    /// <summary>The link corrections travel by; the UseXxx and ConnectedOverXxx names are a base's links.</summary>
    public enum LinkParameterType
    {
        Radio = 0,
        Internal_Radio = Radio,
        UHF_SLAVE = Radio,
        External = 1,
        External_Radio = External,
        RS232 = External,
        GSM = 2,
        Cell_30rtk = GSM,
        Network = 3,
        TCPIP = Network,
        BLUETOOTH = 4,
        BSI = 5,
        TSIP = 6,
        INTERNAL_GNSS = 7,
        VIRTUAL_BASE = 8,
        XNET = 9,
        XNET_DUAL_ANTENNA = 10,
        UseInternalRadio = 11,
        UseExternalRadio = 12,
        ConnectedOverCell = 13,
        ConnectedOverInternet = 14,
    }

    public enum FaceType
    {
        Unknown = 0,
        Face0 = Unknown,
        Face1 = 1,
        FaceLeft = Face1,
        Normal = Face1,
        FACE_II_1 = Face1,
        Face2 = 2,
        FaceRight = Face2,
        Reverse = Face2,
        // The app's two-face measuring takes FACE_II_1 as the first face (face 1) and FACE_I_1 as the second.
        FACE_I_1 = Face2,
        Both = 3,
        FULL_FACE = Both,
    }

    public enum MeasurementType
    {
        Normal = 0,
        Measure = Normal,
        Measurement = Normal,
        SingleMeasurement = Normal,
        PointMeasurement = Normal,
        Distance = Normal,
        AngleOnly = 1,
        Angle = AngleOnly,
        OnlyOpticalLine = AngleOnly,
        Auto = 2,
        F1F2 = 3,
        TBC = 4,
        TwoD = 5,
        // A raw observation, handed on without reduction: a kind of its own.
        OBSERVATION = 6,
    }

    public enum ReferenceFrameRtx
    {
        Unknown = 0,
        ITRF = 1,
        ITRF2020 = 2,
        ITRF_Calibrated = 3,
    }
}
