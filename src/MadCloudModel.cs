/*
 * Keeps the editor's cloud session state: the server list, the server chosen from it, and the
 * current user, license, dashboard, project info and open project. The static constructor builds
 * the server list once per process. When GlobalVariables.DebugMode or IsMadbuild is set, it
 * gathers servers from the registry and a fixed set of environments; production is appended last
 * in every mode. Instance setters raise OnPropertyChanged only when the value changes, and the
 * User setter also raises UserChanged. CleanUp clears the user-related state through those
 * setters, so listeners hear each reset.
 */
namespace TELTATRO.CloudKit
{
    using TELTATRO.AppKit;
    using TELTATRO.CloudApiKit.Models.Project;
    using TELTATRO.CloudKit.Models.Identity;
    using TELTATRO.CloudKit.Models.License;
    using TELTATRO.CloudKit.Models.Project;
    using TELTATRO.CoreKit;
    using System;
    using System.Collections.Generic;

    public class MadCloudModel : CloudViewModel
    {
        #region Class Variables

        private UserModel mUser;

        private ProjectDashboardModel mProjectDashboard;

        private ProjectInfoCollectionModel mSelectedProjectInfoCollection;

        private LicenseSimpleModel mLicense;

        private bool mIsProjectOpen;

        private object mProject;

        /// <summary>
        /// Starts as an empty ServerLocation with null ApiPath and PortalPath rather than null, so
        /// reading SelectedServerSubdomain yields no null until a caller assigns one.
        /// </summary>
        private ServerLocation mSelectedServerSubdomain = new ServerLocation();

        #endregion

        #region Declarations

        /// <summary>
        /// Runs once, before the type is first used, so Servers is complete by the time any code
        /// reads it.
        /// </summary>
        static MadCloudModel()
        {
            smServers = new List<ServerLocation>();
            var localUrl = @"http://localhost:49557/";
            var localPortalUrl = @"http://localhost:6831/";

            var stageUrl = @"http://api-stage.example/";
            var stagePortalUrl = "http://portal-stage.example";

            var productionUrl = "https://api.example/";
            var productionPortalUrl = "https://portal.example/";

            var testUrl = "https://api-test.example/";
            var testPortalUrl = "https://portal-test.example/";

            var devUrl = "https://api-dev.example/";
            var devPortalUrl = "https://portal-dev.example/";

            var qaUrl = "https://api-qa.example";
            var qaPortalUrl = "https://portal-qa.example/";

            // Outside these modes only the production entry is added, so Servers holds exactly one
            // item. Inside them the order is: registry entries, then local, stage, test, dev and
            // qa, with production last.
            if (GlobalVariables.DebugMode || GlobalVariables.IsMadbuild)
            {
                using (var registry = new Registry(Registry.Shared, @"Central/Servers"))
                {
                    // Each folder under the servers key contributes at most one entry, read from
                    // its ApiPath and PortalPath values.
                    foreach (string path in registry.GetFolders())
                    {
                        string url = registry.GetString(path + "/ApiPath");
                        string portalUrl = registry.GetString(path + "/PortalPath");

                        // A folder missing either value is skipped rather than added with a null
                        // path.
                        if (url != null && portalUrl != null)
                        {
                            smServers.Add(new ServerLocation()
                            {
                                ApiPath = url,
                                PortalPath = portalUrl
                            });
                        }
                    }
                }

                smServers.Add(new ServerLocation()
                {
                    ApiPath = localUrl,
                    PortalPath = localPortalUrl
                });

                smServers.Add(new ServerLocation()
                {
                    ApiPath = stageUrl,
                    PortalPath = stagePortalUrl
                });

                smServers.Add(new ServerLocation()
                {
                    ApiPath = testUrl,
                    PortalPath = testPortalUrl
                });

                smServers.Add(new ServerLocation()
                {
                    ApiPath = devUrl,
                    PortalPath = devPortalUrl
                });
                                
                smServers.Add(new ServerLocation()
                {
                    ApiPath = qaUrl,
                    PortalPath = qaPortalUrl
                });
            }

            // This entry is added unconditionally and last, so production is the final item of
            // Servers in every mode.
            smServers.Add(new ServerLocation()
            {
                ApiPath = productionUrl,
                PortalPath = productionPortalUrl
            });
        }

        /// <summary>
        /// Shared by all instances; the Servers getter returns this same list, so changes made
        /// through it affect every reader.
        /// </summary>
        private static List<ServerLocation> smServers;

        /// <summary>
        /// Gets the server locations of the
        /// cloud API that the application will connect to
        /// </summary>
        public static List<ServerLocation> Servers
        {
            get { return smServers; }
        }

        /// <summary>
        /// Raised when User changes
        /// </summary>
        public event EventHandler UserChanged;

        /// <summary>
        /// Gets or sets the server the host selected; its paths stay null until one is selected
        /// </summary>
        public ServerLocation SelectedServerSubdomain
        {
            get { return this.mSelectedServerSubdomain; }
            // Plain setter with no equality check and no PropertyChanged, so views bound to this
            // property are not told when it changes.
            set { this.mSelectedServerSubdomain = value; }
        }

        /// <summary>
        /// Gets or sets the project open in the editor
        /// </summary>
        public object Project
        {
            get { return this.mProject; }
            set
            {
                if (ReferenceEquals(value, this.mProject)) return;
                this.mProject = value;
                this.OnPropertyChanged("Project");
            }
        }

        /// <summary>
        /// Gets or sets the current user
        /// </summary>
        public UserModel User
        {
            get { return this.mUser; }
            set
            {
                if (ReferenceEquals(value, this.mUser)) return;
                this.mUser = value;
                this.OnPropertyChanged("User");
                // UserChanged fires after PropertyChanged and only on a real change, since the
                // reference check above returns first for the same instance.
                this.UserChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the selected project
        /// </summary>
        public ProjectDashboardModel ProjectDashboard
        {
            get { return this.mProjectDashboard; }
            set
            {
                if (ReferenceEquals(value, this.mProjectDashboard)) return;
                this.mProjectDashboard = value;
                this.OnPropertyChanged("ProjectDashboard");
            }
        }

        /// <summary>
        /// Gets or sets the selected project info object
        /// </summary>
        public ProjectInfoCollectionModel SelectedProjectInfoCollection
        {
            get { return this.mSelectedProjectInfoCollection; }
            set
            {
                if (ReferenceEquals(value, this.mSelectedProjectInfoCollection)) return;
                this.mSelectedProjectInfoCollection = value;
                this.OnPropertyChanged("SelectedProjectInfoCollection");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating that the project is open
        /// </summary>
        public bool IsProjectOpen
        {
            get { return this.mIsProjectOpen; }
            set
            {
                // Bool comparison, so setting the current open state again raises nothing.
                if (value == this.mIsProjectOpen) return;
                this.mIsProjectOpen = value;
                this.OnPropertyChanged("IsProjectOpen");
            }
        }

        /// <summary>
        /// Gets or sets the selected license
        /// </summary>
        public LicenseSimpleModel License
        {
            get { return this.mLicense; }
            set
            {
                if (ReferenceEquals(this.mLicense, value)) return;
                this.mLicense = value;
                this.OnPropertyChanged("License");
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Cleans up the model
        /// </summary>
        public override void CleanUp()
        {
            base.CleanUp();

            // Each reset goes through its setter, so a non-null value raises its PropertyChanged,
            // and User also raises UserChanged; Project, IsProjectOpen and SelectedServerSubdomain
            // are left as they are.
            this.User = null;
            this.ProjectDashboard = null;
            this.SelectedProjectInfoCollection = null;
            this.License = null;
        }

        #endregion
    }
}
