/*
 * Log entry location and text: file, line index, character index and length, short and long
 * messages, subsystem, target and error id.
 */
namespace TELTATRO.CloudKit.Models.Build
{
    public class LogDataModel
    {
        public int CharLength { get; set; }

        public int CharIndex { get; set; }

        public string File { get; set; }

        public int LineIndex { get; set; }

        public string LongMessage { get; set; }

        public string Message { get; set; }

        public string Subsystem { get; set; }

        public string Target { get; set; }

        public int ErrorID { get; set; }
    }
}
