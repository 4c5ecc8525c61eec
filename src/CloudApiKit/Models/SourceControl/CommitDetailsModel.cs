namespace TELTATRO.CloudApiKit.Models.SourceControl
{
    /// <summary>
    /// Details of one commit.
    /// </summary>
    public class CommitDetailsModel
    {
    }
}
