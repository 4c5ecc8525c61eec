namespace TELTATRO.CloudKit.Models.SourceControl
{
    using Newtonsoft.Json;
    using System;

    /// <summary>
    /// GitLab representation of a Project
    /// </summary>
    public class GitLabProjectModel
    {
        #region Declarations

        /// <summary>
        /// Project id
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Project description
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Default project branch
        /// </summary>
        [JsonProperty("default_branch")]
        public string DefaultBranch { get; set; }

        /// <summary>
        /// Project in public?
        /// </summary>
        [JsonProperty("public")]
        public bool Public { get; set; }

        /// <summary>
        /// Project visibility
        /// </summary>
        [JsonProperty("visibility_level")]
        public GitLabProjectVisibility VisibilityLevel { get; set; } 

        /// <summary>
        /// Project ssh path
        /// </summary>
        [JsonProperty("ssh_url_to_repo")]
        public string SshUrlToRepo { get; set; }

        /// <summary>
        /// Project http path
        /// </summary>
        [JsonProperty("http_url_to_repo")]
        public string HttpUrlToRepo { get; set; }

        /// <summary>
        /// Project gitlab path
        /// </summary>
        [JsonProperty("web_url")]
        public string WebUrl { get; set; }

        /// <summary>
        /// Project tags
        /// </summary>
        [JsonProperty("tag_list")]
        public string[] TagList { get; set; }

        /// <summary>
        /// User that owns the project
        /// </summary>
        [JsonProperty("owner")]
        public GitLabUserModel Owner { get; set; }

        /// <summary>
        /// Project name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Project name with namespace
        /// </summary>
        [JsonProperty("name_with_namespace")]
        public string NameWithNamespace { get; set; }

        /// <summary>
        /// Project path
        /// </summary>
        [JsonProperty("path")]
        public string Path { get; set; }

        /// <summary>
        /// Project path with namespace
        /// </summary>
        [JsonProperty("path_with_namespace")]
        public string PathWithNamespace { get; set; }

        /// <summary>
        /// Issues project
        /// </summary>
        [JsonProperty("issues_enabled")]
        public bool IssuesEnabled { get; set; }

        /// <summary>
        /// Merge requests enabled
        /// </summary>
        [JsonProperty("merge_requests_enabled")]
        public bool MergeRequestsEnabled { get; set; }

        /// <summary>
        /// Is the wiki enabled
        /// </summary>
        [JsonProperty("wiki_enabled")]
        public bool WikiEnabled { get; set; }

        /// <summary>
        /// Is the snippet enabled
        /// </summary>
        [JsonProperty("snippets_enabled")]
        public bool SnippetsEnabled { get; set; }

        /// <summary>
        /// Date project was created
        /// </summary>
        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        /// <summary>
        /// Last project activity date time
        /// </summary>
        [JsonProperty("last_activity_at")]
        public DateTime LastActivityAt { get; set; }

        /// <summary>
        /// Id of the user that created the project
        /// </summary>
        [JsonProperty("creator_id")]
        public int CreatorId { get; set; }

        /// <summary>
        /// Has the project been archived
        /// </summary>
        [JsonProperty("archived")]
        public bool Archived { get; set; }

        /// <summary>
        /// Project avatar url
        /// </summary>
        [JsonProperty("avatar_url")]
        public string AvatarUrl { get; set; }

        #endregion
    }
}
