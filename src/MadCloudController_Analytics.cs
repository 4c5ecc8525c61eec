using TELTATRO.CloudApiKit.Models.Analytics;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TELTATRO.CloudKit
{
    public abstract partial class MadCloudController
    {
        /// <summary>
        /// Creates a new Flare Analytics key.
        /// </summary>
        public async Task<AnalyticsKeyBaseModel> CreateAnalyticsKeyAsync(int licenseId, string name, string description)
        {
            return await mClient.CreateAnalyticsKeyAsync(licenseId, name, description);
        }

        /// <summary>
        /// Updates a Flare Analytics key.
        /// </summary>
        public async Task<AnalyticsKeyBaseModel> UpdateAnalyticsKeyAsync(int id, string newName, string description)
        {
            return await mClient.UpdateAnalyticsKeyAsync(id, newName, description);
        }

        /// <summary>
        /// Gets a list of Flare Analytics keys for a license.
        /// </summary>
        public async Task<List<AnalyticsKeyBaseModel>> GetAnalyticsKeysAsync(int licenseId)
        {
            int page = 0;
            // One request with int.MaxValue per page is meant to return every key at once.
            int perPage = int.MaxValue;

            var pagedResult = await this.mClient.GetAnalyticsKeysAsync(licenseId, page, perPage);
            var analyticsModels = new List<AnalyticsKeyBaseModel>();

            // A failed or null result gives an empty list, not null.
            if (pagedResult != null && pagedResult.Succeeded)
            {
                // Result.Items is assumed non-null whenever Succeeded is true.
                analyticsModels.AddRange(pagedResult.Result.Items);
            }

            return analyticsModels;
        }

        /// <summary>
        /// Gets a Flare Analytics key model using Id.
        /// </summary>
        public async Task<AnalyticsKeyBaseModel> GetAnalyticsKeyByIdAsync(int id)
        {
            return await mClient.GetAnalyticsKeyByIdAsync(id);
        }

        /// <summary>
        /// Gets a Flare Analytics key model using the output key.
        /// </summary>
        public async Task<AnalyticsKeyBaseModel> GetAnalyticsKeyByOutputKeyAsync(System.Guid outputKey)
        {
            return await mClient.GetAnalyticsKeyByOutputKeyAsync(outputKey);
        }

        /// <summary>
        /// Deletes a Flare Analytics key.
        /// </summary>
        public async Task<bool> DeleteAnalyticsKeyAsync(int id)
        {
            return await mClient.DeleteAnalyticsKeyAsync(id);
        }
    }
}
