/*
 * Provides localized strings for this assembly: each static overload passes typeof(S) to the
 * matching StringManager lookup together with an id and a string. The id can be an int or a
 * string, and a language list or the GetSL variant can be used.
 */
#pragma warning disable
namespace TELTATRO.CloudKit
{
    using TELTATRO.CoreKit;

    /// <summary>
    /// Abstract with only static members, so callers use it through the type name and never create
    /// an instance.
    /// </summary>
    internal abstract class S : StringManager
    {
        public static string Get( int id, string s)
        {
            return Get( typeof(S), id, s);
        }
        public static string Get( StringList langs, int id, string s)
        {
            return Get( langs, typeof(S), id, s);
        }
        /// <summary>
        /// Lookup by a string id.
        /// </summary>
        public static string Get( string id, string s)
        {
            return Get( typeof(S), id, s);
        }
        public static string GetSL( int id, string s)
        {
            return GetSL( typeof(S), id, s);
        }
    }
}
#pragma warning restore
