namespace TELTATRO.CloudKit
{
    /// <summary>
    /// A pair of endpoints, one for the API and one for the web portal.
    /// </summary>
    public class ServerLocation
    {
        /// <summary>
        /// Gets or sets the api path
        /// </summary>
        public string ApiPath { get; set; }

        /// <summary>
        /// Gets or sets the portal path
        /// </summary>
        public string PortalPath { get; set; }
    }
}
