// Stand-in for DevExpress WPF editors: only the members CallaDor calls, plain WPF underneath.
namespace DevExpress.Xpf.Editors
{
    public enum EditMode
    {
        Standalone,
        InplaceInactive
    }
}
