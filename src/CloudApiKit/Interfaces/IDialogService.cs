using System;
using System.Threading.Tasks;
using TELTATRO.CloudApiKit.Models;

namespace TELTATRO.CloudApiKit.Interfaces
{
    /// <summary>
    /// Dialogs the host shows for the kit.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Asks for a sign-in; Value holds the session when one was made.
        /// </summary>
        DialogServiceResult<CloudLoginResult> ShowLoginDialog();

        /// <summary>
        /// Runs the work behind a progress dialog and returns only when it has finished.
        /// </summary>
        void ShowProgressDialog(Func<Task> work);
    }
}
