/*
 * Marks a task asset as either a file or a URL.
 */
namespace TELTATRO.CloudKit.Domain.Tasks
{
    #region || Using ||

    #endregion

    public enum AssetType
    {
        File = 0,
        Url = 1
    }
}
