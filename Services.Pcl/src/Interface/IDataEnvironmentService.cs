using System.Collections.Generic;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// Records of the equipment and set-ups the survey data was measured with, as the job export
    /// writes them: receivers and total stations for all jobs; antennas, base antennas, reference
    /// stations, stations and targets per job. A record is found by the name ServiceMethod builds
    /// from its fields.
    /// </summary>
    public interface IDataEnvironmentService
    {
        ReceiverRecord GetReceiver(string receiverSerialNumber);
        List<ReceiverRecord> ListReceiverRecords();
        bool AddReceiverRecord(ReceiverRecord record);
        bool UpdateReceiverRecord(ReceiverRecord record);
        bool DeleteReceiverRecord(string receiverSerialNumber);

        TotalStationRecord GetTotalStation(string serialNumber);
        List<TotalStationRecord> ListTotalStationRecords();
        bool AddTotalStationRecord(TotalStationRecord record);
        bool DeleteTotalStationRecord(string serialNumber);

        AntennaRecord GetAntennaRecord(string recordName, NamePoco job);
        List<AntennaRecord> ListAntennaRecords(NamePoco job);
        bool AddAntennaRecord(AntennaRecord record, NamePoco job);
        bool DeleteAntennaRecords(NamePoco job);

        AntennaRecord GetBaseAntennaRecord(string recordName, NamePoco job);
        List<AntennaRecord> ListBaseAntennaRecords(NamePoco job);
        bool AddBaseAntennaRecord(AntennaRecord record, NamePoco job);
        bool DeleteBaseAntennaRecords(NamePoco job);

        ReferenceStation GetReferenceStation(ReferenceStation referenceStation, NamePoco job);
        List<ReferenceStation> ListReferenceStation(NamePoco job);
        bool AddReferenceStation(ReferenceStation referenceStation, NamePoco job);
        bool DeleteReferenceStations(NamePoco job);

        StationRecord GetStationRecord(string recordName, NamePoco job);
        List<StationRecord> ListStationRecords(NamePoco job);
        bool AddStationRecord(StationRecord record, NamePoco job);
        bool DeleteStationRecords(NamePoco job);

        TargetRecord GetTargetRecord(string recordName, NamePoco job);
        List<TargetRecord> ListTargetRecords(NamePoco job);
        bool AddTargetRecord(TargetRecord record, NamePoco job);
        bool DeleteTargetRecords(NamePoco job);
    }
}
