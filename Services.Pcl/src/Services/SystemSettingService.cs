/*
 * Keeps one system settings record (units, decimal places, precision limits and miscellaneous
 * flags) in the configuration store as serialized content under a single fixed key. Open reads
 * that record, and on first use it writes the defaults from GetDefaultSettingPoco through Create.
 * Save overwrites the record through Update. Exceptions from the store or from serialization are
 * logged and become null or an ExceptionOccured status, so they never reach the caller.
 */
using System;
using System.Composition;

using Trimble.Ems.Lsi;
using Trimble.Ems.Definition;

using Services.Pcl.Interface;
using Trimble.Ems.Cross;
using Trimble.Ems.Units;
using Utils.Pcl;
using Services.Pcl.Utils;
using Services.Pcl.Poco;

namespace Services.Pcl.Services
{
    [Export(typeof(ISystemSettingService)), Shared]
    public class SystemSettingService : ServiceBase, ISystemSettingService
    {
        private IConfigureManager configManager;

        /// <summary>
        /// The single fixed record id. Open and Save both use the key SettingConfigHead + 999.
        /// </summary>
        private int SETTING_ID = 999;

        [ImportingConstructor]
        public SystemSettingService(IConfigureManager configManager)
        {
            this.configManager = configManager;
        }

        /// <summary>
        /// Passes the store's ReturnCode straight through; only an exception is turned into
        /// ExceptionOccured.
        /// </summary>
        ReturnCode Create(SystemSettingPoco setting)
        {
            try
            {
                // The key uses the Id carried by the setting, not SETTING_ID. It matches the key
                // Open reads only because GetDefaultSettingPoco sets Id to 999.
                string id = ConfigTags.SettingConfigHead + setting.Id;

                string value = setting.SerialContent();
                // A false third argument is passed to Add, as in every other Add here. Open only
                // ever calls Create after TryGetValue fails.
                return configManager.Add(id, value, false);
            }
            catch (Exception e)
            {
                Log.Logger<SystemSettingService>(this).Error(e.ToString());
                return ReturnCode.ExceptionOccured;
            }
        }
        /// <summary>
        /// Builds every section as a new object, so the returned defaults share no instances with
        /// earlier calls.
        /// </summary>
        SystemSettingPoco GetDefaultSettingPoco()
        {
            SystemSettingPoco settingPoco = new SystemSettingPoco();
            settingPoco.Id = SETTING_ID;

            settingPoco.Unit = new Unit();
            settingPoco.Unit.Length = DistanceType.Meters;
            settingPoco.Unit.Angle = AngleType.Dms;
            settingPoco.Unit.Area = AreaType.SquareMeters;
            settingPoco.Unit.Temperature = TemperatureType.Celsius;
            settingPoco.Unit.Pressure = PressureType.Hectopascal;

            settingPoco.DecimalCount = new DecimalCount();
            settingPoco.DecimalCount.Distance = 4;
            settingPoco.DecimalCount.Area = 4;
            settingPoco.DecimalCount.Angle = 10;
            settingPoco.DecimalCount.Temperature = 2;
            settingPoco.DecimalCount.Pressure = 2;


            settingPoco.Precision = new Precision();
            // 1.5 / 100 and 2 / 100 give 0.015 and 0.02, which would be 1.5 cm and 2 cm if the
            // unit is metres.
            settingPoco.Precision.HPrecision = 1.5 / 100.0;
            settingPoco.Precision.VPrecision = 2 / 100.0;
            settingPoco.Precision.PDOP = 6;
            // 0.0139 degrees is about 50 arc-seconds.
            settingPoco.Precision.HorizontalAngle = 0.0139;
            settingPoco.Precision.VerticalAngle = 0.0139;
            // SlopDistance uses the same 2 / 100 = 0.02 as VPrecision.
            settingPoco.Precision.SlopDistance = 2 / 100.0;

            settingPoco.Miscellaneous = new Miscellaneous();
            settingPoco.Miscellaneous.FilterInstrumentName = true;
            settingPoco.Miscellaneous.DataOrderDesending = false;

            return settingPoco;
        }
        public SystemSettingPoco Open()
        {
            try
            {
                // This key must stay identical to the one Create builds, or Open would add
                // defaults on every call without finding them.
                string id = ConfigTags.SettingConfigHead + SETTING_ID;
                string value;

                // On first use the defaults are written and then read back, so the object returned
                // is always the deserialized stored value.
                if (!configManager.TryGetValue(id, out value).IsSuccess())
                {
                    if (Create(GetDefaultSettingPoco()).IsSuccess())
                    {
                        // If the read-back fails after a successful add, null is returned and the
                        // added entry is left in the store.
                        if (!configManager.TryGetValue(id, out value).IsSuccess())
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }

                SystemSettingPoco setting = value.DeserialContent<SystemSettingPoco>();

                // A null from deserializing falls through to the final return null, the same
                // result as an exception.
                if (setting != null)
                {
                    return setting;
                }
            }
            catch (Exception e)
            {
                Log.Logger<SystemSettingService>(this).Error(e.ToString());
            }
            return null;
        }

        /// <summary>
        /// A failed Update and an exception both give ExceptionOccured, so a caller cannot tell a
        /// store refusal from an error.
        /// </summary>
        public NamePoco Save(SystemSettingPoco setting)
        {
            try
            {
                string id = ConfigTags.SettingConfigHead + SETTING_ID;
                string value = setting.SerialContent();

                // Update is used, not Add, so Save relies on Open having already created the
                // entry.
                if (configManager.Update(id, value).IsSuccess())
                {
                    return new NamePoco(ReturnCode.Success);
                }
                else
                {
                    return new NamePoco(ReturnCode.ExceptionOccured);
                }

            }
            catch (Exception e)
            {
                Log.Logger<SystemSettingService>(this).Error(e.ToString());
                return new NamePoco(ReturnCode.ExceptionOccured);
            }
        }
    }
}
