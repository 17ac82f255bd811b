// Stand-in for DevExpress WPF layout controls: only the members CallaDor calls, plain WPF underneath.
using System.Windows.Controls;

namespace DevExpress.Xpf.LayoutControl
{
    public class LayoutGroup : StackPanel
    {
    }
}
