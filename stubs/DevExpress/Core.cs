// Stand-in for DevExpress WPF core: only the members CallaDor calls, plain WPF underneath.
using System.Windows;

namespace DevExpress.Xpf.Core
{
    public class DXWindow : Window
    {
    }
}
