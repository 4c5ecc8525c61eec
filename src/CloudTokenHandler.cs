/*
 * Persists one authentication session per authority as JSON in a Google FileDataStore folder, so
 * separate processes that share the folder see each other's sessions. Each authority maps to its
 * own store key, and a lock file beside that entry lets callers serialize read-modify-write
 * sequences. Reads always go back to the store and cache the result in SessionToken.
 */
using TELTATRO.CloudApiKit;
using TELTATRO.CloudApiKit.Models;
using TELTATRO.CoreKit;
using Google.Apis.Util.Store;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;

namespace TELTATRO.CloudKit
{
    public class CloudTokenHandler
    {
        private FileDataStore _store;
        private const string _sessionKey = "Session";

        /// <summary>
        /// Holds whatever the latest GetSessionAsync read, including null; SetSessionAsync and
        /// ClearSessionAsync leave it unchanged.
        /// </summary>
        public CloudAuthSession SessionToken { get; private set; } = null;

        public CloudTokenHandler(string dataStorePath)
        {
            _store = new FileDataStore(dataStorePath);
        }

        /// <summary>
        /// Characters invalid in file names are replaced with "_" because the key becomes part of a
        /// file name, e.g. authority "login" gives "Session_login".
        /// </summary>
        private string GetSessionKey(string authority)
        {
            return _sessionKey + "_" + PathHelpers.ReplaceInvalidFileNameChars(authority, "_");
        }

        public async Task<CloudAuthSession> GetSessionAsync(string authority)
        {
            // Changes by other processes/users need to be considered
            string json = await _store.GetAsync<string>(GetSessionKey(authority));
            // A missing entry yields null rather than an exception.
            SessionToken = (json != null ? JsonConvert.DeserializeObject<CloudAuthSession>(json) : null);
            return SessionToken;
        }

        public async Task<IDisposable> AcquireSessionLockAsync(string authority)
        {
            // FileDataStore names string entries by the type's full name, a hyphen and the key, so
            // this lock file sits next to the session file it guards.
            string filename = "System.String-" + GetSessionKey(authority) + ".lock";
            return await LockFile.AcquireAsync(Path.Combine(_store.FolderPath, filename), 10);
        }

        public async Task SetSessionAsync(string authority, CloudAuthSession session)
        {
            // Storing null deletes the entry instead of writing a JSON null.
            if (session == null)
            {
                await ClearSessionAsync(authority);
            }
            else
            {
                await _store.StoreAsync(GetSessionKey(authority), JsonConvert.SerializeObject(session));
            }
        }

        public async Task ClearSessionAsync(string authority)
        {
            // Changes by other processes/users need to be considered
            await _store.DeleteAsync<string>(GetSessionKey(authority));
        }

    }
}
