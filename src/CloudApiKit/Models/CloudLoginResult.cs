namespace TELTATRO.CloudApiKit.Models
{
    /// <summary>
    /// What the sign-in dialog gives back: the session and the API it was made with.
    /// </summary>
    public class CloudLoginResult
    {
        public CloudAuthSession AuthSession { get; set; }

        public string ApiUrl { get; set; }
    }
}
