/*
 * Maps a source-control project from JSON, taking the SSH and HTTP repository URLs from keys named
 * differently from their properties.
 */
using Newtonsoft.Json;

namespace TELTATRO.CloudKit.Models.SourceControl
{
    public class SourceControlProjectModel
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("ssh_url_to_repo")]
        public string RepoSshUrl { get; set; }

        [JsonProperty("http_url_to_repo")]
        public string RepoHttpUrl { get; set; }
    }
}
