/*
 * Per-user source control data, holding an access token and an SSH key.
 */
namespace TELTATRO.CloudKit.Domain.SourceControl
{
    public class ScmUserProperties : Entity
    {
        /// <summary>
        ///     [PK]
        /// </summary>
        public int UserId { get; set; }

        public string Token { get; set; }

        public SshKey SshKey { get; set; }
    }
}
