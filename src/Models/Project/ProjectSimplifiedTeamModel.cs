/*
 * Links a project to a team by ids, with the team model.
 */
using TELTATRO.CloudKit.Models.Team;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectSimplifiedTeamModel
    {
        public int ProjectId { get; set; }
        public int TeamId { get; set; }
        public TeamModel Team { get; set; }
    }
}
