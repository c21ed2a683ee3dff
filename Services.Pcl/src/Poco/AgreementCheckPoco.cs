namespace Services.Pcl.Poco
{
    /// <summary>
    /// AgreementCheckPoco
    /// </summary>
    public class AgreementCheckPoco : NamePoco
    {
        /// <summary>
        /// VersionNo
        /// </summary>
        public int VersionNo { get; set; }

        /// <summary>
        /// Recorded per VersionNo, so a new agreement version needs a fresh record.
        /// </summary>
        public bool Agreed { get; set; }
    }
}
