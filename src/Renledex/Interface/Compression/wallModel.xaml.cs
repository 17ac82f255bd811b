/*
 * Drives a WPF control for a compression wall member. It builds navigation tree items that show or
 * hide its sections, redraws its drawing canvases from the view model's project, limits which grid
 * cells can be edited, keeps list selection in step with entity Selected flags, and lets
 * structural segments be reordered by dragging. Setting ViewModel subscribes
 * WallModel_PropertyChanged to it; that handler picks canvases to redraw from the changed property
 * path and raises its own PropertyChanged. SetDirtyEvents must be called to hand in the host's
 * callbacks, or the dirty handlers do nothing. rowIndex carries the drag's start row from
 * mouse-down to drop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using devDept.Eyeshot;
using System.Windows.Input;
using static Renledex.Core.Members.CompressionMember;
using DevExpress.Xpf.Grid;
using Renledex.Core;
using Renledex.Core.Entity;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Project;
using devDept.Graphics;

namespace Renledex.Interface.Compression
{
    /// <summary>
    /// Interaction logic for wallModel.xaml
    /// </summary>
    public partial class wallModel : UserControl
    {
        /// <summary>
        /// Row under the pointer when a drag started in the panels grid, used by DataGrid_Drop as
        /// the source index of the move; -1 means no valid start row.
        /// </summary>
        int rowIndex = -1;

        public wallModel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Raised with "ViewModel" when the view model is replaced and with "ViewModel." plus the
        /// property name for each view model change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public wallModelViewModel ViewModel
        {
            get { return (wallModelViewModel)this.GetValue(ViewModelProperty); }
            set { this.SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// The change callback runs on every assignment, including from bindings, so the event
        /// subscription always follows the current view model.
        /// </summary>
        public static DependencyProperty ViewModelProperty =
            DependencyProperty.Register("ViewModel", typeof(wallModelViewModel), typeof(wallModel), new PropertyMetadata(null, OnViewModelPropertyChanged));

        /// <summary>
        /// Returns three top-level nodes with their children in their Items. Each node's Visible
        /// property drives its StackPanel's visibility, so toggling a node shows or hides that
        /// section.
        /// </summary>
        public List<TreeViewItem> NavigationNodes()
        {
            List<TreeViewItem> tvis = new List<TreeViewItem>();

            var structural = CreateTreeViewItem("Structural Model", this.structuralModel);
            tvis.Add(structural);
            structural.Items.Add(CreateTreeViewItem("Panel(s)", this.panels));
            structural.Items.Add(CreateTreeViewItem("Restraint(s)", this.restraints));

            var loads = CreateTreeViewItem("Loads", this.loading);
            tvis.Add(loads);
            loads.Items.Add(CreateTreeViewItem("Concentrated Loads", this.concentratedLoads));
            loads.Items.Add(CreateTreeViewItem("Horizontal Distributed Loads", this.horizontalDistributedLoads));
            loads.Items.Add(CreateTreeViewItem("Surcharge Loads", this.surchargeLoads));
            loads.Items.Add(CreateTreeViewItem("Temperature Loads", this.temperatureLoads));
            loads.Items.Add(CreateTreeViewItem("Vertical Distributed Loads", this.verticalDistributedLoads));

            var handling = CreateTreeViewItem("Stripping and Handling", this.strippingHandling);
            tvis.Add(handling);
            handling.Items.Add(CreateTreeViewItem("Stripping", this.stripping));
            handling.Items.Add(CreateTreeViewItem("Handling", this.transportation));
            handling.Items.Add(CreateTreeViewItem("Erection", this.erection));

            return tvis;
        }

        /// <summary>
        /// The binding's source is the navigation node and its target is the panel, so the panel
        /// follows the node and not the other way round. The enclosing TabItem is looked up once,
        /// at call time.
        /// </summary>
        private TreeViewItem CreateTreeViewItem(string label, StackPanel element)
        {
            var navNode = new NavigationNode();
            navNode.NavigationType = NavigationTypes.Static;
            navNode.Label = label;
            navNode.Element = element;
            navNode._ElementTab = this.TryFindParent<TabItem>();

            var item = new TreeViewItem();
            item.DataContext = navNode;

            var binding = new Binding();
            binding.Source = navNode;
            binding.Path = new PropertyPath("Visible");
            binding.Converter = new BooleanToVisibilityConverter();
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(navNode.Element, StackPanel.VisibilityProperty, binding);

            return item;
        }

        internal static UIElement GetPrintingItems(wallModelViewModel viewModel, CompressionProject project, List<TreeViewItem> tvis)
        {
            // Builds a separate instance for printing. Its navigation nodes are added to the
            // caller's list so the printed sections can be toggled the same way. The copy draws
            // from its canvases' size changes, so it is unsubscribed from the shared view model
            // again and the view model does not keep it alive.
            var wallModel = new wallModel();
            wallModel.ViewModel = viewModel;
            viewModel.PropertyChanged -= wallModel.WallModel_PropertyChanged;
            tvis.AddRange(wallModel.NavigationNodes());
            return wallModel;
        }

        /// <summary>
        /// Does nothing when no one has subscribed.
        /// </summary>
        public void NotifyPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }

        private static void OnViewModelPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on wallModel, so the source is this control type.
            var self = source as wallModel;
            self.UpdateViewModel(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// Subscribes to the new view model before dropping the old one. Either side may be null,
        /// for the first assignment or when the view model is cleared.
        /// </summary>
        private void UpdateViewModel(object oldValue, object newValue)
        {
            if (newValue != null)
                ((wallModelViewModel)newValue).PropertyChanged += WallModel_PropertyChanged;

            if (oldValue != null)
                ((wallModelViewModel)oldValue).PropertyChanged -= WallModel_PropertyChanged;

            this.NotifyPropertyChanged("ViewModel");
        }

        /// <summary>
        /// Each predicate reads the third dot-separated segment of the name. For
        /// "Project.Member.Height" that is "Height", so the model and loading canvases redraw. A
        /// name with fewer than three segments gives "", which every predicate accepts, so all
        /// canvases redraw.
        /// </summary>
        private void WallModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool redraw = this.RedrawModelProperty(e.PropertyName);
            if (redraw)
            {
                this.RedrawModel();
                this.RedrawLoading();
            }
            if (this.RedrawLoadingProperty(e.PropertyName))
                this.RedrawLoading();
            if (this.RedrawLiftLocsProperty(e.PropertyName))
                this.RedrawLiftLocs();
            if (this.RedrawDunnageLocsProperty(e.PropertyName))
                this.RedrawDunnageLocs();
            if (this.RedrawErectionLocsProperty(e.PropertyName))
                this.RedrawErectionLocs();
            this.NotifyPropertyChanged(String.Format("ViewModel.{0}", e.PropertyName));
        }

        /// <summary>
        /// Adding or removing rows tells the host that results are out of date, passing false for
        /// both flags.
        /// </summary>
        private void AddRemove_Click(object sender, RoutedEventArgs e)
        {
            MainWindowUpdateOutOfDate(false, false);
        }

        /// <summary>
        /// Canvas size handlers rebuild each drawing whenever its canvas is resized.
        /// </summary>
        private void cvsModel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RedrawModel();
        }

        private void cvsLiftLocs_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RedrawLiftLocs();
        }

        private void cvsDunnageLocs_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RedrawDunnageLocs();
        }

        private void cvsErectionLocs_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RedrawErectionLocs();
        }

        private void cvsLoading_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.RedrawLoading();
        }

        /// <summary>
        /// Hides only the column-header context menu. Other grid menus still show.
        /// </summary>
        private void TableView_ShowGridMenu(object sender, GridMenuEventArgs e)
        {
            if (e.MenuType == GridMenuType.Column)
                e.Handled = true;
        }

        /// <summary>
        /// Only rows whose InputAllowed is false are restricted. In these rows, visible column 0 is
        /// locked only when the ID is "1", columns 1 to 4 are always locked, and columns from 5 on
        /// stay editable. A row with ID "2" can still edit column 0 but not column 3. The checks
        /// use visible index, so moving or hiding columns changes which fields are locked.
        /// </summary>
        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            var rowHandle = e.Row;
            if (rowHandle == null)
                return;

            if (!(e.Row as StructuralSegment).InputAllowed)
            {
                if (e.Column.VisibleIndex == 0 && (e.Row as StructuralSegment).ID == "1")
                {
                    e.Cancel = true;
                }
                if (e.Column.VisibleIndex <= 4)
                {
                    if (e.Column.VisibleIndex > 0)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        /// <summary>
        /// The column at visible index 3 can be edited only on restraints marked as springs.
        /// </summary>
        private void Restraints_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            var rowHandle = e.Row;
            if (rowHandle == null)
                return;

            if (!(e.Row as Restraint).Spring)
            {
                if (e.Column.VisibleIndex == 3)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Focus on an element outside a ListBox is ignored. Adding to SelectedItems also raises
        /// SelectionChanged, which sets Selected again.
        /// </summary>
        private void ListItem_GotFocus(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            var listBox = element.TryFindParent<ListBox>();
            if (listBox == null)
                return;

            (element.DataContext as StaticEntity).Selected = true;
            listBox.SelectedItems.Add(element.DataContext);
        }

        /// <summary>
        /// Mirror of ListItem_GotFocus: clears the flag and removes the item from the ListBox
        /// selection.
        /// </summary>
        private void ListItem_LostFocus(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null)
                return;

            var listBox = element.TryFindParent<ListBox>();
            if (listBox == null)
                return;

            (element.DataContext as StaticEntity).Selected = false;
            listBox.SelectedItems.Remove(element.DataContext);
        }

        /// <summary>
        /// Keeps each entity's Selected flag equal to its ListBox selection, whether it came from
        /// mouse, keyboard or the focus handlers above.
        /// </summary>
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            foreach (StaticEntity item in e.RemovedItems)
                item.Selected = false;
            foreach (StaticEntity item in e.AddedItems)
                item.Selected = true;
        }

        /// <summary>
        /// Stores the host's callbacks. The dirty handlers below stay no-ops until this is called.
        /// </summary>
        internal void SetDirtyEvents(
            Action<object, EditValueChangedEventArgs> dirty_Changed,
            Action<object, RoutedEventArgs> dirty_GotFocus,
            Action<object, RoutedEventArgs> dirty_LostFocus,
            Action<bool, bool> updateOutOfDate)
        {
            this.MainWindowDirty_Changed = dirty_Changed;
            this.MainWindowDirty_GotFocus = dirty_GotFocus;
            this.MainWindowDirty_LostFocus = dirty_LostFocus;
            this.MainWindowUpdateOutOfDate = updateOutOfDate;
        }

        private Action<object, EditValueChangedEventArgs> MainWindowDirty_Changed;
        private Action<object, RoutedEventArgs> MainWindowDirty_GotFocus;
        private Action<object, RoutedEventArgs> MainWindowDirty_LostFocus;
        private Action<bool, bool> MainWindowUpdateOutOfDate;

        private void Dirty_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            if (this.MainWindowDirty_Changed != null)
                this.MainWindowDirty_Changed(sender, e);
        }

        private void Dirty_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this.MainWindowDirty_GotFocus != null)
                this.MainWindowDirty_GotFocus(sender, e);
        }

        private void Dirty_LostFocus(object sender, RoutedEventArgs e)
        {
            if (this.MainWindowDirty_LostFocus != null)
                this.MainWindowDirty_LostFocus(sender, e);
        }

        /// <summary>
        /// The canvas is cleared before the height check, so a canvas without a positive height is
        /// left empty. An unset Height is NaN, and NaN &gt; 0 is false, so the negated test also
        /// returns early for NaN.
        /// </summary>
        private void RedrawModel()
        {
            this.cvsModel.Children.Clear();
            if (this.cvsModel == null || !(this.cvsModel.Height > 0.0d))
                return;
            CompressionDrawings.DrawStructuralModel(ref this.cvsModel, this.ViewModel.Project, 30.0d, 20.0d, true, false);
        }

        /// <summary>
        /// "Project.Member.StructuralSegments" splits into three parts and matches on
        /// "StructuralSegments". Longer paths such as "Project.Member.Restraints.Count" still match
        /// on their third segment.
        /// </summary>
        private bool RedrawModelProperty(string propertyName)
        {
            var split = propertyName.Split('.');
            var length = split.Count();
            var first = length > 2 ? split[2] : "";

            if (first == "Restraints" ||
                first == "AdditionalSectionsBelow" ||
                first == "AdditionalSectionsAbove" ||
                first == "FoundationConnection" ||
                first == "StructuralSegments" ||
                first == "Height" ||
                first == "")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same clear-then-check pattern as RedrawModel. It is also called after every model
        /// redraw, so geometry changes reach the loading drawing.
        /// </summary>
        private void RedrawLoading()
        {
            this.cvsLoading.Children.Clear();
            if (this.cvsLoading == null || !(this.cvsLoading.Height > 0.0d))
                return;
            CompressionDrawings.DrawLoading(ref this.cvsLoading, this.ViewModel.Project);
        }

        /// <summary>
        /// Soil, grade and surcharge values are listed with the load collections because they also
        /// change the loading drawing.
        /// </summary>
        private bool RedrawLoadingProperty(string propertyName)
        {
            var split = propertyName.Split('.');
            var length = split.Count();
            var first = length > 2 ? split[2] : "";

            if (first == "InternalSurcharge" ||
                first == "ExternalSurcharge" ||
                first == "ConcLoadEntities" ||
                first == "VerticalDistributedLoads" ||
                first == "DistLoadEntities" ||
                first == "ExternalGrade" ||
                first == "InternalFF" ||
                first == "CoeffLateralEarthPressure" ||
                first == "SoilWeight" ||
                first == "")
            {
                return true;
            }
            return false;
        }

        private void RedrawLiftLocs()
        {
            this.cvsLiftLocs.Children.Clear();
            if (this.cvsLiftLocs == null || !(this.cvsLiftLocs.Height > 0.0d))
                return;
            CompressionDrawings.DrawLiftLocs(ref this.cvsLiftLocs, this.ViewModel.Project);
        }

        /// <summary>
        /// Lift point changes also redraw the erection canvas through RedrawErectionLocsProperty.
        /// </summary>
        private bool RedrawLiftLocsProperty(string propertyName)
        {
            var split = propertyName.Split('.');
            var length = split.Count();
            var first = length > 2 ? split[2] : "";

            if (first == "LiftPoints" || first == "")
                return true;
            return false;
        }

        private void RedrawDunnageLocs()
        {
            this.cvsDunnageLocs.Children.Clear();
            if (this.cvsDunnageLocs == null || !(this.cvsDunnageLocs.Height > 0.0d))
                return;
            CompressionDrawings.DrawDunnageLocs(ref this.cvsDunnageLocs, this.ViewModel.Project);
        }

        private bool RedrawDunnageLocsProperty(string propertyName)
        {
            var split = propertyName.Split('.');
            var length = split.Count();
            var first = length > 2 ? split[2] : "";

            if (first == "DunnagePoints" || first == "")
                return true;
            return false;
        }

        private void RedrawErectionLocs()
        {
            this.cvsErectionLocs.Children.Clear();
            if (this.cvsErectionLocs == null || !(this.cvsErectionLocs.Height > 0.0d))
                return;
            CompressionDrawings.DrawErectionLocs(ref this.cvsErectionLocs, this.ViewModel.Project);
        }

        private bool RedrawErectionLocsProperty(string propertyName)
        {
            var split = propertyName.Split('.');
            var length = split.Count();
            var first = length > 2 ? split[2] : "";

            // LiftPoints appears here too, so a lift point change redraws both the lift and the
            // erection canvases.
            if (first == "ErectionEdgeLifter" || first == "LiftPoints" || first == "")
                return true;
            return false;
        }

        /// <summary>
        /// Finds the row under the pointer, selects it and starts a drag carrying its segment.
        /// DoDragDrop blocks until the drop ends, and then the segment is reselected at its new
        /// position. Rows are always looked up in panelsDataGrid, while the tooltip goes on the
        /// sending grid.
        /// </summary>
        private void DataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            rowIndex = this.GetCurrentRowIndex(e.GetPosition);
            if (rowIndex < 0) return;
            panelsDataGrid.SelectedIndex = rowIndex;
            var segment = panelsDataGrid.Items[rowIndex] as StructuralSegment;
            if (segment == null) return;
            dataGrid.ToolTip = $"Move {segment.Label} to desired location";
            DragDropEffects dragdropeffects = DragDropEffects.Move;
            if (DragDrop.DoDragDrop(panelsDataGrid, segment, dragdropeffects) != DragDropEffects.None)
                panelsDataGrid.SelectedItem = segment;
        }

        /// <summary>
        /// Matches the GetPosition method of both MouseButtonEventArgs and DragEventArgs, so
        /// mouse-down and drop share one row hit test.
        /// </summary>
        public delegate Point GetPosition(IInputElement element);

        /// <summary>
        /// Scans rows in order and returns the first whose bounds contain the pointer, or -1 when
        /// none does or containers are not ready.
        /// </summary>
        private int GetCurrentRowIndex(GetPosition pos)
        {
            int curIndex = -1;
            for (int i = 0; i < panelsDataGrid.Items.Count; i++)
            {
                DataGridRow itm = GetRowItem(i);
                if (itm != null && GetMouseTargetRow(itm, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        private DataGridRow GetRowItem(int index)
        {
            // Returns null until the generator has created all containers, so no row is hit during
            // that time.
            if (panelsDataGrid.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;
            return panelsDataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        /// <summary>
        /// The bounds and the pointer position are both taken relative to the row, so the
        /// containment test compares like coordinates.
        /// </summary>
        private bool GetMouseTargetRow(Visual theTarget, GetPosition position)
        {
            Rect rect = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point point = position((IInputElement)theTarget);
            return rect.Contains(point);
        }

        /// <summary>
        /// On an editable grid, Return starts editing the current cell and is marked handled. If
        /// the cell is already being edited, the key is left unhandled so the grid's own Return
        /// handling applies.
        /// </summary>
        private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (sender is DataGrid grid)
            {
                if (!grid.IsReadOnly && e.Key == Key.Return)
                {
                    if (grid.SelectedCells.Count != 0)
                    {
                        // Try to find the cell
                        DataGridCell cell = (e.OriginalSource as FrameworkElement)?.TryFindParent<DataGridCell>();

                        // If it is already being edited, don't do anything
                        if (cell != null && cell.IsEditing)
                            return;

                        grid.BeginEdit();
                    }
                    else
                        grid.BeginEdit();

                    e.Handled = true;
                    return;
                }
            }

        }

        /// <summary>
        /// Moves the dragged segment from its start row to the row under the drop point. Dropping
        /// outside any row or on the start row does nothing. Dragging row 0 onto row 2 calls
        /// Move(0, 2).
        /// </summary>
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            if (rowIndex < 0) return;
            int index = this.GetCurrentRowIndex(e.GetPosition);
            if (index < 0) return;
            if (index == rowIndex) return;
            this.ViewModel.Project.Member.StructuralSegments.Move(rowIndex, index);
        }
    }
}
