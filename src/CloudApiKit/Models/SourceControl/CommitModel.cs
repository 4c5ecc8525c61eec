namespace TELTATRO.CloudApiKit.Models.SourceControl
{
    /// <summary>
    /// A commit in a cloud repository; Id is its SHA.
    /// </summary>
    public class CommitModel
    {
        public string Id { get; set; }
    }
}
