/*
 * Keeps an agreement check record under one configuration key, read by GetVersionCheck and written
 * by SetVersionCheck through the injected configuration manager. A missing record is created on
 * first read with version 0 and not agreed, then read back to confirm it; if that read fails, the
 * new entry is removed. Exceptions are logged and returned as null or false.
 */
using System;
using System.Collections.Generic;
using System.Composition;
using Trimble.Ems.Cross;
using Trimble.Ems.Definition;
using Trimble.Ems.Lsi;
using Services.Pcl.Utils;
using Services.Pcl.Poco;
using Services.Pcl.Interface;
namespace Services.Pcl.Services
{
    [Export(typeof(IAgreementService))]
    [Shared]
    public class AgreementService : ServiceBase, IAgreementService
    {
        private Trimble.Ems.Lsi.IConfigureManager configManager;

        [ImportingConstructor]
        public AgreementService(Trimble.Ems.Lsi.IConfigureManager configManager)
        {
            this.configManager = configManager;
        }
        public AgreementCheckPoco GetVersionCheck()
        {
            try
            {
                Tuple<string, DateTime, DateTime> res;
                // Only the string part of the tuple is used; the two DateTime values are ignored.
                // Any failed read counts as a missing record and leads to creation.
                if (configManager.TryGetValueWithTime(ConfigTags.AgreementCheck, out res).IsSuccess() == false)
                {
                    return CreateAgreementCheck();
                }
                return res.Item1.DeserialContent<AgreementCheckPoco>();
            }
            catch (Exception ex)
            {
                Log.Logger<AgreementService>(this).Error(ex.ToString());
            }
            // Reached only after an exception, so callers get null here just as when creation
            // fails.
            return null;

        }

        AgreementCheckPoco CreateAgreementCheck()
        {
            string strKey = ConfigTags.AgreementCheck;
            var init = new AgreementCheckPoco()
            {
                VersionNo = 0,
                Agreed = false
            };
            string content = init.SerialContent<AgreementCheckPoco>();
            if (configManager.Add(strKey, content, false).IsSuccess())
            {
                Tuple<string, DateTime, DateTime> res;
                // Reads the key back after adding it; if that fails, the key is removed again so
                // no unreadable entry stays behind, and null is returned.
                if (configManager.TryGetValueWithTime(strKey, out res).IsSuccess() == false)
                {
                    configManager.Remove(strKey);
                    return null;
                }
                return init;
            }
            return null;
        }

        public bool SetVersionCheck(AgreementCheckPoco agreementCheckPoco)
        {
            try
            {
                string strKey = ConfigTags.AgreementCheck;
                string content = agreementCheckPoco.SerialContent<AgreementCheckPoco>();
                // Writes with Update, not Add; the record is created only through GetVersionCheck.
                return configManager.Update(strKey, content).IsSuccess();
            }
            catch (Exception ex)
            {
                Log.Logger<AgreementService>(this).Error(ex.ToString());
            }
            return false;
        }
    }
}
