/*
 * Shows a PDF help file in a DevExpress window that hides instead of closing, so the same window
 * can be shown again and asked to jump to bookmarks. On load the file is copied into a memory
 * stream for the viewer. Once the content renders, the outline nodes and the window title are read
 * from the document.
 */
using DevExpress.Pdf;
using DevExpress.Xpf.PdfViewer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.CodeDom.Compiler;

namespace Renledex.UI
{
    /// <summary>
    /// Interaction logic for WinHelpDocumentation.xaml
    /// </summary>
    public partial class winHelpDocumentation : DevExpress.Xpf.Core.DXWindow
    {
        #region Variables

        private string filePath;

        // Pdf outlines.
        private IEnumerable<PdfOutlineViewerNode> outlineNodes;
        /// <summary>
        /// True by default, so the Closing handler cancels ordinary closes; CloseWindow clears it
        /// to let a real close through.
        /// </summary>
        private bool closeCancel = true;

        #endregion

        #region Constructor

        public winHelpDocumentation(string FilePath)
        {
            filePath = FilePath;

            InitializeComponent();


        }

        public void CloseWindow()
        {
            closeCancel = false;

            Close();
            return;

        }

        /// <summary>
        /// Picks the first outline whose title contains the given text. It returns without action
        /// if outlines are not built yet, the text is null or empty, or no title matches.
        /// </summary>
        public void NavigateToBookmark(string outlineNode)
        {
            while (true)
            {
                if (outlineNodes != null && outlineNode != null && outlineNode != string.Empty)
                {
                    break;
                }
                return;
            }
            // Get the requested bookmark.
            PdfOutlineViewerNode node = outlineNodes.FirstOrDefault(x => x.Title.Contains(outlineNode));

            while (true)
            {
                if (node != null)
                {
                    break;
                }
                return;
            }

            // Navigate to the bookmark.
            pdfViewer.Navigate(node);

            return;
        }

        #endregion

        #region Events

        private void DXWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Any load failure is swallowed and leaves the viewer empty.
            try
            {
                // Not disposed here because the viewer keeps reading from it; it is closed when a
                // later load replaces it.
                MemoryStream ms = new MemoryStream();

                PdfDocumentProcessor pdfProcessor = new PdfDocumentProcessor();

                // Load the document from the file.
                pdfProcessor.LoadDocument(filePath);

                // Save the document to the stream.
                pdfProcessor.SaveDocument(ms);

                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate ()
                {
                    //  Close the previous document stream before showing the new one.
                    MemoryStream oldDataStream = pdfViewer.DocumentSource as MemoryStream;
                    if (oldDataStream != null)
                        oldDataStream.Close();
                    pdfViewer.DocumentSource = ms;
                }));

            }
            catch { return; }

        }

        private void DXWindow_ContentRendered(object sender, EventArgs e)
        {
            // A failed load leaves no document, so outlineNodes stays null and NavigateToBookmark
            // does nothing.
            while (true)
            {
                if (pdfViewer.Document != null)
                {
                    break;
                }
                return;
            }
            // Create Outlines Nodes.
            outlineNodes = pdfViewer.Document.CreateOutlines();
            // Get Document Title.
            this.Title = pdfViewer.Document.GetDocumentProperties().Title;

            return;

        }

        private void DXWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            Visibility = Visibility.Collapsed;

            // The window is hidden before the cancel, so it stays alive and hidden for reuse.
            e.Cancel = closeCancel;

            return;

        }

        #endregion

    }
}
