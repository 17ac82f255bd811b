// Stand-in for DevExpress WPF core (DXWindow, ThemeManager): only the members CallaDor calls, plain WPF underneath.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    /// <summary>A plain WPF window.</summary>
    public class DXWindow : Window
    {
    }

    /// <summary>
    /// Keeps the theme name as an inherited attached property; no theme is loaded, so the name
    /// changes nothing on screen.
    /// </summary>
    public static class ThemeManager
    {
        public static readonly DependencyProperty ThemeNameProperty = DependencyProperty.RegisterAttached(
            "ThemeName", typeof(string), typeof(ThemeManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        public static string GetThemeName(DependencyObject obj)
        {
            return (string)obj.GetValue(ThemeNameProperty);
        }

        public static void SetThemeName(DependencyObject obj, string value)
        {
            obj.SetValue(ThemeNameProperty, value);
        }
    }
}
