using Trimble.Ems.Lsi;

namespace Services.Pcl.Poco
{
    /// <summary>
    /// What a broadcast RTCM job keeps besides its coordinate system: the geoid and shift grid
    /// chosen for it and the datum file last received.
    /// </summary>
    public class BroadcastRtcmInfo
    {
        public GeoidModel Geoid { get; set; }

        public ShiftGrid ShiftGrid { get; set; }

        public string RtdFileName { get; set; }
    }
}
