/*
 * Internal to the assembly, this is a license with its short key and teams, like LicenseTeamModel
 * but without the source-control group id.
 */
using TELTATRO.CloudKit.Domain;
using TELTATRO.CloudKit.Models.Team;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.License
{
    internal class LicenseUserTeamModel
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string ShortKey { get; set; }

        [System.ComponentModel.DisplayName("Company Name")]
        public string CompanyName { get; set; }
        public LicenseActivationType LicenseActivationStatus { get; set; }
        public ICollection<TeamModel> Teams { get; set; }
    }
}
