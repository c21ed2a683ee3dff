/*
 * Three modes; Base is 0, so an unset value reads as Base.
 */
namespace Services.Pcl.Poco
{
    public enum BaseRoverMode
    {
        Base = 0,
        Rover,
        None,
    }
}
