namespace TELTATRO.CloudKit.Domain.Licenses
{
    #region || Using ||

    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    ///     License User class
    /// </summary>
    public class LicenseUser : Entity
    {
        /// <summary>
        /// Gets or sets the user id.
        /// </summary>
        public String UserId { get; set; }

        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        public Identity.User User { get; set; }

        /// <summary>
        /// Gets or sets the user status.
        /// </summary>
        public LicenseUserStatus Status { get; set; }

        /// <summary>
        /// Gets or sets the license group.
        /// </summary>
        public LicenseGroup LicenseGroup { get; set; }

        /// <summary>
        /// Gets or sets the projects bookmarks.
        /// </summary>
        public ICollection<LicenseUserProjectBookmark> ProjectsBookmarks { get; set; }

        /// <summary>
        /// Gets or sets the projects RT set.
        /// </summary>
        public ICollection<LicenseUserProjectReportTiles> ReportTileProjects { get; set; }

        /// <summary>
        /// Gets a value indicating whether the user is counted.
        /// </summary>
        public bool IsCountedUser { get { return Status != LicenseUserStatus.Deactivate; } }
    }
}
