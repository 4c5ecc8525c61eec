namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// A cloud controller the host resolves from its container.
    /// </summary>
    public interface IMadCloudProvider
    {
    }
}
