// Stand-in for DevExpress WPF ribbon: only the members CallaDor calls, plain WPF underneath.
using System.Windows.Controls;

namespace DevExpress.Xpf.Ribbon
{
    public class RibbonPageGroup : ItemsControl
    {
    }
}
