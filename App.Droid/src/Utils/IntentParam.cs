/*
 * Defines the payload classes passed between activities. Each ...Param class derives from
 * ActivityNavParam and holds only public fields or auto-properties, which a caller fills before
 * navigating and the target activity reads. There is no logic or validation here. Unset members
 * keep their default values (null references, zero numbers, false flags and the zero value of each
 * enum), so a receiving activity has to handle those. A few plain classes (MapMeasureConfig,
 * HorizontalAdjustmentNav, VerticalAdjustmentNav and NavResidualRms) are not navigation params on
 * their own but are carried inside others such as MapParam, CalcResultParam and ResidualRMSParam.
 */
using System.Collections.Generic;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Definition;
using Services.Pcl.Roads;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Lsi;


namespace App.Droid.Utils
{
    //Job
    public class JobParam : ActivityNavParam
    {
        /// <summary>
        /// An unset operationType carries the enum's zero value, not "no operation", so a receiver
        /// cannot tell it apart from an explicit choice of that member.
        /// </summary>
        public JobOperationType operationType;
    }

    //CoordinateSystem
    public class CoordSysParam : ActivityNavParam
    {
        public CoordSysPoco coordSysPoco;
        public string datum;
    }

    //Data
    public class ImportExportCustomizationParam : ActivityNavParam
    {
        public ImportExport importExport;
        public List<string> template;
    }

    //Define
    public class ViewDefinePointsParam : ActivityNavParam
    {
        /// <summary>
        /// The list and the localCoor name are separate references; nothing here ties one to the
        /// other or checks that either is set.
        /// </summary>
        public List<PointPoco> points;
        public NamePoco localCoor;
    }

    //Points
    public class ViewPointsParam : ActivityNavParam
    {
        /// <summary>
        /// The viewPointsType value is the only member that is not a reference; jobPoco and
        /// dxfConfiguration are null unless the caller sets them.
        /// </summary>
        public ViewPointsType viewPointsType;
        public NamePoco jobPoco;
        public DxfConfiguration dxfConfiguration;
    }

    //Roveer&Base
    public class RoverBaseConfigParam : ActivityNavParam
    {
        public BaseRover roverBaseType;
        public ViewRoverConfigurationsType viewRoverConfigurationsType;
    }

    //Lines
    public class ViewLinesParam : ActivityNavParam
    {
        public ViewLinesType viewLinesType;
        public NamePoco jobPoco;
    }

    //Arcs
    public class ViewArcsParam : ActivityNavParam
    {
        public ViewArcsType viewArcsType;
        public NamePoco jobPoco;
    }

    //Transeitions
    public class ViewTransitionsParam : ActivityNavParam
    {
        public ViewTransitionsType viewTransitionsType;
        public NamePoco jobPoco;
    }

    //Traverses list
    public class ViewTraversesParam : ActivityNavParam
    {
        public NamePoco jobPoco;
        public ViewTraversesType viewTraversesType;
    }

    //Alignments list
    public class ViewAlignmentsParam : ActivityNavParam
    {
        public NamePoco jobPoco;
        public ViewAlignmentsType viewAlignmentsType;
    }

    //Traverses detail
    public class ViewTraverseDetailParam : ActivityNavParam
    {
        public NamePoco jobPoco;
        public ViewTraverseDetailType viewTraverseDetailType;
    }

    //Strings
    public class ViewRoadsParam : ActivityNavParam
    {
        public ViewRoadsType viewRoadsType;
    }

    //Cross Sections
    public class ViewCrossSectionsParam : ActivityNavParam
    {
        public ViewCrossSectionsType viewCrossSectionsType;
    }

    //Preview layer
    public class PreviewPointsParam : ActivityNavParam
    { 
        /// <summary>
        /// An unset layerId is 0, so a receiver cannot tell "not set" from layer 0.
        /// </summary>
        public int layerId;
    }

    //Map
    public class MapParam : ActivityNavParam
    {
        /// <summary>
        /// MapParam bundles several optional payloads; any of centerPoint, elements,
        /// dxfConfiguration, measureConfig and surveyGnssParam may be null, and DoSurvey defaults
        /// to false.
        /// </summary>
        public PointPoco centerPoint;
        public MapOperationType operationType;
        public List<AlignmentHorizontalElement> elements;
        public DxfConfiguration dxfConfiguration;
        public MapMeasureConfig measureConfig;
        /// <summary>
        /// This holds a whole SurveyGnssParam nested inside the map payload, while the same class
        /// is also used on its own as a navigation param.
        /// </summary>
        public SurveyGnssParam surveyGnssParam;
        public bool DoSurvey;
    }

    //Map Measure Config
    public class MapMeasureConfig
    {
        /// <summary>
        /// MapMeasureConfig is not an ActivityNavParam and only travels inside
        /// MapParam.measureConfig. Its numeric members default to 0 and isContinuousTime to false.
        /// </summary>
        public string ptName;
        public string ptCode;
        public int epoches;
        public int timeInterval;
        public double distanceInterval;
        public bool isContinuousTime;
    }

    //GNSS Survey
    public class SurveyGnssParam : ActivityNavParam
    {
        public SurveyGnssType surveyType;
        public SurveyPurpose purpose;
    }

    //Optical Survey
    public class SurveyOpticalParam : ActivityNavParam
    {
        public SurveyOpticalType surveyType;
        public SurveyPurpose purpose;
    }

    public class MeasureRoundsSettingsParam : ActivityNavParam
    {
        public bool IsOn;
    }

    public class MeasureRoundsResultParam : ActivityNavParam
    {
        public ViewMeasureRoundsResultType ViewMeasureRoundsResultType;
        /// <summary>
        /// The list is handed over by reference. MeasureRoundsDatas and TraversePoint are null
        /// unless the caller fills them.
        /// </summary>
        public List<MeasureRoundsData> MeasureRoundsDatas;
        public TraversePoint TraversePoint;
    }

    public class TraverseSettingsParam : ActivityNavParam
    {
        public bool IsOn;
    }

    public class PointParam : ActivityNavParam
    {
        /// <summary>
        /// PointParam mixes an int index and three enums, all defaulting to 0, with a jobPoco that
        /// defaults to null.
        /// </summary>
        public int index;
        public FeatureFlag flag;
        public FeatureSourceType sourceType;
        public SolutionType solutionType;
        public JobPoco jobPoco;
    }

    public class CogoCalcPointParam : ActivityNavParam
    {
        public CalcPointType calcPointType;
    }

    public class CogoCalcDistanceAzimuthParam : ActivityNavParam
    {
        public CalcDistanceAzimuthType calcDistanceAzimuthType;
    }

    public class CogoCalcAreaPerimeterParam : ActivityNavParam
    {
        public CalcAreaPerimeterType calcAreaPerimeterType;
    }

    public class CalcPointPairParam : ActivityNavParam
    {
        /// <summary>
        /// calcType is a free string with no fixed set of values enforced here, so sender and
        /// receiver have to agree on its spelling.
        /// </summary>
        public string calcType;
    }

    public class CalcResultParam : ActivityNavParam
    {
        /// <summary>
        /// CalcResultParam's first three members use the plain Nav classes below; each is null
        /// unless the sender builds one.
        /// </summary>
        public NavResidualRms ResidualRms;
        public HorizontalAdjustmentNav horizontalAdjust;
        public VerticalAdjustmentNav verticalAdjust;
        public Datum datum;
        /// <summary>
        /// calcType is a string as in CalcPointPairParam; nothing here checks that the two hold
        /// matching values.
        /// </summary>
        public string calcType;
    }

    /// <summary>
    /// HorizontalAdjustmentNav is a plain property bag with no behaviour; all doubles start at 0
    /// and Type at its enum's zero value.
    /// </summary>
    public class HorizontalAdjustmentNav
    {
        public double OriginEast
        {
            get;
            set;
        }

        public double OriginNorth
        {
            get;
            set;
        }

        public double Rotation
        {
            get;
            set;
        }

        public double ScaleFactor
        {
            get;
            set;
        }

        public double TranslationEast
        {
            get;
            set;
        }

        public double TranslationNorth
        {
            get;
            set;
        }

        public HorizontalAdjustmentTypes Type
        {
            get;
            set;
        }
    }

    /// <summary>
    /// VerticalAdjustmentNav is a plain property bag shaped like HorizontalAdjustmentNav; every
    /// member starts at its default until the sender sets it.
    /// </summary>
    public class VerticalAdjustmentNav
    {
        public double Constant
        {
            get;
            set;
        }

        public double OriginEast
        {
            get;
            set;
        }

        public double OriginNorth
        {
            get;
            set;
        }

        public double SlopeEast
        {
            get;
            set;
        }

        public double SlopeNorth
        {
            get;
            set;
        }

        public VerticalAdjustmentTypes Type
        {
            get;
            set;
        }
    }

    public class ResidualRMSParam : ActivityNavParam
    {
        public ResidualRMSType residualRmsType;
        /// <summary>
        /// The same NavResidualRms class is also reachable through CalcResultParam.ResidualRms.
        /// </summary>
        public NavResidualRms residualRms;
    }

    public class NewDeviceParam : ActivityNavParam
    {
        public InstrumentConnectionType connectType;
        /// <summary>
        /// NewDeviceParam mixes a public field with an auto-property; both default (false for the
        /// flag) when unset.
        /// </summary>
        public bool IsReceiverBluetooth { get; set; }
    }

    public class ManageCrsListParam : ActivityNavParam
    {
        public CrsListOpenFrom from;
    }

    /// <summary>
    /// Reziduals is null until assigned, not an empty list; RMS starts at 0.
    /// </summary>
    public class NavResidualRms
    {
        public List<double> Reziduals
        {
            get;
            set;
        }

        public double RMS
        {
            get;
            set;
        }
    }

    public class RtkRtxParam : ActivityNavParam
    {
        public BaseRover baseRover;
        public RtkRtxPoco rtkRtxPoco;
    }

    public class DefineParam : ActivityNavParam
    {
        public PointPoco point;
    }

    public class SiteCalibrationParam : ActivityNavParam
    {
        /// <summary>
        /// An unset index here is 0, which is also a valid first position, so the sender has to set
        /// it explicitly.
        /// </summary>
        public int index;
    }

    public class DxfPropertiesParam : ActivityNavParam
    {
        public DxfConfiguration dxfConfiguration;
    }

    public class ImportDxfParam : ActivityNavParam
    {
        public bool isNeedResult;
    }

    public class DxfAdjustOrientationParam : ActivityNavParam
    {
        public DxfConfiguration dxfConfiguration;
    }

    public class TraversePointDetailParam : ActivityNavParam
    {
        /// <summary>
        /// An unset pointIndex is 0, the same as an explicit first position.
        /// </summary>
        public int pointIndex;
    }

    public class TraverseParam : ActivityNavParam
    {
        //Edit
        public int index;
    }

    public class TraverseNewParam : ActivityNavParam
    {
        /// <summary>
        /// The flag defaults to false when the caller does not set it.
        /// </summary>
        public bool fromDefine;
    }

    public class StationSetupParam : ActivityNavParam
    {
        public bool isNew;
    }

    public class OpticalSurveySettingsParam : ActivityNavParam
    {
        public bool isStakeout;
    }

    public class DefineLinesParam : ActivityNavParam
    {
        public LineType lineType;
    }

    public class LineStakeoutParam : ActivityNavParam
    {
        public LineType lineType;
    }

    public class AlignmentStakeoutParam : ActivityNavParam
    {
        public bool isRoad;
    }

    public class AlignmentDefineParam : ActivityNavParam
    {
        public AlignmentHorizontalDefineMethod method;
    }

    public class CalcStartStationParam : ActivityNavParam
    {
        public PointPoco point;
    }

    public class CrossSectionSurveyParam : ActivityNavParam
    {
        public NamePoco roadPoco;
        /// <summary>
        /// station defaults to 0.0 and isGnss to false when unset, so a missing value reads as
        /// station zero.
        /// </summary>
        public double station;
        public bool isGnss;
    }
}
