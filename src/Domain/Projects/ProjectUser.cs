/*
 * Join row that gives a user a role on a project, with that user's dashboard settings kept as a
 * string and the report tiles linked to the membership.
 */
#region

using System.Collections.Generic;
using TELTATRO.CloudKit.Domain.Builds;
using TELTATRO.CloudKit.Domain.Identity;
using TELTATRO.CloudKit.Domain.ReportTiles;

#endregion

namespace TELTATRO.CloudKit.Domain.Projects
{
    public class ProjectUser
    {
        public string UserId { get; set; }

        public User User { get; set; }

        public int ProjectId { get; set; }

        public Project Project { get; set; }

        public ProjectRole Role { get; set; }

        public string ProjectDashBoardSettings { get; set; }
        public virtual ICollection<ProjectUserReportTile> ReportTiles { get; set; }
    }
}
