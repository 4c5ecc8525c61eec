/*
 * Holds bindable state for the project-binding pages. Every setter passes its backing field by
 * reference to the base class's SetProperty. The state covers the bind choice and the new
 * project's name, description, first commit, license and source control settings. It also holds
 * the user's licenses and projects and the entry selected from each list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TELTATRO.CloudApiKit.Enums;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudKit.Models.License;
using TELTATRO.CloudKit.Models.Project;
using TELTATRO.CoreKit;

namespace TELTATRO.CloudKit.Models
{
    public class BindProjectModel : PropertyChangedBase
    {
        #region Create Project Page

        private bool allowCreateNewProject;
        /// <summary>
        /// Defaults to false until a caller assigns it.
        /// </summary>
        public bool AllowCreateNewProject
        {
            get => allowCreateNewProject;
            set => SetProperty(ref allowCreateNewProject, value);
        }

        /// <summary>
        /// Whether binding creates a new cloud project or binds to an existing one.
        /// </summary>
        private BindProjectType bindType;
        /// <summary>
        /// Until assigned, this reads CreateNewProject, the first member of the enum.
        /// </summary>
        public BindProjectType BindType
        {
            get => bindType;
            set => SetProperty(ref bindType, value);
        }

        // Create Project Page
        private string projectName;
        public string ProjectName
        {
            get => projectName;
            set => SetProperty(ref projectName, value);
        }

        // Create Project Page
        private string projectDescription;
        public string ProjectDescription
        {
            get => projectDescription;
            set => SetProperty(ref projectDescription, value);
        }

        // Create Project Page
        private string firstCommitId;
        /// <summary>
        /// Root commit id of the local git repository; null when the project has no git provider.
        /// </summary>
        public string FirstCommitId
        {
            get => firstCommitId;
            set => SetProperty(ref firstCommitId, value);
        }

        // Create Project Page
        private LicenseSimpleModel selectedLicense;
        /// <summary>
        /// Has the same type as the UserLicenses entries, so it can hold an item taken from that
        /// list.
        /// </summary>
        public LicenseSimpleModel SelectedLicense
        {
            get => selectedLicense;
            set => SetProperty(ref selectedLicense, value);
        }

        // Create Project Page
        private string sourceControlProviderType;
        public string SourceControlProviderType
        {
            get => sourceControlProviderType;
            set => SetProperty(ref sourceControlProviderType, value);
        }

        // Create Project Page
        private string sourceControlDatabase;
        public string SourceControlDatabase
        {
            get => sourceControlDatabase;
            set => SetProperty(ref sourceControlDatabase, value);
        }

        // Create Project Page
        private string sourceControlDatabaseRoot;
        public string SourceControlDatabaseRoot
        {
            get => sourceControlDatabaseRoot;
            set => SetProperty(ref sourceControlDatabaseRoot, value);
        }

        // Create Project Page
        private ObservableCollection<LicenseSimpleModel> userLicenses;
        /// <summary>
        /// Starts as null. Assigning a new collection goes through SetProperty, while adding or
        /// removing items raises the ObservableCollection's own change events instead.
        /// </summary>
        public ObservableCollection<LicenseSimpleModel> UserLicenses
        {
            get => userLicenses;
            set => SetProperty(ref userLicenses, value);
        }

        private ProjectSimplifiedModel selectedProject;
        /// <summary>
        /// Has the same type as the UserProjects entries.
        /// </summary>
        public ProjectSimplifiedModel SelectedProject
        {
            get => selectedProject;
            set => SetProperty(ref selectedProject, value);
        }

        // Create Project Page
        public IEnumerable<ProjectSimplifiedModel> userProjects;
        /// <summary>
        /// The declared IEnumerable raises no change events of its own, so only assigning the whole
        /// property goes through SetProperty.
        /// </summary>
        public IEnumerable<ProjectSimplifiedModel> UserProjects
        {
            get => userProjects;
            set => SetProperty(ref userProjects, value);
        }

        #endregion

    }
}
