/*
 * Transfer shape for an output target with its name, optional target type and build schedule, and
 * startup file.
 */
#region

using System;

#endregion

namespace TELTATRO.CloudKit.Models.Build
{
    public class OutputTargetModel
    {
        /// <summary>
        ///     [PK]
        /// </summary>
        public int Id { get; set; }

        public string Name { get; set; }

        public int? OutputTargetTypeId { get; set; }

        public OutputTargetTypeModel OutputTargetType { get; set; }

        public int? BuildScheduleId { get; set; }

        public BuildScheduleModel BuildSchedule { get; set; }

        public string PublishStartupFile { get; set; }

        /// <summary>
        /// Lowercased OutputType name, e.g. OutputType.WebHelp gives "webhelp".
        /// </summary>
        public string OutputTypeKeyName
        {
            get
            {
                // Reads through OutputTargetType, so that navigation must be loaded or a null
                // value throws. ToLower uses the current culture.
                return OutputTargetType.OutputType.ToString().ToLower();
            }
        }
    }
}
