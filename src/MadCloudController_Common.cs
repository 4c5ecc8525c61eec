/*
 * Resets and reloads the controller's cached cloud state. RefreshAsync clears the permission cache
 * and then reloads the user and the project in that order, because the project lookup relies on
 * the refreshed user. CleanUpAsync logs out and clears the permission cache.
 */
using TELTATRO.CloudApiKit;
using TELTATRO.CloudApiKit.Helpers;
using TELTATRO.CloudApiKit.Models;
using TELTATRO.CloudApiKit.Models.Identity;
using TELTATRO.CloudApiKit.Models.Project;
using TELTATRO.CoreKit;
using System;
using System.Threading.Tasks;

namespace TELTATRO.CloudKit
{
    public abstract partial class MadCloudController
    {
        public async Task RefreshAsync()
        {
            InitializeCaches();

            await RefreshUserAsync();
            await RefreshProjectInfoAsync();
        }

        public async Task RefreshProjectInfoAsync()
        {
            await LookupProject(ProjectId);
        }

        public async Task RefreshUserAsync()
        {
            if (mModel == null || mClient == null) return;

            await mClient.RefreshUserAsync();

            if (mModel.User != null)
            {
                await InitializeUserPermissionsMap();
            }
        }
        public async Task CleanUpAsync()
        {
            await mClient.LogoutAsync();
            InitializeCaches();
        }
        public void ClearProject()
        {
            // Without a user the project state is left in place rather than cleared.
            if (mModel.User == null)
            {
                return;
            }
            mModel.ProjectDashboard = null;
            mModel.SelectedProjectInfoCollection = null;
            this.ClearReviewMap();
        }
    }
}
