/*
 * Source control settings for one project, with a repository name and its SSH and HTTP URLs.
 */
namespace TELTATRO.CloudKit.Domain.SourceControl
{
    public class ScmProjectProperties : Entity
    {
        public int ProjectId { get; set; }

        public string Name { get; set; }

        public string RepoSshUrl { get; set; }

        public string RepoHttpUrl { get; set; }
    }
}
