using System;
using System.Collections.Generic;
using System.Composition;
using System.Linq;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Keeps each record as serialized content in the configuration store under
    /// kind + [job name] + separator + record name, so the records of one kind (and job) are
    /// listed with a name pattern.
    /// </summary>
    [Export(typeof(IDataEnvironmentService)), Shared]
    public class DataEnvironmentService : ServiceBase, IDataEnvironmentService
    {
        /// <summary>
        /// These heads are part of every stored key. Changing one leaves the records already stored
        /// under the old head unreachable.
        /// </summary>
        private const string ReceiverHead = "EnvReceiver";
        private const string TotalStationHead = "EnvTotalStation";
        private const string AntennaHead = "EnvAntenna";
        private const string BaseAntennaHead = "EnvBaseAntenna";
        private const string ReferenceStationHead = "EnvReferenceStation";
        private const string StationHead = "EnvStation";
        private const string TargetHead = "EnvTarget";

        private IConfigureManager configManager;

        [ImportingConstructor]
        public DataEnvironmentService(IConfigureManager configManager)
        {
            this.configManager = configManager;
        }

        #region receivers and total stations

        public ReceiverRecord GetReceiver(string receiverSerialNumber)
        {
            return Get<ReceiverRecord>(Key(ReceiverHead, null, receiverSerialNumber));
        }

        public List<ReceiverRecord> ListReceiverRecords()
        {
            return List<ReceiverRecord>(ReceiverHead, null);
        }

        public bool AddReceiverRecord(ReceiverRecord record)
        {
            // The key comes from the serial number, so Get and Delete must be given the same
            // serial number.
            return Add(Key(ReceiverHead, null, record.ReceiverSerialNumber), record);
        }

        public bool UpdateReceiverRecord(ReceiverRecord record)
        {
            // The key is rebuilt from the record, so a changed serial number targets a different
            // stored record.
            return Update(Key(ReceiverHead, null, record.ReceiverSerialNumber), record);
        }

        public bool DeleteReceiverRecord(string receiverSerialNumber)
        {
            return Remove(Key(ReceiverHead, null, receiverSerialNumber));
        }

        public TotalStationRecord GetTotalStation(string serialNumber)
        {
            return Get<TotalStationRecord>(Key(TotalStationHead, null, serialNumber));
        }

        public List<TotalStationRecord> ListTotalStationRecords()
        {
            return List<TotalStationRecord>(TotalStationHead, null);
        }

        public bool AddTotalStationRecord(TotalStationRecord record)
        {
            return Add(Key(TotalStationHead, null, record.SerialNumber), record);
        }

        public bool DeleteTotalStationRecord(string serialNumber)
        {
            return Remove(Key(TotalStationHead, null, serialNumber));
        }

        #endregion

        #region records of a job

        public AntennaRecord GetAntennaRecord(string recordName, NamePoco job)
        {
            return Get<AntennaRecord>(Key(AntennaHead, job, recordName));
        }

        public List<AntennaRecord> ListAntennaRecords(NamePoco job)
        {
            return List<AntennaRecord>(AntennaHead, job);
        }

        public bool AddAntennaRecord(AntennaRecord record, NamePoco job)
        {
            // Get must be given the same name GetAntennaRecordName produced here.
            return Add(Key(AntennaHead, job, record.GetAntennaRecordName()), record);
        }

        public bool DeleteAntennaRecords(NamePoco job)
        {
            return RemoveAll(AntennaHead, job);
        }

        public AntennaRecord GetBaseAntennaRecord(string recordName, NamePoco job)
        {
            return Get<AntennaRecord>(Key(BaseAntennaHead, job, recordName));
        }

        public List<AntennaRecord> ListBaseAntennaRecords(NamePoco job)
        {
            return List<AntennaRecord>(BaseAntennaHead, job);
        }

        public bool AddBaseAntennaRecord(AntennaRecord record, NamePoco job)
        {
            return Add(Key(BaseAntennaHead, job, record.GetAntennaRecordName()), record);
        }

        public bool DeleteBaseAntennaRecords(NamePoco job)
        {
            return RemoveAll(BaseAntennaHead, job);
        }

        public ReferenceStation GetReferenceStation(ReferenceStation referenceStation, NamePoco job)
        {
            // The name is derived from the station the same way Add derives it, so a matching
            // station finds the record.
            return Get<ReferenceStation>(Key(ReferenceStationHead, job, ServiceMethod.GetReferenceStationRecordName(referenceStation)));
        }

        public List<ReferenceStation> ListReferenceStation(NamePoco job)
        {
            return List<ReferenceStation>(ReferenceStationHead, job);
        }

        public bool AddReferenceStation(ReferenceStation referenceStation, NamePoco job)
        {
            return Add(Key(ReferenceStationHead, job, ServiceMethod.GetReferenceStationRecordName(referenceStation)), referenceStation);
        }

        public bool DeleteReferenceStations(NamePoco job)
        {
            return RemoveAll(ReferenceStationHead, job);
        }

        public StationRecord GetStationRecord(string recordName, NamePoco job)
        {
            return Get<StationRecord>(Key(StationHead, job, recordName));
        }

        public List<StationRecord> ListStationRecords(NamePoco job)
        {
            return List<StationRecord>(StationHead, job);
        }

        public bool AddStationRecord(StationRecord record, NamePoco job)
        {
            return Add(Key(StationHead, job, record.GetStationRecordName()), record);
        }

        public bool DeleteStationRecords(NamePoco job)
        {
            return RemoveAll(StationHead, job);
        }

        public TargetRecord GetTargetRecord(string recordName, NamePoco job)
        {
            return Get<TargetRecord>(Key(TargetHead, job, recordName));
        }

        public List<TargetRecord> ListTargetRecords(NamePoco job)
        {
            return List<TargetRecord>(TargetHead, job);
        }

        public bool AddTargetRecord(TargetRecord record, NamePoco job)
        {
            return Add(Key(TargetHead, job, record.GetTargetRecordName()), record);
        }

        public bool DeleteTargetRecords(NamePoco job)
        {
            return RemoveAll(TargetHead, job);
        }

        #endregion

        #region store

        /// <summary>
        /// The job name sits between the kind and the separator; records of no job have none.
        /// </summary>
        private static string Head(string kind, NamePoco job)
        {
            // For example, kind "EnvAntenna", a job named "J1" and record "R" give "EnvAntenna" +
            // "J1" + separator + "R". Receivers and total stations have no job and give
            // "EnvReceiver" + separator + "R".
            return kind + (job == null ? string.Empty : job.Name) + ConfigTags.ConfigSeparator;
        }

        private static string Key(string kind, NamePoco job, string recordName)
        {
            return Head(kind, job) + recordName;
        }

        private T Get<T>(string key) where T : class
        {
            return Logged<T>(() =>
            {
                string str;
                // A missing key and content that fails to deserialize both give null. The failure
                // is logged.
                return configManager.TryGetValue(key, out str).IsSuccess() ? str.DeserialContent<T>() : null;
            }, null);
        }

        private List<T> List<T>(string kind, NamePoco job)
        {
            var list = new List<T>();
            // Empty when nothing matches. If the store throws part way, the records read before
            // that are returned.
            ForEachRecord(kind, job, item => list.Add(item.Item2.DeserialContent<T>()));
            return list;
        }

        /// <summary>
        /// An existing record of the same name is left as it is.
        /// </summary>
        private bool Add<T>(string key, T record)
        {
            return Logged(() => configManager.Add(key, record.SerialContent(), false).IsSuccess(), false);
        }

        private bool Update<T>(string key, T record)
        {
            return Logged(() => configManager.Update(key, record.SerialContent()).IsSuccess(), false);
        }

        private bool Remove(string key)
        {
            return Logged(() => configManager.Remove(key).IsSuccess(), false);
        }

        private bool RemoveAll(string kind, NamePoco job)
        {
            // The result of each single Remove is ignored. This gives true unless listing or
            // removing throws, so true does not prove every record was removed.
            return ForEachRecord(kind, job, item => configManager.Remove(item.Item1));
        }

        /// <summary>
        /// Runs the action on each stored record of the kind (and job); false if the store failed.
        /// </summary>
        private bool ForEachRecord(string kind, NamePoco job, Action<Tuple<string, string, DateTime>> action)
        {
            return Logged(() =>
            {
                // The pattern after the head matches any record name of this kind and job.
                var configList = configManager.GetValuesNameLike(Head(kind, job) + ConfigTags.ConfigPattern);
                // A null result counts as no records.
                if (configList != null)
                {
                    configList.ForEach(action);
                }
                return true;
            }, false);
        }

        /// <summary>
        /// Runs a store call; an exception is logged and gives the failed value.
        /// </summary>
        private T Logged<T>(Func<T> call, T failed)
        {
            // Catches every exception, so no store failure reaches the caller; it only gets the
            // failed value.
            try
            {
                return call();
            }
            catch (Exception ex)
            {
                Log.Logger<DataEnvironmentService>(this).Error(ex.ToString());
            }
            return failed;
        }

        #endregion
    }
}
