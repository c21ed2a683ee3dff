/*
 * Holds the face order and stakeout perspective for an optical survey.
 */
namespace Services.Pcl.Utils
{
    public class OpticalSurveySettings
    {
        public FaceOrderSurvey FaceOrder { get; set; }
        public OpticalStakeoutPerspective StakeoutPerspective { get; set; }
    }
}
