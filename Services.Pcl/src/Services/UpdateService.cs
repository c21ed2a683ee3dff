/*
 * Keeps a version-check record in configuration, serialized under a single tag. GetVersionCheck
 * reads the record with its stored timestamps and creates a default record on first use.
 * SetVersionCheck overwrites the record. Failures are logged and reported as null or false.
 */
using System;
using System.Composition;

using Services.Pcl.Interface;
using Services.Pcl.Poco;
using Services.Pcl.Utils;
using Trimble.Ems.Cross;
using Trimble.Ems.Lsi;
using Trimble.Ems.Definition;

namespace Services.Pcl.Services
{
    [Export(typeof(IUpdateService)), Shared]
    public class UpdateService : ServiceBase, IUpdateService
    {
        private IConfigureManager configManager;

        [ImportingConstructor]
        public UpdateService(IConfigureManager configManager)
        {
            this.configManager = configManager;
        }

        public VersionCheckPoco GetVersionCheck()
        {
            try
            {
                Tuple<string, DateTime, DateTime> tupleItems;

                if (!configManager.TryGetValueWithTime(ConfigTags.VersionCheck, out tupleItems).IsSuccess())
                {
                    return CreateVersionCheck();
                }
                VersionCheckPoco versionCheckPoco = tupleItems.Item1.DeserialContent<VersionCheckPoco>();
                // The deserialized CheckDateTime is replaced by the third DateTime returned
                // alongside the value, converted to local time.
                versionCheckPoco.CheckDateTime = tupleItems.Item3.ToLocalTime();
                return versionCheckPoco;
            }
            catch (Exception e)
            {
                Log.Logger<UpdateService>(this).Error(e.ToString());
                return null;
            }
        }

        public bool SetVersionCheck(VersionCheckPoco versionCheckPoco)
        {
            try
            {
                string key = ConfigTags.VersionCheck;
                string value = versionCheckPoco.SerialContent();

                return configManager.Update(key, value).IsSuccess();

            }
            catch (Exception e)
            {
                Log.Logger<UpdateService>(this).Error(e.ToString());

                return false;
            }
        }

        /// <summary>
        /// Writes a record whose CheckDateTime is default(DateTime) and confirms it reads back. If
        /// the read fails, it removes the key and returns null. The returned record keeps the
        /// default CheckDateTime, unlike later reads, which take it from the stored time.
        /// </summary>
        VersionCheckPoco CreateVersionCheck()
        {
            string key = ConfigTags.VersionCheck;
            VersionCheckPoco versionCheckPoco = new VersionCheckPoco { CheckDateTime = default(DateTime) };
            string value = versionCheckPoco.SerialContent();

            if (configManager.Add(key, value, false).IsSuccess())
            {
                Tuple<string, DateTime, DateTime> tupleItems;

                if (!configManager.TryGetValueWithTime(key, out tupleItems).IsSuccess())
                {
                    configManager.Remove(key);
                    return null;
                }

                return versionCheckPoco;
            }

            return null;
        }
    }
}
