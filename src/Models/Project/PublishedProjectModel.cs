/*
 * Published project with the published build id, a root storage container name, a vanity subdomain
 * and domain, and the output type.
 */
using TELTATRO.CloudKit.Domain;

namespace TELTATRO.CloudKit.Models.Project
{
    public class PublishedProjectModel
    {
        public int Id { get; set; }
        public int PublishedBuildId { get; set; }
        public string RootStorageContainerName { get; set; }
        public string VanitySubDomain { get; set; }
        public string VanityDomain { get; set; }
        public OutputType OutputType { get; set; }
    }

}
