/*
 * Records a publish of one build of a project and the user who published it. Only the build also
 * has an explicit id.
 */
using TELTATRO.CloudKit.Domain.Builds;
using TELTATRO.CloudKit.Domain.Identity;

namespace TELTATRO.CloudKit.Domain.Projects
{
    public class PublishEvent : Entity
    {
        public Project Project { get; set; }

        public int BuildId { get; set; }

        public Build Build { get; set; }

        public User PublishedBy { get; set; }
    }
}
