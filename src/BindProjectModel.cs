/*
 * Holds the bindable state of a project-binding form: a bind type, a name and description for a
 * new project, the chosen license and project, and the lists they are chosen from. Each notifying
 * setter stores the value and raises OnPropertyChanged with the property's name, but returns early
 * when the value is unchanged, so bound views hear only real changes. Value properties compare by
 * equality, and model or collection properties compare by reference. The two ConcurrentDictionary
 * caches and LicensePermissions are plain auto-properties that raise no notification and stay null
 * until a caller assigns them.
 */
namespace TELTATRO.CloudKit
{
    using TELTATRO.CloudKit.Models.License;
    using TELTATRO.CloudKit.Models.Permissions;
    using TELTATRO.CloudKit.Models.Project;
    using TELTATRO.CoreKit;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class BindProjectModel : PropertyChangedBase
    {
        #region Class Variables

        private bool mAllowCreateNewProject;

        private BindProjectType mBindType;

        private string mProjectName;

        private string mProjectDescription;

        private LicenseSimpleModel mSelectedLicense;

        private ProjectSimplifiedModel mSelectedProject;

        /// <summary>
        /// Both lists start empty rather than null, so a view bound to UserLicenses or UserProjects
        /// has a collection to show before the setters replace it.
        /// </summary>
        private ObservableCollection<LicenseSimpleModel> mUserLicenses = new ObservableCollection<LicenseSimpleModel>();

        private ObservableCollection<ProjectSimplifiedModel> mUserProjects = new ObservableCollection<ProjectSimplifiedModel>();

        #endregion

        #region Declarations

        /// <summary>
        /// Gets or sets
        /// </summary>
        public bool AllowCreateNewProject
        {
            get { return this.mAllowCreateNewProject; }
            set
            {
                // Skipping equal values avoids a PropertyChanged event, and any handler's reaction
                // to it, when a binding writes back the same bool.
                if (this.mAllowCreateNewProject == value) return;
                this.mAllowCreateNewProject = value;
                this.OnPropertyChanged("AllowCreateNewProject");
            }
        }

        /// <summary>
        /// Gets or sets
        /// </summary>
        public BindProjectType BindType
        {
            get { return this.mBindType; }
            set
            {
                if (this.mBindType == value) return;
                this.mBindType = value;
                this.OnPropertyChanged("BindType");
            }
        }

        /// <summary>
        /// Gets or sets
        /// </summary>
        public string ProjectName
        {
            get { return this.mProjectName; }
            set
            {
                // String equality compares contents, so a new string with the same text raises
                // nothing; null to null also returns here, while null to an empty string raises
                // the event.
                if (this.mProjectName == value) return;
                this.mProjectName = value;
                this.OnPropertyChanged("ProjectName");
            }
        }

        /// <summary>
        /// Gets or sets
        /// </summary>
        public string ProjectDescription
        {
            get { return this.mProjectDescription; }
            set
            {
                if (this.mProjectDescription == value) return;
                this.mProjectDescription = value;
                this.OnPropertyChanged("ProjectDescription");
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
                // Reference comparison: a different LicenseSimpleModel instance holding the same
                // data still counts as a change and raises the event.
                if (ReferenceEquals(this.mSelectedLicense, value)) return;
                this.mSelectedLicense = value;
                this.OnPropertyChanged("SelectedLicense");
            }
        }

        /// <summary>
        /// Gets or sets
        /// </summary>
        public ProjectSimplifiedModel SelectedProject
        {
            get { return this.mSelectedProject; }
            set
            {
                // Same rule as the other setters, written as a positive check: only a different
                // instance is stored and announced.
                if (!ReferenceEquals(this.mSelectedProject, value))
                {
                    this.mSelectedProject = value;
                    this.OnPropertyChanged("SelectedProject");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of the user product license models
        /// </summary>
        public ObservableCollection<LicenseSimpleModel> UserLicenses
        {
            get { return this.mUserLicenses; }
            set
            {
                // Replacing the collection raises UserLicenses; edits inside the current
                // ObservableCollection raise that collection's own events instead, not this one.
                if (ReferenceEquals(this.mUserLicenses, value)) return;
                this.mUserLicenses = value;
                this.OnPropertyChanged("UserLicenses");
            }
        }

        /// <summary>
        /// Gets or sets the value of the user products
        /// </summary>
        public ObservableCollection<ProjectSimplifiedModel> UserProjects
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
        /// Project cache.
        /// Gets or sets
        /// </summary>
        public ConcurrentDictionary<int, List<ProjectSimplifiedModel>> ProjectCache { get; set; }

        /// <summary>
        /// Gets or sets the license permission cache action.
        /// </summary>
        public ConcurrentDictionary<int, List<PermissionModel>> LicensePermissionCache { get; set; } 

        /// <summary>
        /// Permissions in a set format for quick contains (O(1))
        /// </summary>
        public UserPermissions LicensePermissions { get; set; }

        #endregion
    }
}
