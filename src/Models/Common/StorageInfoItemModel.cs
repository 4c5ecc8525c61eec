/*
 * Describes one storage entry by title and code, with a long size and a count that may be absent.
 */
namespace TELTATRO.CloudKit.Models.Common
{
    public class StorageInfoItemModel
    {
        public string Title { get; set; }

        public string Code { get; set; }

        public int? Count { get; set; }

        public long Size { get; set; }
    }
}
