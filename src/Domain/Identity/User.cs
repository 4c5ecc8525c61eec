namespace TELTATRO.CloudKit.Domain.Identity
{
    #region || Using ||

    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Auth;

    using Licenses;

    using Notifications;

    using Permissions;

    using Projects;

    using Subscriptions;

    using Tasks;

    using Messaging;

    using Newtonsoft.Json;

    using SourceControl;

    #endregion

    /// <summary>
    ///     User class
    /// </summary>
    public class User
    {
        #region Properties

        #region Profile

        /// <summary>
        ///     Gets or sets the first name.
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        ///     Gets or sets the last name.
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        ///     Gets or sets the location.
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        ///     Gets or sets the biography.
        /// </summary>
        public string Biography { get; set; }

        /// <summary>
        ///     Gets or sets the last online timestamp.
        /// </summary>
        public DateTime? LastOnline { get; set; }

        /// <summary>
        /// Gets or sets the date and time of the last <see cref="User"/> connection/login.
        /// </summary>
        public DateTime? LastSignIn { get; set; }

        /// <summary>
        /// Gets or sets the date and time of the last <see cref="User"/> logout.
        /// </summary>
        public DateTime? LastSignOut { get; set; }

        #endregion

        #region FlareEnterprise

        /// <summary>
        ///     Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        ///     Gets or sets the department.
        /// </summary>
        public string Department { get; set; }

        /// <summary>
        ///     Gets full name from first and last names
        /// </summary>
        [JsonIgnore]
        public string FullName
        {
            // A null part becomes an empty string, so FirstName "Ada" with no LastName gives "Ada
            // " with a trailing space. With both null the result is a single space, never null.
            get { return $"{FirstName} {LastName}"; }
        }

        /// <summary>
        ///     Gets phone number from phone numbers
        /// </summary>
        /// <returns>
        ///     Returns phone number.
        /// </returns>
        [JsonIgnore]
        public string PhoneNumber
        {
            // Picks a number in three steps: first number flagged IsDefault, otherwise the first
            // number of any kind, otherwise an empty string. The result is never null unless the
            // chosen entry's Value is null.
            get
            {
                // The collection is null when it was never loaded or set; that case is treated the
                // same as having no numbers.
                if (PhoneNumbers == null)
                {
                    return string.Empty;
                }

                // When several numbers are flagged, the order of PhoneNumbers decides which one
                // wins.
                var defaultPhoneNumbers = PhoneNumbers.Where(x => x.IsDefault).ToList();

                if (defaultPhoneNumbers.Any())
                {
                    return defaultPhoneNumbers.First().Value;
                }

                // Reached when no number is flagged, so an unflagged first entry still gives the
                // user a number.
                var firstPhoneNumber = PhoneNumbers.FirstOrDefault();

                if (firstPhoneNumber == null)
                {
                    return string.Empty;
                }

                return firstPhoneNumber.Value;
            }
        }

        /// <summary>
        ///     Gets or sets the seconder email.
        /// </summary>
        public string SeconderyEmail { get; set; }

        #endregion

        #region Collections

        /// <summary>
        ///     Gets or sets the source control.
        /// </summary>
        public ScmUserProperties SourceControl { get; set; }

        /// <summary>
        ///     Gets or sets the avatar.
        /// </summary>
        public Avatar Avatar { get; set; }

        /// <summary>
        ///     Gets or sets the user claims.
        /// </summary>
        public ICollection<MadClaim> AuthClaims { get; set; }

        /// <summary>
        ///     Gets or sets the user permission.
        /// </summary>
        public ICollection<Permission> Permissions { get; set; }

        /// <summary>
        ///     Gets or sets the license users.
        /// </summary>
        public ICollection<LicenseUser> LicenseUsers { get; set; }

        /// <summary>
        ///     Gets or sets the notification delivery methods.
        /// </summary>
        public ICollection<NotificationDeliveryMethod> NotificationDeliveryMethods { get; set; }

        /// <summary>
        ///     Gets or sets phone numbers
        /// </summary>
        public ICollection<PhoneNumber> PhoneNumbers { get; set; }

        /// <summary>
        ///     Gets or sets subscriptions
        /// </summary>
        public ICollection<Subscription> Subscriptions { get; set; }

        /// <summary>
        ///     Gets or sets assigned tasks.
        /// </summary>
        public ICollection<TaskObject> AssignedTasks { get; set; }

        /// <summary>
        ///     Gets or sets tasks where user have owner permission
        /// </summary>
        public ICollection<TaskObject> TasksAsOwner { get; set; }

        /// <summary>
        ///     Gets the teams.
        /// </summary>
        public ICollection<Team> Teams { get; set; }

        /// <summary>
        ///     Gets or sets the projects.
        /// </summary>
        public ICollection<ProjectUser> UserProjects { get; set; }

        /// <summary>
        ///     Gets or sets the owner conversations.
        /// </summary>
        public ICollection<Conversation> OwnerConversations { get; set; }

        /// <summary>
        ///     Gets or sets the user participant conversations.
        /// </summary>
        public ICollection<Conversation> UserParticipants { get; set; }

        /// <summary>
        ///     Gets or sets the notifications.
        /// </summary>
        public ICollection<Notification> Notifications { get; set; }

        #region online status

        /// <summary>
        ///     Gets the online status.
        /// </summary>
        [JsonIgnore]
        public virtual UserOnlineStatusType OnlineStatus
        {
            // Computed on every read from LastOnline and the current UTC clock, so the value
            // changes over time without any write to the entity.
            get
            {
                // A user who has never been seen is Offline rather than Away.
                if (!LastOnline.HasValue)
                {
                    return UserOnlineStatusType.Offline;
                }

                // Subtracts from UtcNow, so LastOnline must be stored in UTC or the bands below
                // shift by the zone offset. A LastOnline in the future gives a negative diff and
                // counts as Online.
                var diff = DateTime.UtcNow - LastOnline.Value;
                // Both bounds are inclusive. Seen 4 minutes ago gives Online, exactly 5:00 also
                // gives Online, 7 minutes gives Away, and 11 minutes gives Offline.
                if (diff <= new TimeSpan(0, 5, 0))
                {
                    return UserOnlineStatusType.Online;
                }
                if (diff <= new TimeSpan(0, 10, 0))
                {
                    return UserOnlineStatusType.Away;
                }

                return UserOnlineStatusType.Offline;
            }
        }

        #endregion

        /// <summary>
        /// Used wherever a user is formatted as text, so it carries FullName's trailing-space
        /// behaviour.
        /// </summary>
        public override string ToString()
        {
            return FullName;
        }

        #endregion

        #endregion
    }
}
