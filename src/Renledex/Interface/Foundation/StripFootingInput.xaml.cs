/*
 * Backs a WPF panel where a strip footing project is edited, keeping three drawing canvases in
 * step with that project and adding shift-click range selection to seven checkbox lists. Setting
 * Project moves the PropertyChanged subscription to the new project, clears every range anchor and
 * redraws. Any later change inside the project is raised again from this panel under a "Project."
 * name and also triggers a redraw, as does a canvas resize. Each list handler looks up its anchor
 * and the clicked item in its own collection on Project.Member, then makes the clicked item the
 * new anchor.
 */
namespace Renledex.Interface.Foundation
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;
    using System.Windows.Input;

    using Renledex.Core.Project;
    using Renledex.Utilities;
    using Renledex.Core.Reinforcement;
    using Renledex.Core.Material;
    using Renledex.Core.Force;

    /// <summary>
    /// Interaction logic for StripFootingInput.xaml
    /// </summary>
    public partial class StripFootingInput : StackPanel, INotifyPropertyChanged
    {
        /// <summary>
        /// Each anchor below belongs to one list and is null until that list's first click in the current project. Until
        /// then a shift-click behaves as a plain click.
        /// </summary>
        private StripFootingProject project;
        /// <summary>
        /// Anchors are located with IndexOf, so an anchor that is no longer in its list gives -1
        /// and the next shift-click falls back to a plain toggle.
        /// </summary>
        private Steel lastMildSteelSelected;
        private MildRebarReinforcement lastMildLongReinfSelected;
        private MildRebarReinforcement lastMildTransReinfSelected;
        private MeshSheetDesignation lastMeshSheetDesigSelected;
        private MeshSheetLocation lastMeshSheetLocSelected;
        private LoadCombination lastLoadCombinationSelected;
        private StripFootingLoadEntity lastLoadSelected;

        public StripFootingInput(StripFootingProject p)
        {
            // Project is set before any handler can be attached to PropertyChanged, so the
            // setter's notification is skipped here and only its subscription and anchor reset
            // take effect.
            this.Project = p;
            InitializeComponent();
        }

        public StripFootingProject Project
        {
            get { return this.project; }
            set
            {
                // This is a reference comparison, so assigning the same project again keeps the
                // anchors and does not redraw.
                if (this.project != value)
                {
                    // unsubscribe old project's NotifyPropertyChanged because the old project is no longer current
                    if (this.project != null)
                        this.project.PropertyChanged -= project_PropertyChanged;

                    // subscribe to NotifyPropertyChanged events for new project
                    if (value != null)
                        value.PropertyChanged += project_PropertyChanged;

                    this.project = value;

                    // The anchors point at items in the old project's lists; clearing them makes
                    // the first click in the new project only set an anchor.
                    lastMildSteelSelected = null;
                    lastMildLongReinfSelected = null;
                    lastMildTransReinfSelected = null;
                    lastMeshSheetDesigSelected = null;
                    lastMeshSheetLocSelected = null;
                    lastLoadCombinationSelected = null;
                    lastLoadSelected = null;

                    // notify the world that the Project object property changed
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs("Project"));

                    // Drawing depends on the whole project, so a new project is drawn at once if
                    // the canvases are already laid out.
                    this.RedrawDrawings();
                }
            }
        }

        /// <summary>
        /// A project change named "SlabWidth", for example, is raised from this panel as
        /// "Project.SlabWidth", so bindings on this control can follow nested project properties.
        /// </summary>
        void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // when a property of the Project changes, call our PropertyChanged event
            // to let observers know that something inside Project object changed
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(String.Format("Project.{0}", e.PropertyName)));
            // Every project property change redraws, whatever its name, because the handler does
            // not check which property changed.
            this.RedrawDrawings();
        }

        /// <summary>
        /// A resize changes the scale fitted to the canvas, so everything is redrawn; the first
        /// layout, which gives ActualWidth a positive value, is also a size change.
        /// </summary>
        private void Canvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RedrawDrawings();
        }

        /// <summary>
        /// Each canvas is cleared and drawn again from the project. The drawings scale the footing
        /// to the canvas, so nothing is drawn before the canvases are laid out (they are null while
        /// the constructor sets Project) or while the footing has no width or height.
        /// </summary>
        private void RedrawDrawings()
        {
            if (this.cvsFootingDrawing == null)
                return;
            // Clearing comes before the checks below, so a footing that becomes undrawable leaves
            // empty canvases instead of a stale drawing.
            this.cvsFootingDrawing.Children.Clear();
            this.cvsMildDrawing.Children.Clear();
            this.cvsMeshDrawing.Children.Clear();
            // Only the footing canvas's width is tested, and the negated comparison also returns
            // when ActualWidth is NaN. Depth is tested as a sum, so SlabThickness 0 with PedHeight
            // 300 still draws, while SlabWidth 0 draws nothing.
            if (this.Project == null || !(this.cvsFootingDrawing.ActualWidth > 0.0d) || !(this.Project.Member.SlabWidth > 0 && this.Project.Member.SlabThickness + this.Project.Member.PedHeight > 0))
                return;
            FoundationDrawings.DrawStripFootingDims(ref this.cvsFootingDrawing, this.Project);
            FoundationDrawings.DrawMildRebar(ref this.cvsMildDrawing, this.Project);
            FoundationDrawings.DrawMeshRebar(ref this.cvsMeshDrawing, this.Project);
        }

        /// <summary>
        /// Event raised when a property changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Runs as a preview, before the CheckBox handles the click. With Shift held alone (Shift
        /// with Ctrl does not count) and an anchor set, every item from the anchor to the clicked
        /// one, inclusive, is set Selected. A range click only adds to the selection and never
        /// clears an item.
        /// </summary>
        private void CheckBoxSteel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Steel clickedSteel = (Steel)((sender as CheckBox).DataContext);
            if ((Keyboard.Modifiers == ModifierKeys.Shift) && (lastMildSteelSelected != null))
            {
                int startingIndex = this.Project.Member.MildMaterialsProps.IndexOf(this.lastMildSteelSelected);
                int endingIndex = this.Project.Member.MildMaterialsProps.IndexOf(clickedSteel);
                // Example: anchor at index 2 and click at index 5 selects 2, 3, 4 and 5. Clicking
                // the anchor again, or an anchor not found (-1), matches neither branch and the
                // click toggles as usual.
                if (startingIndex >= 0 && startingIndex < endingIndex)
                {
                    for (int i = startingIndex; i < endingIndex + 1; i++)
                    {
                        this.Project.Member.MildMaterialsProps[i].Selected = true;
                        // Marking the event handled stops the CheckBox's own click handling, so
                        // the clicked item, already set Selected by this loop, is not toggled
                        // afterwards.
                        e.Handled = true;
                    }
                }
                else if (startingIndex > endingIndex)
                {
                    // Anchor after the click, e.g. anchor 6 and click 3, walks downward and
                    // selects 6, 5, 4 and 3.
                    for (int i = startingIndex; i >= endingIndex; i--)
                    {
                        this.Project.Member.MildMaterialsProps[i].Selected = true;
                        e.Handled = true;
                    }
                }
            }
            // The anchor moves on every click, shifted or not, so consecutive shift-clicks extend
            // from the last clicked item rather than from the first.
            lastMildSteelSelected = clickedSteel;
        }

        /// <summary>
        /// Same range logic as the steel list, over MildGridLongReinforcement and with its own
        /// anchor.
        /// </summary>
        private void CheckBoxMildLong_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MildRebarReinforcement clickedBars = (MildRebarReinforcement)((sender as CheckBox).DataContext);
            if ((Keyboard.Modifiers == ModifierKeys.Shift) && (lastMildLongReinfSelected != null))
            {
                int startingIndex = this.Project.Member.MildGridLongReinforcement.IndexOf(this.lastMildLongReinfSelected);
                int endingIndex = this.Project.Member.MildGridLongReinforcement.IndexOf(clickedBars);
                if (startingIndex >= 0 && startingIndex < endingIndex)
                {
                    for (int i = startingIndex; i < endingIndex + 1; i++)
                    {
                        this.Project.Member.MildGridLongReinforcement[i].Selected = true;
                        e.Handled = true;
                    }
                }
                else if (startingIndex > endingIndex)
                {
                    for (int i = startingIndex; i >= endingIndex; i--)
                    {
                        this.Project.Member.MildGridLongReinforcement[i].Selected = true;
                        e.Handled = true;
                    }
                }
            }
            // Only longitudinal clicks move this anchor; transverse clicks leave it alone.
            lastMildLongReinfSelected = clickedBars;
        }

        /// <summary>
        /// Transverse bars keep an anchor separate from longitudinal bars even though both lists
        /// hold MildRebarReinforcement, so an anchor from one list is never looked up in the other.
        /// </summary>
        private void CheckBoxMildTrans_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MildRebarReinforcement clickedBars = (MildRebarReinforcement)((sender as CheckBox).DataContext);
            if ((Keyboard.Modifiers == ModifierKeys.Shift) && (lastMildTransReinfSelected != null))
            {
                int startingIndex = this.Project.Member.MildGridTransReinforcement.IndexOf(this.lastMildTransReinfSelected);
                int endingIndex = this.Project.Member.MildGridTransReinforcement.IndexOf(clickedBars);
                if (startingIndex >= 0 && startingIndex < endingIndex)
                {
                    for (int i = startingIndex; i < endingIndex + 1; i++)
                    {
                        this.Project.Member.MildGridTransReinforcement[i].Selected = true;
                        e.Handled = true;
                    }
                }
                else if (startingIndex > endingIndex)
                {
                    for (int i = startingIndex; i >= endingIndex; i--)
                    {
                        this.Project.Member.MildGridTransReinforcement[i].Selected = true;
                        e.Handled = true;
                    }
                }
            }
            // Updated after the range is applied, so the range above starts at the previous click.
            lastMildTransReinfSelected = clickedBars;
        }

        /// <summary>
        /// Same range logic over MeshSheetDesignations, anchored by the last designation clicked.
        /// </summary>
        private void CheckBoxMeshSheetDesig_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MeshSheetDesignation clickedMeshSD = (MeshSheetDesignation)((sender as CheckBox).DataContext);
            if ((Keyboard.Modifiers == ModifierKeys.Shift) && (lastMeshSheetDesigSelected != null))
            {
                int startingIndex = this.Project.Member.MeshSheetDesignations.IndexOf(this.lastMeshSheetDesigSelected);
                int endingIndex = this.Project.Member.MeshSheetDesignations.IndexOf(clickedMeshSD);
                if (startingIndex >= 0 && startingIndex < endingIndex)
                {
                    for (int i = startingIndex; i < endingIndex + 1; i++)
                    {
                        this.Project.Member.MeshSheetDesignations[i].Selected = true;
                        e.Handled = true;
                    }
                }
                else if (startingIndex > endingIndex)
                {
                    for (int i = startingIndex; i >= endingIndex; i--)
                    {
                        this.Project.Member.MeshSheetDesignations[i].Selected = true;
                        e.Handled = true;
                    }
                }
            }
            // A plain click here sets the anchor used by the next shift-click in the designations
            // list.
            lastMeshSheetDesigSelected = clickedMeshSD;
        }

        /// <summary>
        /// Same range logic over MeshSheetLocations, with its own anchor.
        /// </summary>
        private void CheckBoxMeshSheetLoc_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MeshSheetLocation clickedMeshSL = (MeshSheetLocation)((sender as CheckBox).DataContext);
            if ((Keyboard.Modifiers == ModifierKeys.Shift) && (lastMeshSheetLocSelected != null))
            {
                int startingIndex = this.Project.Member.MeshSheetLocations.IndexOf(this.lastMeshSheetLocSelected);
                int endingIndex = this.Project.Member.MeshSheetLocations.IndexOf(clickedMeshSL);
                if (startingIndex >= 0 && startingIndex < endingIndex)
                {
                    for (int i = startingIndex; i < endingIndex + 1; i++)
                    {
                        this.Project.Member.MeshSheetLocations[i].Selected = true;
                        e.Handled = true;
                    }
                }
                else if (startingIndex > endingIndex)
                {
                    for (int i = startingIndex; i >= endingIndex; i--)
                    {
                        this.Project.Member.MeshSheetLocations[i].Selected = true;
                        e.Handled = true;
                    }
                }
            }
            // Shift-clicks also move this anchor, so a second shift-click ranges from the first
            // one's clicked item.
            lastMeshSheetLocSelected = clickedMeshSL;
        }


        /// <summary>
        /// Same range logic over the load combinations.
        /// </summary>
        private void CheckBoxCombination_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            LoadCombination clickedCombo = (LoadCombination)((sender as CheckBox).DataContext);
            if ((Keyboard.Modifiers == ModifierKeys.Shift) && (lastLoadCombinationSelected != null))
            {
                // Indices come from LoadCombinations.Collection, and the items set Selected below
                // are read from that same collection, so both ends of the range refer to one list.
                int startingIndex = this.Project.Member.LoadCombinations.Collection.IndexOf(this.lastLoadCombinationSelected);
                int endingIndex = this.Project.Member.LoadCombinations.Collection.IndexOf(clickedCombo);
                if (startingIndex >= 0 && startingIndex < endingIndex)
                {
                    for (int i = startingIndex; i < endingIndex + 1; i++)
                    {
                        this.Project.Member.LoadCombinations.Collection[i].Selected = true;
                        e.Handled = true;
                    }
                }
                else if (startingIndex > endingIndex)
                {
                    for (int i = startingIndex; i >= endingIndex; i--)
                    {
                        this.Project.Member.LoadCombinations.Collection[i].Selected = true;
                        e.Handled = true;
                    }
                }
            }
            // Reset to null whenever a different project is assigned, so combinations from another
            // project are never used as an anchor.
            lastLoadCombinationSelected = clickedCombo;
        }

        /// <summary>
        /// Same range logic over StripFootingLoadEntities, with its own anchor.
        /// </summary>
        private void CheckBoxLoads_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StripFootingLoadEntity clickedLoad = (StripFootingLoadEntity)((sender as CheckBox).DataContext);
            if ((Keyboard.Modifiers == ModifierKeys.Shift) && (lastLoadSelected != null))
            {
                int startingIndex = this.Project.Member.StripFootingLoadEntities.IndexOf(this.lastLoadSelected);
                int endingIndex = this.Project.Member.StripFootingLoadEntities.IndexOf(clickedLoad);
                if (startingIndex >= 0 && startingIndex < endingIndex)
                {
                    for (int i = startingIndex; i < endingIndex + 1; i++)
                    {
                        this.Project.Member.StripFootingLoadEntities[i].Selected = true;
                        e.Handled = true;
                    }
                }
                else if (startingIndex > endingIndex)
                {
                    for (int i = startingIndex; i >= endingIndex; i--)
                    {
                        this.Project.Member.StripFootingLoadEntities[i].Selected = true;
                        e.Handled = true;
                    }
                }
            }
            // The clicked load becomes the anchor whether or not a range was selected.
            lastLoadSelected = clickedLoad;
        }
    }
}
