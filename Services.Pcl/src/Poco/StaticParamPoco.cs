/*
 * Named parameters of a static session, held as public fields: log file, point name and code,
 * start time, interval, duration, antenna height and model, measure methods and occupation time.
 */
namespace Services.Pcl.Poco
{
    public class StaticParamPoco : NamePoco
    {
        public string logFile, ptName, ptCode, startTime;
        public double interval;
        public int duration;
        public double antennaHeight;
        public string measureMethod;
        public string measureMethodOriginal;
        public AntennaModel antennaModel;
        public int occupationTime;
    }
}
