using Renledex.Core.Connection;
using Renledex.Core.Section;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Renledex.Interface.Connection
{
    /// <summary>
    /// Interaction logic for CorbelInput.xaml
    /// </summary>
    public partial class CorbelInput : StackPanel, INotifyPropertyChanged
    {
        #region Data

        private CorbelProject project;

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Data

        #region Public Properties

        /// <summary>
        /// Project of normal corbel
        /// </summary>
        public CorbelProject Project
        {
            get
            { return project; }
            set
            {
                // Assigning the same instance again does nothing, so the handler is never attached
                // twice.
                if (project != value)
                {
                    // Detach from the previous project first, so a replaced project no longer
                    // raises change events through this panel.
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

        private void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the project's change with a "Project." prefix, e.g. "Width" becomes
            // "Project.Width", so bindings on nested paths refresh.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(String.Format("Project.{0}", e.PropertyName)));
            RedrawDrawings();
        }

        /// <summary>
        /// The schematic and the model are drawn again from the project. The canvases have a set
        /// size, so they can be drawn before layout; they are null while the constructor sets
        /// Project.
        /// </summary>
        private void RedrawDrawings()
        {
            if (cvsSchematicDrawing == null || Project == null)
                return;
            CorbelDrawings.DrawSchematic(ref cvsSchematicDrawing, Project);
            CorbelDrawings.DrawNodalZones(ref cvsModelDrawing, Project);
        }

        /// <summary>
        /// Property that sends out Schematic Drawing
        /// </summary>
        public Canvas SchematicDrawing { get { return cvsSchematicDrawing; } }
        #endregion Public Properties

        #region Constructor
        public CorbelInput()
        {
            this.InitializeComponent();
        }

        public CorbelInput(CorbelProject p)
        {
            // Project is set before InitializeComponent, so its change notification is raised
            // before the named elements exist.
            this.Project = p;

            this.InitializeComponent();
            RedrawDrawings();
        }
        #endregion

    }

}
