using System.Collections.Generic;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace Services.Pcl.Utils
{
    /// <summary>
    /// The environment records of a job that a JobXML export writes beside its points.
    /// </summary>
    public class DataEnvironment
    {
        public List<ReferenceStation> ReferenceStations { get; set; }
        public List<ReceiverRecord> ReceiverRecords { get; set; }
        public List<AntennaRecord> AntennaRecords { get; set; }
        public List<AntennaRecord> BaseAntennaRecords { get; set; }
        public List<TotalStationRecord> TotalStationRecords { get; set; }
        public List<StationRecord> StationRecords { get; set; }
        public List<TargetRecord> TargetRecords { get; set; }
    }
}
