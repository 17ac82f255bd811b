using System.Windows;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public partial class BoolToVisibilityConverter : IValueConverter
    {
    }
}
