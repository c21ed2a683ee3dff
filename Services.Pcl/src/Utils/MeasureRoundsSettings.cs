/*
 * Holds settings for measuring rounds, defaulting to face order F1AllF2All and one round. Angle
 * tolerances are in degrees, written as seconds over 3600.
 */
namespace Services.Pcl.Utils
{
    public class MeasureRoundsSettings
    {
        public FaceOrderMeasureRounds FaceOrder { get; set; } = FaceOrderMeasureRounds.F1AllF2All;

        public ObervationOrder ObervationOrder { get; set; }

        public int NumberOfRounds { get; set; } = 1;


        /// <summary>
        /// The division is done in float, so 20/3600 is rounded to float precision before it is
        /// stored as a double.
        /// </summary>
        public double Twoc { get; set; } = 20f / 3600f;

        public double TwoCDiscrepancy { get; set; } = 13d / 3600;

        public double AngleOffsetBetweenRounds { get; set; } = 9d / 3600;

        public double SDOffsetInRounds { get; set; } = 0.001;

        public double SDOffsetBetweenRounds { get; set; } = 0.001;

        public bool BacksightIncluded { get; set; }
    }
}
