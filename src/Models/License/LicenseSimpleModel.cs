/*
 * Gives a flat summary of a license without its groups, and adds the license type and auto-renew
 * settings.
 */
using TELTATRO.CloudKit.Domain;

namespace TELTATRO.CloudKit.Models.License
{
    public class LicenseSimpleModel
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string ShortKey { get; set; }

        [System.ComponentModel.DisplayName("Company Name")]
        public string CompanyName { get; set; }
        public string VanityBaseUrl { get; set; }
        public string KeyLabel { get; set; }
        public LicenseType LicenseType { get; set; }
        public LicenseActivationType LicenseActivationStatus { get; set; }
        /// <summary>
        /// AutoRenewMonths is nullable, and nothing here ties it to IsAutoRenew, so the two are
        /// read separately.
        /// </summary>
        public bool IsAutoRenew { get; set; }
        public int? AutoRenewMonths { get; set; }
    }
}
