/*
 * Carries only comment text, without the ids TaskCommentCreateModel holds.
 */
namespace TELTATRO.CloudKit.Models.Task
{
    public class TaskCommentEditModel
    {
        public string Comment { get; set; }
    }
}
