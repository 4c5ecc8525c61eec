/*
 * Ties the cloud model to the primary editor's project lifecycle: opening a project file loads
 * that project into the shared model and refreshes its cloud information, while closing a project
 * clears the project, dashboard and selected project info.
 */
using System.Threading.Tasks;
using TELTATRO.AppKit;
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CloudApiKit.Models.Project;
using TELTATRO.CoreKit;

namespace TELTATRO.CloudKit
{
	public class MadCloudGuiController : MadCloudController {
		#region Constructors

		public MadCloudGuiController(
			MadCloudModel madCloudModel,
			IMadCloudClient madCloudClient,
			IDialogService dialogService)
			: base(madCloudModel, madCloudClient, dialogService) {
			InitializeUserPermissionsMap();
			HookEvents();
		}

		#endregion

		#region Event Handlers
		private void HookEvents() {
			Application.Shared.PrimaryMdiEditor.FileOpened += FileOpenHandler;
			Application.Shared.PrimaryMdiEditor.ProjectClosing += ProjectClosingHandler;
		}

		/// <summary>
		/// An async void wrapper fits the event signature, so the event raiser never sees
		/// exceptions from the awaited work.
		/// </summary>
		private async void FileOpenHandler(object sender, UrlEventArgs e) {
			await FileOpenHandlerAsync(sender, e);
		}

		private async Task FileOpenHandlerAsync(object sender, UrlEventArgs e) {
			// Other opened files leave the model unchanged.
			if (e.Url.HasExtensionIn(FileExtensions.FlareProject)) {
				mModel.Project = Application.Shared.PrimaryMdiEditor.GetCurrentProject();
				await RefreshProjectInfoAsync();
			}
		}

		private void ProjectClosingHandler(object sender, UrlEventArgs e) {
			mModel.Project = null;
			mModel.ProjectDashboard = null;
			mModel.SelectedProjectInfoCollection = null;
		}

		#endregion
	}
}
