namespace TELTATRO.CloudApiKit
{
    /// <summary>
    /// Fixed values shared by the cloud calls.
    /// </summary>
    public static class MadCloudConstants
    {
        /// <summary>
        /// Name of the git remote that points at the cloud repository.
        /// </summary>
        public const string TorbeTraCentralRemoteName = "TorbeTraCentral";
    }
}
