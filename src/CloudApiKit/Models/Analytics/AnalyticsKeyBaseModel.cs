namespace TELTATRO.CloudApiKit.Models.Analytics
{
    /// <summary>
    /// An analytics key as the API returns it.
    /// </summary>
    public class AnalyticsKeyBaseModel
    {
    }
}
