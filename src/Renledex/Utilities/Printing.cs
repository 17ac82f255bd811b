/*
 * Prepares WPF content for printing by restyling DevExpress editors and buttons into a static
 * look, flattening nested containers into a flat list of elements, and wrapping those elements as
 * FlowDocument blocks. SplitItem is the recursive entry point: GetSplitRoutine picks a splitter by
 * element type, and each splitter detaches children from their parent. It carries over each
 * child's DataContext and the parent's resources, then passes the child back into SplitItem.
 * GetPrintingBlocks puts each resulting element into a BlockUIContainer, which needs elements
 * without a parent. ForceRenderFlowDocument and RenderInBackground force layout, so content is
 * realised before it is printed.
 */
namespace Renledex.Utilities
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Threading;
    using System.Xml;

    using DevExpress.Xpf.Editors;

    using Renledex.Core;
    using Renledex.Interface;

    #endregion

    /// <summary>
    /// Holds no mutable state; every method works only on the elements passed in, so calls can be
    /// made in any order on the UI thread.
    /// </summary>
    public static class Printing
    {
        #region Static Fields

        /// <summary>
        /// XAML for a throwaway host window; ForceRenderFlowDocument parses it on each call and
        /// looks up the FlowDocumentScrollViewer by the name "viewer".
        /// </summary>
        private static readonly string ForceRenderFlowDocumentXaml =
            @"<Window xmlns=""http://schemas.microsoft.com/netfx/2007/xaml/presentation""
                                                                          xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">
                                                                       <FlowDocumentScrollViewer Name=""viewer""/>
                                                                  </Window>";

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Creates the printing dictionary.
        /// </summary>
        public static ResourceDictionary CreatePrintingDictionary()
        {
            // Keys are types, so each Style acts as an implicit style for elements of exactly that
            // type wherever this dictionary is in scope. Buttons and toggle buttons are collapsed,
            // ucDontPrint is hidden, and the editors are switched to a display-only mode.
            return new ResourceDictionary
                       {
                           { typeof(TextEdit), TextEditPrintingStyle() }, 
                           { typeof(DateEdit), DateEditPrintingStyle() }, 
                           { typeof(ComboBoxEdit), ComboBoxEditPrintingStyle() }, 
                           { typeof(SpinEdit), SpinEditPrintingStyle() }, 
                           { typeof(Button), ButtonPrintingStyle() }, 
                           { typeof(ToggleButton), ToggleButtonPrintingStyle() }, 
                           { typeof(ucDontPrint), DontPrintStyle() }
                       };
        }

        /// <summary>
        /// Forces the render flow document. See http://blogs.msdn.com/reportingservices/archive/2008/05/02/to-get-wpf-flowdocuments-to-print-properly-from-a-wcf-service-you-must-force-the-document-to-render.aspx
        /// </summary>
        /// <param name="document">The document.</param>
        public static void ForceRenderFlowDocument(FlowDocument document)
        {
            // A fresh window is parsed from the XAML on every call, so no window or viewer is
            // shared between documents.
            using(var reader = new XmlTextReader(new StringReader(ForceRenderFlowDocumentXaml)))
            {
                var window = XamlReader.Load(reader) as Window;
                var viewer = LogicalTreeHelper.FindLogicalNode(window, "viewer") as FlowDocumentScrollViewer;
                viewer.Document = document;
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                // Placing the window at int.MaxValue on both axes puts it far off any screen, so
                // Show() runs layout and rendering without anything visible appearing;
                // ShowInTaskbar false keeps it off the taskbar too.
                window.Top = int.MaxValue;
                window.Left = int.MaxValue;
                window.ShowInTaskbar = false;
                window.Show();
                // Invoking an empty action at Loaded priority blocks until the dispatcher has
                // processed the higher-priority work already queued, including Render, so the
                // document has been laid out and rendered when the call returns.
                Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Loaded, (Action)(() =>
                    { }));
                // The document is detached from the viewer before the window closes, so the viewer
                // no longer owns it and it can be placed in another viewer or printed afterwards.
                viewer.Document = null;
                window.Close();
            }
        }

        /// <summary>
        /// Gets the printing blocks.
        /// </summary>
        /// <param name="elements">The elements.</param>
        public static IEnumerable<Block> GetPrintingBlocks(List<UIElement> elements)
        {
            // The list is built eagerly, so every element is placed in its container before the
            // caller enumerates the result.
            var result = new List<Block>();
            foreach(var element in elements)
            {
                var parent = element.TryFindParent<FrameworkElement>();
                if(parent != null)
                {
                    Debugger.Break();
                }

                // BlockUIContainer takes the element as its child, which requires that the element
                // has no other parent; the split routines detach elements for this reason.
                var container = new BlockUIContainer { Child = element };
                if(element is ucPageBreak)
                {
                    // A ucPageBreak element forces a new page to start at its block, so it prints
                    // at the top of a page.
                    container.BreakPageBefore = true;
                }

                result.Add(container);
            }

            return result;
        }

        /// <summary>
        /// Merges the resource dictionaries.
        /// </summary>
        /// <param name="resources1">The resources1.</param>
        /// <param name="resources2">The resources2.</param>
        public static ResourceDictionary MergeResourceDictionaries(ResourceDictionary resources1, ResourceDictionary resources2)
        {
            // The returned dictionary has no entries of its own; lookups fall through to the
            // merged dictionaries, and on a duplicate key the later one (resources2) wins because
            // merged dictionaries are searched from last to first.
            return new ResourceDictionary { MergedDictionaries = { resources1, resources2 } };
        }

        /// <summary>
        /// Renders in background.
        /// </summary>
        /// <param name="ic">The ic.</param>
        public static void RenderInBackground(FrameworkElement ic)
        {
            // Hosting the element in a Viewbox and measuring with an unbounded size runs a full
            // layout pass off-screen; for an ItemsControl this generates the item containers that
            // GetContentPresenters later walks.
            var vb = new Viewbox();
            vb.Child = ic;
            vb.Measure(new Size(double.MaxValue, double.MaxValue));
            vb.Arrange(new Rect(vb.DesiredSize));
            vb.UpdateLayout();
            // The child is released again so the element has no parent afterwards and can be put
            // into a page block or another container.
            vb.Child = null;
        }

        /// <summary>
        /// Setups the content for printing.
        /// </summary>
        /// <param name="ele">The ele.</param>
        public static void SetupContentForPrinting(FrameworkElement ele)
        {
            var dict = CreatePrintingDictionary();
            // Because the printing dictionary is merged second, its type-keyed styles override any
            // same-type style already in the element's own resources.
            ele.Resources = MergeResourceDictionaries(ele.Resources, dict);
        }

        /// <summary>
        /// Splits the item.
        /// </summary>
        /// <param name="ele">The ele.</param>
        public static IEnumerable<FrameworkElement> SplitItem(FrameworkElement ele)
        {
            // Splitting is lazy: nothing happens until the result is enumerated. Elements with no
            // routine, including collapsed ones, come back unchanged. A splittable element whose
            // Visibility is Hidden yields nothing at all.
            var splitRoutine = GetSplitRoutine(ele);
            if(splitRoutine == null)
            {
                yield return ele;
            }
            else if(ele.Visibility == Visibility.Visible)
            {
                var items = splitRoutine(ele);
                foreach(var item in items)
                {
                    yield return item;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Collapsed rather than hidden, so buttons take no space on the printed page.
        /// </summary>
        private static Style ButtonPrintingStyle()
        {
            return new Style(typeof(Button)) { Setters = { new Setter(UIElement.VisibilityProperty, Visibility.Collapsed) } };
        }

        /// <summary>
        /// Inactive in-place mode with no border and no editor buttons makes the combo box print as
        /// its plain value text; SpinEdit and DateEdit below use the same three setters.
        /// </summary>
        private static Style ComboBoxEditPrintingStyle()
        {
            return new Style(typeof(ComboBoxEdit))
                       {
                           Setters =
                               {
                                   new Setter(BaseEdit.EditModeProperty, EditMode.InplaceInactive), 
                                   new Setter(BaseEdit.ShowBorderProperty, false), 
                                   new Setter(ButtonEdit.ShowEditorButtonsProperty, false)
                               }
                       };
        }

        private static Style SpinEditPrintingStyle()
        {
            return new Style(typeof(SpinEdit))
                       {
                           Setters =
                               {
                                   new Setter(BaseEdit.EditModeProperty, EditMode.InplaceInactive), 
                                   new Setter(BaseEdit.ShowBorderProperty, false), 
                                   new Setter(ButtonEdit.ShowEditorButtonsProperty, false)
                               }
                       };
        }

        private static Style DateEditPrintingStyle()
        {
            return new Style(typeof(DateEdit))
                       {
                           Setters =
                               {
                                   new Setter(BaseEdit.EditModeProperty, EditMode.InplaceInactive), 
                                   new Setter(BaseEdit.ShowBorderProperty, false), 
                                   new Setter(ButtonEdit.ShowEditorButtonsProperty, false)
                               }
                       };
        }

        /// <summary>
        /// Hidden instead of Collapsed keeps the control's space on the page, so surrounding
        /// content stays where it was laid out, just with a blank area.
        /// </summary>
        private static Style DontPrintStyle()
        {
            return new Style(typeof(ucDontPrint)) { Setters = { new Setter(UIElement.VisibilityProperty, Visibility.Hidden) } };
        }

        /// <summary>
        /// Captures each child's DataContext before the panel is cleared, because a child that only
        /// inherited its DataContext from the panel would lose it once detached. Reassigning it
        /// makes the value local. Non-FrameworkElement children would fail the foreach cast.
        /// </summary>
        private static IEnumerable<FrameworkElement> GetChildren(StackPanel sp)
        {
            var items = new List<FrameworkElement>();
            var itemSource = new Dictionary<FrameworkElement, object>();

            foreach(FrameworkElement element in sp.Children)
            {
                items.Add(element);
                itemSource.Add(element, element.DataContext);
            }

            sp.Children.Clear();

            foreach(var item in items)
            {
                // The panel's resources are merged in so that styles and resources the child found
                // through the panel still resolve after it leaves the panel.
                item.Resources = MergeResourceDictionaries(item.Resources, sp.Resources);
                item.DataContext = itemSource[item];
            }

            return items;
        }

        private static UIElement GetContent(ContentPresenter cp)
        {
            // Builds a new ContentControl with the presenter's template and content, producing an
            // independent copy of the item's visual tree. This copy can be taken apart without
            // disturbing the ItemsControl's own containers.
            var container = new ContentControl { ContentTemplate = cp.ContentTemplate, Content = cp.Content };
            container.ApplyTemplate();
            // First() throws if the templated control yields no element, so every item template
            // must produce at least one.
            var ele = container.GetChildren(false).First();
            // Measuring with infinite size and arranging at the desired size gives the copied tree
            // real layout before its children are pulled out.
            ele.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            ele.Arrange(new Rect(ele.DesiredSize));
            return ele;
        }

        /// <summary>
        /// Walks the visual tree depth-first and yields presenters in visual order. It does not
        /// descend into a ContentPresenter, so presenters nested inside an item's template are not
        /// returned separately. A null parent yields nothing, and children that are not UIElements
        /// are skipped.
        /// </summary>
        private static IEnumerable<ContentPresenter> GetContentPresenters(UIElement parent, bool recurse)
        {
            if(parent == null)
            {
                yield break;
            }

            var count = VisualTreeHelper.GetChildrenCount(parent);
            for(int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i) as UIElement;
                if(child == null)
                {
                    continue;
                }

                if(child is ContentPresenter)
                {
                    yield return child as ContentPresenter;
                }

                if(recurse && !(child is ContentPresenter))
                {
                    foreach(var grandChild in GetContentPresenters(child, true))
                    {
                        if(grandChild == null)
                        {
                            continue;
                        }

                        yield return grandChild;
                    }
                }
            }
        }

        /// <summary>
        /// The order of the type checks decides which splitter runs. Only a vertical StackPanel is
        /// split, so a horizontal one stays whole, and DataGrid is excluded from the ItemsControl
        /// branch. Elements without AllowSplit set get no routine.
        /// </summary>
        private static Func<FrameworkElement, IEnumerable<FrameworkElement>> GetSplitRoutine(FrameworkElement ele)
        {
            if(ele == null || ele.Visibility == Visibility.Collapsed)
            {
                return null;
            }

            var splitChildren = DocumentOutline.GetAllowSplit(ele);
            if(!splitChildren)
            {
                return null;
            }

            if(ele is StackPanel && (ele as StackPanel).Orientation == Orientation.Vertical)
            {
                return SplitStackPanel;
            }

            if(ele is ItemsControl && !(ele is DataGrid))
            {
                return SplitItemsControl;
            }

            if(ele is UserControl)
            {
                return SplitUserControl;
            }

            if(ele is ucPageBreak)
            {
                return SplitPage;
            }

            return null;
        }

        private static FrameworkElement RemoveContent(UserControl uc)
        {
            // Same DataContext capture as GetChildren: the value is read before Content is cleared
            // and written back so the child keeps it once detached.
            var child = uc.Content as FrameworkElement;
            var dataContext = child.DataContext;
            uc.Content = null;
            child.DataContext = dataContext;
            child.Resources = MergeResourceDictionaries(child.Resources, uc.Resources);
            return child;
        }

        private static IEnumerable<FrameworkElement> SplitItemsControl(FrameworkElement arg)
        {
            var ic = arg as ItemsControl;
            var dataContext = ic.DataContext;
            // Setting DataContext to null and back forces every binding on the control, including
            // ItemsSource, to re-evaluate before rendering.
            ic.DataContext = null;
            ic.DataContext = dataContext;
            // The off-screen render generates the item containers; without it the
            // ContentPresenters searched below would not exist yet.
            RenderInBackground(ic);

            var result = new List<FrameworkElement>();

            if(ic == null || ic.Items.Count <= 0)
            {
                return result;
            }

            // Each presenter stands for one item. Its template copy's top-level children are
            // handled by kind: StackPanel children are split one by one with the item as
            // DataContext, a TextBlock becomes a new TextBlock, a Grid is rebuilt, and any other
            // kind throws.
            foreach(var cp in GetContentPresenters(ic, true))
            {
                cp.ApplyTemplate();
                var element = GetContent(cp);
                if(element != null)
                {
                    foreach(FrameworkElement child in element.GetChildren(false))
                    {
                        if(child is StackPanel)
                        {
                            foreach(FrameworkElement grandChild in child.GetChildren(false))
                            {
                                grandChild.Resources = MergeResourceDictionaries(grandChild.Resources, ic.Resources);
                                grandChild.DataContext = null;
                                // Clearing DataContext before setting the item guarantees a change
                                // is seen even when the same object was already assigned, so
                                // bindings refresh.
                                grandChild.DataContext = cp.Content;
                                result.AddRange(SplitItem(grandChild));
                            }

                            (child as StackPanel).Children.Clear();
                        }
                        else if(child is TextBlock)
                        {
                            // Only the Text value is carried over, so other TextBlock settings of
                            // the template copy do not reach the new block.
                            var tb = new TextBlock();
                            tb.Resources = MergeResourceDictionaries(tb.Resources, ic.Resources);
                            tb.Text = (child as TextBlock).Text;
                            result.Add(tb);
                        }
                        else if(child is Grid)
                        {
                            var grid = new Grid();
                            foreach(var rd in (child as Grid).RowDefinitions)
                            {
                                // New row and column definitions are created for the new grid with
                                // the same sizes and shared-size groups. Moved children keep their
                                // Grid.Row and Grid.Column values, so they land in the same cells.
                                grid.RowDefinitions.Add(new RowDefinition { Height = rd.Height, MinHeight = rd.MinHeight, MaxHeight = rd.MaxHeight, SharedSizeGroup = rd.SharedSizeGroup });
                            }

                            foreach(var cd in (child as Grid).ColumnDefinitions)
                            {
                                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = cd.Width, MinWidth = cd.MinWidth, MaxWidth = cd.MaxWidth, SharedSizeGroup = cd.SharedSizeGroup });
                            }

                            grid.Resources = MergeResourceDictionaries(grid.Resources, ic.Resources);
                            grid.DataContext = cp.DataContext;
                            // Children are collected first because the collection cannot change
                            // while being enumerated, and each child must leave the old grid
                            // before it can join the new one.
                            var children = new List<object>();
                            foreach(var grandChild in (child as Grid).Children)
                            {
                                children.Add(grandChild);
                            }

                            (child as Grid).Children.Clear();
                            foreach(var grandChild in children)
                            {
                                grid.Children.Add(grandChild as FrameworkElement);
                            }

                            result.Add(grid);
                            // The rebuilt grid is laid out off-screen so its moved children are
                            // measured and arranged before printing.
                            RenderInBackground(grid);
                        }
                        else
                        {
                            // Fails loudly rather than dropping content, naming the unsupported
                            // child type so the item template can be adjusted.
                            throw new Exception(string.Format("Cannot split {0} in items control. See Renledex.Ultilities.Printing.SplitItemsControl", child.GetType()));
                        }
                    }
                }
            }

            // Clearing ItemsSource drops the generated item containers, and UpdateLayout applies
            // that at once.
            ic.ItemsSource = null;
            ic.UpdateLayout();

            return result;
        }

        private static IEnumerable<FrameworkElement> SplitPage(FrameworkElement arg)
        {
            var result = new List<FrameworkElement>();
            // The loop body runs at most once. The page element itself is kept in the result,
            // ahead of its content, so GetPrintingBlocks can mark a page break before it.
            for(var page = arg as ucPageBreak; page != null && page.Visibility != Visibility.Collapsed; )
            {
                result.Add(page);
                var ele = page.Child as FrameworkElement;

                if(ele == null)
                {
                    break;
                }

                // The child's DataContext and the page's resources are kept before the child is
                // detached, then the child is split further.
                var dataContext = ele.DataContext;
                page.Child = null;
                ele.DataContext = dataContext;
                ele.Resources = MergeResourceDictionaries(ele.Resources, page.Resources);
                result.AddRange(SplitItem(ele));

                break;
            }

            return result;
        }

        private static IEnumerable<FrameworkElement> SplitStackPanel(FrameworkElement arg)
        {
            var sp = arg as StackPanel;
            var result = new List<FrameworkElement>();
            // The loop body runs at most once, so only the given panel's direct children are taken
            // out and each is split recursively; a collapsed panel yields an empty list.
            for(var item = sp; item != null; item = VisualTreeHelper.GetParent(item) as StackPanel)
            {
                if(sp == null || sp.Visibility == Visibility.Collapsed)
                {
                    break;
                }

                foreach(var ele in GetChildren(sp))
                {
                    result.AddRange(SplitItem(ele));
                }

                break;
            }

            return result;
        }

        /// <summary>
        /// Unwraps a UserControl: without AllowSplit the control is kept whole. Otherwise its
        /// Content is detached by RemoveContent and split recursively, and the shell itself is left
        /// out of the result.
        /// </summary>
        private static IEnumerable<FrameworkElement> SplitUserControl(FrameworkElement arg)
        {
            var uc = arg as UserControl;
            var result = new List<FrameworkElement>();
            for(var item = uc; item != null; item = VisualTreeHelper.GetParent(item) as UserControl)
            {
                if(uc.Visibility == Visibility.Collapsed)
                {
                    break;
                }

                var splitChildren = DocumentOutline.GetAllowSplit(uc);
                if(!splitChildren)
                {
                    result.Add(uc);
                    break;
                }

                var child = RemoveContent(uc);
                result.AddRange(SplitItem(child));

                break;
            }

            return result;
        }

        /// <summary>
        /// TextEdit only switches to inactive in-place mode; unlike the other editors it keeps its
        /// border.
        /// </summary>
        private static Style TextEditPrintingStyle()
        {
            return new Style(typeof(TextEdit)) { Setters = { new Setter(BaseEdit.EditModeProperty, EditMode.InplaceInactive) } };
        }

        /// <summary>
        /// Toggle buttons are collapsed like plain buttons, so they leave no gap on the page.
        /// </summary>
        private static Style ToggleButtonPrintingStyle()
        {
            return new Style(typeof(ToggleButton))
                       {
                           Setters = { new Setter(UIElement.VisibilityProperty, Visibility.Collapsed) }
                       };
        }

        private static void Window_ContentRendered(object sender, EventArgs e)
        {
            var window = sender as Window;

            (window.Content as FlowDocumentScrollViewer).Document = null;
            window.Close();
        }

        #endregion
    }
}
