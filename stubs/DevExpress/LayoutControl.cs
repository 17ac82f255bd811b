// Stand-in for DevExpress WPF layout controls (LayoutControl, LayoutGroup, LayoutItem): only the members CallaDor calls, plain WPF underneath.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace DevExpress.Xpf.LayoutControl
{
    /// <summary>A stack panel; as in DX, it lays its children out horizontally unless told otherwise.</summary>
    public class LayoutGroup : StackPanel
    {
        static LayoutGroup()
        {
            OrientationProperty.OverrideMetadata(typeof(LayoutGroup),
                new FrameworkPropertyMetadata(Orientation.Horizontal, FrameworkPropertyMetadataOptions.AffectsMeasure));
        }
    }

    public class LayoutControl : LayoutGroup
    {
    }

    /// <summary>Its label on the left, its content filling the rest.</summary>
    public class LayoutItem : ContentControl
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(object), typeof(LayoutItem), new PropertyMetadata(null));

        private static ControlTemplate template;

        public LayoutItem()
        {
            Template = template ?? (template = CreateTemplate());
        }

        public object Label
        {
            get { return GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        private static ControlTemplate CreateTemplate()
        {
            var root = new FrameworkElementFactory(typeof(DockPanel));
            var label = new FrameworkElementFactory(typeof(TextBlock));
            label.SetValue(DockPanel.DockProperty, Dock.Left);
            label.SetValue(MarginProperty, new Thickness(0, 0, 6, 0));
            label.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            label.SetBinding(TextBlock.TextProperty, new Binding("Label") { RelativeSource = RelativeSource.TemplatedParent });
            root.AppendChild(label);
            root.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            return new ControlTemplate(typeof(LayoutItem)) { VisualTree = root };
        }
    }
}
