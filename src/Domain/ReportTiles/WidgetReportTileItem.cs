/*
 * Report tile subtype that adds a Count. It is internal because no access modifier is given.
 */
namespace TELTATRO.CloudKit.Domain.ReportTiles
{
    class WidgetReportTileItem : ReportTile
    {
        public int Count { get; set; }
    }
}
