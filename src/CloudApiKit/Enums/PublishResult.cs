namespace TELTATRO.CloudApiKit.Enums
{
    /// <summary>
    /// How an upload to the cloud ended; sent by name.
    /// </summary>
    public enum PublishResult
    {
        Success,
        Failed,
        Canceled,
        Aborted
    }
}
