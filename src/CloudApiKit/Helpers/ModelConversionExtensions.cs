/*
 * Extension methods that copy selected fields of the license data's License and Avatar records
 * into the kit's LicenseSimpleModel and AvatarModel. Each call builds a new model object.
 */
using TELTATRO.CloudKit.Domain;
using TELTATRO.CloudKit.Domain.Licenses;
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.License;

namespace TELTATRO.CloudApiKit.Helpers
{
    /// <summary>
    /// Turns the license data's records into the models the kit keeps.
    /// </summary>
    public static class ModelConversionExtensions
    {
        /// <summary>
        /// Only these seven fields are carried over. A null license throws NullReferenceException
        /// as soon as the first field is read.
        /// </summary>
        public static LicenseSimpleModel ToLicenseSimpleModel(this License license)
        {
            return new LicenseSimpleModel
            {
                Id = license.Id,
                Key = license.Key,
                ShortKey = license.ShortKey,
                CompanyName = license.CompanyName,
                VanityBaseUrl = license.VanityBaseUrl,
                KeyLabel = license.KeyLabel,
                LicenseActivationStatus = license.LicenseActivationStatus
            };
        }

        /// <summary>
        /// Url is the only field carried over.
        /// </summary>
        public static AvatarModel ToAvatarModel(this Avatar avatar)
        {
            return new AvatarModel
            {
                Url = avatar.Url
            };
        }
    }
}
