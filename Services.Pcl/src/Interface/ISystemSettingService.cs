/*
 * Open takes no key, so there is one settings record; Save stores it and returns a NamePoco.
 */
using Services.Pcl.Poco;
using Trimble.Ems.Lsi;

namespace Services.Pcl.Interface
{
    public interface ISystemSettingService : IService
    {
        // open
        SystemSettingPoco Open();

        // save
        NamePoco Save(SystemSettingPoco setting);
    }
}
