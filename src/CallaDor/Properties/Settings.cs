/*
 * Keeps the program's per-user settings in one shared instance. Each property reads and writes the
 * settings store under its own name. A value never set comes from that property's
 * DefaultSettingValue string, converted to the property's type.
 */
namespace CallaDor.Properties
{
    using System;
    using System.Configuration;

    /// <summary>
    /// The program's user settings: licensee, licence state, 3D view and update check.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that settings can be read and written from more than
        /// one thread. Every caller shares this one object through Default.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CompanyName
        {
            // The indexer returns object, so each getter casts to its property's type. A key that
            // differs from the property name fails at run time, not at compile time.
            get { return (string)this["CompanyName"]; }
            set { this["CompanyName"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool DemoMode
        {
            get { return (bool)this["DemoMode"]; }
            set { this["DemoMode"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public int LicenseID
        {
            get { return (int)this["LicenseID"]; }
            set { this["LicenseID"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("True")]
        public bool DisplayViewport
        {
            get { return (bool)this["DisplayViewport"]; }
            set { this["DisplayViewport"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2000-01-01")]
        public DateTime NextUpdateCheck
        {
            get { return (DateTime)this["NextUpdateCheck"]; }
            set { this["NextUpdateCheck"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("30")]
        public double UpdateCheckDays
        {
            get { return (double)this["UpdateCheckDays"]; }
            set { this["UpdateCheckDays"] = value; }
        }

        // The version file that Check for Updates reads; by default the stand-in beside CallaDor.exe.
        [UserScopedSetting]
        [DefaultSettingValue("SoftwareVersion.xml")]
        public string UpdateCheckAddress
        {
            get { return (string)this["UpdateCheckAddress"]; }
            set { this["UpdateCheckAddress"] = value; }
        }
    }
}
