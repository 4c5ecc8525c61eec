/*
 * Links a project and a team, holding both models and the project users under that link.
 */
using TELTATRO.CloudKit.Models.Team;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectTeamModel
    {
        public int ProjectId { get; set; }
        public ProjectModel Project { get; set; }
        public int TeamId { get; set; }
        public TeamModel Team { get; set; }
        public ICollection<ProjectUserModel> ProjectUsers { get; set; }
    }
}
