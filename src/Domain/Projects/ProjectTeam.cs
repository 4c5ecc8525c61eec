/*
 * Join row between a project and a team.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace TELTATRO.CloudKit.Domain.Projects
{
    public class ProjectTeam
    {
        public int ProjectId { get; set; }

        public Project Project { get; set; }

        public int TeamId { get; set; }

        public Team Team { get; set; }

        /// <summary>
        /// Hidden from JSON output. It returns the project's own user list, so Project must be
        /// loaded or the getter throws.
        /// </summary>
        [JsonIgnore]
        public ICollection<ProjectUser> ProjectUsers => Project.ProjectUsers;
    }
}
