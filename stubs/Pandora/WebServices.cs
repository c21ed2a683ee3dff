// Stand-in of the app's online licence-key service (Pandora.WebServices): the key server can't be
// reached from here, so it always refuses - no key has details and no passcode is given.
namespace Pandora
{
    public static class WebServices
    {
        /// <summary>What the key server tells of a key.</summary>
        public class Response
        {
            public string popn { get; set; }
            public string partNumber { get; set; }
            public string hardwareSN { get; set; }
            public string passcodeGenerationUTC { get; set; }
        }

        /// <summary>Always null: the server knows no key.</summary>
        public static Response GetDetails(string popn)
        {
            return null;
        }

        /// <summary>Always null: the server gives no passcode.</summary>
        public static Response GetPasscode(string popn, string hardwareSN)
        {
            return null;
        }
    }
}
