/*
 * Lets the user choose an individual or a network licence type and, for a network licence, a
 * folder picked through a Windows Forms folder browser. The two radio click handlers keep the
 * buttons mutually exclusive and enable the path controls only in network mode. OK writes the
 * choice to LicenseInfo.txt under the user's Documents folder, and Cancel closes without writing
 * anything.
 */
namespace CallaDor
{
    using Renledex.Core;
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;

    public partial class winDRMType : Window
    {
        public winDRMType()
        {
            this.InitializeComponent();
            // Starts in individual mode, the same state that radioIndividual_Click sets.
            this.radioIndividual.IsChecked = true;
            this.radioNetwork.IsChecked = false;
            this.btnNetworkPath.IsEnabled = false;
            this.txtNetworkPath.IsEnabled = false;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            base.Close();
        }

        private void btnNetworkPath_Click(object sender, RoutedEventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The selected path is copied only on OK, so cancelling the browser keeps whatever
                // text was already in the box.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.txtNetworkPath.Text = dialog.SelectedPath;
                }
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The folder is created first because StreamWriter does not create missing
            // directories; a folder that already exists is left as it is.
            Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Renledex Software\\CallaDor"));
            using (StreamWriter writer = new StreamWriter(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Renledex Software\\CallaDor\\LicenseInfo.txt")))
            {
                // A null IsChecked counts as false here, so that case writes Type Network.
                writer.WriteLine(this.radioIndividual.IsChecked.GetValueOrDefault() ? "Type Individual" : "Type Network");
                // True only when radioNetwork is checked. The path is written as typed, so an
                // empty box gives a line reading NetworkPath followed by a single space.
                if (!(!this.radioNetwork.IsChecked.GetValueOrDefault() || !this.radioNetwork.IsChecked.HasValue))
                {
                    string text1 = "NetworkPath " + this.txtNetworkPath.Text;
                    writer.WriteLine(text1);
                }
                writer.Close();
            }
            this.Close();
        }

        private void radioIndividual_Click(object sender, RoutedEventArgs e)
        {
            this.radioIndividual.IsChecked = true;
            this.radioNetwork.IsChecked = false;
            this.btnNetworkPath.IsEnabled = false;
            this.txtNetworkPath.IsEnabled = false;
        }

        private void radioNetwork_Click(object sender, RoutedEventArgs e)
        {
            this.radioIndividual.IsChecked = false;
            this.radioNetwork.IsChecked = true;
            this.btnNetworkPath.IsEnabled = true;
            this.txtNetworkPath.IsEnabled = true;
        }
    }
}
