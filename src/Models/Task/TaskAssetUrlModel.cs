namespace TELTATRO.CloudKit.Models.Task
{
    /// <summary>
    /// Response to requesting a url for a new asset to be created.
    /// </summary>
    public class TaskAssetUrlModel
    {
        /// <summary>
        /// The URL where the content of the new asset is to be sent.
        /// </summary>
        public string Url { get; set; }
    }
}
