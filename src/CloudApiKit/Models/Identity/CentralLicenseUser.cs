namespace TELTATRO.CloudApiKit.Models.Identity
{
    /// <summary>
    /// The signed-in user's membership in a license.
    /// </summary>
    public class CentralLicenseUser
    {
        public CentralUser User { get; set; }
    }
}
