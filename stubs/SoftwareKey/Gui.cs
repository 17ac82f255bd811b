// Stand-in for the SoftwareKey PLUS licence-management GUI (com.softwarekey.Client.Gui): it shows no
// window; the web licence management it opens is refused, as when the server refuses, and it calls
// no network.
using System;
using System.Collections.Generic;
using com.softwarekey.Client.Licensing;

namespace com.softwarekey.Client.Gui
{
    public enum LicensingGuiDialog
    {
        WebLicenseManagement
    }

    public class LicenseManagementActionCompleteEventArgs : EventArgs
    {
        public LicenseManagementActionCompleteEventArgs(LicenseError lastError)
        {
            LastError = lastError;
        }

        public LicenseError LastError { get; }
    }

    public class ManualActionLoadRequestedEventArgs : EventArgs
    {
        public string Contents { get; set; }
    }

    public class ManualActionSaveRequestedEventArgs : EventArgs
    {
        public ManualActionSaveRequestedEventArgs(string contents)
        {
            Contents = contents;
        }

        public string Contents { get; }
    }

    public class LicensingGui
    {
        public event EventHandler<LicenseManagementActionCompleteEventArgs> LicenseManagementActionComplete;

        // No manual (offline) action is offered, so these two are never raised.
        public event EventHandler<ManualActionLoadRequestedEventArgs> ManualActionLoadRequested;
        public event EventHandler<ManualActionSaveRequestedEventArgs> ManualActionSaveRequested;

        /// <summary>The licence the dialog manages.</summary>
        public WritableLicense ApplicationLicense { get; set; }

        /// <summary>The status lines the dialog shows, as the application fills them.</summary>
        public List<string> StatusEntries { get; } = new List<string>();

        /// <summary>
        /// Modal: returns when done. The licence action the dialog sends is refused, and that is
        /// reported through LicenseManagementActionComplete before it returns.
        /// </summary>
        public void ShowDialog(LicensingGuiDialog dialog)
        {
            LicenseManagementActionComplete?.Invoke(this, new LicenseManagementActionCompleteEventArgs(new LicenseError(LicenseError.Refused)));
        }
    }
}
