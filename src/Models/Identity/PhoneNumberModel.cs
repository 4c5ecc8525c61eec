/*
 * Holds one labelled phone number with its id.
 */
namespace TELTATRO.CloudKit.Models.Identity
{
    public class PhoneNumberModel
    {
        public int Id { get; set; }
        public string Label { get; set; }
        public string Value { get; set; }
    }
}
