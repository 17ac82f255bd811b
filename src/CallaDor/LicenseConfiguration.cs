using System;
using System.IO;
using com.softwarekey.Client.Licensing;

namespace CallaDor
{
    /// <summary>
    /// Where the licence files are and the key they are encrypted with. winAbout sets
    /// LicenseFilePath from the NetworkPath line of LicenseInfo.txt.
    /// </summary>
    public static class LicenseConfiguration
    {
        private static AuthorizationEncryptionKey encryptionKey;

        /// <summary>The user's licence file, beside LicenseInfo.txt, unless set.</summary>
        public static string LicenseFilePath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Renledex Software\\CallaDor\\CallaDor.lic");

        /// <summary>The licence file shared by every user of the machine.</summary>
        public static string VolumeLicenseFilePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Renledex Software\\CallaDor\\CallaDor.lic"); }
        }

        /// <summary>The session state of a manual (offline) licence action.</summary>
        public static string ManualActionSessionStatePath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Renledex Software\\CallaDor\\ManualActionSession.xml"); }
        }

        public static AuthorizationEncryptionKey EncryptionKey
        {
            get { return encryptionKey ?? (encryptionKey = new AuthorizationEncryptionKey("YOUR_ENCRYPTION_KEY")); }
        }
    }
}
