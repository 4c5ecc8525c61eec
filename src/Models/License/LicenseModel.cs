/*
 * Describes a client license by its keys, company, vanity base URL, maximum storage size,
 * activation status and source-control group id, and lists its license groups, each of which holds
 * its own license users.
 */
using TELTATRO.CloudKit.Domain;
using System.Collections.Generic;
using System.ComponentModel;

namespace TELTATRO.CloudKit.Models.License
{
    /// <summary>
    /// Represents a client license in which some organizations
    /// </summary>
    public class LicenseModel    
    {
        public LicenseModel()
        {
        }

        public int Id { get; set; }
        public string Key { get; set; }
        public string ShortKey { get; set; }
        public string VanityBaseUrl { get; set; }
        public long MaxStorageSize { get; set; }
        public string KeyLabel { get; set; }
        public string CompanyName { get; set; }
        public virtual LicenseActivationType LicenseActivationStatus { get; set; }
        public int SourceControlGroupId { get; set; }

        /// <summary>
        /// The DisplayName attribute gives "License Group" as this property's label in
        /// component-model metadata.
        /// </summary>
        [DisplayName("License Group")]
        public ICollection<LicenseGroupModel> LicenseGroups { get; set; }
    }
}
