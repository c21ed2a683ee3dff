/*
 * Describes an instrument station setup: station point, corrections, instrument height, combined
 * scale factor, a current backsight and a list of backsights.
 */
using Services.Pcl.Poco;
using System;
using System.Collections.Generic;

namespace Services.Pcl.Utils
{
    public class OpticalStation
    {
        /// <summary>
        /// Starts as a default setup with every reference member set to a new empty object, so none
        /// start null. Height and backsight azimuth begin as NaN, and the scale factor begins at 1.
        /// </summary>
        public OpticalStation()
        {
            this.IsDefault = true;

            this.station = new PointPoco();
            this.StationCorrections = new StationCorrections();
            this.InstrumentHeight = Double.NaN;
            this.CombineScaleFactor = 1;
            this.Backsight = new Backsight();
            this.BacksightAzimuth = Double.NaN;
            this.Backsights = new List<Backsight>();
        }

        public Boolean IsDefault { get; set; }

        public StationSetupType StationSetupType { get; set; }

        public StationCorrections StationCorrections { get; set; }

        public PointPoco station { get; set; }

        public Double InstrumentHeight { get; set; }

        public Double CombineScaleFactor { get; set; }

        public Backsight Backsight { get; set; }

        public Double BacksightAzimuth { get; set; }

        public List<Backsight> Backsights { get; set; }
    }
}
