namespace TELTATRO.CloudApiKit.Models.Review
{
    /// <summary>
    /// Whether a reviewer has finished a review file.
    /// </summary>
    public enum ReviewFileReviewerStatuses
    {
        Pending = 0,
        Reviewed = 1
    }
}
