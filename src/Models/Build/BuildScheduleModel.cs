using System;
using TELTATRO.CloudKit.Domain.Builds.Config;

namespace TELTATRO.CloudKit.Models.Build
{
    /// <summary>
    /// Recurring build time plus the weekdays it runs on.
    /// </summary>
    public class BuildScheduleModel
    {
        /// <summary>
        ///     [PK]
        /// </summary>
        public int Id { get; set; }

        //1:1 Relationship to OutputTarget
        //It can never be added to the OutputTarget side because
        //1:1 relationships never have databse constraints.
        public int OutputTargetId { get; set; }

        /// <summary>
        /// Only the time of day matters if weekday flags drive repetition; the date part is kept as
        /// given.
        /// </summary>
        public DateTime RunBuildOn { get; set; }

        /// <summary>
        /// All seven flags false means no weekday is selected.
        /// </summary>
        public bool Sunday { get; set; }

        public bool Monday { get; set; }

        public bool Tuesday { get; set; }

        public bool Wednesday { get; set; }

        public bool Thursday { get; set; }

        public bool Friday { get; set; }

        public bool Saturday { get; set; }

        public bool BuildEventNoChanges { get; set; }
    }
}
