/*
 * Audit log entry: category, severity, message and body, with nullable ids that optionally link it
 * to a project, team, license, output target or task.
 */
namespace TELTATRO.CloudKit.Domain.Auditing
{
    #region || Using ||


    #endregion

    public class AuditEvent : Entity
    {
        public string InvokerUserId { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Non-nullable, so every event needs a category row.
        /// </summary>
        public int CategoryId { get; set; }
        public AuditCategory Category { get; set; }
        public AuditSeverity Severity { get; set; }
        public string Body { get; set; }

        public string UserId { get; set; }
        public int? ProjectId { get; set; }
        public int? TeamId { get; set; }
        public int? LicenseId { get; set; }
        public int? OutputTargetId { get; set; }
        public int? TaskId { get; set; }
    }
}
