using TELTATRO.CloudKit.Domain;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TELTATRO.CloudKit.Models.Identity
{
    /// <summary>
    /// Represents a User model with most user primitives exposed
    /// </summary>
    public class UserModel
    {
        /// <summary>
        /// Id is a string.
        /// </summary>
        public string Id { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        
        public string Email { get; set; }
        public AvatarModel Avatar { get; set; }
        public byte[] AvatarImage { get; set; }
        public string Biography { get; set; }
        public string Location { get; set; }
        public string Title { get; set; }
        public string Department { get; set; }
        public string SeconderyEmail { get; set; }

        public UserOnlineStatusType OnlineStatus { get; set; }
        public IList<IdentityUserRole> Roles { get; set; }

        public IList<PhoneNumberModel> PhoneNumbers { get; set; }

        public List<string> CentralRoles { get; set; }

        public MadCloudClient Client { get; set; }

        /// <summary>
        /// JsonIgnore keeps these computed values out of the JSON.
        /// </summary>
        [JsonIgnore]
        public string FullName => $"{FirstName} {LastName}";
        [JsonIgnore]
        public string PhoneNumber
        {
            get
            {
                // Returns an empty string rather than null when there are no numbers.
                if (PhoneNumbers == null || PhoneNumbers.Count == 0)
                {
                    return string.Empty;
                }

                // Only the first number is returned.
                return PhoneNumbers[0].Value;
            }
        }

        public override string ToString()
        {
            // Returns null when UserName is null.
            return UserName;
        }

        private string mInitials;

        /// <summary>
        /// The value set, if any; otherwise "Ann Lee" gives "AL"; "Ann" with no last name gives
        /// "AN"; with no first name, "bob" gives "BO". Throws when nothing was set, FirstName is
        /// empty and UserName is null.
        /// </summary>
        [JsonIgnore]
        public string Initials
        {
            get => mInitials ?? (string.IsNullOrEmpty(FirstName) ? UserName.Substring(0, Math.Min(2, UserName.Length)).ToUpper() : string.IsNullOrEmpty(LastName) ? FirstName.Substring(0, Math.Min(2, FirstName.Length)).ToUpper() : $"{FirstName[0]}{LastName[0]}".ToUpper());
            set => mInitials = value;
        }

    }
}
