using System.Globalization;

namespace App.Droid.Utils
{
    /// <summary>
    /// The UpgradeMessage class.
    /// </summary>
    public class UpgradeMessage
    {
        /// <summary>
        /// Gets or sets the Id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the Version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the Uri.
        /// </summary>
        public string Uri { get; set; }

        /// <summary>
        /// Gets or sets the Description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Stays 0 unless a caller sets it.
        /// </summary>
        public int result = 0;

        /// <summary>
        /// Returns a string that represents the UpgradeMessage.
        /// </summary>
        /// <returns>
        /// A string that represents the UpgradeMessage.
        /// </returns>
        public override string ToString()
        {
            // Uses the invariant culture, so the text is the same on every device locale. Null
            // fields appear as empty.
            return string.Format(CultureInfo.InvariantCulture, "Version:{0}, Message:{1}, Path:{2}", this.Version,
                this.Description, this.Uri);
        }
    }
}
