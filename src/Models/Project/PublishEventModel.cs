/*
 * Log entry for a publish, holding the build, the publishing project user and the creation time.
 */
using System;

namespace TELTATRO.CloudKit.Models.Project
{
    /// <summary>
    /// Represents the publish log
    /// </summary>
    public class PublishEventModel
    {
        public int Id { get; set; }
        public Build.BuildModel Build { get; set; }
        public ProjectUserModel PublishedBy { get; set; }
        public DateTime CreatedOn { get; set; }
    }

}
