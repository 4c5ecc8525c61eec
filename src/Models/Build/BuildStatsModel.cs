/*
 * Output path with counts of warnings, errors and ignored warnings for one build.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildStatsModel
    {
        public string OutputPath { get; set; }

        public int Warnings { get; set; }

        public int Errors { get; set; }

        public int IgnoredWarnings { get; set; }
    }
}
