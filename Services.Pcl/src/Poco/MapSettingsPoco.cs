/*
 * Named map settings holding two zoom levels and an auto-scroll switch.
 */
namespace Services.Pcl.Poco
{
    public class MapSettingsPoco : NamePoco
    {
        public float ZoomLevel { get; set; }
        public float RoadMapZoomLevel { get; set; }
        public bool AutoScroll { get; set; }
    }
}
