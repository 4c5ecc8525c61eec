using System;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Domain.Builds
{
    /// <summary>
    /// Machine that runs builds; Build.BuildVmId points here and is nullable.
    /// </summary>
    public class BuildVm
    {
        /// <summary>
        /// Instance name of the machine.
        /// </summary>
        public string VmInstanceName { get; set; }

        /// <summary>
        /// Last update time of this record.
        /// </summary>
        public DateTime UpdatedOn { get; set; }

        /// <summary>
        /// Gets or sets the builds.
        /// </summary>
        public ICollection<Build> Builds { get; set; }
    }
}
