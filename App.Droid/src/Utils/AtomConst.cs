/*
 * Declares the enums shared across the Android screens: element kinds, survey and stakeout modes,
 * license results, list and map view modes and residual types. Some pin their numeric values
 * explicitly, while the rest take the default 0, 1, 2 sequence.
 */
namespace App.Droid.Utils
{
    public enum LineType
    {
        StraightLine,
        Arc,
        Transition
    }

    public enum AtomElementType
    {
        Point,
        Line,
        Arc,
        Transition,
        Alignment,
        Road,
    }

    /// <summary>
    /// Numbered from 1, so a default zero value matches none of the members.
    /// </summary>
    public enum SurveyGnssType
    {
        Point = 1,
        CtrlPoint = 2,
        Offset = 3,
        Continuous = 4,
        Static = 5,
        StopAndGo = 6
    }

    /// <summary>
    /// Also numbered from 1, so zero matches no member.
    /// </summary>
    public enum SurveyOpticalType
    {
        NewStationSetup = 1,
        LastStationSetup = 2,
        TopoPoint = 3,
        Offset = 4,
        MeasureRounds = 5
    }

    public enum SurveyPurpose
    {
        Gerneral,
        Select,
        SelectOverlapSurvey,
    }

    /// <summary>
    /// Uses 101 to 105, the same values as StakeoutGnssType, so a bare number does not tell the two
    /// apart.
    /// </summary>
    public enum StakeoutOpticalType
    {
        Point = 101,
        StraintLine = 102,
        Arc = 103,
        Transition = 104,
        Alignment = 105,
    }

    public enum StakeoutGnssType
    {
        Point = 101,
        StraintLine = 102,
        Arc = 103,
        Transition = 104,
        Alignment = 105,
    }

    /// <summary>
    /// Define is pinned to 0 and Measure follows as 1.
    /// </summary>
    public enum NewPointType
    {
        Define = 0,
        Measure
    }

    /// <summary>
    /// Only Ok is pinned to 0, and the errors follow as 1 to 8. Inserting a member in the middle
    /// renumbers every later one.
    /// </summary>
    public enum RetLicenseStatus
    {
        Ok = 0,
        Error_PopnAlreadyUsed,
        Error_PopnNotFound,
        Error_NetwrokException,
        Error_SaveLicenseFailed,
        Error_UnknowError,
        Error_TrialAlreadyUsed,
        Error_CheckLicFailed,
        Error_PopnInvaild,
    }

    public enum ViewPointsType
    {
        ViewOnlyActiveJob,
        ViewOnlySelectedJob,
        ViewAndSelect, //管理
        ViewAndSelectDxf, //DXF
        ViewFromStakeout, //stakeout
        ViewFromCOGO, //cogo
    }

    public enum ViewLinesType
    {
        ViewOnly,
        ViewAndSelect,
    }

    public enum ViewArcsType
    {
        ViewOnly,
        ViewAndSelect,
    }

    public enum ViewTransitionsType
    {
        ViewOnly,
        ViewAndSelect,
    }
    public enum ViewCrossSectionsType
    {
        ViewOnly,
        ViewAndSelect,
    }

    public enum ViewAlignmentsType
    {
        ViewOnly,
        ViewAndSelect,
    }

    public enum ViewRoadsType
    {
        ViewOnly,
        ViewAndSelect,
    }

    public enum ViewRoverConfigurationsType
    {
        ViewOnly,
        ViewAndSelect,
    }

    public enum ViewTraversesType
    {
        ViewOnly,
        ViewAndSelect,
    }

    public enum ResidualRMSType
    {
        PlaneTrans = 0,
        Constant,
        InclinedPlane,
    }

    public enum MapOperationType
    {
        /// <summary>
        /// 测量/Layer/预览DXF
        /// </summary>
        ViewAll = 0,
        /// <summary>
        /// 测量
        /// </summary>
        ViewGeometry,
        /// <summary>
        /// Layer
        /// </summary>
        ViewDxf,
        /// <summary>
        /// ViewRoad takes the value 3 from its position.
        /// </summary>
        ViewRoad,
        /// <summary>
        /// DXF-预览
        /// </summary>
        PreviewDxf,
        /// <summary>
        /// 原生-选择
        /// </summary>
        SelectGeometry,
        /// <summary>
        /// DXF-选择
        /// </summary>
        SelectDxf,
        /// <summary>
        /// 原生-选择-dxf同步
        /// </summary>
        SelectGeometryForDxfAdjust,
    }
}
