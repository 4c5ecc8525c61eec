/*
 * Holds the result of a POST request: a success flag and any error messages.
 */
using System.Collections.Generic;

namespace TELTATRO.CloudKit
{
    public class PostResponse
    {
        public bool Succeeded { get; set; }

        /// <summary>
        /// Stays null until assigned; it is not an empty list by default.
        /// </summary>
        public List<string> Errors { get; set; }
    }
}
