/*
 * Describes a kind of output target by its OutputType value, title, alias and startup page
 * filename format, with flags for support and CHM.
 */
#region

using TELTATRO.CloudKit.Domain;

#endregion

namespace TELTATRO.CloudKit.Models.Build
{
    public class OutputTargetTypeModel
    {
        /// <summary>
        ///     [PK]
        /// </summary>
        public int Id { get; set; }

        public OutputType OutputType { get; set; }

        public string Title { get; set; }

        public string Alias { get; set; }

        public string StartUpPageFilenameFormat { get; set; }

        public bool IsSupported { get; set; }

        public bool IsCHM { get; set; }
    }
}
