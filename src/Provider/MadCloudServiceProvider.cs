/*
 * Bundles a MadCloudModel with the IMadCloudProvider that goes with it; the constructor sets both
 * and nothing replaces them afterwards.
 */
using TELTATRO.CloudApiKit.Interfaces;
using TELTATRO.CoreKit;

namespace TELTATRO.CloudKit.Provider
{
    public class MadCloudServiceProvider : IMadCloudServiceProvider
    {
        public MadCloudModel MadCloudModel { get; private set; }
        public IMadCloudProvider MadCloudProvider { get; }
        /// <summary>
        /// Computed as a cast on each read rather than stored, so it yields null when the provider
        /// is not a MadCloudController.
        /// </summary>
        public MadCloudController MadCloudController => MadCloudProvider as MadCloudController;

        public MadCloudServiceProvider(MadCloudModel madCloudModel, IMadCloudProvider madCloudController)
        {
            MadCloudModel = madCloudModel;
            MadCloudProvider = madCloudController;
        }
    }
}
