namespace TELTATRO.CloudKit.Models.Identity
{
    /// <summary>
    /// A user as other models refer to one.
    /// </summary>
    public class UserSimplifiedModel
    {
    }
}
