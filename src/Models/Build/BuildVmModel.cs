/*
 * Transfer shape for a build VM with its instance name, a soft-delete flag, and creation and last
 * update times.
 */
using System;

namespace TELTATRO.CloudKit.Models.Build
{
    public class BuildVmModel
    {
        /// <summary>
        ///     [PK]
        /// </summary>
        public int Id { get; set; }

        public string VmInstanceName { get; set; }

        public DateTime UpdatedOn { get; set; }

        public bool IsDeleted { get; set; }

        public DateTime? CreatedOn { get; set; }
    }
}
