namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// A cloud controller that handles reviews.
    /// </summary>
    public interface IMadCloudReviewProvider
    {
    }
}
