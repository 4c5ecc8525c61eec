namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// Hands the cloud model and controller to the host.
    /// </summary>
    public interface IMadCloudServiceProvider
    {
    }
}
