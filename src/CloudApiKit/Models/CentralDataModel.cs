using TELTATRO.CloudApiKit.Models.Identity;
using TELTATRO.CloudKit.Domain.Licenses;

namespace TELTATRO.CloudApiKit.Models
{
    /// <summary>
    /// The signed-in user's license and license membership.
    /// </summary>
    public class CentralDataModel
    {
        public License License { get; set; }

        public CentralLicenseUser LicenseUser { get; set; }
    }
}
