namespace TELTATRO.CloudApiKit.Models.Analytics
{
    /// <summary>
    /// An analytics key as the API returns it.
    /// </summary>
    public class AnalyticsKeyBaseModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// The key the published output reports with; the API issues it.
        /// </summary>
        public System.Guid OutputKey { get; set; }
    }
}
