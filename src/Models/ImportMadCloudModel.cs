/*
 * Holds bindable state for importing from the cloud: the signed-in user, their licenses and
 * projects, and the selected license and project, each set through SetProperty. Code that holds
 * only an IImportMadCloudModel reference can raise a change notice for a named property through
 * the explicit ExecutePropertyChanged.
 */
using System.Collections.ObjectModel;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit.Models.Identity;
using TELTATRO.CloudKit.Models.License;
using TELTATRO.CloudKit.Models.Project;
using TELTATRO.CoreKit;

namespace TELTATRO.CloudKit.Models
{
    public class ImportMadCloudModel : PropertyChangedBase, IImportMadCloudModel
    {

        private UserModel mUser;
        public UserModel User
        {
            get => mUser;
            set => SetProperty(ref mUser, value);
        }

        private ObservableCollection<LicenseSimpleModel> userLicenses;
        public ObservableCollection<LicenseSimpleModel> UserLicenses
        {
            get => userLicenses;
            set => SetProperty(ref userLicenses, value);
        }

        private LicenseSimpleModel selectedLicense;
        public LicenseSimpleModel SelectedLicense
        {
            get => selectedLicense;
            set => SetProperty(ref selectedLicense, value);
        }

        /// <summary>
        /// These entries also carry team and user data, unlike the ProjectSimplifiedModel lists
        /// used when binding.
        /// </summary>
        private ObservableCollection<ProjectSimplifiedWithTeamAndUserModel> userProjects;
        public ObservableCollection<ProjectSimplifiedWithTeamAndUserModel> UserProjects
        {
            get => userProjects;
            set => SetProperty(ref userProjects, value);
        }

        private ProjectSimplifiedWithTeamAndUserModel selectedProject;
        public ProjectSimplifiedWithTeamAndUserModel SelectedProject
        {
            get => selectedProject;
            set => SetProperty(ref selectedProject, value);
        }

        /// <summary>
        /// Because this is an explicit implementation, it can be called only through an
        /// IImportMadCloudModel reference, and it forwards the property name to the base class.
        /// </summary>
        void IImportMadCloudModel.ExecutePropertyChanged(string propChanged)
        {
            // we wanna actually call this function to trigger PropertyChanged
            base.ExecutePropertyChanged(propChanged);
        }
    }
}
