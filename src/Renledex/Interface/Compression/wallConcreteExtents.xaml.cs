/*
 * Hosts the wall concrete-extents panels and redraws their front, side and voids canvases when the
 * view model reports a change whose name matches each canvas's property list. After any redraw it
 * calls Project.Member.UpdateCG, then re-raises the change as "ViewModel.<name>" to its own
 * listeners. Assigning ViewModel through the dependency property moves the change subscription
 * from the old model to the new one. Edit and focus events go to delegates handed in by
 * SetDirtyEvents. List, checkbox and grid handlers keep each entity's Selected flag in step with
 * the UI.
 */
using CallaDor;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Renledex.Core.Project;
using DevExpress.Xpf.Grid;
using Renledex.Interface.Compression;
using Renledex.Core.Entity;
using Renledex.Core.Voids;


namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for wallConcreteExtents.xaml
    /// </summary>
    public partial class wallConcreteExtents : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Callbacks supplied by SetDirtyEvents; the Dirty_* handlers forward to them only when
        /// they are set, so events raised earlier are dropped.
        /// </summary>
        private Action<object, DevExpress.Xpf.Editors.EditValueChangedEventArgs> MainWindowDirty_Changed;
        private Action<object, RoutedEventArgs> MainWindowDirty_GotFocus;
        private Action<object, RoutedEventArgs> MainWindowDirty_LostFocus;
        /// <summary>
        /// Anchor for shift-click range selection. It is replaced on every checkbox click, so the
        /// next shift-click measures its range from the most recent click.
        /// </summary>
        private VoidLocation lastVoidLocSelected;

        /// <summary>
        /// The change callback wires the new view model's PropertyChanged to this control and
        /// unwires the old one's, so redrawing follows whichever model is assigned.
        /// </summary>
        public static DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel",
            typeof(wallConcreteExtentsViewModel), typeof(wallConcreteExtents),
            new PropertyMetadata(null, OnViewModelPropertyChanged));

        /// <summary>
        /// Called without a null check in AddRemove_Click, so SetDirtyEvents must run before that
        /// button can be clicked.
        /// </summary>
        private Action<bool, bool> MainWindowUpdateOutOfDate;

        public wallConcreteExtents()
        {
            InitializeComponent();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads through ViewModel, so a view model must be assigned before Project is used by the
        /// redraw and selection handlers.
        /// </summary>
        public CompressionProject Project
        {
            get { return ViewModel.Project; }
        }

        public wallConcreteExtentsViewModel ViewModel
        {
            get { return (wallConcreteExtentsViewModel)GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Each call builds one root with three children, all new items. Each child rebinds its
        /// panel's Visibility to a new node.
        /// </summary>
        public List<TreeViewItem> NavigationNodes()
        {
            List<TreeViewItem> nodes = new List<TreeViewItem>();
            TreeViewItem root = CreateTreeViewItem("Concrete Extents", concextents);
            nodes.Add(root);

            root.Items.Add(CreateTreeViewItem("General", generalExtents));
            root.Items.Add(CreateTreeViewItem("Legs and Voids", legsVoids));
            root.Items.Add(CreateTreeViewItem("Holes and Reveals", holesReveals));

            return nodes;
        }

        public void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property)); 
            }
        }

        /// <summary>
        /// Stores the owner's callbacks. Nothing here invokes them; the forwarding handlers and
        /// AddRemove_Click do.
        /// </summary>
        internal void SetDirtyEvents(Action<object, DevExpress.Xpf.Editors.EditValueChangedEventArgs> dirty_Changed, Action<object, RoutedEventArgs> dirty_GotFocus, Action<object, RoutedEventArgs> dirty_LostFocus, Action<bool, bool> updateOutOfDate)
        {
            MainWindowDirty_Changed = dirty_Changed;
            MainWindowDirty_GotFocus = dirty_GotFocus;
            MainWindowDirty_LostFocus = dirty_LostFocus;
            MainWindowUpdateOutOfDate = updateOutOfDate;
        }

        /// <summary>
        /// The instance is recovered from the dependency object so the static callback can reach
        /// the per-control subscription logic.
        /// </summary>
        private static void OnViewModelPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            (source as wallConcreteExtents).UpdateViewModel(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// Tells the owner, through the stored delegate, that results are out of date; both flags
        /// are passed as false.
        /// </summary>
        private void AddRemove_Click(object sender, RoutedEventArgs e)
        {
            MainWindowUpdateOutOfDate(false, false);
        }

        /// <summary>
        /// Handles shift-click range selection over Project.Member.VoidLocations. Example: anchor
        /// at index 2 and click at 5 selects items 2 to 5; anchor 5 and click 2 walks 5 down to 2.
        /// Marking the event handled keeps the checkbox from toggling itself after the range is
        /// set.
        /// </summary>
        private void CheckBoxVoidLoc_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var clickedVoidLoc = (VoidLocation)(sender as CheckBox).DataContext;

            // Without Shift, or with no earlier click, the event stays unhandled and the checkbox
            // toggles normally; only the anchor moves.
            if (Keyboard.Modifiers == ModifierKeys.Shift && lastVoidLocSelected != null)
            {
                int index = Project.Member.VoidLocations.IndexOf(lastVoidLocSelected);
                int clickedIndex = Project.Member.VoidLocations.IndexOf(clickedVoidLoc);

                int m_Start, m_End, i;
                // An anchor no longer in the list gives -1 and fails both branches, as does
                // clicking the anchor itself (equal indexes), so no range is applied.
                if (index >= 0 && index < clickedIndex)
                {
                    m_Start = index;
                    m_End = clickedIndex;
                    for (i = m_Start; i < m_End + 1; i++ ) 
                    {
                        Project.Member.VoidLocations[i].Selected = true;
                        e.Handled = true;
                    }
                } 
                else if (index > clickedIndex)
                {
                    // Walks downward from the anchor so the clicked item, which lies earlier in
                    // the list, is the last one reached.
                    for (i = index; i >= clickedIndex; i--)
                    {
                        Project.Member.VoidLocations[i].Selected = true;
                        e.Handled = true;
                    }
                }
            }

            lastVoidLocSelected = clickedVoidLoc;
        }

        /// <summary>
        /// Wraps a label and panel in a NavigationNode held as the item's DataContext. The panel's
        /// Visibility is bound one way to the node's Visible flag, so toggling the node shows or
        /// hides the panel.
        /// </summary>
        private TreeViewItem CreateTreeViewItem(string label, StackPanel element)
        {
            var nn = new TreeViewItem();

            NavigationNode node = new NavigationNode() { Label = label, Element = element };
            // BooleanToVisibilityConverter maps false to Collapsed, so a hidden panel also gives
            // up its layout space.
            Binding vis = new Binding() { Path = new PropertyPath("Visible"), Source = node };
            vis.Converter = new BooleanToVisibilityConverter();
            vis.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(node.Element, StackPanel.VisibilityProperty, vis);
            node.NavigationType = NavigationTypes.Static;
            // The enclosing TabItem is looked up from this control's current visual parents, so
            // the result depends on where the control sits when the nodes are built.
            node._ElementTab = Renledex.Core.UIHelpers.TryFindParent<TabItem>(this);
            nn.DataContext = node;
            return nn;
        }

        private void cvsExtentsFrontDrawing_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RedrawFront();
        }

        private void cvsExtentsSideDrawing_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RedrawSide();
        }

        private void cvsVoidsDrawing_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            RedrawVoids();
        }

        /// <summary>
        /// Return on an editable grid starts editing the current cell and swallows the key.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DataGrid testGrid = sender as DataGrid;
            DataGridCell currentCell;
            if (testGrid != null && !testGrid.IsReadOnly && e.Key == Key.Return){
                if (testGrid.SelectedCells.Count != 0){
                    currentCell = Renledex.Core.UIHelpers.TryFindParent<DataGridCell>(e.OriginalSource as FrameworkElement);
                    // If the focused cell is already editing, the key is left unhandled so the
                    // grid's own Return handling acts on the edit.
                    if (currentCell != null && currentCell.IsEditing){
                        return;
                    }
                }
                testGrid.BeginEdit();
                e.Handled = true;
            }
        }

        private void Dirty_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            if (MainWindowDirty_Changed != null)
            {
                MainWindowDirty_Changed(sender, e);
            }
        }

        private void Dirty_GotFocus(object sender, RoutedEventArgs e)
        {
            if (MainWindowDirty_GotFocus != null)
            {
                MainWindowDirty_GotFocus(sender, e);
            }
        }

        private void Dirty_LostFocus(object sender, RoutedEventArgs e)
        {
            if (MainWindowDirty_LostFocus != null)
            {
                MainWindowDirty_LostFocus(sender, e);
            }
        }

        /// <summary>
        /// Mirrors list selection into each entity's Selected flag. Removals are applied before
        /// additions, so an item reported in both ends up selected.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (StaticEntity item in e.RemovedItems)
                    item.Selected = false;

            foreach (StaticEntity item in e.AddedItems)
                    item.Selected = true;           
        }

        /// <summary>
        /// Focusing an item inside a ListBox selects its entity and adds it to the box's
        /// SelectedItems, which also raises SelectionChanged and sets the same flag again.
        /// </summary>
        private void ListItem_GotFocus(object sender, RoutedEventArgs e)
        {
            var el = sender as FrameworkElement;
            if (el != null)
            {
                var parentListBox = Renledex.Core.UIHelpers.TryFindParent<ListBox>(el);
                if (parentListBox != null)
                {
                    (el.DataContext as StaticEntity).Selected = true;
                    parentListBox.SelectedItems.Add(el.DataContext);
                    return;
                }
            }
        }

        /// <summary>
        /// The reverse of ListItem_GotFocus: leaving an item clears its flag and removes it from
        /// the parent box's selection.
        /// </summary>
        private void ListItem_LostFocus(object sender, RoutedEventArgs e)
        {
            var el = sender as FrameworkElement;
            if (el != null)
            {
                var parentListBox = Renledex.Core.UIHelpers.TryFindParent<ListBox>(el);
                if (parentListBox != null)
                {
                    (el.DataContext as StaticEntity).Selected = false;
                    parentListBox.SelectedItems.Remove(el.DataContext);
                    return;
                }
            }
        }

        /// <summary>
        /// Clears the canvas and then draws the front view. DrawExtentsFront takes the canvas by
        /// ref together with the project.
        /// </summary>
        private void RedrawFront()
        {
            cvsExtentsFrontDrawing.Children.Clear();
            // Height is the canvas's explicit height, NaN when unset, and NaN fails the test. So
            // drawing happens only for a canvas given a positive height.
            if (cvsExtentsFrontDrawing != null && cvsExtentsFrontDrawing.Height > 0)
            {
                CompressionDrawings.DrawExtentsFront(ref cvsExtentsFrontDrawing, ViewModel.Project);
            }
        }

        /// <summary>
        /// Returns true when the changed property affects the front view. Only the third
        /// dot-separated segment is tested. Example: "A.B.Height" gives "Height" and returns true;
        /// "A.B" has two segments and always returns true.
        /// </summary>
        bool RedrawFrontProperty(string propertyName)
        {
            var split = propertyName.Split('.');

            // Names with at most two segments count as a broad change and redraw. An empty third
            // segment, as in "A.B.", also matches.
            if (split.Count() <= 2 ||
                   (split[2] == "BottomEndBlock" ||
                    split[2] == "BottomEndBlock" ||
                    split[2] == "TopEndBlock" ||
                    split[2] == "Legs" ||
                    split[2] == "Holes" ||
                    split[2] == "Height" ||
                    split[2] == "PanelWidth" ||
                    split[2] == "Reveals" ||
                    split[2] == "TopInForm" ||
                    split[2] == ""))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void RedrawSide()
        {
            cvsExtentsSideDrawing.Children.Clear();
            if (cvsExtentsSideDrawing != null && cvsExtentsSideDrawing.Height > 0)
            {
                CompressionDrawings.DrawExtentsSide(ref cvsExtentsSideDrawing, ViewModel.Project);
            }
        }

        /// <summary>
        /// Same test as RedrawFrontProperty with the side view's list, which adds the wythe and
        /// thickness properties and leaves out PanelWidth.
        /// </summary>
        bool RedrawSideProperty(string propertyName)
        {
            var split = propertyName.Split('.');

            if (split.Count() <= 2 ||
                   (split[2] == "BottomEndBlock" ||
                    split[2] == "BottomEndBlock" ||
                    split[2] == "TopEndBlock" ||
                    split[2] == "Legs" ||
                    split[2] == "Holes" ||
                    split[2] == "NoOfWythes" ||
                    split[2] == "Height" ||
                    split[2] == "Thickness" ||
                    split[2] == "InsulationThickness" ||
                    split[2] == "InteriorWytheThickness" ||
                    split[2] == "ExteriorWytheThickness" ||
                    split[2] == "Reveals" ||
                    split[2] == "TopInForm" ||
                    split[2] == ""))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void RedrawVoids()
        {
            cvsVoidsDrawing.Children.Clear();
            if (cvsVoidsDrawing != null && cvsVoidsDrawing.Height > 0)
            {
                CompressionDrawings.DrawVoids(ref cvsVoidsDrawing, ViewModel.Project);
            }
        }

        /// <summary>
        /// Voids list: legs, the wythe and thickness values, TopInForm, PanelWidth and
        /// VoidLocations. End blocks, holes and reveals do not redraw voids.
        /// </summary>
        private bool RedrawVoidsProperty(string propertyName)
        {
            var split = propertyName.Split('.');

            if (split.Count() <= 2 ||
                   (split[2] == "Legs" ||
                    split[2] == "NoOfWythes" ||
                    split[2] == "Thickness" ||
                    split[2] == "InsulationThickness" ||
                    split[2] == "InteriorWytheThickness" ||
                    split[2] == "TopInForm" ||
                    split[2] == "ExteriorWytheThickness" ||
                    split[2] == "PanelWidth" ||
                    split[2] == "VoidLocations" ||
                    split[2] == ""))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Suppresses the grid's column-header menu; other menu types still appear.
        /// </summary>
        private void TableView_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            if (e.MenuType == GridMenuType.Column)
            {
                e.Handled = true;
            }

            return;
        }

        /// <summary>
        /// Subscribes the new model before unsubscribing the old one. The dependency property calls
        /// this only when the value changes, so the same instance is not both added and removed
        /// here.
        /// </summary>
        private void UpdateViewModel(object oldValue, object newValue)
        {
            if (newValue != null)
            {
                (newValue as wallConcreteExtentsViewModel).PropertyChanged += wallConcreteExtents_PropertyChanged;
            }

            if (oldValue != null)
            {
                (oldValue as wallConcreteExtentsViewModel).PropertyChanged -= wallConcreteExtents_PropertyChanged;
            }

            // Lets bindings that watch this control's ViewModel property re-evaluate after a swap.
            NotifyPropertyChanged("ViewModel");
        }

        /// <summary>
        /// A single change can redraw up to all three canvases, since each test is checked on its
        /// own.
        /// </summary>
        private void wallConcreteExtents_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool redraw = false;
                        
            if (RedrawVoidsProperty(e.PropertyName))
            {
                redraw = true;
                RedrawVoids();
            }
            if (RedrawFrontProperty(e.PropertyName))
            {
                redraw = true;
                RedrawFront();
            }
            if (RedrawSideProperty(e.PropertyName))
            {
                redraw = true;
                RedrawSide();
            }

            // UpdateCG runs only when at least one canvas was redrawn, after the drawing calls.
            if (redraw)
            {
                Project.Member.UpdateCG();
            }

            // Prefixing with "ViewModel." turns the model's name into a path relative to this
            // control for its own subscribers.
            NotifyPropertyChanged(string.Format("ViewModel.{0}", e.PropertyName));
        }

        /// <summary>
        /// This builds a separate control that shares the given view model, and its navigation
        /// nodes point at its own panels. It draws from its canvases' size changes, so it is
        /// unsubscribed from that view model's changes and the view model does not keep it alive.
        /// </summary>
        internal static UIElement GetPrintingItems(wallConcreteExtentsViewModel viewModel, CompressionProject project, List<TreeViewItem> tvis)
        {
            // Setting ViewModel on the new control runs the change callback, which subscribes it
            // to the model's changes.
            var figs = new wallConcreteExtents();
            figs.ViewModel = viewModel;
            // This must follow the assignment above. Removing the handler first would do nothing,
            // and the callback would then add it.
            viewModel.PropertyChanged -= figs.wallConcreteExtents_PropertyChanged;
            tvis.AddRange(figs.NavigationNodes());
            return figs;
        }
    }
}
