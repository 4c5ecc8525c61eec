/*
 * A plain data holder for a bearer token together with its client id and host.
 */
namespace TELTATRO.CloudKit.Models
{
    public class BearerTokenModel
    {
        public string RootBearerToken { get; set; }
        public string ClientId { get; set; }
        public string Host { get; set; }
    }
}
