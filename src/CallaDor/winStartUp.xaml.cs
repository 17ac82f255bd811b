/*
 * Starts a session. A new or opened project goes into a MainWindow, which becomes the
 * application's main window, and then this window closes. The member buttons instead open separate
 * host windows and leave this window open. The recent-files list is read once, at construction,
 * and bound to the list box. If this window closes without handing over to a main window, it also
 * closes the help window so the process can end.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Win32;
using Renledex.Core.Connection;
using Renledex.Interface.Compression;
using Renledex.Interface.Connection;
using Renledex.Core.Project;
using Renledex.Interface.Foundation;
using Renledex.Interface.Wall;

namespace CallaDor
{
    /// <summary>
    /// The first window: a new project, an open file or a recent file, each in a main window.
    /// </summary>
    public partial class winStartUp : Window
    {
        private readonly MRUList recentFiles = new MRUList();

        public winStartUp()
        {
            InitializeComponent();
            recentFiles.ReadMRUListFromFile();
            // This has to come after the read: ReadMRUListFromFile replaces Files with a new list,
            // so binding first would leave the box showing the old empty one.
            lstRecent.ItemsSource = recentFiles.Files;
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            var window = new MainWindow();
            window.ViewModel.NewProject();
            ShowMainWindow(window);
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = MainWindow.OpenFilter };
            if (dialog.ShowDialog() == true)
                OpenProject(dialog.FileName);
        }

        private void btnRetainingWall_Click(object sender, RoutedEventArgs e)
        {
            var project = new RetainingWallProject();
            new winMemberHost("Retaining Wall", new RetainingWallInput(project), project).Show();
        }

        private void btnStripFooting_Click(object sender, RoutedEventArgs e)
        {
            var project = new StripFootingProject();
            new winMemberHost("Strip Footing", new StripFootingInput(project), project).Show();
        }

        private void btnCorbel_Click(object sender, RoutedEventArgs e)
        {
            var project = new CorbelProject();
            // Runs before the panels are created, so CorbelAnalysis is built on a project that
            // already holds results.
            project.Analysis.RunAnalysis(project);
            var panels = new StackPanel();
            panels.Children.Add(new CorbelInput(project));
            panels.Children.Add(new Renledex.Interface.Connection.CorbelAnalysis(project));
            new winMemberHost("Corbel", panels, project).Show();
        }

        private void lstRecent_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (lstRecent.SelectedItem != null)
                OpenProject((string)lstRecent.SelectedItem);
        }

        private void OpenProject(string fileName)
        {
            var window = new MainWindow();
            // A name ending in .ecf goes through OpenCrashFile and anything else through the view
            // model. The check is case-sensitive, so ".ECF" takes the second path.
            bool opened = fileName.EndsWith(".ecf") ? window.OpenCrashFile(fileName) : window.ViewModel.OpenProject(fileName);
            if (!opened)
            {
                MessageBox.Show("The file could not be opened: " + fileName);
                // The unused main window is closed and this start window stays open, so the user
                // can pick another file.
                window.Close();
                return;
            }
            // The summary tabs get their view models as the main window's Open gives them.
            var performanceViewModel = new PerformanceSummaryViewModel();
            performanceViewModel.SetProject(window.ViewModel.Project);
            window.ViewModel.PerformanceViewModel = performanceViewModel;
            var designViewModel = new DesignSummaryViewModel();
            designViewModel.SetProject(window.ViewModel.Project);
            window.ViewModel.DesignViewModel = designViewModel;
            window.Title = "CallaDor - " + System.IO.Path.GetFileNameWithoutExtension(fileName);
            ShowMainWindow(window);
        }

        private void ShowMainWindow(MainWindow window)
        {
            // Set before this window closes, so App's unhandled-error handler can reach the
            // project through Application.MainWindow.
            Application.Current.MainWindow = window;
            window.Show();
            // Set before Close, because OnClosed runs inside Close and reads this flag.
            openedMainWindow = true;
            Close();
        }

        private bool openedMainWindow;

        /// <summary>
        /// Closed without a main window, the hidden help window must not keep the program running.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);
            if (!openedMainWindow)
                App.helpWin.CloseWindow();
        }
    }
}
