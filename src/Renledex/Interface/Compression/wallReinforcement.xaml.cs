/*
 * Displays a wall's reinforcement and keeps its section and elevation drawings in step with the
 * view model. Setting ViewModel subscribes this control to that model's PropertyChanged and
 * unsubscribes it from the previous one. Each change is matched against name lists; a match
 * rebuilds the member's reinforcement and redraws the section or elevation canvas, and the change
 * is then re-raised under a "ViewModel." prefix. Edit and focus events go to main-window delegates
 * supplied through SetDirtyEvents, and NavigationNodes exposes the reinforcement panels as tree
 * items for printing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Input;

using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;

using Renledex.Core;
using Renledex.Core.Entity;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;

namespace Renledex.Interface.Compression
{
	/// <summary>
	/// Interaction logic for wallReinforcement.xaml
	/// </summary>
	public partial class wallReinforcement : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// These four delegates are set only by SetDirtyEvents, and the handlers below call them
		/// without a null check, so SetDirtyEvents must run before any edit, focus or add/remove
		/// event reaches this control.
		/// </summary>
		private Action<object, EditValueChangedEventArgs> MainWindowDirty_Changed;
		private Action<object, RoutedEventArgs> MainWindowDirty_GotFocus;
		private Action<object, RoutedEventArgs> MainWindowDirty_LostFocus;
		private Action<bool, bool> MainWindowUpdateOutOfDate;

		public wallReinforcement()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The change callback sends every assignment of ViewModel, including the first, through
		/// UpdateViewModel, which moves the PropertyChanged subscription from the old model to the
		/// new one.
		/// </summary>
		public static DependencyProperty ViewModelProperty = DependencyProperty.Register(
			"ViewModel",
			typeof(wallReinforcementViewModel),
			typeof(wallReinforcement),
			new PropertyMetadata(null, new PropertyChangedCallback(OnViewModelPropertyChanged)));

		public event PropertyChangedEventHandler PropertyChanged;
		public void NotifyPropertyChanged(String property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}

		#region Public Properties
		public Renledex.Core.Project.CompressionProject Project
		{
			get { return this.ViewModel.Project; }
		}

		public wallReinforcementViewModel ViewModel
		{
			get { return (wallReinforcementViewModel)GetValue(ViewModelProperty); }
			set { SetValue(ViewModelProperty, value); }
		}
		#endregion // Public Properties

		#region PrintFriendly
		/// <summary>
		/// Returns one root node for the reinforcement panel with three children, one each for the
		/// prestress, mild and mesh panels.
		/// </summary>
		public List<TreeViewItem> NavigationNodes()
		{
			List<TreeViewItem> items = new List<TreeViewItem>();
			TreeViewItem item;
			
			item = CreateTreeViewItem("Reinforcement", reinforcement);
			items.Add(item);

			item.Items.Add(CreateTreeViewItem("Prestress", prestressReinforcement));
			item.Items.Add(CreateTreeViewItem("Mild", mildReinforcement));
			item.Items.Add(CreateTreeViewItem("Mesh", meshReinforcement));

			return items;
		}

		/// <summary>
		/// Binds the panel's Visibility to the node's Visible flag through
		/// BooleanToVisibilityConverter, so switching the flag on the node shows or collapses the
		/// panel. The node goes into the tree item as its DataContext, and the node records the
		/// TabItem that contains this control.
		/// </summary>
		TreeViewItem CreateTreeViewItem(string label, StackPanel element)
		{
			NavigationNode n = new NavigationNode();
			n.Label = label;
			n.Element = element;
			n._ElementTab = UIHelpers.TryFindParent<TabItem>(this);
			n.NavigationType = NavigationTypes.Static;
			Binding b = new Binding();
			b.Path = new PropertyPath("Visible");
			b.Converter = new BooleanToVisibilityConverter();
			b.Source = n;
			b.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			BindingOperations.SetBinding(n.Element, FrameworkElement.VisibilityProperty, b);
			TreeViewItem _tvi = new TreeViewItem();
			_tvi.DataContext = n;

			return _tvi;
		}

		internal static UIElement GetPrintingItems(wallReinforcementViewModel viewModel, Renledex.Core.Project.CompressionProject project, List<TreeViewItem> tvis)
		{
			// A separate instance is built for printing. Setting ViewModel subscribes it to the
			// same view model's changes; the copy draws from its canvases' size changes and needs
			// none, so it is unsubscribed again and the view model does not keep it alive.
			wallReinforcement wr = new wallReinforcement();
			wr.ViewModel = viewModel;
			viewModel.PropertyChanged -= wr.WallReinforcement_PropertyChanged;
			tvis.AddRange(wr.NavigationNodes());

			return wr;
		}
		#endregion // PrintFriendly

		/* Used to get the access to the Main Window dirty methods */
		internal void SetDirtyEvents(Action<object, EditValueChangedEventArgs> dirty_Changed, Action<object, RoutedEventArgs> dirty_GotFocus, Action<object, RoutedEventArgs> dirty_LostFocus, Action<bool, bool> updateOutOfDate)
		{
			MainWindowDirty_Changed = dirty_Changed;
			MainWindowDirty_GotFocus = dirty_GotFocus;
			MainWindowDirty_LostFocus = dirty_LostFocus;
			MainWindowUpdateOutOfDate = updateOutOfDate;
		}

		private static void OnViewModelPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			(source as wallReinforcement).UpdateViewModel(e.OldValue, e.NewValue);
		}

		#region Methods

		private void AddRemove_Click(object sender, RoutedEventArgs e)
		{
			// Both arguments are passed as false on every add or remove click.
			MainWindowUpdateOutOfDate(false, false);
		}

		private void cvsReinforcementSectionDrawing_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Notifications are paused while the reinforcement is rebuilt for the new size, then
			// unpaused and cleared before the section is drawn from the rebuilt data.
			this.ViewModel.Project.Member.pauseNotify = true;
			this.ViewModel.Project.Member.CreateReinforcement();
			this.ViewModel.Project.Member.UnpauseAndClearPropertyChanged();
			RedrawSection();
		}

		private void cvsReinfElevationView_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			RedrawElevation();
		}

		private void DataGrid_Selected(object sender, RoutedEventArgs e)
		{
			//This makes it so that when you click on a column it will change the focus to the first editable control.
			if (e.OriginalSource.GetType() == typeof(DataGridCell))
			{
				((DataGrid)sender).BeginEdit(e);
				Control control = UIHelpers.GetFirstChildByType<Control>(e.OriginalSource as DataGridCell);

				if (control != null)
				{
					control.Focus();
				}
			}
		}

		private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			DataGrid dg = sender as DataGrid;

			if (dg != null)
			{
				// Enter starts editing the selected cell only in an editable grid. When the
				// focused element already sits in a cell that is editing, the key is left alone;
				// otherwise it is marked handled so the grid's own Enter handling does not also
				// run.
				if (!dg.IsReadOnly && e.Key == Key.Return)
				{
					if (dg.SelectedCells.Count != 0)
					{
						DataGridCell cell =
						  UIHelpers.TryFindParent<DataGridCell>(e.OriginalSource as FrameworkElement);

						if (cell != null)
						{
							if (cell.IsEditing)
							{
								return;
							}
						}
					}

					dg.BeginEdit();
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// Only the third dot-separated part of the name is checked. For example "A.B.Thickness"
		/// gives "Thickness" and returns true, while a name with fewer than three parts leaves fnp
		/// empty, which also returns true, so such names always cause a redraw.
		/// </summary>
		bool RedrawSectionProperty(String propertyName)
		{
			String[] nameParts = propertyName.Split('.');
			string fnp = "";

			if (nameParts.Count() > 2)
			{
				fnp = nameParts[2];
			}

			if (fnp == "NoOfWythes"
				|| fnp == "PanelWidth"
				|| fnp == "Thickness"
				|| fnp == "TopInForm"
				|| fnp == "InsulationThickness"
				|| fnp == "InteriorWytheThickness"
				|| fnp == "ExteriorWytheThickness"
				|| fnp == "Legs"
				|| fnp == "VoidLocations"
				|| fnp == "StrandReinforcement"
				|| fnp == "MildReinforcement"
				|| fnp == "MeshReinforcement"
				|| fnp == "" )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Uses the same third-part rule as RedrawSectionProperty with its own name list;
		/// "PanelWidth", "Legs", "StrandReinforcement", "MildReinforcement" and an empty part
		/// appear in both lists.
		/// </summary>
		bool RedrawElevationProperty(String propertyName)
		{
			String[] nameParts = propertyName.Split('.');
			string fnp = "";

			if (nameParts.Count() > 2)
			{
				fnp = nameParts[2];
			}

			if (fnp == "Height"
				|| fnp == "PanelWidth"
				|| fnp == "BottomEndBlock"
				|| fnp == "TopEndBlock"
				|| fnp == "Legs"
				|| fnp == "Holes"
				|| fnp == "Reveals"
				|| fnp == "StrandReinforcement"
				|| fnp == "MildReinforcement"
				|| fnp == "")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Marks the focused item's entity as selected and adds it to the owning ListBox's
		/// selection; ListItem_LostFocus does the reverse, so selection follows focus as it moves
		/// between items.
		/// </summary>
		private void ListItem_GotFocus(object sender, RoutedEventArgs e)
		{
			FrameworkElement fe = sender as FrameworkElement;

			if (fe != null)
			{
				ListBox lb = UIHelpers.TryFindParent<ListBox>(fe);

				if (lb != null)
				{
					(fe.DataContext as StaticEntity).Selected = true;
					lb.SelectedItems.Add(fe.DataContext);
				}
			}
		}

		private void ListItem_LostFocus(object sender, RoutedEventArgs e)
		{
			FrameworkElement fe = sender as FrameworkElement;

			if (fe != null)
			{
				ListBox lb = UIHelpers.TryFindParent<ListBox>(fe);

				if (lb != null)
				{
					(fe.DataContext as StaticEntity).Selected = false;
					lb.SelectedItems.Remove(fe.DataContext);
				}
			}
		}

		/// <summary>
		/// Copies the list's selection onto the entities' Selected flags. The casts require every
		/// list item to be a StaticEntity.
		/// </summary>
		private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			foreach (var item in e.RemovedItems)
			{
				StaticEntity drawable = (StaticEntity)item;
				drawable.Selected = false;
			}

			foreach (var item in e.AddedItems)
			{
				StaticEntity drawable = (StaticEntity)item;
				drawable.Selected = true;
			}
		}

		private void Dirty_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			this.MainWindowDirty_Changed(sender, e);
		}

		private void Dirty_GotFocus(object sender, RoutedEventArgs e)
		{
			this.MainWindowDirty_GotFocus(sender, e);
		}

		private void Dirty_LostFocus(object sender, RoutedEventArgs e)
		{
			this.MainWindowDirty_LostFocus(sender, e);
		}

		private void TableView_ShowGridMenu(object sender, GridMenuEventArgs e)
		{
			// Only the column-header menu is suppressed; every other grid menu type still opens.
			if (e.MenuType == GridMenuType.Column)
			{
				e.Handled = true;
			}
		}

		#endregion Methods

		#region Private Methods

		void WallReinforcement_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The member's reinforcement is rebuilt with notifications paused, the same sequence
			// used on a section canvas resize, before the section is drawn.
			if (RedrawSectionProperty(e.PropertyName))
			{
				this.ViewModel.Project.Member.pauseNotify = true;
				this.ViewModel.Project.Member.CreateReinforcement();
				this.ViewModel.Project.Member.UnpauseAndClearPropertyChanged();
				RedrawSection();
			}

			// The elevation is redrawn after the rebuild above, so it shows the rebuilt
			// reinforcement.
			if (RedrawElevationProperty(e.PropertyName))
			{
				RedrawElevation();
			}

			// Re-raising the change as "ViewModel.<name>" lets bindings on this control whose
			// paths run through ViewModel refresh.
			NotifyPropertyChanged(String.Format("ViewModel.{0}", e.PropertyName));
		}
		#region Drawing Methods
		void RedrawElevation()
		{
			UIElementCollection children = cvsReinfElevationView.Children;
			// The canvas is cleared first, so a canvas with zero height ends up empty instead of
			// showing an old drawing.
			children.Clear();

			if (cvsReinfElevationView != null && cvsReinfElevationView.Height > 0.0)
			{
				CompressionDrawings.DrawReinforcementFront(ref cvsReinfElevationView, this.ViewModel.Project);
			}
		}
		void RedrawSection()
		{
			UIElementCollection children = cvsReinforcementSectionDrawing.Children;
			children.Clear();

			if (cvsReinforcementSectionDrawing != null && cvsReinforcementSectionDrawing.Height > 0.0)
			{
				CompressionDrawings.DrawReinforcementSection(ref this.cvsReinforcementSectionDrawing, this.ViewModel.Project, false, 0d, false, true);
			}
		}
		#endregion Drawing Methods

		private void MildReinf_ShowingEditor(object sender, ShowingEditorEventArgs e)
		{
			var row = e.Row;

			if (row != null)
			{
				// When the bar size is anything other than Custom, the editors in the columns at
				// visible indexes 1 and 2 are cancelled, so those two cells cannot be edited for
				// that row.
				if ((e.Row as MildRebarReinforcement).BarSize != MildSizes.Custom)
				{
					if (e.Column.VisibleIndex == 1 || e.Column.VisibleIndex == 2)
					{
						//Cancel the editor
						e.Cancel = true;
					}
				}
			}
		}

		void UpdateViewModel(object oldValue, object newValue)
		{
			// The new model is subscribed before the old one is released. After both steps only
			// the current model drives redraws, and the "ViewModel" notification that follows
			// refreshes bindings that depend on it.
			if (newValue != null)
			{
				(newValue as wallReinforcementViewModel).PropertyChanged += WallReinforcement_PropertyChanged;
			}

			if (oldValue != null)
			{
				(oldValue as wallReinforcementViewModel).PropertyChanged -= WallReinforcement_PropertyChanged;
			}

			NotifyPropertyChanged("ViewModel");
		}
		#endregion // Private Methods
	}
}
