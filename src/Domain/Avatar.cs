namespace TELTATRO.CloudKit.Domain
{
    /// <summary>
    /// Image asset with pixel size and optional inline bytes.
    /// </summary>
    public class Avatar : Asset
    {
        public int Width { get; set; }

        public int Height { get; set; }

        public byte[] Image { get; set; }

        /// <summary>
        /// Name the picture is stored under; Extension includes its dot.
        /// </summary>
        public string StorageId { get; set; }

        public string Extension { get; set; }
    }
}
