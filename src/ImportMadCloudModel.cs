/*
 * Holds the bindable state of an import form: the user, the license and project lists, the
 * selection made from each, and a flag for whether project selection is enabled. The setters for
 * the user, lists and selections store a new value and raise OnPropertyChanged only when a
 * different instance arrives, compared by reference. Unlike BindProjectModel, both lists start
 * null, so bound views see no collection until one is assigned.
 */
namespace TELTATRO.CloudKit
{
    using TELTATRO.CloudKit.Models.Identity;
    using TELTATRO.CloudKit.Models.License;
    using TELTATRO.CloudKit.Models.Project;
    using TELTATRO.CoreKit;
    using System.Collections.ObjectModel;

    public class ImportMadCloudModel : PropertyChangedBase
    {
        #region Class Variables

        private UserModel mUser;

        /// <summary>
        /// With no initializer, UserLicenses reads null until a collection is set, so callers that
        /// enumerate it must assign one first or check for null.
        /// </summary>
        private ObservableCollection<LicenseSimpleModel> mUserLicenses;

        private LicenseSimpleModel mSelectedLicense;

        /// <summary>
        /// The SelectedProject setter accepts any instance; nothing here checks that it belongs to
        /// UserProjects.
        /// </summary>
        private ObservableCollection<ProjectSimplifiedWithTeamAndUserModel> mUserProjects;

        private ProjectSimplifiedWithTeamAndUserModel mSelectedProject;
        
        private bool mEnableProjectSelection;

        #endregion

        #region Declarations

        /// <summary>
        /// Gets or sets
        /// </summary>
        public UserModel User
        {
            get { return this.mUser; }
            set
            {
                // Reference check: setting the same UserModel instance again is ignored, while an
                // equal but separate instance raises User.
                if (ReferenceEquals(this.mUser, value)) return;
                this.mUser = value;
                this.OnPropertyChanged("User");
            }
        }

        /// <summary>
        /// Gets or sets the user product license
        /// models
        /// </summary>
        public ObservableCollection<LicenseSimpleModel> UserLicenses
        {
            get { return this.mUserLicenses; }
            set
            {
                if (ReferenceEquals(this.mUserLicenses, value)) return;
                this.mUserLicenses = value;
                this.OnPropertyChanged("UserLicenses");
            }
        }

        /// <summary>
        /// Sets or sets the value of the selected SKU model
        /// </summary>
        public LicenseSimpleModel SelectedLicense
        {
            get { return this.mSelectedLicense; }
            set
            {
                if (ReferenceEquals(this.mSelectedLicense, value)) return;
                this.mSelectedLicense = value;
                this.OnPropertyChanged("SelectedLicense");
            }
        }

        /// <summary>
        /// Gets or sets the user Projects
        /// </summary>
        public ObservableCollection<ProjectSimplifiedWithTeamAndUserModel> UserProjects
        {
            get { return this.mUserProjects; }
            set
            {
                if (ReferenceEquals(this.mUserProjects, value)) return;
                this.mUserProjects = value;
                this.OnPropertyChanged("UserProjects");
            }
        }

        /// <summary>
        /// Sets or sets the value of the selected Projects
        /// </summary>
        public ProjectSimplifiedWithTeamAndUserModel SelectedProject
        {
            get { return this.mSelectedProject; }
            set
            {
                if (ReferenceEquals(this.mSelectedProject, value)) return;
                this.mSelectedProject = value;
                this.OnPropertyChanged("SelectedProject");
            }
        }

        public bool EnableProjectSelection
        {
            get { return this.mEnableProjectSelection; }
            set
            {
                // There is no equality guard here, so every assignment, even of the current value,
                // raises EnableProjectSelection again.
                this.mEnableProjectSelection = value;
                this.OnPropertyChanged("EnableProjectSelection");
            }
        }
        #endregion
    }
}
