/*
 * Links one ProjectUser membership row to one ReportTile, each through an id and a navigation.
 */
using TELTATRO.CloudKit.Domain.ReportTiles;

namespace TELTATRO.CloudKit.Domain.Projects
{
    public class ProjectUserReportTile : Entity
    {
        public int ProjectUserId { get; set; }

        public ProjectUser ProjectUser { get; set; }

        public int ReportTileId { get; set; }

        public ReportTile ReportTile { get; set; }
    }
}
