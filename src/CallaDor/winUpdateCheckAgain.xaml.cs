/*
 * Shows the stored update-check interval in days, and on button click parses the typed number,
 * stores it as the new interval, schedules the next check that many days from today, saves the
 * settings and closes the window.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System;

namespace CallaDor
{
    /// <summary>
    /// Interaction logic for winUpdateCheckAgain.xaml
    /// </summary>
    public partial class winUpdateCheckAgain : DXWindow
    {
        public winUpdateCheckAgain()
        {
            InitializeComponent();
            txtDays.Text = Properties.Settings.Default.UpdateCheckDays.ToString();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Non-numeric text stops here, before anything is changed or saved.
            double days;
            if (!double.TryParse(txtDays.Text, out days)) return;
            Properties.Settings.Default.UpdateCheckDays = days;
            // Counts from midnight today, not from now, and fractional days apply: entering 1.5
            // gives today's midnight plus 36 hours.
            Properties.Settings.Default.NextUpdateCheck = CallaDor.Properties.Settings.Default.NextUpdateCheck = (DateTime.Today).AddDays(CallaDor.Properties.Settings.Default.UpdateCheckDays);
            // Without this save, the new interval and date would be lost when the program
            // restarts.
            Properties.Settings.Default.Save();
            Close();
        }
    }
}
