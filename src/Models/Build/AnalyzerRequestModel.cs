/*
 * Request data for an analyzer, holding project and source control ids, the repository HTTP URL, a
 * container name and a cancel flag.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    public class AnalyzerRequestModel
    {
        public int Id { get; set; }

        public int SourceControlProjectId { get; set; }

        public string RepoHttpUrl { get; set; }

        public int ProjectId { get; set; }

        public string ContainerName { get; set; }

        public bool CancelAnalyzer { get; set; }
    }
}
