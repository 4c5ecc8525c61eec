/*
 * Holds one array of items with a next-page link and a nullable count.
 */
namespace TELTATRO.CloudKit
{
    public class CloudList<T>
    {
        public T[] Items { get; set; }
        public string NextPageLink { get; set; }
        public long? Count { get; set; }
    }
}
