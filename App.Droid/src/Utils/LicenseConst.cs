namespace App.Droid.Utils
{
    /// <summary>
    /// Names and placeholders of the licensing. No key is kept here: SuperKey is null, so no
    /// typed key can equal it, and the licence server at EmsHost (this machine) does not answer.
    /// </summary>
    public static class LicenseConst
    {
        /// <summary>
        /// Signs the local licence file when it is written and when it is checked.
        /// </summary>
        public const string MixPWD = "MIX_PASSWORD_PLACEHOLDER";

        public const string SuperKey = null;

        /// <summary>
        /// Compared with characters 7 to 9 of a typed key.
        /// </summary>
        public const string PPPKey = "PPP";

        public const string PartNumber = "PART_NUMBER_PLACEHOLDER";

        public const string ProductName = "PRODUCT_NAME_PLACEHOLDER";

        public const string EmsHost = "http://localhost";

        public const string TpsdkUserName = "";

        public const string TpsdkPassWord = "";

        public const string TpsdkPartNumber = "TPSDK_PART_NUMBER_PLACEHOLDER";

        public const string TpsdkProductName = "TPSDK_PRODUCT_NAME_PLACEHOLDER";

        public const string TpsdkProductId = "TPSDK_PRODUCT_ID_PLACEHOLDER";

        public const string TpsdkNewSensorDrivers = "TPSDK_NEW_SENSOR_DRIVERS_PLACEHOLDER";

        /// <summary>
        /// The check for a newer build is not licensed.
        /// </summary>
        public const bool Feature_Upgrade = false;
    }
}
