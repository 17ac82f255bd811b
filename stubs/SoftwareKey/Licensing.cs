// Stand-in for the SoftwareKey PLUS client licence types (com.softwarekey.Client.Licensing): a
// licence that always refuses, as the real library does when the licence file is absent or the
// server refuses it. Nothing is read from or written to a licence file, no trial is granted, and no
// network is called.
namespace com.softwarekey.Client.Licensing
{
    public class LicenseError
    {
        /// <summary>The stand-in's one refusal number (the real library's error table is not reproduced).</summary>
        internal const int Refused = 1;

        public LicenseError(int errorNumber)
        {
            ErrorNumber = errorNumber;
        }

        public int ErrorNumber { get; }
    }

    public class LicenseProductOption
    {
        public enum ProductOptionType
        {
            /// <summary>No licence loaded, so no product option.</summary>
            None,
            Demo
        }

        public ProductOptionType OptionType { get; internal set; }
    }

    /// <summary>The key that licence files are encrypted with; the key itself is not checked.</summary>
    public class AuthorizationEncryptionKey
    {
        public AuthorizationEncryptionKey(string key)
        {
            LastError = new LicenseError(0);
        }

        public LicenseError LastError { get; }
    }

    /// <summary>
    /// A licence kept in a file. Loading and validating always fail with a refusal, so the licence
    /// stays empty: ID 0, no installation ID, no product option, not writable.
    /// </summary>
    public class WritableLicense
    {
        protected WritableLicense(AuthorizationEncryptionKey encryptionKey)
        {
        }

        public LicenseError LastError { get; set; } = new LicenseError(0);

        public int LicenseID { get; }

        public string InstallationID { get; } = string.Empty;

        public bool IsWritable { get; }

        public LicenseProductOption ProductOption { get; } = new LicenseProductOption();

        public bool LoadFile(string path)
        {
            LastError = new LicenseError(LicenseError.Refused);
            return false;
        }

        public bool Validate()
        {
            LastError = new LicenseError(LicenseError.Refused);
            return false;
        }
    }
}
