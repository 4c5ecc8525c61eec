/*
 * Licence entity that ties a company's keys, storage container, vanity URL and storage cap to its
 * projects, teams, groups and conversations. The namespace link is optional, held as both a
 * nullable id and a navigation.
 */
using System.Collections.Generic;

using TELTATRO.CloudKit.Domain.Messaging;
using TELTATRO.CloudKit.Domain.Projects;

namespace TELTATRO.CloudKit.Domain.Licenses
{
    public class License : Entity
    {
        public string Key { get; set; }

        public string ShortKey { get; set; }

        public string CompanyName { get; set; }

        public string ContainerName { get; set; }

        public string VanityBaseUrl { get; set; }

        public long MaxStorageSize { get; set; }

        public string KeyLabel { get; set; }

        public int? NamespaceId { get; set; }

        public Namespace Namespace { get; set; }

        public LicenseActivationType LicenseActivationStatus { get; set; }

        public int SourceControlGroupId { get; set; }

        public ICollection<LicenseGroup> LicenseGroups { get; set; }

        public ICollection<Project> Projects { get; set; }

        public ICollection<Team> Teams { get; set; }

        /// <summary>
        /// Only this collection is virtual here, so only it can be overridden in a subclass.
        /// </summary>
        public virtual ICollection<Conversation> Conversations { get; set; }
    }
}
