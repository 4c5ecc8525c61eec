/*
 * Kind of git repository entry; StringEnumConverter serializes by member name, so JSON sees
 * lowercase "tree" or "blob".
 */
namespace TELTATRO.CloudKit.Models.SourceControl
{
    #region || Using ||

    using TELTATRO.CloudKit.Domain;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    #endregion
    
    [JsonConverter(typeof(StringEnumConverter))]
    public enum GitLabRepositoryItemType
    {
        tree = 0,
        blob = 1
    }
}
