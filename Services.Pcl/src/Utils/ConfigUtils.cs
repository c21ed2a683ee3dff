/*
 * Defines shared string constants: configuration tag keys with the head and pattern tags built
 * from them, attribute key names for points, lines, arcs and transitions, and text values for
 * battery levels, road pillars and solution types. ConfigTags builds each head tag as a base tag
 * plus ConfigSeparator, with ConfigReplace in between for traverse and alignment. It builds each
 * pattern tag as a head plus ConfigPattern. These derived values depend on static fields being
 * initialized in textual order. The classes hold no state apart from these values.
 */
using System;

namespace Services.Pcl.Utils
{
    /// <summary>
    /// Configuration tag strings
    /// </summary>
    public static class ConfigTags
    {
        /// <summary>
        /// Base keys all begin with "atom_". The head tags below are built from Job, Road,
        /// CrossSection, Setting, the two receiver configs, ReceiverDevice, Traverse, StationSetup
        /// and Alignment.
        /// </summary>
        public static readonly String GnssInstrumentSerie = "atom_gnss_instrument_serie";
        public static readonly String OpticalInstrumentSerie = "atom_optical_instrument_serie";
        public static readonly String Job = "atom_job";
        public static readonly String Road = "atom_road";
        public static readonly String Alignment = "atom_alignment";
        public static readonly String CrossSection = "atom_cross_section";
        public static readonly String JobLastOpened = "atom_job_last_opened";
        public static readonly String Setting = "atom_setting";
        public static readonly String ReceiverRoverConfig = "atom_receiver_rover_config";
        /// <summary>
        /// "atom_receiver_rover_config_default" starts with the text of ReceiverRoverConfig but not
        /// with ReceiverRoverConfigHead "atom_receiver_rover_config:", so the separator keeps
        /// default keys from matching the head prefix. The base default key works the same way.
        /// </summary>
        public static readonly String ReceiverRoverConfigDefault = "atom_receiver_rover_config_default";
        public static readonly String ReceiverBaseConfig = "atom_receiver_base_config";
        public static readonly String ReceiverBaseConfigDefault = "atom_receiver_base_config_default";
        public static readonly String ReceiverDevice = "atom_receiver_device";
        public static readonly String ReceiverSelectedDevice = "atom_receiver_selected_device";
        public static readonly String PdopMask = "atom_pdop_mask";
        public static readonly String Antenna = "atom_antenna";
        public static readonly String VersionCheck = "atom_version_check";
        public static readonly string AgreementCheck = "atom_agreement_check";
        public static readonly String Language = "atom_language";
        public static readonly String VersionNoSaved = "atom_version_no_saved";
        public static readonly String CoordinateSystemEncryption = "atom_coordinate_system_encryption";
        public static readonly String StakeoutGuideType = "atom_stakeout_guide_type";
        public static readonly String Tryout = "atom_tryout";
        public static readonly String StaticSurveyReport = "atom_static_survey_report";
        public static readonly String StopAndGoSurveyReport = "atom_stop_and_go_survey_report";
        public static readonly String ImportCustomizeTemplate = "atom_import_customize_template";
        public static readonly String ExportCustomizeTemplate = "atom_exprot_customize_template";
        /// <summary>
        /// The optical variants add "_optical" to the end of the matching template keys.
        /// </summary>
        public static readonly String ImportCustomizeTemplateOptical = "atom_import_customize_template_optical";
        public static readonly String ExportCustomizeTemplateOptical = "atom_exprot_customize_template_optical";
        public static readonly String MapSettings = "atom_map_settings";
        public static readonly String InstrumentType = "atom_instrument_type";
        public static readonly String OpticalTarget = "atom_optical_target";
        public static readonly String MeasureRoundsSettings = "atom_measure_rounds_settings";
        public static readonly string Traverse = "atom_traverse";
        public static readonly string TraverseSettings = "atom_traverse_settings";


        public static readonly string OpticalSurveySettings = "atom_optical_survey_settings";

        public static readonly string StationSetup = "atom_station_setup";

        public static readonly String OpticalLicenseDate = "atom_optical_license_date";

        /// <summary>
        /// Declared before every head tag because static readonly fields initialize in textual
        /// order. If it were moved below a head, that head would be built while this field is still
        /// null, and C# concatenation treats null as empty, so JobConfigHead would become
        /// "atom_job".
        /// </summary>
        public static readonly String ConfigSeparator = ":";

        /// <summary>
        /// Appended to a head tag to form its pattern. For example, "atom_job:" + "%" gives
        /// "atom_job:%".
        /// </summary>
        public static readonly String ConfigPattern = "%";

        /// <summary>
        /// Only TraverseHead and AlignmentHead insert this between the base tag and the separator.
        /// The marker stays literally in those values, because nothing in this class substitutes
        /// it.
        /// </summary>
        public static readonly String ConfigReplace = "XXX";

        #region HeadTag 

        /// <summary>
        /// Each head is a base tag plus ConfigSeparator, for example "atom_job:". The Road and
        /// CrossSection heads have no pattern counterpart in the region below.
        /// </summary>
        public static readonly String JobConfigHead = Job + ConfigSeparator;

        public static readonly String RoadConfigHead = Road + ConfigSeparator;

        public static readonly String CrossSectionConfigHead = CrossSection + ConfigSeparator;

        public static readonly String SettingConfigHead = Setting + ConfigSeparator;

        public static readonly String ReceiverRoverConfigHead = ReceiverRoverConfig + ConfigSeparator;

        public static readonly String ReceiverBaseConfigHead = ReceiverBaseConfig + ConfigSeparator;

        public static readonly String ReceiverDeviceHead = ReceiverDevice + ConfigSeparator;

        /// <summary>
        /// "atom_traverse" + "XXX" + ":" gives "atom_traverseXXX:".
        /// </summary>
        public static readonly String TraverseHead = Traverse +ConfigReplace +ConfigSeparator;

        public static readonly string StatonSetupHead = StationSetup +ConfigSeparator;

        /// <summary>
        /// "atom_alignment" + "XXX" + ":" gives "atom_alignmentXXX:".
        /// </summary>
        public static readonly string AlignmentHead = Alignment +ConfigReplace + ConfigSeparator;


        #endregion

        #region HeadTagWithPattern

        /// <summary>
        /// Each pattern must stay below the head it reads. Moving it above that head would make it
        /// read null, which concatenates as empty, leaving just "%".
        /// </summary>
        public static readonly String JobPattern = JobConfigHead + ConfigPattern;

        public static readonly String SettingPattern = SettingConfigHead + ConfigPattern;

        public static readonly String ReceiverRoverPattern = ReceiverRoverConfigHead + ConfigPattern;

        public static readonly String ReceiverBasePattern = ReceiverBaseConfigHead + ConfigPattern;

        public static readonly String ReceiverDevicePattern = ReceiverDeviceHead + ConfigPattern;

        /// <summary>
        /// "atom_traverseXXX:" + "%" gives "atom_traverseXXX:%", so the marker is carried into the
        /// pattern.
        /// </summary>
        public static readonly String TraversePattern = TraverseHead + ConfigPattern;

        public static readonly string StationSetupPattern = StatonSetupHead + ConfigPattern;

        public static readonly string AlignmentPattern = AlignmentHead + ConfigPattern;

        #endregion

    }

    /// <summary>
    /// Attribute key names for a point. Some values differ from their member names, such as
    /// HPrecision "H_Precision", VPrecision "V_Precision" and SolutionType "Solution", so stored
    /// keys compare against the value text, not the member name.
    /// </summary>
    public static class PointAttribute
    {
        public static readonly String Name = "Name";
        public static readonly String Code = "Code";
        public static readonly String AntennaHeight = "AntennaHeight";
        public static readonly String HPrecision = "H_Precision";
        public static readonly String VPrecision = "V_Precision";
        public static readonly String PDOP = "PDOP";
        public static readonly String SolutionType = "Solution";
        public static readonly String Azimuth = "Azimuth";
        /// <summary>
        /// These three keys share the dotted "ECEFDeltas." prefix and differ only in the component
        /// after the dot.
        /// </summary>
        public static readonly String ECEFDeltas_DeltaX = "ECEFDeltas.DeltaX";
        public static readonly String ECEFDeltas_DeltaY = "ECEFDeltas.DeltaY";
        public static readonly String ECEFDeltas_DeltaZ = "ECEFDeltas.DeltaZ";
        public static readonly String OffsetNorth = "OffsetNorth";
        public static readonly String OffsetEast = "OffsetEast";
        public static readonly String OffsetUp = "OffsetUp";
        public static readonly String ReferenceFrame = "ReferenceFrame";
        public static readonly String ReferenceSystemEpoch = "ReferenceSystemEpoch";
        public static readonly String ReferenceSystemTectonicPlate = "ReferenceSystemTectonicPlate";
        public static readonly String RTXPositionType = "RTXPositionType";
        public static readonly String LatitudeRTX = "LatitudeRTX";
        public static readonly String LongitudeRTX = "LongitudeRTX";
        public static readonly String HeightRTX = "HeightRTX";
        /// <summary>
        /// Start and end timestamps are separate keys, so each is stored and read on its own.
        /// </summary>
        public static readonly String TimeStampStart = "TimeStampStart";
        public static readonly String TimeStampEnd = "TimeStampEnd";
        public static readonly String PointCreationType = "PointCreationType";
        public static readonly String NumberOfPositionsUsed = "NumberOfPositionsUsed";
        public static readonly String FaceType = "FaceType";
        public static readonly String LeftRightOffset = "LeftRightOffset";
        public static readonly String InOutOffset = "InOutOffset";
        public static readonly String DownUpOffset = "DownUpOffset";
        public static readonly String OffsetAzimuth = "OffsetAzimuth";
        public static readonly String OffsetHD = "OffsetHD";
        public static readonly String OffsetVD = "OffsetVD";
        public static readonly String SourcePoint = "SourcePoint";
        public static readonly String ReceiverRecordName = "ReceiverRecordName";
        public static readonly String AntennaRecordName = "AntennaRecordName";
        public static readonly String BaseAntennaRecordName = "BaseAntennaRecordName";
        public static readonly String ReferenceStationRecordName = "ReferenceStationRecordName";
        public static readonly String TotalStationRecordName = "TotalStationRecordName";
        public static readonly String StationRecordName = "StationRecordName";
        public static readonly String TargetRecordName = "TargetRecordName";
        /// <summary>
        /// Each of these short keys has the same text as its member name.
        /// </summary>
        public static readonly String HA = "HA";
        public static readonly String VA = "VA";
        public static readonly String SD = "SD";
        public static readonly String InstrumentHeight = "InstrumentHeight";
        public static readonly String TargetHeight = "TargetHeight";
        public static readonly String ScaleFactor = "ScaleFactor";
        public static readonly String StationName = "StationName";
        public static readonly String StationNorth = "StationNorth";
        public static readonly String StationEast = "StationEast";
        public static readonly String StationElevation = "StationElevation";
        public static readonly String DateTime = "DateTime";
        public static readonly String SuiteName = "SuiteName";
    }

    /// <summary>
    /// Name, Code, StartPoint, Interval and StartStation have the same text here as in ArcAttribute
    /// and TransitionAttribute. A key read through one class therefore compares equal to the same
    /// key from another.
    /// </summary>
    public static class LineAttribute
    {
        public static readonly String Name = "Name";

        public static readonly String Code = "Code";

        public static readonly String StartPoint = "StartPoint";

        public static readonly String EndPoint = "EndPoint";

        public static readonly String Interval = "Interval";

        public static readonly String Length = "Length";

        public static readonly String Azimuth = "Azimuth";

        public static readonly String StartStation = "StartStation";
    }

    /// <summary>
    /// Adds CenterPoint, ArcPoint, ArcType, ArcDirection and ArcCenterLiesAtChord to the keys it
    /// shares with LineAttribute, including EndPoint and Length.
    /// </summary>
    public static class ArcAttribute
    {
        public static readonly String Name = "Name";

        public static readonly String Code = "Code";

        public static readonly String StartPoint = "StartPoint";

        public static readonly String EndPoint = "EndPoint";

        public static readonly String CenterPoint = "CenterPoint";

        public static readonly String ArcPoint = "ArcPoint";

        public static readonly String ArcType = "ArcType";

        public static readonly String ArcDirection = "ArcDirection";

        public static readonly String ArcCenterLiesAtChord = "ArcCenterLiesAtChord";

        public static readonly String Interval = "Interval";

        public static readonly String StartStation = "StartStation";

        public static readonly String Length = "Length";
    }
    /// <summary>
    /// Holds five keys, without the EndPoint and Length keys that lines and arcs have.
    /// </summary>
    public static class TransitionAttribute
    {
        public static readonly String Name = "Name";

        public static readonly String Code = "Code";

        public static readonly String StartPoint = "StartPoint";

        public static readonly String Interval = "Interval";

        public static readonly String StartStation = "StartStation";
    }
    /// <summary>
    /// These fields are plain static strings, not readonly, so any assignment at run time changes
    /// the value every reader sees. The empty constructor gives instances no state of their own.
    /// </summary>
    public class BatteryLevelStr
    {
        public BatteryLevelStr()
        {
        }
         /// <summary>
         /// Matching uses the value "Unknown", not the member's name.
         /// </summary>
         public static string unknow ="Unknown";
         public static string ok = "OK";
         public static string low = "Low";
         public static string critical = "Critical";
    }
    /// <summary>
    /// Like BatteryLevelStr, this class holds static, reassignable strings and an empty
    /// constructor. Its values are PascalCase words.
    /// </summary>
    public class RoadPillarName
    {
        public RoadPillarName()
        {
        }
        public static string centralPillar = "CentralPillar";
        public static string leftPillar = "LeftPillar";
        public static string RightPillar = "RightPillar";
    }

    /// <summary>
    /// Default string equality is ordinal and case-sensitive, so "Fix" would not equal rtkFixed's
    /// "fix".
    /// </summary>
    public class SolutionTypeStr
    {
        public SolutionTypeStr()
        { 
        
        }
         public  static string auto ="auto";
         public static string floatType="float";
         /// <summary>
         /// Several values are shorter than their member names: differential is "dif", rtkFixed is
         /// "fix" and hdRtk is "hd".
         /// </summary>
         public static string differential="dif";
         public static string dgps="dgps";
         public static string rtkFixed="fix";
         public static string hdRtk="hd";
         public static string internalGPS="internalgps";
         public static string rtx="rtx";
         public static string sbas="sbas";
        


    }
}
