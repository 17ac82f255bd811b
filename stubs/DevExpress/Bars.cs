// Stand-in for DevExpress WPF bars (BarButtonItem, ItemClick): only the members CallaDor calls, plain WPF underneath.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    public class ItemClickEventArgs : RoutedEventArgs
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>
    /// A plain WPF button: Content and Command are the Button's dependency properties, and
    /// DataContext flows to it like to any element. A click also raises ItemClick.
    /// </summary>
    public class BarButtonItem : Button
    {
        public event ItemClickEventHandler ItemClick;

        protected override void OnClick()
        {
            base.OnClick();
            ItemClick?.Invoke(this, new ItemClickEventArgs());
        }
    }
}
