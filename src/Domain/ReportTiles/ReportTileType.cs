/*
 * Named kind of report tile, referenced by ReportTile.ReportTileTypeId.
 */
namespace TELTATRO.CloudKit.Domain.ReportTiles
{
    public class ReportTileType : Entity
    {
        public string Name { get; set; }
    }
}
