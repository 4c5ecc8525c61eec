namespace TELTATRO.CloudApiKit.Models.Build
{
    /// <summary>
    /// Where an upload goes: the build id and a container SAS address.
    /// </summary>
    public class SasAuthTokenModel
    {
        public int Id { get; set; }

        public string Sas { get; set; }

        public string ContainerName { get; set; }

        /// <summary>
        /// True when blobs go under ContainerName inside the SAS container.
        /// </summary>
        public bool HasCommonRootContainer { get; set; }
    }
}
