/*
 * Splits a panel's child elements into fixed-size printable pages for WPF printing through
 * DocumentPaginator. CreatePages moves every element out of the panel into a queue, builds a
 * three-row Grid for each page, and lets AddContentToPage take elements from the front of the
 * queue until one does not fit. Vertical stack panels and ItemsControls that allow splitting are
 * broken into smaller pieces, which go back at the front of the queue. A second pass adds headers
 * and "Page n of N" footers once the page count is known. Placed elements are recorded in
 * sourceItems so that ResetSourceDocument can take them off the pages and return them to the
 * original panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Renledex.Interface
{
    public class Paginator : DocumentPaginator
    {
        #region Properties

        /// <summary>
        /// Header and footer texts are read when CreatePages adds the header and footer rows.
        /// footerRight is overwritten with each page's "Page n of N" text, so a value set
        /// beforehand is not shown on header pages.
        /// </summary>
        public string footerCenter;
        public string footerLeft;
        public string footerRight;
        public string headerLeft;
        public string headerRight;
        /// <summary>
        /// Assigned only at the end of CreatePages, so PageCount, GetPage and ResetSourceDocument
        /// rely on CreatePages having run first.
        /// </summary>
        public List<DocumentPage> Pages;
        /// <summary>
        /// The panel that CreatePages empties and that ResetSourceDocument fills again with the
        /// placed elements.
        /// </summary>
        private UIElementCollection sourceCollection;
        /// <summary>
        /// Every element placed on a page, in the order it was placed, including pieces produced by
        /// splitting panels.
        /// </summary>
        private List<UIElement> sourceItems = new List<UIElement>();

        /// <summary>
        /// PageMargin gives the default side widths and also the heights of the header row (top)
        /// and the footer row (bottom) of each page.
        /// </summary>
        public Paginator(Size pageSize, Thickness pageMargin)
        {
            PageSize = pageSize;
            PageMargin = pageMargin;
        }

        public override bool IsPageCountValid
        {
            get
            {
                // Pagination is finished inside CreatePages, so the count is reported as final.
                return true;
            }
        }

        public override int PageCount
        {
            get
            {
                return Pages.Count;
            }
        }

        public Thickness PageMargin { get; set; }
        public override Size PageSize { get; set; }

        public override IDocumentPaginatorSource Source
        {
            get
            {
                return null;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Create pages based on number of sections in the given display collection. One visual per page
        /// </summary>
        public void CreatePages(UIElementCollection displayCollection, object dataContext, ResourceDictionary dict)
        {
            // Kept so that ResetSourceDocument can return the elements to this panel.
            sourceCollection = displayCollection;

            Queue<UIElement> queue = new Queue<UIElement>();

            int count = displayCollection.Count;
            // Index 0 is always read because each RemoveAt shifts the remaining elements down, and
            // count is read before the loop because Count shrinks. Removing an element detaches it
            // from the panel so it can later be added to a page's StackPanel.
            for (int i = 0; i < count; i++)
            {
                UIElement element = displayCollection[0];
                displayCollection.RemoveAt(0);
                queue.Enqueue(element);
            }
            List<DocumentPage> localPages = new List<DocumentPage>();
            List<bool> allowHeaders = new List<bool>();
            List<bool> allowFooters = new List<bool>();
            List<string> pageHeaderContent = new List<string>();

            while (queue.Count > 0)
            {
                // Each page's settings come from the element at the front of the queue, which is
                // the one that will start the page.
                var allowHeaderFooter = DocumentOutline.GetAllowHeaderFooters(queue.Peek());
                double left = PageMargin.Left;
                double right = PageMargin.Right;
                double top = PageMargin.Top;
                double bottom = PageMargin.Bottom;
                var customMargin = DocumentOutline.GetCustomPageMargins(queue.Peek());

                // A page without a header and footer has no margins at all, so its content uses
                // the full page.
                if (allowHeaderFooter == false)
                {
                    left = 0;
                    right = 0;
                    top = 0;
                    bottom = 0;
                }
                // Custom margins apply only when all four sides are non-zero. For example, (20,
                // 20, 20, 0) is ignored and the margins chosen above stay.
                if (customMargin.Left != 0 && customMargin.Top != 0 && customMargin.Right != 0 && customMargin.Bottom != 0)
                {
                    left = customMargin.Left;
                    right = customMargin.Right;
                    top = customMargin.Top;
                    bottom = customMargin.Bottom;
                }

                // Rows 0 and 2 hold the header and footer at the top and bottom margin heights,
                // and row 1 takes the rest. The side margins are set on the Grid itself.
                Grid grid = new Grid();
                grid.Margin = new Thickness(left, 0, right, 0);
                AddGridRow(grid, new GridLength(top));
                AddGridRow(grid, new GridLength(1, GridUnitType.Star));
                AddGridRow(grid, new GridLength(bottom));

                double controlWidth = PageSize.Width - (left + right);
                double controlHeight = PageSize.Height;

                // The grid is laid out before any content is added so that row 1's ActualHeight is
                // the space AddContentToPage can fill. For example, a page 1056 high with top and
                // bottom of 96 gives 864.
                grid.Measure(new Size(controlWidth, controlHeight));
                grid.Arrange(new Rect(left, top, controlWidth, controlHeight));

                var contentControl = new ContentControl();
                var stackPanel = new StackPanel();
                stackPanel.DataContext = dataContext;
                stackPanel.Resources = dict;
                // Fills the panel from the front of the queue. The queue object may be replaced
                // when an element is split.
                GetPageContent(ref stackPanel, grid, ref queue);
                // Measured with almost unbounded space to read the content's natural height.
                stackPanel.Measure(new Size(1e7, 1e8));
                // A page that ends up empty is dropped and a new one is started. This happens, for
                // instance, when the front element carried a page break: AddContentToPage clears
                // the flag, so the next pass places that element.
                if (stackPanel.DesiredSize.Height == 0 && queue.Count > 0)
                {
                    continue;
                }
                // The first element on the page decides whether the page gets a header, whether it
                // gets a left-only footer, and what the header title is. These three lists stay
                // index-aligned with localPages.
                allowHeaders.Add(DocumentOutline.GetAllowHeaderFooters(stackPanel.Children[0]));
                allowFooters.Add(DocumentOutline.GetAllowLeftFooter(stackPanel.Children[0]));
                pageHeaderContent.Add(DocumentOutline.GetPageTitle(stackPanel.Children[0]));
                contentControl.Content = stackPanel;
                contentControl.SetValue(Grid.RowProperty, 1);

                grid.Children.Add(contentControl);

                controlWidth = PageSize.Width - (left + right);
                grid.Measure(new Size(controlWidth, controlHeight));
                grid.Arrange(new Rect(left, top, controlWidth, controlHeight));
                // Fixes the content row at the pixel height that layout gave it, replacing the
                // star size.
                grid.RowDefinitions[1].Height = new GridLength(grid.RowDefinitions[1].ActualHeight);

                localPages.Add(new DocumentPage(grid));
            }

            // Headers and footers are added in a second pass because the "Page n of N" footer
            // needs the final page count.
            int j = 0;
            foreach (DocumentPage page in localPages)
            {
                if (allowHeaders[j])
                {
                    var grid = page.Visual as Grid;
                    var header = new ContentControl();
                    header.Resources = dict;
                    // No row is set on the header, so it sits in row 0, above the content.
                    header.Content = CreateDocumentHeader(pageHeaderContent[j]);
                    grid.Children.Add(header);

                    var footer = new ContentControl();
                    footer.Resources = dict;
                    // For the page at index 2 of 5 this gives "Page 3 of 5". The same field is
                    // rewritten for each page.
                    footerRight = "Page " + (j + 1) + " of " + localPages.Count;
                    // printRight keeps its default of true, so all three footer texts are shown.
                    footer.Content = CreateDocumentFooter(true, true);
                    footer.SetValue(Grid.RowProperty, 2);
                    grid.Children.Add(footer);
                }
                else
                {
                    if (allowFooters[j])
                    {
                        var grid = page.Visual as Grid;
                        var footer = new ContentControl();
                        footer.Resources = dict;
                        // Pages that allow the footer but not the header show only the left footer
                        // text.
                        footer.Content = CreateDocumentFooter(true, false, false);
                        footer.SetValue(Grid.RowProperty, 2);
                        grid.Children.Add(footer);
                    }
                }
                j++;
            }
            Pages = localPages;
        }

        /// <summary>
        /// Return the content presenters found in the visual tree below the given element
        /// </summary>
        public IEnumerable<ContentPresenter> GetContentPresenters(UIElement parent, bool recurse)
        {
            // A null parent gives an empty sequence.
            if (parent == null)
            {
                yield break;
            }

            int childrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i) as UIElement;

                if (child == null)
                {
                    continue;
                }
                // The search stops at a ContentPresenter and does not look inside it. With recurse
                // false, only direct children are examined.
                if (child is ContentPresenter)
                {
                    yield return child as ContentPresenter;
                }
                else if (recurse)
                {
                    foreach (ContentPresenter presenter in GetContentPresenters(child, true))
                    {
                        if (presenter != null)
                        {
                            yield return presenter;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Return DocumentPage given a page number
        /// </summary>
        public override DocumentPage GetPage(int pageNumber)
        {
            // pageNumber is zero-based.
            return Pages[pageNumber];
        }

        /// <summary>
        /// Reset the source document to its original state
        /// </summary>
        public void ResetSourceDocument()
        {
            foreach (DocumentPage page in Pages)
            {
                // Row 1 holds the ContentControl with the page's StackPanel. The header in row 0
                // and the footer in row 2 are left in place.
                Grid child = page.Visual as Grid;
                for (int c = 0; c < child.Children.Count; c++)
                {
                    if (Grid.GetRow(child.Children[c]) == 1)
                    {
                        StackPanel stack = (child.Children[c] as ContentControl).Content as StackPanel;
                        for (int i = 0; i < stack.Children.Count; i++)
                        {
                            // Index 0 is always removed and i is stepped back, so the loop runs
                            // until the panel is empty. The elements must be detached here because
                            // a WPF element can have only one parent, and they are re-added to
                            // sourceCollection below.
                            stack.Children.RemoveAt(0);
                            i--;
                        }
                        break;
                    }
                }
            }
            // Re-adds each recorded element, in the order it was placed.
            foreach (FrameworkElement item in sourceItems)
            {
                sourceCollection.Add(item);
            }
        }

        /// <summary>
        /// Given queue of objects determine which to add to the page content
        /// </summary>
        private bool AddContentToPage(ref StackPanel content, ref Queue<UIElement> eles, Grid pageGrid)
        {
            // Returns true when the caller should try to place the next element on this page, and
            // false to close the page. The available height is row 1 of the page grid laid out by
            // CreatePages.
            double contentHeight = pageGrid.RowDefinitions[1].ActualHeight;
            var ele = eles.Peek();

            // determine if there is an indicator to break the page
            bool breakPage = DocumentOutline.GetPageBreak(ele);
            // The flag is cleared before returning. The element stays at the front of the queue
            // and starts the next page instead of ending every new page again.
            if (breakPage)
            {
                DocumentOutline.SetPageBreak(ele, false);
                return false;
            }
            ele.UpdateLayout();

            bool allowHeaderSplit = DocumentOutline.GetAllowSplit(ele);

            // render the element on its own so its desired size is known
            var viewbox = new Viewbox() { Child = ele };
            // Measuring the element alone inside a temporary Viewbox with unbounded space gives
            // its natural DesiredSize. Child is then set back to null so the element has no parent
            // and can be added to the page.
            viewbox.Measure(new Size(double.MaxValue, double.MaxValue));
            viewbox.Arrange(new Rect(viewbox.DesiredSize));
            viewbox.UpdateLayout();
            viewbox.Child = null;

            // Gives the height of what is already on the page.
            content.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            content.Arrange(new Rect(PageMargin.Left, PageMargin.Top, pageGrid.ActualWidth, pageGrid.ActualHeight));

            // Example: with row height 900, content 600 and element 300, the element fits exactly.
            bool fits = contentHeight >= content.DesiredSize.Height + ele.DesiredSize.Height;
            // An element that cannot be split is placed on an empty page even if it is taller than
            // the page, so it is never held back forever.
            if (fits || (content.DesiredSize.Height == 0 && !allowHeaderSplit))
            {
                var added = eles.Dequeue();
                if ((added as FrameworkElement).Parent != null)
                {
                    System.Diagnostics.Debugger.Break();
                }
                content.Children.Add(added);
                // Recorded for ResetSourceDocument, which puts the placed elements back.
                sourceItems.Add(added);
                // These heights are the ones measured before the add, so the result is true only
                // if room strictly remains. With 900, 600 and 300 it returns false and the page
                // closes; with an element of 200 it returns true.
                return contentHeight > content.DesiredSize.Height + ele.DesiredSize.Height;
            }

            // An unsplittable element that does not fit stays in the queue and begins the next
            // page.
            if (!allowHeaderSplit)
            {
                return false;
            }

            #region determine if we should split single element

            // A splittable element is broken up only if it is a StackPanel, or a UserControl whose
            // Content is a StackPanel.
            StackPanel panel = null;
            if (ele is UserControl)
            {
                if ((ele as UserControl).Content is StackPanel)
                {
                    panel = (ele as UserControl).Content as StackPanel;
                }
            }
            else
            {
                panel = ele as StackPanel;
            }

            // a vertical stack panel is split into its children
            if (panel != null && panel.Orientation == Orientation.Vertical)
            {
                // A vertical panel is broken into its children, which go to the front of the queue
                // in their own order, ahead of the remaining elements. The panel's left margin is
                // added to each child so the indent is kept. The panel's DataContext, when it has
                // one, is copied because a child removed from the panel no longer inherits it;
                // otherwise the child inherits the page's.
                var q = new Queue<UIElement>();
                eles.Dequeue();
                Thickness panelMargin = panel.Margin;

                while (panel.Children.Count > 0)
                {
                    var child = panel.Children[0] as FrameworkElement;
                    Thickness margin = child.Margin;
                    margin.Left += panelMargin.Left;
                    child.Margin = margin;
                    panel.Children.RemoveAt(0);
                    if (panel.DataContext != null)
                    {
                        child.DataContext = panel.DataContext;
                    }
                    q.Enqueue(child);
                }

                while (eles.Count > 0)
                {
                    q.Enqueue(eles.Dequeue());
                }
                eles = q;
                // Returning true keeps filling this page, starting with the panel's first child.
                return true;
            }

            // DataGrid is an ItemsControl but is never split. It waits for the next page instead,
            // unless the page is still empty, where it takes the page on its own.
            if (!(ele is ItemsControl) || ele is DataGrid)
            {
                // Any splittable element that is neither a vertical panel nor an ItemsControl,
                // such as a horizontal panel, follows the same rule as DataGrid.
                if (content.DesiredSize.Height == 0)
                {
                    var added = eles.Dequeue();
                    content.Children.Add(added);
                    sourceItems.Add(added);
                }
                return false;
            }

            // The ItemsControl leaves the queue and its pieces take its place at the front.
            // Returning true lets those pieces fill the rest of this page.
            var ic = eles.Dequeue() as ItemsControl;
            SplitItemsControl(ic, ref eles);

            #endregion determine if we should split single element

            return true;
        }

        /// <summary>
        /// Each call appends a row, so the three calls in CreatePages create rows 0, 1 and 2 in
        /// that order.
        /// </summary>
        private void AddGridRow(Grid grid, GridLength rowHeight)
        {
            if (grid == null)
            {
                return;
            }
            RowDefinition rd = new RowDefinition();
            grid.RowDefinitions.Add(rd);
            rd.Height = rowHeight;
        }

        private object CreateDocumentFooter(bool printLeft = true, bool printCenter = true, bool printRight = true)
        {
            // The UniformGrid fills its cells in the order children are added, so omitted texts
            // shift later ones left. With printLeft only, the left text takes the first cell; with
            // printCenter false, the right text lands in the middle cell.
            UniformGrid grid = new UniformGrid();
            grid.Rows = 1;
            grid.Columns = 3;
            TextBlock tb = null;
            TextBlock tbCenter = null;
            TextBlock tbLeft = null;

            tbLeft = CreateHeaderTextBlock(footerLeft);
            tbCenter = CreateHeaderTextBlock(footerCenter);
            tbCenter.HorizontalAlignment = HorizontalAlignment.Center;
            tb = CreateHeaderTextBlock(footerRight);
            tb.HorizontalAlignment = HorizontalAlignment.Right;
            if (printLeft)
            {
                grid.Children.Add(tbLeft);
            }
            if (printCenter)
            {
                grid.Children.Add(tbCenter);
            }
            if (printRight)
            {
                grid.Children.Add(tb);
            }

            return grid;
        }

        private object CreateDocumentHeader(string centerText)
        {
            // The three columns hold headerLeft, the page title passed in, and headerRight.
            UniformGrid grid = new UniformGrid() { Rows = 1, Columns = 3 };

            TextBlock tb = CreateHeaderTextBlock(headerRight);
            tb.HorizontalAlignment = HorizontalAlignment.Right;

            TextBlock tbLeft = CreateHeaderTextBlock(headerLeft);

            TextBlock tbCenter = CreateHeaderTextBlock(centerText);
            tbCenter.HorizontalAlignment = HorizontalAlignment.Center;

            grid.Children.Add(tbLeft);
            grid.Children.Add(tbCenter);
            grid.Children.Add(tb);

            return grid;
        }

        private TextBlock CreateHeaderTextBlock(string text)
        {
            // Text is always black.
            return new TextBlock()
            {
                Foreground = Brushes.Black,
                Text = text
            };
        }

        /// <summary>
        /// Given multiple objects, add an aggregate amount to page
        /// </summary>
        private void GetPageContent(ref StackPanel content, Grid pageGrid, ref Queue<UIElement> eles)
        {
            // Keeps asking AddContentToPage for one more element until it closes the page or the
            // queue runs out. The queue is passed by ref because splitting replaces it with a new
            // one.
            bool b = true;
            while (b && eles.Count > 0)
            {
                b = AddContentToPage(ref content, ref eles, pageGrid);
            }
        }

        /// <summary>
        /// Return a page of stack panels to be added to printable pages. Make sure to add the associated datacontext
        /// </summary>
        private StackPanel GetPageContent(Grid pageGrid, Queue<UIElement> eles, object dataContext, ResourceDictionary dict)
        {
            var content = new StackPanel();
            content.DataContext = dataContext;
            content.Resources = dict;
            double contentWidth = pageGrid.ActualWidth;
            double contentHeight = pageGrid.RowDefinitions[1].ActualHeight;
            bool overflow = false;  // element doesn't fit on one page indicator
            bool allowHeaderSplit = false;

            while (eles.Count > 0)
            {
                content.Children.Add(eles.Peek());

                content.Measure(new Size(contentWidth, contentHeight));
                content.Arrange(new Rect(PageMargin.Left, PageMargin.Top, contentWidth, contentHeight));

                // use actual height
                overflow = content.ActualHeight > contentHeight;

                allowHeaderSplit = DocumentOutline.GetAllowSplit(eles.Peek());

                if (content.Children.Count > 1 & overflow)
                {
                    content.Children.RemoveAt(content.Children.Count - 1);
                }
                else if (overflow & allowHeaderSplit)
                {
                    // see if we can break the element over multiple pages
                    Queue<UIElement> q = new Queue<UIElement>();
                    var ele = eles.Dequeue();

                    if (ele is UserControl || ele is StackPanel)
                    {
                        StackPanel os;
                        if (ele is UserControl)
                            os = (ele as UserControl).Content as StackPanel;
                        else
                            os = ele as StackPanel;

                        while (os.Children.Count > 0)
                        {
                            var child = os.Children[0];
                            os.Children.RemoveAt(0);
                            q.Enqueue(child);
                        }

                        content = GetPageContent(pageGrid, q, dataContext, dict);

                        while (eles.Count > 0)
                        {
                            q.Enqueue(eles.Dequeue());
                        }
                        while (q.Count > 0)
                        {
                            eles.Enqueue(q.Dequeue());
                        }
                    }
                }
                else
                {
                    sourceItems.Add(eles.Dequeue());
                }

                if (overflow)
                {
                    break;
                }
            }

            content.Measure(new Size(contentWidth, contentHeight));
            content.Arrange(new Rect(PageMargin.Left, PageMargin.Top, contentWidth, contentHeight));

            return content;
        }

        /// <summary>
        /// Split an items control over multiple pages.
        /// </summary>
        private void SplitItemsControl(ItemsControl ic, ref Queue<UIElement> eles)
        {
            // Each item is rebuilt as standalone elements that go to the front of the queue, ahead
            // of whatever followed the control.
            var count = ic.Items.Count;

            // nothing to split when the items control collection is empty
            if (count == 0)
            {
                // When there are no items, the queue is left unchanged.
                return;
            }

            var q = new Queue<UIElement>();

            // for each element in the item collection create a content control
            foreach (var item in GetContentPresenters(ic, true))
            {
                item.ApplyTemplate();

                // render the item collection template of the content presenter on a virtualized workspace
                var cc = new ContentControl() { ContentTemplate = item.ContentTemplate, Content = item.Content };
                // A new ContentControl with the item's template and data produces a copy of the
                // item's visuals outside the ItemsControl, so its parts can be moved onto pages.
                cc.ApplyTemplate();

                var contentOutsider = InterfaceHelpers.GetChildren(cc, false);

                // Only the first element that InterfaceHelpers.GetChildren returns for the copy is
                // split. An item for which it returns nothing contributes no pieces.
                if (contentOutsider.Count() != 0)
                {
                    // grab the element
                    UIElement elementToSplit = contentOutsider.First();

                    // render it so we get it's child elements
                    elementToSplit.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    elementToSplit.Arrange(new Rect(elementToSplit.DesiredSize));

                    // go through each element to create a new arrangement of it
                    foreach (FrameworkElement sourceElement in InterfaceHelpers.GetChildren(elementToSplit, false))
                    {
                        // Children of an inner StackPanel become separate queue entries. Each one
                        // gets the item's data as DataContext so its bindings still resolve
                        // outside the template, and gets the panel's left margin added to keep the
                        // indent. The panel is cleared afterwards so the children have no parent
                        // and can be placed on a page.
                        if (sourceElement is StackPanel)
                        {
                            foreach (FrameworkElement e in InterfaceHelpers.GetChildren(sourceElement, false))
                            {
                                e.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                                e.Arrange(new Rect(sourceElement.DesiredSize));

                                // set up the datacontext
                                e.DataContext = item.Content;

                                var margin = e.Margin;
                                var pMargin = sourceElement.Margin;

                                margin.Left = margin.Left + pMargin.Left;
                                e.Margin = margin;

                                q.Enqueue(e as UIElement);
                            }
                            (sourceElement as StackPanel).Children.Clear();
                        }
                        else if (sourceElement is TextBlock)
                        {
                            // A TextBlock is copied with its Text only. No other property of the
                            // original is carried over.
                            var e = new TextBlock();
                            e.Text = (sourceElement as TextBlock).Text;
                            q.Enqueue(e as UIElement);
                        }
                        else
                        {
                            // Any other element is not split: the item goes whole, in the content
                            // control it was rendered in.
                            q.Enqueue(cc);
                        }
                    }
                }
            }
            // Clearing ItemsSource removes the generated items from the control.
            ic.ItemsSource = null;

            // update the layout so the page sizing isn't off due to not updating the layout..
            ic.UpdateLayout();

            // add all the extra elements that didn't make up the items control collection
            while (eles.Count > 0)
            {
                // The rest of the queue goes after the pieces, keeping the document order.
                q.Enqueue(eles.Dequeue());
            }

            // finally set the system elements
            eles = q;
        }

        #endregion Methods
    }
}
