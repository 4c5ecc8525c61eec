/*
 * StringEnumConverter writes these by name, so JSON carries "text" or "base64", and renaming a
 * member changes that.
 */
namespace TELTATRO.CloudKit.Models.SourceControl
{
    #region || Using ||

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    #endregion

    [JsonConverter(typeof(StringEnumConverter))]
    public enum GitLabRepositoryFileEncodingType
    {
        text = 0,
        base64 = 1
    }
}
