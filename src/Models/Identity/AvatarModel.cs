namespace TELTATRO.CloudKit.Models.Identity
{
    /// <summary>
    /// A user's picture; Url points at where it is stored.
    /// </summary>
    public class AvatarModel
    {
        public string Url { get; set; }
    }
}
