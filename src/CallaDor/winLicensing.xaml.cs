/*
 * Shows the licence state held in application settings and lets the user activate or deactivate
 * through SoftwareKeyDRM. Each handler builds a SoftwareKeyDRM from the same three fields, opens
 * its API, and calls Activate or Deactivate and then RunDRM. On success it copies the results into
 * Settings.Default, and SetFields refreshes the display. If the API cannot be opened, a message
 * box is shown and the settings are left untouched.
 */
namespace CallaDor
{
    using DevExpress.Xpf.Core;
    using Renledex.Core;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;

    public partial class winLicensing : DXWindow
    {
        /// <summary>
        /// These three values are passed unchanged to every SoftwareKeyDRM this window creates.
        /// </summary>
        private string key = "YOUR_RSA_PRIVATE_KEY";
        private int returnKey = 44630;
        private string xmlFile = "CallaDor.xml";

        public winLicensing()
        {
            this.InitializeComponent();
            this.SetFields();
        }

        /// <summary>
        /// RunDRM returns its results through the out locals; only company name, demo flag and
        /// licence ID are copied into settings.
        /// </summary>
        private void Activate_Click(object sender, RoutedEventArgs e)
        {
            SoftwareKeyDRM ldrm = new SoftwareKeyDRM(this.key, this.xmlFile, this.returnKey);
            if (ldrm.OpenSoftwareKeyAPI())
            {
                int num = 0;
                int num2 = 0;
                string str = null;
                bool flag = false;
                bool flag2 = false;
                string str2 = null;
                // Activate runs while the API is open, and RunDRM below is called only after
                // CloseSoftwareKeyAPI.
                ldrm.Activate();
                ldrm.CloseSoftwareKeyAPI();
                if (ldrm.RunDRM(out flag2, out num, out str, out flag, out num2, out str2))
                {
                    // When RunDRM returns false, neither the settings nor the fields change.
                    CallaDor.Properties.Settings.Default.CompanyName = str;
                    CallaDor.Properties.Settings.Default.DemoMode = flag;
                    CallaDor.Properties.Settings.Default.LicenseID = num;
                    this.SetFields();
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Unable to activate at this time.", "CallaDor", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            ldrm.CloseSoftwareKeyAPI();
        }

        private void Deactivate_Click(object sender, RoutedEventArgs e)
        {
            // Any answer but Yes leaves the window as it was, and no SoftwareKeyDRM is created.
            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to deactivate CallaDor?", "Confirmation", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                SoftwareKeyDRM ldrm = new SoftwareKeyDRM(this.key, this.xmlFile, this.returnKey);
                if (ldrm.OpenSoftwareKeyAPI())
                {
                    int num = 0;
                    int num2 = 0;
                    string str = null;
                    bool flag = false;
                    bool flag2 = false;
                    string str2 = null;
                    ldrm.Deactivate();
                    if (ldrm.RunDRM(out flag2, out num, out str, out flag, out num2, out str2))
                    {
                        // DemoMode is not copied here, so SetFields keeps disabling the same
                        // button as before.
                        CallaDor.Properties.Settings.Default.CompanyName = str;
                        CallaDor.Properties.Settings.Default.LicenseID = num;
                        this.SetFields();
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show("Unable to deactivate software.", "CallaDor", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                ldrm.CloseSoftwareKeyAPI();
            }
        }

        /// <summary>
        /// Copies the company name and licence ID into the text fields, then disables Deactivate in
        /// demo mode and Activate otherwise. Nothing here re-enables a button, so a button disabled
        /// earlier stays disabled for the life of the window.
        /// </summary>
        private void SetFields()
        {
            this.companyName.Text = CallaDor.Properties.Settings.Default.CompanyName;
            this.licenseID.Text = CallaDor.Properties.Settings.Default.LicenseID.ToString();
            if (CallaDor.Properties.Settings.Default.DemoMode)
            {
                this.btnDeactivate.IsEnabled = false;
            }
            else
            {
                this.btnActivate.IsEnabled = false;
            }
        }
    }
}
