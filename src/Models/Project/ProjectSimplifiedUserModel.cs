/*
 * Links a project to a user by ids, with a simplified user model.
 */
using TELTATRO.CloudKit.Models.Identity;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ProjectSimplifiedUserModel
    {
        public int ProjectId { get; set; }
        public string UserId { get; set; }
        public UserSimplifiedModel User { get; set; }
    }
}
