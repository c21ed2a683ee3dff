using System.Collections.Generic;

namespace Services.Pcl.Utils
{
    /// <summary>
    /// A site calibration: the horizontal similarity transform (origin, rotation in radians, scale,
    /// translation), the vertical adjustment (origin, slopes, constant), and the residual of each
    /// pair with their root mean square.
    /// </summary>
    public class SiteCalibrationResult
    {
        public double HorOriginNorth { get; set; }
        public double HorOriginEast { get; set; }
        public double Rotation { get; set; }
        public double Scale { get; set; } = 1;
        public double TransNorth { get; set; }
        public double TransEast { get; set; }
        public double VertOriginNorth { get; set; }
        public double VertOriginEast { get; set; }
        public double SlopeNorth { get; set; }
        public double SlopeEast { get; set; }
        public double ConstantAdjustment { get; set; }
        public List<SiteCalibrationResidual> Residuals { get; set; } = new List<SiteCalibrationResidual>();
        public double RMS { get; set; }
    }

    /// <summary>
    /// Distance between the transformed source point and the target point of one pair (m).
    /// </summary>
    public class SiteCalibrationResidual
    {
        public double Residual { get; set; }
    }
}
