/*
 * Shows one or two report documents, each a StackPanel, in two panes, viewer1 and viewer2, and
 * drives their outlines, zoom, split layout, printing and print preview. The content properties
 * push their value into a pane and rebuild that pane's outline. Focus then decides which pane is
 * current: the GotFocus handlers set viewer, stack and docOutline, and outline toggles, outline
 * lookup and both print paths all work on that current pane. An outline is built in two passes.
 * First each bookmarked element gets a random unique ID, then OutlineNodes carrying those IDs are
 * built, so that toggling a node can find its element again and collapse or show it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Ribbon;
using Renledex.Core;
using Renledex.Core.Project;

namespace Renledex.Interface
{
	public partial class ReportViewer : RenledexUserControl
	{
		#region Fields
		/// <summary>
		/// The change callback puts the value into viewer1, not the property store alone, and
		/// rebuilds docOutline1.
		/// </summary>
		public static DependencyProperty DocumentContent1Property = DependencyProperty.Register("Document1Content", typeof(StackPanel), typeof(ReportViewer),
		new PropertyMetadata(default(StackPanel), OnDocument1ContentPropertyChanged));

		public static DependencyProperty DocumentContent2Property = DependencyProperty.Register("Document2Content", typeof(StackPanel), typeof(ReportViewer),
		new PropertyMetadata(default(StackPanel), OnDocument2ContentPropertyChanged));

		public static DependencyProperty TabHeaderProperty = DependencyProperty.Register("TabHeader", typeof(string), typeof(ReportViewer),
		   new PropertyMetadata("Analysis Report"));

		public static DependencyProperty ShowDocumentOutlineProperty = DependencyProperty.Register("ShowDocumentOutline", typeof(bool), typeof(ReportViewer),
		   new PropertyMetadata(true));

		/// <summary>
		/// headerLeft and headerRight are copied onto each Paginator that PrintPreview and
		/// PrintReport create.
		/// </summary>
		public string headerLeft;

		public string headerRight;

		public string footerLeft;

		public string footerCenter;

		public string footerRight;

		private bool updateDocOutline;

		private EditMode editMode;

		/// <summary>
		/// Printed page margin used by the Paginator and each FixedPage; it is separate from
		/// DocumentMargin, which only pads the on-screen panes.
		/// </summary>
		public Thickness PageMargin;

		/// <summary>
		/// stack, viewer and docOutline describe the current pane and are set together by
		/// grid1_GotFocus or grid2_GotFocus.
		/// </summary>
		private StackPanel stack;

		private ScrollViewer viewer;

		private TreeView docOutline;

		public static DependencyProperty DocumentMarginProperty = DependencyProperty.Register(nameof(DocumentMargin), typeof(Thickness), typeof(ReportViewer),
		   new FrameworkPropertyMetadata(default(Thickness), OnDocumentMarginPropertyChanged));

		/// <summary>
		/// The change callback applies a single ScaleTransform to both panes, so the panes always
		/// share one zoom level.
		/// </summary>
		public static DependencyProperty ZoomLevelProperty = DependencyProperty.Register(nameof(ZoomLevel), typeof(double), typeof(ReportViewer),
		   new FrameworkPropertyMetadata(1.0, OnZoomLevelPropertyChanged));

		/// <summary>
		/// Sizes are in WPF device-independent units of 96 per inch, so the default page is 8.5 *
		/// 96 = 816 wide and 11 * 96 = 1056 high.
		/// </summary>
		public static DependencyProperty PageWidthProperty = DependencyProperty.Register(nameof(PageWidth), typeof(double), typeof(ReportViewer),
		   new PropertyMetadata(8.5 * 96));

		public static DependencyProperty PageHeightProperty = DependencyProperty.Register(nameof(PageHeight), typeof(double), typeof(ReportViewer),
		   new PropertyMetadata(11 * 96.0));
		#endregion

		#region Properties
		public StackPanel Document1Content
		{
			get
			{
				return (StackPanel)GetValue(DocumentContent1Property);
			}
			set
			{
				SetValue(DocumentContent1Property, value);
			}
		}

		private static void OnDocument1ContentPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			if (source is ReportViewer reportViewer) {
				StackPanel document = (StackPanel)e.NewValue;
				reportViewer.viewer1.DocumentContent = document;
				// stack is only repointed when pane 1 is current, so that printing and outline
				// toggles follow the new content without taking focus away from pane 2.
				if (reportViewer.viewer == reportViewer.viewer1)
					reportViewer.stack = document;
				reportViewer.GenerateOutline(reportViewer.viewer1, reportViewer.docOutline1);
			}
		}

		public StackPanel Document2Content
		{
			get
			{
				return (StackPanel)GetValue(DocumentContent2Property);
			}
			set
			{
				SetValue(DocumentContent2Property, value);
			}
		}

		private static void OnDocument2ContentPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			if (source is ReportViewer reportViewer) {
				StackPanel document = (StackPanel)e.NewValue;
				reportViewer.viewer2.DocumentContent = document;
				if (reportViewer.viewer == reportViewer.viewer2)
					reportViewer.stack = document;
				reportViewer.GenerateOutline(reportViewer.viewer2, reportViewer.docOutline2);
				// The split viewing options appear only while a second document is set, and
				// assigning null hides them again.
				reportViewer.splitViewingOptions.IsVisible = document != null;
			}
		}

		public string TabHeader
		{
			get
			{
				return (string)GetValue(TabHeaderProperty);
			}
			set
			{
				SetValue(TabHeaderProperty, value);
			}
		}

		public bool ShowDocumentOutline
		{
			get
			{
				return (bool)GetValue(ShowDocumentOutlineProperty);
			}
			set
			{
				SetValue(ShowDocumentOutlineProperty, value);
			}
		}

		public Thickness DocumentMargin
		{
			get
			{
				return (Thickness)GetValue(DocumentMarginProperty);
			}
			set
			{
				SetValue(DocumentMarginProperty, value);
			}
		}

		private static void OnDocumentMarginPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			ReportViewer reportViewer = source as ReportViewer;
			Thickness margin = (Thickness)e.NewValue;
			reportViewer.viewer1.DocumentMargin = margin;
			reportViewer.viewer2.DocumentMargin = margin;
		}

		public double ZoomLevel
		{
			get
			{
				return (double)GetValue(ZoomLevelProperty);
			}
			set
			{
				SetValue(ZoomLevelProperty, value);
			}
		}

		private static void OnZoomLevelPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
		{
			ReportViewer reportViewer = source as ReportViewer;
			double zoomLevel = (double)e.NewValue;
			// LayoutTransform rather than RenderTransform makes the scaled size take part in
			// layout, so the scroll extents grow and shrink with the zoom.
			ScaleTransform scale = new ScaleTransform(zoomLevel, zoomLevel);
			reportViewer.viewer1.border.LayoutTransform = scale;
			reportViewer.viewer2.border.LayoutTransform = scale;
		}

		public double PageWidth
		{
			get
			{
				return (double)GetValue(PageWidthProperty);
			}
			set
			{
				SetValue(PageWidthProperty, value);
			}
		}

		public double PageHeight
		{
			get
			{
				return (double)GetValue(PageHeightProperty);
			}
			set
			{
				SetValue(PageHeightProperty, value);
			}
		}

		/// <summary>
		/// Set to true at the end of every GenerateOutline run.
		/// </summary>
		public bool UpdateDocOutline
		{
			get => updateDocOutline;
			set => SetField(ref updateDocOutline, value);
		}

		public EditMode EditMode
		{
			get => editMode;
			set => SetField(ref editMode, value);
		}
		#endregion

		#region Members
		public ReportViewer()
		{
			// The command properties raise no change notice, so they are created before
			// InitializeComponent evaluates the XAML that binds to them.
			CreateCommands();
			InitializeComponent();
			SingleView();
			// Makes pane 1 current from the start, so stack, viewer and docOutline are set before
			// any focus event occurs.
			grid1_GotFocus(null, null);
		}

		/// <summary>
		/// Shows content1 in the first pane and content2 in the second (split view).
		/// </summary>
		public void CreatePages(StackPanel content1, StackPanel content2, System.Windows.Size pageSize, Thickness displayPadding)
		{
			// Pane 1 is filled first, and that call also focuses it, so pane 1 stays current after
			// pane 2 is set.
			CreatePages(content1, pageSize, displayPadding);
			Document2Content = content2;
		}

		/// <summary>
		/// Shows content in the first pane at the page size, with displayPadding round it, and makes
		/// that pane the one that Print and Print Preview paginate.
		/// </summary>
		public void CreatePages(StackPanel content, System.Windows.Size pageSize, Thickness displayPadding = default)
		{
			// Page size and padding are set before the content, so the content callback and
			// UpdatePageSize see the new values.
			PageWidth = pageSize.Width;
			PageHeight = pageSize.Height;
			DocumentMargin = displayPadding;
			Document1Content = content;
			// Repoints stack at the content just set, because RegenerateDocumentOutline and
			// printing use stack.
			grid1_GotFocus(null, null);
			UpdatePageSize();
			// The content callback already built an outline. This second build runs after a layout
			// pass, once templated children exist.
			RegenerateDocumentOutline();
		}

		/// <summary>
		/// Runs two passes over the content. The first gives every bookmarked top-level child, and
		/// every bookmarked element among its children, a new 50-character ID drawn from letters
		/// and digits. The second clears the tree and builds OutlineNodes that copy those IDs.
		/// Because the IDs are replaced on each call, nodes from an earlier call no longer match
		/// any element, which is why the tree is cleared first.
		/// </summary>
		private void GenerateOutline(DocumentScroller viewer, TreeView docOutline)
		{
			// Null or non-StackPanel content leaves an empty outline.
			if (!(viewer.DocumentContent is StackPanel)) {
				docOutline.Items.Clear();
				return;
			}
			Random random = new Random();
			foreach (FrameworkElement uIElement in (viewer.DocumentContent as StackPanel).Children) {
				if (uIElement == null)
					continue;
				if (DocumentOutline.GetBookmark(uIElement) != null) {
					IEnumerable<string> s = Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", 50);

					string uid = new string(s.Select(x => x[random.Next(x.Length)]).ToArray());
					DocumentOutline.SetUniqueID(uIElement, uid);
				}
				foreach (var child in InterfaceHelpers.GetChildren(uIElement, true)) {
					if (DocumentOutline.GetBookmark(child) != null) {
						IEnumerable<string> s = Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789", 50);

						string uid = new string(s.Select(x => x[random.Next(x.Length)]).ToArray());
						DocumentOutline.SetUniqueID(child, uid);
					}
				}
			}

			// build outline
			docOutline.Items.Clear();

			foreach (FrameworkElement uIElement in (viewer.DocumentContent as StackPanel).Children) {
				List<TreeViewItem> nodes = new List<TreeViewItem>();
				// The cast chooses the OutlineNode overload, and null means the top-level nodes
				// have no parent.
				GetTreeViewItems(uIElement, ref nodes, (OutlineNode)null);
				foreach (var treeViewItem in nodes) {
					docOutline.Items.Add(treeViewItem);
				}
			}
			UpdateDocOutline = true;
		}

		/// <summary>
		/// Counts only the direct children, because the flag passed to GetChildren is false.
		/// </summary>
		private int GetChildrenCount(UIElement item)
		{
			int res = 0;
			foreach (var child in InterfaceHelpers.GetChildren(item, false)) {
				res++;
			}
			return res;
		}

		/// <summary>
		/// Used as the print job description in PrintReport.
		/// </summary>
		private string reportName = "New Report";
		public string ReportName
		{
			get => reportName;
			set => SetField(ref reportName, value);
		}

		private void GenerateBookmarksUID()
		{
			Random random = new Random();
		}

		/// <summary>
		/// Only IsShown changes are handled. The node's ID is looked up in the current stack, so a
		/// toggle affects the focused pane. Any value other than true collapses the element, and an
		/// ID with no match does nothing.
		/// </summary>
		private void Node_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsShown") {
				var node = sender as OutlineNode;
				var uniqueID = DocumentOutline.GetUniqueID(node);
				var uIElement = FindCorrespondingSection(stack, uniqueID);
				if (uIElement == null)
					return;
				if (node.IsShown == true)
					uIElement.Visibility = Visibility.Visible;
				else
					uIElement.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Checks each top-level child first and then that child's children, and returns the first
		/// element whose ID matches, or null. Top-level items that are not FrameworkElements are
		/// skipped.
		/// </summary>
		private UIElement FindCorrespondingSection(StackPanel flowDocument, string uid)
		{
			foreach (UIElement item in flowDocument.Children) {
				FrameworkElement block = item as FrameworkElement;
				if (block == null)
					continue;
				if (DocumentOutline.GetUniqueID(block) == uid) {
					return block;
				} else {
					foreach (var child in InterfaceHelpers.GetChildren(block, true)) {
						if (DocumentOutline.GetUniqueID(child) == uid) {
							return child;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on part of the node text, in depth-first order. matchIndex picks among the
		/// matches, and a matchIndex past the last match throws.
		/// </summary>
		public OutlineNode GetTreeItem(string name, int matchIndex = 0)
		{
			List<OutlineNode> nodes = new List<OutlineNode>();
			foreach (OutlineNode parent in docOutline.Items) {
				foreach (OutlineNode node in GetNodes(parent)) {
					if (node.TextBlock.Text.Contains(name))
						nodes.Add(node);
				}
			}
			if (nodes.Count == 0)
				return null;
			return nodes[matchIndex];
		}

		/// <summary>
		/// Walks the tree pre-order: a node comes before all of its descendants, and siblings come
		/// in Items order.
		/// </summary>
		public IEnumerable<OutlineNode> GetNodes(OutlineNode node)
		{
			yield return node;
			foreach (OutlineNode item in node.Items) {
				foreach (var descendant in GetNodes(item)) {
					yield return descendant;
				}
			}
			yield break;
		}

		/// <summary>
		/// Rebuilds the focused pane's outline once its content has been laid out, so bookmarks
		/// inside templates are found.
		/// </summary>
		private void RegenerateDocumentOutline()
		{
			if (stack == null)
				return;
			stack.UpdateLayout();
			GenerateOutline(viewer as DocumentScroller, docOutline);
		}

		private void GetTreeViewItems(FrameworkElement uIElement, ref List<TreeViewItem> rtn, TreeViewItem parent)
		{
			OutlineNode node = null;
			GetTreeViewItems(uIElement, ref rtn, node);
		}

		/// <summary>
		/// A collapsed element ends the walk there, so it and everything under it stay out of the
		/// outline. A bookmarked element becomes a node under parent and then becomes the parent
		/// for what follows. Each visible direct child is then handled. A bookmarked child gets its
		/// own node, and its children are walked under it. An unbookmarked child is skipped, and
		/// its children are walked under the current parent. For example, a bookmarked panel "A"
		/// holding a plain Grid that holds a bookmarked TextBlock "B" gives A with B beneath it.
		/// </summary>
		private void GetTreeViewItems(FrameworkElement uIElement, ref List<TreeViewItem> rtn, OutlineNode parent)
		{
			OutlineNode node;
			if (uIElement.Visibility == System.Windows.Visibility.Visible) {
				node = null;
				string getBookmark = DocumentOutline.GetBookmark(uIElement);
				if (getBookmark != null) {
					node = new OutlineNode();
					node.TextBlock.PreviewMouseLeftButtonDown += TextBlock_PreviewMouseLeftButtonDown;
					node.PropertyChanged += Node_PropertyChanged;
					// The node carries the element's ID so that Node_PropertyChanged can find the
					// element again.
					DocumentOutline.SetUniqueID(node, DocumentOutline.GetUniqueID(uIElement));
					node.Bookmark = getBookmark;
					node.AddNode(parent, rtn);
					parent = node;
				}
			} else {
				return;
			}

			foreach (var child in InterfaceHelpers.GetChildren(uIElement, false)) {
				if (child.Visibility == System.Windows.Visibility.Visible) {
					node = null;
					string getBookmark = DocumentOutline.GetBookmark(child);
					if (getBookmark != null) {
						node = new OutlineNode();
						node.TextBlock.PreviewMouseLeftButtonDown += TextBlock_PreviewMouseLeftButtonDown;
						node.PropertyChanged += Node_PropertyChanged;
						DocumentOutline.SetUniqueID(node, DocumentOutline.GetUniqueID(child));
						node.Bookmark = getBookmark;
						node.AddNode(parent, rtn);
						foreach (FrameworkElement item in InterfaceHelpers.GetChildren(child, false)) {
							GetTreeViewItems(item, ref rtn, node);
						}
						continue;
					}
					foreach (FrameworkElement item in InterfaceHelpers.GetChildren(child, false)) {
						GetTreeViewItems(item, ref rtn, parent);
					}
				}
			}
		}

		private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
		}

		/// <summary>
		/// Each RelayCommand wraps one of the parameterless methods below.
		/// </summary>
		private void CreateCommands()
		{
			PrintCommand = new RelayCommand(PrintReport);

			PrintPreviewCommand = new RelayCommand(PrintPreview);

			SingleViewCommand = new RelayCommand(SingleView);
			FitHeightCommand = new RelayCommand(FitHeight);
			FitWidthCommand = new RelayCommand(FitWidth);
			TwoColumnViewCommand = new RelayCommand(TwoColumnView);
			TwoRowViewCommand = new RelayCommand(TwoRowView);
		}

		/// <summary>
		/// Places the panes in columns 0 and 2 and the splitter in column 1, each spanning the
		/// three rows.
		/// </summary>
		private void TwoColumnView()
		{
			Grid.SetRow(grid1, 0);
			Grid.SetColumnSpan(splitter, 1);
			splitter.Visibility = Visibility.Visible;
			grid2.Visibility = Visibility.Visible;
			Grid.SetColumnSpan(grid1, 1);
			Grid.SetColumnSpan(grid2, 1);
			Grid.SetColumn(grid2, 2);
			Grid.SetColumn(grid1, 0);
			Grid.SetRow(grid2, 0);
			Grid.SetColumn(splitter, 1);
			Grid.SetRow(splitter, 0);
			Grid.SetRowSpan(splitter, 3);
			Grid.SetRowSpan(grid1, 3);
			Grid.SetRowSpan(grid2, 3);
			splitter.VerticalAlignment = VerticalAlignment.Stretch;
			splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
		}

		/// <summary>
		/// Places the panes in rows 0 and 2 and the splitter in row 1, each spanning the three
		/// columns.
		/// </summary>
		private void TwoRowView()
		{
			Grid.SetRow(grid1, 0);
			Grid.SetColumnSpan(splitter, 3);
			splitter.Visibility = Visibility.Visible;
			grid2.Visibility = Visibility.Visible;
			Grid.SetColumnSpan(grid1, 3);
			Grid.SetColumnSpan(grid2, 3);
			Grid.SetColumn(grid2, 0);
			Grid.SetColumn(grid1, 0);
			Grid.SetRow(grid2, 2);
			Grid.SetRow(splitter, 1);
			Grid.SetColumn(splitter, 0);
			Grid.SetRowSpan(splitter, 1);
			Grid.SetRowSpan(grid1, 1);
			Grid.SetRowSpan(grid2, 1);
			splitter.VerticalAlignment = VerticalAlignment.Stretch;
			splitter.HorizontalAlignment = HorizontalAlignment.Stretch;
		}

		/// <summary>
		/// grid1 fills the whole 3 by 3 grid. Pane 2 and the splitter are collapsed, and their grid
		/// positions are left as they were.
		/// </summary>
		private void SingleView()
		{
			Grid.SetRow(grid1, 0);
			splitter.Visibility = Visibility.Collapsed;
			grid2.Visibility = Visibility.Collapsed;
			Grid.SetColumnSpan(grid1, 3);
			Grid.SetColumn(grid1, 0);
			Grid.SetRowSpan(grid1, 3);
		}

		public ICommand TwoColumnViewCommand { get; set; }

		public ICommand TwoRowViewCommand { get; set; }

		public ICommand SingleViewCommand { get; set; }

		public ICommand FitWidthCommand { get; set; }
		/// <summary>
		/// Always measures pane 1. A width of zero, as before the first layout, leaves the zoom
		/// unchanged.
		/// </summary>
		public void FitWidth()
		{
			var clientWidth = viewer1.ActualWidth;
			if (clientWidth == 0) {
				return;
			}
			var pageWidth = PageWidth;
			var ratio = clientWidth / pageWidth;
			// The 0.98 factor leaves a small gap. For example, an 800-wide pane on an 816-wide
			// page gives 800 / 816 * 0.98 ≈ 0.96.
			ZoomLevel = ratio * 0.98;
		}


		public ICommand FitHeightCommand { get; set; }
		/// <summary>
		/// Same as FitWidth but with heights: a 1000-high pane on a 1056-high page gives a zoom of
		/// about 0.928.
		/// </summary>
		public void FitHeight()
		{
			var clientWidth = viewer1.ActualHeight;
			if (clientWidth == 0) {
				return;
			}
			var pageWidth = PageHeight;
			var ratio = clientWidth / pageWidth;
			ZoomLevel = ratio * 0.98;
		}

		public ICommand PrintCommand { get; set; }
		/// <summary>
		/// Paginates the current pane's stack, wraps each page Visual in a FixedPage with
		/// PageMargin, and shows the FixedDocument in a modal DocumentViewer window.
		/// </summary>
		public void PrintPreview()
		{
			// Printing is set on the Project bound to the stack, if there is one, for the whole of
			// pagination and the dialog.
			Project p = stack.DataContext as Project;
			if (p != null) {
				p.Printing = true;
			}

			Paginator paginator = new Paginator(new Size(PageWidth, PageHeight), PageMargin)
			{
				headerLeft = headerLeft,
				headerRight = headerRight
			};
			// Passes the stack's children together with its DataContext and Resources.
			paginator.CreatePages(stack.Children, stack.DataContext, stack.Resources);

			FixedDocument fixedDoc = new FixedDocument();
			foreach (DocumentPage page in paginator.Pages) {
				FixedPage fixedPage = new FixedPage();
				fixedPage.Margin = PageMargin;
				fixedPage.Children.Add(page.Visual as Grid);
				fixedDoc.Pages.Add(new PageContent() { Child = fixedPage });
			}

			Window w = new Window();
			DocumentViewer d = new DocumentViewer();
			d.Document = fixedDoc;
			w.Content = d;
			w.ShowDialog();

			// Called only after the modal preview window closes, and before Printing is cleared.
			paginator.ResetSourceDocument();

			if (p != null) {
				p.Printing = false;
			}
		}
		/// <summary>
		/// Builds the same FixedDocument as PrintPreview, but only when the print dialog returns
		/// true, and sends it to the chosen printer.
		/// </summary>
		private void PrintReport()
		{
			PrintDialog printDialog = new PrintDialog();
			if (printDialog.ShowDialog() == true) {

				Project p = stack.DataContext as Project;
				if (p != null) {
					p.Printing = true;
				}
				Paginator paginator = new Paginator(new Size(PageWidth, PageHeight), PageMargin)
				{
					headerLeft = headerLeft,
					headerRight = headerRight
				};
				paginator.CreatePages(stack.Children, stack.DataContext, stack.Resources);

				FixedDocument fixedDoc = new FixedDocument();
				foreach (DocumentPage page in paginator.Pages) {
					FixedPage fixedPage = new FixedPage();
					fixedPage.Margin = PageMargin;
					fixedPage.Children.Add(page.Visual as Grid);
					fixedDoc.Pages.Add(new PageContent() { Child = fixedPage });
				}

				// reportName becomes the print job's description.
				printDialog.PrintDocument(fixedDoc.DocumentPaginator, reportName);

				paginator.ResetSourceDocument();

				if (p != null) {
					p.Printing = false;
				}
			}
		}

		public ICommand PrintPreviewCommand { get; set; }

		/// <summary>
		/// Lays the documents out at the page width, the way the paginator lays out their pages.
		/// </summary>
		public void UpdatePageSize()
		{
			// The border's Width includes its Padding, so the text column is PageWidth minus
			// DocumentMargin.
			viewer1.border.Width = PageWidth;
			viewer2.border.Width = PageWidth;
			viewer1.border.Padding = DocumentMargin;
			viewer2.border.Padding = DocumentMargin;
		}
		#endregion

		/// <summary>
		/// Replaces the outline of whichever pane was current last, adding the given nodes as they
		/// are.
		/// </summary>
		public void CreateOutline(List<OutlineNode> nodes)
		{
			docOutline.Items.Clear();
			foreach (var item in nodes) {
				docOutline.Items.Add(item);
			}
		}

		/// <summary>
		/// GotFocus bubbles, so focus anywhere inside grid2 makes pane 2 current.
		/// </summary>
		private void grid2_GotFocus(object sender, RoutedEventArgs e)
		{
			viewer = viewer2;
			stack = viewer2.DocumentContent as StackPanel;
			docOutline = docOutline2;
		}

		private void grid1_GotFocus(object sender, RoutedEventArgs e)
		{
			viewer = viewer1;
			stack = viewer1.DocumentContent as StackPanel;
			docOutline = docOutline1;
		}
	}
}
