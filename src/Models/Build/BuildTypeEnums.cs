/*
 * Internal holder for two enums whose members number 0, 1 and 2 in listed order. Reordering them
 * changes their numeric values.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    namespace Enums
    {
        class BuildTypeEnums
        {
            public enum ProcessBuildType
            {
                Cancel,
                Rebuild,
                Build
            }

            public enum DeleteBuildType
            {
                All,
                Failed,
                Stopped
            }
        }
    }

}
