// Stand-in of the vendor SDK's licence service (Trimble.Licensing): the licence server can't be had here, so
// it always refuses. The handheld has no licensing serial number, no product licence can be added, none is
// held and no licence can be downloaded; no setting, date or file changes that.
namespace Trimble.Licensing
{
    public static class LicensingFactory
    {
        public static V1.ILicensing CreateV1Licensing()
        {
            return new V1.RefusingLicensing();
        }
    }
}

namespace Trimble.Licensing.V1
{
    public enum Status
    {
        SOk = 0,
        SNotAvailable = 1,
    }

    public class SerialNumber
    {
        public Status Status { get; set; }
        public string Serial { get; set; }
    }

    public class ProductLicense
    {
        public string License { get; set; }
    }

    public interface ILicensing
    {
        SerialNumber SerialNumber { get; }
        ProductLicense DefaultLicense { get; }
        void AddProductLicense(string userName, string password, string partNumber, string serialNumber);
        bool DownloadLicense();
        bool HasProductLicense(string productName, string productId);
    }

    /// <summary>The only licensing there is: every request is refused.</summary>
    internal class RefusingLicensing : ILicensing
    {
        public SerialNumber SerialNumber
        {
            get { return new SerialNumber { Status = Status.SNotAvailable, Serial = string.Empty }; }
        }

        public ProductLicense DefaultLicense
        {
            get { return new ProductLicense { License = string.Empty }; }
        }

        public void AddProductLicense(string userName, string password, string partNumber, string serialNumber)
        {
            throw new System.UnauthorizedAccessException("The licence server refuses: no product licence can be added.");
        }

        public bool DownloadLicense()
        {
            return false;
        }

        public bool HasProductLicense(string productName, string productId)
        {
            return false;
        }
    }
}

namespace Trimble.Ems.License
{
    /// <summary>The code imports this namespace and calls nothing in it; it holds only this marker.</summary>
    internal static class LicenseNamespace
    {
    }
}
