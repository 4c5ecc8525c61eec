/*
 * Describes a license together with its teams, carrying the company name, activation status and a
 * source-control group id.
 */
using TELTATRO.CloudKit.Domain;
using TELTATRO.CloudKit.Models.Team;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.License
{
    public class LicenseTeamModel
    {
        public int Id { get; set; }
        public string Key { get; set; }

        /// <summary>
        /// Labels the company name "Company Name" for component-model display.
        /// </summary>
        [System.ComponentModel.DisplayName("Company Name")]
        public string CompanyName { get; set; }
        public LicenseActivationType LicenseActivationStatus { get; set; }
        public int SourceControlGroupId { get; set; }
        public ICollection<TeamModel> Teams { get; set; }
    }
}
