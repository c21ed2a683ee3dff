using Services.Pcl.Poco;

namespace App.Droid.Utils
{
    /// <summary>
    /// Takes the stakeout guide point in debug-direct mode (PlateauService.isDebugDirect). Nothing
    /// serves it here, so that mode stays off.
    /// </summary>
    public interface IDistanceMockService
    {
        void SetValue(PointPoco point, double course, double slope);
    }
}
