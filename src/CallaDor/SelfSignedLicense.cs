using System;
using System.IO;
using com.softwarekey.Client.Gui;
using com.softwarekey.Client.Licensing;

namespace CallaDor
{
    /// <summary>
    /// The individual licence: a licence file on this machine, the volume file when there is one.
    /// </summary>
    public class SelfSignedLicense : WritableLicense
    {
        private readonly LicensingGui gui;

        public SelfSignedLicense(LicensingGui gui)
            : base(LicenseConfiguration.EncryptionKey)
        {
            this.gui = gui;
        }

        public static SelfSignedLicense CreateNewLicense(LicensingGui gui)
        {
            return new SelfSignedLicense(gui);
        }

        /// <summary>The clock is backdated when it reads earlier than the last validation.</summary>
        public static bool IsClockBackdatedAtRuntime(DateTime lastValidationTime)
        {
            return DateTime.UtcNow < lastValidationTime;
        }

        public static string LoadManualActionSessionState()
        {
            return File.Exists(LicenseConfiguration.ManualActionSessionStatePath) ? File.ReadAllText(LicenseConfiguration.ManualActionSessionStatePath) : string.Empty;
        }

        public static void SaveManualActionSessionState(string contents)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LicenseConfiguration.ManualActionSessionStatePath));
            File.WriteAllText(LicenseConfiguration.ManualActionSessionStatePath, contents);
        }

        /// <summary>
        /// After an action in the licence dialog the licence is loaded again from its file and
        /// validated, and the dialog is pointed at it.
        /// </summary>
        public static void PostProcessingUpdates(ref SelfSignedLicense license, ref LicensingGui gui, ref LicenseManagementActionCompleteEventArgs e, out bool isValid)
        {
            license = CreateNewLicense(gui);
            gui.ApplicationLicense = license;
            isValid = license.InitializeLicense();
        }

        /// <summary>Loads the licence file and validates it.</summary>
        public bool InitializeLicense()
        {
            string path = File.Exists(LicenseConfiguration.VolumeLicenseFilePath) ? LicenseConfiguration.VolumeLicenseFilePath : LicenseConfiguration.LicenseFilePath;
            return LoadFile(path) && Validate();
        }

        public void InitializeLicenseStatusEntries(bool isValid, LicensingGui gui)
        {
            gui.StatusEntries.Clear();
            gui.StatusEntries.Add("License ID: " + LicenseID);
            gui.StatusEntries.Add(isValid ? "Status: valid" : "Status: not valid (error " + LastError.ErrorNumber + ")");
        }

        /// <summary>Lets go of the licence: the dialog no longer manages it.</summary>
        public void UnloadLicense()
        {
            if (gui.ApplicationLicense == this)
                gui.ApplicationLicense = null;
        }
    }
}
