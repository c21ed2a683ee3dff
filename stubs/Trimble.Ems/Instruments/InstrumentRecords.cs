// Stand-in of the vendor SDK (instruments): the records of an instrument set-up that a job keeps with its
// points - the GNSS antenna, the total station's station and the target. Plain data.
using System;
using System.Collections.Generic;

namespace Trimble.Ems.Cross
{
    /// <summary>A GNSS antenna set-up: heights and offsets in metres.</summary>
    public class AntennaRecord
    {
        public string ReceiverSerialNumber { get; set; }
        public string AntennaType { get; set; }
        public string AntennaSerialNumber { get; set; }
        public string AntennaNumber { get; set; }
        public string AntennaMeasurementMethod { get; set; }
        public string AntennaMethod { get; set; }
        public double AntennaTapeAdjustment { get; set; }
        public double AntennaHorizontalOffset { get; set; }
        public double AntennaVerticalOffset { get; set; }
        public double MeasureHeight { get; set; }
        public string MeasurementType { get; set; }
        public double? ReducedHeight { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}

namespace Trimble.Ems.Bsi.Sensors
{
    /// <summary>Names the receiver gives its ways of measuring.</summary>
    public static class ReceiverServiceMethod
    {
        public const string CAI_DEFAULT_ANTENNA_RAW_OUTPUT = "AntennaPhaseCenter";
    }

    /// <summary>Ways of measuring the antenna height that a set-up record names.</summary>
    public static class MeasureTypeString
    {
        public const string RAW = "RAW";
    }
}

namespace Trimble.Ems.Definition
{
    /// <summary>How a target height was measured (metres).</summary>
    public class RawTargetHeight
    {
        public string MeasurementMethod { get; set; }
        public double MeasuredHeight { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
    }

    /// <summary>A total station target: prism constant and height in metres.</summary>
    public class TargetRecord
    {
        public string TotalStationSerialNumber { get; set; }
        public string PrismType { get; set; }
        public double PrismConstant { get; set; }
        public double TargetHeight { get; set; }
        public RawTargetHeight RawTargetHeight { get; set; }
        public DateTime TimeStamp { get; set; }
    }

    /// <summary>A backsight observed in a resection: circle readings in degrees, distance in metres.</summary>
    public class StationRecordResectionPoint
    {
        public string BacksightName { get; set; }
        public string BacksightCode { get; set; }
        public string SurveyMethod { get; set; }
        public double HorizontalCircle { get; set; }
        public double VerticalCircle { get; set; }
        public double SlopDistance { get; set; }
        public string TargetRecordName { get; set; }
    }

    /// <summary>A total station set-up: the station, its corrections and the backsight observed from it.</summary>
    public class StationRecord
    {
        public string TotalStationSerialNumber { get; set; }
        public string StationName { get; set; }
        public string StationCode { get; set; }
        public string StationType { get; set; }
        /// <summary>The set-up kind as the app names it.</summary>
        public object StationSetupType { get; set; }
        public double TheodoliteHeight { get; set; }
        public double Pressure { get; set; }
        public string PressureInputMethod { get; set; }
        public double Temperature { get; set; }
        public double PPM { get; set; }
        public bool ApplyPPMToRawDistances { get; set; }
        public bool ApplyEarthCurvatureCorrection { get; set; }
        public bool ApplyRefractionCorrection { get; set; }
        public double RefractionCoefficient { get; set; }
        public double ScaleFactor { get; set; }
        public string ScaleType { get; set; }
        public double ScaleFactorStandardError { get; set; }
        public string Method { get; set; }
        public string SurveyMethod { get; set; }
        public int NumberOfBacksightPoints { get; set; }
        public int NumberOfBacksightMeasurements { get; set; }
        public string BacksightName { get; set; }
        public string BacksightCode { get; set; }
        public double Azimuth { get; set; }
        public string AzimuthType { get; set; }
        public double Face1HorizontalCircle { get; set; }
        public double HorizontalCircle { get; set; }
        public double VerticalCircle { get; set; }
        public double SlopDistance { get; set; }
        public FaceType FaceType { get; set; }
        public string TargetRecordName { get; set; }
        public List<StationRecordResectionPoint> StationRecordResectionPoints { get; set; }
    }
}
