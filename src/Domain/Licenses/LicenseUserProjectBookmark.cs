namespace TELTATRO.CloudKit.Domain.Licenses
{
    #region || Using ||

    using Projects;

    #endregion

    /// <summary>
    /// License user project bookmark class.
    /// </summary>
    public class LicenseUserProjectBookmark
    {
        #region Properties

        /// <summary>
        /// Gets or sets the license user id.
        /// </summary>
        public int LicenseUserId { get; set; }

        /// <summary>
        /// Gets or sets the license user.
        /// </summary>
        public LicenseUser LicenseUser { get; set; }

        /// <summary>
        /// Gets or sets the project id.
        /// </summary>
        public int ProjectId { get; set; }

        /// <summary>
        /// Gets or sets the bookmarked project.
        /// </summary>
        public Project Project { get; set; }

        #endregion
    }
}
