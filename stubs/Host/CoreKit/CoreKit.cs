// Stand-in for the host editor's TELTATRO.CoreKit library: global flags, view model bases, strings,
// the container, the execution context and small shared types.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TELTATRO.CoreKit
{
    public static class GlobalVariables
    {
        /// <summary>
        /// True when running as the command-line build tool.
        /// </summary>
        public static bool IsMadbuild { get; set; }

        public static bool DebugMode { get; set; }
    }

    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(name);
            return true;
        }

        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        protected void ExecutePropertyChanged(string name) => OnPropertyChanged(name);
    }

    public abstract class CloudViewModel : PropertyChangedBase
    {
        public virtual void CleanUp()
        {
        }
    }

    /// <summary>
    /// Localized strings: no string tables here, so the text given is returned.
    /// </summary>
    public abstract class StringManager
    {
        public static string Get(Type owner, int id, string text) => text;

        public static string Get(StringList languages, Type owner, int id, string text) => text;

        public static string Get(Type owner, string id, string text) => text;

        public static string GetSL(Type owner, int id, string text) => text;
    }

    public class TorbeTraContainer
    {
        private readonly StructureMap.IContainer mContainer;

        public TorbeTraContainer(StructureMap.IContainer container)
        {
            mContainer = container;
        }

        public static TorbeTraContainer Shared { get; set; }

        public T Resolve<T>(string name) => mContainer.GetInstance<T>(name);
    }

    public class ThreadUserAbortedException : Exception
    {
        public ThreadUserAbortedException() : base("The operation was stopped by the user.")
        {
        }
    }

    public interface IResponder
    {
    }

    /// <summary>
    /// What a job reports to: progress, abort flag, log (to stderr and Messages).
    /// </summary>
    public class ExecContext
    {
        public ExecContext()
        {
        }

        public ExecContext(object editor)
        {
            Editor = editor;
        }

        public object Editor { get; }

        public object IConsole { get; set; }

        public object Win32RefWindow => null;

        public int ProgressMaximum { get; set; }

        public int ProgressValue { get; set; }

        public bool Abort { get; set; }

        public List<string> Messages { get; } = new List<string>();

        public bool CheckAborted() => Abort;

        public void LogException(string message) => Log("error: " + message);

        public void LogWarning(string message, int code) => Log($"warning {code}: {message}");

        private void Log(string line)
        {
            lock (Messages)
            {
                Messages.Add(line);
            }

            Console.Error.WriteLine(line);
        }
    }

    public interface ILoginProvider
    {
        string User { get; }

        string Password { get; }

        void SupplyCredential(IUrl server, string user, string password);
    }

    public static class FileExtensions
    {
        public const string FlareProject = "flprj";
    }
}
