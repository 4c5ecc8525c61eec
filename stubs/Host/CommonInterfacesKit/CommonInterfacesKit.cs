// Stand-in for the host editor's TELTATRO.CommonInterfacesKit library: interfaces shared by the editor
// and its kits.
using System.IO;

namespace TELTATRO.CommonInterfacesKit
{
    public interface ICloudRsaKeyProvider
    {
    }

    public interface IMadCloudEditor
    {
        /// <summary>
        /// Reads a project file and tells whether it is bound to two servers; false when it cannot
        /// be read.
        /// </summary>
        bool TryGetIsDualBoundProject(Stream stream);

        /// <summary>
        /// Called once a project has been bound to the cloud.
        /// </summary>
        void OnCentralBind();
    }
}
