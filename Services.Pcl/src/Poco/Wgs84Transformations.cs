/*
 * WGS84 transformation choices, each with display text in its Description attribute; None, 0, is
 * the default.
 */
using Trimble.Ems.Cross;

namespace Services.Pcl.Poco
{
    public enum Wgs84Transformations
    {
        [Description("None")]
        None = 0,
        [Description("Bursa Wolf 7 Parameters")]
        Bursa_Wolf_7_Params = 1,
        [Description("Molodensky Badekas 3 Parameters")]
        Molodensky_Badekas_3_Params = 2
    }
}
