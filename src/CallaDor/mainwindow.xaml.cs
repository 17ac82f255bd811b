/*
 * Runs the main window of a WPF desktop program: tabbed input pages, output pages, a document
 * outline tree, an Eyeshot 3D viewport, and the file, print, help and update commands. The window
 * owns a CompressionProjectViewModel and listens to its PropertyChanged; a new Project schedules a
 * 3D rebuild through a one-shot 250 ms DispatcherTimer. Editors on the four input pages report
 * focus and edits to the Dirty handlers, which set Dirty and the view model's AnalysisUpToDate,
 * and Dirty decides whether closing asks to save. Outline visibility is kept both as
 * NavigationVisibilityState, keyed by position in the tree walk and reapplied when printing, and
 * as per-type flag lists that outlive a rebuild of the tree.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using System.Windows.Documents;
using System.Collections.Generic;
using devDept.Eyeshot;
using devDept.Eyeshot.Entities;
using Microsoft.Win32;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Bars;
using Renledex.Core;
using Renledex.Core.Project;
using Renledex.Core.Geometry;
using Renledex.Graphics.Graphs;
using Renledex.Utilities;
using Renledex.Interface;
using Renledex.Interface.Compression;
using ExceptionSender.ExceptionCatcher;
using Rect = System.Windows.Rect;

namespace CallaDor
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : DXWindow, System.ComponentModel.INotifyPropertyChanged
    {
        #region Constructor

        /// <summary>
        /// Hooks ContentRendered, builds the XAML tree, then creates the view model and commands.
        /// InitializeComponent has to run first because the ViewModel setter and
        /// CreateEyeshotViewport use named controls.
        /// </summary>
        public MainWindow()
        {
            ContentRendered += new EventHandler(MainWindow_ContentRendered);

            InitializeComponent();

            // The ViewModel setter subscribes ViewModel_PropertyChanged and gives the view model
            // this window as its MainWindow before anything else uses it.
            ViewModel = new CompressionProjectViewModel();

            InitializeCommands();

            // With the setting off, viewportLayout1 stays null. The layer visibility setters, the
            // model timer, the resize handler and the split view handler all check for that null
            // before using it.
            if (Properties.Settings.Default.DisplayViewport == true)
            {
                CreateEyeshotViewport();
            }
            else
            {
                viewportError.Text = "3D model disabled by user";
            }
            // clickedNew starts false, so closing the window normally also closes the shared help
            // window (see this_Closing).
            clickedNew = false;
        }

        #endregion // Constructor

        #region Commands

        /// <summary>
        /// The bar's Command binding reads this property. It is assigned in InitializeCommands
        /// after InitializeComponent, which is why a PropertyChanged is raised there.
        /// </summary>
        public ICommand FitWidthCommand { get; set; }

        private void InitializeCommands()
        {
            FitWidthCommand = new RelayCommand(FitWidth);

            // The bar's Command binding has read the property during InitializeComponent.
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FitWidthCommand"));
        }

        #endregion // Commands

        #region Data

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        CompressionProjectViewModel _ViewModel;

        /// <summary>
        /// Swaps the PropertyChanged subscription from the old view model to the new one, so only
        /// the current view model drives ViewModel_PropertyChanged. Assigning the same instance
        /// again does nothing and raises no notification.
        /// </summary>
        public CompressionProjectViewModel ViewModel
        {
            set
            {
                if (_ViewModel != value)
                {
                    if (_ViewModel != null)
                    {
                        _ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                    }
                    if (value != null)
                    {
                        value.PropertyChanged += ViewModel_PropertyChanged;
                        // Back reference so the view model can call into this window. Nothing
                        // clears it on the old view model when it is replaced.
                        value.MainWindow = this;
                    }
                    _ViewModel = value;

                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ViewModel"));
                }
            }
            get { return _ViewModel; }
        }

        #endregion // Data

        /// <summary>
        /// True when there are unsaved edits. The Dirty handlers set it, and this_Closing reads it
        /// to decide whether to offer a save.
        /// </summary>
        public bool Dirty;
        public ViewportLayout viewportLayout1;
        /// <summary>
        /// Maps layer names ("Concrete", "Rebar", "Mesh", "Prestress", "Edge Lifters", "Face
        /// Lifters") to indexes in viewportLayout1.Layers. The same dictionary goes to Modeler when
        /// the 3D model is built, and the visibility setters do nothing while it is empty.
        /// </summary>
        public Dictionary<string, int> Layers = new Dictionary<string, int>();

        /// <summary>
        /// Set by btnNew_ItemClick just before Close. It tells this_Closing that a start window is
        /// taking over, and it is reset to false when the user cancels the close.
        /// </summary>
        private bool clickedNew;
        /// <summary>
        /// The focused control's value at focus time: a string for DevExpress editors and text
        /// boxes, or a boxed int SelectedIndex for combo boxes. A null here stops the change
        /// handlers from marking anything dirty.
        /// </summary>
        object DirtyInitialValue;
        /// <summary>
        /// The DevExpress editor that last got focus. Dirty_Changed and Dirty_LostFocus only mark
        /// dirty when their sender is this same editor.
        /// </summary>
        object DirtyObject;
        private ViewportLayout preRenderedViewport;

        public Canvas SummaryTypicalSectionDrawing
        {
            get { return null; }
        }

        #region Initialization Event Handlers

        /// <summary>
        /// When the saved NextUpdateCheck date is today or earlier, it runs a silent update check.
        /// It then fills the outline tree and wires the dirty tracking into the four input pages.
        /// The results page is not wired, so changes there never mark the project dirty.
        /// </summary>
        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            // CompareTo on DateTime returns 0 or more when today is on or after the stored date.
            // Example: NextUpdateCheck of today or any past day triggers the check; a future day
            // skips it.
            if (DateTime.Today.CompareTo(Properties.Settings.Default.NextUpdateCheck) >= 0)
            {
                CheckForUpdate(false, false, true);  
            }
            
            UpdateDocumentOutline();

            // Each page attaches these handlers to its own editors, so focus, edits and
            // page-driven staleness all flow into the same DirtyInitialValue, DirtyObject, Dirty
            // and AnalysisUpToDate state.
            designCriteria.SetDirtyEvents(Dirty_Changed, Dirty_GotFocus, Dirty_LostFocus, UpdateOutOfDate);
            reinforcement.SetDirtyEvents(Dirty_Changed, Dirty_GotFocus, Dirty_LostFocus, UpdateOutOfDate);
            wallExtents.SetDirtyEvents(Dirty_Changed, Dirty_GotFocus, Dirty_LostFocus, UpdateOutOfDate);
            structuralModel.SetDirtyEvents(Dirty_Changed, Dirty_GotFocus, Dirty_LostFocus, UpdateOutOfDate);
        }

        private void MainWindow_ContentRendered(object sender, EventArgs e)
        {
        }

        #endregion


        #region Dirty Functions

        /// <summary>
        /// Dirty ends as the inverse of the dirty argument, because it is assigned and then
        /// negated. Example: UpdateOutOfDate(false, false) gives AnalysisUpToDate false and Dirty
        /// true; UpdateOutOfDate(true, true) gives AnalysisUpToDate true and Dirty false.
        /// </summary>
        public void UpdateOutOfDate(bool analysis, bool dirty)
        {
            ViewModel.AnalysisUpToDate = analysis;
            Dirty = dirty;
            Dirty = !Dirty;
        }

        /// <summary>
        /// Compares the editor's current value as a string with the string captured in
        /// Dirty_GotFocus. A null EditValue becomes "Null". Example: focus at 12.5 records "12.5";
        /// typing 13 gives "13", which differs, so the project is marked dirty and the analysis out
        /// of date.
        /// </summary>
        private void Dirty_Changed(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // An editor that was empty when it got focus leaves DirtyInitialValue null, so changes
            // made from that starting point are never flagged here.
            if (DirtyInitialValue == null) { return; }

            string ValueString = "Null";
            string newVal = (sender as DevExpress.Xpf.Editors.BaseEdit).EditValue == null ? ValueString : ((sender as DevExpress.Xpf.Editors.BaseEdit).EditValue).ToString();
            if (DirtyInitialValue.Equals(newVal) == false)
            {
                // Changes raised by editors other than the focused one, such as values updated in
                // code, are ignored.
                if (DirtyObject.Equals(sender) == true)
                {
                    UpdateOutOfDate(false, false);
                }
            }
        }

        /// <summary>
        /// Repeats the Dirty_Changed test when focus leaves, catching an edit whose change event
        /// came before the focus baseline was recorded.
        /// </summary>
        private void Dirty_LostFocus(object sender, RoutedEventArgs e) 
        { 
            if(DirtyInitialValue == null) { return; }

            string ValueString = "Null";
            string newVal = (sender as DevExpress.Xpf.Editors.BaseEdit).EditValue == null ? ValueString : ((sender as DevExpress.Xpf.Editors.BaseEdit).EditValue).ToString();
            if (DirtyInitialValue.Equals(newVal) == false)
            {
                if (DirtyObject.Equals(sender) == true)
                {
                    UpdateOutOfDate(false, false);
                }
            }
        }

        /// <summary>
        /// Records the focus-time baseline as a string, or null when the editor is empty, and
        /// remembers the editor. This must run before the change handlers for them to compare
        /// against anything.
        /// </summary>
        private void Dirty_GotFocus(object sender, RoutedEventArgs e) 
        {
            DirtyInitialValue = null;
            if ((sender as DevExpress.Xpf.Editors.BaseEdit).EditValue != null) 
            {
                DirtyInitialValue = ((sender as DevExpress.Xpf.Editors.BaseEdit).EditValue).ToString(); 
            }
            DirtyObject = sender; 
        }



        /// <summary>
        /// Unlike the editor handlers, this one also clears the flags. Text that matches the
        /// focus-time text again calls UpdateOutOfDate(true, true), which leaves Dirty false and
        /// the analysis up to date.
        /// </summary>
        private void DirtyText_Changed(object sender, TextChangedEventArgs e) 
        {
            if(DirtyInitialValue == null) { return; }

            string newText = (sender as TextBox).Text;
            if(DirtyInitialValue.Equals(newText) == false)
            {
                UpdateOutOfDate(false, false);
            }
            else 
            { 
                UpdateOutOfDate(true, true);
            }
        }

        /// <summary>
        /// Stores the TextBox text as the baseline. DirtyObject is not updated here.
        /// </summary>
        private void DirtyText_GotFocus(object sender, RoutedEventArgs e) { DirtyInitialValue = (sender as TextBox).Text; }

        /// <summary>
        /// Compares the combo box index with the index boxed at focus time and sets both flags
        /// directly. Choosing the original entry again clears Dirty and marks the analysis up to
        /// date.
        /// </summary>
        private void DirtySelection_Changed(object sender, SelectionChangedEventArgs e)
        {
            if(DirtyInitialValue == null) { return; }

            int newIndex = (sender as ComboBox).SelectedIndex;
            // Equals on a boxed int compares by value once newIndex is boxed. Example: baseline 2
            // and a new index of 2 count as equal.
            if (DirtyInitialValue.Equals(newIndex) == false)
            {
                ViewModel.AnalysisUpToDate = false;
                Dirty = true;
            }
            else
            {
                ViewModel.AnalysisUpToDate = true;
                Dirty = false;
            }
        }

        private void DirtySelection_GotFocus(object sender, RoutedEventArgs e) { DirtyInitialValue = (sender as ComboBox).SelectedIndex; }

        #endregion // Dirty Functions

        #region Checkboxes
        /// <summary>
        /// The flag is stored even when no viewport or layers exist yet, so SetLayerVisibility can
        /// apply it after the model is built.
        /// </summary>
        public bool ConcreteVisible 
        {
            get { return _ConcreteVisible; }
            set 
            {
                _ConcreteVisible = value;
                if (viewportLayout1 != null && Layers.Count > 0)
                {
                    // The dictionary indexer throws when layers exist but none is named
                    // "Concrete". The same applies to each layer name used by the setters below.
                    int layerIndex = Layers["Concrete"];
                    Layer layer = viewportLayout1.Layers[layerIndex];

                    if (_ConcreteVisible)
                    { layer.Visible = true; }
                    else
                    { layer.Visible = false; }

                    // Invalidate makes the viewport redraw, so the layer change shows at once.
                    viewportLayout1.Invalidate();
                }

                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ConcreteVisible"));
            }
        }
        bool _ConcreteVisible = true;

        public bool RebarVisible 
        {
            get{ return _RebarVisible;}
            set
            {
                _RebarVisible = value;
                if (viewportLayout1 != null && Layers.Count > 0)
                {
                    int layerIndex = Layers["Rebar"];
                    Layer layer = viewportLayout1.Layers[layerIndex];

                    if (_RebarVisible)
                    { layer.Visible = true; }
                    else
                    { layer.Visible = false; }

                    viewportLayout1.Invalidate();
                }
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("RebarVisible"));
            }
        }
        bool _RebarVisible = true;

        public bool MeshVisible
        {
            get { return _MeshVisible; }
            set
            {
                _MeshVisible = value;
                if (viewportLayout1 != null && Layers.Count > 0)
                {
                    int layerIndex = Layers["Mesh"];
                    Layer layer = viewportLayout1.Layers[layerIndex];

                    if (_MeshVisible)
                    { layer.Visible = true; }
                    else
                    { layer.Visible = false; }

                    viewportLayout1.Invalidate();
                }

                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("MeshVisible"));
            }
        }
        bool _MeshVisible = true;

        public bool PrestressVisible
        {
            get { return _PrestressVisible; }
            set
            {
                _PrestressVisible = value;
                if (viewportLayout1 != null && Layers.Count > 0)
                {
                    int layerIndex = Layers["Prestress"];
                    Layer layer = viewportLayout1.Layers[layerIndex];

                    if (_PrestressVisible)
                    { layer.Visible = true; }
                    else
                    { layer.Visible = false; }

                    viewportLayout1.Invalidate();
                }

                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("PrestressVisible"));
            }
        }
        bool _PrestressVisible = true;

        /// <summary>
        /// Rewrites the alpha of the Concrete layer colour for each entity on that layer. FromArgb
        /// keeps the red, green and blue values, so repeating it gives the same colour: alpha 50 of
        /// 255 when transparent, 255 when opaque.
        /// </summary>
        public bool TransparentConcrete
        {
            get { return _TransparentConcrete; }
            set
            {
                _TransparentConcrete = value;
                if (viewportLayout1 != null)
                {
                    ViewportLayout viewport = viewportLayout1;
                    foreach (Entity entity in viewport.Entities)
                    {
                        int layerIndex = Layers["Concrete"];
                        if (entity.LayerIndex == layerIndex)
                        {
                            Layer layer = viewportLayout1.Layers[layerIndex];
                            if (_TransparentConcrete) { layer.Color = System.Drawing.Color.FromArgb(50, layer.Color); }
                            else { layer.Color = System.Drawing.Color.FromArgb(255, layer.Color); }
                        }
                    }

                    viewportLayout1.Invalidate();
                }

                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("OpaqueConcrete"));
            }
        }
        bool _TransparentConcrete = true;
        private bool _EdgeLiftersVisible = true;
        private bool _FaceLiftersVisible = true;

        public bool EdgeLiftersVisible
        {
            get { return _EdgeLiftersVisible; }
            set
            {
                _EdgeLiftersVisible = value; 

                if (viewportLayout1 != null && Layers.Count > 0)
                {
                    int layerIndex = Layers["Edge Lifters"];
                    Layer layer = viewportLayout1.Layers[layerIndex];

                    if (_EdgeLiftersVisible)
                    { layer.Visible = true; }
                    else
                    { layer.Visible = false; }

                    viewportLayout1.Invalidate();
                }

                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("EdgeLiftersVisible"));
            }
        }

        public bool FaceLiftersVisible
        {
            get { return _FaceLiftersVisible; }
            set
            {
                _FaceLiftersVisible = value; 

                if (viewportLayout1 != null && Layers.Count > 0)
                {
                    int layerIndex = Layers["Face Lifters"];
                    Layer layer = viewportLayout1.Layers[layerIndex];

                    if (_FaceLiftersVisible)
                    { layer.Visible = true; }
                    else
                    { layer.Visible = false; }

                    viewportLayout1.Invalidate();
                }

                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FaceLiftersVisible"));
            }
        }

        // all visible property
        // used to set whether visibility is true or false.
        public void SetLayerVisibility()
        {
            // Each assignment sends the stored flag back through its own setter. This pushes all
            // seven flags onto the current viewport layers and raises their change notifications,
            // for example after the layers have been rebuilt.
            ConcreteVisible = ConcreteVisible;
            RebarVisible = RebarVisible;
            MeshVisible = MeshVisible;
            PrestressVisible = PrestressVisible;
            TransparentConcrete = TransparentConcrete;
            EdgeLiftersVisible = EdgeLiftersVisible;
            FaceLiftersVisible = FaceLiftersVisible;
        }

        #endregion // Checkboxes

        #region Shading

        /// <summary>
        /// Visibility flags per navigation type, in the order nodes of that type appear in the
        /// outline walk. navigationChecked fills them and UpdateDocumentOutline reapplies them
        /// after the tree is rebuilt.
        /// </summary>
        List<bool> StaticNodesVisible = new List<bool>();
        List<bool> ServiceNodesVisible = new List<bool>();
        List<bool> StrengthNodesVisible = new List<bool>();

        /// <summary>
        /// Handles a checkbox inside an outline item. It records the new state in the project by
        /// the item's position, then snapshots the Visible flag of every outline node into the
        /// three per-type lists.
        /// </summary>
        private void navigationChecked(object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox CheckBoxCasting = sender as CheckBox;
            // Checkboxes outside a TreeView are ignored, so no state changes.
            TreeView treeViewCasting = UIHelpers.TryFindParent<TreeView>(CheckBoxCasting);

            if (treeViewCasting == null) { return; }
            TreeViewItem treeViewItem = UIHelpers.TryFindParent<TreeViewItem>(CheckBoxCasting);
            int currentIndex = 0;

            // Counts elements in the recursive logical walk until the checkbox's own TreeViewItem
            // is reached. That count is the key printing later uses to find the same node again.
            // If the item is never found, nothing is recorded.
            IEnumerator<UIElement> nodeWalker = InterfaceHelpers.GetLogicalChildren(treeViewCasting, true).GetEnumerator();
            while (nodeWalker.MoveNext() == true)
            {
                if (nodeWalker.Current == treeViewItem)
                {
                    // The dictionary indexer adds the key or overwrites it, so checking the same
                    // node twice keeps only the latest state.
                    ViewModel.Project.NavigationVisibilityState[currentIndex] = CheckBoxCasting.IsChecked == true;
                    break;
                }

                currentIndex++;
            };

            // The lists are rebuilt from scratch each time, so they always match the tree as it
            // stands after this click.
            StaticNodesVisible = new List<bool>();
            ServiceNodesVisible = new List<bool>();
            StrengthNodesVisible = new List<bool>();

            var children = InterfaceHelpers.GetLogicalChildren(DocumentNavigationTree, true);

            foreach (var child in children)
            {
                TreeViewItem tvi = child as TreeViewItem;
                if(tvi == null) { continue; }
                NavigationNode node = tvi.DataContext as NavigationNode;
                if(node == null) { continue; }

                bool visible = node.Visible;

                switch (node.NavigationType)
                {
                    case NavigationTypes.Static: StaticNodesVisible.Add(visible); break;
                    case NavigationTypes.Service: ServiceNodesVisible.Add(visible); break;
                    case NavigationTypes.Strength: StrengthNodesVisible.Add(visible); break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the outline from each page's navigation nodes in a fixed page order: design
        /// criteria, extents, structural model, reinforcement, results. GetPrintContent gathers
        /// nodes in the same page order. The remembered Visible flags are then put back by type and
        /// ordinal.
        /// </summary>
        private void UpdateDocumentOutline()
        {
            // Clearing first stops nodes from piling up when the outline is rebuilt after an open
            // or an analysis.
            DocumentNavigationTree.Items.Clear();

            foreach (TreeViewItem node in designCriteria.NavigationNodes())
            {
                DocumentNavigationTree.Items.Add(node);
            }
            foreach (TreeViewItem node in wallExtents.NavigationNodes())
            {
                DocumentNavigationTree.Items.Add(node);
            }
            foreach (TreeViewItem node in structuralModel.NavigationNodes())
            {
                DocumentNavigationTree.Items.Add(node);
            }
            foreach (TreeViewItem node in reinforcement.NavigationNodes())
            {
                DocumentNavigationTree.Items.Add(node);
            }
            foreach (TreeViewItem node in analysisResults.NavigationNodes())
            {
                DocumentNavigationTree.Items.Add(node);
            }

            // Separate counters per type, so a flag is matched by its position among nodes of the
            // same type rather than among all nodes.
            int staticIndex = 0;
            int serviceIndex = 0;
            int strengthIndex = 0;

            foreach (UIElement child in InterfaceHelpers.GetLogicalChildren(DocumentNavigationTree, true))
            {
                TreeViewItem tvi = child as TreeViewItem;
                if (tvi == null) { continue; }
                NavigationNode node = tvi.DataContext as NavigationNode;
                if (node == null) { continue; }

                switch (node.NavigationType)
                {
                    case NavigationTypes.Static:
                        // Example: if StaticNodesVisible is [true, false], the second Static node
                        // becomes hidden. A third Static node finds no flag and keeps its own
                        // Visible value.
                        if (StaticNodesVisible.Count > staticIndex) { node.Visible = StaticNodesVisible[staticIndex]; }
                        staticIndex++;
                        break;
                    case NavigationTypes.Service:
                        if (ServiceNodesVisible.Count > serviceIndex) { node.Visible = ServiceNodesVisible[serviceIndex]; }
                        serviceIndex++;
                        break;
                    case NavigationTypes.Strength:
                        if (StrengthNodesVisible.Count > strengthIndex) { node.Visible = StrengthNodesVisible[strengthIndex]; }
                        strengthIndex++;
                        break;
                }
            }
        }

        #endregion  // Shading

        #region NavigationBarClicks

        /// <summary>
        /// Each navigation bar button selects and focuses one fixed tab, which brings that page
        /// into view in whichever tab control currently holds it.
        /// </summary>
        private void navWallProperties_Click(object sender, ItemClickEventArgs e)
        {
            var tab = tabExtents;
            tab.IsSelected = true;
            tab.Focus();
        }

        private void navDesignCriteria_Click(object sender, ItemClickEventArgs e)
        {
            var tab = tabCriteria;
            tab.IsSelected = true;
            tab.Focus();
        }

        private void navStructuralModel_Click(object sender, ItemClickEventArgs e)
        {
            var tab = tabModel;
            tab.IsSelected = true;
            tab.Focus();
        }

        private void navReinforcement_Click(object sender, ItemClickEventArgs e)
        {
            var tab = tabReinforcement;
            tab.IsSelected = true;
            tab.Focus();
        }

        private void navAnalysisResults_Click(object sender, ItemClickEventArgs e)
        {
            var tab = tabResults;
            tab.IsSelected = true;
            tab.Focus();
        }

        private void navPerformanceSummary_Click(object sender, ItemClickEventArgs e)
        {
            var tab = tabPerformance;
            tab.IsSelected = true;
            tab.Focus();
        }

        private void navSummarySketch_Click(object sender, ItemClickEventArgs e)
        {
            var tab = tabSummary;
            tab.IsSelected = true;
            tab.Focus();
        }

        private void nav3DView_Click(object sender, ItemClickEventArgs e)
        {
            var tab = tab3dview;
            tab.IsSelected = true;
            tab.Focus();
        }

        #endregion // NavigationBarClicks

        #region Form Event Handlers


        /// <summary>
        /// Asks to save only when a project is open and Dirty is set. Cancel keeps the window open;
        /// Yes saves, or goes to Save As when the project has no save target; No closes without
        /// saving.
        /// </summary>
        private void this_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (ViewModel.Project != null && Dirty == true)
            {
                const string message = "Do you want to save the current project?";
                const string caption = "Exit Program";
                MessageBoxResult result = MessageBox.Show(message, caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Asterisk);

                switch (result)
                {
                    case MessageBoxResult.Cancel:
                        // Clearing clickedNew tells btnNew_ItemClick, which is still running after
                        // its Close call, not to open a start window.
                        e.Cancel = true;
                        clickedNew = false;
                        return;
                    case MessageBoxResult.Yes:
                        // Passing null arguments is acceptable because btnSave_ItemClick only
                        // hands them on to btnSaveAs_ItemClick, which does not read them.
                        this.btnSave_ItemClick(null,null);                        
                        break;
                }
            }

            // A main window closed unshown (a failed open) leaves the help window to the start window.
            if (clickedNew == false && IsLoaded)
            {                
                App.helpWin.CloseWindow();
            }
        }

        #endregion

        #region Top Menu Event Handlers

        /// <summary>
        /// Close runs this_Closing synchronously. If the user cancels at the save prompt,
        /// clickedNew comes back false and this window stays with no start window opened; otherwise
        /// a fresh start window is shown.
        /// </summary>
        private void btnNew_ItemClick(object sender, ItemClickEventArgs e)
        {
            clickedNew = true;
            this.Close();
            // Cancel at the save prompt keeps this window, and no start window is opened.
            if (clickedNew == true)
            {
                winStartUp startUpWindow = new winStartUp();
                startUpWindow.Show();
            }
        }

        /// <summary>
        /// Routes the chosen file by extension: .ewf and .eer go to the view model's OpenProject,
        /// and .ecf goes to OpenCrashFile. After a successful open the window title changes and the
        /// output pages are rebuilt for the new project.
        /// </summary>
        private void btnOpen_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Filter = OpenFilter;
            bool? bResult = openFileDialog1.ShowDialog();
            if (bResult == true)
            {
                bool failed = true;
                // EndsWith here is case-sensitive, so a name ending in ".EWF" matches neither
                // branch. failed then stays true and no message is shown.
                if (openFileDialog1.FileName.EndsWith(".ewf") == true || openFileDialog1.FileName.EndsWith(".eer") == true)
                {
                    if (ViewModel.OpenProject(openFileDialog1.FileName) == true)
                    {
                        failed = false;
                    }
                }

                if (openFileDialog1.FileName.EndsWith(".ecf") == true)
                {
                    failed = !OpenCrashFile(openFileDialog1.FileName);
                    if (failed == true)
                        MessageBox.Show("Failed to open file: " + openFileDialog1.FileName);
                }

                // Only a successful open replaces the output pages. A failed open leaves the
                // current project and pages as they were.
                if (failed == false)
                {
                    this.Title = "CallaDor - " + System.IO.Path.GetFileNameWithoutExtension(openFileDialog1.FileName);

                    // clear analysis results
                    Border Border1 = (tabResults.Content as ScrollViewer).Content as Border;
                    // The old results page is removed before the new one is inserted, so the
                    // Border never holds two pages.
                    Border1.Child = null;

                    // setup analysis results
                    Border1.Child = new wallResults();
                    // The field is reassigned to the new page, so UpdateAnalysisResults and
                    // UpdateDocumentOutline work on this instance from now on.
                    analysisResults = Border1.Child as wallResults;
                    analysisResults.Name = "analysisResults";

                    Binding bnd;
                    // With Source set to this window, the binding reads PerformanceViewModel from
                    // the window's DataContext. The view model property is filled just below,
                    // before the control is placed.
                    bnd = new Binding("DataContext.PerformanceViewModel");
                    bnd.Source = this;

                    var performanceViewModel = new PerformanceSummaryViewModel();
                    performanceViewModel.SetProject(ViewModel.Project);
                    ViewModel.PerformanceViewModel = performanceViewModel;

                    performanceSummary = new PerformanceSummary();
                    performanceSummary.SetBinding(PerformanceSummary.ViewModelProperty, bnd);

                    // setup performance summary
                    Border1 = (tabPerformance.Content as ScrollViewer).Content as Border;
                    Border1.Child = null;
                    Border1.Child = performanceSummary;
                    performanceSummary.Name = "performanceSummary";

                    bnd = new Binding("DataContext.DesignViewModel");
                    bnd.Source = this;

                    var designViewModel = new DesignSummaryViewModel();
                    designViewModel.SetProject(ViewModel.Project);
                    ViewModel.DesignViewModel = designViewModel;

                    designSummary = new wallDesignSummary();
                    designSummary.SetBinding(wallDesignSummary.ViewModelProperty, bnd);

                    // setup design summary
                    Border1 = (tabSummary.Content as ScrollViewer).Content as Border;
                    Border1.Child = null;
                    Border1.Child = designSummary;
                    designSummary.Name = "designSummary";

                    // A freshly opened project is treated as not analysed: progress is cleared and
                    // both status flags are set to false.
                    ViewModel.UpdateProgressBar(0, "");
                    ViewModel.DesignStatusValid = false;
                    ViewModel.AnalysisUpToDate = false;

                    ViewModel.AnalysisStatus = "Out Of Date:";

                    // An empty state shows every outline node when printing, until checkboxes
                    // record new entries.
                    ViewModel.Project.NavigationVisibilityState = new Dictionary<int,bool>();

                    // the tree's Results nodes point at the new results page
                    UpdateDocumentOutline();
                }

            }

        }

        /// <summary>
        /// The files the open dialogs list: projects, crash files and saved error reports.
        /// </summary>
        public const string OpenFilter = "CallaDor File (.ewf)|*.ewf|CallaDor Crash File (.ecf)|*.ecf|Renledex Error Report (.eer)|*.eer";

        /// <summary>
        /// Takes the project kept in a crash file (.ecf).
        /// </summary>
        public bool OpenCrashFile(string fileName)
        {
            // Reads an ExceptionData object with a BinaryFormatter using ProjectFileBinder. It
            // takes the CompressionProject stored in its data, rebuilds the parent links and
            // installs it as the current project.
            try
            {
                FileStream fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Binder = new ProjectFileBinder();
                // A file holding some other type makes the cast throw, and the catch below then
                // returns false.
                ExceptionData exceptionData = (ExceptionData)bFormatter.Deserialize(fStream);

                (exceptionData.data as CompressionProject).EstablishNotifyParents();
                ViewModel.Project = (exceptionData.data as CompressionProject);
                return true;
            }
            catch
            {
                // Any exception, including a missing file or a data field that is not a
                // CompressionProject, returns false instead of propagating. btnOpen_ItemClick then
                // shows a failure message.
                return false;
            }
        }

        /// <summary>
        /// Only the title changes here. Whether the project records the new path depends on
        /// ViewModel.SaveAs.
        /// </summary>
        private void btnSaveAs_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "CallaDor File (.ewf)|*.ewf";
            bool? bResult = saveFileDialog1.ShowDialog();
            if (bResult == true)
            {
                ViewModel.SaveAs(saveFileDialog1.FileName);
                this.Title = "CallaDor - " + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName); 
            }
        }

        /// <summary>
        /// Uses the project's existing target when CanSaveProject allows it; otherwise it asks for
        /// a file name through Save As.
        /// </summary>
        private void btnSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            if(ViewModel.CanSaveProject() == true)
            {
                ViewModel.Save();
            }
            else
            {
                btnSaveAs_ItemClick(sender, e);
            }

        }

        /// <summary>
        /// Collects the chosen sections, may run the analysis, then builds and prints the flow
        /// document. The wait cursor set here stays until PrintDocument clears it.
        /// </summary>
        private void btnPrint_ItemClick(object sender, ItemClickEventArgs e)
        {
            winPrintSelection printSelection = new winPrintSelection();
            printSelection.ShowDialog();

            Dictionary<string, bool> printOptions = printSelection.GetPrintOptions();
            bool print = printSelection.Print;

            // Closing the selection window without choosing Print ends here, before any cursor
            // change.
            if (print == false)
            {
                return;
            }

            // Mouse.OverrideCursor applies the wait cursor across the whole application until it
            // is set back to null.
            System.Windows.Input.Cursor stored = System.Windows.Input.Cursors.Wait;
            System.Windows.Input.Mouse.OverrideCursor = stored;

            RunAnalysisIfAsked();

            PrintDocument(printOptions);
        }

        /// <summary>
        /// Print and Print Preview both offer to run an out-of-date analysis first.
        /// </summary>
        private void RunAnalysisIfAsked()
        {
            // Runs the analysis only when it is out of date and the user answers Yes. Otherwise
            // printing goes ahead with whatever results the project already holds.
            bool analysisUpToDate = ViewModel.AnalysisUpToDate;
            if (analysisUpToDate == false)
            {
                var resultYN = System.Windows.MessageBox.Show("Analysis is out of date. Would you like to run analysis before printing?", "Alert", MessageBoxButton.YesNo);
                if (resultYN == MessageBoxResult.Yes)
                {
                    // The flag is already false on this branch; it is set again before
                    // RunAnalysis.
                    ViewModel.AnalysisUpToDate = false;
                    ViewModel.RunAnalysis();
                }
            }
        }

        /// <summary>
        /// Builds a FlowDocument from the selected sections, lets the user pick a printer, sizes
        /// the pages to that printer's printable area and prints through RenledexPaginator, which
        /// adds licensee, program and file name text.
        /// </summary>
        private void PrintDocument(Dictionary<string, bool> printOptions)
        {
            // Create the printing FlowDocument
            FlowDocument doc = new FlowDocument();
            // 11 is the base font size for all printed text; the blocks produced by Printing may
            // override it.
            doc.FontFamily = new System.Windows.Media.FontFamily("Veranda");
            double oldFontSize = 11;
            doc.FontSize = oldFontSize;

            // Get the contents of what we want to print
            List<UIElement> printing = GetPrintingElements(printOptions);

            // Put it into a printing FlowDocument
            doc.Blocks.AddRange(Printing.GetPrintingBlocks(printing));

            PrintDialog printDialog = new PrintDialog();
            // The wait cursor is cleared before the dialog opens. If the user cancels, the method
            // ends with the normal cursor.
            System.Windows.Input.Mouse.OverrideCursor = null;

            bool? bPrint = printDialog.ShowDialog();
            if (bPrint == true)
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // Configure printing
                doc.PageHeight = printDialog.PrintableAreaHeight;
                doc.PageWidth = printDialog.PrintableAreaWidth;
                // 48 device-independent units is half an inch on every side, since WPF units are
                // 1/96 inch.
                doc.PagePadding = new Thickness(48);
                doc.ColumnGap = 0;
                // A column as wide as the printable area keeps the FlowDocument to a single column
                // per page.
                doc.ColumnWidth = printDialog.PrintableAreaWidth;

                // Layout is forced before pagination so the paginator works from pages that have
                // been measured.
                Printing.ForceRenderFlowDocument(doc);

                // If the user clicked OK, print the document
                IDocumentPaginatorSource idpSource = doc;

                // The DocumentPaginator and its PageSize come from the document just configured,
                // so the page size matches the chosen printer.
                RenledexPaginator paginator = new RenledexPaginator(idpSource.DocumentPaginator, idpSource.DocumentPaginator.PageSize, new System.Windows.Size(0, 0), new Typeface("Veranda"));
                paginator.Licensee = string.Format("Licensee: {0}", CallaDor.Properties.Settings.Default.CompanyName);
                paginator.ProgramName = string.Format("CallaDor v{0}",Assembly.GetExecutingAssembly().GetName().Version.ToString());

                // A Label that names an existing file prints as that file's name. Otherwise the
                // project name from Information is used.
                if (File.Exists(ViewModel.Project.Label))
                {
                    paginator.FileName = System.IO.Path.GetFileName(ViewModel.Project.Label);
                }
                else
                {
                    paginator.FileName = ViewModel.Project.Information.Project;
                }

                printDialog.PrintDocument(paginator, ViewModel.Project.Information.Project);

                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Collects print blocks for each section whose option is true, in a fixed section order.
        /// It hides outline-unchecked nodes, splits the combined panel into printable pieces and
        /// themes each piece.
        /// </summary>
        private List<UIElement> GetPrintingElements(Dictionary<string, bool> printOptions)
        {
            List<UIElement> items = new List<UIElement>();

            List<TreeViewItem> navigationNodes = new List<TreeViewItem>();
            CompressionProject pProject = ViewModel.Project;
            // The analysis status, progress and up-to-date flag are saved here and restored before
            // returning, so whatever the GetPrintingItems calls do to them, the window ends as it
            // started.
            bool oldValue = ViewModel.AnalysisUpToDate;
            int progressValue = ViewModel.AnalysisProgress;
            string analysisStatus = ViewModel.AnalysisStatus;

            // Every key used below must exist in printOptions, because the dictionary indexer
            // throws on a missing key.
            if (printOptions["Design Criteria"] == true)
            {
                items.Add(wallDesignCriteria.GetPrintingItems(designCriteria.ViewModel, ViewModel.Project, navigationNodes));
            }
            if (printOptions["Concrete Extents"] == true)
            {
                items.Add(wallConcreteExtents.GetPrintingItems(wallExtents.ViewModel, ViewModel.Project, navigationNodes));
            }
            if (printOptions["Structural Model"] == true)
            {
                items.Add(wallModel.GetPrintingItems(structuralModel.ViewModel, ViewModel.Project, navigationNodes));
            }
            if (printOptions["Reinforcement"] == true)
            {
                items.Add(wallReinforcement.GetPrintingItems(reinforcement.ViewModel, ViewModel.Project, navigationNodes));
            }
            if (printOptions["Performance Summary"] == true)
            {
                items.Add(PerformanceSummary.GetPrintingItems(performanceSummary.ViewModel));
            }
            if (printOptions["Summary Sketch"] == true)
            {
                items.Add(wallDesignSummary.GetPrintingItems(designSummary.ViewModel));
            }
            if (printOptions["Analysis Results"] == true)
            {
                items.Add(wallResults.GetPrintingItems(pProject, navigationNodes));
            }

            // Applies the project's saved visibility to the node list filled by the
            // GetPrintingItems calls, so sections hidden in the outline stay out of the printout.
            CompressionProject.ApplyNavigationNodes(navigationNodes, pProject.NavigationVisibilityState);

            StackPanel mainBorder = new StackPanel();
            foreach (UIElement item in items)
            {
                mainBorder.Children.Add(item);
            }

            Printing.SetupContentForPrinting(mainBorder);
            // Printing.SplitItem breaks the single panel into separate elements, which become the
            // list returned to PrintDocument.
            items = Printing.SplitItem(mainBorder).Select(w => (UIElement)w).ToList();
            foreach (UIElement element in items)
            {
                ThemeManager.SetThemeName(element, "Office2016White");
            }

            // Restores the values captured at the start, in reverse order.
            ViewModel.AnalysisStatus = analysisStatus;
            ViewModel.AnalysisProgress = progressValue;
            ViewModel.AnalysisUpToDate = oldValue;

            return items;
        }

        /// <summary>
        /// Shows the pages that GetPrintContent assembles in a ReportViewer window, sized to the
        /// default printer's printable area with the same 48-unit margin Print uses. The selection
        /// window's section checkboxes decide which pages appear.
        /// </summary>
        private void btnPrintPreview_ItemClick(object sender, ItemClickEventArgs e)
        {
            winPrintSelection printSelection = new winPrintSelection();
            printSelection.ShowDialog();

            bool print = printSelection.Print;
            if (print == false)
            {
                return;
            }
            RunAnalysisIfAsked();

            // The pages Print would print, on the default printer's page, in the report viewer.
            PrintDialog printDialog = new PrintDialog();
            ReportViewer reportViewer = new ReportViewer()
            {
                ReportName = ViewModel.Project.Information.Project,
                PageMargin = new Thickness(48),
                headerLeft = string.Format("CallaDor v{0}", Assembly.GetExecutingAssembly().GetName().Version),
                headerRight = string.Format("Licensee: {0}", CallaDor.Properties.Settings.Default.CompanyName)
            };
            // CreatePages gets both the page size and the margin, so the preview's page breaks
            // follow the printable area minus 48 units on each side.
            reportViewer.CreatePages(GetPrintContent(printSelection), new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight), new Thickness(48));
            new Window() { Title = "Print Preview", Content = reportViewer }.Show();
        }

        private void btnLicensing_Click(object sender, ItemClickEventArgs e)
        {
            winLicensing wL = new winLicensing();
            wL.ShowDialog();
        }

        private void btnAbout_Click(object sender, ItemClickEventArgs e)
        {
            winAbout wA = new winAbout();
            wA.ShowDialog();
        }

        /// <summary>
        /// The help window is shared through App. It is shown the first time and afterwards made
        /// visible and brought to the front.
        /// </summary>
        private void btnHelpManual_Click(object sender, ItemClickEventArgs e)
        {
            if (App.helpWin.IsLoaded == false)
            {
                App.helpWin.Show();
            }
            else
            {
                App.helpWin.Visibility = Visibility.Visible;
                App.helpWin.Activate();
            }
        }

        private void btnChangeLog_ItemClick(object sender, ItemClickEventArgs e)
        {
            RenledexBeam.winChangeLog changeLog = new RenledexBeam.winChangeLog();
            changeLog.ShowDialog();
        }

        private void btnQCDocument_Click(object sender, ItemClickEventArgs e)
        {
            // The document is expected beside the running assembly, and a missing file gets a
            // message instead of an exception.
            string firstPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) 
                + "\\CallaDor QC Document.pdf";
            string path = firstPath;

            if (System.IO.File.Exists(path))
            {
                // Process.Start on a document path opens it in the application associated with its
                // file type.
                System.Diagnostics.Process.Start(path);
            }
            else
            {
                System.Windows.MessageBox.Show("Cannot locate file " + path, "QC Document Not Found", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

        }

        /// <summary>
        /// A manual check reports both "up to date" and "could not access server".
        /// </summary>
        private void btnCheckForUpdate_ItemClick(object sender, ItemClickEventArgs e)
        {
            CheckForUpdate(true, true, false);
        }

        /// <summary>
        /// Reads an XML file whose CallaDor element holds version and url children, compares that
        /// version with this assembly's version and offers to open the url when it is newer. Read
        /// errors are swallowed, so a failed read behaves like a file with no version.
        /// </summary>
        private void CheckForUpdate(bool InformNoNew, bool InformNoAccess, bool AutoCheck)
        {
            // path to xml version file on server, from the settings (the stand-in beside CallaDor.exe by default)
            string xmlFile = Properties.Settings.Default.UpdateCheckAddress;

            // link to download most recent version
            string linkURL = "";

            // name of software within xml file
            string programNode = "CallaDor";

            // most recent version of software on xml file
            Version newVersion = null;

            // XmlTextReader is used to read the xml file
            XmlTextReader textReader = null;

            try
            {
                // Create an instance of the text reader; a relative path is taken beside CallaDor.exe
                textReader = new XmlTextReader(new Uri(new Uri(AppDomain.CurrentDomain.BaseDirectory), xmlFile).AbsoluteUri);
                // Ignoring DTDs lets a file that declares a DOCTYPE be read without processing it.
                textReader.DtdProcessing = DtdProcessing.Ignore;

                string curNode = "";
                // Scans to the CallaDor element, then reads element text until that element's end
                // tag.
                while (textReader.Read())
                {
                    if (textReader.NodeType == XmlNodeType.Element)
                    {
                        if (textReader.Name == programNode)
                        {
                            while (!(textReader.NodeType == XmlNodeType.EndElement && textReader.Name == programNode))
                            {
                                if (textReader.NodeType == XmlNodeType.Element)
                                {
                                    curNode = textReader.Name;
                                }
                                else if (textReader.NodeType == XmlNodeType.Text && textReader.HasValue)
                                {
                                    if (curNode == "version")
                                    {
                                        // A version string that Version cannot parse throws here
                                        // and ends reading through the empty catch, keeping only
                                        // values read before it.
                                        newVersion = new Version(textReader.Value);
                                    }
                                    else if (curNode == "url")
                                    {
                                        linkURL = textReader.Value;
                                    }
                                }
                                // Advancing inside the inner loop is what moves it toward the end
                                // tag; a file that ends before that tag makes Read fail, and the
                                // catch ends the scan.
                                textReader.Read();
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            finally
            {
                // Closes the reader on success and failure alike.
                if (textReader != null)
                    textReader.Close();
            }

            // compare version info
            Version oldVersion = Assembly.GetExecutingAssembly().GetName().Version;

            // Version.CompareTo(null) returns a positive number, so a missing newVersion never
            // opens the update dialog.
            if (oldVersion.CompareTo(newVersion) < 0)
            {
                RenledexBeam.winCheckForUpdate winChecker = new RenledexBeam.winCheckForUpdate();
                bool? bResult = winChecker.ShowDialog();

                if (bResult == true)
                {
                    Uri linkUri;
                    // Only an absolute http or https url is launched. Any other text in url is
                    // ignored without a message.
                    if (Uri.TryCreate(linkURL, UriKind.Absolute, out linkUri) && (linkUri.Scheme == Uri.UriSchemeHttp || linkUri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(linkUri.AbsoluteUri);
                    }
                }
                else
                {
                    // Declining the update ends the check without the messages below.
                    return;
                }
            }

            // newVersion is null when the file could not be read or had no version. Example: the
            // automatic check at load passes InformNoNew false, so it never shows either message.
            if ((newVersion == null && InformNoNew))
            {
                MessageBox.Show("Could not access server.", "CallaDor", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
            else if (oldVersion.CompareTo(newVersion) >= 0 && InformNoNew)
            {
                MessageBox.Show("Software is up to date.", "CallaDor", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        #endregion // END Top Menu Event Handlers

        #region Report Calcs

        #region Print Content
        /// <summary>
        /// Builds fresh copies of the seven pages in a fixed order: criteria 0, extents 1, model 2,
        /// reinforcement 3, results 4, performance 5, design summary 6. It lays them out, applies
        /// the outline's saved visibility, then removes the unselected pages.
        /// </summary>
        private PrintContent GetPrintContent(winPrintSelection printSelection)
        {
            PrintContent printContent = new PrintContent();
            List<UserControl> printContainer = new List<UserControl>();

            // Each copy shares the live page's view model, so it shows current values, and its
            // buttons are hidden for print.
            wallDesignCriteria designCriteria = new wallDesignCriteria() { ViewModel = this.designCriteria.ViewModel };
            foreach (var elem in InterfaceHelpers.GetLogicalChildren(designCriteria, true))
            {
                if (elem is System.Windows.Controls.Button)
                {
                    elem.Visibility = Visibility.Hidden;
                }
            }

            printContainer.Add(designCriteria);
            
            // For the extents copy, spin editors also lose their buttons and borders so they print
            // as plain values.
            wallConcreteExtents concreteExtents = new wallConcreteExtents() { ViewModel = wallExtents.ViewModel };

            foreach (var elem in InterfaceHelpers.GetLogicalChildren(concreteExtents, true))
            {
                if (elem is System.Windows.Controls.Button)
                {
                    elem.Visibility = Visibility.Hidden;
                }
                else if (elem is DevExpress.Xpf.Editors.SpinEdit) 
                {
                    (elem as DevExpress.Xpf.Editors.SpinEdit).AllowDefaultButton = false;
                    (elem as DevExpress.Xpf.Editors.SpinEdit).ShowBorder = false;
                }
            }

            printContainer.Add(concreteExtents);

            wallModel model = new wallModel() { ViewModel = structuralModel.ViewModel };

            foreach (var elem in InterfaceHelpers.GetLogicalChildren(model, true))
            {
                if (elem is System.Windows.Controls.Button)
                {
                    elem.Visibility = Visibility.Hidden;
                }
            }

            printContainer.Add(model);

            wallReinforcement reinforcementView = new wallReinforcement() { ViewModel = reinforcement.ViewModel };

            foreach (var elem in InterfaceHelpers.GetLogicalChildren(reinforcementView, true))
            {
                if (elem is System.Windows.Controls.Button)
                {
                    elem.Visibility = Visibility.Hidden;
                }
            }

            printContainer.Add(reinforcementView);

            // The results copy is filled from the project directly rather than sharing a view
            // model.
            wallResults results = new wallResults();
            results.Update(ViewModel.Project);
            printContainer.Add(results);

            // Before an analysis there are no results to summarise, so the blank summary the tab
            // shows stands in its slot.
            if (ViewModel.PerformanceViewModel == null)
                printContainer.Add(new PerformanceSummary() { Margin = new Thickness(0) });
            else
            {
                // A separate view model is built with PrintInBW set, so the summary shown on
                // screen keeps its own settings.
                var psViewModel = new PerformanceSummaryViewModel();
                psViewModel.SetProject(ViewModel.Project);
                psViewModel.PrintInBW = true;

                printContainer.Add(new PerformanceSummary() { ViewModel = psViewModel, Margin = new Thickness(0) });
            }

            printContainer.Add(new wallDesignSummary() { ViewModel = designSummary.ViewModel, Margin = new Thickness(0) });

            // Each control takes the container's resources and gets a full measure, arrange and
            // template pass with unlimited size, so it has a layout before it joins the container.
            foreach (UserControl userControl in printContainer)
            {
                userControl.Resources = printContent.Resources;
                userControl.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                userControl.Arrange(new Rect(userControl.DesiredSize));
                userControl.ApplyTemplate();

                printContent.Children.Add(userControl);
            }
            
            // A second layout pass over the whole container, followed by an extra pass for each
            // DataGrid.
            printContent.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
            printContent.Arrange(new Rect(printContent.DesiredSize));
            printContent.UpdateLayout();

            foreach (var child in InterfaceHelpers.GetChildren(printContent, true))
            {
                if (child is DataGrid)
                {
                    child.UpdateLayout();
                }
            }
            // Gathers each page's top nodes and their logical descendants, in the same page order
            // as UpdateDocumentOutline, so NavigationVisibilityState keys index the same nodes
            // here.
            List<TreeViewItem> navigationNodes = new List<TreeViewItem>();

            foreach (TreeViewItem node in designCriteria.NavigationNodes())
            {
                navigationNodes.Add(node);
                foreach (UIElement element in InterfaceHelpers.GetLogicalChildren(node, true))
                {
                    navigationNodes.Add(element as TreeViewItem);
                }
            }

            foreach (TreeViewItem node in concreteExtents.NavigationNodes())
            {
                navigationNodes.Add(node);
                foreach (UIElement element in InterfaceHelpers.GetLogicalChildren(node, true))
                {
                    navigationNodes.Add(element as TreeViewItem);
                }
            }

            foreach (TreeViewItem node in model.NavigationNodes())
            {
                navigationNodes.Add(node);
                foreach (UIElement element in InterfaceHelpers.GetLogicalChildren(node, true))
                {
                    navigationNodes.Add(element as TreeViewItem);
                }
            }

            foreach (TreeViewItem node in reinforcementView.NavigationNodes())
            {
                navigationNodes.Add(node);
                foreach (UIElement element in InterfaceHelpers.GetLogicalChildren(node, true))
                {
                    navigationNodes.Add(element as TreeViewItem);
                }
            }

            foreach (TreeViewItem node in results.NavigationNodes())
            {
                navigationNodes.Add(node);
                foreach (UIElement element in InterfaceHelpers.GetLogicalChildren(node, true))
                {
                    navigationNodes.Add(element as TreeViewItem);
                }
            }

            // Keys are positions in navigationNodes. A false value collapses the element the node
            // points at, and true makes it visible again.
            foreach (var pair in ViewModel.Project.NavigationVisibilityState)
            {
                if(pair.Value == false)
                {
                    (navigationNodes[pair.Key].DataContext as NavigationNode).Element.Visibility = Visibility.Collapsed;
                }
                else
                {
                    (navigationNodes[pair.Key].DataContext as NavigationNode).Element.Visibility = Visibility.Visible;
                }
            }

            // Pages are removed from the highest index down, so each index still points at its
            // original page. Example: unchecking Reinforcement and Summary Sketch removes 6 then
            // 3, leaving criteria, extents, model, results and performance.
            if(printSelection.SummarySketch == false)
            {
                printContent.Children.RemoveAt(6);
            }
            if(printSelection.PerformanceSummary == false)
            {
                printContent.Children.RemoveAt(5);
            }
            if (printSelection.AnalysisResults == false)
            {
                printContent.Children.RemoveAt(4);
            }
            if (printSelection.Reinforcement == false)
            {
                printContent.Children.RemoveAt(3);
            }
            if (printSelection.StructuralModel == false)
            {
                printContent.Children.RemoveAt(2);
            }
            if (printSelection.ConcreteExtents == false)
            {
                printContent.Children.RemoveAt(1);
            }
            if (printSelection.DesignCriteria == false)
            {
                printContent.Children.RemoveAt(0);
            }

            printContent.UpdateLayout();

            return printContent;
        }

        #endregion // Print Content

        /// <summary>
        /// Selects the tab that owns the clicked outline entry, then scrolls that tab to the
        /// entry's element. The scroll target is the element's top within the page's StackPanel,
        /// plus 24, times the page's zoom.
        /// </summary>
        private void contentBorder_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NavigationNode nodeData = (UIHelpers.TryFindParent<TreeViewItem>(sender as UIElement)).DataContext as NavigationNode;

            if (nodeData._ElementTab != null)
            {
                TabItem tab = nodeData._ElementTab;
                tab.IsSelected = true;
            }

            ScrollViewer scrollViewer = nodeData._ElementTab?.Content as ScrollViewer;

            if (scrollViewer != null)
            {
                // The position is measured against the page's StackPanel in unscaled units, so the
                // zoom is applied afterwards.
                GeneralTransform position = nodeData.Element.TransformToVisual(((scrollViewer.Content as Border).Child as UserControl).Content as StackPanel);
                Transform transform = (scrollViewer.Content as Border).LayoutTransform;
                double scale = 1;
                if (transform is ScaleTransform)
                {
                    scale = (transform as ScaleTransform).ScaleX;
                }

                System.Windows.Point p = position.Transform(new System.Windows.Point(0, 0));

                // Example: element at Y 400 with a 1.5 zoom scrolls to (400 + 24) × 1.5 = 636.
                scrollViewer.ScrollToVerticalOffset((p.Y + 24) * scale);
            }
        }

        /// <summary>
        /// Same selection and scroll as contentBorder_PreviewMouseLeftButtonDown, with a 58-unit
        /// lead. Any failure while locating the element leaves the tab selected without scrolling.
        /// </summary>
        private void TreeViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            NavigationNode nodeData = (sender as TreeViewItem).DataContext as NavigationNode;

            if (nodeData._ElementTab != null)
            {
                nodeData._ElementTab.IsSelected = true;
            }

            ScrollViewer scrollViewer = nodeData._ElementTab?.Content as ScrollViewer;

            if (scrollViewer != null)
            {
                // TransformToVisual throws when the element and the StackPanel share no visual
                // ancestor, for example before the page has been laid out; the empty catch absorbs
                // that.
                try
                {
                    GeneralTransform position = nodeData.Element.TransformToVisual(((scrollViewer.Content as Border).Child as UserControl).Content as StackPanel);
                    Transform transform = (scrollViewer.Content as Border).LayoutTransform;
                    double scale = 1;
                    if (transform is ScaleTransform)
                    {
                        scale = (transform as ScaleTransform).ScaleX;
                    }

                    System.Windows.Point p = position.Transform(new System.Windows.Point(0, 0));

                    scrollViewer.ScrollToVerticalOffset((p.Y + 58) * scale);
                }
                catch
                {
                }
            }
        }

        private void TreeViewItem_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion // Report Calcs

        #region Functions

        /// <summary>
        /// Runs once per Create3DModel call. It clears all entities and layers, re-enables the
        /// viewport and builds the model through Modeler, which receives the Layers dictionary and
        /// this window.
        /// </summary>
        private void modelCreationTimer_Tick(object sender, EventArgs e)
        {
            if (viewportLayout1 == null) { return; }

            // Layers are cleared together with entities, so the indexes stored in Layers are only
            // valid again once Modeler has rebuilt them.
            viewportLayout1.Entities.Clear();
            viewportLayout1.Layers.Clear(null);
            viewportLayout1.IsEnabled = true;
            viewportError.Visibility = Visibility.Collapsed;



            viewportLayout1.Entities.Clear();

            try
            {
                // DoWork runs the Modeler against this viewport; Invalidate then redraws it.
                Modeler modeler = new Modeler(ViewModel, Layers, viewportLayout1, this);
                viewportLayout1.DoWork(modeler);
                viewportLayout1.Invalidate();
            }
            catch
            {
                // On any failure the error text is shown and the viewport is disabled until the
                // next rebuild re-enables it.
                viewportError.Visibility = Visibility.Visible;
                viewportLayout1.IsEnabled = false;
            }
            finally
            {
                // Disabling the timer in finally makes each tick one-shot, whether the build
                // succeeded or failed.
                modelCreationTimer.IsEnabled = false;
            }
        }

        /// <summary>
        /// The rebuild is not done here. The timer is created once, lazily, and enabled so the tick
        /// builds the model 250 ms later on the UI thread.
        /// </summary>
        private void Create3DModel()
        {
            if (modelCreationTimer == null)
            {
                modelCreationTimer = new System.Windows.Threading.DispatcherTimer();
                modelCreationTimer.Interval = new TimeSpan(0, 0, 0, 0, 250); // 250 ms
                modelCreationTimer.Tick += modelCreationTimer_Tick;
            }
            modelCreationTimer.IsEnabled = true;
        }

        System.Windows.Threading.DispatcherTimer modelCreationTimer;

        /// <summary>
        /// Builds the Eyeshot layout with an OpenGL renderer, one perspective viewport, a labelled
        /// view cube, a gradient background, the default toolbar and a context menu for bitmap
        /// export, then places it in viewPortGrid.
        /// </summary>
        private void CreateEyeshotViewport()
        {
            ViewportLayout viewportLayout = new ViewportLayout();
            viewportLayout.Renderer = rendererType.OpenGL;
            viewportLayout.CreateControl();
            viewportLayout.ContextMenu = new System.Windows.Controls.ContextMenu();

            System.Windows.Controls.MenuItem exportToBitmapMenuItem = new System.Windows.Controls.MenuItem();
            exportToBitmapMenuItem.Click += new RoutedEventHandler(ExportToBitmap_Click);
            exportToBitmapMenuItem.Header = "Export view to bitmap";

            viewportLayout.ContextMenu.Items.Add(exportToBitmapMenuItem);

            Viewport viewport = new Viewport();
            viewport.Camera.ProjectionMode = devDept.Graphics.projectionType.Perspective;

            // The cube's back face is labelled INTERIOR and its front face EXTERIOR.
            viewport.ViewCubeIcon = new ViewCubeIcon();
            viewport.ViewCubeIcon.BackText = "INTERIOR";
            viewport.ViewCubeIcon.FrontText = "EXTERIOR";
            viewport.ViewCubeIcon.Lighting = false;

            // Cubic gradient from TopColor to BottomColor, passing through white at the halfway
            // point.
            viewport.Background = new devDept.Graphics.BackgroundSettings();
            viewport.Background.IntermediateColor = System.Windows.Media.Brushes.White;
            viewport.Background.IntermediateColorPosition = 0.5;
            viewport.Background.StyleMode = devDept.Graphics.backgroundStyleType.CubicGradient;
            viewport.Background.TopColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#66A3D2");
            viewport.Background.BottomColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#F5F5F5");

            viewportLayout.Viewports.Add(viewport);

            // Creates a default toolbar
            devDept.Eyeshot.ToolBar toolBar = devDept.Eyeshot.ToolBar.GetDefaultToolBar();
            viewport.ToolBars.Add(toolBar);
            viewport.UpdateViewportLayout();

            // Any failure from here on leaves viewportLayout1 null, which the null checks
            // elsewhere treat as having no 3D view.
            try
            {
                viewPortGrid.Children.Add(viewportLayout);
                viewportLayout.Unlock("YOUR-EYESHOT-LICENSE-KEY");
                viewportLayout.AskForHardwareAcceleration = false;
                viewportLayout.UseShaders = false;
                preRenderedViewport = viewportLayout;
                viewportLayout1 = viewportLayout;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Scales every scrollable page in both tab controls by the same factor, so that the
        /// selected page's content fits the viewer width less 20. A content width under 816 is
        /// treated as 816.
        /// </summary>
        public void FitWidth()
        {
            // The 3D view's tab holds no page to fit.
            if (!(tabControl1.SelectedContent is ScrollViewer)) { return; }

            // Example: a 1000-wide viewer with 700-wide content gives 980 / 816 ≈ 1.20.
            double availableWidth = (tabControl1.SelectedContent as ScrollViewer).ActualWidth - 20;
            double contentWidth = ((tabControl1.SelectedContent as ScrollViewer).Content as FrameworkElement).ActualWidth;
            contentWidth = Math.Max(contentWidth, 816);
            double scale = availableWidth / contentWidth;

            // Tabs whose content is not a ScrollViewer, such as the 3D view, are left unscaled.
            foreach (TabItem item in tabControl1.Items)
            {
                ScaleTransform transform = new ScaleTransform(scale, scale);
                if (item.Content is ScrollViewer)
                {
                    ((item.Content as ScrollViewer).Content as FrameworkElement).LayoutTransform = transform;
                }
            }

            foreach (TabItem item in tabControl2.Items)
            {
                ScaleTransform transform = new ScaleTransform(scale, scale);
                if (item.Content is ScrollViewer)
                {
                    ((item.Content as ScrollViewer).Content as FrameworkElement).LayoutTransform = transform;
                }
            }
        }

        /// <summary>
        /// Yields the visual children of parent lazily, each followed by all its descendants from
        /// InterfaceHelpers.GetChildren when recurse is true. A null parent yields nothing.
        /// </summary>
        public IEnumerable<UIElement> GetAllChildren(UIElement parent, bool recurse)
        {
            if (parent == null) { yield break; }

            if (parent is DataGrid)
            {
                Debugger.Break();
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                UIElement child = VisualTreeHelper.GetChild(parent, i) as UIElement;
                if (child == null) { continue; }

                yield return child;

                if (recurse)
                {
                    foreach (UIElement grandChild in InterfaceHelpers.GetChildren(child, true))
                    {
                        yield return grandChild;
                    }
                }
            }
        }

        /// <summary>
        /// Treats an element as visible when it is shown and its top-left or bottom-right corner,
        /// mapped into the container, lies inside the container.
        /// </summary>
        private bool IsUserVisible(FrameworkElement element, FrameworkElement container)
        {
            if (element.IsVisible == false) { return false; }

            Rect bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            Rect rect = new Rect(0, 0, container.ActualWidth, container.ActualHeight);
            // Example: a 600-high container and an element from Y 550 to 650 counts as visible
            // through its top-left corner. An element running from above the top to below the
            // bottom has neither corner inside and returns false.
            return rect.Contains(bounds.TopLeft) || rect.Contains(bounds.BottomRight);
        }

        #endregion

        #region Viewport Events

        /// <summary>
        /// Saves the current 3D view as a BMP file chosen by the user. Cancelling the dialog does
        /// nothing.
        /// </summary>
        private void ExportToBitmap_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "Bitmap (.bmp)|*.bmp";
            bool? bResult = saveFileDialog1.ShowDialog();
            if (bResult == true)
            {
                viewportLayout1.RenderToBitmap(3).Save(saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
            }
        }

        #endregion

        #region TestGraphs

        /// <summary>
        /// Draws one sine period on the given canvas: x runs from 0 to 360 with ticks every 45 and
        /// 90, y from -1 to 1, with the axis labels hidden.
        /// </summary>
        private void TestGraphs(Canvas graphTest)
        {
            Graph graph = new Graph();

            graph.xAxis.MinorUnits = 45;
            graph.xAxis.MajorUnits = 90;
            graph.xAxis.MaxValue = 360;
            graph.xAxis.MinValue = 0;
            graph.xAxis.AxisLocation = AxisLocations.UserDefined;
            graph.xAxis.LabelPosition = LabelPositions.Low;
            graph.xAxis.ManualAxisLocation = 0;
            graph.xAxis.StringFormatCode = "0.0";
            graph.xAxis.LabelProperties.Visible = false;

            graph.yAxis.MinorUnits = 0.25;
            graph.yAxis.MajorUnits = 0.5;
            graph.yAxis.MaxValue = 1;
            graph.yAxis.MinValue = -1;
            graph.yAxis.AxisLocation = AxisLocations.Minimum;
            graph.yAxis.LabelProperties.Visible = false;

            BaseSeries series = new BaseSeries();

            // 360 / 40 is integer division and gives 9. The 41 samples run from 0 to 360 degrees
            // in steps of 9, so both ends of the period are included.
            double increment = 360 / (40);
            double angle = 0;

            int i = 0;
            while (i < 41)
            {
                double value = Math.Sin((angle / 180) * Math.PI);
                series.Data.Add(new Point2D(angle, value));

                angle += increment;

                i++;
            }

            graph.Data.Add(series);



            graph.DrawOnCanvas(ref graphTest); 
        }

        #endregion // TestGraphs

        #region Calculation Events

        /// <summary>
        /// Writes the project's exported results text to the chosen file. Any exception, from
        /// ExportResults or from writing, ends in a single "Unable to export results." message.
        /// </summary>
        private void resultsExport_Click(object sender, ItemClickEventArgs e)
        {
            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = "Text File (.txt)|*.txt";
            bool? bResult = saveFileDialog1.ShowDialog();
            if (bResult == true)
            {
                try
                {
                    string output = ViewModel.Project.ExportResults(saveFileDialog1.FileName);
                    // FileMode.Create replaces an existing file of the same name.
                    FileStream fs = new FileStream(saveFileDialog1.FileName, FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.Write(output);

                    sw.Close();
                }
                catch
                {
                    MessageBox.Show("Unable to export results.");
                }
            }
        }

        #endregion

        #region Bars

        /// <summary>
        /// Moves keyboard focus to the next element and back before a bar item handles the click.
        /// The focused editor therefore runs its LostFocus and GotFocus handlers, including the
        /// Dirty ones, first.
        /// </summary>
        private void BarContainerControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = Keyboard.FocusedElement as FrameworkElement;
            if (element != null)
            {
                element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                element.Focus();
            }
        }

        #endregion // Bars

        #region Window Events

        /// <summary>
        /// Keeps the viewport 10 units smaller than its grid in each direction.
        /// </summary>
        private void Grid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (viewportLayout1 == null) { return; }

            (viewportLayout1 as FrameworkElement).Width = viewPortGrid.ActualWidth - 10;
            (viewportLayout1 as FrameworkElement).Height = viewPortGrid.ActualHeight - 10;
        }

        /// <summary>
        /// A new Project schedules a 3D rebuild through RedrawReportImages. "Initialized" sets an
        /// isometric view and zooms to fit, but only once the viewport is loaded.
        /// </summary>
        void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Project")
            {
                RedrawReportImages();
                CreateReport(ViewModel.Project);
            }
            if (e.PropertyName == "Initialized")
            {
                if (viewportLayout1 != null)
                {
                    if (viewportLayout1.IsLoaded == true)
                    {
                        viewportLayout1.SetView(viewType.Isometric);
                        viewportLayout1.ZoomFit();
                    }
                }
            }
        }

        #endregion

        #region FolderNavigation Events

        /// <summary>
        /// Ctrl plus the wheel zooms every scrollable page in steps of 0.10. The zoom read from the
        /// first tab is the current scale for all pages, and each page's scroll offset is scaled
        /// with it.
        /// </summary>
        private void zoomContent_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            // The first tab is given a 1:1 ScaleTransform when it has none yet, so the read below
            // always finds one.
            var ScaleItem = (((tabControl1.Items[0] as TabItem).Content as ScrollViewer).Content as FrameworkElement).LayoutTransform as System.Windows.Media.ScaleTransform;
            if (ScaleItem == null)
            {
                (((tabControl1.Items[0] as TabItem).Content as ScrollViewer).Content as FrameworkElement).SetValue(System.Windows.Controls.Grid.LayoutTransformProperty, new System.Windows.Media.ScaleTransform(1, 1));
            }
            double scale = (((((((tabControl1.Items[0] as TabItem).Content as ScrollViewer).Content as FrameworkElement).LayoutTransform) as System.Windows.Media.ScaleTransform).ScaleX));

            

            // Offsets are saved before the Ctrl check. Without Ctrl the handler returns and
            // nothing changes.
            var offsets = new List<double>();
            foreach (TabItem item in tabControl1.Items)
            {
                if (item.Content is ScrollViewer)
                {
                    offsets.Add(((item.Content as ScrollViewer).VerticalOffset));
                }
            }

            var offsets2 = new List<double>();
            foreach (TabItem item in tabControl2.Items)
            {
                if (item.Content is ScrollViewer)
                {
                    offsets2.Add(((item.Content as ScrollViewer).VerticalOffset));
                }
            }
            double oldScale = scale;

            // The test is for exactly Control, so Ctrl+Shift with the wheel does not zoom.
            if (System.Windows.Input.Keyboard.Modifiers != ModifierKeys.Control) { return; }

            if (e.Delta > 0)
            {
                scale += 0.10;
            }
            else
            {
                scale -= 0.10;
            }

            int i = 0;
            int index = 0;
            while (index < offsets.Count)
            {
                ScrollViewer scroller = (tabControl1.Items[i] as TabItem).Content as ScrollViewer;
                // In the first tab control, items that are not ScrollViewers are skipped, so the
                // saved offsets stay paired with the scroll viewers they came from.
                while (scroller == null && i < tabControl1.Items.Count)
                {
                    i++;
                    scroller = (tabControl1.Items[i] as TabItem).Content as ScrollViewer;
                }
                if (scroller != null)
                {
                    (scroller.Content as FrameworkElement).LayoutTransform = new System.Windows.Media.ScaleTransform(scale, scale);

                    // Example: offset 500 at scale 1.0, wheel up to 1.1, scrolls to 500 × 1.1 /
                    // 1.0 = 550, keeping the same content near the top.
                    scroller.ScrollToVerticalOffset((offsets[index] * scale / oldScale));
                }
                i++;
                index++;
            }


            i = 0;
            index = 0;
            // The second tab control pairs items and saved offsets by the same position, without
            // skipping.
            while (index < offsets2.Count)
            {
                ScrollViewer scroller = (tabControl2.Items[i] as TabItem).Content as ScrollViewer;
                if (scroller != null)
                {
                    (scroller.Content as FrameworkElement).LayoutTransform = new System.Windows.Media.ScaleTransform(scale, scale);

                    scroller.ScrollToVerticalOffset((offsets2[index] * scale / oldScale));
                }

                i++;
                index++;
            }
        }

        private void tabControl_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        #endregion

        #region Load Functions

        /// <summary>
        /// With no project, nothing is scheduled. Otherwise the 3D rebuild is queued on the model
        /// timer.
        /// </summary>
        public void RedrawReportImages()
        {
            if (ViewModel.Project == null) { return; }

            Create3DModel();


        }

        #endregion

        #region analysisResultsPageTurn

        /// <summary>
        /// Keeps the results scroll position while it is still within range. If the content has
        /// shrunk below the offset, it goes back to the top.
        /// </summary>
        private void tabResults_GotFocus(object sender, RoutedEventArgs e)
        {
            if (scrollResults.VerticalOffset <= scrollResults.ScrollableHeight)
            {
                scrollResults.ScrollToVerticalOffset(scrollResults.VerticalOffset);
            }
            else
            {
                scrollResults.ScrollToVerticalOffset(0);
            }
        }
        #endregion // analysisResultsPageTurn

        #region Checked Functions

        /// <summary>
        /// Both this handler and the bar handler below start the same analysis on the view model.
        /// </summary>
        private void RunAnalysis_Click(object sender, RoutedEventArgs e)
        {
            ViewModel.RunAnalysis();
        }

        private void runAnalysis_Click(object sender, ItemClickEventArgs e)
        {
            ViewModel.RunAnalysis();
        }

        /// <summary>
        /// Refreshes the current results page from the project, rebuilds the outline so its Results
        /// nodes match, and sets the arrow cursor.
        /// </summary>
        public void UpdateAnalysisResults()
        {
            analysisResults.Update(ViewModel.Project);
            
            UpdateDocumentOutline();
            Mouse.SetCursor(Cursors.Arrow);
        }

        public void CreateReport(CompressionProject project)
        {
        }

        #endregion // Checked Functions

        #region Split I/O

        /// <summary>
        /// Toggles the split view. When tabControl2 is collapsed, the five output tabs move from
        /// the first control to the second, which takes a star-sized column. Otherwise they return
        /// to the first control and the column shrinks to Auto.
        /// </summary>
        private void SplitIO_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            bool visible = tabControl2.Visibility == Visibility.Collapsed;

            if (visible == true)
            {
                tabControl1.Items.Remove(tabResults);
                tabControl1.Items.Remove(tabSummary);
                tabControl1.Items.Remove(tabOutputSpacing);
                tabControl1.Items.Remove(tabPerformance);
                tabControl1.Items.Remove(tab3dview);

                tabControl2.Items.Add(tabResults);
                tabControl2.Items.Add(tabSummary);
                tabControl2.Items.Add(tabPerformance);
                tabControl2.Items.Add(tabOutputSpacing);
                tabControl2.Items.Add(tab3dview);

                // A star width lets the second pane take the remaining space; Auto lets it
                // collapse once it is hidden.
                gridCol2.Width = new GridLength(1.0, GridUnitType.Star);
                tabControl2.Visibility = Visibility.Visible;
            }
            else
            {
                tabControl2.Visibility = Visibility.Collapsed;

                tabControl2.Items.Remove(tabResults);
                tabControl2.Items.Remove(tabSummary);
                tabControl2.Items.Remove(tabOutputSpacing);
                tabControl2.Items.Remove(tabPerformance);
                tabControl2.Items.Remove(tab3dview);

                tabControl1.Items.Add(tabResults);
                tabControl1.Items.Add(tabSummary);
                tabControl1.Items.Add(tabPerformance);
                tabControl1.Items.Add(tabOutputSpacing);
                tabControl1.Items.Add(tab3dview);

                gridCol2.Width = GridLength.Auto;
            }

            // The viewport is taken out of viewPortGrid and added back after its tab has moved.
            if (viewportLayout1 != null)
            {
                viewPortGrid.Children.Clear();
                viewPortGrid.Children.Add(viewportLayout1);
            }
        }

        /// <summary>
        /// Shows or hides the outline pane on each click.
        /// </summary>
        private void ShowNavigation_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            if (documentNavigation.Visibility == Visibility.Collapsed)
            {
                documentNavigation.Visibility = Visibility.Visible;
            }
            else
            {
                documentNavigation.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region Progress Bar

        /// <summary>
        /// Clicking the progress bar queues another 3D rebuild, but only if a rebuild has been
        /// scheduled at least once before.
        /// </summary>
        private void progressBar_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (modelCreationTimer != null) { modelCreationTimer.IsEnabled = true; }

        }

        private void progressBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) { }
        
        #endregion

        /// <summary>
        /// Always throws an Exception with the message "Test", so it reaches whatever handles
        /// unhandled exceptions in the application.
        /// </summary>
        void btnTest_Click(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            throw new Exception("Test");
        }

    }
}
