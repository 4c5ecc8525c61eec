/*
 * Labelled phone number of a user; User.PhoneNumber returns the first IsDefault entry, else the
 * first entry, else an empty string.
 */
namespace TELTATRO.CloudKit.Domain.Identity
{
    #region || Using ||


    #endregion

    public class PhoneNumber : Entity
    {
        #region Properties

        public string Label { get; set; }
        public string Value { get; set; }

        public User User { get; set; }
        public bool IsDefault { get; set; }

        #endregion
    }
}
