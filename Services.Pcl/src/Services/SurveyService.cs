/*
 * Produces surveyed points from GNSS readings, and stores measurement settings in configuration
 * with defaults created when missing. Readings come from the position manager, either the latest
 * one on demand or one gathered asynchronously over a number of epochs under a MeasureCriteria.
 * GetPosition shapes every reading into a PointPoco: it runs the reading through the caller's
 * transform delegate for grid output, fills the *RTX fields, copies precisions and computes deltas
 * to a reference station. The isControl field is shared state: the epoch-based GetPoint sets it,
 * and IsFixedPoint reads it both while readings are filtered and later inside GetPosition.
 * lastPosition carries the previous point between synchronous GetPoint calls, so a repeated
 * identical reading comes back as null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Composition;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Trimble.Ems.Lsi;
using Trimble.Ems.Definition;
using Trimble.Ems.Misc;

using Trimble.Ems.Cross;
using Services.Pcl.Utils;

namespace Services.Pcl.Services
{

    /// <summary>
    /// Exported as shared, so importers in one composition use this single instance, together with
    /// its lastPosition and isControl state.
    /// </summary>
    [Shared, Export(typeof(IAtomSurveyService))]
    public class SurveyService : ServiceBase, IAtomSurveyService
    {
        IPositionManager positionManager;

        IDataManager dataManager;

        private IGnssInstrumentManager instrumentManager;

        private IConfigureManager configManager;

        /// <summary>
        /// Set by the epoch-based GetPoint and read by IsFixedPoint. It is false until that
        /// overload first runs, and while false IsFixedPoint accepts every reading.
        /// </summary>
        private bool isControl;

        // position treated as fixed point or not
        private string[] fixContainedStr = new string[]{
            "fix", "hd", "rtx"
        };

        // keep previous last position point
        PointPoco lastPosition = new PointPoco();

        [ImportingConstructor]
        public SurveyService(IPositionManager positionManager, IDataManager dataManager, IGnssInstrumentManager instrumentManager, IConfigureManager configManager)
        {
            this.positionManager = positionManager;
            this.dataManager = dataManager;
            this.instrumentManager = instrumentManager;
            this.configManager = configManager;
        }

        /// <summary>
        /// Returns the newest reading as a point only when it differs from the one seen on the
        /// previous call, and null otherwise. lastPosition is replaced in both branches, so two
        /// calls with the same reading give a point and then null. A null reading returns null and
        /// leaves lastPosition untouched.
        /// </summary>
        public PointPoco GetPoint(double antennaHeight, ReferenceStation referenceStation, bool isGrid = false, ICrs crs = null, SinglePointOffset singlePointOffset = null, Action<PointPoco, ICrs, SinglePointOffset> trans = null)
        {
            var position = positionManager.GetLatestPosition();

            if (position != null)
            {
                // Built with isControl false, so whether reference-station deltas are filled
                // depends on IsFixedPoint and therefore on the isControl field.
                PointPoco point = GetPosition(position,false,antennaHeight, referenceStation, isGrid, crs, singlePointOffset, trans);

                if (lastPosition != null && IsPositionChanged(position, lastPosition))
                {
                    // update with new point
                    lastPosition = point;
                    return lastPosition;
                }
                else
                {
                    // An unchanged reading still stores the fresh point, so the next comparison is
                    // made against it.
                    lastPosition = point;
                    return null;
                }

            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Compares the reading with the stored point on position, both precisions and PDOP.
        /// Double.CompareTo treats two NaNs as equal, so the second check is what makes a reading
        /// whose precisions and PDOP are all NaN count as changed every time.
        /// </summary>
        private bool IsPositionChanged(IGnssPositionReading pos0, PointPoco pos1)
        {
            if (pos0.Longitude.CompareTo(pos1.Longitude) != 0 ||
                pos0.Latitude.CompareTo(pos1.Latitude) != 0 ||
                pos0.Height.CompareTo(pos1.Height) != 0 ||
                pos0.VPrecision.CompareTo(pos1.VPrecision) != 0 ||
                pos0.HPrecision.CompareTo(pos1.HPrecision) != 0 ||
                pos0.PDOP.CompareTo(pos1.PDOP) != 0)
            {
                return true;
            }
            if (Double.IsNaN(pos0.VPrecision) && Double.IsNaN(pos0.HPrecision) && Double.IsNaN(pos0.PDOP))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// In control mode, the first of fix, hd and rtx found in the lowercased SolutionType
        /// decides the result. A match on fix accepts at once. A match on hd or rtx also needs
        /// HPrecision under 0.05 and VPrecision under 0.1. No match rejects the reading. For
        /// example, "RTK Fixed" contains "fix" and passes, while "RTX" with HPrecision 0.08 fails.
        /// Outside control mode every reading passes.
        /// </summary>
        bool IsFixedPoint(IGnssPositionReading point)
        {
            // for checkpoint, only need to check RTK Fix
            if (isControl)
            {
                foreach (string str in fixContainedStr)
                {
                    if (point.SolutionType.ToLowerInvariant().Contains(str))
                    {
                        // Entries one and two are hd and rtx; only these two carry the precision
                        // limits.
                        if (str == fixContainedStr[1] || str == fixContainedStr[2])
                        {
                            if (point.HPrecision < 0.05 && point.VPrecision < 0.1)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Collects a point over the given epochs and reports it through callback instead of a
        /// return value. The callback fires once with the converted point. If the task faults or
        /// yields null, it fires with an ExceptionOccured status. On cancellation it is never
        /// called.
        /// </summary>
        public void GetPoint(double antennaHeight, ReferenceStation referenceStation, int epochs, Action<PointPoco> callback, CancellationToken ct, bool isGrid = false, ICrs crs = null, SinglePointOffset singlePointOffset = null, Action<PointPoco, ICrs, SinglePointOffset> trans = null, bool isControl = true)
        {
            // This assignment must come before the criteria is built, because IsFixedPoint is
            // handed over as a delegate and reads this field whenever it is invoked.
            this.isControl = isControl;

            MeasureCriteria criterai = new MeasureCriteria(epochs, IsFixedPoint, 0.6, epochs + 1, default(MeasureCalcMethods));

            positionManager.GetPositionAsync(criterai, ct).ContinueWith(t =>
            {
                if (t.IsCompleted && t.Status == TaskStatus.RanToCompletion)
                {
                    if (t.Result != null)
                    {
                        PointPoco p = GetPosition(t.Result, isControl, antennaHeight, referenceStation, isGrid, crs, singlePointOffset, trans);
                        callback(p);
                    }
                    else
                    {
                        // A completed task with no reading is reported as an error rather than
                        // being skipped.
                        callback(new PointPoco { Status = Trimble.Ems.Definition.ReturnCode.ExceptionOccured });
                    }
                }
                else if (t.IsCompleted && t.Status == TaskStatus.Canceled)
                {
                }
                else
                {
                    // Faulted tasks land here; the exception itself is not passed to the callback.
                    callback(new PointPoco { Status = Trimble.Ems.Definition.ReturnCode.ExceptionOccured });
                }
            });
        }

        /// <summary>
        /// Delegates to the overload without antennaRealHeight and passes every other argument
        /// through.
        /// </summary>
        public PointPoco GetPoint(double antennaHeight, double antennaRealHeight, ReferenceStation referenceStation, bool isGrid = false, ICrs crs = null, SinglePointOffset singlePointOffset = null, Action<PointPoco, ICrs, SinglePointOffset> trans = null)
        {
            return GetPoint(antennaHeight, referenceStation, isGrid, crs, singlePointOffset, trans);
        }

        /// <summary>
        /// Delegates to the epoch-based overload without antennaRealHeight, passing every other
        /// argument through.
        /// </summary>
        public void GetPoint(double antennaHeight, double antennaRealHeight, ReferenceStation referenceStation, int epochs, Action<PointPoco> callback, CancellationToken ct, bool isGrid = false, ICrs crs = null, SinglePointOffset singlePointOffset = null, Action<PointPoco, ICrs, SinglePointOffset> trans = null, bool isControl = true)
        {
            GetPoint(antennaHeight, referenceStation, epochs, callback, ct, isGrid, crs, singlePointOffset, trans, isControl);
        }

        /// <summary>
        /// Converts one reading into either a grid point, run through trans, or a geodetic point. A
        /// reading whose frame passes IsRawRtx also fills the *RTX fields. When crs cannot
        /// transform such a reading, the regular coordinates become NaN. Precision, solution type,
        /// correction age, antenna height, time, frame and epoch are copied on every path, and
        /// Status is always Success.
        /// </summary>
        PointPoco GetPosition(IGnssPositionReading position, bool isControl, double antennaHeight, ReferenceStation referenceStation, bool isGrid = false, ICrs crs = null, SinglePointOffset singlePointOffset = null, Action<PointPoco, ICrs, SinglePointOffset> trans = null)
        {
            PointPoco positionTarget = new PointPoco();

            if (position.ReferenceSystemReferenceFrame.IsRawRtx())
            {
                // Each plate reporting Inside overwrites the field, so if several are inside the
                // last one in the list wins. If none is inside, the field stays unset.
                instrumentManager.GetTectonicPlates(position.Latitude, position.Longitude, position.Height).ForEach(t =>
                {
                    if (t.Inside)
                    {
                        positionTarget.ReferenceSystemTectonicPlate = t.TectonicPlate.ToString();
                    }
                });
            }
            // Grid output needs all three conditions: isGrid, a non-null offset, and an offset
            // that is not at its default value. Anything else falls through to the geodetic
            // branch.
            if (isGrid && singlePointOffset != null && !singlePointOffset.IsDefaultValue())
            {
                positionTarget.CoordinateType = CoordinateType.Grid;
                if (position.ReferenceSystemReferenceFrame.IsRawRtx() && (crs == null || !crs.CanTransformRtx))
                {
                    positionTarget.LatitudeRTX = position.Latitude;
                    positionTarget.LongitudeRTX = position.Longitude;
                    positionTarget.HeightRTX = position.Height;
                    positionTarget.Latitude = Double.NaN;
                    positionTarget.Longitude = Double.NaN;
                    positionTarget.Height = Double.NaN;
                    positionTarget.North = Double.NaN;
                    positionTarget.East = Double.NaN;
                    positionTarget.Elevation = Double.NaN;
                }
                else
                {
                    // Reaching this branch with a raw frame means crs is non-null and
                    // CanTransformRtx is true. The raw-frame tests below therefore never
                    // dereference a null crs.
                    PointPoco state = new PointPoco();
                    // epoch1 and epoch2 both start at the reading's epoch; the transforms
                    // overwrite them through ref.
                    double epoch1 = position.ReferenceSystemEpoch;
                    double datumEpoch = 0;
                    double[] llhInDatum = new double[3];
                    double epoch2 = position.ReferenceSystemEpoch;
                    double preEpoch2 = 0;
                    double[] llhInRTX = new double[3];

                    if (position.ReferenceSystemReferenceFrame.IsRawRtx() && crs.CanTransformRtx)
                    {
                        // A default-valued height goes to the transform as 0. epoch1 and datumEpoch
                        // come back through ref and are fed into the reverse transform below.
                        crs.Transform(position.ReferenceSystemReferenceFrame.GetCoordinateTypeByReferenceFrame(), ref epoch1, position.Latitude, position.Longitude, position.Height.IsDefaultValue() ? 0 : position.Height, CoordinateTypes.Ll, ref datumEpoch, ref llhInDatum[0], ref llhInDatum[1], ref llhInDatum[2]);

                        state.Latitude = llhInDatum[0];
                        state.Longitude = llhInDatum[1];
                        state.Height = llhInDatum[2];
                    }
                    else
                    {
                        state.Latitude = position.Latitude;
                        state.Longitude = position.Longitude;
                        state.Height = position.Height;
                    }

                    // The Original fields record the coordinates before trans runs, so they differ
                    // from the final Latitude, Longitude and Height whenever trans changes state.
                    positionTarget.LatitudeOriginal = state.Latitude;
                    positionTarget.LongitudeOriginal = state.Longitude;
                    positionTarget.HeightOriginal = state.Height;

                    state.North = position.North;
                    state.East = position.East;
                    state.Elevation = position.Elevation;
                    // trans works by mutating state in place, and the results are read back from
                    // state afterwards.
                    trans(state, crs, singlePointOffset);

                    if (position.ReferenceSystemReferenceFrame.IsRawRtx() && crs.CanTransformRtx)
                    {
                        // The reverse transform swaps the epochs. It starts from the datum epoch
                        // returned by the forward call and targets epoch1 as that call left it,
                        // which brings the offset point back into the reading's own frame.
                        epoch2 = datumEpoch;
                        preEpoch2 = epoch1;

                        crs.Transform(CoordinateTypes.Ll, ref epoch2, state.Latitude, state.Longitude, state.Height.IsDefaultValue() ? 0 : state.Height, position.ReferenceSystemReferenceFrame.GetCoordinateTypeByReferenceFrame(), ref preEpoch2, ref llhInRTX[0], ref llhInRTX[1], ref llhInRTX[2]);

                        positionTarget.LatitudeRTX = llhInRTX[0];
                        positionTarget.LongitudeRTX = llhInRTX[1];
                        positionTarget.HeightRTX = llhInRTX[2];
                    }

                    // Grid results are taken from state after trans, so North, East and Elevation
                    // are whatever trans left there, starting from the reading's values.
                    positionTarget.Latitude = state.Latitude;
                    positionTarget.Longitude = state.Longitude;
                    positionTarget.Height = state.Height;
                    positionTarget.North = state.North;
                    positionTarget.East = state.East;
                    positionTarget.Elevation = state.Elevation;
                }
            }
            else
            {
                positionTarget.CoordinateType = CoordinateType.GeoDectic;
                if (position.ReferenceSystemReferenceFrame.IsRawRtx())
                {
                    positionTarget.LatitudeRTX = position.Latitude;
                    positionTarget.LongitudeRTX = position.Longitude;
                    positionTarget.HeightRTX = position.Height;
                    // Without a capable crs the geodetic output is NaN, but the raw coordinates
                    // remain in the *RTX fields set just above.
                    if (crs != null && crs.CanTransformRtx)
                    {
                        double epoch3 = position.ReferenceSystemEpoch;
                        double datumEpoch = 0;
                        double[] llhInDatum = new double[3];
                        // Only the forward transform runs here; trans and singlePointOffset play
                        // no part in the geodetic branch.
                        crs.Transform(position.ReferenceSystemReferenceFrame.GetCoordinateTypeByReferenceFrame(), ref epoch3, position.Latitude, position.Longitude, position.Height.IsDefaultValue() ? 0 : position.Height, CoordinateTypes.Ll, ref datumEpoch, ref llhInDatum[0], ref llhInDatum[1], ref llhInDatum[2]);
                        positionTarget.Latitude = llhInDatum[0];
                        positionTarget.Longitude = llhInDatum[1];
                        positionTarget.Height = llhInDatum[2];
                    }
                    else
                    {
                        positionTarget.Latitude = Double.NaN;
                        positionTarget.Longitude = Double.NaN;
                        positionTarget.Height = Double.NaN;
                        // These three NaNs do not last: North, East and Elevation are reassigned
                        // from the reading after this if/else.
                        positionTarget.North = Double.NaN;
                        positionTarget.East = Double.NaN;
                        positionTarget.Elevation = Double.NaN;
                    }
                }
                else
                {
                    positionTarget.Latitude = position.Latitude;
                    positionTarget.Longitude = position.Longitude;
                    positionTarget.Height = position.Height;
                }

                // Copied after any transform, so in this branch the Original fields equal the
                // output coordinates, NaN included.
                positionTarget.LatitudeOriginal = positionTarget.Latitude;
                positionTarget.LongitudeOriginal = positionTarget.Longitude;
                positionTarget.HeightOriginal = positionTarget.Height;
                positionTarget.North = position.North;
                positionTarget.East = position.East;
                positionTarget.Elevation = position.Elevation;
            }

            // add info, Accuracy/Quality/Age of correction
            positionTarget.HPrecision = position.HPrecision;
            positionTarget.VPrecision = position.VPrecision;
            positionTarget.SolutionType = position.SolutionType;
            positionTarget.PDOP = position.PDOP;
            positionTarget.CorrectionAge = position.AgeOfCorrection / 1000;
            positionTarget.AntennaHeight = antennaHeight;
            // TimeStamp is converted to the local time zone before storage.
            positionTarget.UpdateTime = position.TimeStamp.LocalDateTime;
            positionTarget.Status = ReturnCode.Success;

            positionTarget.ReferenceSystemReferenceFrame = position.ReferenceSystemReferenceFrame;
            positionTarget.ReferenceSystemEpoch = position.ReferenceSystemEpoch;
            positionTarget.RtxPositionType = position.RtxPositionType;


            // Without a reference station, ECEFDeltas is left unset.
            if (referenceStation != null)
            {
                // for control point, only care RTK point
                if (isControl || (!isControl && IsFixedPoint(position)))
                {
                    // Reached for control calls, or when IsFixedPoint accepts the reading.
                    // IsFixedPoint reads the isControl field, so while that field is false every
                    // reading qualifies. The arguments are the longitude, latitude and height
                    // differences, in that order, each reading minus station; for example,
                    // longitude 10.5 against a station at 10.0 gives 0.5.
                    positionTarget.ECEFDeltas = new ECEFDeltas(position.Longitude - referenceStation.Longtitude,
                                                               position.Latitude - referenceStation.Latitude, position.Height - referenceStation.Height);
                }
            }

            return positionTarget;
        }

        /// <summary>
        /// Reads the stored settings, or creates and persists defaults when the tag is missing. Any
        /// exception, including one from deserialization, is logged and becomes null.
        /// </summary>
        public MeasureRoundsSettings GetMeasureRoundsSettings()
        {
            try
            {
                string value;

                if (!configManager.TryGetValue(ConfigTags.MeasureRoundsSettings, out value).IsSuccess())
                {
                    return CreateMeasureRoundsSettings();
                }

                return value.DeserialContent<MeasureRoundsSettings>();
            }
            catch (Exception e)
            {
                Log.Logger<SurveyService>(this).Error(e.ToString());
                return null;
            }
        }

        /// <summary>
        /// Overwrites the stored value through Update. Returns false both when Update reports
        /// failure and when anything throws, after logging.
        /// </summary>
        public bool SetMeasureRoundsSettings(MeasureRoundsSettings settings)
        {
            try
            {
                string value = settings.SerialContent();

                return configManager.Update(ConfigTags.MeasureRoundsSettings, value).IsSuccess();
            }
            catch (Exception e)
            {
                Log.Logger<SurveyService>(this).Error(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Stores the defaults with Add, then reads the tag back as a check. If the read fails, the
        /// entry is removed, so the next Get tries creating it again, and null is returned. On
        /// success it returns the in-memory defaults, not the value read back.
        /// </summary>
        MeasureRoundsSettings CreateMeasureRoundsSettings()
        {
            MeasureRoundsSettings settings = new MeasureRoundsSettings
            {
                FaceOrder = FaceOrderMeasureRounds.F1AllF2All,
                ObervationOrder = ObervationOrder.First123Then123,
                NumberOfRounds = 1,
                Twoc = 0.0055555556,
                TwoCDiscrepancy = 13 / 3600.0,
                AngleOffsetBetweenRounds = 9 / 3600.0,
                SDOffsetInRounds = 1 / 1000.0,
                SDOffsetBetweenRounds = 1 / 1000.0,
                BacksightIncluded = false
            };

            string newValue = settings.SerialContent();

            if (configManager.Add(ConfigTags.MeasureRoundsSettings, newValue, false).IsSuccess())
            {
                string value;

                if (!configManager.TryGetValue(ConfigTags.MeasureRoundsSettings, out value).IsSuccess())
                {
                    configManager.Remove(ConfigTags.MeasureRoundsSettings);
                    return null;
                }

                return settings;
            }

            return null;
        }

        /// <summary>
        /// Same read-or-create pattern as the measure-rounds settings, applied to the traverse tag.
        /// </summary>
        public TraverseSettings GetTraverseSettings()
        {
            try
            {
                string value;

                if (!configManager.TryGetValue(ConfigTags.TraverseSettings, out value).IsSuccess())
                {
                    return CreateTraverseSettings();
                }

                return value.DeserialContent<TraverseSettings>();
            }
            catch (Exception e)
            {
                Log.Logger<SurveyService>(this).Error(e.ToString());
                return null;
            }
        }

        public bool SetTraverseSettings(TraverseSettings settings)
        {
            try
            {
                string value = settings.SerialContent();

                return configManager.Update(ConfigTags.TraverseSettings, value).IsSuccess();
            }
            catch (Exception e)
            {
                Log.Logger<SurveyService>(this).Error(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// The traverse defaults repeat the measure-rounds values except BacksightIncluded, which
        /// is true here. The nested MeasRoundsSettings = { ... } assigns into the instance
        /// TraverseSettings already holds instead of creating one, so that property must be
        /// non-null after construction.
        /// </summary>
        TraverseSettings CreateTraverseSettings()
        {
            TraverseSettings settings = new TraverseSettings
            {
                TurnAngleType = TurnAngleType.LeftAngle,
                MeasRoundsSettings = { FaceOrder = FaceOrderMeasureRounds.F1AllF2All, ObervationOrder = ObervationOrder.First123Then123, 
                    NumberOfRounds = 1, BacksightIncluded = true, Twoc = 0.0055555556, TwoCDiscrepancy = 13 / 3600.0, 
                    AngleOffsetBetweenRounds = 9 / 3600.0, SDOffsetInRounds = 1 / 1000.0, SDOffsetBetweenRounds = 1 / 1000.0
                }
            };
            string value = settings.SerialContent();

            if (configManager.Add(ConfigTags.TraverseSettings, value, false).IsSuccess())
            {
                string newValue;

                if (!configManager.TryGetValue(ConfigTags.TraverseSettings, out newValue).IsSuccess())
                {
                    configManager.Remove(ConfigTags.TraverseSettings);
                    return null;
                }

                return settings;
            }

            return null;
        }

        /// <summary>
        /// Same read-or-create pattern for the optical survey tag. Its defaults are face 1 only and
        /// the FromStation stakeout perspective.
        /// </summary>
        public OpticalSurveySettings GetOpticalSurveySettings()
        {
            try
            {
                string value;

                if (!configManager.TryGetValue(ConfigTags.OpticalSurveySettings, out value).IsSuccess())
                {
                    return CreateOpticalSurveySettings();
                }

                return value.DeserialContent<OpticalSurveySettings>();
            }
            catch (Exception e)
            {
                Log.Logger<SurveyService>(this).Error(e.ToString());
                return null;
            }
        }

        public bool SetOpticalSurveySettings(OpticalSurveySettings settings)
        {
            try
            {
                string value = settings.SerialContent();

                return configManager.Update(ConfigTags.OpticalSurveySettings, value).IsSuccess();
            }
            catch (Exception e)
            {
                Log.Logger<SurveyService>(this).Error(e.ToString());
                return false;
            }
        }

        OpticalSurveySettings CreateOpticalSurveySettings()
        {
            OpticalSurveySettings settings = new OpticalSurveySettings { FaceOrder = FaceOrderSurvey.F1Only, StakeoutPerspective = OpticalStakeoutPerspective.FromStation };
            string value = settings.SerialContent();

            if (configManager.Add(ConfigTags.OpticalSurveySettings, value, false).IsSuccess())
            {
                string newValue;

                if (!configManager.TryGetValue(ConfigTags.OpticalSurveySettings, out newValue).IsSuccess())
                {
                    configManager.Remove(ConfigTags.OpticalSurveySettings);
                    return null;
                }

                return settings;
            }

            return null;
        }
    }
}
