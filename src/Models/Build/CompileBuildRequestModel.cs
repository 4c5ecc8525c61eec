/*
 * Request data for compiling a build, holding project and source control ids, publish key,
 * repository HTTP URL, output target name, container name, and target-sync-only and cancel flags.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    public class CompileBuildRequestModel
    {
        public int Id { get; set; }

        public int SourceControlProjectId { get; set; }

        public string PublishKey { get; set; }

        public string RepoHttpUrl { get; set; }

        public string OutputTargetName { get; set; }

        public int ProjectId { get; set; }

        public string ContainerName { get; set; }

        public bool IsTargetSyncOnly { get; set; }

        public bool CancelBuild { get; set; }
    }
}
