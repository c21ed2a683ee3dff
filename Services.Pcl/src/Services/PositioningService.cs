/*
 * Wraps a position manager as a shared, exported service that turns each GNSS reading into a
 * PointPoco and passes it on through its own PositionChanged event. The constructor subscribes to
 * the manager's event and registers a height filter and a transformation filter, and
 * ReleaseManagedResources removes the subscription. SetHeightCorrection and SetSpatialReference
 * change those two filter objects in place. The CRS stored by SetSpatialReference is read during
 * each conversion to transform raw RTX coordinates into local ones. Switching the source raises
 * PositionSourceChanged only when the manager's source actually changes.
 */
using System;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Trimble.Ems.Lsl;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Lsi;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Misc;
using System.Composition;

namespace Services.Pcl.Services
{
    [Export(typeof(IPositioningService))]
    [Shared]
    public class PositioningService : ServiceBase, IPositioningService
    {
        private readonly IPositionManager positionManager;
        private readonly IGnssInstrumentManager instrumentManager;
        private ICrs crs;
        /// <summary>
        /// The filter objects are created once and registered in the constructor, so the setters
        /// below change objects the manager already holds and do not need to add them again.
        /// </summary>
        private PositionHeightFilter heightFilter = new PositionHeightFilter();
        private PositionTranformationFilter tranformationFilter = new PositionTranformationFilter(0);

        [ImportingConstructor]
        public PositioningService(IPositionManager positionManager, IGnssInstrumentManager instrumentManager)
        {
            this.positionManager = positionManager;
            this.instrumentManager = instrumentManager;
            positionManager.PositionChanged += positionManager_PositionChanged;
            positionManager.AddFilter(this.heightFilter);
            positionManager.AddFilter(this.tranformationFilter);
        }

        /// <summary>
        /// Only the event subscription is undone here, and the filters stay registered. An
        /// exception while unsubscribing is logged and not rethrown.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            try
            {
                if (this.positionManager != null)
                {
                    positionManager.PositionChanged -= positionManager_PositionChanged;
                }
            }
            catch (Exception ex)
            {
                this.Logger().Error(ex.ToString());
            }
        }

        public void UseHandheldAsPositionSource()
        {
            // Because the current source is checked first, a second call with the same source
            // neither switches nor raises PositionSourceChanged.
            if (PositionProviderType.Handheld != positionManager.Source)
            {
                positionManager.SwitchTo(PositionProviderType.Handheld);
                if (this.PositionSourceChanged != null)
                    this.PositionSourceChanged(this, new PositionSourceArgs(PositionProviderType.Handheld));
            }
        }

        public void UseInstrumentAsPositionSource()
        {
            if (PositionProviderType.Instrument != positionManager.Source)
            {
                positionManager.SwitchTo(PositionProviderType.Instrument);
                if (this.PositionSourceChanged != null)
                    this.PositionSourceChanged(this, new PositionSourceArgs(PositionProviderType.Instrument));
            }
        }

        public PositionProviderType Source
        {
            get { return positionManager != null ? positionManager.Source : PositionProviderType.None; }
        }

        public void SetHeightCorrection(double offset)
        {
            this.heightFilter.DeltaH = offset;
        }
        public double GetHeightCorrection()
        {
            return this.heightFilter.DeltaH;
        }

        public void SetSpatialReference(ICrs crs, bool isGrid)
        {
            // Clearing the stored CRS makes ReadToPoco skip the RTX transformation for later
            // readings.
            if (crs == null)
            {
                this.crs = null;
                this.tranformationFilter.Srid = 0;
                return;
            }

            this.crs = crs;
            // A value of 0 matches the constructor default and means no grid transformation. A
            // null CRS returns before this line, after resetting the Srid to 0.
            this.tranformationFilter.Srid = isGrid ? crs.Id : 0;
        }

        public event EventHandler<PointPoco> PositionChanged;
        public event EventHandler<PositionSourceArgs> PositionSourceChanged;

        /// <summary>
        /// Each manager reading produces a new PointPoco, built only when someone is subscribed.
        /// </summary>
        void positionManager_PositionChanged(object sender, Trimble.Ems.Cross.Types.EventArgs<IGnssPositionReading> e)
        {
            if (this.PositionChanged != null)
                this.PositionChanged(this, this.ReadToPoco(e.Value));
        }

        /// <summary>
        /// Raw RTX readings go into the RTX fields. The main Latitude, Longitude and Height are set
        /// only if a CRS that can transform RTX is present, and otherwise keep their defaults.
        /// Other readings are copied straight into the main fields.
        /// </summary>
        PointPoco ReadToPoco(IGnssPositionReading reading)
        {
            PointPoco poco = new PointPoco();
            poco.Flags = FeatureFlag.LocationProvided;
            poco.HPrecision = reading.HPrecision;
            poco.VPrecision = reading.VPrecision;
            poco.PDOP = reading.PDOP;
            poco.SolutionType = reading.SolutionType;
            poco.CoordinateType = Trimble.Ems.Definition.CoordinateType.Geographic;
            if (Trimble.Ems.Misc.MiscMethods.IsRawRtx(reading.ReferenceSystemReferenceFrame))
            {
                poco.LatitudeRTX = reading.Latitude;
                poco.LongitudeRTX = reading.Longitude;
                poco.HeightRTX = reading.Height;
                Trimble.Ems.Cross.ForEachExts.ForEach(this.instrumentManager.GetTectonicPlates(poco.LatitudeRTX, poco.LongitudeRTX, poco.HeightRTX),
                    t =>
                    {
                        // If more than one plate reports Inside, the last one enumerated
                        // overwrites the earlier ones. If none does, the field is left unset.
                        if (t.Inside)
                        {
                            poco.ReferenceSystemTectonicPlate = t.TectonicPlate.ToString();
                        }
                    });
                if (crs != null && crs.CanTransformRtx)
                {
                    // Both epochs are passed by ref. The reading's epoch is the source epoch, and
                    // the target starts at 0. Any values written back are not used after the call.
                    double newEpoch = reading.ReferenceSystemEpoch;
                    double toEpoch = 0;
                    double[] outElements2 = new double[3];
                    // Results come back through the three array slots in order: latitude,
                    // longitude, height.
                    this.crs.Transform(MiscMethods.GetCoordinateTypeByReferenceFrame(reading.ReferenceSystemReferenceFrame), ref newEpoch,
                        reading.Latitude,
                        reading.Longitude,
                        Trimble.Ems.Cross.Defaults.IsDefaultValue(reading.Height) ? 0 : reading.Height,
                        CoordinateTypes.Local, ref toEpoch,
                        ref outElements2[0], ref outElements2[1], ref outElements2[2]);
                    poco.Latitude = outElements2[0];
                    poco.Longitude = outElements2[1];
                    poco.Height = outElements2[2];
                }
            }
            else
            {
                poco.Latitude = reading.Latitude;
                poco.Longitude = reading.Longitude;
                poco.Height = reading.Height;
            }
            // The Original fields take whichever main coordinates were produced above, so for an
            // untransformed RTX reading they also keep their defaults.
            poco.LatitudeOriginal = poco.Latitude;
            poco.LongitudeOriginal = poco.Longitude;
            poco.HeightOriginal = poco.Height;
            poco.East = reading.East;
            poco.North = reading.North;
            poco.Elevation = reading.Elevation;
            poco.ReferenceSystemEpoch = reading.ReferenceSystemEpoch;
            poco.ReferenceSystemReferenceFrame = reading.ReferenceSystemReferenceFrame;
            poco.RtxPositionType = reading.RtxPositionType;
            // Dividing by 1000.0 keeps the fraction, so an age of 2500 becomes 2.5.
            poco.CorrectionAge = reading.AgeOfCorrection / 1000.0;
            // The reading is cast to ISensorReading to reach its TimeStamp, which is stored as
            // local time.
            poco.UpdateTime = ((ISensorReading)reading).TimeStamp.LocalDateTime;
            poco.Status = Trimble.Ems.Definition.ReturnCode.Success;
            return poco;
        }

        /// <summary>
        /// Reads and writes go straight to the manager, with no null check here, unlike Source.
        /// </summary>
        public ReportFrequency PositionReportFrequency
        {
            get
            {
                return this.positionManager.ReportFrequency;
            }
            set
            {
                this.positionManager.ReportFrequency = value;
            }
        }

        public string SolutionType { get { return this.positionManager.SolutionType; } }
    }
}
