// Stand-in for DevExpress PDF (PdfDocumentProcessor) and the WPF PDF viewer (PdfViewerControl): only the members CallaDor calls, plain WPF underneath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Pdf
{
    /// <summary>Loads a file's bytes and writes them out again unchanged; the PDF is not parsed.</summary>
    public class PdfDocumentProcessor
    {
        private byte[] data;

        public void LoadDocument(string path)
        {
            data = File.ReadAllBytes(path);
        }

        public void SaveDocument(Stream stream)
        {
            if (data == null)
                throw new InvalidOperationException("No document is loaded.");
            stream.Write(data, 0, data.Length);
        }
    }
}

namespace DevExpress.Xpf.PdfViewer
{
    public class PdfOutlineViewerNode
    {
        internal PdfOutlineViewerNode(string title)
        {
            Title = title;
        }

        public string Title { get; private set; }
    }

    public class PdfDocumentProperties
    {
        public string Title { get; set; }
    }

    /// <summary>The document a viewer holds.</summary>
    public interface IPdfDocument
    {
        IEnumerable<PdfOutlineViewerNode> CreateOutlines();

        PdfDocumentProperties GetDocumentProperties();
    }

    /// <summary>The file's bytes, not parsed: no outline, an empty title.</summary>
    internal class UnparsedPdfDocument : IPdfDocument
    {
        internal UnparsedPdfDocument(byte[] data)
        {
            Length = data.Length;
        }

        internal long Length { get; private set; }

        public IEnumerable<PdfOutlineViewerNode> CreateOutlines()
        {
            return new PdfOutlineViewerNode[0];
        }

        public PdfDocumentProperties GetDocumentProperties()
        {
            return new PdfDocumentProperties { Title = string.Empty };
        }
    }

    /// <summary>
    /// Holds the document set as DocumentSource (a stream, read from its start, a file path or a
    /// byte array). Plain WPF cannot draw a PDF, so the control shows one line saying which
    /// document it holds; Navigate does nothing.
    /// </summary>
    public class PdfViewerControl : Control
    {
        public static readonly DependencyProperty DocumentSourceProperty = DependencyProperty.Register(
            "DocumentSource", typeof(object), typeof(PdfViewerControl),
            new PropertyMetadata(null, (d, e) => ((PdfViewerControl)d).Load(e.NewValue)));

        private static ControlTemplate template;
        private TextBlock message;

        public PdfViewerControl()
        {
            Template = template ?? (template = CreateTemplate());
        }

        public object DocumentSource
        {
            get { return GetValue(DocumentSourceProperty); }
            set { SetValue(DocumentSourceProperty, value); }
        }

        public IPdfDocument Document { get; private set; }

        public void Navigate(PdfOutlineViewerNode node)
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            message = GetTemplateChild("PART_Message") as TextBlock;
            ShowMessage();
        }

        private static ControlTemplate CreateTemplate()
        {
            var text = new FrameworkElementFactory(typeof(TextBlock), "PART_Message");
            text.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            text.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            text.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
            return new ControlTemplate(typeof(PdfViewerControl)) { VisualTree = text };
        }

        private void ShowMessage()
        {
            if (message != null)
                message.Text = Document == null ? "No document." : "PDF document of " + ((UnparsedPdfDocument)Document).Length + " bytes: it cannot be shown here.";
        }

        private void Load(object source)
        {
            byte[] data = null;
            var stream = source as Stream;
            if (stream != null)
            {
                if (stream.CanSeek)
                    stream.Position = 0;
                var copy = new MemoryStream();
                stream.CopyTo(copy);
                data = copy.ToArray();
            }
            else if (source is string)
                data = File.ReadAllBytes((string)source);
            else if (source is byte[])
                data = (byte[])source;
            Document = data == null ? null : new UnparsedPdfDocument(data);
            ShowMessage();
        }
    }
}
