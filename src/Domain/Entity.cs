/*
 * Base for domain entities, holding an integer Id, a soft-delete flag and a creation time set in
 * UTC when the object is built.
 */
#region

using System;

#endregion

namespace TELTATRO.CloudKit.Domain
{
    public abstract class Entity
    {
        protected Entity()
        {
            if (!CreatedOn.HasValue)
            {
                CreatedOn = DateTime.UtcNow;
            }
        }

        public int Id { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime? CreatedOn { get; set; }
    }
}
