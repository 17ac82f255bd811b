// Stand-in for DevExpress WPF grid event arguments (GridMenuEventArgs, ShowingEditorEventArgs): only the members CallaDor calls, plain WPF underneath.
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public enum GridMenuType
    {
        Column
    }

    public class GridMenuEventArgs : RoutedEventArgs
    {
        public GridMenuEventArgs(GridMenuType menuType)
        {
            MenuType = menuType;
        }

        public GridMenuType MenuType { get; private set; }
    }

    public class GridColumn
    {
        public int VisibleIndex { get; set; }
    }

    /// <summary>Raised before a cell editor opens; Cancel keeps it closed.</summary>
    public class ShowingEditorEventArgs : RoutedEventArgs
    {
        public ShowingEditorEventArgs(object row, GridColumn column)
        {
            Row = row;
            Column = column;
        }

        public object Row { get; private set; }

        public GridColumn Column { get; private set; }

        public bool Cancel { get; set; }
    }
}
