/*
 * Describes a call by its class name, its method name and a string-to-string map of arguments.
 */
namespace TELTATRO.CloudKit.Domain.Auditing
{
    #region || Using ||

    using System.Collections.Generic;
    #endregion 

    public class AuditMessageModel
    {
        #region Properties

        public string Class { get; set; }
        public string Method { get; set; }
        public Dictionary<string, string> Args { get; set; }

        #endregion
    }
}
