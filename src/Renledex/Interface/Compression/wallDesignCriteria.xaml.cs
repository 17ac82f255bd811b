/*
 * A WPF control for wall design criteria that builds navigation tree items, relays edit and focus
 * events to callbacks from the host, limits which list and grid cells can be selected or edited,
 * and re-raises view model changes as "ViewModel.<name>" notifications. Each tree item carries a
 * NavigationNode as its DataContext, and that node's Visible flag is bound to its panel's
 * Visibility. SetDirtyEvents supplies the callbacks, and the combination buttons call
 * MainWindowUpdateOutOfDate without a null check, so SetDirtyEvents has to run before those
 * buttons are used.
 */
using DevExpress.Xpf.Editors;
using Renledex.Core;
using Renledex.Core.BoundaryConditions;
using Renledex.Core.Entity;
using Renledex.Interface;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Renledex.Interface.Compression
{
    public partial class wallDesignCriteria : UserControl
    {
		/// <summary>
		/// Callbacks from the host, set by SetDirtyEvents. They stay null until then, so the
		/// Dirty_* handlers check them before calling.
		/// </summary>
		Action<object, EditValueChangedEventArgs> MainWindowDirty_Changed;
		Action<object, RoutedEventArgs> MainWindowDirty_GotFocus;
		Action<object, RoutedEventArgs> MainWindowDirty_LostFocus;
		/// <summary>
		/// Called with (false, false) after combinations are added, removed or loaded. Unlike the
		/// dirty callbacks, it is invoked without a null check.
		/// </summary>
		Action<bool, bool> MainWindowUpdateOutOfDate;

		public wallDesignCriteria()
		{
			InitializeComponent();
		}

		#region PropertyChanged

		/// <summary>
		/// Raised by NotifyPropertyChanged with either "ViewModel" or "ViewModel.&lt;property&gt;"
		/// as the name.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		#endregion PropertyChanged

		public wallDesignCriteriaViewModel ViewModel
		{
			get { return (wallDesignCriteriaViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}

		/// <summary>
		/// The change callback moves the PropertyChanged subscription from the old view model to
		/// the new one whenever this property is assigned.
		/// </summary>
		public static DependencyProperty ViewModelProperty =
			DependencyProperty.Register("ViewModel", typeof(wallDesignCriteriaViewModel), typeof(wallDesignCriteria), new PropertyMetadata(null, OnViewModelPropertyChanged));

		/// <summary>
		/// Returns a single root item, "Design Criteria", with three children: Project Information,
		/// Material Properties (holding Concrete and Reinforcement) and Specification Parameters.
		/// Setting a node's Visible flag shows or hides its panel through the converter.
		/// </summary>
		public List<TreeViewItem> NavigationNodes()
		{
			List<TreeViewItem> items = new List<TreeViewItem>();
			#region Design Criteria

			NavigationNode designparameters = new NavigationNode()
			{
				Label = "Design Criteria",
				Element = designCriteria,
				NavigationType = NavigationTypes.Static,
				_ElementTab = UIHelpers.TryFindParent<TabItem>(this)
			};

			TreeViewItem designCriteriaItem = new TreeViewItem();
			// Only the root goes into the returned list, and every other item is nested under it.
			items.Add(designCriteriaItem);
			designCriteriaItem.DataContext = designparameters;

			var designBind = new Binding();
			designBind.Source = designparameters;
			designBind.Path = new PropertyPath("Visible");
			designBind.Converter = new BooleanToVisibilityConverter();
			// The panel is the binding target and the node is the source, so a change to the
			// node's Visible flag is what moves the panel.
			BindingOperations.SetBinding(designparameters.Element, VisibilityProperty, designBind);
			#endregion Design Criteria

			//Project Info
			#region Project Information
			NavigationNode projectnode = new NavigationNode()
			{
				Label = "Project Information",
				Element = projectInformation,
				NavigationType = NavigationTypes.Static,
				_ElementTab = UIHelpers.TryFindParent<TabItem>(this)
			};

			TreeViewItem projectItem = new TreeViewItem();
			projectItem.DataContext = projectnode;

			var bind = new Binding();
			bind.Source = projectnode;
			bind.Path = new PropertyPath("Visible");
			bind.Converter = new BooleanToVisibilityConverter();
			BindingOperations.SetBinding(projectnode.Element, VisibilityProperty, bind);
			// Project Information is nested under the root, not added to the returned list.
			designCriteriaItem.Items.Add(projectItem);
			#endregion ProjectInformation

			#region MaterialProperties
			// CreateTreeViewItem does the same node and binding setup that the inline blocks do.
			TreeViewItem theMaterialitem = CreateTreeViewItem("Material Propertires", materialProperties);
			theMaterialitem.Items.Add(CreateTreeViewItem("Concrete", concreteMaterial));
			theMaterialitem.Items.Add(CreateTreeViewItem("Reinforcement", reinforcementMaterial));
			designCriteriaItem.Items.Add(theMaterialitem);



			#endregion Material Properties

			#region SpecificationParameters
			NavigationNode specificationNode = new NavigationNode()
			{
				Label = "Specification Parameters",
				Element = specificationParameters,
				NavigationType = NavigationTypes.Static,
				_ElementTab = UIHelpers.TryFindParent<TabItem>(this)
			};

			TreeViewItem specificationParameterItem = new TreeViewItem();
			specificationParameterItem.DataContext = specificationNode;

			var specificationBind = new Binding();
			specificationBind.Source = specificationNode;
			specificationBind.Path = new PropertyPath("Visible");
			specificationBind.Converter = new BooleanToVisibilityConverter();
			BindingOperations.SetBinding(specificationNode.Element, VisibilityProperty, specificationBind);
			designCriteriaItem.Items.Add(specificationParameterItem);
			#endregion SpecificationParameters

			return items;
		}

		public void NotifyPropertyChanged(string property)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
		}

		internal void SetDirtyEvents(
			Action<object, DevExpress.Xpf.Editors.EditValueChangedEventArgs> dirty_Changed,
			Action<object, RoutedEventArgs> dirty_GotFocus,
			Action<object, RoutedEventArgs> dirty_LostFocus, Action<bool, bool> updateOutOfDate)
		{
			this.MainWindowDirty_Changed = dirty_Changed;
			this.MainWindowDirty_GotFocus = dirty_GotFocus;
			this.MainWindowDirty_LostFocus = dirty_LostFocus;
			MainWindowUpdateOutOfDate = updateOutOfDate;
		}

		private static void OnViewModelPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			(source as wallDesignCriteria).UpdateViewModel(e.OldValue, e.NewValue);
		}

		private void AddRemoveCombo_Click(object sender, RoutedEventArgs e)
		{
			MainWindowUpdateOutOfDate(false, false);
		}

		/// <summary>
		/// Builds one tree item whose DataContext is a new static NavigationNode for the given
		/// panel, then binds the panel's Visibility to that node's Visible flag.
		/// </summary>
		private TreeViewItem CreateTreeViewItem(string label, StackPanel element)
		{
			TreeViewItem item = new TreeViewItem();
			NavigationNode itemnode = new NavigationNode();
			itemnode.Label = label;
			itemnode.Element = element;
			itemnode.NavigationType = NavigationTypes.Static;
			itemnode._ElementTab = UIHelpers.TryFindParent<TabItem>(this);
			item.DataContext = itemnode;

			var bind = new Binding();
			bind.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			bind.Source = itemnode;
			bind.Path = new PropertyPath("Visible");
			bind.Converter = new BooleanToVisibilityConverter();
			BindingOperations.SetBinding(itemnode.Element, VisibilityProperty, bind);


			return item;
		}



		/// <summary>
		/// Return on an editable grid puts the current cell into edit mode and marks the key
		/// handled, so the grid's own Enter handling does not run. If the key comes from a cell
		/// that is already editing, the event is left alone so Enter behaves normally.
		/// </summary>
		private void DataGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			var dataGrid = sender as System.Windows.Controls.DataGrid;
			if (dataGrid is System.Windows.Controls.DataGrid &&
				!dataGrid.IsReadOnly &&
				e.Key == Key.Return)
			{
				if (dataGrid.SelectedCells.Count > 0)
				{
					// Walks up from the element that received the key to find its cell. The check
					// only happens when some cell is selected.
					DataGridCell cell = UIHelpers.TryFindParent<DataGridCell>(e.OriginalSource as FrameworkElement);
					if (cell is DataGridCell && cell.IsEditing)
						return;
				}
				// Speed up the typing on the rows by manually triggering the edit mode on the cell.
				dataGrid.BeginEdit();
				e.Handled = true;
			}
		}

		/// <summary>
		/// Forwards to the host, and does nothing if SetDirtyEvents has not been called.
		/// </summary>
		private void Dirty_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			if (MainWindowDirty_Changed != null)
				MainWindowDirty_Changed(sender, e);
		}

		private void Dirty_GotFocus(object sender, RoutedEventArgs e)
		{
			if (MainWindowDirty_GotFocus != null)
				MainWindowDirty_GotFocus(sender, e);
		}

		private void Dirty_LostFocus(object sender, RoutedEventArgs e)
		{
			if (MainWindowDirty_LostFocus != null)
				MainWindowDirty_LostFocus(sender, e);
		}

		/// <summary>
		/// Copies the ListBox selection into each entity's Selected flag. The foreach casts every
		/// item to StaticEntity, so the list may hold only that type.
		/// </summary>
		private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			foreach (StaticEntity removed in e.RemovedItems)
				removed.Selected = false;
			foreach (StaticEntity added in e.AddedItems)
				added.Selected = true;
		}

		/// <summary>
		/// Focusing a list item selects its data item. Adding it to SelectedItems also raises
		/// SelectionChanged, which sets Selected to true a second time.
		/// </summary>
		private void ListItem_GotFocus(object sender, RoutedEventArgs e)
		{
			var frameworkElement = sender as FrameworkElement;
			if (frameworkElement is FrameworkElement)
			{
				var lb = UIHelpers.TryFindParent<ListBox>(frameworkElement);
				if (lb is ListBox)
				{
					(frameworkElement.DataContext as StaticEntity).Selected = true;
					lb.SelectedItems.Add(frameworkElement.DataContext);
				}
			}
		}

		/// <summary>
		/// The mirror of ListItem_GotFocus: losing focus clears Selected and removes the item from
		/// the ListBox selection, so the selection follows focus.
		/// </summary>
		private void ListItem_LostFocus(object sender, RoutedEventArgs e)
		{
			var frameworkElement = sender as FrameworkElement;
			if (frameworkElement is FrameworkElement)
			{
				var lb = UIHelpers.TryFindParent<ListBox>(frameworkElement);
				if (lb is ListBox)
				{
					(frameworkElement.DataContext as StaticEntity).Selected = false;
					lb.SelectedItems.Remove(frameworkElement.DataContext);
				}
			}
		}

		/// <summary>
		/// Replaces the combinations with the view model's defaults, then tells the host that
		/// results are out of date.
		/// </summary>
		private void LoadCombinations_Click(object sender, RoutedEventArgs e)
		{
			ViewModel.LoadDefaultCombinationsExecute();
			MainWindowUpdateOutOfDate(false, false);
		}

		private void LoadServiceCombinations_Click(object sender, RoutedEventArgs e)
		{
			ViewModel.LoadDefaultServiceCombinationsExecute();
			MainWindowUpdateOutOfDate(false, false);
		}

		private void RedrawLoading()
		{
		}

		/// <summary>
		/// For a restraint that is not a spring, editing is cancelled in the column at visible
		/// index 3. The index counts displayed columns, so reordering or hiding columns changes
		/// which field is locked.
		/// </summary>
		private void Restraints_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
		{
			if (e.Row == null) return;
			if (e.Row as Restraint is Restraint && (e.Row as Restraint).Spring == false)
			{
				if (e.Column.VisibleIndex == 3)
					e.Cancel = true;
			}
		}

		/// <summary>
		/// Suppresses only the column-header context menu. Other grid menus still open.
		/// </summary>
		private void TableView_ShowGridMenu(object sender, DevExpress.Xpf.Grid.GridMenuEventArgs e)
		{
			if (e.MenuType == DevExpress.Xpf.Grid.GridMenuType.Column)
				e.Handled = true;
		}

		/// <summary>
		/// For a segment with InputAllowed false, visible columns 0 to 4 are read-only. For
		/// example, index 4 is cancelled and index 5 stays editable.
		/// </summary>
		private void TableView_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
		{
			if (e.Row == null) return;
			if (e.Row as Renledex.Core.Members.CompressionMember.StructuralSegment is Renledex.Core.Members.CompressionMember.StructuralSegment &&
				(e.Row as Renledex.Core.Members.CompressionMember.StructuralSegment).InputAllowed == false)
			{
				if (e.Column.VisibleIndex <= 4)
					e.Cancel = true;
			}
		}

		/// <summary>
		/// Subscribes to the new view model before unsubscribing from the old one, then announces
		/// "ViewModel" so listeners can rebind.
		/// </summary>
		private void UpdateViewModel(object oldValue, object newValue)
		{
			if (newValue is wallDesignCriteriaViewModel)
				(newValue as wallDesignCriteriaViewModel).PropertyChanged += WallDesignCriterial_PropertyChanged;

			if (oldValue is wallDesignCriteriaViewModel)
				(oldValue as wallDesignCriteriaViewModel).PropertyChanged -= WallDesignCriterial_PropertyChanged;
			NotifyPropertyChanged("ViewModel");
		}

		/// <summary>
		/// Prefixes the inner property name, so a change to "Concrete" is re-raised as
		/// "ViewModel.Concrete".
		/// </summary>
		private void WallDesignCriterial_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			NotifyPropertyChanged(String.Format("ViewModel.{0}", e.PropertyName));
		}

		internal static System.Windows.UIElement GetPrintingItems(wallDesignCriteriaViewModel viewModel, Renledex.Core.Project.CompressionProject project, List<TreeViewItem> treeViewItems)
		{
			// A separate instance is built for printing, and its navigation items are appended to
			// the caller's list. It needs no change events, so it is unsubscribed from the shared
			// view model again and the view model does not keep it alive.
			var value = new wallDesignCriteria();
			value.ViewModel = viewModel;
			viewModel.PropertyChanged -= value.WallDesignCriterial_PropertyChanged;
			treeViewItems.AddRange(value.NavigationNodes());

			// The returned element is the newly built control itself, and its tree items are
			// already in the caller's list.
			return value;
		}

	}
}
