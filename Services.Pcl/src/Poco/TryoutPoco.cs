namespace Services.Pcl.Poco
{
    /// <summary>
    /// TryoutPoco
    /// </summary>
    public class TryoutPoco : NamePoco
    {
        /// <summary>
        /// AllowedShowTryout
        /// </summary>
        public bool AllowedShowTryout { get; set; }

        /// <summary>
        /// IsTryout
        /// </summary>
        public bool IsTryout { get; set; }
    }
}
