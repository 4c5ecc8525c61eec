using TELTATRO.CloudKit.Models.Project;

namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// The import page's choice of cloud project.
    /// </summary>
    public interface IImportMadCloudModel
    {
        ProjectSimplifiedWithTeamAndUserModel SelectedProject { get; }

        void ExecutePropertyChanged(string propChanged);
    }
}
