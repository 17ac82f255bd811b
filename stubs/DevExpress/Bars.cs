// Stand-in for DevExpress WPF bars: only the members CallaDor calls, plain WPF underneath.
using System.Windows;

namespace DevExpress.Xpf.Bars
{
    public class ItemClickEventArgs : RoutedEventArgs
    {
    }
}
