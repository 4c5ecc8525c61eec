/*
 * Flattened view of an audit event that shows the category as its id and name rather than a
 * navigation object, and carries no output-target id.
 */
namespace TELTATRO.CloudKit.Domain.Auditing
{
    public class AuditEventDto : Entity
    {
        public virtual string Message { get; set; }

        public virtual int AuditCategoryId { get; set; }
        public virtual string AuditCategoryName { get; set; }
        public virtual AuditSeverity Severity { get; set; }
        public virtual string Body { get; set; }

        public string InvokerUserId { get; set; }
        public string UserId { get; set; }
        public int? ProjectId { get; set; }
        public int? TeamId { get; set; }
        /// <summary>
        /// Spelled Licence here, but LicenseId on AuditEvent.
        /// </summary>
        public int? LicenceId { get; set; }
        public int? TaskId { get; set; }
    }
}
