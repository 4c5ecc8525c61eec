namespace TELTATRO.CloudApiKit.Models.Analytics
{
    /// <summary>
    /// Request body for a new analytics key.
    /// </summary>
    public class CreateAnalyticsKeyModel
    {
        public int LicenseId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
