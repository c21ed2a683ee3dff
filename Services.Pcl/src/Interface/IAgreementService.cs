/*
 * Service contract to get and set the agreement version check as an AgreementCheckPoco; setting it
 * returns a bool.
 */
using Trimble.Ems.Lsi;
using Services.Pcl.Poco;

namespace Services.Pcl.Interface
{
    /// <summary>
    /// AgreementService
    /// </summary>
    public interface IAgreementService : IService
    {
        AgreementCheckPoco GetVersionCheck();

        bool SetVersionCheck(AgreementCheckPoco agreementCheckPoco);
    }
}
