/*
 * Maps a source-control user from JSON. The JsonProperty attributes bind snake_case keys such as
 * "is_admin" and "can_create_group" to the PascalCase properties when Newtonsoft.Json reads or
 * writes the object.
 */
using Newtonsoft.Json;

namespace TELTATRO.CloudKit.Models.SourceControl
{
    public class GitLabUserModel
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("bio")]
        public string Bio { get; set; }

        [JsonProperty("is_admin")]
        public bool IsAdmin { get; set; }

        [JsonProperty("can_create_group")]
        public bool CanCreateGroup { get; set; }
    }
}
