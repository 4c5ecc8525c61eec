namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// A cloud controller that handles analytics keys.
    /// </summary>
    public interface IMadCloudAnalyticsProvider
    {
    }
}
