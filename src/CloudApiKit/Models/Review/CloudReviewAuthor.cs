namespace TELTATRO.CloudApiKit.Models.Review
{
    /// <summary>
    /// Whose reviews a lookup asks for.
    /// </summary>
    public enum CloudReviewAuthor
    {
        CurrentUser = 0,
        Initiator = 1
    }
}
