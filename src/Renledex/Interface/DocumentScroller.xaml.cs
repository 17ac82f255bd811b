/*
 * Hosts one UIElement inside a scroll viewer. Setting DocumentContent runs a change callback that
 * puts the new element into the Border named border, which InitializeComponent builds from the
 * XAML. DocumentMargin is a registered Thickness property with no callback, so here it only stores
 * a value.
 */
namespace Renledex.Interface {
    using System.Windows;
    using System.Windows.Controls;

    public partial class DocumentScroller : ScrollViewer
    {
        /// <summary>
        /// The default value of null does not run the callback, so the border keeps its XAML
        /// content until DocumentContent is first assigned.
        /// </summary>
        public static readonly DependencyProperty DocumentContentProperty = DependencyProperty.Register("DocumentContent",
                                                                                                       typeof(UIElement), typeof(DocumentScroller),
                                                                                                       new PropertyMetadata(null,
                                                                                                                            OnDocumentContentPropertyChanged));
        public static DependencyProperty DocumentMarginProperty = DependencyProperty.Register("DocumentMargin", typeof(Thickness),
                                                                                             typeof(DocumentScroller), new PropertyMetadata());

        public DocumentScroller() { this.InitializeComponent(); }

        public UIElement DocumentContent {
            get => (UIElement)this.GetValue(DocumentContentProperty);
            set => this.SetValue(DocumentContentProperty, value);
        }

        private static void OnDocumentContentPropertyChanged(DependencyObject source
                                                           , DependencyPropertyChangedEventArgs e) {
            var documentScroller = source as DocumentScroller;
            var documentContent = (UIElement)e.NewValue;
            // A Border holds one child, so this replaces the previous element, and a null value
            // empties the border.
            documentScroller.border.Child = documentContent;
        }

        public Thickness DocumentMargin {
            get => (Thickness)this.GetValue(DocumentMarginProperty);
            set => this.SetValue(DocumentMarginProperty, value);
        }
    }
}
