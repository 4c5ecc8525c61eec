// Stand-in for the host editor's TELTATRO.AppKit library: the application, the controller base, the
// registry and the progress dialog. No window is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using TELTATRO.CommonInterfacesKit.SourceControl;
using TELTATRO.CoreKit;
using TELTATRO.SourceSafeKit;

namespace TELTATRO.AppKit
{
    public class Application
    {
        public static Application Shared { get; set; }

        public string Company { get; set; }

        public string RegistryRoot { get; set; }

        public Editor PrimaryMdiEditor { get; set; }

        /// <summary>
        /// A provider of the named kind over the working folder: a GitProvider for "Git", else null.
        /// </summary>
        public ISourceControlProvider TryLoadSourceControlProvider(string uid, IUrl databaseIndex, IUrl baseUrl, IUrl workingFolder, string name)
        {
            return name == "Git" ? new GitProvider(null) { WorkingFolder = workingFolder, DatabaseRoot = databaseIndex } : null;
        }
    }

    public class Controller
    {
        public ExecContext ExecContext { get; set; } = new ExecContext();
    }

    /// <summary>
    /// Settings in memory by '/'-separated path ("SourceControl/CentralBindOption"). One made on
    /// a parent and sub path works on the parent's values under that path.
    /// </summary>
    public class Registry : IDisposable
    {
        private readonly Dictionary<string, string> mValues;
        private readonly string mPrefix;

        public Registry(string rootKey)
        {
            RootKey = rootKey;
            mValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            mPrefix = string.Empty;
        }

        public Registry(Registry parent, string subPath)
        {
            RootKey = parent?.RootKey;
            mValues = parent?.mValues ?? new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            mPrefix = (parent?.mPrefix ?? string.Empty) + subPath.Trim('/') + "/";
        }

        public static Registry Shared { get; set; }

        public string RootKey { get; }

        public string GetString(string path, string defaultValue = null)
        {
            lock (mValues)
            {
                return mValues.TryGetValue(mPrefix + path, out var value) ? value : defaultValue;
            }
        }

        public void SetString(string path, string value)
        {
            lock (mValues)
            {
                mValues[mPrefix + path] = value;
            }
        }

        /// <summary>
        /// The names of the folders directly under this registry's path.
        /// </summary>
        public IEnumerable<string> GetFolders()
        {
            lock (mValues)
            {
                return mValues.Keys
                    .Where(key => key.StartsWith(mPrefix, StringComparison.OrdinalIgnoreCase) && key.IndexOf('/', mPrefix.Length) > mPrefix.Length)
                    .Select(key => key.Substring(mPrefix.Length, key.IndexOf('/', mPrefix.Length) - mPrefix.Length))
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Runs its BackgroundJob on a worker thread and waits for it; no window is shown.
    /// </summary>
    public class ThreadProgressDialog : IDisposable
    {
        private DialogResult? mClosedWith;

        public string Text { get; set; }

        public bool DelayVisibility { get; set; }

        public bool AbortBackgroundThreadOnCancel { get; set; }

        public event EventHandler BackgroundJob;

        public void InitLocalizedStrings()
        {
        }

        /// <summary>
        /// Cancel if the job threw, else what CloseDialog was given, else OK.
        /// </summary>
        public DialogResult Run(IWin32Window owner)
        {
            try
            {
                Task.Run(() => BackgroundJob?.Invoke(this, EventArgs.Empty)).Wait();
                return mClosedWith ?? DialogResult.OK;
            }
            catch (AggregateException e)
            {
                Console.Error.WriteLine(e.InnerException);
                return DialogResult.Cancel;
            }
        }

        public void CloseDialog(DialogResult result)
        {
            mClosedWith = result;
        }

        public void Dispose()
        {
        }
    }
}
