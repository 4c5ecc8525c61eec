/*
 * Result codes: 0 for success, 1 for failure, and four more in the 400s.
 */
namespace TELTATRO.CloudKit.Domain.SourceControl
{
    #region || Using ||

    #endregion

    public enum ErrorCodes
    {
        Success = 0,
        Failed = 1,
        Unauthorized = 400,
        Undefined = 401,
        Denied = 403,
        NotImplemented = 404
    }
}
