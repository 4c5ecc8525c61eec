/*
 * Maps a token record from snake_case JSON fields to properties through Newtonsoft.Json
 * attributes.
 */
namespace TELTATRO.CloudKit
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;

    public class UserTokenModel
    {
        /// <summary>
        /// Stays false when the field is absent.
        /// </summary>
        [JsonProperty("active")]
        public bool Active { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("scopes")]
        public List<string> Scopes { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("impersonation")]
        public bool Impersonation { get; set; }

        /// <summary>
        /// Non-nullable, so a record without expires_at deserializes with DateTime.MinValue here.
        /// </summary>
        [JsonProperty("expires_at")]
        public DateTime ExpiresAt { get; set; }
    }
}
