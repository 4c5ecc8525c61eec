namespace TELTATRO.CloudApiKit.Models.Analytics
{
    /// <summary>
    /// Request body that renames or redescribes an analytics key.
    /// </summary>
    public class UpdateAnalyticsKeyModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
