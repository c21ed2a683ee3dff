namespace Services.Pcl.Poco
{
    using System;
    using System.Linq;

    using global::Services.Pcl.Utils;

    using Trimble.Ems.Definition;

    using global::Utils.Pcl;

    /// <summary>
    /// A measured or stored point with the raw and corrected values of GNSS and optical
    /// observations; a new point defaults to geodetic coordinates.
    /// </summary>
    public class PointPoco : GeometryPointPoco
    {
        public PointPoco()
        {
            CoordinateType = CoordinateType.Geodetic;
        }

        /// <summary>
        /// Horizontal and vertical precision of the fix, compared with the limits in the Precision
        /// settings.
        /// </summary>
        public double HPrecision { get; set; }
        public double VPrecision { get; set; }
        public double PDOP { get; set; }
        /// <summary>
        /// Where the point came from; SolutionType holds the receiver solution as text.
        /// </summary>
        public FeatureSourceType SourceType { get; set; }
        public String SolutionType { get; set; }

        /// <summary>
        /// total antenna height for GP
        /// </summary>
        public double AntennaHeight { get; set; }

        /// <summary>
        /// the ORIGINAL longitude of this point
        /// </summary>
        public double LongitudeOriginal { get; set; }

        /// <summary>
        /// the ORIGINAL latitude of this point
        /// </summary>
        public double LatitudeOriginal { get; set; }

        /// <summary>
        /// the ORIGINAL height of this point
        /// </summary>
        public double HeightOriginal { get; set; }

        /// <summary>
        /// the longitude of this point after the RTX correction
        /// </summary>
        public double LongitudeRTX { get; set; }

        /// <summary>
        /// the latitude of this point after the RTX correction
        /// </summary>
        public double LatitudeRTX { get; set; }

        /// <summary>
        /// the height of this point after the RTX correction
        /// </summary>
        public double HeightRTX { get; set; }

        /// <summary>
        /// the horizontal rotation angle from north(clockwise is positive) for optical instrument, 
        /// the radian value is degree angle from NorthAxis of instrument in deg :min:sec,
        /// Here will be the source angle related Static Calc Report: 2015-6-26_13-34-32.pdf
        /// </summary>
        public double HA { get; set; }

        /// <summary>
        /// the VERTICAL Angle (this is an angle from zenith, so 90 equals to horizontal line) for optical instrument,
        /// the radian value is degree angle from Zenith which is perpendicular to instrument axis in deg :min:sec,
        /// Here will be the source angle related Static Calc Report: 2015-6-26_13-34-32.pdf
        /// </summary>
        public double VA { get; set; }

        /// <summary>
        /// use to measure SD for optical instrument,
        /// since slope distance originally derived from meter there, we use double here not Meter.
        /// Here will be the source angle related Static Calc Report: 2015-6-26_13-34-32.pdf
        /// </summary>
        public double SD { get; set; }

        /// <summary>
        /// horizontal distance or called master distance
        /// </summary>
        public double HD { get; set; }

        /// <summary>
        /// vertical distance or called height difference
        /// </summary>
        public double VD { get; set; }

        /// <summary>
        /// VA after Alignment (corrections, scale factor, misclosure angle, refraction factor, sun position)
        /// </summary>
        public double VAFinal { get; set; }

        /// <summary>
        /// SD after Alignment (corrections, scale factor, misclosure angle, refraction factor, sun position)
        /// </summary>
        public double SDFinal { get; set; }

        /// <summary>
        /// HD after Alignment (corrections, scale factor, misclosure angle, refraction factor, sun position)
        /// </summary>
        public double HDFinal { get; set; }

        /// <summary>
        /// VD after Alignment (corrections, scale factor, misclosure angle, refraction factor, sun position)
        /// </summary>
        public double VDFinal { get; set; }

        /// <summary>
        /// the height distance between instrument and survey(ground) point
        /// </summary>
        public double InstrumentHeight { get; set; }

        /// <summary>
        /// the height distance between target prism and survey(ground) point
        /// </summary>
        public double TargetHeight { get; set; }

        /// <summary>
        /// Combine scale factor for GNSS.
        /// </summary>
        public double CombineScaleFactor { get; set; }

        /// <summary>
        /// The measurement method to get this point.
        /// </summary>
        public MeasurementType MeasurementType { get; set; }

        /// <summary>
        /// Precision in Horizontal Angle.
        /// </summary>
        public double HAPrecision { get; set; }

        /// <summary>
        /// Precision of the Vertical Angle.
        /// </summary>
        public double VAPrecision { get; set; }

        /// <summary>
        /// Precision of Slope Distance.
        /// </summary>
        public double SDPrecision { get; set; }


        /// <summary>
        /// Gets set by the Static Session record when imported
        /// </summary>
        public String StationName { get; set; }

        /// <summary>
        /// Gets set by the Static Session record when imported
        /// </summary>
        public double StationNorth { get; set; }
        /// <summary>
        /// Station position from the imported static session, next to StationNorth.
        /// </summary>
        public double StationEast { get; set; }

        public double StationElevation { get; set; }
        /// <summary>
        /// Azimuth recorded with the point, separate from the horizontal angle HA.
        /// </summary>
        public double Azimuth { get; set; }

        /// <summary>
        /// in second
        /// </summary>
        public double CorrectionAge { get; set; }

        /// <summary>
        /// Earth-centred deltas of the measurement.
        /// </summary>
        public ECEFDeltas ECEFDeltas { get; set; }

        /// <summary>
        /// Offsets applied to the measured position in north, east and up directions.
        /// </summary>
        public double OffsetNorth { get; set; }

        public double OffsetEast { get; set; }

        public double OffsetUp { get; set; }
        /// <summary>
        /// Defaults to an empty string instead of null, so it can be written out as a column
        /// without a check.
        /// </summary>
        public string SuiteName { get; set; } = string.Empty;
        /// <summary>
        /// Epoch, frame and plate of the reference system behind the RTX-corrected coordinates.
        /// </summary>
        public double ReferenceSystemEpoch { get; set; }
        public string ReferenceSystemReferenceFrame { get; set; }
        public string ReferenceSystemTectonicPlate { get; set; }
        public string RtxPositionType { get; set; }

        /// <summary>
        /// The earth-centred deltas one by one; they read and write ECEFDeltas, which is what is
        /// stored.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public double ECEFDeltaX
        {
            get { return ECEFDeltas == null ? 0 : ECEFDeltas.DeltaX; }
            set { (ECEFDeltas ?? (ECEFDeltas = new ECEFDeltas())).DeltaX = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public double ECEFDeltaY
        {
            get { return ECEFDeltas == null ? 0 : ECEFDeltas.DeltaY; }
            set { (ECEFDeltas ?? (ECEFDeltas = new ECEFDeltas())).DeltaY = value; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public double ECEFDeltaZ
        {
            get { return ECEFDeltas == null ? 0 : ECEFDeltas.DeltaZ; }
            set { (ECEFDeltas ?? (ECEFDeltas = new ECEFDeltas())).DeltaZ = value; }
        }

        /// <summary>
        /// Start and end of the measurement, and how the point was created.
        /// </summary>
        public DateTime TimeStampStart { get; set; }
        public DateTime TimeStampEnd { get; set; }
        public PointCreationType PointCreationType { get; set; }
        public int NumberOfPositionsUsed { get; set; }

        /// <summary>
        /// Face of the optical measurement and the two face readings it was averaged from.
        /// </summary>
        public FaceType FaceType { get; set; }
        public FaceType FirstFaceType { get; set; }
        public FaceType SecondFaceType { get; set; }
        public double FirstHA { get; set; }
        public double FirstVA { get; set; }
        public double FirstSD { get; set; }
        public double SecondHA { get; set; }
        public double SecondVA { get; set; }

        /// <summary>
        /// Offsets of an offset point from the measured one: left/right, in/out and down/up, or
        /// azimuth, horizontal and vertical distance from SourcePoint.
        /// </summary>
        public double LeftRightOffset { get; set; }
        public double InOutOffset { get; set; }
        public double DownUpOffset { get; set; }
        public string SourcePoint { get; set; }
        public double OffsetAzimuth { get; set; }
        public double OffsetHD { get; set; }
        public double OffsetVD { get; set; }

        /// <summary>
        /// Names of the environment records (receiver, antennas, reference station, total station,
        /// station and target) the point was measured with.
        /// </summary>
        public string ReceiverRecordName { get; set; }
        public string AntennaRecordName { get; set; }
        public string BaseAntennaRecordName { get; set; }
        public string ReferenceStationRecordName { get; set; }
        public string TotalStationRecordName { get; set; }
        public string StationRecordName { get; set; }
        public string TargetRecordName { get; set; }
    }
}
