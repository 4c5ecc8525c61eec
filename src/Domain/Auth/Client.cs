namespace TELTATRO.CloudKit.Domain.Auth
{
    #region || Using ||


    #endregion

    /// <summary>
    /// Registered application allowed to request tokens. Its Id is a string, not an int.
    /// </summary>
    public class Client
    {

        #region    Constructor

        /// <summary>
        /// Parameterless constructor. It leaves every property at its default: null strings, false
        /// Active, zero lifetime.
        /// </summary>
        public Client()
        {
        }

        #endregion //Constructor

        #region    Properties

        ///<summary>
        /// The client identifier.
        ///</summary>
        public virtual string Id
        {
            get;
            set;
        }

        /// <summary>
        /// The client secret password.
        /// </summary>
        public virtual string Secret
        {
            get;
            set;
        }

        /// <summary>
        /// The client name.
        /// </summary>
        public virtual string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The application type.
        /// </summary>
        public virtual ApplicationTypes ApplicationType
        {
            get;
            set;
        }

        /// <summary>
        /// If enabled the robot can access the resource.
        /// </summary>
        public virtual bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// The refresh token life time.
        /// </summary>
        public virtual int RefreshTokenLifeTime
        {
            // Lifetime of the refresh token. It is zero unless set, and the unit is not fixed by
            // this class.
            get;
            set;
        }

        /// <summary>
        /// Allowed origin.
        /// </summary>
        public virtual string AllowedOrigin
        {
            // Origin the client may call from, held as one string rather than a list.
            get;
            set;
        }

        #endregion //Properties

    }
}
