namespace TELTATRO.CloudKit.Domain.Builds
{
    #region || Using ||


    #endregion

    /// <summary>
    ///     Build schedule class
    /// </summary>
    public class BuildSchedule
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the output target.
        /// </summary>
        public OutputTarget OutputTarget { get; set; }

        /// <summary>
        ///     Gets or sets the output target id.
        /// </summary>
        public int OutputTargetId { get; set; }

        /// <summary>
        /// Minute of the scheduled run. The byte type allows 0 to 255, and nothing here limits it
        /// to 0 to 59.
        /// </summary>
        public byte RunBuildOnMinute { get; set; }

        /// <summary>
        /// Hour of the scheduled run. The byte type allows 0 to 255, and nothing here limits it to
        /// 0 to 23.
        /// </summary>
        public byte RunBuildOnHour { get; set; }

        /// <summary>
        /// Time zone that the hour and minute are read in, kept as a plain string identifier.
        /// </summary>
        public string RunBuildOnTimeZone { get; set; }

        /// <summary>
        /// One flag per weekday. The schedule runs on every day whose flag is set.
        /// </summary>
        public bool Sunday { get; set; }

        public bool Monday { get; set; }

        public bool Tuesday { get; set; }

        public bool Wednesday { get; set; }

        public bool Thursday { get; set; }

        public bool Friday { get; set; }

        public bool Saturday { get; set; }

        /// <summary>
        /// Flag for building when there are no changes.
        /// </summary>
        public bool BuildEventNoChanges { get; set; }

        #endregion
    }
}
