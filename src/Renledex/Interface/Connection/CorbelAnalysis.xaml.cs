using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Renledex.Interface.Connection
{
    public partial class CorbelAnalysis : StackPanel, INotifyPropertyChanged
    {
        private Core.Connection.CorbelProject project;
        public Core.Connection.CorbelProject Project
        {
            get { return project; }
            set
            {
                if (project != value)
                {
                    // Unhook the old project before hooking the new one, so a replaced project no
                    // longer raises notices through this panel.
                    if (project != null)
                        project.PropertyChanged -= project_PropertyChanged;

                    if (value != null)
                        value.PropertyChanged += project_PropertyChanged;

                    project = value;

                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Project"));
                }
            }
        }

        void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(string.Format("Project.{0}", e.PropertyName)));
            RedrawDrawings();
        }

        /// <summary>
        /// The strut-and-tie model is drawn again from the project's analysis, and the ACI 11.8
        /// check is run anew for the same corbel. The canvas has a set size, so it can be drawn
        /// before layout; it is null while the constructor sets Project.
        /// </summary>
        private void RedrawDrawings()
        {
            if (cvsModelDrawing == null || Project == null)
                return;
            CorbelDrawings.DrawMembers(ref cvsModelDrawing, Project);
            var check = new Analysis.Connection.CorbelAnalysis.ACI_Section11_8();
            check.RunAnalysis(Project);
            aciResults.DataContext = check;
        }

        public Canvas ModelCanvas { get { return cvsModelDrawing; } }

        public T FindElementByName<T>(FrameworkElement element, string sChildName) where T : FrameworkElement
        {
            int vChild = VisualTreeHelper.GetChildrenCount(element);
            FrameworkElement fc;
            T fe = null;
            for (int i = 0; i < vChild; i++)
            {
                // Retrieve child visual at specified index value.
                fc = VisualTreeHelper.GetChild(element, i) as FrameworkElement;
                // Children that are not FrameworkElements have no Name and are skipped along with
                // their subtrees.
                if (fc == null)
                    continue;

                // Do processing of the child visual object.
                if (fc is T && fc.Name.Equals(sChildName))
                {
                    fe = (T)fc;
                    break;
                }
                else
                {
                    // Depth-first search: a non-matching child's own subtree is searched before
                    // its later siblings, so the first match in that order wins. Returns null when
                    // nothing matches or the element has no visual children.
                    fe = FindElementByName<T>(fc, sChildName);
                    if (fe != null)
                        break;
                }
            }

            return fe;


        }

        public CorbelAnalysis(Core.Connection.CorbelProject p)
        {
            // Project is set before InitializeComponent, so its change hook is in place before the
            // named controls exist.
            Project = p; InitializeComponent();
            RedrawDrawings();
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
