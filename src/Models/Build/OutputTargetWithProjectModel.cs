/*
 * Output target model extended with the simplified project it belongs to.
 */
#region

using TELTATRO.CloudKit.Models.Project;

#endregion

namespace TELTATRO.CloudKit.Models.Build
{
    public class OutputTargetWithProjectModel : OutputTargetModel
    {
        public ProjectSimplifiedModel Project { get; set; }
    }
}
