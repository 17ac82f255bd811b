/*
 * A WPF dialog that lets the user load a panel from disk, shows its length, area and elastic
 * modulus through bound dependency properties, and draws the project's front extents on a canvas.
 * The selection runs as soon as the window loads and can be repeated with the select button.
 * Resizing the canvas redraws it. GetStructuralSegment exposes the last segment loaded, and the
 * confirm button sets DialogResult to true.
 */
using System.Windows;
using System.Windows.Controls;
using static Renledex.Core.Members.CompressionMember;
using Renledex.Core.Project;
using Renledex.Interface.Compression;

namespace CallaDor
{
    /// <summary>
    /// Interaction logic for winStackedPanelInput.xaml
    /// </summary>
    public partial class winStackedPanelInput : Window
    {
        /// <summary>
        /// Registered in the static constructor with defaults of an empty string or 0.0, which stay
        /// in place until a panel is loaded.
        /// </summary>
        public static readonly DependencyProperty FilePathProperty;
        public static readonly DependencyProperty PanelLengthProperty;
        public static readonly DependencyProperty NominalAreaProperty;
        public static readonly DependencyProperty ElasticModulusProperty;

        private StructuralSegment structuralSegment;
        private CompressionProject project;

        static winStackedPanelInput()
        {
            FilePathProperty = DependencyProperty.Register("FilePath", typeof(string), typeof(winStackedPanelInput), new PropertyMetadata(""));
            PanelLengthProperty = DependencyProperty.Register("PanelLength", typeof(double), typeof(winStackedPanelInput), new PropertyMetadata(0.0));
            NominalAreaProperty = DependencyProperty.Register("NominalArea", typeof(double), typeof(winStackedPanelInput), new PropertyMetadata(0.0));
            ElasticModulusProperty = DependencyProperty.Register("ElasticModulus", typeof(double), typeof(winStackedPanelInput), new PropertyMetadata(0.0));
        }

        public winStackedPanelInput()
        {
            this.InitializeComponent();            
            // Lets the XAML bindings resolve against the window's own dependency properties.
            this.DataContext = this;
        }

        public string FilePath
        {
            get { return (string)GetValue(FilePathProperty); }
            set { this.SetValue(FilePathProperty, value); }
        }

        public double PanelLength
        {
            get { return (double)GetValue(PanelLengthProperty); }
            set { this.SetValue(PanelLengthProperty, value); }
        }

        public double NominalArea
        {
            get { return (double)GetValue(NominalAreaProperty); }
            set { this.SetValue(NominalAreaProperty, value); }
        }

        public double ElasticModulus
        {
            get { return (double)GetValue(ElasticModulusProperty); }
            set { this.SetValue(ElasticModulusProperty, value); }
        }

        private void cvsFrontElevation_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdateDrawing();
        }

        private void selectPanel_Click(object sender, RoutedEventArgs e)
        {
            CompressionProject project;
            StructuralSegment segment;
            // When PanelFromDisk returns false, the fields, properties and drawing keep their
            // previous values.
            if (wallModelViewModel.PanelFromDisk(out project, out segment))
            {
                this.structuralSegment = segment;
                this.project = project;
                // The project's Label is what appears as the file path.
                this.FilePath = project.Label;
                this.UpdateData();
                this.UpdateDrawing();
            }
        }

        private void UpdateDrawing()
        {
            // Clearing first stops shapes from earlier draws or sizes from piling up on the
            // canvas.
            this.cvsFrontElevation.Children.Clear();          
            CompressionDrawings.DrawExtentsFront(ref this.cvsFrontElevation, this.project);
        }
               
        private void UpdateData()
        {
            // With no segment loaded, the displayed values keep their defaults.
            if (this.structuralSegment != null)
            {
                PanelLength = this.structuralSegment.Length;
                NominalArea = this.structuralSegment.Area;
                // The stored modulus is divided by 1000 for display, so a stored 200000 shows as
                // 200.
                ElasticModulus = this.structuralSegment.ElasticModulus / 1000.0;
            }
        }

        internal StructuralSegment GetStructuralSegment()
        {
            return this.structuralSegment;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Reuses the click handler so the file choice opens as soon as the window appears.
            selectPanel_Click(sender, e);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marks the dialog as accepted before it closes.
            this.DialogResult = true;
            Close();
        }
    }
}
