namespace TELTATRO.CloudKit.Domain.Builds
{
    #region || Using ||

    #endregion

    /// <summary>
    ///     Build status
    /// </summary>
    public class BuildStatus : Entity
    {
       
    }
}
