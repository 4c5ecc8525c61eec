namespace TELTATRO.CloudApiKit.Models.SourceControl
{
    /// <summary>
    /// Kind of repository file asked for, sent as its number.
    /// </summary>
    public enum GitLabRepositoryFileType
    {
        File = 0
    }
}
