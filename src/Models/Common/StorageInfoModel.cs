/*
 * Gathers storage and seat totals, each as a maximum beside a used amount, with an optional date
 * range and a list of per-entry storage items.
 */
using System;
using System.Collections.Generic;

namespace TELTATRO.CloudKit.Models.Common
{
    public class StorageInfoModel
    {
        public DateTime? CentralStartDate { get; set; }

        public DateTime? CentralEndDate { get; set; }

        public List<StorageInfoItemModel> StorageInfoItems { get; set; }

        public long MaxStorageSpace { get; set; }

        public long UsedStorageSpace { get; set; }

        public int MaxSeats { get; set; }

        public int UsedSeats { get; set; }
    }
}
