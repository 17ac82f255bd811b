/*
 * A page-sized WPF canvas whose XAML supplies a display area (cvsDisplayArea) and a ContentHolder
 * panel, exposing footer text, page numbering and an overflow flag as change-notifying properties
 * for binding. Margins are applied by moving and sizing the display area inside the page, either
 * from an explicit Thickness or from fixed inch-based presets at 96 units per inch.
 * PaginateOversizedContent relies on UpdateOversize, which compares laid-out heights, so layout
 * must have run before its answer means anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Generic;
using Renledex.Core;

namespace Renledex.Interface
{
    /// <summary>
    /// Interaction logic for BlankPage.xaml
    /// </summary>
    public partial class BlankPage : System.Windows.Controls.Canvas, INotifyPropertyChanged
    {
        //very basic backing fields for tracking pages
        private int page;
        private int pages;
        /// <summary>
        /// Result of the last UpdateOversize check; PaginateOversizedContent loops on it.
        /// </summary>
        private bool oversized;
        private string leftFooter = "Renledex Compression Report";
        private string centerFooter = "© 2016 Renledex Software";

        //accessors and mutators
        public string LeftFooter { 
            get { return leftFooter; }
            // Raises PropertyChanged only when the text differs, so assigning the same value again
            // does not refresh bindings.
            set 
            {
                if (leftFooter != value)
                {
                    leftFooter = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("LeftFooter"));
                }
            }
        }
        public string CenterFooter { 
            get { return centerFooter; } 
            set
            {
                if (centerFooter != value)
                {
                    centerFooter = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("CenterFooter"));
                }
            }
        }
        /// <summary>
        /// Same change-only pattern as the footers; the string passed to PropertyChangedEventArgs
        /// must match the property name for bindings to update.
        /// </summary>
        public int Page {
            get { return page; }
            set { 
                if (page != value)
                {
                    page = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Page"));
                }
            }
        }
        public int Pages {
            get { return pages; }
            set {
                if (pages != value)
                {
                    pages = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Pages"));
                }
            }
        }
        public bool Oversized { 
            get { return oversized; }
            set
            {
                if (oversized != value)
                {
                    oversized = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Oversized"));
                }
            }
        }
        /// <summary>
        /// UpdateOversize measures the content against this area's ActualHeight.
        /// </summary>
        public Canvas WriteableArea { get { return this.cvsDisplayArea; } }

        /// <summary>
        /// Example: a page 816 wide with 48 on each side gives a display area 720 wide. The page's
        /// Width and Height must already be set, since the area is sized from them.
        /// </summary>
        public void SetMargin(Thickness margin)
        {
            Canvas.SetLeft(this.cvsDisplayArea, margin.Left);
            Canvas.SetTop(this.cvsDisplayArea, margin.Top);
            this.cvsDisplayArea.Width = this.Width - margin.Left - margin.Right;
            this.cvsDisplayArea.Height = this.Height - margin.Top - margin.Bottom;
        }

        public BlankPage() : base()
        {
            this.RequestBringIntoView += BlankPage_RequestBringIntoView;
            //basic compoment intialization (XAML)
            InitializeComponent();
        }

        /// <summary>
        /// Marking the request handled stops it bubbling, so an enclosing ScrollViewer does not
        /// scroll when something on the page asks to be brought into view.
        /// </summary>
        private void BlankPage_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }

        public new event PropertyChangedEventHandler PropertyChanged;

        /*BlankPage Methods Block*/
        internal void UpdateOversize()
        {
            // ActualHeight reflects the last layout pass, so this result is stale until layout has
            // run after the content changed.
            if (ContentHolder.ActualHeight > WriteableArea.ActualHeight)
            {
                Oversized = true;
            }
            else
            {
                Oversized = false;
            }
        }

        public void RemoveMargins()
        {
            
            Canvas.SetLeft(cvsDisplayArea, 0);
            Canvas.SetTop(cvsDisplayArea, 0);
            // 7.5 × 96 = 720 by 10 × 96 = 960, which is 8.5 × 11 inches less half an inch on each
            // side; the display area sits at the origin.
            this.Width = 7.5 * 96;
            this.Height = 10 * 96;
        }

        public void AddMargins()
        {
            // Offsets the display area by 48 (half an inch) and sets the page to 816 × 1056 (8.5 ×
            // 11 inches); the display area's own size is left unchanged.
            Canvas.SetLeft(cvsDisplayArea, 0.5 * 96);
            Canvas.SetTop(cvsDisplayArea, 0.5 * 96);
            this.Width = 8.5 * 96;
            this.Height = 11 * 96;
        }

        /// <summary>
        /// Should really be called "FixOversize" or something
        /// </summary>
        /// <param name="pageRtn"></param>
        public void PaginateOversizedContent(ref List<BlankPage> pageRtn)
        {
            // This page is added before any splitting, so pageRtn ends up in page order: this
            // page, then each overflow page as the recursion creates it.
            pageRtn.Add(this);
            UpdateOversize();
            if (!Oversized)
                return;
            Stack<UIElement> stack = new Stack<UIElement>();
            // Removes children from the end one at a time, re-running layout after each so the
            // next check sees the new height. Example: with children A, B, C, D where only A and B
            // fit, D is pushed and then C.
            while (Oversized)
            {
                UIElement lastElement = ContentHolder.Children[ContentHolder.Children.Count - 1];
                stack.Push(lastElement);
                ContentHolder.Children.Remove(lastElement);
                ContentHolder.UpdateLayout();
                UpdateOversize();
            }
            // The last element popped is the one whose removal made the page fit. It goes first
            // on the new page, and the rest follow in their original order.
            UIElement e = stack.Pop();
            // In the example the new page receives C, then D, and is itself checked recursively;
            // recursion stops at the first page whose content fits.
            BlankPage p = new BlankPage();
            p.ContentHolder.Children.Add(e);
            while (stack.Count > 0)
            {
                UIElement last = stack.Pop();
                p.ContentHolder.Children.Add(last);
            }
            p.PaginateOversizedContent(ref pageRtn);
        }
    }
}
