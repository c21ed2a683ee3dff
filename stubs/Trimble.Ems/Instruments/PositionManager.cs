// Stand-in of the vendor SDK's position manager: it reports the positions of the simulated GNSS receiver
// (when the instrument is the position source) after its filters - the height correction, and grid
// coordinates in the coordinate system the transformation filter names - and averages them on request. The
// handheld's own location is plain and gives no positions.
using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Trimble.Ems.Bsi.Sensors;
using Trimble.Ems.Cross.Types;

namespace Trimble.Ems.Lsi
{
    [Export(typeof(IPositionManager))]
    [Shared]
    public class PositionManager : IPositionManager
    {
        private readonly object sync = new object();
        private readonly List<PositionFilter> filters = new List<PositionFilter>();
        private readonly ICrsManager crsManager;
        private IGnssPositionReading latest;

        [ImportingConstructor]
        public PositionManager(IGnssInstrumentManager instrumentManager, ICrsManager crsManager)
        {
            this.crsManager = crsManager;
            Source = PositionProviderType.Instrument;
            var receiver = instrumentManager as GnssInstrumentManager;
            if (receiver != null)
            {
                receiver.OnReading += Receiver_OnReading;
                receiver.OnInstrumentStatusChanged += status =>
                {
                    if (status == Trimble.Ems.Definition.InstrumentStatus.Disconnected)
                    {
                        latest = null;
                    }
                };
            }
        }

        public event EventHandler<EventArgs<IGnssPositionReading>> PositionChanged;

        private event Action<IGnssPositionReading> Reported;

        public PositionProviderType Source { get; private set; }

        public ReportFrequency ReportFrequency { get; set; }

        public string SolutionType
        {
            get
            {
                var reading = latest;
                return reading != null ? reading.SolutionType : null;
            }
        }

        public void SwitchTo(PositionProviderType source)
        {
            Source = source;
            if (source != PositionProviderType.Instrument)
            {
                latest = null;
            }
        }

        public void AddFilter(PositionFilter filter)
        {
            lock (sync)
            {
                filters.Add(filter);
            }
        }

        public IGnssPositionReading GetLatestPosition()
        {
            return latest;
        }

        /// <summary>Waits for the readings the criteria ask for and gives their mean; null when too few of MaxEpochs readings pass.</summary>
        public Task<IGnssPositionReading> GetPositionAsync(MeasureCriteria criteria, CancellationToken cancellationToken)
        {
            var done = new TaskCompletionSource<IGnssPositionReading>(TaskCreationOptions.RunContinuationsAsynchronously);
            var accepted = new List<IGnssPositionReading>();
            int seen = 0;
            Action<IGnssPositionReading> collect = null;
            collect = reading =>
            {
                lock (accepted)
                {
                    if (done.Task.IsCompleted)
                    {
                        return;
                    }
                    seen++;
                    if (criteria.Filter == null || criteria.Filter(reading))
                    {
                        accepted.Add(reading);
                    }
                    if (accepted.Count >= Math.Max(1, criteria.Epochs))
                    {
                        Reported -= collect;
                        done.TrySetResult(Mean(accepted));
                    }
                    else if (criteria.MaxEpochs > 0 && seen >= criteria.MaxEpochs)
                    {
                        Reported -= collect;
                        done.TrySetResult(null);
                    }
                }
            };
            Reported += collect;
            cancellationToken.Register(() =>
            {
                Reported -= collect;
                done.TrySetCanceled();
            });
            return done.Task;
        }

        private void Receiver_OnReading(IGnssPositionReading reading)
        {
            if (Source != PositionProviderType.Instrument)
            {
                return;
            }
            var filtered = Filter((GnssPositionReading)reading);
            latest = filtered;
            Reported?.Invoke(filtered);
            PositionChanged?.Invoke(this, new EventArgs<IGnssPositionReading>(filtered));
        }

        private GnssPositionReading Filter(GnssPositionReading reading)
        {
            List<PositionFilter> current;
            lock (sync)
            {
                current = filters.ToList();
            }
            foreach (var filter in current)
            {
                var height = filter as PositionHeightFilter;
                if (height != null && !double.IsNaN(height.DeltaH))
                {
                    reading.Height += height.DeltaH;
                }
                var grid = filter as PositionTranformationFilter;
                if (grid != null && grid.Srid != 0)
                {
                    var crs = crsManager.GetCrsById(grid.Srid);
                    double north, east, elevation;
                    if (crs != null && crs.Transform(CoordinateTypes.Geographic, reading.Latitude, reading.Longitude, reading.Height, CoordinateTypes.Local, out north, out east, out elevation))
                    {
                        reading.North = north;
                        reading.East = east;
                        reading.Elevation = elevation;
                    }
                }
            }
            return reading;
        }

        private static IGnssPositionReading Mean(List<IGnssPositionReading> readings)
        {
            var last = readings[readings.Count - 1];
            return new GnssPositionReading
            {
                TimeStamp = last.TimeStamp,
                Latitude = readings.Average(x => x.Latitude),
                Longitude = readings.Average(x => x.Longitude),
                Height = readings.Average(x => x.Height),
                North = readings.Average(x => x.North),
                East = readings.Average(x => x.East),
                Elevation = readings.Average(x => x.Elevation),
                HPrecision = readings.Average(x => x.HPrecision) / Math.Sqrt(readings.Count),
                VPrecision = readings.Average(x => x.VPrecision) / Math.Sqrt(readings.Count),
                PDOP = last.PDOP,
                SolutionType = last.SolutionType,
                AgeOfCorrection = last.AgeOfCorrection,
                RtxPositionType = last.RtxPositionType,
                ReferenceSystemReferenceFrame = last.ReferenceSystemReferenceFrame,
                ReferenceSystemEpoch = last.ReferenceSystemEpoch,
                SatellitesTracked = last.SatellitesTracked,
                SatellitesUsed = last.SatellitesUsed,
            };
        }
    }
}
