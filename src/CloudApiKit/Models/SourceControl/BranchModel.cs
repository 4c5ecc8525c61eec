namespace TELTATRO.CloudApiKit.Models.SourceControl
{
    /// <summary>
    /// A repository branch.
    /// </summary>
    public class BranchModel
    {
    }
}
