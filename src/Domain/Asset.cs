/*
 * Base record for files with name, URL, MIME type and byte size.
 */
namespace TELTATRO.CloudKit.Domain
{
    public class Asset : Entity
    {
        public string FileName { get; set; }

        public string Url { get; set; }

        public string MimeType { get; set; }

        public virtual long SizeInBytes { get; set; }
    }
}
