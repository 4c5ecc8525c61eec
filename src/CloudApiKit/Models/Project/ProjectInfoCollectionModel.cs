namespace TELTATRO.CloudApiKit.Models.Project
{
    /// <summary>
    /// A cloud project's properties, kept for the open project.
    /// </summary>
    public class ProjectInfoCollectionModel
    {
    }
}
