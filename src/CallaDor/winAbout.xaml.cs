namespace CallaDor
{
    public partial class winAbout : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// Outcome of the latest initialize, validate or post-processing step; read after the
        /// dialog closes to decide whether the process exits.
        /// </summary>
        private bool m_LastLicenseValidationResult;
        private SelfSignedLicense m_License;
        private NetworkFloatingLicense m_NetworkLicense;
        /// <summary>
        /// One GUI instance serves both branches; each click adds the handlers again, so a second
        /// click in the same window subscribes them a second time.
        /// </summary>
        private com.softwarekey.Client.Gui.LicensingGui licensingGui = new com.softwarekey.Client.Gui.LicensingGui();
        /// <summary>
        /// Starts at construction time and is restamped after each initialization, validation and
        /// post-processing; it is the baseline handed to the backdated-clock checks.
        /// </summary>
        private System.DateTime m_LastLicenseValidationTime = System.DateTime.UtcNow;

        public winAbout()
        {
            this.InitializeComponent();
            this.txtVersion.Text = "Version " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            object[] customAttributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), false);
            this.txtCopyright.Text = ((System.Reflection.AssemblyCopyrightAttribute) customAttributes[0]).Copyright;
        }

        private void btnManageLicense_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Combine joins the Personal special folder with the relative settings path, giving
            // one settings file per user.
            string licenseInfoPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Renledex Software\\CallaDor\\LicenseInfo.txt");

            // Without the settings file the button does nothing.
            if (System.IO.File.Exists(licenseInfoPath))
            {
                bool networkLicenseMode = false;
                string line;
                System.IO.StreamReader SR = new System.IO.StreamReader(licenseInfoPath);
                while ((line = SR.ReadLine()) != null)
                {
                    // Type is tested before Path, so a line holding both words only affects the
                    // mode; any Type line containing Network turns network mode on, and no later
                    // line turns it off.
                    if (line.Contains("Type"))
                    {
                        if (!line.Contains("Network"))
                            continue;
                        networkLicenseMode = true;
                        continue;
                    }
                    else if (line.Contains("Path"))
                    {
                        string strType = "NetworkPath";
                        string route = "";
                        // Strips as many characters as "NetworkPath" has, 11: "NetworkPath
                        // C:\lic\a.lic" becomes " C:\lic\a.lic", and Trim then removes the leading
                        // space.
                        route = line.Remove(0, strType.Length);
                        route = route.Trim();
                        // Each Path line overwrites the global path, so the last one wins; this
                        // has to happen before either branch loads or deletes the license file.
                        LicenseConfiguration.LicenseFilePath = route;
                    }
                }
                SR.Close();

                if (networkLicenseMode)
                {
                    this.licensingGui.LicenseManagementActionComplete += new System.EventHandler<com.softwarekey.Client.Gui.LicenseManagementActionCompleteEventArgs>(this.PostProcessingNetworkUpdates);
                    this.licensingGui.ManualActionLoadRequested += new System.EventHandler<com.softwarekey.Client.Gui.ManualActionLoadRequestedEventArgs>(this.ManualActionNetworkLoadRequested);
                    this.licensingGui.ManualActionSaveRequested += new System.EventHandler<com.softwarekey.Client.Gui.ManualActionSaveRequestedEventArgs>(this.ManualActionNetworkSaveRequested);
                    // Handlers are attached before the license exists, so the GUI is wired up by
                    // the time the license and dialog use it.
                    this.m_NetworkLicense = new NetworkFloatingLicense(this.licensingGui);
                    this.licensingGui.ApplicationLicense = this.m_NetworkLicense;
                    this.InitializeNetworkApplicationSettings();
                    // Run after initialization so the license reloaded from disk can be compared
                    // with the one just initialized.
                    this.UpdateNetworkLicenseStatus();

                    // An encryption-key error other than 0 or 9019 is copied onto the license and
                    // nothing is revalidated. Otherwise a clock set back before the last
                    // validation time forces failure with code 9301. Only when the license's own
                    // code is not 9200 is it validated again and the time restamped.
                    if ((LicenseConfiguration.EncryptionKey.LastError.ErrorNumber != 0) && (LicenseConfiguration.EncryptionKey.LastError.ErrorNumber != 9019))
                    {
                        this.m_NetworkLicense.LastError = LicenseConfiguration.EncryptionKey.LastError;
                    }
                    else if (NetworkFloatingLicense.IsClockBackdatedAtRuntime(this.m_LastLicenseValidationTime))
                    {
                        this.m_LastLicenseValidationResult = false;
                        this.m_NetworkLicense.LastError = new com.softwarekey.Client.Licensing.LicenseError(9301);
                    }
                    else if (this.m_NetworkLicense.LastError.ErrorNumber != 9200)
                    {
                        this.m_LastLicenseValidationResult = this.m_NetworkLicense.Validate();
                        this.m_LastLicenseValidationTime = System.DateTime.UtcNow;
                    }
                    // Blocks until the user closes the dialog; the completion handler can change
                    // the shared result in the meantime.
                    this.licensingGui.ShowDialog(com.softwarekey.Client.Gui.LicensingGuiDialog.WebLicenseManagement);
                    this.UpdateNetworkLicenseStatus();
                    // Exit code 1 ends the whole application, not just this window.
                    if (!this.m_LastLicenseValidationResult)
                        System.Environment.Exit(1);
                }
                else
                {
                    this.licensingGui.LicenseManagementActionComplete += new System.EventHandler<com.softwarekey.Client.Gui.LicenseManagementActionCompleteEventArgs>(this.PostProcessingUpdates);
                    this.licensingGui.ManualActionLoadRequested += new System.EventHandler<com.softwarekey.Client.Gui.ManualActionLoadRequestedEventArgs>(this.ManualActionLoadRequested);
                    this.licensingGui.ManualActionSaveRequested += new System.EventHandler<com.softwarekey.Client.Gui.ManualActionSaveRequestedEventArgs>(this.ManualActionSaveRequested);
                    this.m_License = new SelfSignedLicense(this.licensingGui);
                    this.licensingGui.ApplicationLicense = this.m_License;
                    // A failed load skips Validate, but InitializeApplicationSettings on the next
                    // lines overwrites the result either way.
                    this.m_LastLicenseValidationResult = this.m_License.LoadFile(LicenseConfiguration.LicenseFilePath);
                    if (this.m_LastLicenseValidationResult)
                        this.m_LastLicenseValidationResult = this.m_License.Validate();
                    this.InitializeApplicationSettings();

                    if ((LicenseConfiguration.EncryptionKey.LastError.ErrorNumber != 0) && (LicenseConfiguration.EncryptionKey.LastError.ErrorNumber != 9019))
                    {
                        this.m_License.LastError = LicenseConfiguration.EncryptionKey.LastError;
                    }
                    else if (SelfSignedLicense.IsClockBackdatedAtRuntime(this.m_LastLicenseValidationTime))
                    {
                        this.m_LastLicenseValidationResult = false;
                        this.m_License.LastError = new com.softwarekey.Client.Licensing.LicenseError(9301);
                    }
                    else if (this.m_License.LastError.ErrorNumber != 9200)
                    {
                        this.m_LastLicenseValidationResult = this.m_License.Validate();
                        this.m_LastLicenseValidationTime = System.DateTime.UtcNow;
                    }
                    // Unlike the network branch, status entries are built before the dialog opens
                    // rather than after.
                    this.UpdateLicenseStatus();
                    this.licensingGui.ShowDialog(com.softwarekey.Client.Gui.LicensingGuiDialog.WebLicenseManagement);
                    if (!this.m_LastLicenseValidationResult)
                    {
                        // The license is unloaded before the process exits.
                        this.m_License.UnloadLicense();
                        System.Environment.Exit(1);
                    }
                }
            }
            else
            {
                return;
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        private void DXWindow_Closed(object sender, System.EventArgs e)
        {
            // Only the self-signed branch sets m_License, so when the window closes after a
            // network session, or with no session, nothing is unloaded.
            if (this.m_License != null)
            {
                this.m_License.UnloadLicense();
            }
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            System.Diagnostics.Process.Start("www.vendor.example");
        }

        private void Hyperlink_RequestNavigate2(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Puts the stored license ID in the support email subject.
            System.Diagnostics.Process.Start("mailto:techsupport@vendor.example?subject=Support Request: CallaDor, License #" + CallaDor.Properties.Settings.Default.LicenseID);
        }

        /// <summary>
        /// Initializes the self-signed license and clears code 9200 if initialization still
        /// succeeded. If initialization failed on a demo license that is not writable, it deletes
        /// the volume license file when one exists, or the per-user file otherwise, then creates
        /// and initializes a fresh license. Any exception during that reset is swallowed, which
        /// leaves whatever state was reached. The validation time is restamped in every case.
        /// </summary>
        private void InitializeApplicationSettings()
        {
            this.m_LastLicenseValidationResult = this.m_License.InitializeLicense();

            if (this.m_LastLicenseValidationResult && (this.m_License.LastError.ErrorNumber == 9200))
            {
                this.m_License.LastError = new com.softwarekey.Client.Licensing.LicenseError(0);
            }

            if ((!this.m_LastLicenseValidationResult) && (!this.m_License.IsWritable) && (this.m_License.ProductOption.OptionType == com.softwarekey.Client.Licensing.LicenseProductOption.ProductOptionType.Demo))
            {
                try
                {
                    string path = System.IO.File.Exists(LicenseConfiguration.VolumeLicenseFilePath) ? LicenseConfiguration.VolumeLicenseFilePath : LicenseConfiguration.LicenseFilePath;
                    System.IO.File.Delete(path);

                    // The new license replaces both m_License and the GUI's license, so later
                    // validation and the completion handler act on it.
                    this.m_License = SelfSignedLicense.CreateNewLicense(this.licensingGui);
                    this.licensingGui.ApplicationLicense = this.m_License;
                    this.m_LastLicenseValidationResult = this.m_License.InitializeLicense();
                }
                catch (System.Exception)
                {
                }
            }
            this.m_LastLicenseValidationTime = System.DateTime.UtcNow;
        }

        /// <summary>
        /// Network counterpart of InitializeApplicationSettings. On the demo reset path it deletes
        /// only the configured license file path, with no volume-file check.
        /// </summary>
        private void InitializeNetworkApplicationSettings()
        {
            this.m_LastLicenseValidationResult = this.m_NetworkLicense.InitializeLicense();

            if (this.m_LastLicenseValidationResult && (this.m_NetworkLicense.LastError.ErrorNumber == 9200))
            {
                this.m_NetworkLicense.LastError = new com.softwarekey.Client.Licensing.LicenseError(0);
            }

            if ((!this.m_LastLicenseValidationResult) && (!this.m_NetworkLicense.IsWritable) && (this.m_NetworkLicense.ProductOption.OptionType == com.softwarekey.Client.Licensing.LicenseProductOption.ProductOptionType.Demo))
            {
                try
                {
                    System.IO.File.Delete(LicenseConfiguration.LicenseFilePath);

                    this.m_NetworkLicense = NetworkFloatingLicense.CreateNewLicense(this.licensingGui);
                    this.licensingGui.ApplicationLicense = this.m_NetworkLicense;
                    this.m_LastLicenseValidationResult = this.m_NetworkLicense.InitializeLicense();
                }
                catch (System.Exception)
                {
                }
            }
            this.m_LastLicenseValidationTime = System.DateTime.UtcNow;
        }

        /// <summary>
        /// The GUI raises load and save requests for manual-action session state; these four
        /// handlers pass that storage to the static helpers of the matching license class.
        /// </summary>
        private void ManualActionLoadRequested(object sender, com.softwarekey.Client.Gui.ManualActionLoadRequestedEventArgs e)
        {
            e.Contents = SelfSignedLicense.LoadManualActionSessionState();
        }

        private void ManualActionNetworkLoadRequested(object sender, com.softwarekey.Client.Gui.ManualActionLoadRequestedEventArgs e)
        {
            e.Contents = NetworkFloatingLicense.LoadManualActionSessionState();
        }

        private void ManualActionNetworkSaveRequested(object sender, com.softwarekey.Client.Gui.ManualActionSaveRequestedEventArgs e)
        {
            NetworkFloatingLicense.SaveManualActionSessionState(e.Contents);
        }

        private void ManualActionSaveRequested(object sender, com.softwarekey.Client.Gui.ManualActionSaveRequestedEventArgs e)
        {
            SelfSignedLicense.SaveManualActionSessionState(e.Contents);
        }

        /// <summary>
        /// The static helper can replace the license and the GUI through ref and writes its result
        /// into the shared field. A success with error number 0 in the event args also clears the
        /// license's own error before the status refresh.
        /// </summary>
        private void PostProcessingNetworkUpdates(object sender, com.softwarekey.Client.Gui.LicenseManagementActionCompleteEventArgs e)
        {
            NetworkFloatingLicense.PostProcessingUpdates(ref this.m_NetworkLicense, ref this.licensingGui, ref e, out this.m_LastLicenseValidationResult);
            this.m_LastLicenseValidationTime = System.DateTime.UtcNow;
            if (this.m_LastLicenseValidationResult && (e.LastError.ErrorNumber == 0))
            {
                this.m_NetworkLicense.LastError = new com.softwarekey.Client.Licensing.LicenseError(0);
            }
            this.UpdateNetworkLicenseStatus();
        }

        /// <summary>
        /// Self-signed counterpart; unlike the network handler, it leaves the license's error as
        /// the helper set it.
        /// </summary>
        private void PostProcessingUpdates(object sender, com.softwarekey.Client.Gui.LicenseManagementActionCompleteEventArgs e)
        {
            SelfSignedLicense.PostProcessingUpdates(ref this.m_License, ref this.licensingGui, ref e, out this.m_LastLicenseValidationResult);
            this.m_LastLicenseValidationTime = System.DateTime.UtcNow;
            this.UpdateLicenseStatus();
        }

        private void UpdateLicenseStatus()
        {
            // Rebuilds the GUI's status entries from the current result, so it must run after that
            // result is updated.
            this.m_License.InitializeLicenseStatusEntries(this.m_LastLicenseValidationResult, this.licensingGui);
        }

        /// <summary>
        /// Loads the license file into a separate license object, ignoring whether the load
        /// succeeds. When its LicenseID or InstallationID differs from m_NetworkLicense, that
        /// object becomes the GUI's license while m_NetworkLicense stays unchanged. It returns true
        /// in every case, and both callers ignore the value.
        /// </summary>
        private bool UpdateNetworkLicenseStatus()
        {
            NetworkFloatingLicense license = NetworkFloatingLicense.CreateNewLicense(this.licensingGui);
            license.LoadFile(LicenseConfiguration.LicenseFilePath);
            if ((license.LicenseID != this.m_NetworkLicense.LicenseID) || (license.InstallationID != this.m_NetworkLicense.InstallationID))
            {
                this.licensingGui.ApplicationLicense = license;
            }
            return true;
        }
    }
}
