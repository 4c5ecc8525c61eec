namespace TELTATRO.CloudApiKit.Models.SourceControl
{
    /// <summary>
    /// A repository file the collaboration call returns.
    /// </summary>
    public class GitLabRepositoryFileModel
    {
    }
}
