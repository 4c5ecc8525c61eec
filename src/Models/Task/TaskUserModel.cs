namespace TELTATRO.CloudKit.Models.Task
{
    /// <summary>
    /// A user a task is assigned to or made by.
    /// </summary>
    public class TaskUserModel
    {
    }
}
