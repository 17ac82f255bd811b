/*
 * Sets a bound element's visibility from whether a collection of applied loads holds a load type
 * whose text matches a given value. The first bound value gives the type to match and the second
 * gives the load collection.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;
using System.Collections.ObjectModel;
using Renledex.Core.Force;

namespace Renledex.Interface.Connection
{
    public class LoadIncludedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            for (int i = 0; i < values.Length; i++)
            {
                // If any binding has not produced a value yet, the element stays collapsed and no
                // comparison is made.
                if (values[i] == DependencyProperty.UnsetValue)
                    return Visibility.Collapsed;
            }

            String type = values[0].ToString();

            ObservableCollection<AppliedLoad> allLoads = values[1] as ObservableCollection<AppliedLoad>;

            Boolean isFound = false;

            foreach (var w in allLoads)
            {
                // Loads with no type set are skipped, because they cannot match.
                if (w.LoadType == null)
                    continue;
                // Types are matched by their text form, and the first match ends the search.
                if (w.LoadType.ToString() == type)
                {
                    isFound = true;
                    break;
                }
            }

            if (isFound)
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
