/*
 * Titled SSH key record holding both Key and PrivateKey text.
 */
namespace TELTATRO.CloudKit.Domain.SourceControl
{
    public class SshKey : Entity
    {
        public string Title { get; set; }

        public string Key { get; set; }

        public string PrivateKey { get; set; }
    }
}
