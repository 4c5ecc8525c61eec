// Stand-in for the host editor's TELTATRO.LicensingKit library: only the machine fingerprint; no
// licence logic.
using System;

namespace TELTATRO.LicensingKit
{
    public static class LicenseController
    {
        /// <summary>
        /// Names this machine (its machine name).
        /// </summary>
        public static string MachineFingerprint => Environment.MachineName;
    }
}
