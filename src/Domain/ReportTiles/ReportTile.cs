/*
 * Titled report tile whose kind is given by a ReportTileType row.
 */
namespace TELTATRO.CloudKit.Domain.ReportTiles
{
    public class ReportTile : Entity
    {
        public string Title { get; set; }

        public int ReportTileTypeId { get; set; }

        public ReportTileType ReportTileType { get; set; }
    }
}
