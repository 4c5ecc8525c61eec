using System;
using Newtonsoft.Json;

namespace TELTATRO.CloudApiKit.Models
{
    /// <summary>
    /// A signed-in session as the token endpoint sends it; stored per authority.
    /// </summary>
    public class CloudAuthSession
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty(".expires")]
        public DateTime Expires { get; set; }

        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// host[:port] of the API the session belongs to.
        /// </summary>
        [JsonProperty("host")]
        public string Host { get; set; }
    }
}
