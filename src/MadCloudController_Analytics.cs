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
            var result = await  mClient.CreateAnalyticsKeyAsync(licenseId, name, description);

            return result;
        }

        /// <summary>
        /// Updates a Flare Analytics key.
        /// </summary>
        public async Task<AnalyticsKeyBaseModel> UpdateAnalyticsKeyAsync(int id, string newName, string description)
        {
            var result = await mClient.UpdateAnalyticsKeyAsync(id, newName, description);

            return result;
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
            var result = await mClient.GetAnalyticsKeyByIdAsync(id);

            return result;
        }

        /// <summary>
        /// Gets a Flare Analytics key model using the output key.
        /// </summary>
        public async Task<AnalyticsKeyBaseModel> GetAnalyticsKeyByOutputKeyAsync(System.Guid outputKey)
        {
            var result = await mClient.GetAnalyticsKeyByOutputKeyAsync(outputKey);

            return result;
        }

        /// <summary>
        /// Deletes a Flare Analytics key.
        /// </summary>
        public async Task<bool> DeleteAnalyticsKeyAsync(int id)
        {
            var result = await mClient.DeleteAnalyticsKeyAsync(id);

            return result;
        }
    }
}
