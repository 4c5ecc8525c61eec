/*
 * Holds one page of items, an optional total count and the next-page link.
 */
using System;
using System.Collections.Generic;

namespace TELTATRO.CloudKit
{
    public class PageResult<T>
    {
        public IEnumerable<T> Items { get; set; }

        public long? Count { get; set; }

        public Uri NextPageLink { get; set; }
    }
}
