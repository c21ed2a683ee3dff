/*
 * Reads and stores the version-check settings as a VersionCheckPoco; saving returns a bool.
 */
using Trimble.Ems.Lsi;
using Services.Pcl.Poco;

namespace Services.Pcl.Interface
{
    public interface IUpdateService : IService
    {
        VersionCheckPoco GetVersionCheck();

        bool SetVersionCheck(VersionCheckPoco versionCheckPoco);
    }
}
