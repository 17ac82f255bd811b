// Stand-in for DevExpress WPF ribbon (RibbonControl, RibbonDefaultPageCategory, RibbonPage, RibbonPageGroup): only the members CallaDor calls, plain WPF underneath.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Ribbon
{
    public enum RibbonQuickAccessToolbarShowMode
    {
        Default,
        ShowAbove,
        ShowBelow,
        Hide
    }

    /// <summary>
    /// Shows its page categories one under the other. There is no application button and no
    /// quick access toolbar, so ShowApplicationButton and ToolbarShowMode are only kept.
    /// </summary>
    public class RibbonControl : ItemsControl
    {
        public static readonly DependencyProperty ShowApplicationButtonProperty = DependencyProperty.Register(
            "ShowApplicationButton", typeof(bool), typeof(RibbonControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ToolbarShowModeProperty = DependencyProperty.Register(
            "ToolbarShowMode", typeof(RibbonQuickAccessToolbarShowMode), typeof(RibbonControl),
            new PropertyMetadata(RibbonQuickAccessToolbarShowMode.Default));

        public bool ShowApplicationButton
        {
            get { return (bool)GetValue(ShowApplicationButtonProperty); }
            set { SetValue(ShowApplicationButtonProperty, value); }
        }

        public RibbonQuickAccessToolbarShowMode ToolbarShowMode
        {
            get { return (RibbonQuickAccessToolbarShowMode)GetValue(ToolbarShowModeProperty); }
            set { SetValue(ToolbarShowModeProperty, value); }
        }
    }

    /// <summary>A tab control: each page is a tab.</summary>
    public class RibbonDefaultPageCategory : TabControl
    {
    }

    /// <summary>A tab headed by its Caption; its groups stand side by side in the tab.</summary>
    [ContentProperty("Groups")]
    public class RibbonPage : TabItem
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof(object), typeof(RibbonPage),
            new PropertyMetadata(null, (d, e) => ((RibbonPage)d).Header = e.NewValue));

        private readonly StackPanel groups = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonPage()
        {
            Content = groups;
        }

        public object Caption
        {
            get { return GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public UIElementCollection Groups
        {
            get { return groups.Children; }
        }
    }

    /// <summary>
    /// A group box headed by its Caption, its items side by side. IsVisible is settable, as in
    /// DX, and shows or collapses the group.
    /// </summary>
    [ContentProperty("Items")]
    public class RibbonPageGroup : GroupBox
    {
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register(
            "Caption", typeof(object), typeof(RibbonPageGroup),
            new PropertyMetadata(null, (d, e) => ((RibbonPageGroup)d).Header = e.NewValue));

        // Its own property: UIElement.IsVisible is read-only.
        public static readonly new DependencyProperty IsVisibleProperty = DependencyProperty.Register(
            "IsVisible", typeof(bool), typeof(RibbonPageGroup),
            new PropertyMetadata(true, (d, e) => ((RibbonPageGroup)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        private readonly StackPanel items = new StackPanel { Orientation = Orientation.Horizontal };

        public RibbonPageGroup()
        {
            Content = items;
        }

        public object Caption
        {
            get { return GetValue(CaptionProperty); }
            set { SetValue(CaptionProperty, value); }
        }

        public new bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public UIElementCollection Items
        {
            get { return items.Children; }
        }
    }
}
