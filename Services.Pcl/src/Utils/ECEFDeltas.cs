/*
 * Carries three coordinate differences, DeltaX, DeltaY and DeltaZ, set either through the
 * three-argument constructor or through the setters.
 */
using System;

namespace Services.Pcl.Utils
{
    /// <summary>
    /// Maps the Trimble.Ems.Data.Georef.ECEFDeltas type to PCL (dependency injection)
    /// </summary>
    public class ECEFDeltas
    {
        /// <summary>
        /// Leaves all three deltas at 0.
        /// </summary>
        public ECEFDeltas() { }

        public ECEFDeltas(Double DeltaX, Double DeltaY, Double DeltaZ)
        {
            this.DeltaX = DeltaX;
            this.DeltaY = DeltaY;
            this.DeltaZ = DeltaZ;
        }

        public Double DeltaX { get; set; }
        public Double DeltaY { get; set; }
        public Double DeltaZ { get; set; }
    }
}
