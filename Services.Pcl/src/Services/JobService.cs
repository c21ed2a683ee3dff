/*
 * Keeps jobs, their traverses and each job's station setup as serialized entries in the
 * configuration manager. Keys are a tag prefix plus the job name, with the traverse name appended
 * for traverses. The class also tracks which job is open: the active job sits in a field and is
 * mirrored to a last-opened entry. Create (unless told not to open) and Open set both;
 * CloseActiveJob clears both. The create methods add an entry, then read it back for its stored
 * time, removing it if that read fails. Most methods catch any exception, log it and return null,
 * false or a ParamError result instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using System.Composition;
using static Trimble.Ems.Cross.Log;

namespace Services.Pcl.Services
{
    /// <summary>
    /// Exported as a shared part, so the active job field is one value for every importer in the
    /// container.
    /// </summary>
    [Export(typeof(IJobService))]
    [Shared]
    public class JobService : ServiceBase, IJobService
    {
        private IConfigureManager configManager;
        /// <summary>
        /// Set by Create and Open and cleared by CloseActiveJob. GetJobLastOpened reads the stored
        /// entry but does not set this field.
        /// </summary>
        NamePoco activeJob;

        [ImportingConstructor]
        public JobService (IConfigureManager configManager)
        {
            this.configManager = configManager;
        }

        public NamePoco ActiveJob
        {
            get
            {
                return activeJob;
            }

        }

        /// <summary>
        /// Each entry is deserialized only to read its name, which is paired with the entry's third
        /// tuple item converted to local time. The result is null when the manager returns null,
        /// and an exception from any entry makes the whole result null.
        /// </summary>
        public List<NamePoco> List()
        {
            try
            {
                var jobContentColl = configManager.GetValuesNameLike(ConfigTags.JobPattern);
                if (jobContentColl != null)
                {
                    var jobList = new List<NamePoco>();
                    jobContentColl.ForEach(item =>
                    {
                        var job = ServiceMethod.DeserialContent<JobPoco>(item.Item2);
                        jobList.Add(new NamePoco { Name = job.Name, UpdateTime = item.Item3.ToLocalTime() });
                    });
                    return jobList;
                }
                return null;
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return null;
            }
        }
        /// <summary>
        /// open job after create
        /// </summary>
        /// <param name="job">job to create</param>
        /// <returns></returns>
        public NamePoco Create(JobPoco job, bool notOpen=false)
        {
            // A failed Add is handed back as its own result code inside a NamePoco. After adding,
            // the entry is read back for its stored time (Item2); if that read fails the new entry
            // is removed and the read's code returned. With notOpen left false, the new job
            // becomes active and is written as the last opened job.
            try
            {
                if (job == null)
                    return new NamePoco(ReturnCode.ParamError);

                string content = ServiceMethod.SerialContent<JobPoco>(job);
                string key = ConfigTags.JobConfigHead + job.Name;

                //not exist
                var ret = configManager.Add(key, content, false);
                if (!ret.IsSuccess())
                    return new NamePoco(ret);
                Tuple<string, DateTime, DateTime> contentWithTime;
                ret = configManager.TryGetValueWithTime(key, out contentWithTime);
                if (!ret.IsSuccess())
                {
                    configManager.Remove(key);
                    return new NamePoco(ret);
                }
                var namePoco = new NamePoco
                {
                    Name = job.Name,
                    Status = ReturnCode.JobCreated,
                    UpdateTime = contentWithTime.Item2.ToLocalTime()
                };
                //If the job is to be opened, update activeJob
                if (notOpen == false)
                {
                    activeJob = namePoco as NamePoco;
                    // The result of this write is not checked, so the in-memory active job is set
                    // even if persisting it fails.
                    SetJobLastOpened(namePoco);
                }
               
                return namePoco as NamePoco;
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return new NamePoco(ReturnCode.ParamError);
            }

        }
        /// <summary>
        /// if success, active job is opened and saved
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public JobPoco Open(NamePoco job)
        {
            // Only job.Name builds the key, but the passed object itself becomes the active job.
            // The job becomes active only when the stored content deserializes to a non-null
            // JobPoco. UpdateTime is taken from Item2 as stored, without conversion to local time.
            try
            {
                if (job == null)
                    return null;
                string key = ConfigTags.JobConfigHead + job.Name;
                Tuple<string, DateTime,DateTime> contentWithTime;
                if (configManager.TryGetValueWithTime(key, out contentWithTime).IsSuccess())
                {

                    JobPoco jobPoco =ServiceMethod.DeserialContent<JobPoco>(contentWithTime.Item1);
                    if (jobPoco != null)
                    {
                        activeJob = job;
                        SetJobLastOpened(job);
                        jobPoco.UpdateTime = contentWithTime.Item2;
                    }
                    return jobPoco;
                }
                //not exist
                return null;
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return null;
            }


        }
        /// <summary>
        /// save jobPoco's all field besides save tickTime.
        /// </summary>
        /// <param name="job"></param>
        /// <returns>NamePoco contain ReturnCode.JobSaved if success, </returns>
        public NamePoco Save(JobPoco job)
        {
            // The key comes from job.Name, so the entry written is whichever one matches the name
            // now in the object. A null job, a failed Update and a caught exception all return
            // ParamError, so callers cannot tell them apart.
            try
            {
                if (job == null)
                    return new NamePoco(ReturnCode.ParamError);
                string key = ConfigTags.JobConfigHead + job.Name;
                string content = ServiceMethod.SerialContent<JobPoco>(job);
                if (configManager.Update(key, content).IsSuccess())
                {
                    return (new NamePoco(ReturnCode.JobSaved));
                }
                else
                {
                    return (new NamePoco(ReturnCode.ParamError));
                }

            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return new NamePoco(ReturnCode.ParamError);
            }

        }
        /// <summary>
        /// if no err, return current active job
        /// 
        /// if has error or not found, return null
        /// </summary>
        /// <returns>null for default</returns>
        public JobPoco GetActiveJob()
        {
            // Reloads the active job from storage on every call through GetJobInfo, so changes
            // saved after opening are seen. The result is null when no job is active or the entry
            // is gone.
            if (ActiveJob == null)
                return null;
            return GetJobInfo(ActiveJob);
        }
        /// <summary>
        /// Get the job info by job name.
        /// </summary>
        /// <param name="job">Job info which defined the job name.</param>
        /// <returns>The job info which defined by the job parameter.</returns>
        public JobPoco GetJobInfo(NamePoco job)
        {
            // Reads the same way as Open but changes neither the active job nor the last-opened
            // entry, and converts UpdateTime to local time.
            try
            {
                if (job == null)
                    return null;
                string key = ConfigTags.JobConfigHead + job.Name;
                Tuple<string, DateTime, DateTime> contentWithTime;
                if (configManager.TryGetValueWithTime(key, out contentWithTime).IsSuccess())
                {
                    JobPoco jobPoco = ServiceMethod.DeserialContent<JobPoco>(contentWithTime.Item1);
                    if (jobPoco != null)
                    {
                        jobPoco.UpdateTime = contentWithTime.Item2.ToLocalTime();
                    }
                    return jobPoco;
                }
                //not exist
                return null;
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return null;
            }
        }
        /// <summary>
        /// clear the memory value activeJob and the last opened job.
        /// </summary>
        /// <returns></returns>
        public bool CloseActiveJob()
        {
            // Returns true even when the stored entry is not updated, because SetJobLastOpened
            // catches its own errors and its false result is not checked here. After this, the
            // last-opened entry holds serialized null.
            try
            {
                activeJob = null;
                SetJobLastOpened(null);
                return true;
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return false;
            }

        }

        /// <summary>
        /// Removes only the job's own entry; traverse and station setup entries keyed by the same
        /// job name are left in place.
        /// </summary>
        public bool Delete(NamePoco job)
        {
            try
            {
                if (job == null)
                    return false;
                string key = ConfigTags.JobConfigHead + job.Name;
                return configManager.Remove(key).IsSuccess();
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return false;
            }

        }
        /// <summary>
        /// If the entry cannot be read, it is created with an empty NamePoco and that is returned,
        /// or null if creating fails. Otherwise it returns whatever was last written, which after
        /// CloseActiveJob is the deserialized form of null.
        /// </summary>
        public NamePoco GetJobLastOpened()
        {
            try
            {
                Tuple<string, DateTime, DateTime> contentWithTime;
                if (!configManager.TryGetValueWithTime(ConfigTags.JobLastOpened, out contentWithTime).IsSuccess())
                {
                    return CreateJobLastOpened();
                }
                return ServiceMethod.DeserialContent<NamePoco>(contentWithTime.Item1);
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return null;
            }

        }
        /// <summary>
        /// Writes with Update rather than Add; in this class, only CreateJobLastOpened adds the
        /// entry.
        /// </summary>
        private bool SetJobLastOpened(NamePoco jobLastOpenedValue)
        {
            try
            {
                var content = ServiceMethod.SerialContent<NamePoco>(jobLastOpenedValue);
                return configManager.Update(ConfigTags.JobLastOpened, content).IsSuccess();
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return false;
            }

        }
        /// <summary>
        /// Adds an empty NamePoco and reads the entry back to confirm it. A failed read removes the
        /// entry and gives null. On success it returns the in-memory default object, not the
        /// content read back.
        /// </summary>
        private NamePoco CreateJobLastOpened()
        {
            var key = ConfigTags.JobLastOpened;
            NamePoco defaultValuePoco = new NamePoco();
            var content = ServiceMethod.SerialContent<NamePoco>(defaultValuePoco);

            if (configManager.Add(key, content, false).IsSuccess())
            {
                Tuple<string, DateTime, DateTime> contentWithTime;
                if (!configManager.TryGetValueWithTime(key, out contentWithTime).IsSuccess())
                {

                    configManager.Remove(key);
                    return null;

                }
                return defaultValuePoco;
            }
            return null;
        }
        #region traverse future

        /// <summary>
        /// The traverse pattern's placeholder is replaced by the job name; a null job throws inside
        /// the try and yields null. Select is lazy, so deserialization happens when the caller
        /// enumerates, outside this try, and errors there are not caught here. With reverse set,
        /// entries come back in the opposite order to the manager's.
        /// </summary>
        public IEnumerable<TraversePoco> ListTraverses(NamePoco job, bool reverse)
        {
            try
            {
                var traverseContentColl = configManager.GetValuesNameLike(ConfigTags.TraversePattern.Replace(ConfigTags.ConfigReplace, job.Name));
                if (traverseContentColl != null)
                {
                    var traverseList = traverseContentColl.Select(x => ServiceMethod.DeserialContent<TraversePoco>(x.Item2));
                    if (reverse)
                        return traverseList.Reverse();
                    return traverseList;
                }
                return null;
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return null;
            }

        }
        /// <summary>
        /// Follows the same add, read back and remove-on-failure steps as Create, under a key of
        /// the job's traverse head plus the traverse name. The success result reuses the JobCreated
        /// status, and the active job is left unchanged.
        /// </summary>
        public NamePoco CreateTraverse(TraversePoco traverse, NamePoco job)
        {
            try
            {
                if (traverse == null || job == null)
                    return new NamePoco(ReturnCode.ParamError);
                string content = ServiceMethod.SerialContent<TraversePoco>(traverse);
                string key = ConfigTags.TraverseHead.Replace(ConfigTags.ConfigReplace, job.Name) + traverse.Name;

                //not exist
                var ret = configManager.Add(key, content, false);
                if (!ret.IsSuccess())
                    return new NamePoco(ret);
                Tuple<string, DateTime, DateTime> contentWithTime;
                ret = configManager.TryGetValueWithTime(key, out contentWithTime);
                if (!ret.IsSuccess())
                {
                    configManager.Remove(key);
                    return new NamePoco(ret);
                }
                // A created traverse is reported with the created status and its stored time.
                return new NamePoco
                {
                    Name = traverse.Name,
                    Status = ReturnCode.JobCreated,
                    UpdateTime = contentWithTime.Item2.ToLocalTime()
                };
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return new NamePoco(ReturnCode.ParamError);
            }

        }
        /// <summary>
        /// Returns null when either argument is null or the entry is absent; UpdateTime is
        /// converted to local time as in GetJobInfo.
        /// </summary>
        public TraversePoco GetTraverse(NamePoco traverse, NamePoco job)
        {
            try
            {
                if (traverse == null || job == null)
                    return null;
                string key = ConfigTags.TraverseHead.Replace(ConfigTags.ConfigReplace, job.Name) + traverse.Name;
                Tuple<string, DateTime, DateTime> contentWithTime;
                if (configManager.TryGetValueWithTime(key, out contentWithTime).IsSuccess())
                {
                    TraversePoco traversePoco = ServiceMethod.DeserialContent<TraversePoco>(contentWithTime.Item1);
                    if (traversePoco != null)
                    {
                        traversePoco.UpdateTime = contentWithTime.Item2.ToLocalTime();
                    }
                    return traversePoco;
                }
                return null;
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return null;
            }


        }
        /// <summary>
        /// Success is reported with the JobSaved status, as for jobs, and every failure with
        /// ParamError.
        /// </summary>
        public NamePoco UpdateTraverse(TraversePoco traverse, NamePoco job)
        {
            try
            {
                if (traverse == null || job == null)
                    return new NamePoco(ReturnCode.ParamError);

                string key = ConfigTags.TraverseHead.Replace(ConfigTags.ConfigReplace, job.Name) + traverse.Name;
                string content = ServiceMethod.SerialContent<TraversePoco>(traverse);
                if (configManager.Update(key, content).IsSuccess())
                {
                    return new NamePoco(ReturnCode.JobSaved);
                }
                else
                {
                    return new NamePoco(ReturnCode.ParamError);
                }
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return new NamePoco(ReturnCode.ParamError);
            }
        }
        /// <summary>
        /// Only traverse.Name and job.Name are used to find the entry to remove.
        /// </summary>
        public bool DeleteTraverse(TraversePoco traverse, NamePoco job)
        {
            try
            {
                if (traverse == null || job == null)
                    return false;
                string key = ConfigTags.TraverseHead.Replace(ConfigTags.ConfigReplace, job.Name) + traverse.Name;
                return configManager.Remove(key).IsSuccess();
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return false;
            }

        }
        #endregion
        #region stationSetup
        /// <summary>
        /// Stores a new, empty OpticalStation under the given key and returns it; the result is
        /// null if Add fails or throws.
        /// </summary>
        private OpticalStation CreateStationSetup(NamePoco job, string key)
        {
            try
            {
                var stationPoco = new OpticalStation();
                string content = ServiceMethod.SerialContent<OpticalStation>(stationPoco);
                if (configManager.Add(key, content, false).IsSuccess())
                {
                    return stationPoco;
                }
                return null;
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return null;
            }

        }
        /// <summary>
        /// The first read of a job's station setup creates and stores an empty one, so a missing
        /// entry yields a new object rather than null. Null comes back only for a null job, a
        /// failed create or an exception.
        /// </summary>
        public OpticalStation GetStationSetup(NamePoco job)
        {
            try
            {
                if (job == null)
                    return null;
                string key = ConfigTags.StatonSetupHead + job.Name;
                Tuple<string, DateTime, DateTime> contentWithTime;
                if (configManager.TryGetValueWithTime(key, out contentWithTime).IsSuccess())
                {
                    return ServiceMethod.DeserialContent<OpticalStation>(contentWithTime.Item1);
                }
                return CreateStationSetup(job, key);
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return null;
            }
        }
        /// <summary>
        /// Overwrites the entry under the same key that GetStationSetup reads and creates.
        /// </summary>
        public  NamePoco UpdateStationSetup(OpticalStation stationSetup, NamePoco job)
        {
            try
            {
                if (stationSetup == null || job == null)
                    return new NamePoco(ReturnCode.ParamError);

                string key = ConfigTags.StatonSetupHead + job.Name;
                string content = ServiceMethod.SerialContent<OpticalStation>(stationSetup);
                if (configManager.Update(key, content).IsSuccess())
                {
                    return new NamePoco(ReturnCode.JobSaved);
                }
                else
                {
                    return new NamePoco(ReturnCode.ParamError);
                }
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return new NamePoco(ReturnCode.ParamError);
            }
        }
        /// <summary>
        /// delete the station setup of the job
        /// </summary>
        /// <param name="job"></param>
        /// <returns></returns>
        public bool DeleteStationSetup(NamePoco job)
        {
            // After removal, the next GetStationSetup for this job creates a fresh empty setup.
            try
            {
                if (job == null)
                    return false;
                string key = ConfigTags.StatonSetupHead + job.Name;
                return configManager.Remove(key).IsSuccess();
            }
            catch (Exception e)
            {
                Logger<JobService>(this).Error(e.ToString());
                return false;
            }

        }
        #endregion
    }
}
