namespace TELTATRO.CloudApiKit.Models.SourceControl
{
    /// <summary>
    /// A repository file the collaboration call returns.
    /// </summary>
    public class GitLabRepositoryFileModel
    {
        /// <summary>
        /// The file's bytes in base64.
        /// </summary>
        public string Content { get; set; }
    }
}
