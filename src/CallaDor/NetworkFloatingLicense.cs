using System;
using com.softwarekey.Client.Gui;
using com.softwarekey.Client.Licensing;

namespace CallaDor
{
    /// <summary>
    /// The network licence: a licence file in the network folder that LicenseInfo.txt names.
    /// </summary>
    public class NetworkFloatingLicense : WritableLicense
    {
        public NetworkFloatingLicense(LicensingGui gui)
            : base(LicenseConfiguration.EncryptionKey)
        {
        }

        public static NetworkFloatingLicense CreateNewLicense(LicensingGui gui)
        {
            return new NetworkFloatingLicense(gui);
        }

        /// <summary>The clock is backdated when it reads earlier than the last validation.</summary>
        public static bool IsClockBackdatedAtRuntime(DateTime lastValidationTime)
        {
            return DateTime.UtcNow < lastValidationTime;
        }

        public static string LoadManualActionSessionState()
        {
            return SelfSignedLicense.LoadManualActionSessionState();
        }

        public static void SaveManualActionSessionState(string contents)
        {
            SelfSignedLicense.SaveManualActionSessionState(contents);
        }

        /// <summary>
        /// After an action in the licence dialog the licence is loaded again from its file and
        /// validated, and the dialog is pointed at it.
        /// </summary>
        public static void PostProcessingUpdates(ref NetworkFloatingLicense license, ref LicensingGui gui, ref LicenseManagementActionCompleteEventArgs e, out bool isValid)
        {
            license = CreateNewLicense(gui);
            gui.ApplicationLicense = license;
            isValid = license.InitializeLicense();
        }

        /// <summary>Loads the licence file and validates it.</summary>
        public bool InitializeLicense()
        {
            return LoadFile(LicenseConfiguration.LicenseFilePath) && Validate();
        }
    }
}
