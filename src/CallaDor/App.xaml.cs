using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Renledex.Interface;
using Renledex.UI;

namespace CallaDor
{
    /// <summary>
    /// The program's start: the licence type on first run, the help manual window, then the start
    /// window. An error that reaches the top opens the error report with the current project.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The user manual, opened by the main window's Help and closed on a real exit.
        /// </summary>
        public static winHelpDocumentation helpWin;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            PresentationTraceSources.DataBindingSource.Listeners.Add(new DebugTraceListener());

            // The help window comes first: as the one window left open, it keeps the program
            // running when the first-run dialog closes.
            string manualPath = Path.Combine(Path.GetTempPath(), "CallaDor User Manual.pdf");
            File.WriteAllBytes(manualPath, CallaDor.Properties.Resources.CallaDor_User_Manual);
            helpWin = new winHelpDocumentation(manualPath);

            string licenseInfoPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Renledex Software", "CallaDor", "LicenseInfo.txt");
            if (!File.Exists(licenseInfoPath))
                new winDRMType().ShowDialog();

            new winStartUp().Show();
        }

        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            var report = new winErrorReport();
            report.ViewModel.SetErrorMessage(e.Exception);
            report.ViewModel.Report.programName = "CallaDor";
            report.ViewModel.Report.programVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            report.ViewModel.Report.projectFile = (MainWindow as MainWindow)?.ViewModel.Project;
            report.ShowDialog();
            e.Handled = true;
        }
    }
}
