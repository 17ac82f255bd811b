/*
 * Wraps another DocumentPaginator so that each printed page carries its content inset by a fixed
 * margin, plus a header and footer drawn at full-page size. The constructor shrinks the inner
 * paginator's page size by the margins. GetPage then asks the inner paginator for the raw page,
 * draws six text items (program name, timestamp and licensee on top; file name, a fixed notice and
 * the page number at the bottom), and shifts the raw content and its boxes by the margin. Page
 * count, validity and source come straight from the inner paginator.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Renledex.Core;

namespace Renledex.Utilities
{
    public class RenledexPaginator : DocumentPaginator
    {
        /// <summary>
        /// Drawn at the top left, the licensee at top center and the file name at bottom left. All
        /// three must be set before GetPage, because FormattedText rejects null text.
        /// </summary>
        public string ProgramName;
        public string Licensee;
        public string FileName;
        private DocumentPaginator m_Paginator;
        /// <summary>
        /// Full physical page size. Header and footer positions and the returned DocumentPage size
        /// use this, not the reduced inner size.
        /// </summary>
        private Size m_PageSize;
        /// <summary>
        /// Per-side inset. Width is applied left and right, Height top and bottom.
        /// </summary>
        private Size m_Margin;
        private Typeface m_Typeface;
        private Thickness headerMargins = new Thickness(0.25);
        private Thickness footerMargins = new Thickness(0.25);

        public RenledexPaginator(DocumentPaginator paginator, Size pageSize, Size margin, Typeface typeface)
        {
            m_Typeface = typeface;
            m_Paginator = paginator;
            m_PageSize = pageSize;
            m_Margin = margin;
            // The inner content area loses one margin on each side. For example, an 816×1056 page
            // with a 48×48 margin gives 720×960.
            m_Paginator.PageSize = new Size(m_PageSize.Width - margin.Width * 2, m_PageSize.Height - margin.Height * 2);
        }

        public override bool IsPageCountValid
        {
            get { return m_Paginator.IsPageCountValid; }
        }
        public override int PageCount
        {
            get { return m_Paginator.PageCount; }
        }
        public override Size PageSize
        {
            // Returns the reduced inner size, not m_PageSize.
            get { return m_Paginator.PageSize; }
            set { m_Paginator.PageSize = value; }
        }
        public override IDocumentPaginatorSource Source
        {
            get { return m_Paginator.Source; }
        }

        public override DocumentPage GetPage(int pageNumber)
        {
            var rawPage = m_Paginator.GetPage(pageNumber);

            var newPage = new ContainerVisual();

            var headerFooterDrawingVisual = new DrawingVisual();
            using (DrawingContext dc = headerFooterDrawingVisual.RenderOpen())
            {
                // The fallback is created on first use and kept in the field, so later pages reuse
                // it.
                if (m_Typeface == null) m_Typeface = new Typeface("Veranda");
                // Add bottom right page number.
                FormattedText pageNum = new FormattedText(
                    String.Format("pg. {0}", pageNumber + 1),
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    m_Typeface,
                    12,
                    Brushes.Black);

                double headerRightEnd = 0, headerLeftEnd = 0;

                dc.DrawText(pageNum, new Point(m_PageSize.Width - pageNum.Width - 48, m_PageSize.Height - 24 - pageNum.Height / 2));
                // Records where the right-hand text starts (page width minus text width, without
                // the 48 inset). The center item is placed from this value.
                headerRightEnd = m_PageSize.Width - pageNum.Width;

                // Add bottom left project name
                pageNum = new FormattedText(
                    FileName,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    m_Typeface,
                    12,
                    Brushes.Black);

                dc.DrawText(pageNum, new Point(48, m_PageSize.Height - 24 - pageNum.Height / 2));
                // Left bound for centering is the left item's width, without its 48 inset.
                headerLeftEnd = pageNum.Width;

                // Add bottom footer name
                pageNum = new FormattedText(
                    "Copyright © 2018 Renledex Software",
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    m_Typeface,
                    12,
                    Brushes.Black);

                // Centered on the midpoint of the two bounds, not on the page. For example, width
                // 816, page-number width 40 and file-name width 100 give bounds 776 and 100,
                // midpoint 438, so a 200-wide notice starts at x=338.
                dc.DrawText(pageNum, new Point((headerRightEnd + headerLeftEnd) * 0.5 - pageNum.Width / 2, m_PageSize.Height - 24 - pageNum.Height / 2));

                // Add top Left Header Name
                pageNum = new FormattedText(
                    ProgramName,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    m_Typeface,
                    12,
                    Brushes.Black);

                dc.DrawText(pageNum, new Point(48, 24 - pageNum.Height / 2));
                // The bounds are recomputed for the header row, so the licensee centers between
                // the program name and the timestamp.
                headerLeftEnd = pageNum.Width;

                // Add top right date time print.
                pageNum = new FormattedText(
                    String.Format("{0} {1}",DateTime.Now.ToShortDateString(),DateTime.Now.ToShortTimeString()),
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    m_Typeface,
                    12,
                    Brushes.Black);

                // Local date and time at the moment each page is rendered. Pages rendered at
                // different times can therefore show different stamps.
                dc.DrawText(pageNum, new Point(m_PageSize.Width - pageNum.Width - 48, 24 - pageNum.Height / 2));
                headerRightEnd = m_PageSize.Width - pageNum.Width;

                // Add top center licensee name
                pageNum = new FormattedText(
                    Licensee,
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    m_Typeface,
                    12,
                    Brushes.Black);

                dc.DrawText(pageNum, new Point((headerRightEnd + headerLeftEnd) * 0.5 - pageNum.Width / 2, 24 - pageNum.Height / 2));
            }

            // The header/footer visual is added before the content, so content drawn into the same
            // area paints over it.
            newPage.Children.Add(headerFooterDrawingVisual);
            var content = new ContainerVisual();
            content.Children.Add(rawPage.Visual);
            newPage.Children.Add(content);
            // The translate shifts only the content by the margin; frame positions are in
            // full-page coordinates.
            content.Transform = new TranslateTransform(m_Margin.Width, m_Margin.Height);

            // Bleed and content boxes are reported in full-page coordinates, so they get the same
            // margin shift as the visual.
            return new DocumentPage(newPage, m_PageSize, Move(rawPage.BleedBox), Move(rawPage.ContentBox));
        }
        private Rect Move(Rect rect)
        {
            // Rect.Empty has negative-infinite size, which the Rect constructor rejects. Empty
            // boxes are therefore passed through unchanged.
            if (rect.IsEmpty)
                return rect;

            return new Rect(rect.Left + m_Margin.Width, rect.Top + m_Margin.Height, rect.Width, rect.Height);
        }
    }
}
