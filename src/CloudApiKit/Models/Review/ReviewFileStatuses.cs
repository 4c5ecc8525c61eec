namespace TELTATRO.CloudApiKit.Models.Review
{
    /// <summary>
    /// State of a file sent for review.
    /// </summary>
    public enum ReviewFileStatuses
    {
        InReview = 0,
        Completed = 1
    }
}
