/*
 * Request body carrying only the new project status.
 */
using TELTATRO.CloudKit.Domain.Projects;

namespace TELTATRO.CloudKit.Models.Project
{
    public class ChangeProjectStatusModel
    {
        public ProjectStatus Status { get; set; }
    }
}
