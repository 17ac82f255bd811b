using System.Windows;

namespace RenledexBeam
{
    /// <summary>
    /// Tells that a newer version is out. Download closes it with true, and the caller opens the
    /// download page; Remind Me Later asks when to check again and closes it with false.
    /// </summary>
    public partial class winCheckForUpdate : Window
    {
        public winCheckForUpdate()
        {
            InitializeComponent();
        }

        private void btnDownload_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btnRemindLater_Click(object sender, RoutedEventArgs e)
        {
            new CallaDor.winUpdateCheckAgain().ShowDialog();
            DialogResult = false;
        }
    }
}
