/*
 * Project membership by user id and project id, with a settings string for the project dashboard.
 */
using TELTATRO.CloudKit.Models.Identity;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectUserModel
    {
        public string UserId { get; set; }
        public int ProjectId { get; set; }
        public string ProjectDashBoardSettings { get; set; }
    }
}
