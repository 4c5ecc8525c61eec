/*
 * Links one user to a license with a status and per-user settings, plus bookmarked projects and
 * report-tile projects, each holding a project id and its project model.
 */
using TELTATRO.CloudKit.Domain.Licenses;
using TELTATRO.CloudKit.Models.Identity;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.License
{
    public class LicenseUserModel
    {
        public int Id { get; set; }
        public UserModel User { get; set; }
        public LicenseUserStatus Status { get; set; }
        /// <summary>
        /// Derived from Status on each read: it is false only for Banned and true for every other
        /// status. IsDeleted plays no part, so a deleted user can still read as active.
        /// </summary>
        public bool IsActive => Status != LicenseUserStatus.Banned;
        public bool IsDeleted { get; set; }
        public string HomeDashBoardSettings { get; set; }

        public IList<LicenseUserProjectBookmarkModel> ProjectsBookmarks { get; set; }

        public IList<LicenseUserProjectReportTilesModel> ReportTileProjects { get; set; }
    }

    public class LicenseUserProjectBookmarkModel
    {
        public int ProjectId { get; set; }
        public Project.ProjectModel Project { get; set; }
    }

    public class LicenseUserProjectReportTilesModel
    {
        public int ProjectId { get; set; }
        public Project.ProjectModel Project { get; set; }
    }
}
