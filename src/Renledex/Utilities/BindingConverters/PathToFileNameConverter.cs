/*
 * Shows only the file name of a bound path, without directory or extension, so C:\data\plan.txt
 * becomes plan; converting back throws.
 */
using System;
using System.IO;
using System.Windows.Data;

namespace Renledex.Utilities.BindingConverters
{
    public class PathToFileNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value becomes null before the call, and GetFileNameWithoutExtension
            // returns null for null input.
            return Path.GetFileNameWithoutExtension(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
