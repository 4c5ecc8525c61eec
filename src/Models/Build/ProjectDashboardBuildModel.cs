/*
 * Build summary for a project dashboard holding the output target, URL, build, creation and last
 * notification times, and process state. Unlike BuildModel, its dates are not nullable.
 */
#region

using System;
using TELTATRO.CloudKit.Models.Identity;

#endregion

namespace TELTATRO.CloudKit.Models.Build
{
    public class ProjectDashboardBuildModel
    {
        public int Id { get; set; }

        public OutputTargetModel OutputTarget { get; set; }

        public string BuildUrl { get; set; }

        public DateTime BuildedOn { get; set; }

        public DateTime CreatedOn { get; set; }

        public DateTime LastNotificationOn { get; set; }

        public TELTATRO.CloudKit.Domain.Builds.Config.ProcessState ProcessState { get; set; }
    }
}
