/*
 * An ILoginProvider that stores only a server URL, a user name and a password. Domain, directory,
 * authentication type and anonymous login are fixed to null or false, and their setters throw away
 * whatever is assigned.
 */
using TELTATRO.AppKit;
using TELTATRO.CoreKit;

namespace TELTATRO.CloudKit
{
    public class MadCloudLoginProvider : ILoginProvider
    {
        private IUrl mServerUrl;

        public string Domain
        {
            get => null;
            set { }
        }
        public string User { get; set; }
        public string Password { get; set; }
        public bool AllowAnonymousLogin => false;

        public bool AnonymousLogin
        {
            get => false;
            set { }
        }

        public IUrl ServerUrl => mServerUrl;

        public string Directory => null;

        /// <summary>
        /// Returns Directory, so this is null as well.
        /// </summary>
        public string CredentialDirectory => Directory;

        public object AuthenticationType
        {
            get => null;
            set { }
        }

        public MadCloudLoginProvider(IUrl serverUrl)
        {
            mServerUrl = serverUrl;
        }

        /// <summary>
        /// The context URL is ignored, and each call overwrites the credentials stored before.
        /// </summary>
        public void SupplyCredential(IUrl ctx, string usr, string pw)
        {
            User = usr;
            Password = pw;
        }

        /// <summary>
        /// The domain is dropped and only the user and password are stored, the same as the
        /// three-argument overload.
        /// </summary>
        public void SupplyCredential(IUrl ctx, string dom, string usr, string pw)
        {
            SupplyCredential(ctx, usr, pw);
        }
    }
}
